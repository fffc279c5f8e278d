using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace usb2wifi.Controls;

public partial class GSwitcher : ContentView
{
	public GSwitcher()
	{
		InitializeComponent();
	}

	private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
		// l1 and l2 must start with opposite visibility so exactly one shows after each tap.
		l1.IsVisible= !l1.IsVisible;
		l2.IsVisible= !l2.IsVisible;

    }
}
