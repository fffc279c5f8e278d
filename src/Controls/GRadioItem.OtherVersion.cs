using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace usb2wifi.Controls;

public partial class GRadioItem : ContentView
{
	public string Text { set => l1.Text = value; }
	/// <summary>
	/// The setter only paints; it keeps no state, so the item cannot report whether it is checked.
	/// </summary>
	public bool IsChecked {set=> filler.Fill = value ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Transparent); }
	/// <summary>
	/// SValue and GroupName are kept in l1.ClassId and l1.StyleId rather than in fields.
	/// </summary>
	public string SValue { set => l1.ClassId = value; }
	public string GroupName { set => l1.StyleId = value; }
	public event EventHandler<string>? OnSelect;
	public GRadioItem()
	{
		InitializeComponent();
		var tap = new TapGestureRecognizer();
		tap.Tapped += Tap_Tapped;
		l1.GestureRecognizers.Add(tap);
	}

    private void Tap_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
		OnSelect?.Invoke(this, l1.ClassId);
		// Siblings are found four parents up, so the control must sit at that depth in its
		// container or this throws on a null parent.
		var list = l1.Parent.Parent.Parent.Parent.GetVisualTreeDescendants().ToList();
		foreach(var v in list)
        {
			if (v is GRadioItem i)
			{
				// Items in the same group with a different value are cleared; the tapped item is
				// not checked here.
				if (i.l1.StyleId == l1.StyleId && i.l1.ClassId != l1.ClassId)
					i.IsChecked = false;
			}
        }

	}
}
