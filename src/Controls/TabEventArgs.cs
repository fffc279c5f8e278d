namespace usb2wifi.Controls;

/// <summary>
/// Carries the index of the tapped tab to TabChanged handlers.
/// </summary>
public class TabEventArgs : EventArgs
{
    public int SelectedIndex { get; }

    public TabEventArgs(int selectedIndex)
    {
        SelectedIndex = selectedIndex;
    }
}
