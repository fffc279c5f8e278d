using Xunit;

namespace usb2wifi.Tests;

[Collection("app")]
public class StickTests(AppFixture app)
{
    [Fact]
    public void AutoDetection_SendsToTheStickDriveAndTurnsTheLedOffWhenItIsRemoved()
    {
        // A full exchange first shows the stick is answering before it is unmounted.
        app.Sends("usbwifi --lighttime 1500", "[Info] Transfer Timer set succesfull!", "type SetTransferTimerTxt 1500", "click SetTransferTimerBtn");

        AppFixture.Unmount(app.Drive);
        try
        {
            app.WaitShow("led1", "red_led.png, \"USB Not Connected\"");
        }
        finally
        {
            // The stick is remounted even if the wait fails, since later tests share the fixture.
            AppFixture.Mount(Path.Combine(app.Root, "stick"), app.Drive);
        }
        app.WaitShow("led1", "green_led.png, \"USB Connected\"");
    }

    [Fact]
    public void ManualDrive_UsesTheChosenDrivesUsbwifiFolder()
    {
        var folder = Path.Combine(app.OtherDrive, "USBWIFI");
        app.Do("check driveOnOffOption off");
        try
        {
            Assert.StartsWith("driveOnOffBtn: shown", app.Show("driveOnOffBtn"));
            app.Do("click driveOnOffBtn");
            Assert.Contains(app.OtherDrive, app.Expect("[Select Drive]"));
            app.Do(app.OtherDrive);
            // Fixed pause for the app to take up the chosen drive; the switch back waits just as
            // long.
            Thread.Sleep(4500);

            // The test plays the stick on the chosen drive.
            app.Do("type SetTransferTimerTxt 1200", "click SetTransferTimerBtn");
            // The command file holds exactly the command text.
            Assert.Equal("usbwifi --lighttime 1200", File.ReadAllText(Path.Combine(folder, "COMMAND.txt")));
            var answer = Path.Combine(folder, "OUT.txt");
            // Waits up to 50 × 20 = 1000 ms for an empty OUT.txt before answering. After that the
            // answer is written anyway.
            for (var i = 0; i < 50 && !(File.Exists(answer) && new FileInfo(answer).Length == 0); i++)
                Thread.Sleep(20);
            File.WriteAllText(answer, "OK");
            app.Expect("[Info] Transfer Timer set succesfull!");
        }
        finally
        {
            // Automatic detection is restored even if the exchange fails.
            app.Do("check driveOnOffOption on");
            Thread.Sleep(4500);
        }
        Assert.StartsWith("driveOnOffBtn: hidden", app.Show("driveOnOffBtn"));
    }

    [Fact]
    public void NotConnected_EveryCommandAlertsAndNothingIsAsked()
    {
        AppFixture.Unmount(app.Drive);
        try
        {
            app.WaitShow("led1", "\"USB Not Connected\"");
            foreach (var button in new[] { "wifiScanBtn", "routerManualBtn", "wifiPassBtn", "selectFolderBtn", "rebootNowBtn" })
            {
                app.Do("click " + button);
                app.Expect("[Error] USB is not connected!");
            }
        }
        finally
        {
            AppFixture.Mount(Path.Combine(app.Root, "stick"), app.Drive);
        }
        app.WaitShow("led1", "\"USB Connected\"");
    }

    [Fact]
    public void WaitingForAnAnswer_LocksEveryCommandControlAndRunsItsLoader()
    {
        app.Do("tap lights", "type SetTransferTimerTxt 1000", "click SetTransferTimerBtn");
        app.WaitShow("wifiScanBtn", "disabled", 3);
        Assert.Contains("running", app.Show("SetTransferTimerLoader"));
        foreach (var control in new[] { "factoryDefaultBtn", "usbStick1", "identityEntry", "showDiskInfoBtn" })
            Assert.Contains("disabled", app.Show(control));
        // This click goes straight to the host while the controls are locked. The command checked
        // below is still the timer's, so the click sent nothing.
        app.Host.Execute("click wifiScanBtn");

        app.Expect("[Info] Transfer Timer set succesfull!");
        Assert.Equal("usbwifi --lighttime 1000", app.Command);
        Assert.DoesNotContain("disabled", app.Show("wifiScanBtn"));
        Assert.Contains("stopped", app.Show("SetTransferTimerLoader"));
    }
}
