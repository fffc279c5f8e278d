using Xunit;

namespace usb2wifi.Tests;

[Collection("app")]
public class WifiTests(AppFixture app)
{
    /// <summary>
    /// The Setup tab is tapped first so the scan button is on screen.
    /// </summary>
    void Scan()
    {
        app.Do("tap wifiSetup", "tap wifiSetupTab Setup", "click wifiScanBtn");
        app.WaitAnswered();
    }

    [Fact]
    public void Scan_ListsTheNetworksStrongestFirstWithStars()
    {
        Scan();

        Assert.Equal("usbwifi -s", app.Command);
        // Rows sort by stars, 5 then 3 then 2. A hidden SSID is listed as an empty string.
        Assert.Equal(new[]
        {
            "grid1: shown, selected -1",
            "\"SSID\" | \"SIG\" | \"AUTH\" | \"MAC ADDRESS\"",
            "\"Cafe\" | ***** | \"WPA2-PSK\" | \"aa:bb:cc:00:00:02\"",
            "\"HomeNet\" | *** | \"WPA2-PSK\" | \"aa:bb:cc:00:00:01\"",
            "\"\" | ** | \"WPA2-PSK\" | \"aa:bb:cc:00:00:03\""
        }, app.Show("grid1").Split("\n  "));
    }

    [Fact]
    public void Select_NeedsARowRefusesAHiddenSsidAndSendsTheStickNumber()
    {
        Scan();
        app.Refuses("[Error] Wifi not selected!", "click wifiSelectBtn");
        // The hidden row has no name to tap, so it is picked by its MAC.
        app.Refuses("[Error] Wifi's name is hidden please enter manually!", "tap grid1 aa:bb:cc:00:00:03", "click wifiSelectBtn");

        // Cafe is the first row yet sends 2, and HomeNet sends 1, so the number does not follow
        // the sorted grid.
        app.Sends("usbwifi -c 2", "[Info] Wifi set succesfull!", "tap grid1 Cafe", "click wifiSelectBtn");
    }

    [Fact]
    public void Password_ChecksThePassphraseLengthAndSendsPassphraseOrKey()
    {
        // The passphrase is typed into the prompt: "short" has 5 characters and is refused, "long
        // enough" has 11 and is sent; the allowed range is 8 to 63.
        app.Refuses("[Error] Passphrase must be between 8 and 63 characters in length.", "click wifiPassBtn", "short");
        app.Sends("usbwifi -p \"long enough\"", "[Info] Wifi Passwrod set succesfull!", "click wifiPassBtn", "long enough");

        app.Do("tap passSwitcher Key");
        try
        {
            // In key mode "abc" passes, so the length rule applies to passphrases only.
            app.Sends("usbwifi -k \"abc\"", "[Info] Wifi Passwrod set succesfull!", "click wifiPassBtn", "abc");
        }
        finally
        {
            // Passphrase mode is restored for later tests, even on failure.
            app.Do("tap passSwitcher Passphrase");
        }
    }

    [Fact]
    public void RouterName_IsAskedAndSent()
    {
        app.Do("click routerManualBtn");
        app.Expect("[Router Name] Enter your router name");
        app.Sends("usbwifi -n \"My Router\"", "[Info] Router name set succesfull!", "My Router");
    }

    [Fact]
    public void Status_ShowsTheStateAndTheSelectedNetworksName()
    {
        Scan();
        app.Sends("usbwifi -c 1", "[Info] Wifi set succesfull!", "tap grid1 HomeNet", "click wifiSelectBtn");

        app.Do("click wifiStatusBtn");
        var status = app.Expect("[Wifi Status] current wifi state: ");
        Assert.Contains("wifi router name: HomeNet", status);
        Assert.Equal("usbwifi -i", app.Command);
    }

    [Fact]
    public void ManualConfig_SendsHiddenFlagSecurityTypeAndHexName()
    {
        app.Do("tap wifiSetup", "tap wifiSetupTab Manual Config");
        app.Sends("usbwifi --hidden true", "[Info] Hidden name set succesfull!", "check hiddenNameCheckBox on", "click hiddenNameBtn");
        app.Sends("usbwifi --auth wep", "[Info] Security set succesfull!", "tap securityRadio2", "click securityTypeBtn");
        app.Sends("usbwifi --auth wpae", "[Info] Security set succesfull!", "tap securityRadio4", "click securityTypeBtn");
        // Tapping radio 4 clears radio 2; they are one group.
        Assert.EndsWith("unchecked", app.Show("securityRadio2"));
        app.Sends("usbwifi --hex \"4d79\"", "[Info] Hex name set succesfull!", "type hexNameEntry 4d79", "click hexNameBtn");
    }

    [Fact]
    public void Enterprise_SendsEveryFieldAndShowsOrHidesThePasswords()
    {
        app.Do("tap wifiSetup", "tap wifiSetupTab WPA/WPA2 Enterprise");
        app.Sends("usbwifi --eapradio PEAP", "[Info] Eap method set succesfull!", "tap eapRadio2", "click eapBtn");
        app.Sends("usbwifi --phaseradio1 MSCHAPV2", "[Info] Select phase 2 auth set succesfull!", "tap phase2Radio5", "click phase2CertsBtn");
        // No radio is tapped here; the secondary setting sends the choice phase2Radio5 already
        // made.
        app.Sends("usbwifi --phaseradio2 MSCHAPV2", "[Info] Select phase 2 auth secondary set succesfull!", "click phase2SecondaryCertBtn");
        // An empty field is sent as one space.
        app.Sends("usbwifi --anonidentity \" \"", "[Info] Eap anon identity set succesfull!", "type anonymousIdentityEntry", "click anonymousIdentityBtn");

        var fields = new[]
        {
            ("anonymousIdentity", "Entry", "anonidentity", "Eap anon identity set"), ("identity", "Entry", "eapidentity", "Eap identity set"),
            ("identityPassword", "Entry", "eappassword", "Eap identity password set"), ("phase1", "Entry", "phase1", "Phase 1 parameters set"),
            ("phase2Custom", "Entry", "phase2", "Phase 2 parameters set"), ("privateKeyPassword", "Entry", "keypassword", "Private key password set"),
            ("keyManagement", "Entry", "eapkey", "Key management set"), ("eapMethod", "Entry", "eapmethod", "EAP method set"),
            ("caCertSet", "Entry", "cacert1", "CA certificate set"), ("caCert2Set", "Entry", "cacert2", "CA certificate 2 set"),
            ("clientCertSet", "Entry", "clientcert1", "Client certificate set"), ("clientCert2Set", "Entry", "clientcert2", "Client certificate 2 set"),
            ("privateKeySet", "Entry", "eapprivatekey", "Private key set"), ("privateKeyPassSet", "Entry", "eapprivatekeypass", "Private key password set"),
            ("privateKey2Set", "Entry", "eapprivatekey2", "Private key 2 set"), ("privateKeyPass2Set", "Entry", "eapprivatekeypass2", "Private key password 2 set")
        };
        foreach (var (field, entry, option, alert) in fields)
            app.Sends($"usbwifi --{option} \"{field} value\"", $"[Info] {alert} succesfull!", $"type {field}{entry} {field} value", $"click {field}Btn");

        // Each password stays masked until its checkbox is ticked, and is masked again once it is
        // cleared.
        foreach (var (check, entry) in new[] { ("identityShowPasswordCheckBox", "identityPasswordEntry"), ("privateKeyShowPasswordCheckBox", "privateKeyPasswordEntry") })
        {
            Assert.EndsWith("masked", app.Show(entry));
            app.Do($"check {check} on");
            Assert.DoesNotContain("masked", app.Show(entry));
            app.Do($"check {check} off");
            Assert.EndsWith("masked", app.Show(entry));
        }
    }
}
