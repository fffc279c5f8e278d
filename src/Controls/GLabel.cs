namespace usb2wifi.Controls;

public class GLabel : Label, ISelectingRow
{
    public int RowIndex { get => rowIndex; set => rowIndex = value; }

    public event EventHandler<GLabelEventArgs>? OnSelect;
    /// <summary>
    /// -1 means no row index has been assigned, and a tap then reports -1.
    /// </summary>
    private int rowIndex = -1;

    public GLabel() : base()
    {
        var t = new TapGestureRecognizer();
        t.Tapped += Tap_Tapped;
        GestureRecognizers.Add(t);
    }

    /// <summary>
    /// The index is read at tap time, so a later RowIndex change is reflected.
    /// </summary>
    private void Tap_Tapped(object? sender, TappedEventArgs e)
    {
        OnSelect?.Invoke(this, new GLabelEventArgs(rowIndex));
    }

    /// <summary>
    /// Explicit implementation: assigning through ISelectingRow sets the label's own background.
    /// </summary>
    Color ISelectingRow.BackgroundColor
    {
        set
        {
            BackgroundColor = value;
        }
    }
}

public class GLabelEventArgs : EventArgs
{
    public int SelectedIndex { get => selectedIndex; }

    private int selectedIndex = -1;

    public GLabelEventArgs(int selectedIndex)
    {
        this.selectedIndex = selectedIndex;
    }
}
