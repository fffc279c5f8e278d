namespace usb2wifi;

public class Certs
{
    public string? Name { get; set; }
    public string? Size { get; set; }
    public int CertIndex { get; set; }

    /// <summary>
    /// Order is Name, Size; either may be null.
    /// </summary>
    public string[] ToStringArray()
    {
        return new[] { Name, Size };
    }
}
