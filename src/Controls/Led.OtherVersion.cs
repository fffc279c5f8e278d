using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace usb2wifi.Controls;

public partial class Led : ContentView
{
	private bool on;
	/// <summary>
	/// The value is kept so Refresh can repaint the same state later.
	/// </summary>
	public bool On { set { on = value; onLed.Fill= value?new SolidColorBrush(Colors.Red) :new SolidColorBrush(Colors.White); } }
	public Led()
	{

		InitializeComponent();
	}
	/// <summary>
	/// Repaints from the stored value, red for on, white for off.
	/// </summary>
	public void Refresh()
    {
		onLed.Fill = on ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.White);

	}
}
