using System.Text;
using System.Text.RegularExpressions;

namespace usb2wifi;

public partial class MainPage : ContentPage
{

    #region Computer Scan Timeout
    private void ComputerScanTimeoutBtn_Clicked(object sender, EventArgs e)
    {
        string computerScanTimeoutStr = ComputerScanTimeoutTxt.Text;
        // The parse happens before the null check. That is harmless, because TryParse returns
        // false on null, and both failure cases show the same alert.
        bool isInt = int.TryParse(computerScanTimeoutStr, out int timeout);
        if (computerScanTimeoutStr == null || computerScanTimeoutStr == string.Empty)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }
        if (!isInt)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }

        // The lower bound is 100; a value such as 99 is rejected before anything is written. There
        // is no upper bound here, so any value up to int.MaxValue is sent.
        if (timeout < 100)
        {
            DisplayAlert("Error", "computer Scan timeout cannot be lower than 100!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --sharetotaltimeout {timeout}");
        optionsData.ComputerScanTimeout = timeout;
        Task.Run(() =>
        {
            ReadOutOk("Computer Scan Timeout Set Succesfull!", "Computer Scan Timeout Set Error!", ComputerScanTimeoutLoader);
        });
    }

    #endregion Computer Scan Timeout

    #region Computer Scan Period
    private void ComputerScanPeriodBtn_Clicked(object sender, EventArgs e)
    {
        string computerScanPeriodStr = ComputerScanPeriodTxt.Text;

        bool isInt = int.TryParse(computerScanPeriodStr, out int period);
        if (computerScanPeriodStr == null || computerScanPeriodStr == string.Empty)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }
        if (!isInt)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }

        // The lower bound is 10.
        if (period < 10)
        {
            DisplayAlert("Error", "computer Scan Period cannot be lower than 10!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --shareperiod {period}");
        optionsData.ComputerScanPeriod = period;
        Task.Run(() =>
        {
            ReadOutOk("Computer Scan Period Set Succesfull!", "Computer Scan Period Set Error!", ComputerScanPeriodLoader);
        });
    }

    #endregion Computer Scan Period

    #region Folder Scan TimeOut
    private void FolderScanTimeOutBtn_Clicked(object sender, EventArgs e)
    {
        string folderScanTimeOutStr = FolderScanTimeOutTxt.Text;
        bool isInt = int.TryParse(folderScanTimeOutStr, out int timeout);
        if (folderScanTimeOutStr == null || folderScanTimeOutStr == string.Empty)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }
        if (!isInt)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }

        if (timeout < 100)
        {
            DisplayAlert("Error", "folder scan timeout cannot be lower than 100!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --listtimeout {timeout}");
        optionsData.ComputerCheckTimeout = timeout;
        Task.Run(() =>
        {
            ReadOutOk("Folder Scan TimeOut Set Succesfull!", "Folder Scan TimeOut Set Error!", FolderScanTimeOutLoader);
        });
    }

    #endregion Folder Scan TimeOut

    #region Transfer Mode Settings

    private void transferModeTab_TabChanged(object sender, usb2wifi.Controls.TabEventArgs e)
    {
        transferModeA1TabPage.IsVisible = false;
        transferModeA2TabPage.IsVisible = false;
        transferModeA3TabPage.IsVisible = false;
        transferModeOFFTabPage.IsVisible = false;

        // Hides all four pages first, so that at most one is visible. An index outside 0 to 3
        // leaves all of them hidden.
        switch (e.SelectedIndex)
        {
            case 0:
                transferModeA1TabPage.IsVisible = true;
                break;
            case 1:
                transferModeA2TabPage.IsVisible = true;
                break;
            case 2:
                transferModeA3TabPage.IsVisible = true;
                break;
            case 3:
                transferModeOFFTabPage.IsVisible = true;
                break;
            default:
                break;
        }
    }


    private void transferWayBtn_Clicked(object sender, EventArgs e)
    {
        if (transferWayPicker.SelectedIndex < 0)
        {
            DisplayAlert("Error", "Transfer mode is not selected!", "OK");
            return;
        }
        // The picker index is shifted to start at 1. Index 0 maps to A1, 1 to A2 and 2 to A3, and
        // any other index falls through to the default "OFF".
        int transferWayIndex = transferWayPicker.SelectedIndex + 1;

        string transferWay = "OFF";
        switch (transferWayIndex)
        {
            case 1:
                transferWay = "A1";
                break;
            case 2:
                transferWay = "A2";
                break;
            case 3:
                transferWay = "A3";
                break;
        }

        WriteSimpleCommand("usbwifi --setmode " + transferWay);
        Task.Run(() =>
        {
            ReadOutOk("Transfer mode set succesfull!", "Transfer mode set error!", transferWayLoader);
        });
    }

    #endregion Transfer Mode Settings

    #region Show Current Mode
    /// <summary>
    /// Reads the stick's reply to "--showmode" and shows the current mode in an alert. Call it
    /// after the command is written and off the UI thread, because it blocks while it polls.
    /// </summary>
    private void ReadOutShowCurrentMode(ActivityIndicator aIndicator)
    {
        // Does nothing at all when usb is false. In that case the indicator is never started and
        // the controls are never disabled.
        if (usb)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                aIndicator.IsRunning = true;
                SetCommandControlsEnabled(false);
            });
            // Without a command path there is no reply file to watch. The indicator is reset right
            // away so the page does not stay stuck in the busy state.
            if (path == null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = false;
                    SetCommandControlsEnabled(true);
                });
                return;
            }
            try
            {
                // Clears OUT.txt before polling so that a reply left over from an earlier command
                // is not read as the answer to this one. A failure here is ignored and the polling
                // below still runs.
                File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), string.Empty, new UTF8Encoding(false));
            }
            catch
            {
            }
            // Polls OUT.txt once per second for at most TIMEOUT attempts, so the longest wait is
            // about TIMEOUT seconds. This runs on a Task.Run thread, which is why Thread.Sleep
            // does not freeze the page. Every UI change goes through MainThread.
            for (int i = 0; i < TIMEOUT; i++)
            {
                try
                {
                    Thread.Sleep(1000);
                    // OUT.txt sits in the same folder as COMMAND.txt. Its path is made by
                    // replacing the file name in path, so path must contain "COMMAND.txt" for this
                    // to point at the reply file.
                    var lines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                    if (lines.Length != 0)
                    {
                        // A reply counts as good only when it has exactly two lines and the first
                        // one is "OK". The second line holds the mode text. Any other non-empty
                        // reply, such as "OK" alone or three lines, is reported as an error.
                        if (lines[0].Trim() == "OK" && lines.Length == 2)
                        {
                            var goodMessage = "Current mode status: " + lines[1];
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert("Info", goodMessage, "OK");
                            });
                        }
                        else
                        {
                            var errorMessage = "Can't Read - Show Current Mode - Command!";
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert("Error", errorMessage, "OK");
                            });
                        }
                        // Stops at the first non-empty reply, whether it was good or bad. An empty
                        // file, or an exception while reading it, goes on to the next one-second
                        // attempt.
                        break;
                    }
                }
                catch (Exception e)
                {
                    WriteErrorLog(e.Message);
                }
            }
            // Always turns off the indicator and re-enables the command controls. This happens on
            // success, on error and when all attempts time out without any reply.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                aIndicator.IsRunning = false;
                SetCommandControlsEnabled(true);
            });
        }
    }
    private void ShowCurrentModeBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --showmode");
        // The command is written on the UI thread first, and the reply is read in the background
        // afterwards. This order matters because the reader clears OUT.txt and then waits for the
        // stick to fill it again.
        Task.Run(() =>
        {
            ReadOutShowCurrentMode(ShowCurrentModeLoader);
        });
    }
    #endregion Show Current Mode

    #region Transfer Mode A1 Settings

    private void transferModeA1Btn_Clicked(object sender, EventArgs e)
    {
        if (transferModeA1Picker.SelectedIndex < 0)
        {
            DisplayAlert("Error", "Transfer mode is not selected!", "OK");
            return;
        }
        // Index 0 maps to TW1, 1 to TW2 and 2 to TW3; any other index keeps the default TW4.
        int twoWayOptionIndex = transferModeA1Picker.SelectedIndex + 1;

        string twoWayOption = "TW4";
        switch (twoWayOptionIndex)
        {
            case 1:
                twoWayOption = "TW1";
                break;
            case 2:
                twoWayOption = "TW2";
                break;
            case 3:
                twoWayOption = "TW3";
                break;
        }

        WriteSimpleCommand("usbwifi --set2wayoption " + twoWayOption);
        Task.Run(() =>
        {
            ReadOutOk("Two-way Options set succesfull!", "Two-way Options set error!", transferModeA1Loader);
        });
    }

    #endregion Transfer Mode A1 Settings


    #region Transfer Mode A3 Settings

    private void transferModeA3Btn_Clicked(object sender, EventArgs e)
    {
        // The checkbox is sent as "1" or "0" here, while the hide and ping options below send "on"
        // or "off".
        string isChecked = transferModeA3CheckBox.IsChecked ? "1" : "0";
        WriteSimpleCommand("usbwifi --delete-attempts " + isChecked);
        Task.Run(() =>
        {
            ReadOutOk("Mirror Machine Explanation set succesfull!", "Mirror Machine Explanation set error!", transferModeA3Loader);
        });
    }

    #endregion Transfer Mode A3 Settings

    #region ShareDialog

    private void ImageButton_Clicked(object sender, EventArgs e)
    {
        folderStatusShareDialog.TranslateTo(-500, 0, 250, Easing.SinInOut);
        folderStatusShareMessage.Text = "";
    }

    #endregion ShareDialog

    #region Drive Options

    private void driveOnOffOption_Toggled(object sender, ToggledEventArgs e)
    {
        driveOnOffBtn.IsVisible = !e.Value;
        // When auto-detect is on, the manual drive button is hidden, and when it is off, the
        // button is shown.
        optionsData.autoDetectDrive = e.Value;
    }

    private async void driveOnOffBtn_Clicked(object sender, EventArgs e)
    {
        try
        {

            string[] drives = GetAllDrives().Select(sr => sr.Name).ToArray();
            string selectedDrive = await DisplayActionSheet("Select Drive", "Cancel", null, drives);
            // A dismissed sheet can return null or "Cancel"; in both cases the stored drive path
            // is left unchanged.
            if (!string.IsNullOrEmpty(selectedDrive) && selectedDrive != "Cancel")
            {
                optionsData.drivePath = selectedDrive;
            }
        }
        catch
        {
        }
    }

    #endregion Drive Options

    #region detach Time
    private void detachTimeBtn_Clicked(object sender, EventArgs e)
    {
        string detachTimeStr = detachTimeTxt.Text;
        bool isInt = int.TryParse(detachTimeStr, out int detachTime);
        // When the box is empty, a quoted single space is sent as the value. TryParse has already
        // set detachTime to 0 at this point, so 0 is what gets stored in optionsData.
        if (detachTimeStr == null || detachTimeStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --hardtime \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --hardtime {detachTime}");

        }
        // This is reached for both empty input and a valid integer, and never for non-numeric
        // text. The same pattern is used for quiet time, reserve space, max depth, max files, max
        // file size, wake-up delay, transfer timer and pings sent.
        optionsData.detachTime = detachTime;
        Task.Run(() =>
        {
            ReadOutOk("Detach time set succesfull!", "Detach time set error!", detachTimeLoader);
        });
    }

    #endregion detach Time

    #region Quiet Time

    private void QuietTimeBtn_Clicked(object sender, EventArgs e)
    {
        string quietTimeStr = QuietTimeTxt.Text;
        bool isInt = int.TryParse(quietTimeStr, out int quietTime);
        if (quietTimeStr == null || quietTimeStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --quiettime \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --quiettime {quietTime}");

        }
        optionsData.QuietTime = quietTime;
        Task.Run(() =>
        {
            ReadOutOk("Quiet time set succesfull!", "Quiet time set error!", QuietTimeBtnLoader);
        });
    }
    #endregion Quiet Time

    #region Hide Folder On The Stick

    private void HideOnUSBWIFIFolderOnTheStickBtn_Clicked(object sender, EventArgs e)
    {
        string isChecked = HideOnUSBWIFIFolderOnTheStickCheckBox.IsChecked ? "on" : "off";
        WriteSimpleCommand("usbwifi --hidelocal " + isChecked);
        Task.Run(() =>
        {
            ReadOutOk("Hide the USBWIFI folder on the stick set succesfull!",
                "Hide the USBWIFI folder on the stick. set error!",
                HideOnUSBWIFIFolderOnTheStickBtnLoader);
        });
    }

    #endregion Hide Folder On The Stick

    #region Hide Command Folder On Shared Folder

    private void HideOnSharedFolderBtn_Clicked(object sender, EventArgs e)
    {
        string isChecked = HideOnSharedFolderCheckBox.IsChecked ? "on" : "off";
        WriteSimpleCommand("usbwifi --hideremote " + isChecked);
        Task.Run(() =>
        {
            ReadOutOk(" Hide USBWIFI Command Folder (on shared folder) set succesfull!",
                " Hide USBWIFI Command Folder (on shared folder) set error!",
                HideOnSharedFolderBtnLoader);
        });
    }

    #endregion Hide Command Folder On Shared Folder

    #region Reserve disk space

    private void ReserveDiskSpaceBtn_Clicked(object sender, EventArgs e)
    {
        string reserveDiskSpaceStr = ReserveDiskSpaceTxt.Text;
        bool isInt = int.TryParse(reserveDiskSpaceStr, out int reserveDiskSpace);
        if (reserveDiskSpaceStr == null || reserveDiskSpaceStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --reserve \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --reserve {reserveDiskSpace}");

        }
        optionsData.ReserveDiskSpace = reserveDiskSpace;
        Task.Run(() =>
        {
            ReadOutOk("Reserve Disk Space set succesfull!", "Reserve Disk Space set error!", ReserveDiskSpaceLoader);
        });
    }

    #endregion Reserve disk space

    #region Maximum Directory Depth

    private void MaxScanDepthBtn_Clicked(object sender, EventArgs e)
    {
        string maxScanDepthStr = MaxScanDepthTxt.Text;
        bool isInt = int.TryParse(maxScanDepthStr, out int maxScanDepth);
        if (maxScanDepthStr == null || maxScanDepthStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --maxdepth \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --maxdepth {maxScanDepth}");

        }
        optionsData.MaxScanDepth = maxScanDepth;
        Task.Run(() =>
        {
            ReadOutOk("Maximum Directory Depth set succesfull!", "Maximum Directory Depth set error!", MaxScanDepthLoader);
        });
    }

    #endregion Maximum Directory Depth

    #region Maximum file scanned

    private void MaxFilesAllowedBtn_Clicked(object sender, EventArgs e)
    {
        string maxFilesAllowedStr = MaxFilesAllowedTxt.Text;
        bool isInt = int.TryParse(maxFilesAllowedStr, out int maxFilesAllowed);
        if (maxFilesAllowedStr == null || maxFilesAllowedStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --maxfilesallowed \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --maxfilesallowed {maxFilesAllowed}");

        }
        optionsData.MaxFilesAllowed = maxFilesAllowed;
        Task.Run(() =>
        {
            ReadOutOk("Maximum Files Scanned set succesfull!", "Maximum Files Scanned set error!", MaxFilesAllowedLoader);
        });
    }
    #endregion Maximum file scanned

    #region Max File Size
    private void MaxFileSizeBtn_Clicked(object sender, EventArgs e)
    {
        string maxFileSizeStr = MaxFileSizeTxt.Text;
        bool isInt = int.TryParse(maxFileSizeStr, out int maxFileSize);
        if (maxFileSizeStr == null || maxFileSizeStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --maxfilesize \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --maxfilesize {maxFileSize}");

        }
        optionsData.MaxFileSize = maxFileSize;
        Task.Run(() =>
        {
            ReadOutOk("Maximum File Size set succesfull!", "Maximum File Size set error!", MaxFileSizeLoader);
        });
    }
    #endregion Max File Size

    #region Set up of disconnection method Time

    private void SetDisconnectMethodBtn_Clicked(object sender, EventArgs e)
    {
        if (DisconnectMethodPicker.SelectedIndex < 0)
        {
            DisplayAlert("Error", "Disconnect Method is not selected!", "OK");
            return;
        }
        // Index 0 maps to R2 and 1 maps to R1. Any other index also gives R2, because that is the
        // starting value.
        int disconnectMethodIndex = DisconnectMethodPicker.SelectedIndex + 1;

        string disconnectMethod = "R2";
        switch (disconnectMethodIndex)
        {
            case 1:
                disconnectMethod = "R2";
                break;
            case 2:
                disconnectMethod = "R1";
                break;
        }

        WriteSimpleCommand("usbwifi --detach " + disconnectMethod);
        Task.Run(() =>
        {
            ReadOutOk("Set Disconnect Method set succesfull!", "Set Disconnect Method set error!", SetDisconnectMethodLoader);
        });
    }

    #endregion Set up of disconnection method Time

    #region Wake-up delay time

    private void WakeupDelayBtn_Clicked(object sender, EventArgs e)
    {
        string wakeupDelayStr = WakeupDelayTxt.Text;
        bool isInt = int.TryParse(wakeupDelayStr, out int wakeupDelay);
        if (wakeupDelayStr == null || wakeupDelayStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --wakeuptime \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --wakeuptime {wakeupDelay}");

        }
        optionsData.WakeupDelay = wakeupDelay;
        Task.Run(() =>
        {
            ReadOutOk("Wakeup Delay set succesfull!", "Wakeup Delay set error!", WakeupDelayLoader);
        });
    }
    #endregion Wake-up delay time

    #region Ip Settings

    private void ChangeIPAddressModeRadio_OnSelect(object sender, string e)
    {
        ChangeIPAddressMode = e;
    }

    private void IpTypeBtn_Clicked(object sender, EventArgs e)
    {
        // The command name is taken directly from the value of the selected radio option, which
        // ChangeIPAddressModeRadio_OnSelect stores.
        WriteSimpleCommand("usbwifi --" + ChangeIPAddressMode);
        Task.Run(() =>
        {
            ReadOutOk("IP Type set succesfull!",
                      "IP Type set error!",
                      IpTypeLoader);
        });
    }

    private void StaticIPBtn_Clicked(object sender, EventArgs e)
    {
        if (StaticIPTxt.Text != "" && StaticIPTxt.Text != null)
        {
            if (!Regex.IsMatch(StaticIPTxt.Text.Trim(), "^\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}$"))
            {
                DisplayAlert("Error", "Desired static ip must be in form xxx.xxx.xxx.xxx", "OK");
                return;
            }
        }

        // The trimmed text is sent, as it was validated.
        WriteSimpleCommand("usbwifi --ip \"" + StaticIPTxt.Text?.Trim() + "\"");
        Task.Run(() =>
        {
            ReadOutOk("Static IP Address set succesfull!",
                 "Static IP Address set error!",
                 StaticIPLoader);
        });
    }

    private void GatewayIPBtn_Clicked(object sender, EventArgs e)
    {
        if (GatewayIPTxt.Text != "" && GatewayIPTxt.Text != null)
        {
            if (!Regex.IsMatch(GatewayIPTxt.Text.Trim(), "^\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}$"))
            {
                DisplayAlert("Error", "Desired static ip must be in form xxx.xxx.xxx.xxx", "OK");
                return;
            }
        }

        WriteSimpleCommand("usbwifi --gateway \"" + GatewayIPTxt.Text?.Trim() + "\"");
        Task.Run(() =>
        {
            ReadOutOk("Gateway IP Address set succesfull!",
                 "Gateway IP Address set error!",
                 GatewayIPLoader);
        });
    }

    /// <summary>
    /// Reads the stick's reply to an info command and shows the whole reply text in the slide-in
    /// dialog. Unlike ReadOutShowCurrentMode, this method does not look for "OK"; any non-empty
    /// content is treated as the answer.
    /// </summary>
    private void ReadOutIpInfo(ActivityIndicator aIndicator)
    {
        if (usb)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                aIndicator.IsRunning = true;
                SetCommandControlsEnabled(false);
            });
            if (path is null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = false;
                    SetCommandControlsEnabled(true);
                });
                return;
            }
            try
            {
                File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), string.Empty, new UTF8Encoding(false));
            }
            catch
            {
            }
            for (int i = 0; i < TIMEOUT; i++)
            {
                try
                {
                    Thread.Sleep(1000);
                    var fileContent = File.ReadAllText(path.Replace("COMMAND.txt", "OUT.txt"));
                    // An empty file means the stick has not answered yet, so the loop waits for
                    // the next attempt.
                    if (fileContent.Length < 1) { continue; }

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Slides the dialog in to x = 0. ImageButton_Clicked slides it back out to
                        // -500 and clears the text.
                        folderStatusShareDialog.TranslateTo(0, 0, 250, Easing.SinInOut);
                        folderStatusShareMessage.Text = fileContent;
                    });
                    break;
                }
                catch (Exception e)
                {
                    WriteErrorLog(e.Message);
                    continue;
                }
            }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                aIndicator.IsRunning = false;
                SetCommandControlsEnabled(true);
            });
        }
    }

    private void IpConfigInfoBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --ifconfig");
        Task.Run(() =>
        {
            ReadOutIpInfo(IpConfigInfoLoader);
        });
    }

    private void IpRouteInfoBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --iproute");
        Task.Run(() =>
        {
            ReadOutIpInfo(IpRouteInfoLoader);
        });
    }

    private void SetCustomDNSBtn_Clicked(object sender, EventArgs e)
    {
        var dns = "";
        // An empty entry sends "" as the DNS value.
        if (SetCustomDNSTxt.Text == "" || SetCustomDNSTxt.Text == null)
        {
            WriteSimpleCommand("usbwifi --dns \"" + dns + "\"");
            Task.Run(() =>
            {
                ReadOutOk("Custon DNS set succesfull!",
                     "Custon DNS set error!",
                     SetCustomDNSLoader);
            });
            return;
        }
        dns = SetCustomDNSTxt.Text.Trim();
        // Several DNS addresses are separated by single spaces. Two spaces in a row produce an
        // empty item, which fails the pattern and rejects the whole entry.
        foreach (var newIp in dns.Split(' '))
        {
            if (!Regex.IsMatch(newIp, "^\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}$"))
            {

                DisplayAlert("Error", "Desired static ip must be in form xxx.xxx.xxx.xxx", "OK");
                return;
            }
        }
        WriteSimpleCommand("usbwifi --dns \"" + dns + "\"");
        Task.Run(() =>
        {
            ReadOutOk("Custon DNS set succesfull!",
                 "Custon DNS set error!",
                 SetCustomDNSLoader);
        });
    }

    #endregion Ip Settings

    #region Set up Transfer Timer

    private void SetTransferTimerBtn_Clicked(object sender, EventArgs e)
    {
        string transferTimerStr = SetTransferTimerTxt.Text;
        bool isInt = int.TryParse(transferTimerStr, out int transferTimer);
        if (transferTimerStr == null || transferTimerStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --lighttime \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --lighttime {transferTimer}");

        }
        optionsData.TransferTimer = transferTimer;
        Task.Run(() =>
        {
            ReadOutOk("Transfer Timer set succesfull!", "Transfer Timer set error!", SetTransferTimerLoader);
        });
    }

    #endregion Set up Transfer Timer

    #region Ping settings

    private void PingTimeoutBtn_Clicked(object sender, EventArgs e)
    {
        string pingTimeoutStr = PingTimeoutTxt.Text;
        bool isInt = int.TryParse(pingTimeoutStr, out int pingTimeout);
        if (pingTimeoutStr == null || pingTimeoutStr == string.Empty)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }
        if (!isInt)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }

        // Ping timeout, failure percent and ping sleep each require a value of at least 1. Failure
        // percent has no upper limit here, so a value such as 150 is still sent.
        if (pingTimeout < 1)
        {
            DisplayAlert("Error", "Ping timeout cannot be lower than 1!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --arpingtimeout {pingTimeout}");
        optionsData.PingTimeout = pingTimeout;
        Task.Run(() =>
        {
            ReadOutOk("Ping Timeout set succesfull!", "Ping Timeout set error!", PingTimeoutLoader);
        });
    }


    private void PingTargetBtn_Clicked(object sender, EventArgs e)
    {
        if (PingTargetTxt.Text != "" && PingTargetTxt.Text != null)
        {
            if (!Regex.IsMatch(PingTargetTxt.Text.Trim(), "^\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}$"))
            {
                DisplayAlert("Error", "Desired static ip must be in form xxx.xxx.xxx.xxx", "OK");
                return;
            }
        }

        WriteSimpleCommand("usbwifi --arpingtarget \"" + PingTargetTxt.Text?.Trim() + "\"");
        Task.Run(() =>
        {
            ReadOutOk("Ping Target set succesfull!", "Ping Target set error!", PingTargetLoader);
        });
    }

    private void PingsSentBtn_Clicked(object sender, EventArgs e)
    {
        string pingsSentStr = PingsSentTxt.Text;
        bool isInt = int.TryParse(pingsSentStr, out int pingsSent);
        if (pingsSentStr == null || pingsSentStr == string.Empty)
        {
            WriteSimpleCommand("usbwifi --arpingretry \" \"");
        }
        else
        {
            if (!isInt)
            {
                DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi --arpingretry {pingsSent}");

        }
        optionsData.PingsSent = pingsSent;
        Task.Run(() =>
        {
            ReadOutOk("Pings Sent set succesfull!", "Pings Sent set error!", PingsSentLoader);
        });
    }


    private void FailurePercentBtn_Clicked(object sender, EventArgs e)
    {
        string failurePercentStr = FailurePercentTxt.Text;
        bool isInt = int.TryParse(failurePercentStr, out int failurePercent);
        if (failurePercentStr == null || failurePercentStr == string.Empty)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }
        if (!isInt)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }

        if (failurePercent < 1)
        {
            DisplayAlert("Error", "Failure percent cannot be lower than 1!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --arpingpercent {failurePercent}");
        optionsData.FailurePercent = failurePercent;
        Task.Run(() =>
        {
            ReadOutOk("Failure Percent set succesfull!", "Failure Percent set error!", FailurePercentLoader);
        });
    }

    private void PingSleepBtn_Clicked(object sender, EventArgs e)
    {
        string pingSleepStr = PingSleepTxt.Text;
        bool isInt = int.TryParse(pingSleepStr, out int pingSleep);
        if (pingSleepStr == null || pingSleepStr == string.Empty)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }
        if (!isInt)
        {
            DisplayAlert("Error", "Requires a number, not a string!", "OK");
            return;
        }

        if (pingSleep < 1)
        {
            DisplayAlert("Error", "Ping sleep cannot be lower than 1!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --arpingsleep {pingSleep}");
        optionsData.PingSleep = pingSleep;
        Task.Run(() =>
        {
            ReadOutOk("Ping Sleep set succesfull!", "Ping Sleep set error!", PingSleepLoader);
        });
    }
    private void DisablePingTestBtn_Clicked(object sender, EventArgs e)
    {
        string isChecked = DisablePingTestCheckBox.IsChecked ? "on" : "off";
        WriteSimpleCommand("usbwifi --arping " + isChecked);
        Task.Run(() =>
        {
            ReadOutOk("Disable Ping Test set succesfull!", "Disabl ePing Test set error!", DisablePingTestLoader);
        });
    }

    #endregion Ping settings

    #region Write Simple Command
    /// <summary>
    /// Writes one command to the stick by replacing the whole content of the file at path (append
    /// is false), so only the latest command is ever on the stick. UTF-8 is written without a byte
    /// order mark, so the first bytes of the file are the command text itself. When usb is false,
    /// nothing is written and only an alert is shown.
    /// </summary>
    private void WriteSimpleCommand(string command)
    {
        if (usb)
        {
            StreamWriter? writer = null;
            try
            {
                writer = new StreamWriter(path, false, new UTF8Encoding(false));
                writer.Write(command);
            }
            catch (Exception e)
            {
                DisplayAlert("Error", e.Message, "OK");
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }
        }
        else
        {
            DisplayAlert("Error", "USB is not connected!", "OK");
        }
    }
    #endregion Write Simple Command
}
