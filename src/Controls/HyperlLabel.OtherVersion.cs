using Microsoft.Maui.ApplicationModel;

namespace usb2wifi.Controls;

public class HyperlLabel : Label
{
    public string? HLink { get; set; }
    public HyperlLabel()
    {
        var t = new TapGestureRecognizer();
        t.Tapped += T_Tapped;
        GestureRecognizers.Add(t);
    }

    /// <summary>
    /// HLink must hold an absolute URI; if it is null or malformed, the Uri constructor throws
    /// here. The returned task is not awaited.
    /// </summary>
    private void T_Tapped(object? sender, TappedEventArgs e)
    {
        Launcher.OpenAsync(new Uri(HLink!));
    }
}
