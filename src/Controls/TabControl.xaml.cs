using System;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace usb2wifi.Controls;

public partial class TabControl : ContentView
{
    double mainWidth = 500;
    public double MainWidth { 
        set
        {
            mainWidth = value;
            mainBorder.WidthRequest = mainWidth;
        } 
    }

    public event EventHandler<TabEventArgs> TabChanged;

    public TabControl()
    {
        InitializeComponent();
        mainBorder.WidthRequest = mainWidth;
    }

    public void AddTabs(params string[] tabs)
    {
        // Calling again replaces any earlier tabs.
        v1.Clear();

        for (int i = 0; i < tabs.Length; i++)
        {
            Label l = new Label();
            TapGestureRecognizer tap = new TapGestureRecognizer();
            l.GestureRecognizers.Add(tap);
            l.Text = tabs[i];
            l.HeightRequest = 40;
            l.VerticalTextAlignment = TextAlignment.Center;
            l.FontSize = 16;
            l.TextColor = i == 0 ? Colors.White : Colors.Black;
            l.WidthRequest = 130;
            l.HorizontalTextAlignment = TextAlignment.Center;
            l.FontFamily = "";
            l.FontAttributes = FontAttributes.Bold;
            l.AutomationId = i.ToString();
            TabEventArgs tabEventArgs = new TabEventArgs(i);
            // Copy of i so each handler keeps its own index rather than the shared loop variable.
            int tabIndex = i;

            tap.Tapped += (object? o, TappedEventArgs e) =>
            {
                TabChanged?.Invoke(l, tabEventArgs);
                // Each step is 135: a 130-wide label plus a 1-wide separator with 2 margin on each
                // side, so tab 2 lands at 270.
                rect1.TranslateTo(tabIndex * 130 + tabIndex * 5,
                    0, 250, Easing.CubicIn);
                // The type check skips separators; every tab turns black before the tapped one
                // turns white.
                for (int y = 0; y < v1.Children.Count; y++)
                {
                    if (v1.Children[y] is Label l1)
                    {
                        l1.TextColor = Colors.Black;
                    }
                }
                l.TextColor = Colors.White;
            };

            v1.Add(l);

            // Separators go only between tabs, never after the last one.
            if (i < tabs.Length - 1)
            {
                v1.Add(new BoxView()
                {
                    Color = Colors.Black,
                    WidthRequest = 1,
                    HeightRequest = 40,
                    Margin = new Thickness(2, 0, 2, 0)
                });
            }
        }
    }
}
