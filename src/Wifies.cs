namespace usb2wifi;

public class Wifies
{
    public string? Ssid { get; set; }
    public string? Sig { get; set; }
    public string? Auth { get; set; }
    public string? Mac { get; set; }

    public int WifiIndex { get; set; }

    /// <summary>
    /// Order is Ssid, Sig, Auth, Mac; entries may be null.
    /// </summary>
    public string[] ToStringArray()
    {
        return new[] { Ssid, Sig, Auth, Mac };
    }
}
