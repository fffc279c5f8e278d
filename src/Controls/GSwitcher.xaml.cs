namespace usb2wifi.Controls;

public partial class GSwitcher : ContentView
{
    private bool toggle = false;

    public bool Toggle => toggle;

    public GSwitcher()
    {
        InitializeComponent();
    }
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Only the label with StyleId "l1" switches off; a tap on any other label switches on.
        if ((sender as Label).StyleId == "l1")
        {
            rect1.TranslateTo(0, 0, 250, Easing.CubicIn);
            l1.TextColor = Colors.White;
            l2.TextColor = Colors.Black;

            // Toggle changes at once; the 250 ms slide is not awaited.
            toggle = false;
        }
        else
        {
            // The slide distance differs on WinUI.
            rect1.TranslateTo(DeviceInfo.Current.Platform == DevicePlatform.WinUI ? 94 : 102, 0, 250, Easing.CubicIn);
            l1.TextColor = Colors.Black;
            l2.TextColor = Colors.White;

            toggle = true;
        }
    }
}
