/*
 * Hosts a popup camera barcode scanner that publishes decoded codes through MessagingCenter. The
 * message key depends on the Source value and the serial-reading mode passed to the constructor.
 * The constructor reads zoom, flash and vibration options from the stored printer settings, loads
 * sounds from embedded resources, and ties app sleep and resume messages to turning the scanner
 * off and on. OnAppearing arms the scanner; each decode then detaches the handler and clears
 * _isScannerReady so that only one code is handled at a time, and the scan-button toggle re-arms
 * it. For sources other than -1 and -2, non-serial scans are held in _Barcode and sent when the
 * page disappears.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Login;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Camera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : PopupPage
    {
        /// <summary>
        /// Camera zoom from stored settings, or 0 if none are saved. SetSliderSettings may cap it
        /// per platform before OnAppearing applies it to the scanner.
        /// </summary>
        double Zoom;
        /// <summary>
        /// Slider step and tick size from settings, capped per platform in SetSliderSettings.
        /// </summary>
        double ZoomIncrement;
        /// <summary>
        /// Stays false until OnAppearing, so slider value changes made during setup are not pushed
        /// to the scanner.
        /// </summary>
        bool _isPageLoaded = false;
        /// <summary>
        /// Gate checked at the top of the decode handler. imgScanBarcode_Tapped flips it and
        /// attaches or detaches the handler to match.
        /// </summary>
        bool _isScannerReady = false;
        /// <summary>
        /// When true, each scan is sent at once under "scannerKey" and the reader then pauses. The
        /// success and error sounds are loaded only in this mode.
        /// </summary>
        bool _isSerialReading;
        double _DefaultAmount;
        public CameraPage(bool SerialReading, int Source, double DefaultAmount)
        {

            // Source -2 and -1 select dedicated decode paths; any other value falls through to the
            // serial or non-serial handling.
            _Source = Source;

            _isSerialReading = SerialReading;

            InitializeComponent();
            Title = "Kamera Barkod Okuyucu";

            // Non-positive amounts are stored as 1, e.g. 0 or -3 becomes 1.
            if (DefaultAmount <= 0)
            {
                DefaultAmount = 1;
            }
            _DefaultAmount = DefaultAmount;

            // disableScanner and enableScanner take object, so they bind to the Action<App>
            // callback through delegate parameter contravariance.
            MessagingCenter.Subscribe<App>(this, "OnSleep", disableScanner);
            MessagingCenter.Subscribe<App>(this, "OnResume", enableScanner);

            // If no settings are stored, zoom stays 0, and flash and vibration stay enabled
            // through their field defaults.
            using (PrinterManager printerManager = new PrinterManager())
            {
                var printerSettings = printerManager.Get();
                if (printerSettings != null)
                {
                    Zoom = printerSettings.CameraZoom;
                    ZoomIncrement = printerSettings.ZoomIncrement;
                    ExistFlash = printerSettings.IsExistFlash;
                    ExistVibrate = printerSettings.IsExistVibrate;
                }
            }

            // Attached here so the first decode after OnAppearing is handled. The decode handler
            // and imgScanBarcode_Tapped later detach and reattach it.
            barcodeScanner.BarcodeDecoded += BarcodeScanner_BarcodeDecoded;
            barcodeScanner.BarcodeChanged -= BarcodeScanner_BarcodeChanged;

            // The beep is loaded in every mode, since every decode path except Source -1 plays it.
            barcodeSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            barcodeSound.Load(GetStreamFromFile("beep.mp3"));

            if (_isSerialReading)
            {
                successSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                successSound.Load(GetStreamFromFile("success.wav"));

                errorSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                errorSound.Load(GetStreamFromFile("error.mp3"));
            }

            lblZoomValue.Text = Zoom.ToString() + "X";
            SetSliderSettings();
        }

        Plugin.SimpleAudioPlayer.ISimpleAudioPlayer barcodeSound;
        Plugin.SimpleAudioPlayer.ISimpleAudioPlayer successSound;
        Plugin.SimpleAudioPlayer.ISimpleAudioPlayer errorSound;

        /// <summary>
        /// The resource name is the root namespace plus "sounds." plus the file name. A name that
        /// matches no embedded resource makes GetManifestResourceStream return null.
        /// </summary>
        System.IO.Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream($"SoldaVel.Mobile.sounds.{filename}");
            return stream;
        }
        /// <summary>
        /// Holds scanned text. In the default non-serial path OnDisappearing sends it; in serial
        /// mode it is sent and cleared on each scan.
        /// </summary>
        string _Barcode = "";
        private void BarcodeScanner_BarcodeChanged(object sender, Mim.Barcode.BarcodeEventArgs e)
        {
        }


        /// <summary>
        /// Detaches the decode handler and the app sleep and resume subscriptions, and turns the
        /// scanner off.
        /// </summary>
        ~CameraPage()
        {
            barcodeScanner.BarcodeDecoded -= BarcodeScanner_BarcodeDecoded;

            disableScanner(this);
            MessagingCenter.Unsubscribe<App>(this, "OnSleep");
            MessagingCenter.Unsubscribe<App>(this, "OnResume");
        }
        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped. Closing goes
        /// through the close image or a handled scan.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
        protected override void OnAppearing()
        {

            enableScanner(this);
            barcodeScanner.BarcodeDecoder = true;
            barcodeScanner.Zoom = Zoom;

            base.OnAppearing();

            // Set after base.OnAppearing so the decode handler and the status UI treat the reader
            // as active.
            _isScannerReady = true;

            // From here on, slider drags change the scanner zoom.
            _isPageLoaded = true;
            SetStartStopSettings();
        }
        protected override void OnDisappearing()
        {
            // Only non-serial mode delivers here. E.g. after a default-source scan of "123",
            // closing the popup sends "123" under "scannerSerialKey".
            if (_isSerialReading != true)
            {
                if (!string.IsNullOrWhiteSpace(_Barcode))
                {

                    MessagingCenter.Send<CameraPage, string>(this, "scannerSerialKey", _Barcode);
                }
            }
            // The torch goes off and the scanner is disabled whenever the page leaves the screen.
            disableScanner(this);
            Task.Delay(20);

            base.OnDisappearing();
        }
        private void BarcodeScanner_BarcodeDecoded(object sender, Mim.Barcode.BarcodeEventArgs e)
        {
            // Drops decodes that arrive while the reader is paused, asleep or still handling the
            // previous code.
            if (_isScannerReady == false)
            {
                return;
            }
            if (e.Barcode != null)
            {
                // Detaching the handler and clearing the flag before the main-thread work stops a
                // second decode of the same code from being handled meanwhile.
                barcodeScanner.BarcodeDecoded -= BarcodeScanner_BarcodeDecoded;
                _isScannerReady = false;


                var activeFiche = sData.ActiveFiche;
                Device.BeginInvokeOnMainThread(() =>
                {

                    // Source -2 gives sound, torch and vibration feedback, sends the code under
                    // "scannerKeySkerial", then closes the popup.
                    if (_Source == -2)
                    {
                        barcodeSound.Play();
                        if (Device.RuntimePlatform == "Android")
                        {
                            if (ExistFlash)
                            {
                                pressTorch();
                            }
                            if (ExistVibrate)
                            {
                                try
                                {
                                    Vibration.Vibrate(TimeSpan.FromMilliseconds(50));
                                }
                                catch { }
                            }
                        }

                        MessagingCenter.Send<CameraPage, string>(this, "scannerKeySkerial", e.Barcode);


                        _Barcode = "";
                        try
                        {
                            // Setting true and then toggling leaves the reader paused (false) with
                            // the stopped look applied; the handler stays detached.
                            _isScannerReady = true;
                            imgScanBarcode_Tapped();


                            Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation, true);
                        }
                        catch { }
                        return;
                    }
                    else
                      if (_Source == -1)
                    {
                        // Source -1 gives no feedback: the code goes straight out under
                        // "scannerSerialKey" and the popup closes.
                        MessagingCenter.Send<CameraPage, string>(this, "scannerSerialKey", e.Barcode);
                        Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation, true);
                        return;
                    }

                    // For other sources, non-serial mode appends to _Barcode and closes, leaving
                    // delivery to OnDisappearing.
                    if (_isSerialReading != true)
                    {
                        _Barcode = _Barcode + e.Barcode;

                        barcodeSound.Play();
                        if (Device.RuntimePlatform == "Android")
                        {
                            if (ExistFlash)
                            {
                                pressTorch();
                            }
                            try
                            {
                                if (ExistVibrate)
                                {
                                    Vibration.Vibrate(TimeSpan.FromMilliseconds(50));
                                }
                            }
                            catch { }
                        }
                        try
                        {

                            // Same true-then-toggle step as above: the reader ends paused before
                            // the popup is removed.
                            _isScannerReady = true;
                            imgScanBarcode_Tapped();


                            Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation, true);
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        barcodeSound.Play();

                        if (Device.RuntimePlatform == "Android")
                        {
                            if (ExistFlash)
                            {
                                pressTorch();
                            }
                            if (ExistVibrate)
                            {
                                Vibration.Vibrate(TimeSpan.FromMilliseconds(50));
                            }
                        }

                        // Joins with a comma when text is already held, e.g. "A1" held and "B2"
                        // scanned gives "A1,B2". The held text is copied to the clipboard first.
                        if (!string.IsNullOrWhiteSpace(_Barcode))
                        {
                            Clipboard.SetTextAsync(_Barcode);

                            _Barcode = _Barcode + "," + e.Barcode;
                        }
                        else
                        {
                            _Barcode = e.Barcode;
                        }

                        MessagingCenter.Send<CameraPage, string>(this, "scannerKey", _Barcode);

                        // Cleared after each send so the next message carries only the new code.
                        _Barcode = "";

                        _isScannerReady = true;

                        // Toggles the ready flag from true to false, so the reader stays paused
                        // until the scan image is tapped. That tap flips the flag back and
                        // reattaches the handler.
                        imgScanBarcode_Tapped();

                    }

                });
            }

        }

        /// <summary>
        /// Shows the check animation and plays the success sound for 750 ms. It does nothing
        /// outside serial mode, where successSound is not loaded.
        /// </summary>
        private async void OperationSuccess()
        {
            if (_isSerialReading)
            {
                anmCheck.IsPlaying = true;
                anmCheck.IsVisible = true;
                anmCheck.Play();

                successSound.Play();

                await Task.Delay(750);
                anmCheck.Pause();
                anmCheck.IsVisible = false;
                anmCheck.IsPlaying = false;
            }
        }

        /// <summary>
        /// Plays the error sound and shows an alert, in serial mode only, since errorSound is
        /// loaded only then.
        /// </summary>
        private async void OperationFail()
        {
            if (_isSerialReading)
            {
                errorSound.Play();
                await DisplayAlert("Hata", "", "Tamam");
            }
        }
        /// <summary>
        /// Mirrors _isScannerReady: active shows StartScan.png on white with "Okuyucu Aktif",
        /// paused shows StopScan.png on red. Exceptions are swallowed.
        /// </summary>
        private void SetStartStopSettings()
        {
            try
            {
                imgScanBarcode.Source = _isScannerReady ? "StartScan.png" : "StopScan.png";
                lblScannerStatus.Text = _isScannerReady ? "Okuyucu Aktif" : "Okuyucu Pasif";
                lblScannerStatus.TextColor = _isScannerReady ? Color.White : Color.Red;
                stackMain.BackgroundColor = _isScannerReady ? Color.White : Color.Red;

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Turns the torch off only where settings report a flash, then disables the scanner and
        /// clears the ready flag. The decode handler stays attached.
        /// </summary>
        void disableScanner(object sender)
        {
            try
            {
                if (ExistFlash)
                {
                    this.barcodeScanner.Torch = false;
                }
                this.barcodeScanner.IsEnabled = false;
                _isScannerReady = false;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Enables the scanner and marks it ready. On devices with a flash, the torch is forced
        /// off.
        /// </summary>
        void enableScanner(object sender)
        {
            try
            {
                this.barcodeScanner.IsEnabled = true;
                _isScannerReady = true;
                if (ExistFlash)
                {
                    this.barcodeScanner.Torch = false;
                }
            }
            catch (Exception) { }
        }


        private bool ExistFlash = true;
        private bool ExistVibrate = true;
        /// <summary>
        /// The constructor overwrites this; -1 is only the field default.
        /// </summary>
        private int _Source = -1;
        /// <summary>
        /// Disables the scanner and waits 50 ms before removing the popup.
        /// </summary>
        private async void imgCloseCamera_Tapped(object sender, EventArgs e)
        {
            disableScanner(this);
            await Task.Delay(50);
            await Navigation.PopPopupAsync(true);
        }

        /// <summary>
        /// Switches the torch on and then off as a visual scan cue.
        /// </summary>
        void pressTorch()
        {
            try
            {
                barcodeScanner.Torch = true;
                Task.Delay(50);
                barcodeScanner.Torch = false;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Swaps the icon between Play.png and Pause.png and resets the slider to the stored zoom.
        /// Nothing happens if the image source is not a file image.
        /// </summary>
        private void imgStopCamera_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (imgStopCamera.Source is FileImageSource fileImage)
                {
                    imgStopCamera.Source = fileImage.File == "Play.png" ? "Pause.png" : "Play.png";
                    zoomSlider.Value = Zoom;
                }
            }
            catch (Exception)
            {
            }
        }

        private void imgScanBarcode_Tapped(object sender, EventArgs e)
        {
            imgScanBarcode_Tapped();
        }

        /// <summary>
        /// Flips the ready flag, refreshes the status UI, and attaches or detaches the decode
        /// handler to match. E.g. a paused reader goes false → true, turns white and gets its
        /// handler back.
        /// </summary>
        private void imgScanBarcode_Tapped()
        {
            _isScannerReady = !_isScannerReady;
            SetStartStopSettings();

            if (_isScannerReady)
            {
                barcodeScanner.BarcodeDecoded += BarcodeScanner_BarcodeDecoded;
            }
            else
            {
                barcodeScanner.BarcodeDecoded -= BarcodeScanner_BarcodeDecoded;
            }
        }

        void OnCameraPageSizeChanged(object sender, System.EventArgs e)
        {
            try
            {
                SetStartStopSettings();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Swaps only the icon between Flash.png and FlashOpen.png.
        /// </summary>
        private void imgCameraFlash_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (imgCameraFlash.Source is FileImageSource fileImage)
                {
                    imgCameraFlash.Source = fileImage.File == "Flash.png" ? "FlashOpen.png" : "Flash.png";
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Caps the stored values per platform. Android: zoom above 100 becomes 10, maximum 100.
        /// iOS phone: above 10 becomes 3, maximum 10. iOS tablet: above 5 becomes 2, maximum 5.
        /// Step and tick are capped the same way; e.g. Android zoom 150 becomes 10, while 40 is
        /// kept.
        /// </summary>
        private void SetSliderSettings()
        {

            if (Device.RuntimePlatform == "Android")
            {
                this.zoomSlider.HorizontalOptions = LayoutOptions.Center;
                this.zoomSlider.WidthRequest = 100;

                Zoom = Zoom > 100 ? 10 : Zoom;
                this.zoomSlider.StepFrequency = ZoomIncrement > 100 ? 10 : ZoomIncrement;
                this.zoomSlider.TickFrequency = ZoomIncrement > 100 ? 10 : ZoomIncrement;
                this.zoomSlider.Value = Zoom;
                this.zoomSlider.Maximum = 100;
            }

            if (Device.RuntimePlatform == "iOS")
            {
                zoomSlider.TrackThickness = 2;
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    this.zoomSlider.WidthRequest = 90;
                    this.zoomSlider.Margin = new Thickness(5, 0, 0, 0);
                    this.zoomSlider.HeightRequest = 250;

                    Zoom = Zoom > 10 ? 3 : Zoom;
                    this.zoomSlider.StepFrequency = ZoomIncrement > 10 ? 1 : ZoomIncrement;
                    this.zoomSlider.TickFrequency = ZoomIncrement > 10 ? 1 : ZoomIncrement;
                    this.zoomSlider.Value = Zoom;
                    this.zoomSlider.Maximum = 10;
                }
                else
                 if (Device.Idiom == TargetIdiom.Tablet)
                {
                    this.zoomSlider.WidthRequest = 120;
                    this.zoomSlider.HeightRequest = 250;

                    Zoom = Zoom > 5 ? 2 : Zoom;
                    this.zoomSlider.StepFrequency = ZoomIncrement > 5 ? 1 : ZoomIncrement;
                    this.zoomSlider.TickFrequency = ZoomIncrement > 5 ? 1 : ZoomIncrement;
                    this.zoomSlider.Value = Zoom;
                    this.zoomSlider.Maximum = 5;
                }
            }

            // While the slider is dragged, updates the label and the scanner zoom, but only once
            // _isPageLoaded is true.
            zoomSlider.ValueChanging += (object sender, Syncfusion.SfRangeSlider.XForms.ValueEventArgs e) =>
            {
                if (_isPageLoaded)
                {
                    lblZoomValue.Text = e.Value.ToString() + "X";
                    barcodeScanner.Zoom = (double)e.Value;
                }

            };
        }
        /// <summary>
        /// Enables the flash, scan, stop and zoom controls together; DisableControls below turns
        /// the same four off.
        /// </summary>
        void EnableControls()
        {
            this.imgCameraFlash.IsEnabled = true;
            this.imgScanBarcode.IsEnabled = true;
            this.imgStopCamera.IsEnabled = true;
            this.zoomSlider.IsEnabled = true;
        }
        void DisableControls()
        {
            this.imgCameraFlash.IsEnabled = false;
            this.imgScanBarcode.IsEnabled = false;
            this.imgStopCamera.IsEnabled = false;
            this.zoomSlider.IsEnabled = false;
        }
    }
}
