/*
 * Sends configuration commands to a device through text files, waits for the device's answer, and
 * saves a few app options. Each click handler builds a `usbwifi ...` command line and passes it to
 * WriteSimpleCommand, then runs ReadOutOk on a pool thread. ReadOutOk disables the page's command
 * controls through SetCommandControlsEnabled and empties the OUT.txt that sits beside the
 * COMMAND.txt at path. It then polls that file once a second until a first line appears or TIMEOUT
 * tries pass. SaveSettings and LoadSettings keep the auto-detect flag and drive path in a small
 * binary file under local application data, and WriteErrorLog stores polling errors beside it.
 */
namespace usb2wifi;

using System;
using System.IO;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


public partial class MainPage : ContentPage
{
	/// <summary>
	/// Blocks its thread for up to TIMEOUT seconds, so callers start it with Task.Run and never
	/// call it on the UI thread. It shows goodMessage only when the first line of OUT.txt, trimmed,
	/// is exactly "OK". A non-empty file with any other first line shows errorMessage. If no line
	/// appears before the loop ends, no alert is shown and the controls are simply re-enabled.
	/// </summary>
	private void ReadOutOk(string goodMessage, string errorMessage, ActivityIndicator aIndicator)
	{
        // When usb is false the method does nothing at all: no indicator, no disabled controls and
        // no alert.
        if (usb)
        {
            // Start activity indicator
            MainThread.BeginInvokeOnMainThread(
                action: () =>
                {
                    // Every UI change here is queued with BeginInvokeOnMainThread because this
                    // method runs on a background thread.
                    aIndicator.IsRunning = true;
                    SetCommandControlsEnabled(false);
                }
            );

            // With no command path there is no answer file to watch, so the indicator and controls
            // are restored before returning. Without this, the page would stay disabled.
            if (path == null)
            {
                MainThread.BeginInvokeOnMainThread(
                    action: () =>
                    {
                        aIndicator.IsRunning = false;
                        SetCommandControlsEnabled(true);
                    }
                );
                return;
            }

            try
            {
                // The answer file name comes from the command path, for example "E:\COMMAND.txt"
                // gives "E:\OUT.txt"; Replace changes every occurrence. The file is truncated to
                // zero bytes, with no UTF-8 preamble. That way ReadAllLines returns an empty array
                // until the device writes, and an older answer is not mistaken for this one.
                File.WriteAllText(path.Replace("COMMAND.txt", "OUT.txt"), "", new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
            }
            catch
            {

            }
                
            // Each pass sleeps one second first, so the wait is about TIMEOUT seconds. For
            // example, a TIMEOUT of 30 gives roughly 30 reads before giving up.
            for(int i=0;i< TIMEOUT;i++)
            {
                try
                {
                    Thread.Sleep(1000);
                    // path can become null during the wait. That pass is skipped but still counts
                    // toward the timeout.
                    if (path == null)
                        continue;

                    // A read that fails, such as a file still locked or not there yet, throws into
                    // the catch below, and polling goes on.
                    var strOut = File.ReadAllLines(path.Replace("COMMAND.txt", "OUT.txt"));
                    // An empty array means the device has not answered yet; only a non-empty file
                    // ends the loop.
                    if (strOut.Length > 0)
                    {

                        // Trim lets "OK" followed by spaces or a carriage return still count as
                        // success. Only the first line is checked.
                        if (strOut[0].Trim() == "OK")
                        {
                            MainThread.BeginInvokeOnMainThread(
                                action: () =>
                                {
                                    // DisplayAlert is not awaited; the alert is queued and the
                                    // polling thread goes on without waiting for it to close.
                                    DisplayAlert("Info", goodMessage, "OK");
                                }
                            );
                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(
                                action: () =>
                                {
                                    DisplayAlert("Error", errorMessage, "OK");
                                }
                            );
                        }

                        // Any answer, good or bad, stops polling.
                        break;
                    }

                }
                catch (Exception ex)
                {
                    // Only the message text is kept, and each new error replaces the previous log
                    // content.
                    WriteErrorLog(ex.Message);
                }
            }


            // Stop activity indicator
            MainThread.BeginInvokeOnMainThread(
                action: () =>
                {
                    // Runs after a success, an error answer or a timeout, so the controls are
                    // always re-enabled once polling ends.
                    aIndicator.IsRunning = false;
                    SetCommandControlsEnabled(true);
                }
            );
        }
    }


    /// <summary>
    /// Turns the page's command buttons, entries, check boxes, radio buttons and loader controls on
    /// or off together. This keeps a new command from being sent while ReadOutOk waits for an
    /// answer. It touches UI elements, so it must run on the main thread; ReadOutOk calls it only
    /// through BeginInvokeOnMainThread.
    /// </summary>
    private void SetCommandControlsEnabled(bool active)
    {
        wifiScanBtn.IsEnabled = active;
        wifiPassBtn.IsEnabled = active;
        driveOnOffBtn.IsEnabled = active;
        wifiSelectBtn.IsEnabled = active;
        routerManualBtn.IsEnabled = active;
        wifiStatusBtn.IsEnabled = active;


        basicScanFolderBtn.IsEnabled = active;
        fullScanFolderBtn.IsEnabled = active;
        selectFolderBtn.IsEnabled = active;
        folderTestBtn.IsEnabled = active;
        computerNameBtn.IsEnabled = active;
        folderNameBtn.IsEnabled = active;
        userNameBtn.IsEnabled = active;
        passwordNameBtn.IsEnabled = active;
        domainNameBtn.IsEnabled = active;
        ipOverrideBtn.IsEnabled = active;

        SubFolderBtn.IsEnabled = active;
        WorkgrouporDomainBtn.IsEnabled = active;
        FullScanRangeBtn.IsEnabled = active;
        ComputerCheckTimeoutBtn.IsEnabled = active;
        ComputerCheckRetryBtn.IsEnabled = active;
        ComputerScanTimeoutBtn.IsEnabled = active;
        ComputerScanTimeoutLoader.IsEnabled = active;
        ComputerScanPeriodBtn.IsEnabled = active;
        ComputerScanPeriodLoader.IsEnabled = active;
        FolderScanTimeOutBtn.IsEnabled = active;

        detachTimeBtn.IsEnabled = active;
        transferWayBtn.IsEnabled = active;

        QuietTimeBtn.IsEnabled = active;
        QuietTimeBtnLoader.IsEnabled = active;
        SetTransferTimerBtn.IsEnabled = active;
        SetTransferTimerLoader.IsEnabled = active;
        PingTimeoutBtn.IsEnabled = active;
        PingTimeoutLoader.IsEnabled = active;
        PingTargetBtn.IsEnabled = active;
        PingTargetLoader.IsEnabled = active;
        PingsSentBtn.IsEnabled = active;
        PingsSentLoader.IsEnabled = active;
        FailurePercentBtn.IsEnabled = active;
        FailurePercentLoader.IsEnabled = active;
        PingSleepBtn.IsEnabled = active;
        PingSleepLoader.IsEnabled = active;
        DisablePingTestBtn.IsEnabled = active;
        DisablePingTestLoader.IsEnabled = active;
        HideOnUSBWIFIFolderOnTheStickBtn.IsEnabled = active;
        HideOnUSBWIFIFolderOnTheStickBtnLoader.IsEnabled = active;

        HideOnSharedFolderBtn.IsEnabled = active;
        HideOnSharedFolderBtnLoader.IsEnabled = active;
        ReserveDiskSpaceBtn.IsEnabled = active;
        ReserveDiskSpaceLoader.IsEnabled = active;
        MaxScanDepthBtn.IsEnabled = active;
        MaxScanDepthLoader.IsEnabled = active;
        MaxFilesAllowedBtn.IsEnabled = active;
        MaxFilesAllowedLoader.IsEnabled = active;
        MaxFileSizeBtn.IsEnabled = active;
        MaxFileSizeLoader.IsEnabled = active;
        WakeupDelayBtn.IsEnabled = active;
        WakeupDelayLoader.IsEnabled = active;
        SetDisconnectMethodBtn.IsEnabled = active;
        SetDisconnectMethodLoader.IsEnabled = active;


        // Controls added to the page that should lock while a command runs need a line in this
        // list too.
        transferModeA3Btn.IsEnabled = active;
        transferModeA3Loader.IsEnabled = active;
        IpTypeBtn.IsEnabled = active;
        IpTypeLoader.IsEnabled = active;
        StaticIPBtn.IsEnabled = active;
        StaticIPLoader.IsEnabled = active;
        GatewayIPBtn.IsEnabled = active;
        GatewayIPLoader.IsEnabled = active;
        IpConfigInfoBtn.IsEnabled = active;
        IpConfigInfoLoader.IsEnabled = active;
        IpRouteInfoBtn.IsEnabled = active;
        IpRouteInfoLoader.IsEnabled = active;
        SetCustomDNSBtn.IsEnabled = active;
        SetCustomDNSLoader.IsEnabled = active;

        hiddenNameBtn.IsEnabled = active;
        hiddenNameCheckBox.IsEnabled = active;
        securityRadio1.IsEnabled = active;
        securityRadio2.IsEnabled = active;
        securityRadio3.IsEnabled = active;
        securityRadio4.IsEnabled = active;
        securityTypeBtn.IsEnabled = active;
        eapRadio1.IsEnabled = active;
        eapRadio2.IsEnabled = active;
        eapRadio3.IsEnabled = active;

        eapBtn.IsEnabled = active;
        anonymousIdentityBtn.IsEnabled = active;
        anonymousIdentityEntry.IsEnabled = active;
        identityBtn.IsEnabled = active;
        identityEntry.IsEnabled = active;
        identityPasswordBtn.IsEnabled = active;
        identityPasswordEntry.IsEnabled = active;
        identityShowPasswordCheckBox.IsEnabled = active;
        caCertBtn.IsEnabled = active;
        clearCertsBtn.IsEnabled = active;
        caCertLoader.IsEnabled = active;
        phase1Btn.IsEnabled = active;
        phase1Entry.IsEnabled = active;
        phase1Loader.IsEnabled = active;

        phase2Radio1.IsEnabled = active;
        phase2Radio2.IsEnabled = active;
        phase2Radio3.IsEnabled = active;
        phase2Radio4.IsEnabled = active;
        phase2Radio5.IsEnabled = active;
        phase2Radio6.IsEnabled = active;
        phase2Radio7.IsEnabled = active;
        phase2Radio8.IsEnabled = active;
        phase2Radio9.IsEnabled = active;
        phase2Radio10.IsEnabled = active;
        phase2Radio11.IsEnabled = active;
        phase2Radio12.IsEnabled = active;
        phase2Radio13.IsEnabled = active;
        phase2Radio14.IsEnabled = active;
        phase2Radio15.IsEnabled = active;
        phase2Radio16.IsEnabled = active;
        phase2CertsBtn.IsEnabled = active;
        phase2SecondaryCertBtn.IsEnabled = active;
        phase2CertLoader.IsEnabled = active;
        phase2CustomBtn.IsEnabled = active;
        phase2CustomEntry.IsEnabled = active;
        phase2CustomLoader.IsEnabled = active;

        privateKeyPasswordBtn.IsEnabled = active;
        privateKeyPasswordEntry.IsEnabled = active;
        privateKeyShowPasswordCheckBox.IsEnabled = active;
        keyManagementBtn.IsEnabled = active;
        keyManagementEntry.IsEnabled = active;
        eapMethodBtn.IsEnabled = active;
        eapMethodEntry.IsEnabled = active;

        caCertSetBtn.IsEnabled = active;
        caCertSetEntry.IsEnabled = active;
        caCert2SetBtn.IsEnabled = active;
        caCert2SetEntry.IsEnabled = active;
        clientCertSetBtn.IsEnabled = active;
        clientCertSetEntry.IsEnabled = active;
        clientCert2SetBtn.IsEnabled = active;
        clientCert2SetEntry.IsEnabled = active;
        privateKeySetBtn.IsEnabled = active;
        privateKeySetEntry.IsEnabled = active;
        privateKeyPassSetBtn.IsEnabled = active;
        privateKeyPassSetEntry.IsEnabled = active;
        privateKey2SetBtn.IsEnabled = active;
        privateKey2SetEntry.IsEnabled = active;
        privateKeyPass2SetBtn.IsEnabled = active;
        privateKeyPass2SetEntry.IsEnabled = active;

        scanCertUsbBtn.IsEnabled = active;
        uploadCertificateBtn.IsEnabled = active;
        listCertDirBtn.IsEnabled = active;
        delCertBtn.IsEnabled = active;

        listStoredCerts2Btn.IsEnabled = active;

        selectClientCertificateBtn.IsEnabled = active;
        clearClientCertificateBtn.IsEnabled = active;
        selectPrivatekeyBtn.IsEnabled = active;
        clearPrivateKeyBtn.IsEnabled = active;
        selectCACertificate2Btn.IsEnabled = active;
        clearCACertificate2Btn.IsEnabled = active;


        viewCurrentWPABtn.IsEnabled = active;
        viewBackupWPABtn.IsEnabled = active;
        copytoBackupBtn.IsEnabled = active;
        restorefromBackupBtn.IsEnabled = active;
        eraseWPABtn.IsEnabled = active;
        eraseBackupBtn.IsEnabled = active;
        testWPABtn.IsEnabled = active;
        restartWPABtn.IsEnabled = active;

        scanWPAFilesonUSBBtn.IsEnabled = active;
        uploadWPAFileBtn.IsEnabled = active;

        changeFlashImageSizeBtn.IsEnabled = active;
        ramUsb1.IsEnabled = active;
        ramUsb2.IsEnabled = active;
        ramUsb3.IsEnabled = active;
        ramUsb4.IsEnabled = active;
        ramUsb5.IsEnabled = active;
        ramUsb6.IsEnabled = active;
        changeRamdiskSizeBtn.IsEnabled = active;
        rebootNowBtn.IsEnabled = active;
        usbStick1.IsEnabled = active;
        usbStick2.IsEnabled = active;
        usbStick3.IsEnabled = active;
        usbStick4.IsEnabled = active;
        usbStick5.IsEnabled = active;
        usbStick6.IsEnabled = active;
        usbStick7.IsEnabled = active;
        usbStick8.IsEnabled = active;
        usbStick9.IsEnabled = active;
        usbStick10.IsEnabled = active;
        usbStick11.IsEnabled = active;
        usbStick12.IsEnabled = active;
        usbStick13.IsEnabled = active;
        changeStickIDBtn.IsEnabled = active;
        customVendorBtn.IsEnabled = active;
        customVendorTxt.IsEnabled = active;
        customProductBtn.IsEnabled = active;
        customProductTxt.IsEnabled = active;
        setModePageBtn.IsEnabled = active;
        setModePageTxt.IsEnabled = active;

        showDiskInfoBtn.IsEnabled = active;
        listImageDirectoryBtn.IsEnabled = active;
        switchBtn.IsEnabled = active;
        renameImageDirectoryBtn.IsEnabled = active;
        copylistImageDirectoryBtn.IsEnabled = active;
        exportlistImageDirectoryBtn.IsEnabled = active;
        deletelistImageDirectoryBtn.IsEnabled = active;
        formatlistImageDirectoryBtn.IsEnabled = active;

        listSharedFolderBtn.IsEnabled = active;
        importSharedFolderBtn.IsEnabled = active;
        renameSharedFolderBtn.IsEnabled = active;
        copySharedFolderBtn.IsEnabled = active;
        deleteSharedFolderBtn.IsEnabled = active;

        factoryDefaultBtn.IsEnabled = active;
        rebootNow2Btn.IsEnabled = active;


    }

    /// <summary>
    /// Writes the bool first and the string second. LoadSettings reads them back in exactly this
    /// order, so the two methods must change together.
    /// </summary>
    private void SaveSettings(OptionsData optionsData)
    {
        FileStream stream = null;
        BinaryWriter writer = null;

        try
        {
            var dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "usbwifi");
            // The settings file is LocalApplicationData/usbwifi/usbwifiset.csp, the same path
            // LoadSettings reads.
            var optionsPath = Path.Combine(dataPath, "usbwifiset.csp");
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }



            // File.Create replaces any existing file, so each save rewrites the whole settings
            // file.
            stream = File.Create(optionsPath);
            writer = new BinaryWriter(stream);
            writer.Write(optionsData.autoDetectDrive);
            // BinaryWriter writes the string with a length prefix, which ReadString in
            // LoadSettings expects. A null drivePath makes this Write throw; the catch turns that
            // into an error alert.
            writer.Write(optionsData.drivePath);
        }
        catch (Exception ex)
        {
            // Any failure, such as a denied folder or file, is reported to the user instead of
            // being thrown to the caller.
            DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            stream?.Close();
            stream?.Dispose();
            writer?.Close();
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Fills the shared optionsData from the file written by SaveSettings, then mirrors the flag
    /// onto the drive toggle.
    /// </summary>
    private void LoadSettings()
    {
        FileStream stream = null;
        BinaryReader reader = null;

        try
        {
            var dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "usbwifi");
            var optionsPath = Path.Combine(dataPath, "usbwifiset.csp");

            // On the first run there is no file, so optionsData keeps its current values and no
            // alert is shown.
            if(!File.Exists(optionsPath))
            {
                return;
            }

            stream = File.OpenRead(optionsPath);
            reader = new BinaryReader(stream);
            optionsData.autoDetectDrive = reader.ReadBoolean();
            // If the file is cut short, ReadString throws after autoDetectDrive is already set.
            // optionsData is then only partly updated and the toggle is left as it was.
            optionsData.drivePath = reader.ReadString();

            driveOnOffOption.IsToggled = optionsData.autoDetectDrive;
        }
        catch (Exception ex)
        {
            // A corrupt or unreadable file, such as one that ends early, shows its exception
            // message here.
            DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            stream?.Close();
            stream?.Dispose();
            reader?.Close();
            reader?.Dispose();
        }
    }

    /// <summary>
    /// Logging must never throw into the polling loop, so every failure is swallowed.
    /// </summary>
    private void WriteErrorLog(string message)
    {
        try
        {
            var dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "usbwifi");
            var logPath = Path.Combine(dataPath, "usbwifilog.txt");

            // WriteAllText overwrites, so the file holds only the latest message. The usbwifi
            // folder is not created here; if it is missing, the write fails silently.
            File.WriteAllText(logPath, message);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Sends "true" or "false" from the check box, for example `usbwifi --hidden true`, then waits
    /// for the answer in the background.
    /// </summary>
    private void hiddenNameBtn_Clicked(object sender, EventArgs e)
    {
        string enabled = hiddenNameCheckBox.IsChecked ? "true" : "false";
        WriteSimpleCommand($"usbwifi --hidden {enabled}");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Hidden name set succesfull!", "Hidden name  set error!",hiddenNameLoader);
            }
        );
    }


    /// <summary>
    /// The radio buttons are checked in order, so if more than one were checked the last one wins.
    /// If none is checked, securityStr stays null, which interpolates as empty and sends `usbwifi
    /// --auth ` with no value.
    /// </summary>
    private void securityTypeBtn_Clicked(object sender, EventArgs e)
    {
        string securityStr=null;
        if (securityRadio1.IsChecked)
            securityStr = "none";

        if (securityRadio2.IsChecked)
            securityStr = "wep";

        if (securityRadio3.IsChecked)
            securityStr = "wpa";

        if (securityRadio4.IsChecked)
            securityStr = "wpae";

        WriteSimpleCommand($"usbwifi --auth {securityStr}");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Security set succesfull!", "Security set error!",securityTypeLoader);
            }
        );
    }

    private void hexNameBtn_Clicked(object sender, EventArgs e)
    {
        // A null entry becomes an empty string, so the command is sent as `usbwifi --hex ""`.
        string hexStr = hexNameEntry.Text ?? "";
        WriteSimpleCommand($"usbwifi --hex \"{hexStr}\"");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Hex name set succesfull!", "Hex name  set error!", hexNameLoader);
            }
        );
    }

    private void eapBtn_Clicked(object sender, EventArgs e)
    {
        // Uses the current value of the eapMethodStr field as-is, without quotes; this handler
        // does not check it.
        WriteSimpleCommand($"usbwifi --eapradio {eapMethodStr}");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Eap method set succesfull!", "Eap method set error!", eapLoader);
            }
        );
    }

    private void anonymousIdentityBtn_Clicked(object sender, EventArgs e)
    {
        string str = anonymousIdentityEntry.Text ?? "";
        // An empty entry is sent as a single space, for example `--anonidentity " "`, so the
        // quoted argument is never empty. The same rule applies to the identity, password and
        // phase 1 handlers below.
        str = str == "" ? " " : str;
        WriteSimpleCommand($"usbwifi --anonidentity \"{str}\"");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Eap anon identity set succesfull!", "Eap anon identity set error!", anonymousIdentityLoader);
            }
        );
    }

    private void identityBtn_Clicked(object sender, EventArgs e)
    {
        string str = identityEntry.Text ?? "";
        str = str == "" ? " " : str;
        WriteSimpleCommand($"usbwifi --eapidentity \"{str}\"");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Eap identity set succesfull!", "Eap identity set error!", identityLoader);
            }
        );
    }

    private void identityPasswordBtn_Clicked(object sender, EventArgs e)
    {
        string str = identityPasswordEntry.Text ?? "";
        str = str == "" ? " " : str;
        WriteSimpleCommand($"usbwifi --eappassword \"{str}\"");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Eap identity password set succesfull!", "Eap identity password set error!", identityPasswordLoader);
            }
        );
    }

    private void identityShowPasswordCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // Checking "show password" turns off masking; unchecking it masks the entry again.
        identityPasswordEntry.IsPassword = !e.Value;
    }

    private void listStoredCertsBtn_Clicked(object sender, EventArgs e)
    {
    }


    private void caCertBtn_Clicked(object sender, EventArgs e)
    {
        // Selected row indices below 1 are refused with an alert and nothing is sent.
        if(gridScanCerts2.SelectedRowIndex<1)
        {
            DisplayAlert("Error", "Certificate not selected!", "OK");
            return;
        }
        // The grid row index is sent unchanged as the certificate number, for example row 3 gives
        // `usbwifi --select-certCA 3`.
        WriteSimpleCommand($"usbwifi --select-certCA {gridScanCerts2.SelectedRowIndex}");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Select CA certificate succesfull!", "Select CA certificate  error!", caCertLoader);
            }
        );
    }

    private void clearCertsBtn_Clicked(object sender, EventArgs e)
    {
        // Uses the same caCertLoader as the select handler, so both show progress on one
        // indicator.
        WriteSimpleCommand($"usbwifi --clear-certCA");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Cert CA clear succesfull!", "Cert CA clear error!", caCertLoader);
            }
        );
    }

    private void phase1Btn_Clicked(object sender, EventArgs e)
    {
        string str = phase1Entry.Text ?? "";
        str = str == "" ? " " : str;
        WriteSimpleCommand($"usbwifi --phase1 \"{str}\"");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Phase 1 parameters set succesfull!", "Phase 1 parameters set error!", phase1Loader);
            }
        );
    }

    private void phase2CertsBtn_Clicked(object sender, EventArgs e)
    {

        // Sends the shared phase2 value with the --phaseradio1 flag. The secondary handler below
        // sends the same value with --phaseradio2, and both use phase2CertLoader.
        WriteSimpleCommand($"usbwifi --phaseradio1 {phase2}");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Select phase 2 auth set succesfull!", "Select phase 2 auth set error!", phase2CertLoader);
            }
        );
    }

    private void phase2SecondaryCertBtn_Clicked(object sender, EventArgs e)
    {

        // Differs from the handler above only in the flag and the messages; the value and the
        // indicator are the same.
        WriteSimpleCommand($"usbwifi --phaseradio2 {phase2}");
        Task.Run(
            action: () =>
            {
                ReadOutOk("Select phase 2 auth secondary set succesfull!", "Select phase 2 auth secondary set error!", phase2CertLoader);
            }
        );
    }



}
