// stubs/Usb2WifiStick: a stand-in for the USB2WIFI stick, a device that can't be had here. It watches
// <drive>/USBWIFI/COMMAND.txt and answers each `usbwifi …` command into OUT.txt in the shapes that the app reads
// (shared/stick-protocol.md). What it answers comes from what it was told: the settings it received, the
// networks and shares of the two files given at start, and the files on its drive.
using System.Text;
using System.Text.RegularExpressions;

namespace Usb2WifiStick;

public sealed class Stick
{
    static readonly HashSet<string> NoValue = new()
    {
        "-s", "-i", "-l", "-f", "--test-share", "--showmode", "--dynamic", "--static", "--ifconfig", "--iproute",
        "--clear-certCA", "--clear-certCC", "--clear-private", "--clear-certCA2", "--scan-certs", "--list-certs",
        "--list-certs2", "--print-wpa", "--print-backup", "--backup-wpa", "--restore-wpa", "--clear-wpa",
        "--clear-wpa-backup", "--test-wpa", "--restart-wpa", "--scan-wpa", "--reboot", "--factorydefault"
    };

    static readonly HashSet<string> WithValue = new()
    {
        "-c", "-p", "-k", "-n", "--setshare", "--sharehost", "--sharename", "--username", "--sharepassword",
        "--maccount", "--shareip", "--subfolder", "--workgroup", "--fullscanrange", "--sharetimeout", "--shareretry",
        "--sharetotaltimeout", "--shareperiod", "--listtimeout", "--setmode", "--set2wayoption", "--delete-attempts",
        "--hardtime", "--quiettime", "--hidelocal", "--hideremote", "--reserve", "--maxdepth", "--maxfilesallowed",
        "--maxfilesize", "--detach", "--wakeuptime", "--ip", "--gateway", "--dns", "--lighttime", "--arpingtimeout",
        "--arpingtarget", "--arpingretry", "--arpingpercent", "--arpingsleep", "--arping", "--hidden", "--auth", "--hex",
        "--eapradio", "--anonidentity", "--eapidentity", "--eappassword", "--select-certCA", "--phase1",
        "--phaseradio1", "--phaseradio2", "--phase2", "--keypassword", "--eapkey", "--eapmethod", "--cacert1",
        "--cacert2", "--clientcert1", "--clientcert2", "--eapprivatekey", "--eapprivatekeypass", "--eapprivatekey2",
        "--eapprivatekeypass2", "--upload-cert", "--delete-cert", "--select-certCC", "--select-private",
        "--select-certCA2", "--upload-wpa", "--ramdisk", "--emulate", "--customvendor", "--customproduct",
        "--modepage", "--flashimage"
    };

    static readonly string[] CertExtensions = { ".pem", ".crt", ".cer", ".der", ".key", ".p12", ".pfx" };

    readonly string drive, folder, certStore, wpaFile, wpaBackup;
    readonly List<string[]> networks, shares;
    List<string[]> lastScan = new(), lastShares = new();
    List<string> lastCertScan = new(), lastWpaScan = new();

    /// <summary>Every setting received, by option; read back by -i, --showmode, --ifconfig and the rest.</summary>
    public Dictionary<string, string> Settings { get; } = new();

    public Stick(string drive, string? networksFile, string? sharesFile)
    {
        this.drive = drive;
        folder = Path.Combine(drive, "USBWIFI");
        var store = Path.Combine(folder, "store");
        certStore = Path.Combine(store, "certs");
        wpaFile = Path.Combine(store, "wpa_supplicant.conf");
        wpaBackup = wpaFile + ".bak";
        Directory.CreateDirectory(certStore);
        networks = ReadTable(networksFile, 4);
        shares = ReadTable(sharesFile, 4);
    }

    static List<string[]> ReadTable(string? file, int columns) =>
        file == null ? new() : File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l =>
        {
            // The first column may hold commas; the others are split off from the right.
            var parts = l.Split(',');
            if (parts.Length < columns)
                throw new FormatException($"{file}: {columns} columns expected: {l}");
            return parts[^(columns - 1)..].Select(p => p.Trim()).Prepend(string.Join(",", parts[..^(columns - 1)])).ToArray();
        }).ToList();

    /// <summary>Answers each new command until cancelled; log gets one line a command.</summary>
    public void Run(CancellationToken cancel, Action<string> log)
    {
        var command = Path.Combine(folder, "COMMAND.txt");
        var output = Path.Combine(folder, "OUT.txt");
        var seen = File.Exists(command) ? File.GetLastWriteTimeUtc(command) : DateTime.MinValue;
        while (!cancel.IsCancellationRequested)
        {
            Thread.Sleep(50);
            if (!File.Exists(command) || File.GetLastWriteTimeUtc(command) == seen)
                continue;
            // The app truncates COMMAND.txt and then writes it: a text read between the two, or one
            // whose file changed while it was read, is read again on the next turn, not answered twice.
            var stamp = File.GetLastWriteTimeUtc(command);
            var text = File.ReadAllText(command);
            if (text.Length == 0 || File.GetLastWriteTimeUtc(command) != stamp)
                continue;
            seen = stamp;
            var reply = Answer(text);
            log(text + "  ->  " + (reply?.Replace("\r", "").Replace("\n", " | ") ?? "(no answer)"));
            if (reply == null)
                continue;
            // The app empties OUT.txt after it writes the command: the answer goes in after that.
            for (var wait = 0; wait < 500 && !(File.Exists(output) && new FileInfo(output).Length == 0
                && File.GetLastWriteTimeUtc(output) >= seen); wait++)
                Thread.Sleep(20);
            File.WriteAllText(output, reply, new UTF8Encoding(false));
        }
    }

    /// <summary>The reply to one command line, or null for a command that is not answered.</summary>
    public string? Answer(string line)
    {
        var match = Regex.Match(line, "^usbwifi (-[a-z]|--[a-zA-Z0-9-]+)(?: (.*))?$", RegexOptions.Singleline);
        if (!match.Success)
            return "ERROR: malformed command";
        var option = match.Groups[1].Value;
        var value = match.Groups[2].Value;
        // A quoted value may be empty ("" clears a setting); a bare one may not.
        var given = value != "";
        if (value.StartsWith('"'))
        {
            if (value.Length < 2 || !value.EndsWith('"'))
                return "ERROR: unterminated quote";
            value = value[1..^1];
        }
        if (!NoValue.Contains(option) && !WithValue.Contains(option))
            return "ERROR: unknown option " + option;
        if (NoValue.Contains(option) == given)
            return NoValue.Contains(option) ? $"ERROR: {option} takes no value" : $"ERROR: {option} needs a value";
        try
        {
            return Do(option, value);
        }
        catch (Exception e) when (e is IOException or FormatException or ArgumentOutOfRangeException)
        {
            return "ERROR: " + e.Message;
        }
    }

    string? Do(string option, string value)
    {
        switch (option)
        {
            case "-s":
                lastScan = networks.ToList();
                return WifiTable();
            case "-c":
                Settings["-n"] = Pick(lastScan, value, "network")[0];
                break;
            case "-i":
                var router = Settings.GetValueOrDefault("-n");
                var secret = Settings.ContainsKey("-p") || Settings.ContainsKey("-k");
                var state = router == null ? "DISCONNECTED" : secret ? "COMPLETED" : "ASSOCIATING";
                return $"OK\r\ncurrent wifi state: {state}\r\nwifi router name: {router}\r\n";
            case "-l":
            case "-f":
                lastShares = shares.ToList();
                return ShareTable();
            case "--setshare":
                Pick(lastShares, value, "shared folder");
                break;
            case "--test-share":
                if (!Settings.TryGetValue("--setshare", out var chosen))
                    return "ERROR: no shared folder selected";
                var s = lastShares[int.Parse(chosen) - 1];
                return $"Shared folder \\\\{s[0]}\\{s[1]} ({s[2]}, {s[3]}) as user '{Settings.GetValueOrDefault("--username")}': found";
            case "--setmode":
                if (value is not ("A1" or "A2" or "A3" or "OFF"))
                    return "ERROR: unknown mode " + value;
                break;
            case "--showmode":
                return "OK\n" + Settings.GetValueOrDefault("--setmode", "A2");
            case "--dynamic":
            case "--static":
                Settings["ipmode"] = option[2..];
                return "OK";
            case "--ifconfig":
                return $"mode: {Settings.GetValueOrDefault("ipmode", "dynamic")}\naddress: {Settings.GetValueOrDefault("--ip")}\n" +
                    $"gateway: {Settings.GetValueOrDefault("--gateway")}\ndns: {Settings.GetValueOrDefault("--dns")}\n";
            case "--iproute":
                return Settings.TryGetValue("--gateway", out var gateway) && gateway.Trim() != ""
                    ? $"default via {gateway} dev wlan0\n" : "no default route\n";
            case "--scan-certs":
                lastCertScan = DriveFiles(f => CertExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
                return FileList(lastCertScan);
            case "--upload-cert":
                var cert = Pick(lastCertScan, value, "certificate");
                File.Copy(cert, Path.Combine(certStore, Path.GetFileName(cert)), true);
                break;
            case "--list-certs":
            case "--list-certs2":
                var stored = StoredCerts();
                return stored.Count == 0 ? "ERROR: no certificate stored" : FileList(stored);
            case "--delete-cert":
                File.Delete(Pick(StoredCerts(), value, "certificate"));
                break;
            case "--select-certCA":
            case "--select-certCC":
            case "--select-private":
            case "--select-certCA2":
                value = Path.GetFileName(Pick(StoredCerts(), value, "certificate"));
                break;
            case "--clear-certCA":
            case "--clear-certCC":
            case "--clear-private":
            case "--clear-certCA2":
                Settings.Remove("--select-" + option["--clear-".Length..]);
                return "OK";
            case "--scan-wpa":
                lastWpaScan = DriveFiles(f => Path.GetExtension(f) == ".conf");
                return FileList(lastWpaScan);
            case "--upload-wpa":
                File.Copy(Pick(lastWpaScan, value, "file"), wpaFile, true);
                break;
            case "--print-wpa":
                return File.Exists(wpaFile) ? "OK\n" + File.ReadAllText(wpaFile) : "ERROR: no wpa_supplicant.conf";
            case "--print-backup":
                return File.Exists(wpaBackup) ? "OK\n" + File.ReadAllText(wpaBackup) : "ERROR: no backup";
            case "--backup-wpa":
                File.Copy(wpaFile, wpaBackup, true);
                return "OK";
            case "--restore-wpa":
                File.Copy(wpaBackup, wpaFile, true);
                return "OK";
            case "--clear-wpa":
                File.Delete(wpaFile);
                return "OK";
            case "--clear-wpa-backup":
                File.Delete(wpaBackup);
                return "OK";
            case "--test-wpa":
                return File.Exists(wpaFile) && File.ReadAllText(wpaFile).Contains("network={")
                    ? "OK" : "ERROR: wpa_supplicant.conf has no network";
            case "--restart-wpa":
                return File.Exists(wpaFile) ? "OK" : "ERROR: no wpa_supplicant.conf";
            case "--reboot":
                return null;
            case "--factorydefault":
                Settings.Clear();
                return "OK";
        }
        Settings[option] = value;
        return "OK";
    }

    /// <summary>Row N (from 1) of a list the stick gave before.</summary>
    static T Pick<T>(List<T> list, string value, string what) =>
        int.TryParse(value, out var n) && n >= 1 && n <= list.Count ? list[n - 1]
            : throw new FormatException($"no {what} {value}");

    List<string> DriveFiles(Func<string, bool> wanted) =>
        Directory.GetFiles(drive).Where(wanted).Order().ToList();

    List<string> StoredCerts() => Directory.GetFiles(certStore).Order().ToList();

    static string FileList(List<string> files) =>
        "OK\n" + string.Concat(files.Select(f => $"{Path.GetFileName(f)},{new FileInfo(f).Length}\n"));

    string WifiTable()
    {
        // Row: 5 characters of prefix, SSID (w0), signal (w1 + 2), auth (w2 + 2), MAC (w4); w3 is not in the rows.
        int w0 = lastScan.Select(n => n[0].Length).Append(4).Max() + 1, w1 = lastScan.Select(n => n[1].Length).Append(3).Max();
        int w2 = lastScan.Select(n => n[2].Length).Append(4).Max(), w4 = 17;
        var text = new StringBuilder("OK\n");
        text.Append("     " + "SSID".PadRight(w0) + "SIG".PadRight(w1 + 2) + "AUTH".PadRight(w2 + 2) + "MAC\n");
        text.Append($"{new string('-', w0)} {new string('-', w1)} {new string('-', w2)} - {new string('-', w4)}\n");
        for (var i = 0; i < lastScan.Count; i++)
        {
            var n = lastScan[i];
            text.Append($"{i + 1,3}. " + n[0].PadRight(w0) + n[1].PadRight(w1 + 2) + n[2].PadRight(w2 + 2) + n[3].PadRight(w4) + "\n");
        }
        return text.ToString();
    }

    string ShareTable()
    {
        // Row: 4 characters of prefix, then host, share, IP and workgroup back to back, each in its width.
        var widths = Enumerable.Range(0, 4).Select(c => lastShares.Select(s => s[c].Length).Append(4).Max() + 1).ToArray();
        var text = new StringBuilder("OK\n");
        text.Append("    " + string.Concat(new[] { "HOST", "SHARE", "IP", "GROUP" }.Select((t, c) => t.PadRight(widths[c]))) + "\n");
        text.Append(string.Join(" ", widths.Select(w => new string('-', w))) + "\n");
        for (var i = 0; i < lastShares.Count; i++)
            text.Append($"{i + 1,2}. " + string.Concat(lastShares[i].Select((t, c) => t.PadRight(widths[c]))) + "\n");
        return text.ToString();
    }
}
