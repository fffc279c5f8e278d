using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Xml.Linq;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;

namespace usb2wifi.Controls;

public partial class GGrid : ContentView
{
	private double[] widths = new double[] { 310, 110, 85, 35, 60 };
    private double[] widths1=new double[] { 310, 110, 85, 35, 60 };
    private double[] widths2=new double[] { 250,75, 65, 65, 90 };
    private IView? selStart;
    /// <summary>
    /// Must be set before AddHeaders and AddRow; the constructor has already built columns from the
    /// default widths.
    /// </summary>
    public bool StarSpecificGrid { set=> widths=value?widths2:widths1; }
	public GGrid()
	{
		InitializeComponent();
		grid1.HorizontalOptions = LayoutOptions.Center;
		var dw = DeviceInfo.Current.Idiom.ToString();
		// Phone and tablet idioms get 35-unit rows and columns at 60% width, so 310 becomes 186.
		if (dw == "Phone" || dw == "Tablet")
        {
            foreach (var row in grid1.RowDefinitions)
				row.Height = 35;
			foreach (var w in widths)
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = w * 0.6 });
		}
		else
        {
			foreach (var w in widths)
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = w }); 

        }
    }
	public void AddHeaders(params string[] headers)
	{
		// Loops over widths.Length, so headers needs at least five entries or indexing throws.
		for(int i=0;i<widths.Length;i++)
        {
		    var l = new Label()
		    {
			    FontSize = 14,
			    Text = headers[i],
			    FontAttributes=FontAttributes.Bold,
			    BackgroundColor=Color.FromArgb("#D2d2d2"),
			    HorizontalTextAlignment=TextAlignment.Center,
    			VerticalTextAlignment =TextAlignment.Center,
			    HorizontalOptions=LayoutOptions.Center,
			    WidthRequest=widths[i]
		    };
		    if (i == 0)
			    l.Margin = 5;
		    grid1.Add(l, i, 0);
        }

    }
	public void AddRow(int id,params string[] row)
    {
		// Always true while both width sets hold five entries.
		bool sp=widths.Length==5;
		int rb = 0;
        // Scans backwards so rb ends on the first "Rating" cell; with none, rb stays 0 and column
        // 0 becomes the bar cell.
        for (int i = row.Length - 1; i >= 0; i--)
        {
            if (row[i] == "Rating")
                rb = i;
        }
        for (int j = 0; j < row.Length; j++)
        {
            if (j != rb)
            {
                var l=new GLabel()
                {
                    Text = row[j],
                    FontSize = 12,
                    WidthRequest=widths[j],
                    Margin=new Thickness(0),
    			    BackgroundColor = Colors.Wheat,
    			    HorizontalTextAlignment = TextAlignment.Center
                };
                l.WidthRequest = widths[j];
				l.RowIndex = id;
				// With five widths the second value goes to column 3 and the ones after it move left
				// into its place, so j=0 stays 0, j=2 goes to 1 and j=3 to 2.
				if (sp && j == 1)
				{
					l.OnSelect += Label_OnSelect;
                    grid1.Add(l,widths.Length-2, id + 1);
                }
                else
					grid1.Add(l,sp?((j>1?j-1:j)):j, id + 1);
            }else
            {
				// Sig is set to the row id, so the number of red bars follows the id passed in.
				var r=new Rating() { Sig=id,RowIndex=id+1};
				
				r.OnSelect += Label_OnSelect;
				// Header labels sit in row 0, so data row id goes to grid row id + 1.
				grid1.Add(r,sp?(row.Length-1):3, id+1);
            }

        }

	}

    private void Label_OnSelect(object sender, GLabelEventArgs e)
    {
        // Only GLabel senders are matched; a Rating bar reports its inner GLabel, which is not a
        // direct grid child, so end stays null and nothing changes.
        var end=grid1.Children.FirstOrDefault(x=>x is GLabel y && y == sender);
		var start=selStart ?? end;
        if (start != null && end != null)
        {
            // Tapping the same cell twice clears the whole highlight and the anchor.
            if (start == end && selStart != null)
            {
                foreach (object child in grid1.Children)
                {
                    if (child is ISelectingRow s)
                        s.BackgroundColor = Colors.Wheat;
                }
                selStart = null;
                return;
            }
            int r = Grid.GetRow((BindableObject)start);
            int row = Grid.GetRow((BindableObject)end);
            // Rows and columns are ordered so the rectangle between the anchor and the tapped cell
            // is highlighted whichever direction it was dragged.
            bool up = row < r;
            int s1 = Grid.GetColumn((BindableObject)end);
            int s2 = Grid.GetColumn((BindableObject)start);
            int c1 = up ? row : r;
            int c2 = up ? r : row;
            int cB1 = Math.Min(s1, s2);
            int cB2 = Math.Max(s1, s2);

            // The tapped cell becomes the anchor for the next tap.
            selStart = end;
			foreach (object child in grid1.Children)
            {
                int num = Grid.GetRow((BindableObject)child);
                int column = Grid.GetColumn((BindableObject)child);
                if (child is ISelectingRow sel)
                {
                    if (num >= c1 && num <= c2 && column >= cB1 && column <= cB2)
                        sel.BackgroundColor = Colors.Red;
                    else
                        sel.BackgroundColor = Colors.Wheat;
                }
            }

        }
    }

    public void ClearRows()
    {
        var lbls = grid1.Children.Where(l => l is ISelectingRow).ToList();
		if (lbls != null)
		{
			foreach (var l in lbls) grid1.Remove(l);
		};
		// Header labels in row 0 are kept; every other plain Label is removed.
		lbls=grid1.Children.Where(l => l is Label && Grid.GetRow((BindableObject)l) > 0).ToList();
		foreach (var l in lbls) grid1.Remove(l);
    }
}
