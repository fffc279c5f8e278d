using Xunit;

namespace usb2wifi.Tests;

/// <summary>What needs a start of its own: stubs/MauiHost runs as a process, as the README starts it.</summary>
[Collection("app")]
public class StartTests(AppFixture app)
{
    [Fact]
    public void Start_LoadsThePageWithHeadersTabsVersionAndNoStick()
    {
        var data = Directory.CreateDirectory(Path.Combine(app.Root, "start")).FullName;
        var printed = AppFixture.RunHost(data, "show led1", "show versionLabel", "show grid1", "show wifiSetupTab", "show welcomeDiv", "quit");

        Assert.Contains("led1: shown, red_led.png, \"USB Not Connected\"", printed);
        Assert.Contains($"versionLabel: shown, \"USB2WIFI Software Version {typeof(MainPage).Assembly.GetName().Version}\"", printed);
        Assert.Contains("\"SSID\" | \"SIG\" | \"AUTH\" | \"MAC ADDRESS\"", printed);
        Assert.Contains("\"Setup\", \"Manual Config\", \"WPA/WPA2 Enterprise\", \"Certificate Upload\", \"Wifi File Options\"", printed);
        Assert.Contains("welcomeDiv: shown", printed);
    }

    [Fact]
    public void Settings_DetectionModeAndDriveAreSavedOnCloseAndLoadedAtNextStart()
    {
        var data = Directory.CreateDirectory(Path.Combine(app.Root, "settings")).FullName;
        AppFixture.RunHost(data, "check driveOnOffOption off", "click driveOnOffBtn", app.OtherDrive, "quit");

        // The manual drive has a USBWIFI folder, so the stick counts as connected only if the drive was loaded.
        var printed = AppFixture.RunHost(data, "show driveOnOffOption", "show driveOnOffBtn", "wait 5", "show led1", "quit");

        Assert.Contains("driveOnOffOption: shown, off", printed);
        Assert.Contains("driveOnOffBtn: shown", printed);
        Assert.Contains("led1: shown, green_led.png, \"USB Connected\"", printed);
    }
}
