/*
 * Drives a device that is controlled through text files on a removable drive. A background thread
 * looks for the drive every four seconds and shares what it finds through the volatile fields usb
 * and path, where path points at the drive's COMMAND.txt. Button handlers pass a usbwifi command
 * line to WriteSimpleCommand, then start a background task that empties OUT.txt next to it and
 * polls it once a second for up to TIMEOUT tries. Replies are parsed into lists and grid rows, or
 * shown in alerts and dialogs, on the main thread. Settings kept in optionsData are loaded when
 * the page loads and saved when the first window is destroyed.
 */
using System.Text;
using System.Text.RegularExpressions;
using usb2wifi.Controls;

namespace usb2wifi
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Side-menu buttons, in the same order as pages, so one click index selects both the
        /// button and the page it shows.
        /// </summary>
        List<GButton> gButtons = new();

        /// <summary>
        /// Entries from the last wifi scan; each WifiIndex is its 1-based position in the device's
        /// reply and serves as its grid row id.
        /// </summary>
        List<Wifies> wifies = new();
        /// <summary>
        /// Entries from the last share scan, numbered by FolderIndex in the same 1-based way as
        /// wifies.
        /// </summary>
        List<ShareFolders> shareFolders = new();
        List<Certs> scannedUsbCerts = new();
        List<Certs> scannedUsbWPA = new();
        List<Certs> uploadedUsbCerts = new();
        List<Certs> uploadedUsbCerts2 = new();
        /// <summary>
        /// Holds autoDetectDrive, drivePath and the share timeout and retry values, and is handed
        /// to SaveSettings when the window is destroyed.
        /// </summary>
        OptionsData optionsData = new OptionsData();

        string phase2 = "none";
        string eapMethodStr = "TLS";
        string ChangeIPAddressMode = "dynamic";
        string imageFlash = "H1";
        string ramUsb = "floppy";
        string usbStick = "0";

        // How many one-second tries a reading method makes while it waits for the stick's answer.
        const int TIMEOUT = 30;
        /// <summary>
        /// Indexed like gButtons; the tenth entry, for textCommands, is welcomeDiv a second time.
        /// </summary>
        VerticalStackLayout[] pages;
        /// <summary>
        /// A background thread, so its endless loop does not keep the process running once the
        /// window closes.
        /// </summary>
        Thread usbThread;
        // Set by the stick checker thread and read by the command handlers.
        volatile bool usb;
        /// <summary>
        /// Null when no drive is known; readers find the reply file by replacing "COMMAND.txt" in
        /// this path with "OUT.txt".
        /// </summary>
        volatile string path;

        public MainPage()
        {
            InitializeComponent();


            // The thread is only created here and is started in ContentPage_Loaded, once the LED
            // and other controls exist.
            usbThread = new Thread(UsbChecker);
            usbThread.IsBackground = true;

            gButtons.Add(welcome);
            gButtons.Add(wifiSetup);
            gButtons.Add(share);
            gButtons.Add(help);
            gButtons.Add(options);
            gButtons.Add(transferModes);
            gButtons.Add(ipSetup);
            gButtons.Add(lights);
            gButtons.Add(diskManag);
            gButtons.Add(textCommands);
            gButtons.Add(aboutMenu);

            pages = new VerticalStackLayout[] { welcomeDiv, wifiSetupDiv, sharedFolderDiv, helpDiv, optionsDiv, transferModeDiv, ipSetupDiv, lightsDiv, diskManagDiv, welcomeDiv, aboutDiv};

			// The save hook is attached only if a window already exists when the page is
			// constructed.
			if (Application.Current?.Windows.Count > 0)
            {
				Application.Current.Windows[0].Destroying += MainPage_Destroying;
			}
        }
        /// <summary>
        /// Persists optionsData, including the share timeout and retry values stored by their
        /// buttons, when the window goes away.
        /// </summary>
        void MainPage_Destroying(object sender, EventArgs e)
        {
            //Write Settings

            SaveSettings(optionsData);
            
            return;
        }
        /// <summary>
        /// Returns null after showing the alert; DetectUsb's outer catch then handles the null
        /// array as a failed scan.
        /// </summary>
        DriveInfo[] GetAllDrives()
        {
            try
            {
                return DriveInfo.GetDrives();
            }
            catch(Exception ex)
            {
                this.DisplayAlert("Error", ex.Message, "OK");
            }
            return null;
        }
        void DetectUsb(DriveInfo[] drives)
        {
            // The pass finds the stick into a local flag, and usb changes only once the pass is done,
            // so a command sent mid-scan does not see it briefly false. If no drive matches, or
            // enumeration throws (GetAllDrives returns null on error, which makes the loop throw),
            // the finally block clears path and turns the LED off.
            bool found = false;

            try
            {
                // Loop through all of them to see if any of the drives is really a USB flash drive or not
                foreach (DriveInfo d in drives)
                {
                    try
                    {
                        // Reading VolumeLabel can throw for a drive that is not ready; the inner
                        // catch logs it and the loop goes on to the next drive.
                        if (d.VolumeLabel.Contains("USB2WIFI"))
                        {


                            found = true;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                led1.On = true;

                                
                            });

                            // If more than one drive matches, the last one enumerated supplies the
                            // path. The folder here is USBWIFI, while the label being matched is
                            // USB2WIFI.
                            path = d.Name + "/USBWIFI/COMMAND.txt";
                        }

                    }
                    catch(Exception ex)
                    {
                        WriteErrorLog(ex.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.DisplayAlert("Error", ex.Message, "OK");

                });
                // The finally block below then sets usb from found, which is still false when
                // enumeration fails before any match.
                path = null;
            }
            finally
            {
                usb = found;
                if (!usb)
                {
                    path = null;
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        led1.On = false;
                    });
                }
            }
        }
        /// <summary>
        /// Used when auto-detection is off: the drive counts as present only if
        /// optionsData.drivePath holds a USBWIFI folder.
        /// </summary>
        void DetectUserDrive()
        {
            try
            {
                string d = Path.Combine(optionsData.drivePath, "USBWIFI");
                // This sets usb directly, without going through a local flag as DetectUsb does.
                usb = Directory.Exists(d);

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    led1.On = usb;
                });

                // When the folder is missing, path keeps its last value, so readers rely on usb to
                // notice that the drive is gone.
                if (usb)
                {
                    path = d + "/COMMAND.txt";
                }
            }
            catch
            {
                usb = false;

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    led1.On = false;
                });
            }
        }
        private void ContentPage_Loaded(object sender, EventArgs e)
        {
            // The side menu is stretched to the page height here and again in
            // ContentPage_SizeChanged.
            sideMenu.HeightRequest = Height;
            // Detection starts only now; UsbChecker sleeps before each check, so the first one
            // runs about four seconds later.
            usbThread.Start();


            grid1.AddHeaders("SSID", "SIG", "AUTH", "MAC ADDRESS");
            gridShareFolders.AddHeaders("Share Name", "Computer", "IP Address", "Workgroup");
            gridScanCerts.AddHeaders("Name                                        |", "Size                                 |");
            gridScanCerts2.AddHeaders("Name                                        |", "Size                                 |");
            gridListCertsDir.AddHeaders("Uploaded Certs                       |", "Size                                 |");
            gridscannedUsbWPA.AddHeaders("Name                                        |", "Size                                 |");

            wifiSetupTab.AddTabs("Setup", "Manual Config", "WPA/WPA2 Enterprise", "Certificate Upload", "Wifi File Options");
            folderSetupTab.AddTabs("Folder Setup", "Manual Config", "Share Timeouts");
            transferModeTab.AddTabs("A1 - Two-way Copy)", "A2 - Mirror Share (Default)", "A3 - Mirror Machine", "OFF - Disable Transfer");
            versionLabel.Text = "USB2WIFI Software Version " + AppInfo.Current.VersionString;

            // Loads optionsData, whose autoDetectDrive value chooses the detection method on each
            // pass of UsbChecker.
            LoadSettings();
        }

        private void ContentPage_SizeChanged(object sender, EventArgs e)
        {
            sideMenu.HeightRequest = Height;
        }

        private void ContentPage_Unloaded(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Loops for the life of the process. Because autoDetectDrive is read on every pass, a
        /// change to that option takes effect within about four seconds.
        /// </summary>
        void UsbChecker()
        {
            while (true)
            {
                Thread.Sleep(4000);

                if (optionsData.autoDetectDrive)
					DetectUsb(GetAllDrives());
                else
                    DetectUserDrive();
            }


        }
        /// <summary>
        /// Shared by every side-menu button. It checks the clicked button and unchecks the rest,
        /// radio-style, then hides all pages and shows the one with the same index.
        /// </summary>
        private void welcome_OnClick(object sender, GEventArgs e)
        {
            gButtons[e.Index].Check = true;
            for(int i = 0; i <  pages.Length; i++)
            {
                pages[i].IsVisible = false;
            }
            for (int i = 0; i < gButtons.Count; i++)
            {
                if (i != e.Index)
                {
                    gButtons[i].Check = false;
                }
            }
            // An index past the pages array only changes the button state.
            if (e.Index < pages.Length)
            {
                pages[e.Index].IsVisible = true;
            }
        }

        private void wifiScanBtn_Clicked(object sender, EventArgs e)
        {
            WriteSimpleCommand("usbwifi -s");

            Task.Run(() =>
            {
                ReadOutFileWifi();
            });
        }

        /// <summary>
        /// Reads the reply to "usbwifi -s". Nothing happens at all when usb is false, and when path
        /// is null the indicator is switched off again at once.
        /// </summary>
        void ReadOutFileWifi()
        {
            if (usb)
            {

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    wifiLoader.IsRunning = true;
                    SetCommandControlsEnabled(false);
                });
                if (path == null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        wifiLoader.IsRunning = false;
                        SetCommandControlsEnabled(true);
                    });
                    return;
                }
                try
                {
                    // Emptying the reply file first keeps an earlier command's answer from being
                    // read as this one's. A failure to empty it is ignored.
                    File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
                }
				catch
                {
					
                }

                wifies.Clear();
                // Up to TIMEOUT tries of one second each, so about 30 seconds. If no answer comes
                // within that time, no alert is shown and the controls are simply re-enabled.
                for (int i = 0; i < TIMEOUT; i++)
                {
                    try
                    {
                        
                        Thread.Sleep(1000);
                        // An empty file gives an empty array, so lines[0] throws; the catch logs
                        // this and the next try follows a second later.
                        var lines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                        if(lines[0] == "OK")
                        {
                            // Column widths come from the lengths of the tokens in the trimmed
                            // header, split on single spaces; runs of spaces in the header give
                            // zero-length tokens and shift the indexes.
                            var split = lines[2].Trim().Split(' ');
                            int count = 1;
                            for (int j = 3; j < lines.Length; j++)
                            {
                                // Every data line loses its first five characters. A line shorter
                                // than that throws here, and the loop's catch logs it before the
                                // next try.
                                string cline = lines[j].Remove(0, 5);
                                // Worked example: with header token lengths 10, 3, 8, x, 17, SSID
                                // is characters 0 to 9 and SIG is 4 characters from 10. AUTH is 8
                                // characters from 15, and MAC is 17 characters from 10+3+4+8 = 25.
                                // The fourth token's length x is never used.
                                wifies.Add(new Wifies()
                                {
                                    Ssid = cline.Substring(0, split[0].Length).Trim(),
                                    Sig = cline.Substring(split[0].Length, split[1].Length + 1).Trim(),
                                    Auth = cline.Substring(split[0].Length + split[1].Length + 2, split[2].Length).Trim(),
                                    Mac = cline.Substring(split[0].Length + split[1].Length + 4 + split[2].Length, split[4].Length).Trim(),
                                    WifiIndex = count
                                });
                                count++;
                            }
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                grid1.ClearRows();
                                grid1.AddHeaders("SSID", "SIG", "AUTH", "MAC ADDRESS");



                                // Sorting by signal changes only the display order. Each row keeps
                                // WifiIndex as its id, and wifiSelectBtn_Clicked compares
                                // SelectedRowIndex against WifiIndex. int.Parse runs here on the
                                // main thread, outside the polling try block.
                                wifies = wifies.OrderByDescending(c => int.Parse(c.Sig)).ToList();


                                for (int k = 0; k < wifies.Count; k++)
                                {
                                    grid1.AddRow(wifies[k].WifiIndex , wifies[k].ToStringArray());
                                }
                            });
                            break;
                        }
                        else
                        {
                            // Any readable reply whose first line is not exactly "OK" ends the
                            // wait with an alert and no retry.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                this.DisplayAlert("Error", "Scanning error! please try again!", "OK");
                            });
                            break;
                        }
                    }
                    catch(Exception ex) 
                    {
                        WriteErrorLog(ex.Message);
                    }
                }

                // Runs after every exit from the loop (success, error alert or running out of
                // tries), so the command controls are always enabled again.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    wifiLoader.IsRunning = false;
                    SetCommandControlsEnabled(true);
                });
            }
        }

        private void wifiSelectBtn_Clicked(object sender, EventArgs e)
        {
            // Row ids start at 1, so a value below 1 means nothing is selected.
            if(grid1.SelectedRowIndex <1)
            {
                this.DisplayAlert("Error", "Wifi not selected!", "OK");
                return;
            }

            // A hidden network has an SSID that is empty after trimming; it must be entered
            // manually and cannot be picked by index.
            if(wifies.Where(s => s.WifiIndex == grid1.SelectedRowIndex && s.Ssid == "").Count() > 0)
            {
                this.DisplayAlert("Error", "Wifi's name is hidden please enter manually!", "OK");
                return;
            }
            WriteSimpleCommand($"usbwifi -c {grid1.SelectedRowIndex}");

            Task.Run(() =>
            {
                ReadOutOk("Wifi set succesfull!", "Wifi set error!", wifiLoader);
            });
        }

        private async void wifiPassBtn_Clicked(object sender, EventArgs e)
        {
            if (usb)
            {
                // DisplayPromptAsync returns null on Cancel, which leaves without writing
                // anything.
                string result = await this.DisplayPromptAsync("Wifi Password", "Enter your wifi password", "OK", "Cancel", "Password");
                if (null == result)
                {
                    return;
                }
                else
                {
                    StreamWriter sw = null;

                    try
                    {
                        // The 8 to 63 character rule applies only to a non-empty entry and only
                        // when passSwitcher is off. An empty entry is written as "".
                        if (result != "")
                        {
                            if (!(result.Length >= 8 && result.Length <= 63))
                            {
                                if (!passSwitcher.Toggle)
                                {
                                    await this.DisplayAlert("Error", "Passphrase must be between 8 and 63 characters in length.", "OK");
									return;
    
								}
                            }

                        }
                        // The command file is overwritten with a UTF-8 writer that writes no
                        // byte-order mark, so the file begins directly with the command text. A
                        // null path makes this constructor throw, and the catch below shows the
                        // message.
                        sw = new StreamWriter(path, false, new UTF8Encoding(false));
                        // The switch chooses the flag: -p with the length check when off, -k with
                        // no check when on.
                        if(!passSwitcher.Toggle)
						    sw.Write("usbwifi -p \"" + result + "\"");
                        else
                            sw.Write("usbwifi -k \"" + result + "\"");

					}
                    catch (Exception ex)
                    {
                        this.DisplayAlert("Error", ex.Message, "OK");
                    }
                    finally
                    {
                        if (sw != null)
                        {
                            sw.Close();
                            sw.Dispose();
                        }
                    }
                }
            }
            else
            {
                this.DisplayAlert("Error", "USB is not connected!", "OK");
            }

            Task.Run(() =>
            {
                ReadOutOk("Wifi Passwrod set succesfull!", "Wifi Passwrod set error!", wifiLoader);
            });
        }

        /// <summary>
        /// Every tab view is hidden first and then only the selected one is shown; an index outside
        /// 0 to 4 leaves all of them hidden.
        /// </summary>
        private void wifiSetupTab_TabChanged(object sender, TabEventArgs e)
        {
            wifiSetupTabView.IsVisible = false;
            manualConfigTabView.IsVisible = false;
            wpaEnterpriseTabView.IsVisible = false;
            certificateUploadTabView.IsVisible = false;
            wifiFileOptionsTabView.IsVisible = false;
            switch (e.SelectedIndex)
            {
                case 0:
                    wifiSetupTabView.IsVisible = true;
                    break;
                case 1:
                    manualConfigTabView.IsVisible = true;
                    break;
                case 2:
                    wpaEnterpriseTabView.IsVisible = true;
                    break;
                case 3:
                    certificateUploadTabView.IsVisible = true;
                    break;
                case 4:
                    wifiFileOptionsTabView.IsVisible = true;
                    break;
                default:
                    return;
            }
        }

        private async void routerManualBtn_Clicked(object sender, EventArgs e)
        {
            if (usb)
            {
                // A cancelled prompt returns null and sends nothing; an empty name is still sent
                // as "".
                string result = await this.DisplayPromptAsync("Router Name", "Enter your router name");
                if (null == result)
                {
                    return;
                }
                else
                {
                    WriteSimpleCommand("usbwifi -n \"" + result + "\"");
                }
            }
            else
            {
                this.DisplayAlert("Error", "USB is not connected!", "OK");
            }

            Task.Run(() =>
            {
                ReadOutOk("Router name set succesfull!", "Router name set error!", wifiManualLoader);
            });
        }

        private void wifiStatusBtn_Clicked(object sender, EventArgs e)
        {
            WriteSimpleCommand("usbwifi -i");

            Task.Run(() =>
            {
                ReadOutWifiStatus(wifiStatusLoader);
            });
        }


        /// <summary>
        /// Unlike the list readers, an empty reply file here is skipped without logging, and the
        /// wait simply goes on.
        /// </summary>
        void ReadOutWifiStatus(ActivityIndicator aIndicator)
        {
            if (usb)
            {

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = true;
                    SetCommandControlsEnabled(false);
                });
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
                    File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));

                }
				catch(Exception ex)
                {
                    WriteErrorLog("path.Replace(COMMAND.txt, OUT.txt) errir");
                }


                for (int i = 0; i < TIMEOUT; i++)
                {
                    try
                    {
                        Thread.Sleep(1000);

                        var readout = File.ReadAllText(path.Replace("COMMAND.txt", "OUT.txt"));
                        if(readout.Length < 1)
                        {
                            continue;
                        }
						// The reply must begin with "OK" followed by a carriage return, so
						// "OK\r\n..." passes. A reply that uses bare "\n" line endings gets the
						// error alert.
						if (Regex.IsMatch(readout, @"^OK\r"))
                        {
                            // ".*" stops at "\n" but not at "\r", so the matched line can carry a
                            // trailing "\r". A pattern that does not match gives an empty string
                            // from ToString.
                            Match status = Regex.Match(readout, @"current wifi state:.*");
                            Match router = Regex.Match(readout, @"wifi router name:.*");



							MainThread.BeginInvokeOnMainThread(() =>
                            {
                                this.DisplayAlert("Wifi Status", status.ToString() +        "\n" + router.ToString(), "OK");
                            });
                            break;
                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                this.DisplayAlert("Error", "Status error! please try again!", "OK");
                            });
                            break;
                        }
                          
                    }
                    catch (Exception ex)
                    {
                        WriteErrorLog(ex.Message);
                    }
                   
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = false;
                    SetCommandControlsEnabled(true);
                });
            }
        }

      

     

        /// <summary>
        /// Reads the reply to "usbwifi --test-share". There is no "OK" check: whatever non-empty
        /// text arrives is shown as it is.
        /// </summary>
        void ReadOutTestFolderStatus(ActivityIndicator aIndicator)
        {
            if (usb)
            {

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = true;
                    SetCommandControlsEnabled(false);
                });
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
                    File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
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
                        if(fileContent.Length < 1)
                        {
                            continue;
                        }
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // Slides the dialog to its untranslated position over 250 ms, which
                            // brings it into view with the reply as its message.
                            folderStatusShareDialog.TranslateTo(0, 0, 250, Easing.SinInOut);
                            folderStatusShareMessage.Text = fileContent;
                        });
                        break;
                    }
                    catch (Exception ex)
                    {
                        WriteErrorLog(ex.Message);
                    }
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = false;
                    SetCommandControlsEnabled(true);
                });
            }
        }
        /// <summary>
        /// Reads the list replies to both "usbwifi -l" and "usbwifi -f" and keeps the device's
        /// order, with no sorting.
        /// </summary>
        void ReadOutShareStatus(ActivityIndicator aIndicator)
        {
            if (usb)
            {

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = true;
                    SetCommandControlsEnabled(false);
                });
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
                    File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
                }
                catch
                {

                }

                shareFolders.Clear();
                for (int i = 0; i < TIMEOUT; i++)
                {
                    try
                    {

                        Thread.Sleep(1000);
                        var lines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                        if (lines[0] == "OK")
                        {
                            var split = lines[2].Trim().Split(' ');
                            int count = 1;
                            for (int j = 3; j < lines.Length; j++)
                            {
                                // Share lines lose four leading characters, one fewer than wifi
                                // lines.
                                string cline = lines[j].Remove(0, 4);
                                // Columns here follow one another with no gaps. With token lengths
                                // 12, 10, 15 and 9, HostName is characters 0 to 11 and ShareName
                                // is 12 to 21. IPAddress is 22 to 36 and Workgroup is 37 to 45.
                                shareFolders.Add(new ShareFolders()
                                {
                                    HostName = cline.Substring(0, split[0].Length).Trim(),
                                    ShareName = cline.Substring(split[0].Length, split[1].Length).Trim(),
                                    IPAddress = cline.Substring(split[0].Length + split[1].Length, split[2].Length).Trim(),
                                    Workgroup = cline.Substring(split[0].Length + split[1].Length + split[2].Length, split[3].Length).Trim(),
                                    FolderIndex = count
                                });
                                count++;
                            }
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                gridShareFolders.ClearRows();
                                gridShareFolders.AddHeaders("Share Name", "Computer", "IP Address", "Workgroup");
                                for (int k = 0; k < shareFolders.Count; k++)
                                {
                                    gridShareFolders.AddRow(shareFolders[k].FolderIndex, shareFolders[k].ToStringArray());
                                }
                            });
                            break;
                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                this.DisplayAlert("Error", "Scanning error or not connected! please try again!", "OK");
                            });
                            break;
                        }

                    }
                    catch (Exception ex)
                    {
                        WriteErrorLog(ex.Message);
                    }
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    aIndicator.IsRunning = false;
                    SetCommandControlsEnabled(true);
                });
            }
        }
        /// <summary>
        /// Both scan buttons share the reader and the folderScanLoader indicator; only the command
        /// flag differs.
        /// </summary>
        private void basicScanFolderBtn_Clicked(object sender, EventArgs e)
        {
            WriteSimpleCommand("usbwifi -l");

            Task.Run(() =>
            {
                ReadOutShareStatus(folderScanLoader);
            });
        }

        private void fullScanFolderBtn_Clicked(object sender, EventArgs e)
        {
            WriteSimpleCommand("usbwifi -f");

            Task.Run(() =>
            {
                ReadOutShareStatus(folderScanLoader);
            });
        }

        private void selectFolderBtn_Clicked(object sender, EventArgs e)
        {
            if (usb)
            {
                if(gridShareFolders.SelectedRowIndex < 1)
                {
                    this.DisplayAlert("Error", "Folder not selected!", "OK");
                    return;
                }
                // The selected row id is the FolderIndex given when the row was added, that is,
                // its position in the device's list.
                WriteSimpleCommand($"usbwifi --setshare {gridShareFolders.SelectedRowIndex}");
            }
            else
            {
                this.DisplayAlert("Error", "USB is not connected!", "OK");
            }
            Task.Run(() =>
            {
                ReadOutOk("Folder set succesfull!", "Folder set error!", folderScanLoader);
            });
        }

        private void folderTestBtn_Clicked(object sender, EventArgs e)
        {
            WriteSimpleCommand("usbwifi --test-share");

            Task.Run(() =>
            {
                ReadOutTestFolderStatus(folderScanLoader);
            });
        }

        /// <summary>
        /// Uses the same hide-all-then-show-one scheme as the wifi tabs.
        /// </summary>
        private void folderSetupTab_TabChanged(object sender, TabEventArgs e)
        {
            folderSetupTabPage.IsVisible = false;
            folderSetupManualTabPage.IsVisible = false;
            folderSetupShareTimeoutTabPage.IsVisible = false;
            switch (e.SelectedIndex)
            {
                case 0:
                    folderSetupTabPage.IsVisible = true;
                    break;
                case 1:
                    folderSetupManualTabPage.IsVisible = true;
                    break;
                case 2:
                    folderSetupShareTimeoutTabPage.IsVisible = true;
                    break;
                default:
                    return;
            }
        }

        private void computerNameBtn_Clicked(object sender, EventArgs e)
        {
            // A null Text turns into an empty string when concatenated, so an empty box sends
            // --sharehost "". The same holds for the other quoted text settings below.
            WriteSimpleCommand("usbwifi --sharehost \"" + computerNameTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Computer name set succesfull!", "Computer name set error!", computerNameLoader);
            });
        }

		private void folderNameBtn_Clicked(object sender, EventArgs e)
		{
            WriteSimpleCommand("usbwifi --sharename \"" + folderNameTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Folder name set succesfull!", "Folder name set error!", folderNameLoader);
            });
        }

		private void userNameBtn_Clicked(object sender, EventArgs e)
		{
            WriteSimpleCommand("usbwifi --username \"" + userNameTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("User name set succesfull!", "User name set error!", userNameLoader);
            });
        }

		private void passwordNameBtn_Clicked(object sender, EventArgs e)
		{

            WriteSimpleCommand("usbwifi --sharepassword \"" + passwordNameTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Password set succesfull!", "Password set error!", passwordNameLoader);
            });
        }

		private void domainNameBtn_Clicked(object sender, EventArgs e)
		{
            WriteSimpleCommand("usbwifi --maccount \"" + domainNameTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Domain set succesfull!", "Domain set error!", domainNameLoader);
            });
        }

		private void ipOverrideBtn_Clicked(object sender, EventArgs e)
		{
			// An empty or null box skips the check and sends --shareip "".
			if (ipOverrideTxt.Text != "" && ipOverrideTxt.Text != null)
			{
				if (!Regex.IsMatch(ipOverrideTxt.Text.Trim(), @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$"))
				{
					this.DisplayAlert("Error", "Desired static ip must be in form xxx.xxx.xxx.xxx", "OK");
					return;
				}
			}

            WriteSimpleCommand("usbwifi --shareip \"" + ipOverrideTxt.Text?.Trim() + "\"");

            Task.Run(() =>
            {
                ReadOutOk("IP address set succesfull!", "IP address set error!", ipOverrideLoader);
            });
        }

		private void SubFolderBtn_Clicked(object sender, EventArgs e)
		{
            WriteSimpleCommand("usbwifi --subfolder \"" + SubFolderTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Sub Folder set succesfull!", "Sub Folder set error!", SubFolderLoader);
            });
        }

		private void WorkgrouporDomainBtn_Clicked(object sender, EventArgs e)
		{
            WriteSimpleCommand("usbwifi --workgroup \"" + WorkgrouporDomainTxt.Text + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Workgroup or Domain set succesfull!", "Workgroup or Domain set error!", WorkgrouporDomainLoader);
            });
        }

		/// <summary>
		/// Uses the same empty-or-dotted-quad rule as ipOverrideBtn_Clicked, including its
		/// static-ip error message.
		/// </summary>
		private void FullScanRangeBtn_Clicked(object sender, EventArgs e)
		{
			if (FullScanRangeTxt.Text != "" && FullScanRangeTxt.Text != null)
			{
				if (!Regex.IsMatch(FullScanRangeTxt.Text.Trim(), @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$"))
				{
					this.DisplayAlert("Error", "Desired static ip must be in form xxx.xxx.xxx.xxx", "OK");
					return;
				}
			}

            WriteSimpleCommand("usbwifi --fullscanrange \"" + FullScanRangeTxt.Text?.Trim() + "\"");

            Task.Run(() =>
            {
                ReadOutOk("Full Scan Range set succesfull!", "Full Scan Range set error!", FullScanRangeLoader);
            });
        }

        private void ComputerCheckTimeoutBtn_Clicked(object sender, EventArgs e)
        {
            string nr = ComputerCheckTimeoutTxt.Text;

            // The value must be an integer of at least 100. It is kept in optionsData so it is
            // saved when the window closes.
            bool isNumber = int.TryParse(nr, out int intNr);
            // Null and empty input are caught apart from parse failures but get the same message.
            if (nr == null || nr == string.Empty)
            {
                this.DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }

            if (!isNumber)
            {
                this.DisplayAlert("Error", "Requires a number, not a string!", "OK");
                return;
            }
            // Worked example: "99" parses but is rejected here, while "100" passes and is sent as
            // --sharetimeout 100.
            if (intNr < 100)
            {
                this.DisplayAlert("Error", "computer check timeout cannot be lower than 100!", "OK");
                return;
            }

            WriteSimpleCommand($"usbwifi --sharetimeout {intNr}");

            // The value is stored whatever the device later replies, because it is written before
            // ReadOutOk runs.
            optionsData.ComputerCheckTimeout = intNr;

            Task.Run(() =>
            {
                ReadOutOk("Computer Check Timeout Set Succesfull!", "Computer Check Timeout Set Error!", ComputerCheckTimeoutLoader);
            });
        }

        /// <summary>
        /// Unlike the timeout, the retry value has no minimum, and an empty box is allowed.
        /// </summary>
        private void ComputerCheckRetryBtn_Clicked(object sender, EventArgs e)
        {
            string nr = ComputerCheckRetryTxt.Text;

            bool isNumber = int.TryParse(nr, out int intNr);
			if (nr == null || nr == string.Empty)
			{

                // An empty box sends a quoted single space as the retry value.
                WriteSimpleCommand("usbwifi --shareretry \" \"");
            }
            else
            {
                if (!isNumber)
                {
                    this.DisplayAlert("Error", "Requires a number, not a string!", "OK");
                    return;
                }
                WriteSimpleCommand($"usbwifi --shareretry {intNr}");
            }


            // TryParse sets intNr to 0 when it fails, so an empty box stores 0 as
            // ComputerCheckRetry.
            optionsData.ComputerCheckRetry = intNr;

            Task.Run(() =>
            {
                ReadOutOk("Computer Check Retry Set Succesfull!", "Computer Check Retry Set Error!", ComputerCheckRetryLoader);
            });
        }
    }

}
