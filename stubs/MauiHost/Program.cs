// stubs/MauiHost: starts the app as the platform would and reads typed commands from standard input
// (see Host.cs and the README).
using MauiHost;

var print = new object();
var host = Host.Start(text => { lock (print) Console.WriteLine(text); });
string? line;
while ((line = Console.ReadLine()) != null && host.Execute(line))
{
}
if (line == null)
    host.Execute("quit");
