using System;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace usb2wifi.Controls;

public partial class Rating : ContentView, ISelectingRow
{
    /// <summary>
    /// Stays -1 until RowIndex is set, and a tap then reports -1.
    /// </summary>
    private int rowIndex = -1;
    public event EventHandler<GLabelEventArgs> OnSelect;

    public int sig = 0;
    public int Sig { 
        get 
        { return sig; } 
        set 
        { 
            sig = value;
            Rebuild();
        } 
    }
    Color ISelectingRow.BackgroundColor
    {
        set
        {
            this.BackgroundColor = value;
        }
    }

    public int RowIndex
    {
        get
        { return rowIndex; }

        set
        { rowIndex = value; }
    }

    public const int MAX_STARS = 6;

    public Rating()
	{
		InitializeComponent();

        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += Tap_Tapped;
        this.GestureRecognizers.Add(tap);
	}

    private void Tap_Tapped(object? sender, TappedEventArgs e)
    {
        OnSelect?.Invoke(this, new GLabelEventArgs(rowIndex));
    }

    public void Rebuild()
    {
        // Four signal units per star, rounded up, then kept within 1..MAX_STARS: sig 0 gives 1
        // star, 9 gives 3, 30 gives 6.
        int stars = (int)Math.Ceiling(sig / 4.0F);
        stars = Math.Clamp(stars, 1, MAX_STARS);
        // Blank stars pad the row so it always holds MAX_STARS images.
        int blankstars = MAX_STARS - stars;
        // Clearing first lets repeated calls replace the row instead of appending to it.
        pane.Clear();

        for (int i = 0; i < stars; i++)
        {
            pane.Add(new Image() 
            { 
                Source = "stars.png",
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit
            });
        }

        for (int i = 0; i < blankstars; i++)
        {
            pane.Add(new Image()
            {
                Source = "starsblank.png",
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit
            });
        }
    }
}
