using Xunit;

namespace usb2wifi.Tests;

/// <summary>The pages of single settings: transfer modes, options, ping test, IP setup, lights and disk management.</summary>
[Collection("app")]
public class PagesTests(AppFixture app)
{
    /// <summary>
    /// These texts are shared by every refusal below that expects them.
    /// </summary>
    const string NotANumber = "[Error] Requires a number, not a string!";
    const string AddressForm = "[Error] Desired static ip must be in form xxx.xxx.xxx.xxx";

    [Fact]
    public void TransferMode_SetsAndShowsTheModeTheTwoWayOptionAndDeleteAttempts()
    {
        app.Do("tap transferModes");
        // Checked before any pick, while the picker still has no selection.
        app.Refuses("[Error] Transfer mode is not selected!", "click transferWayBtn");
        // Picker index 2 sends A3 and index 3 sends OFF.
        app.Sends("usbwifi --setmode A3", "[Info] Transfer mode set succesfull!", "pick transferWayPicker 2", "click transferWayBtn");
        app.Sends("usbwifi --showmode", "[Info] Current mode status: A3", "click ShowCurrentModeBtn");
        app.Sends("usbwifi --setmode OFF", "[Info] Transfer mode set succesfull!", "pick transferWayPicker 3", "click transferWayBtn");

        app.Refuses("[Error] Transfer mode is not selected!", "tap transferModeTab A1 - Two-way Copy)", "click transferModeA1Btn");
        app.Sends("usbwifi --set2wayoption TW2", "[Info] Two-way Options set succesfull!", "pick transferModeA1Picker 1", "click transferModeA1Btn");
        // Ticking the checkbox sends a count of 1.
        app.Sends("usbwifi --delete-attempts 1", "[Info] Mirror Machine Explanation set succesfull!",
            "tap transferModeTab A3 - Mirror Machine", "check transferModeA3CheckBox on", "click transferModeA3Btn");
    }

    [Fact]
    public void Options_SendEachSetting()
    {
        app.Do("tap options");
        // Letters are refused, but an empty box is not: it goes out as a quoted space.
        app.Refuses(NotANumber, "type detachTimeTxt soon", "click detachTimeBtn");
        app.Sends("usbwifi --hardtime \" \"", "[Info] Detach time set succesfull!", "type detachTimeTxt", "click detachTimeBtn");
        app.Sends("usbwifi --hardtime 600", "[Info] Detach time set succesfull!", "type detachTimeTxt 600", "click detachTimeBtn");
        app.Sends("usbwifi --quiettime 700", "[Info] Quiet time set succesfull!", "type QuietTimeTxt 700", "click QuietTimeBtn");
        app.Sends("usbwifi --hidelocal on", "[Info] Hide the USBWIFI folder on the stick set succesfull!",
            "check HideOnUSBWIFIFolderOnTheStickCheckBox on", "click HideOnUSBWIFIFolderOnTheStickBtn");
        app.Sends("usbwifi --hideremote off", "Hide USBWIFI Command Folder (on shared folder) set succesfull!",
            "check HideOnSharedFolderCheckBox off", "click HideOnSharedFolderBtn");
        app.Sends("usbwifi --reserve 25000", "[Info] Reserve Disk Space set succesfull!", "type ReserveDiskSpaceTxt 25000", "click ReserveDiskSpaceBtn");
        app.Sends("usbwifi --maxdepth 3", "[Info] Maximum Directory Depth set succesfull!", "type MaxScanDepthTxt 3", "click MaxScanDepthBtn");
        app.Sends("usbwifi --maxfilesallowed 1000", "[Info] Maximum Files Scanned set succesfull!", "type MaxFilesAllowedTxt 1000", "click MaxFilesAllowedBtn");
        // Zero passes, so this size has no lower bound here.
        app.Sends("usbwifi --maxfilesize 0", "[Info] Maximum File Size set succesfull!", "type MaxFileSizeTxt 0", "click MaxFileSizeBtn");
        app.Refuses("[Error] Disconnect Method is not selected!", "click SetDisconnectMethodBtn");
        // Index 1 sends R1, while index 1 of the two-way picker sends TW2.
        app.Sends("usbwifi --detach R1", "[Info] Set Disconnect Method set succesfull!", "pick DisconnectMethodPicker 1", "click SetDisconnectMethodBtn");
        app.Sends("usbwifi --wakeuptime 10", "[Info] Wakeup Delay set succesfull!", "type WakeupDelayTxt 10", "click WakeupDelayBtn");
    }

    [Fact]
    public void PingTest_ChecksNumbersBoundsAndTheTargetAddress()
    {
        app.Do("tap options");
        app.Refuses(NotANumber, "type PingTimeoutTxt", "click PingTimeoutBtn");
        // The bound is inclusive: 0 is refused and 1 is sent.
        app.Refuses("[Error] Ping timeout cannot be lower than 1!", "type PingTimeoutTxt 0", "click PingTimeoutBtn");
        app.Sends("usbwifi --arpingtimeout 1", "[Info] Ping Timeout set succesfull!", "type PingTimeoutTxt 1", "click PingTimeoutBtn");
        // A fifth octet breaks the xxx.xxx.xxx.xxx form.
        app.Refuses(AddressForm, "type PingTargetTxt 192.168.1.1.1", "click PingTargetBtn");
        // Addresses go out quoted; numbers do not.
        app.Sends("usbwifi --arpingtarget \"192.168.1.1\"", "[Info] Ping Target set succesfull!", "type PingTargetTxt 192.168.1.1", "click PingTargetBtn");
        app.Refuses(NotANumber, "type PingsSentTxt ten", "click PingsSentBtn");
        app.Sends("usbwifi --arpingretry 5", "[Info] Pings Sent set succesfull!", "type PingsSentTxt 5", "click PingsSentBtn");
        app.Refuses("[Error] Failure percent cannot be lower than 1!", "type FailurePercentTxt 0", "click FailurePercentBtn");
        app.Sends("usbwifi --arpingpercent 50", "[Info] Failure Percent set succesfull!", "type FailurePercentTxt 50", "click FailurePercentBtn");
        // A negative value hits the same lower bound as 0.
        app.Refuses("[Error] Ping sleep cannot be lower than 1!", "type PingSleepTxt -1", "click PingSleepBtn");
        app.Sends("usbwifi --arpingsleep 100", "[Info] Ping Sleep set succesfull!", "type PingSleepTxt 100", "click PingSleepBtn");
        app.Sends("usbwifi --arping on", "[Info] Disable Ping Test set succesfull!", "check DisablePingTestCheckBox on", "click DisablePingTestBtn");
    }

    [Fact]
    public void IpSetup_SetsTheModeAddressesAndDnsAndShowsTheInfoDialog()
    {
        app.Do("tap ipSetup");
        app.Sends("usbwifi --static", "[Info] IP Type set succesfull!", "tap ipStaticRadio", "click IpTypeBtn");
        app.Refuses(AddressForm, "type StaticIPTxt 192.168.1.", "click StaticIPBtn");
        app.Sends("usbwifi --ip \"192.168.1.50\"", "[Info] Static IP Address set succesfull!", "type StaticIPTxt 192.168.1.50", "click StaticIPBtn");
        app.Refuses(AddressForm, "type GatewayIPTxt router", "click GatewayIPBtn");
        app.Sends("usbwifi --gateway \"192.168.1.1\"", "[Info] Gateway IP Address set succesfull!", "type GatewayIPTxt 192.168.1.1", "click GatewayIPBtn");
        // Two spaces between the servers are refused. One space passes, and both servers go out
        // inside a single quoted argument.
        app.Refuses(AddressForm, "type SetCustomDNSTxt 1.1.1.1  8.8.8.8", "click SetCustomDNSBtn");
        app.Sends("usbwifi --dns \"1.1.1.1 8.8.8.8\"", "[Info] Custon DNS set succesfull!", "type SetCustomDNSTxt 1.1.1.1 8.8.8.8", "click SetCustomDNSBtn");

        app.Do("click IpConfigInfoBtn");
        // The expected text repeats the mode, address, gateway and DNS sent above.
        app.WaitShow("folderStatusShareMessage", "mode: static\naddress: 192.168.1.50\ngateway: 192.168.1.1\ndns: 1.1.1.1 8.8.8.8");
        Assert.Equal("usbwifi --ifconfig", app.Command);
        // The dialog is closed before the next info button is clicked.
        app.Do("click folderStatusCloseBtn", "click IpRouteInfoBtn");
        app.WaitShow("folderStatusShareMessage", "default via 192.168.1.1");
        Assert.Equal("usbwifi --iproute", app.Command);
        app.Do("click folderStatusCloseBtn");
        // Tests in the "app" collection share one fixture, so this leaves the IP type dynamic for
        // the tests that follow.
        app.Sends("usbwifi --dynamic", "[Info] IP Type set succesfull!", "tap ipDynamicRadio", "click IpTypeBtn");
    }

    [Fact]
    public void Lights_SetTheTransferTimer()
    {
        app.Do("tap lights");
        // A comma as the decimal mark is refused as not a number.
        app.Refuses(NotANumber, "type SetTransferTimerTxt 1,5", "click SetTransferTimerBtn");
        app.Sends("usbwifi --lighttime 1500", "[Info] Transfer Timer set succesfull!", "type SetTransferTimerTxt 1500", "click SetTransferTimerBtn");
    }

    [Fact]
    public void DiskManagement_SendsSizesStickIdVendorProductModePageFactoryDefaultAndReboots()
    {
        app.Do("tap diskManag");
        app.Sends("usbwifi --flashimage H3", "[Info] Flash Image size set succesfull!", "tap imageFlash3", "click changeFlashImageSizeBtn");
        app.Sends("usbwifi --ramdisk 64M", "[Info] RAMDISK Image set succesfull!", "tap ramUsb4", "click changeRamdiskSizeBtn");
        // The control usbStick6 sends id 5.
        app.Sends("usbwifi --emulate 5", "[Info] Change stick id set succesfull!", "tap usbStick6", "click changeStickIDBtn");
        // Five characters are refused and four are sent, so the limit is inclusive.
        app.Refuses("[Error] Custom vendor length must be 4 or less", "type customVendorTxt 12345", "click customVendorBtn");
        app.Sends("usbwifi --customvendor \"1234\"", "[Info] Custom vendor set succesfull!", "type customVendorTxt 1234", "click customVendorBtn");
        app.Refuses("[Error] Custom product length must be 4 or less", "type customProductTxt abcde", "click customProductBtn");
        // A quote is refused because the value is sent inside quotes.
        app.Refuses("[Error] Custom product must not contain quotes or line breaks", "type customProductTxt a\"b", "click customProductBtn");
        app.Sends("usbwifi --customproduct \"abcd\"", "[Info] Custom product set succesfull!", "type customProductTxt abcd", "click customProductBtn");
        // An empty box is refused here, unlike the detach time.
        app.Refuses("[Error] Mode Page must be either '0' or '1'", "type setModePageTxt", "click setModePageBtn");
        app.Sends("usbwifi --modepage 1", "[Info] Mode page set succesfull!", "type setModePageTxt 1", "click setModePageBtn");
        app.Sends("usbwifi --factorydefault", "[Info] Factory default set succesfull!", "click factoryDefaultBtn");

        // Each reboot button is paired with the loader it starts.
        foreach (var (button, loader) in new[] { ("rebootNowBtn", "changeRebootLoader"), ("rebootNow2Btn", "rebootNowLoader") })
        {
            // Each round sets mode page 0 and waits for its reply before the reboot is clicked.
            app.Do("type setModePageTxt 0", "click setModePageBtn");
            app.Expect("[Info] Mode page set succesfull!");
            app.Do("click " + button);
            Assert.Equal("usbwifi --reboot", app.Command);
            // The loader gets a wait of 2 to start, but the reboot reply gets 12.
            app.WaitShow(loader, "running", 2);
            app.Expect("[Info] Rebooting process set!", 12);
        }
    }
}
