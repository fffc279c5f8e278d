namespace usb2wifi;


public partial class MainPage : ContentPage
{


    #region PAGE CUSTOMPRODUCT
    private void customProductBtn_Clicked(object sender, EventArgs e)
    {
        string txt = customProductTxt.Text ?? "";

        // An empty entry is sent as a single space so the quoted argument is never empty; the
        // length check below then sees 1.
        txt = txt == "" ? " " : txt;

        if (txt.Length > 4)
        {
            DisplayAlert("Error", "Custom product length must be 4 or less", "OK");
            return;
        }

        // A quote or line break would end the quoted argument or the command line early, so these
        // are rejected before anything is written.
        if (txt.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0)
        {
            DisplayAlert("Error", "Custom product must not contain quotes or line breaks", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --customproduct \"{txt}\"");

        //Read stucks becase USB disconnects
        Task.Run(() =>
        {
            ReadOutOk("Custom product set succesfull!", "Custom product set error!", customProductLoader);

        });

    }


    #endregion

    #region PAGE SETMODEPAGE

    private void setModePageBtn_Clicked(object sender, EventArgs e)
    {
        string txt = setModePageTxt.Text ?? "";

        txt = txt == "" ? " " : txt;

        // The placeholder space also fails here, so an empty entry is rejected.
        if (!(txt == "0" || txt == "1"))
        {
            DisplayAlert("Error", "Mode Page must be either '0' or '1'", "OK");
            return;
        }

        WriteSimpleCommand($"usbwifi --modepage {txt}");

        //Read stucks becase USB disconnects
        Task.Run(() =>
        {
            ReadOutOk("Mode page set succesfull!", "Mode page set error!", setModePageLoader);

        });
    }


    #endregion

    #region PAGE FACTORYDEFAULT
    private void factoryDefaultBtn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --factorydefault");

        //Read stucks becase USB disconnects
        Task.Run(() =>
        {
            ReadOutOk("Factory default set succesfull!", "Factory default set error!", factoryDefaultLoader);

        });
    }

    #endregion

    #region PAGE REBOOTNOW
    private void rebootNow2Btn_Clicked(object sender, EventArgs e)
    {
        WriteSimpleCommand("usbwifi --reboot");

        //late response for detect if reboot success after operator clicked into button
        if(!usb) return;

        Task.Run(() =>
        {
            // UI state may only change on the main thread, hence each update is marshalled back.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                rebootNowLoader.IsRunning = true;
                SetCommandControlsEnabled(false);
            });

            //wait for safe reading
            Thread.Sleep(8000);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                rebootNowLoader.IsRunning = false;
                SetCommandControlsEnabled(true);

                DisplayAlert("Info", "Rebooting process set!", "OK");

            });
        });
    }
    #endregion
}
