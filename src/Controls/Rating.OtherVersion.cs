using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace usb2wifi.Controls;

public partial class Rating : ContentView,ISelectingRow
{
	private int sig;
	/// <summary>
	/// Expects pane to hold at least five children; fewer makes the index throw.
	/// </summary>
	public int Sig {
		set
        {
			sig = value;
			for (int i = 0; i < 5; i++)
			{
				var g = pane.Children[i];
				if (g is GLabel l)
				{
					l.ClassId = value.ToString();
					l.RowIndex = value;
					// The handler is taken off first, so setting Sig again still raises OnSelect
					// once per tap.
					l.OnSelect -= L_OnSelect;
					l.OnSelect += L_OnSelect;
				}
				if (g is ISelectingRow sg)
					sg.BackgroundColor= Colors.Wheat;


			}
		}
    }
	public int RowIndex { set
		{
			for (int i = 0; i < 5; i++)
			{
				var g = pane.Children[i];
				if (g is GLabel lbl)
				{
					lbl.RowIndex = value;

				}


			}
		} }
	/// <summary>
	/// Hides any inherited OnSelect and forwards taps from the inner bars.
	/// </summary>
	public new event EventHandler<GLabelEventArgs>? OnSelect;
	public Rating()
	{
		InitializeComponent();
		var tap = new TapGestureRecognizer();
		tap.Tapped += Tap_Tapped;
		this.GestureRecognizers.Add(tap);
		
	}

    private void Tap_Tapped(object sender, TappedEventArgs e)
    {
		// Rebuilds the five bars with the first sig ones red; sig above 5 leaves all red, 0 or
		// less leaves all grey.
		pane.Clear();
        var n = sig;
		for (int i = 0; i < 5; i++)
		{
			
			if (i<n)
			{
                var bb = new GLabel() { ClassId = sig.ToString(), Text = "▮", FontSize = 22, TextColor = Colors.Red, RowIndex = sig, BackgroundColor = Colors.Wheat };
				bb.OnSelect += L_OnSelect;
                pane.Add(bb);
            }
			else
            {
				// Grey bars select the row too, as Rebuild's bars do.
				var gb = new GLabel() { ClassId = sig.ToString(), HorizontalTextAlignment=TextAlignment.Center, Text = "▮", FontSize = 22, TextColor = Colors.Grey, RowIndex = sig, BackgroundColor = Colors.Wheat };
				gb.OnSelect += L_OnSelect;
				pane.Add(gb);
            }

		}
		
    }

    private void L_OnSelect(object? sender, GLabelEventArgs e)
    {
		OnSelect?.Invoke(sender, e);
    }

    Color ISelectingRow.BackgroundColor
    {
        set { foreach(var p in pane.Children)
            {
                if(p is ISelectingRow i)
                    i.BackgroundColor = value;
            }
        }
    }

    public void Rebuild()
    {
		// Sig 0 keeps the current bars instead of rebuilding an all-grey set.
		if (sig == 0)
			return;
		pane.Clear();
		for (int i = 0; i < 5; i++)
		{

			if (i < sig)
			{
				pane.Add(new GLabel() { ClassId = sig.ToString(), HorizontalTextAlignment = TextAlignment.Center, Text = "▮", FontSize = 22, TextColor = Colors.Red, RowIndex = sig, BackgroundColor = Colors.Wheat });
			}
			else
			{
				pane.Add(new GLabel() { ClassId = sig.ToString(), HorizontalTextAlignment = TextAlignment.Center, Text = "▮", FontSize = 22, TextColor = Colors.Grey, RowIndex = sig, BackgroundColor = Colors.Wheat });
			}

		}
		foreach (var b in pane.Children)
			if (b is GLabel l)
				l.OnSelect += L_OnSelect;
	}
}
