using System;

namespace usb2wifi.Controls;

public partial class GRadioItem : ContentView
{
    private bool isChecked = false;
    /// <summary>
    /// Items that never set GroupName all share this default group.
    /// </summary>
    public string GroupName { get; set; } = "gr1";
    public event EventHandler<string> OnSelect;
    public string Text { get => l1.Text; set => l1.Text = value; }
    public bool IsChecked
    {
        get => isChecked;
        set
        {
            isChecked = value;
            filler.IsVisible = isChecked;
        }
    }
    public string SValue { get; set; }

    public GRadioItem()
    {
        InitializeComponent();
        filler.IsVisible = IsChecked;
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += Tap_Tapped;
        GestureRecognizers.Add(tap);
    }

    private void Tap_Tapped(object sender, TappedEventArgs e)
    {
        IsChecked = true;
        // OnSelect fires before siblings are cleared, and fires again when an already-checked item
        // is tapped.
        OnSelect?.Invoke(this, SValue);
        // Only direct siblings in the same parent layout are unchecked; items in other containers
        // keep their state.
        var children = (Parent as Layout)?.Children;
        if (children == null) return;

        foreach (var child in children)
        {
            if (child is GRadioItem radio)
            {
                if (radio.GroupName == GroupName && radio != this)
                    radio.IsChecked = false;
            }
        }
    }
}
