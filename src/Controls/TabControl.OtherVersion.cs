using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace usb2wifi.Controls;

public partial class TabControl : ContentView
{
	public event EventHandler<TabEventArgs>? TabChanged;
	public double MainWidth { set => mainBorder.WidthRequest = value; }
	public TabControl()
	{
		InitializeComponent();
	}
	/// <summary>
	/// Each call appends tabs, and the first tab of every call is painted selected.
	/// </summary>
	public void AddTabs(params string[] tabs)
    {
		EventHandler<TappedEventArgs> onTapped = (o, e) =>
		{
			// The tapped Border's index among v1's children becomes SelectedIndex.
			var n=v1.Children.IndexOf(o as Border);
			for (int i = 0; i < v1.Children.Count; i++)
			{
				// Exactly one tab is highlighted; the cast assumes every child of v1 is a Border.
				if (i == n)
					((Border)o!).BackgroundColor = Color.FromArgb("#D2D2D2");
				else
					(v1.Children[i] as Border)!.BackgroundColor = Color.FromArgb("#F9f9f9");
			}
			TabChanged?.Invoke(this, new TabEventArgs(n));
		};
        for (int i=0;i<tabs.Length;i++)
        {
			var tap = new TapGestureRecognizer();
			tap.Tapped += onTapped;
			v1.Add(new Border() {Padding=5,ZIndex=0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = i == 0 ? Color.FromArgb("#D2D2D2") : Color.FromArgb("#F9f9f9"), Content = new Label() { Text = tabs[i] }
				, GestureRecognizers = { tap } });
		}

    }
}
