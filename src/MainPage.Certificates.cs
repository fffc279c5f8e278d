/*
 * Drives the device's usbwifi command set from this page's buttons. Each handler builds a command
 * line from an entry, a radio selection or a selected grid row and passes it to
 * WriteSimpleCommand. It then starts a background task that waits for the reply. Simple setters
 * hand the reply to ReadOutOk along with success and error texts and the activity indicator to
 * spin; the list and print commands use their own readers. Those readers blank the reply file (the
 * command path with COMMAND.txt swapped for OUT.txt), poll it once a second up to TIMEOUT times,
 * treat a first line of OK as success and turn the remaining lines into Certs lists or editor
 * text. Upload, delete and select commands send the selected grid row index, and the readers add
 * rows under 1-based CertIndex values.
 */
using System;
using System.IO;
using System.Text;

namespace usb2wifi;

public partial class MainPage : ContentPage
{
#region Phase2 parameters


    /// <summary>
    /// Every text setter in this file follows this pattern: read the entry, send the value inside
    /// double quotes after the option, then let ReadOutOk poll for the reply on a pool thread so
    /// the click handler returns at once.
    /// </summary>
    void phase2CustomBtn_Clicked(object sender, EventArgs e)
    {
        string str = phase2CustomEntry.Text ?? "";
        // Null and empty text both become one space, so the command goes out as --phase2 with a
        // quoted single space rather than an empty pair of quotes; any other text, spaces
        // included, passes through unchanged.
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --phase2 \"" + str + "\"");
        // Task.Run keeps the polling, which sleeps between reads, off the UI thread;
        // phase2CustomLoader is the indicator ReadOutOk is given for this command.
        Task.Run(() => ReadOutOk("Phase 2 parameters set succesfull!", "Phase 2 parameters set error!", phase2CustomLoader));
    }

    /// <summary>
    /// Sends --keypassword with the same single-space substitution for an empty entry; the text is
    /// inserted verbatim between the quotes.
    /// </summary>
    void privateKeyPasswordBtn_Clicked(object sender, EventArgs e)
    {
        string str = privateKeyPasswordEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --keypassword \"" + str + "\"");
        Task.Run(() => ReadOutOk("Private key password set succesfull!", "Private key password set error!", privateKeyPasswordLoader));
    }

    /// <summary>
    /// When the box is ticked, e.Value is true and IsPassword becomes false, so the entry shows its
    /// text; unticking masks it again.
    /// </summary>
    void privateKeyShowPasswordCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        privateKeyPasswordEntry.IsPassword = !e.Value;
    }
    #endregion

#region Profile 0 and 1

    /// <summary>
    /// The Profile 0 and 1 setters below differ only in option name, entry, messages and loader;
    /// each follows the quote-and-substitute pattern of phase2CustomBtn_Clicked.
    /// </summary>
    void keyManagementBtn_Clicked(object sender, EventArgs e)
    {
        string str = keyManagementEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --eapkey \"" + str + "\"");
        Task.Run(() => ReadOutOk("Key management set succesfull!", "Key management set error!", keyManagementLoader));
    }

    void eapMethodBtn_Clicked(object sender, EventArgs e)
    {
        string str = eapMethodEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --eapmethod \"" + str + "\"");
        Task.Run(() => ReadOutOk("EAP method set succesfull!", "EAP method set error!", eapMethodLoader));
    }

    /// <summary>
    /// Certificate setters come in pairs, --cacert1/--cacert2 and --clientcert1/--clientcert2, and
    /// each command has its own entry and its own loader.
    /// </summary>
    void caCertSetBtn_Clicked(object sender, EventArgs e)
    {
        string str = caCertSetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --cacert1 \"" + str + "\"");
        Task.Run(() => ReadOutOk("CA certificate set succesfull!", "CA certificate set error!", caCertSetLoader));
    }

    void caCert2SetBtn_Clicked(object sender, EventArgs e)
    {
        string str = caCert2SetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --cacert2 \"" + str + "\"");
        Task.Run(() => ReadOutOk("CA certificate 2 set succesfull!", "CA certificate 2 set error!", caCert2SetLoader));
    }

    void clientCertSetBtn_Clicked(object sender, EventArgs e)
    {
        string str = clientCertSetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --clientcert1 \"" + str + "\"");
        Task.Run(() => ReadOutOk("Client certificate set succesfull!", "Client certificate set error!", clientCertSetLoader));
    }

    void clientCert2SetBtn_Clicked(object sender, EventArgs e)
    {
        string str = clientCert2SetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --clientcert2 \"" + str + "\"");
        Task.Run(() => ReadOutOk("Client certificate 2 set succesfull!", "Client certificate 2 set error!", clientCert2SetLoader));
    }

    void privateKeySetBtn_Clicked(object sender, EventArgs e)
    {
        string str = privateKeySetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --eapprivatekey \"" + str + "\"");
        Task.Run(() => ReadOutOk("Private key set succesfull!", "Private key set error!", privateKeySetLoader));
    }

    /// <summary>
    /// There are two private key password commands in this region, --eapprivatekeypass for the
    /// first key and --eapprivatekeypass2 for the second; both are separate from the --keypassword
    /// command above.
    /// </summary>
    void privateKeyPassSetBtn_Clicked(object sender, EventArgs e)
    {
        string str = privateKeyPassSetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --eapprivatekeypass \"" + str + "\"");
        Task.Run(() => ReadOutOk("Private key password set succesfull!", "Private key password set error!", privateKeyPassSetLoader));
    }

    void privateKey2SetBtn_Clicked(object sender, EventArgs e)
    {
        string str = privateKey2SetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --eapprivatekey2 \"" + str + "\"");
        Task.Run(() => ReadOutOk("Private key 2 set succesfull!", "Private key 2 set error!", privateKey2SetLoader));
    }

    void privateKeyPass2SetBtn_Clicked(object sender, EventArgs e)
    {
        string str = privateKeyPass2SetEntry.Text ?? "";
        str = (str == "") ? " " : str;

        WriteSimpleCommand("usbwifi --eapprivatekeypass2 \"" + str + "\"");
        Task.Run(() => ReadOutOk("Private key password 2 set succesfull!", "Private key password 2 set error!", privateKeyPass2SetLoader));
    }
    #endregion

#region  Profile 0

    /// <summary>
    /// Scan asks the device for candidate certificate files; ReadOutFileScannedUsbCert then fills
    /// scannedUsbCerts and gridScanCerts, and the selected row of that grid later feeds
    /// --upload-cert.
    /// </summary>
    void scanCertUsbBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --scan-certs");
        Task.Run(() => ReadOutFileScannedUsbCert());
    }

    /// <summary>
    /// Runs on a pool thread. The readers in this file share this flow: stop if usb is false, start
    /// the loader and disable controls, stop again if path is null, blank the reply file, then poll
    /// it once a second up to TIMEOUT times.
    /// </summary>
    void ReadOutFileScannedUsbCert()
    {
        // With usb false the method returns before the loader starts, so nothing on screen
        // changes.
        if (usb == false) return;

        MainThread.BeginInvokeOnMainThread(() => { scanUploadCertLoader.IsRunning = true; SetCommandControlsEnabled(false); });

        // Once the loader has started, every exit re-enables the controls; this branch does so
        // before returning when no command path is known.
        if (path == null)
        {
            MainThread.BeginInvokeOnMainThread(() => { scanUploadCertLoader.IsRunning = false; SetCommandControlsEnabled(true); });
            return;
        }

        try
        {
            // Blanking OUT.txt first means later reads see only what arrives after this point; a
            // failure to blank is ignored and polling goes ahead.
            File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
        }
        catch { }

        // The list is cleared on this thread before polling; the grid is rebuilt from it on the
        // main thread only after an OK reply.
        scannedUsbCerts.Clear();

        // The loop exits in three ways. A first line of OK is parsed and ends the loop with break.
        // Any other first line shows the error alert once and reaches the break below. An
        // exception is logged, and the loop tries again a second later. If all TIMEOUT tries
        // throw, the loader stops with no message.
        for (var i = 0; i < TIMEOUT; i++)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                // ReadAllLines on the blanked file returns an empty array, so rlines[0] throws
                // IndexOutOfRangeException until the reply is written; that exception is what
                // keeps the loop waiting.
                string[] rlines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                if (rlines[0] == "OK")
                {
                    int c = 1;

                    // Example: the lines OK, a.pem,120, junk, b.pem,88 give two entries numbered 1
                    // and 2. The line junk splits into one field and is skipped without using up a
                    // number. Only the first two fields are kept.
                    for (int l = 1; l < rlines.Length; l++)
                    {
                        var fields = rlines[l].Split(',');
                        if (fields.Length > 1)
                        {
                            // CertIndex counts only accepted lines, so it follows the position in
                            // the list rather than the line number in OUT.txt.
                            scannedUsbCerts.Add(new Certs { Name = fields[0], Size = fields[1], CertIndex = c });
                            c++;
                        }
                    }

                    // The lambda reads scannedUsbCerts after the loop has moved on, so clearing
                    // the list again before the main thread runs it would leave the grid empty.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        gridScanCerts.ClearRows();
                        gridScanCerts.AddHeaders("Name                                        |", "Size                                 |");
                        // Each row is added under its 1-based CertIndex, the same numbering the
                        // upload button draws on through SelectedRowIndex.
                        for (int l = 0; l < scannedUsbCerts.Count; l++) gridScanCerts.AddRow(scannedUsbCerts[l].CertIndex, scannedUsbCerts[l].ToStringArray());
                    });

                    break;
                }

                // Reached only when the reply's first line is not OK; the break that follows means
                // a non-OK reply is not retried.
                MainThread.BeginInvokeOnMainThread(() => DisplayAlert("Error", "Scanning error! please try again!", "OK"));
            }
            catch (Exception ex)
            {
                // continue skips the break below, so only exceptions keep the polling loop going.
                WriteErrorLog(ex.Message); continue;
            }
            break;
        }

        MainThread.BeginInvokeOnMainThread(() => { scanUploadCertLoader.IsRunning = false; SetCommandControlsEnabled(true); });
    }

    /// <summary>
    /// An index below 1 counts as no selection; otherwise the selected index is sent as the
    /// certificate number, in the numbering assigned by ReadOutFileScannedUsbCert.
    /// </summary>
    void uploadCertificateBtn_Clicked(object sender, EventArgs e)
    {
        if (gridScanCerts.SelectedRowIndex < 1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --upload-cert {gridScanCerts.SelectedRowIndex}");
        // Upload uses scanUploadCertLoader, the same indicator as the scan reader.
        Task.Run(() => ReadOutOk("Certificate upload succesfull!", "Certificate upload error!", scanUploadCertLoader));
    }

    /// <summary>
    /// Lists the certificates already stored; results go to uploadedUsbCerts and gridListCertsDir,
    /// whose selection drives --delete-cert.
    /// </summary>
    void listCertDirBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --list-certs");
        Task.Run(() => ReadOutFileListUsbCert());
    }

    /// <summary>
    /// Same polling flow as ReadOutFileScannedUsbCert, but a non-OK reply is treated as an empty
    /// store rather than as an error.
    /// </summary>
    void ReadOutFileListUsbCert()
    {
        if (usb == false) return;

        MainThread.BeginInvokeOnMainThread(() => { listDelCertLoader.IsRunning = true; SetCommandControlsEnabled(false); });

        if (path == null)
        {
            MainThread.BeginInvokeOnMainThread(() => { listDelCertLoader.IsRunning = false; SetCommandControlsEnabled(true); });
            return;
        }

        try
        {
            File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
        }
        catch { }

        uploadedUsbCerts.Clear();

        for (var i = 0; i < TIMEOUT; i++)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                string[] rlines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                if (rlines[0] == "OK")
                {
                    int c = 1;

                    for (int l = 1; l < rlines.Length; l++)
                    {
                        var fields = rlines[l].Split(',');
                        if (fields.Length > 1)
                        {
                            uploadedUsbCerts.Add(new Certs { Name = fields[0], Size = fields[1], CertIndex = c });
                            c++;
                        }
                    }

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        gridListCertsDir.ClearRows();
                        gridListCertsDir.AddHeaders("Uploaded Certs                       |", "Size                                 |");
                        for (int l = 0; l < uploadedUsbCerts.Count; l++) gridListCertsDir.AddRow(uploadedUsbCerts[l].CertIndex, uploadedUsbCerts[l].ToStringArray());
                    });

                    break;
                }

                // A non-OK reply shows an info alert and resets the grid to headers only;
                // uploadedUsbCerts is cleared inside the same main-thread lambda as the grid
                // reset.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Info", "No certificate detected!", "OK");

                    gridListCertsDir.ClearRows();
                    gridListCertsDir.AddHeaders("Uploaded Certs                       |", "Size                                 |");
                    uploadedUsbCerts.Clear();
                });
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex.Message); continue;
            }
            break;
        }

        MainThread.BeginInvokeOnMainThread(() => { listDelCertLoader.IsRunning = false; SetCommandControlsEnabled(true); });
    }

    /// <summary>
    /// Delete sends the selected row of gridListCertsDir, so the number refers to the order of the
    /// most recent listing; indices below 1 stop with an alert.
    /// </summary>
    void delCertBtn_Clicked(object sender, EventArgs e)
    {
        if (gridListCertsDir.SelectedRowIndex < 1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --delete-cert {gridListCertsDir.SelectedRowIndex}");
        Task.Run(() => ReadOutOk("Certificate deleted succesfull!", "Certificate delete error!", listDelCertLoader));
    }

    /// <summary>
    /// A second store listing; its grid, gridScanCerts2, is the source for the client certificate,
    /// private key and CA2 selections below.
    /// </summary>
    void listStoredCerts2Btn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --list-certs2");
        Task.Run(() => ReadOutFileListUsbCert2());
    }

    /// <summary>
    /// Mirrors ReadOutFileListUsbCert, using uploadedUsbCerts2, gridScanCerts2 and
    /// listStoredCerts2Loader; a non-OK reply empties the grid and shows an info alert.
    /// </summary>
    void ReadOutFileListUsbCert2()
    {
        if (usb == false) return;

        MainThread.BeginInvokeOnMainThread(() => { listStoredCerts2Loader.IsRunning = true; SetCommandControlsEnabled(false); });

        if (path == null)
        {
            MainThread.BeginInvokeOnMainThread(() => { listStoredCerts2Loader.IsRunning = false; SetCommandControlsEnabled(true); });
            return;
        }

        try
        {
            File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
        }
        catch { }

        uploadedUsbCerts2.Clear();

        for (var i = 0; i < TIMEOUT; i++)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                string[] rlines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                if (rlines[0] == "OK")
                {
                    int c = 1;

                    for (int l = 1; l < rlines.Length; l++)
                    {
                        var fields = rlines[l].Split(',');
                        if (fields.Length > 1)
                        {
                            uploadedUsbCerts2.Add(new Certs { Name = fields[0], Size = fields[1], CertIndex = c });
                            c++;
                        }
                    }

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        gridScanCerts2.ClearRows();
                        gridScanCerts2.AddHeaders("Name                                        |", "Size                                 |");
                        for (int l = 0; l < uploadedUsbCerts2.Count; l++) gridScanCerts2.AddRow(uploadedUsbCerts2[l].CertIndex, uploadedUsbCerts2[l].ToStringArray());
                    });

                    break;
                }

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Info", "No certificate detected!", "OK");

                    gridScanCerts2.ClearRows();
                    gridScanCerts2.AddHeaders("Name                                        |", "Size                                 |");
                    uploadedUsbCerts2.Clear();
                });
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex.Message); continue;
            }
            break;
        }

        MainThread.BeginInvokeOnMainThread(() => { listStoredCerts2Loader.IsRunning = false; SetCommandControlsEnabled(true); });
    }

    /// <summary>
    /// Select commands take the row number from gridScanCerts2. Clear commands take no argument and
    /// use the same loader as their select counterpart.
    /// </summary>
    void selectClientCertificateBtn_Clicked(object sender, EventArgs e)
    {
        if (gridScanCerts2.SelectedRowIndex < 1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --select-certCC {gridScanCerts2.SelectedRowIndex}");
        Task.Run(() => ReadOutOk("Client certificate set succesfull!", "Client certificate set error!", selectClearClientCertificateLoader));
    }

    void clearClientCertificateBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand($"usbwifi --clear-certCC");
        Task.Run(() => ReadOutOk("Client certificate clear succesfull!", "Client certificate clear error!", selectClearClientCertificateLoader));
    }

    void selectPrivatekeyBtn_Clicked(object sender, EventArgs e)
    {
        if (gridScanCerts2.SelectedRowIndex < 1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --select-private {gridScanCerts2.SelectedRowIndex}");
        Task.Run(() => ReadOutOk("Private key set succesfull!", "Private key set error!", selectClearPrivatekeyLoader));
    }

    void clearPrivateKeyBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand($"usbwifi --clear-private");
        Task.Run(() => ReadOutOk("Private key clear succesfull!", "Private key clear error!", selectClearPrivatekeyLoader));
    }

    /// <summary>
    /// CA2 selection sends --select-certCA2 with the same rule: no row chosen means an alert and no
    /// command.
    /// </summary>
    void selectCACertificate2Btn_Clicked(object sender, EventArgs e)
    {
        if (gridScanCerts2.SelectedRowIndex < 1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --select-certCA2 {gridScanCerts2.SelectedRowIndex}");
        Task.Run(() => ReadOutOk("CA2 certificate set succesfull!", "CA2 certificate set error!", selectClearCACertificate2Loader));
    }

    void clearCACertificate2Btn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand($"usbwifi --clear-certCA2");
        Task.Run(() => ReadOutOk("CA2 certificate clear succesfull!", "CA2 certificate clear error!", selectClearCACertificate2Loader));
    }
    #endregion
#region WPA modes

    /// <summary>
    /// The radio handlers only store the chosen string in a field; no command is sent here.
    /// </summary>
    void phase2Radio1_OnSelect(object sender, string e)
    {
        phase2 = e;
    }

    void eapRadio1_OnSelect(object sender, string e)
    {
        eapMethodStr = e;
    }

    /// <summary>
    /// Prints the active WPA configuration into wpaEditor; the backup view below uses the same
    /// reader pattern and the same wpaLoader.
    /// </summary>
    void viewCurrentWPABtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --print-wpa");
        Task.Run(() => ReadOutCurrentWPA());
    }

    /// <summary>
    /// Same polling flow as the certificate readers, but the reply body becomes editor text instead
    /// of grid rows.
    /// </summary>
    void ReadOutCurrentWPA()
    {
        if (usb == false) return;

        MainThread.BeginInvokeOnMainThread(() => { wpaLoader.IsRunning = true; SetCommandControlsEnabled(false); });

        if (path == null)
        {
            MainThread.BeginInvokeOnMainThread(() => { wpaLoader.IsRunning = false; SetCommandControlsEnabled(true); });
            return;
        }

        try
        {
            File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
        }
        catch { }

        for (var i = 0; i < TIMEOUT; i++)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                string[] rlines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                string presentData = "";
                if (rlines[0] == "OK")
                {
                    // Every line after OK gets a trailing newline, so the lines OK, a, b become
                    // a\nb\n; a reply of just OK leaves the editor empty.
                    for (int l = 1; l < rlines.Length; l++) presentData += rlines[l] + '\n';
                    // presentData is declared inside this iteration, and the lambda captures it
                    // just before the break.
                    MainThread.BeginInvokeOnMainThread(() => wpaEditor.Text = presentData);
                    break;
                }
                // A non-OK first line alerts once and ends polling through the break below.
                MainThread.BeginInvokeOnMainThread(() => DisplayAlert("Error", "Scanning error! please try again!", "OK"));
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex.Message); continue;
            }
            break;
        }

        MainThread.BeginInvokeOnMainThread(() => { wpaLoader.IsRunning = false; SetCommandControlsEnabled(true); });
    }

    void viewBackupWPABtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --print-backup");
        Task.Run(() => ReadOutCurrentBkpWPA());
    }

    /// <summary>
    /// Differs from ReadOutCurrentWPA only in its command and in the non-OK case, which writes a
    /// message into wpaEditor instead of alerting.
    /// </summary>
    void ReadOutCurrentBkpWPA()
    {
        if (usb == false) return;

        MainThread.BeginInvokeOnMainThread(() => { wpaLoader.IsRunning = true; SetCommandControlsEnabled(false); });

        if (path == null)
        {
            MainThread.BeginInvokeOnMainThread(() => { wpaLoader.IsRunning = false; SetCommandControlsEnabled(true); });
            return;
        }

        try
        {
            File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
        }
        catch { }

        for (var i = 0; i < TIMEOUT; i++)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                string[] rlines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                string presentData = "";
                if (rlines[0] == "OK")
                {
                    for (int l = 1; l < rlines.Length; l++) presentData += rlines[l] + '\n';
                    MainThread.BeginInvokeOnMainThread(() => wpaEditor.Text = presentData);
                    break;
                }
                MainThread.BeginInvokeOnMainThread(() => wpaEditor.Text = "no backup wpa_supplicant.conf file found");
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex.Message); continue;
            }
            break;
        }

        MainThread.BeginInvokeOnMainThread(() => { wpaLoader.IsRunning = false; SetCommandControlsEnabled(true); });
    }

    /// <summary>
    /// The four backup and clear utilities send commands without arguments and share wpaUtilLoader.
    /// </summary>
    void copytoBackupBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --backup-wpa");
        Task.Run(() => ReadOutOk("WPA backup succesfull!", "WPA backup  error!", wpaUtilLoader));
    }

    void restorefromBackupBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --restore-wpa");
        Task.Run(() => ReadOutOk("WPA restore succesfull!", "WPA brestore error!", wpaUtilLoader));
    }

    void eraseWPABtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --clear-wpa");
        Task.Run(() => ReadOutOk("WPA clear succesfull!", "WPA clear error!", wpaUtilLoader));
    }

    void eraseBackupBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --clear-wpa-backup");
        Task.Run(() => ReadOutOk("WPA clear backup succesfull!", "WPA clear backup error!", wpaUtilLoader));
    }

    /// <summary>
    /// Test and restart share testrestartWPALoader; the test's success message is the first text
    /// handed to ReadOutOk.
    /// </summary>
    void testWPABtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --test-wpa");
        Task.Run(() => ReadOutOk("Success. wpa_supplicant file accepted.", "Test WPA error!", testrestartWPALoader));
    }

    void restartWPABtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --restart-wpa");
        Task.Run(() => ReadOutOk("Restart WPA succesfull!", "Restart WPA error!", testrestartWPALoader));
    }

    void scanWPAFilesonUSBBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --scan-wpa");
        Task.Run(() => ReadOutFileScannedUsbWPA());
    }

    /// <summary>
    /// Same as ReadOutFileScannedUsbCert but for WPA files. Lines with fewer than two fields are
    /// skipped with continue instead of an if, which numbers entries the same way.
    /// </summary>
    void ReadOutFileScannedUsbWPA()
    {
        if (usb == false) return;

        MainThread.BeginInvokeOnMainThread(() => { scanUploadWpaLoader.IsRunning = true; SetCommandControlsEnabled(false); });

        if (path == null)
        {
            MainThread.BeginInvokeOnMainThread(() => { scanUploadWpaLoader.IsRunning = false; SetCommandControlsEnabled(true); });
            return;
        }

        try
        {
            File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(false));
        }
        catch { }

        scannedUsbWPA.Clear();

        for (var i = 0; i < TIMEOUT; i++)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                string[] rlines = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                if (rlines[0] == "OK")
                {
                    int c = 1;

                    for (int l = 1; l < rlines.Length; l++)
                    {
                        var fields = rlines[l].Split(',');
                        if (fields.Length < 2) continue;

                        scannedUsbWPA.Add(new Certs { Name = fields[0], Size = fields[1], CertIndex = c });
                        c++;
                    }

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        gridscannedUsbWPA.ClearRows();
                        gridscannedUsbWPA.AddHeaders("Name                                        |", "Size                                 |");
                        for (int l = 0; l < scannedUsbWPA.Count; l++) gridscannedUsbWPA.AddRow(scannedUsbWPA[l].CertIndex, scannedUsbWPA[l].ToStringArray());
                    });

                    break;
                }

                MainThread.BeginInvokeOnMainThread(() => DisplayAlert("Error", "Scanning error! please try again!", "OK"));
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex.Message); continue;
            }
            break;
        }

        MainThread.BeginInvokeOnMainThread(() => { scanUploadWpaLoader.IsRunning = false; SetCommandControlsEnabled(true); });
    }

    /// <summary>
    /// Upload sends the selected row of gridscannedUsbWPA, in the numbering of the last WPA scan;
    /// no selection stops with an alert.
    /// </summary>
    void uploadWPAFileBtn_Clicked(object sender, EventArgs e)
    {
        if (gridscannedUsbWPA.SelectedRowIndex < 1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --upload-wpa {gridscannedUsbWPA.SelectedRowIndex}");
        Task.Run(() => ReadOutOk("Upload WPA succesfull!", "Upload WPA error!", scanUploadWpaLoader));
    }
    #endregion
#region RAMUSB Image


    /// <summary>
    /// These handlers keep the last selection of each radio group for the size and emulation
    /// commands below.
    /// </summary>
    void imageFlash1_OnSelect(object sender, string e)
    {
        imageFlash = e;
    }

    void ramUsb1_OnSelect(object sender, string e)
    {
        ramUsb = e;
    }

    void usbStick1_OnSelect(object sender, string e)
    {
        usbStick = e;
    }

    void changeFlashImageSizeBtn_Clicked(object sender, EventArgs e)
    {
        // imageFlash is whatever imageFlash1 last selected, sent unquoted.
        WriteSimpleCommand("usbwifi --flashimage " + imageFlash);
        Task.Run(() => ReadOutOk("Flash Image size set succesfull!", "Flash Image size set error!", changeRebootLoader));
    }

    void changeRamdiskSizeBtn_Clicked(object sender, EventArgs e)
    {
        // ramUsb is appended without quotes, just as imageFlash is.
        WriteSimpleCommand("usbwifi --ramdisk " + ramUsb);
        Task.Run(() => ReadOutOk("RAMDISK Image set succesfull!", "RAMDISK Image set error!", changeRebootLoader));
    }

    /// <summary>
    /// The command is written before the usb check, so it goes out even when usb is false; only the
    /// loader wait is skipped in that case.
    /// </summary>
    void rebootNowBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --reboot");
        if (usb == false) return;

        // No reply is read. The task keeps the controls disabled for a fixed 8000 ms, then reports
        // that the reboot was requested.
        Task.Run(() =>
        {
            MainThread.BeginInvokeOnMainThread(() => { changeRebootLoader.IsRunning = true; SetCommandControlsEnabled(false); });
            System.Threading.Thread.Sleep(8000);
            MainThread.BeginInvokeOnMainThread(() => { changeRebootLoader.IsRunning = false; SetCommandControlsEnabled(true); DisplayAlert("Info", "Rebooting process set!", "OK"); });
        });
    }

    /// <summary>
    /// --emulate takes the stick choice last stored from usbStick1, unquoted; ReadOutOk checks the
    /// reply using changeStickIDLoader.
    /// </summary>
    void changeStickIDBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --emulate " + usbStick);
        Task.Run(() => ReadOutOk("Change stick id set succesfull!", "Change stick id set error!", changeStickIDLoader));
    }

    /// <summary>
    /// Custom vendor text is limited to four characters after substitution. An empty entry becomes
    /// one space and passes, ABCD passes, and ABCDE is rejected with an alert and no command is
    /// sent.
    /// </summary>
    void customVendorBtn_Clicked(object sender, EventArgs e)
    {
        string str = customVendorTxt.Text ?? "";
        str = (str == "") ? " " : str;

        if (str.Length > 4)
        {
            DisplayAlert("Error", "Custom vendor length must be 4 or less", "OK");
            return;
        }

        WriteSimpleCommand("usbwifi --customvendor \"" + str + "\"");
        Task.Run(() => ReadOutOk("Custom vendor set succesfull!", "Custom vendor set error!", customVendorLoader));
    }
    #endregion
}
