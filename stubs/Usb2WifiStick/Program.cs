// stubs/Usb2WifiStick: plays the stick on a drive folder (see Stick.cs and the README).
// Usage: Usb2WifiStick DRIVE [NETWORKS] [SHARES]
//   NETWORKS: one network a line, ssid,signal,auth,mac;  SHARES: one share a line, host,share,ip,workgroup.
using Usb2WifiStick;

if (args.Length is < 1 or > 3)
{
    Console.Error.WriteLine("usage: Usb2WifiStick DRIVE [NETWORKS] [SHARES]");
    return 2;
}
var stick = new Stick(args[0], args.ElementAtOrDefault(1), args.ElementAtOrDefault(2));
var stop = new CancellationTokenSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Cancel(); };
Console.WriteLine($"stick: answering in {Path.Combine(args[0], "USBWIFI")}; Ctrl+C stops");
stick.Run(stop.Token, Console.WriteLine);
return 0;
