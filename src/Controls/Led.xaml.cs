using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace usb2wifi.Controls;

public partial class Led : ContentView
{
    bool on = false;

    public bool On
    {
        get { return on; }
        // Every assignment refreshes the lamp, even when the value is unchanged.
        set 
        { 
            on = value;
            Refresh();
        }
    }

	public Led()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Keeps exactly one lamp image visible, and the label text follows the state.
    /// </summary>
    public void Refresh()
    {
        if (on)
        {
            onLed.IsVisible = true;
            offLed.IsVisible = false;
            l1.Text = "USB Connected";
        }
        else
        {
            onLed.IsVisible = false;
            offLed.IsVisible = true;
            l1.Text = "USB Not Connected";
        }
    }
}
