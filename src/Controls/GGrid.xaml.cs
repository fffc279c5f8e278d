using System.Collections.Generic;
using usb2wifi.Interfaces;

namespace usb2wifi.Controls;

public partial class GGrid : ContentView
{
    private int rows;
    /// <summary>
    /// -1 means no row is selected; ClearRows restores it.
    /// </summary>
    private int selectedRowIndex = -1;
    private bool starSpecificGrid;

    public int SelectedRowIndex { get => selectedRowIndex; }
    public bool StarSpecificGrid { get => starSpecificGrid; set => starSpecificGrid = value; }

    /// <summary>
    /// Caller ids in data-row order; index 0 belongs to the first row after the header.
    /// </summary>
    public List<int> rowIds = new List<int>();

    public GGrid()
	{
		InitializeComponent();
	}

    public void AddHeaders(params string[] headers)
    {
        grid1.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        for (int i = 0; i < headers.Length; i++)
        {
            grid1.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            Label label = new Label
            {
                Text = headers[i],
                TextColor = Colors.White,
                BackgroundColor = new Color(27, 110, 194),
                Padding = new Thickness(10, 6, 10, 6)
            };
            grid1.Add(label, i, 0);
        }
        // The header occupies grid row 0, so data rows start at 1.
        rows++;
    }

    public void AddRow(int id, params string[] row)
    {
        grid1.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        rowIds.Add(id);

        for (int i = 0; i < row.Length; i++)
        {
            grid1.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            GLabel label = new GLabel
            {
                Text = row[i],
                TextColor = Colors.Black,
                BackgroundColor = Colors.LightGrey,
                Padding = new Thickness(10, 6, 10, 6),
                RowIndex = rows
            };

            label.OnSelect += Label_OnSelect;

            // With StarSpecificGrid, column 1 is shown as a Rating, and int.Parse throws if that
            // cell is not an integer.
            if(i == 1 && starSpecificGrid)
            {
                Rating rating = new Rating();
                rating.Sig = int.Parse(row[i]);
                rating.BackgroundColor = Colors.LightGrey;
                rating.RowIndex = rows;
                rating.OnSelect += Label_OnSelect;

                grid1.Add(rating, i, rows);
            }
            else
            {
                grid1.Add(label, i, rows);
            }
    
        }
        rows++;
    }

    private void Label_OnSelect(object sender, GLabelEventArgs e)
    {
        // SelectedRowIndex holds the caller id, not a position. This assumes one header row was
        // added first: grid row 1 maps to rowIds[0].
        selectedRowIndex = rowIds[e.SelectedIndex-1];

        // Repaints every selectable cell so that only the clicked row stays highlighted.
        for (int i = 0; i < grid1.Children.Count; i++)
        {
            if(grid1.Children[i] is ISelectingRow row)
            {
                if (row.RowIndex == e.SelectedIndex)
                {
                    row.BackgroundColor = new Color(145, 171, 196);
                }
                else
                    row.BackgroundColor = Colors.LightGrey;
            }
        }
    }

    public void ClearRows()
    {
        // This also removes the header labels, so call AddHeaders again before adding rows.
        grid1.Clear();
        rowIds.Clear();
        this.selectedRowIndex = -1;
        rows = 0;
    }

}
