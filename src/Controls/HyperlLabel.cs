using Microsoft.Maui.ApplicationModel;

namespace usb2wifi.Controls
{
    public class HyperlLabel:Label
    {
        private string hl = "";
        /// <summary>
        /// The label shows only the text after the last '/', so a link like a/b/c.html shows
        /// "c.html"; a null value throws.
        /// </summary>
        public string HLink { set 
            {
                var l1 = value.LastIndexOf('/');
                Text = value.Substring(l1 + 1);
                hl = value;
            } 
        }
        public HyperlLabel() 
        {
            HorizontalTextAlignment = TextAlignment.Center;
            var tap = new TapGestureRecognizer();
            tap.Tapped += T_Tapped;
            GestureRecognizers.Add(tap);
            
        }

        private async void T_Tapped(object sender, TappedEventArgs e)
        {
            try
            {
                // Errors from opening the browser are swallowed so a bad link does nothing.
                await Launcher.Default.OpenAsync(hl);
            }
            catch { }
        }
    }
}
