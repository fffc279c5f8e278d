using System.Diagnostics.CodeAnalysis;

namespace usb2wifi.Controls
{
    public class GLabel:Microsoft.Maui.Controls.Label, ISelectingRow 
	{
		/// <summary>
		/// RowIndex is write-only from outside and only travels in the OnSelect event args.
		/// </summary>
		public int RowIndex { set; private get; }
		public event EventHandler<GLabelEventArgs>? OnSelect;
		public GLabel() 
		{
		
			var tap=new TapGestureRecognizer ();
			tap.Tapped += Tap_Tapped;
			this.GestureRecognizers.Add(tap); 
        }

		private void Tap_Tapped(object sender, TappedEventArgs e)
		{
			OnSelect?.Invoke(this, new GLabelEventArgs(this.RowIndex)); 
		}

		/// <summary>
		/// Explicit implementation lets the grid recolour cells through ISelectingRow without
		/// knowing the concrete type.
		/// </summary>
		Color ISelectingRow.BackgroundColor
		{
			set => BackgroundColor = value;
		}
	}
}
