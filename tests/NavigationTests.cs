using Xunit;

namespace usb2wifi.Tests;

[Collection("app")]
public class NavigationTests(AppFixture app)
{
    static readonly string[] Menu = { "welcome", "wifiSetup", "share", "help", "options", "transferModes", "ipSetup", "lights", "diskManag", "textCommands", "aboutMenu" };
    /// <summary>
    /// Pages[i] is the page that Menu[i] should show. textCommands and welcome both show
    /// welcomeDiv, so this list holds one name twice.
    /// </summary>
    static readonly string[] Pages = { "welcomeDiv", "wifiSetupDiv", "sharedFolderDiv", "helpDiv", "optionsDiv", "transferModeDiv", "ipSetupDiv", "lightsDiv", "diskManagDiv", "welcomeDiv", "aboutDiv" };

    [Fact]
    public void Menu_ShowsItsPageOnlyAndChecksItsButtonOnly()
    {
        for (var i = 0; i < Menu.Length; i++)
        {
            app.Do("tap " + Menu[i]);
            // Distinct checks welcomeDiv once per tap, even though it appears twice in Pages.
            foreach (var page in Pages.Distinct())
                Assert.Contains(page == Pages[i] ? ": shown" : ": hidden", app.Show(page));
            foreach (var button in Menu)
                Assert.EndsWith(button == Menu[i] ? ", checked" : ", unchecked", app.Show(button));
        }
    }

    [Theory]
    [InlineData("wifiSetupTab", "Setup|Manual Config|WPA/WPA2 Enterprise|Certificate Upload|Wifi File Options",
        "wifiSetupTabView|manualConfigTabView|wpaEnterpriseTabView|certificateUploadTabView|wifiFileOptionsTabView")]
    [InlineData("folderSetupTab", "Folder Setup|Manual Config|Share Timeouts", "folderSetupTabPage|folderSetupManualTabPage|folderSetupShareTimeoutTabPage")]
    [InlineData("transferModeTab", "A1 - Two-way Copy)|A2 - Mirror Share (Default)|A3 - Mirror Machine|OFF - Disable Transfer",
        "transferModeA1TabPage|transferModeA2TabPage|transferModeA3TabPage|transferModeOFFTabPage")]
    public void Tabs_ShowTheirTabPageOnly(string tabs, string titles, string pages)
    {
        var tabPages = pages.Split('|');
        // Zip pairs titles with pages by position and silently drops any extra items, so both
        // lists must have the same length and order. Reversing makes each run end on the first
        // tab.
        foreach (var (title, shown) in titles.Split('|').Zip(tabPages).Reverse())
        {
            app.Do($"tap {tabs} {title}");
            foreach (var page in tabPages)
                Assert.Contains(page == shown ? ": shown" : ": hidden", app.Show(page));
        }
    }
}
