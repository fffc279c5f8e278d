namespace usb2wifi;

/// <summary>
/// A struct, so copies are independent; default(OptionsData) skips this constructor and leaves
/// every field zero, false or null.
/// </summary>
public struct OptionsData
{

    public int detachTime;
    public int ComputerCheckTimeout;
    public int ComputerCheckRetry;
    public int ComputerScanTimeout;
    public int ComputerScanPeriod;
    public int QuietTime;
    public int TransferTimer;
    public int PingTimeout;
    public int PingSleep;
    public int FailurePercent;
    public int PingsSent;
    public int ReserveDiskSpace;
    public int MaxScanDepth;
    public int MaxFilesAllowed;
    public int MaxFileSize;
    public int WakeupDelay;
    public bool HideOnUSBWIFIFolderOnTheStick;
    public bool HideOnSharedFolder;
    public bool autoDetectDrive;
    public string drivePath;

    /// <summary>
    /// Only an explicit new OptionsData() applies these defaults.
    /// </summary>
    public OptionsData()
    {
        detachTime = 500;
        ComputerCheckTimeout = 1000;
        ComputerCheckRetry = 4;
        ComputerScanTimeout = 5000;
        ComputerScanPeriod = 500;
        QuietTime = 500;
        TransferTimer = 1500;
        PingTimeout = 100;
        PingSleep = 100;
        FailurePercent = 100;
        PingsSent = 100;
        ReserveDiskSpace = 25000;
        MaxScanDepth = 3;
        MaxFilesAllowed = 1000;
        MaxFileSize = 0;
        WakeupDelay = 10;
        HideOnUSBWIFIFolderOnTheStick = true;
        HideOnSharedFolder = true;
        autoDetectDrive = true;
        // "empty" is a literal placeholder, not null, so checks must compare against this text.
        drivePath = "empty";
    }
};
