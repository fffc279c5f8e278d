namespace usb2wifi.Interfaces;

/// <summary>
/// A grid cell that belongs to a row and can be highlighted with its row.
/// </summary>
public interface ISelectingRow
{
    int RowIndex { get; }
    Color BackgroundColor { set; }
}
