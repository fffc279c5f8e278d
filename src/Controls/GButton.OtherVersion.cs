using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace usb2wifi.Controls;

public partial class GButton : ContentView
{
	public string Title { set => l1.Text = value; }
	/// <summary>
	/// CallIndex is kept as text in l1.ClassId and parsed back on tap, so a tap before CallIndex is
	/// set makes int.Parse throw.
	/// </summary>
	public int CallIndex { set => l1.ClassId = value.ToString(); }
	/// <summary>
	/// Check and the pointer handlers all write l1.BackgroundColor, so hovering replaces the
	/// checked colour until Check is set again.
	/// </summary>
	public bool Check { set => l1.BackgroundColor = value ? Color.FromArgb("#00C86e") : Color.FromArgb("#D3d3D3"); }
	public event EventHandler<GEventArgs>? OnClick;
	public GButton()
	{
		InitializeComponent();
		var tap = new TapGestureRecognizer();
		tap.Tapped += Tap_Tapped;
		l1.GestureRecognizers.Add(tap);
        var pointer=new PointerGestureRecognizer();
        pointer.PointerEntered += Pointer_PointerEntered;
        pointer.PointerExited += Pointer_PointerExited;
        l1.GestureRecognizers.Add(pointer);
    }

    private void Tap_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        // Index carries the CallIndex value, letting one handler tell several buttons apart.
        OnClick?.Invoke(this,new GEventArgs(int.Parse(l1.ClassId)));
    }

    private void Pointer_PointerExited(object sender, Microsoft.Maui.Controls.PointerEventArgs e)
    {
        l1.BackgroundColor = Colors.Wheat;
    }

    private void Pointer_PointerEntered(object sender, Microsoft.Maui.Controls.PointerEventArgs e)
    {
        l1.BackgroundColor = Colors.LightGrey;
    }
}
