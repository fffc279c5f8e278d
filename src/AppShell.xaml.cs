namespace usb2wifi;

public partial class AppShell : Shell
{
    public AppShell()
    {
        // Builds the shell's items from the XAML; without it the shell is empty.
        InitializeComponent();
    }
}
