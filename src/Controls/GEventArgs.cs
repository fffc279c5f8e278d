namespace usb2wifi.Controls;

/// <summary>
/// Carries the index of the chosen row to event handlers.
/// </summary>
public class GEventArgs : EventArgs
{
    public int Index { get; set; }

    public GEventArgs(int index)
    {
        Index = index;
    }
}
