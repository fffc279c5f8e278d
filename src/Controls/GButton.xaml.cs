using System;

namespace usb2wifi.Controls;

public partial class GButton : ContentView
{
    public GButton()
	{
         
        InitializeComponent();
        

        PointerGestureRecognizer Pointer = new PointerGestureRecognizer();
        TapGestureRecognizer Tap = new TapGestureRecognizer();

        Pointer.PointerEntered += Pointer_PointerEntered;
        Pointer.PointerExited += Pointer_PointerExited;

        Tap.Tapped += Tap_Tapped;

        GestureRecognizers.Add(Pointer);
        GestureRecognizers.Add(Tap);
    }

    private void Tap_Tapped(object sender, TappedEventArgs e)
    {
        // CallIndex travels with the event so one handler can serve several buttons.
        OnClick?.Invoke(sender, new GEventArgs(callIndex));
    }

    private void Pointer_PointerExited(object sender, PointerEventArgs e)
    {
        // While checked, the highlight stays put; hover only adds or removes it on unchecked
        // buttons.
        if (!check)
        {
            fr1.BackgroundColor = Colors.Transparent;
        }
    }

    private void Pointer_PointerEntered(object sender, PointerEventArgs e)
    {
        if (!check)
        {
            fr1.BackgroundColor = new Color(200, 200, 200, 70);
        }
    }

    private int callIndex;
    private bool check;
    public event EventHandler<GEventArgs> OnClick;

    public string Title { get => l1.Text; set => l1.Text = value; }
    public int CallIndex { get => callIndex; set => callIndex = value; }
    /// <summary>
    /// Setting Check applies or clears the highlight at once, whatever the pointer is doing.
    /// </summary>
    public bool Check { get => check; set {
            check = value;
            if (check)
            {
                fr1.BackgroundColor = new Color(200, 200, 200, 70);
            }
            else
            {
                fr1.BackgroundColor = Colors.Transparent;
            } } }
}
