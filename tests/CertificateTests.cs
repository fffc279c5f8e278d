using Xunit;

namespace usb2wifi.Tests;

[Collection("app")]
public class CertificateTests(AppFixture app)
{
    /// <summary>
    /// Once the list button's answer is handled, the grid must hold no selected row (index -1).
    /// </summary>
    void List(string button, string grid)
    {
        app.Do("click " + button);
        app.WaitAnswered();
        Assert.Contains("selected -1", app.Show(grid));
    }

    [Fact]
    public void Certificates_AreScannedUploadedListedSelectedClearedAndDeleted()
    {
        app.Do("tap wifiSetup", "tap wifiSetupTab Certificate Upload");
        List("scanCertUsbBtn", "gridScanCerts");
        Assert.Equal("usbwifi --scan-certs", app.Command);
        // The second column is the size in bytes that the stick lists for each file.
        Assert.Contains("\"ca.pem\" | \"28\"\n  \"client.crt\" | \"35\"", app.Show("gridScanCerts"));
        app.Refuses("[Error] Certificate not selected!", "click uploadCertificateBtn");
        // Row numbers follow the stick's order by name: ca.pem is row 1, client.crt is row 2.
        app.Sends("usbwifi --upload-cert 2", "[Info] Certificate upload succesfull!", "tap gridScanCerts client.crt", "click uploadCertificateBtn");
        app.Sends("usbwifi --upload-cert 1", "[Info] Certificate upload succesfull!", "tap gridScanCerts ca.pem", "click uploadCertificateBtn");

        List("listCertDirBtn", "gridListCertsDir");
        Assert.Equal("usbwifi --list-certs", app.Command);
        Assert.Contains("\"ca.pem\" | \"28\"\n  \"client.crt\" | \"35\"", app.Show("gridListCertsDir"));
        app.Refuses("[Error] Certificate not selected!", "click delCertBtn");
        // With ca.pem deleted, client.crt is the only certificate stored, so every select below
        // sends index 1.
        app.Sends("usbwifi --delete-cert 1", "[Info] Certificate deleted succesfull!", "tap gridListCertsDir ca.pem", "click delCertBtn");

        List("listStoredCerts2Btn", "gridScanCerts2");
        Assert.Equal("usbwifi --list-certs2", app.Command);
        Assert.EndsWith("\n  \"client.crt\" | \"35\"", app.Show("gridScanCerts2"));
        // No row of gridScanCerts2 is tapped yet, so each select button is refused.
        foreach (var button in new[] { "selectClientCertificateBtn", "selectPrivatekeyBtn", "selectCACertificate2Btn", "caCertBtn" })
            app.Refuses("[Error] Certificate not selected!", "click " + button);
        app.Do("tap gridScanCerts2 client.crt");
        app.Sends("usbwifi --select-certCC 1", "[Info] Client certificate set succesfull!", "click selectClientCertificateBtn");
        app.Sends("usbwifi --clear-certCC", "[Info] Client certificate clear succesfull!", "click clearClientCertificateBtn");
        app.Sends("usbwifi --select-private 1", "[Info] Private key set succesfull!", "click selectPrivatekeyBtn");
        app.Sends("usbwifi --clear-private", "[Info] Private key clear succesfull!", "click clearPrivateKeyBtn");
        app.Sends("usbwifi --select-certCA2 1", "[Info] CA2 certificate set succesfull!", "click selectCACertificate2Btn");
        app.Sends("usbwifi --clear-certCA2", "[Info] CA2 certificate clear succesfull!", "click clearCACertificate2Btn");
        app.Sends("usbwifi --select-certCA 1", "[Info] Select CA certificate succesfull!", "tap wifiSetupTab WPA/WPA2 Enterprise", "click caCertBtn");
        app.Sends("usbwifi --clear-certCA", "[Info] Cert CA clear succesfull!", "click clearCertsBtn");

        // With the last one deleted, the stick answers the list with an error: none stored.
        List("listCertDirBtn", "gridListCertsDir");
        app.Sends("usbwifi --delete-cert 1", "[Info] Certificate deleted succesfull!", "tap gridListCertsDir client.crt", "click delCertBtn");
        app.Sends("usbwifi --list-certs", "[Info] No certificate detected!", "click listCertDirBtn");
        app.Do();
        // The error leaves the grid as it was: the header part plus the one row of the deleted
        // client.crt.
        Assert.Equal(2, app.Show("gridListCertsDir").Split("\n  ").Length);
    }

    [Fact]
    public void WpaFile_IsScannedUploadedShownBackedUpRestoredTestedAndErased()
    {
        app.Do("tap wifiSetup", "tap wifiSetupTab Wifi File Options");
        List("scanWPAFilesonUSBBtn", "gridscannedUsbWPA");
        Assert.Equal("usbwifi --scan-wpa", app.Command);
        app.Refuses("[Error] Certificate not selected!", "click uploadWPAFileBtn");
        app.Sends("usbwifi --upload-wpa 1", "[Info] Upload WPA succesfull!", "tap gridscannedUsbWPA home.conf", "click uploadWPAFileBtn");

        app.Do("click viewCurrentWPABtn");
        app.WaitShow("wpaEditor", "\"network={\n ssid=\"HomeNet\"\n}\n\"");
        Assert.Equal("usbwifi --print-wpa", app.Command);
        app.Sends("usbwifi --test-wpa", "[Info] Success. wpa_supplicant file accepted.", "click testWPABtn");
        app.Sends("usbwifi --restart-wpa", "[Info] Restart WPA succesfull!", "click restartWPABtn");
        app.Sends("usbwifi --backup-wpa", "[Info] WPA backup succesfull!", "click copytoBackupBtn");
        app.Sends("usbwifi --clear-wpa", "[Info] WPA clear succesfull!", "click eraseWPABtn");
        // The file was just erased, so the test fails until the restore below.
        app.Sends("usbwifi --test-wpa", "[Error] Test WPA error!", "click testWPABtn");
        app.Sends("usbwifi --restore-wpa", "[Info] WPA restore succesfull!", "click restorefromBackupBtn");

        // Empties the editor first, so the wait below can only match text from the backup.
        app.Do("type wpaEditor", "click viewBackupWPABtn");
        app.WaitShow("wpaEditor", "ssid=\"HomeNet\"");
        Assert.Equal("usbwifi --print-backup", app.Command);
        app.Sends("usbwifi --clear-wpa-backup", "[Info] WPA clear backup succesfull!", "click eraseBackupBtn");
        app.Do("click viewBackupWPABtn");
        // With the backup erased, the stick answers with an error and the editor shows this text.
        app.WaitShow("wpaEditor", "\"no backup wpa_supplicant.conf file found\"");
    }
}
