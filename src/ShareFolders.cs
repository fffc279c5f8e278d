namespace usb2wifi;

public class ShareFolders
{
    public string? HostName { get; set; }
    public string? ShareName { get; set; }
    public string? IPAddress { get; set; }
    public string? Workgroup { get; set; }
    public int FolderIndex { get; set; }

    /// <summary>
    /// Order is HostName, ShareName, IPAddress, Workgroup; entries may be null.
    /// </summary>
    public string[] ToStringArray()
    {
        return new[] { HostName, ShareName, IPAddress, Workgroup };
    }
}
