using Xunit;

namespace usb2wifi.Tests;

[Collection("app")]
public class SharedFolderTests(AppFixture app)
{
    [Fact]
    public void Scan_ListsTheSharesAndTheSelectedOneIsTestedInTheDialog()
    {
        // Both scans run, and the grid below must hold the reply of the later, basic scan.
        app.Do("tap share", "tap folderSetupTab Folder Setup", "click fullScanFolderBtn");
        app.WaitAnswered();
        Assert.Equal("usbwifi -f", app.Command);
        app.Do("click basicScanFolderBtn");
        app.WaitAnswered();
        Assert.Equal("usbwifi -l", app.Command);
        // Rows are split on a newline followed by two spaces. The first item is the grid state;
        // selected -1 means no row is selected after a scan.
        Assert.Equal(new[]
        {
            "gridShareFolders: shown, selected -1",
            "\"Share Name\" | \"Computer\" | \"IP Address\" | \"Workgroup\"",
            "\"nas\" | \"public\" | \"192.168.1.10\" | \"WORKGROUP\"",
            "\"pc1\" | \"docs\" | \"192.168.1.11\" | \"HOME\""
        }, app.Show("gridShareFolders").Split("\n  "));

        app.Refuses("[Error] Folder not selected!", "click selectFolderBtn");
        // docs is the second share row and sends 2.
        app.Sends("usbwifi --setshare 2", "[Info] Folder set succesfull!", "tap gridShareFolders docs", "click selectFolderBtn");
        app.Do("click folderTestBtn");
        // The test message joins the computer and share as \\pc1\docs.
        app.WaitShow("folderStatusShareMessage", "\\\\pc1\\docs");
        Assert.Equal("usbwifi --test-share", app.Command);
        // The predicate waits until the dialog state has no "moved" in it.
        Assert.Equal("folderStatusShareDialog: shown", app.WaitShow("folderStatusShareDialog", s => !s.Contains("moved"), 2));

        app.Do("click folderStatusCloseBtn");
        // Closing moves the dialog to x -500 rather than hiding it, and the message ends as an
        // empty string.
        app.WaitShow("folderStatusShareDialog", "moved to x -500", 2);
        Assert.EndsWith("\"\"", app.Show("folderStatusShareMessage"));
    }

    [Fact]
    public void ByHand_SendsEachFieldAndChecksTheAddressForm()
    {
        app.Do("tap share", "tap folderSetupTab Manual Config");
        var fields = new[]
        {
            ("computerNameTxt", "computerNameBtn", "sharehost", "pc1", "Computer name set"),
            ("folderNameTxt", "folderNameBtn", "sharename", "docs", "Folder name set"),
            ("userNameTxt", "userNameBtn", "username", "anna", "User name set"),
            ("passwordNameTxt", "passwordNameBtn", "sharepassword", "pass word", "Password set"),
            ("domainNameTxt", "domainNameBtn", "maccount", "anna@example.org", "Domain set"),
            ("ipOverrideTxt", "ipOverrideBtn", "shareip", "192.168.1.11", "IP address set"),
            ("SubFolderTxt", "SubFolderBtn", "subfolder", "backup/usb", "Sub Folder set"),
            ("WorkgrouporDomainTxt", "WorkgrouporDomainBtn", "workgroup", "HOME", "Workgroup or Domain set"),
            ("FullScanRangeTxt", "FullScanRangeBtn", "fullscanrange", "192.168.1.0", "Full Scan Range set")
        };
        // Every manual value goes out quoted as typed, spaces, "@" and "/" included.
        foreach (var (entry, button, option, value, alert) in fields)
            app.Sends($"usbwifi --{option} \"{value}\"", $"[Info] {alert} succesfull!", $"type {entry} {value}", $"click {button}");

        // An empty address clears it; one in another form is refused.
        app.Sends("usbwifi --shareip \"\"", "[Info] IP address set succesfull!", "type ipOverrideTxt", "click ipOverrideBtn");
        // Three octets break the xxx.xxx.xxx.xxx form. An empty box passes instead, as shown
        // above.
        app.Refuses("[Error] Desired static ip must be in form xxx.xxx.xxx.xxx", "type ipOverrideTxt 192.168.1", "click ipOverrideBtn");
        // The scan range is held to the same address form.
        app.Refuses("[Error] Desired static ip must be in form xxx.xxx.xxx.xxx", "type FullScanRangeTxt nas", "click FullScanRangeBtn");
    }

    [Fact]
    public void Timeouts_AreNumbersNotUnderTheirBounds()
    {
        app.Do("tap share", "tap folderSetupTab Share Timeouts");
        // Empty, "1s", "four", "x" and "1.5" are all refused as not numbers.
        app.Refuses("[Error] Requires a number, not a string!", "type ComputerCheckTimeoutTxt", "click ComputerCheckTimeoutBtn");
        app.Refuses("[Error] Requires a number, not a string!", "type ComputerCheckTimeoutTxt 1s", "click ComputerCheckTimeoutBtn");
        // Each lower bound is inclusive: 99 is refused, 100 is sent.
        app.Refuses("[Error] computer check timeout cannot be lower than 100!", "type ComputerCheckTimeoutTxt 99", "click ComputerCheckTimeoutBtn");
        app.Sends("usbwifi --sharetimeout 100", "[Info] Computer Check Timeout Set Succesfull!", "type ComputerCheckTimeoutTxt 100", "click ComputerCheckTimeoutBtn");

        app.Refuses("[Error] Requires a number, not a string!", "type ComputerCheckRetryTxt four", "click ComputerCheckRetryBtn");
        // Only the retry count lets an empty box through, and it goes out as a quoted space.
        app.Sends("usbwifi --shareretry \" \"", "[Info] Computer Check Retry Set Succesfull!", "type ComputerCheckRetryTxt", "click ComputerCheckRetryBtn");
        app.Sends("usbwifi --shareretry 4", "[Info] Computer Check Retry Set Succesfull!", "type ComputerCheckRetryTxt 4", "click ComputerCheckRetryBtn");

        app.Refuses("[Error] Requires a number, not a string!", "type ComputerScanTimeoutTxt x", "click ComputerScanTimeoutBtn");
        app.Refuses("[Error] computer Scan timeout cannot be lower than 100!", "type ComputerScanTimeoutTxt 99", "click ComputerScanTimeoutBtn");
        app.Sends("usbwifi --sharetotaltimeout 5000", "[Info] Computer Scan Timeout Set Succesfull!", "type ComputerScanTimeoutTxt 5000", "click ComputerScanTimeoutBtn");

        app.Refuses("[Error] Requires a number, not a string!", "type ComputerScanPeriodTxt", "click ComputerScanPeriodBtn");
        // The scan period's bound is 10, not 100 like the timeouts.
        app.Refuses("[Error] computer Scan Period cannot be lower than 10!", "type ComputerScanPeriodTxt 9", "click ComputerScanPeriodBtn");
        app.Sends("usbwifi --shareperiod 10", "[Info] Computer Scan Period Set Succesfull!", "type ComputerScanPeriodTxt 10", "click ComputerScanPeriodBtn");

        app.Refuses("[Error] Requires a number, not a string!", "type FolderScanTimeOutTxt 1.5", "click FolderScanTimeOutBtn");
        app.Refuses("[Error] folder scan timeout cannot be lower than 100!", "type FolderScanTimeOutTxt 50", "click FolderScanTimeOutBtn");
        app.Sends("usbwifi --listtimeout 300", "[Info] Folder Scan TimeOut Set Succesfull!", "type FolderScanTimeOutTxt 300", "click FolderScanTimeOutBtn");
    }
}
