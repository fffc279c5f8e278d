using System.Diagnostics;
using MauiHost;
using Usb2WifiStick;
using Xunit;

namespace usb2wifi.Tests;

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}

/// <summary>
/// The app, started once as stubs/MauiHost starts it, with stubs/Usb2WifiStick answering on a drive mounted at a
/// path that contains USB2WIFI (a bind mount: the tests run as root). Tests act on it through the host's typed commands.
/// </summary>
public sealed class AppFixture : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "usb2wifi-tests-" + Environment.ProcessId);
    public string Drive => Path.Combine(Root, "USB2WIFI");
    /// <summary>A drive without the stick's label, for the manual drive choice.</summary>
    public string OtherDrive => Path.Combine(Root, "OTHER");
    readonly List<string> output = new();
    readonly CancellationTokenSource stop = new();
    int cursor;

    public Host Host { get; }

    public AppFixture()
    {
        var data = Path.Combine(Root, "data");
        var stick = Path.Combine(Root, "stick");
        foreach (var folder in new[] { data, stick, Drive, OtherDrive, Path.Combine(Root, "other") })
            Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        File.WriteAllText(Path.Combine(stick, "ca.pem"), "-----BEGIN CERTIFICATE-----\n");
        File.WriteAllText(Path.Combine(stick, "client.crt"), "-----BEGIN CERTIFICATE-----\nclient\n");
        File.WriteAllText(Path.Combine(stick, "home.conf"), "network={\n ssid=\"HomeNet\"\n}\n");
        File.WriteAllText(Path.Combine(Root, "networks.txt"),
            "HomeNet,12,WPA2-PSK,aa:bb:cc:00:00:01\nCafe,20,WPA2-PSK,aa:bb:cc:00:00:02\n,5,WPA2-PSK,aa:bb:cc:00:00:03\n");
        File.WriteAllText(Path.Combine(Root, "shares.txt"), "nas,public,192.168.1.10,WORKGROUP\npc1,docs,192.168.1.11,HOME\n");
        Mount(stick, Drive);
        Mount(Path.Combine(Root, "other"), OtherDrive);
        Directory.CreateDirectory(Path.Combine(OtherDrive, "USBWIFI"));

        var answering = new Stick(Drive, Path.Combine(Root, "networks.txt"), Path.Combine(Root, "shares.txt"));
        new Thread(() => answering.Run(stop.Token, _ => { })) { IsBackground = true }.Start();
        Host = Host.Start(text => { lock (output) { output.Add(text); Monitor.PulseAll(output); } });
        WaitShow("led1", "\"USB Connected\"");
    }

    /// <summary>Plugs a folder in as a drive (a bind mount).</summary>
    public static void Mount(string folder, string drive) => Run("mount", "--bind", folder, drive);

    /// <summary>Pulls the drive out.</summary>
    public static void Unmount(string drive) => Run("umount", drive);

    static void Run(string program, params string[] args)
    {
        using var run = Process.Start(program, args);
        run.WaitForExit();
        Assert.Equal(0, run.ExitCode);
    }

    public string Command => File.ReadAllText(Path.Combine(Drive, "USBWIFI", "COMMAND.txt"));

    /// <summary>Types lines into the host, as a user would: once no command is waiting for its answer.</summary>
    public void Do(params string[] lines)
    {
        var until = DateTime.UtcNow.AddSeconds(15);
        while (!Host.Asking && Show("wifiScanBtn").Contains("disabled") && DateTime.UtcNow < until)
            Thread.Sleep(100);
        Type(lines);
    }

    void Type(params string[] lines)
    {
        lock (output)
            cursor = output.Count;
        foreach (var line in lines)
            Host.Execute(line);
    }

    /// <summary>Waits for a printed line (an alert, a question) that contains text.</summary>
    public string Expect(string text, int seconds = 10)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        lock (output)
        {
            while (true)
            {
                var found = output.FindIndex(cursor, l => l.Contains(text));
                if (found >= 0)
                {
                    cursor = found + 1;
                    return output[found];
                }
                var left = until - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                    Assert.Fail($"no '{text}' in:\n" + string.Join("\n", output.Skip(cursor)));
                Monitor.Wait(output, left);
            }
        }
    }

    public string Show(string name)
    {
        Type("show " + name);
        return Expect(name + ": ");
    }

    public string WaitShow(string name, string text, int seconds = 10)
    {
        var shown = WaitShow(name, s => s.Contains(text), seconds);
        Assert.Contains(text, shown);
        return shown;
    }

    public string WaitShow(string name, Func<string, bool> until, int seconds = 10)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string shown;
        while (!until(shown = Show(name)) && DateTime.UtcNow < end)
            Thread.Sleep(100);
        return shown;
    }

    /// <summary>Waits while a command waits for its answer: the controls lock, then unlock.</summary>
    public void WaitAnswered()
    {
        WaitShow("wifiScanBtn", "disabled", 3);
        Do();
        Assert.DoesNotContain("disabled", Show("wifiScanBtn"));
    }

    /// <summary>The lines send one command, and the stick's answer shows as the alert.</summary>
    public void Sends(string command, string alert, params string[] lines)
    {
        Do(lines);
        Expect(alert);
        Assert.Equal(command, Command);
    }

    /// <summary>The lines end in the alert, and no command is written.</summary>
    public void Refuses(string alert, params string[] lines)
    {
        var written = File.GetLastWriteTimeUtc(Path.Combine(Drive, "USBWIFI", "COMMAND.txt"));
        Do(lines);
        Expect(alert);
        Assert.Equal(written, File.GetLastWriteTimeUtc(Path.Combine(Drive, "USBWIFI", "COMMAND.txt")));
    }

    /// <summary>Runs stubs/MauiHost as its own process with the typed lines, and returns what it printed.</summary>
    public static string RunHost(string dataHome, params string[] lines)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MauiHost.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            Environment = { ["XDG_DATA_HOME"] = dataHome }
        };
        using var host = Process.Start(start)!;
        foreach (var line in lines)
            host.StandardInput.WriteLine(line);
        host.StandardInput.Close();
        var printed = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return printed;
    }

    public void Dispose()
    {
        stop.Cancel();
        Host.Execute("quit");
        foreach (var drive in new[] { Drive, OtherDrive })
            Process.Start("umount", drive).WaitForExit();
        Directory.Delete(Root, true);
    }
}
