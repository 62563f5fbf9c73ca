/*
 * Shows a popup camera page that scans one barcode, beeps, closes itself and publishes the scanned
 * text. The constructor builds the scanner view, overlay and grid, and OnAppearing starts
 * scanning. A scan result stores the text in _Barcode and pops the page. OnDisappearing then stops
 * scanning and sends _Barcode through MessagingCenter under "scannerSerialKeyZXing" when it is not
 * blank.
 */
using SoldaVel.EntityMain;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace SoldaVel.Mobile.Views.Camera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZXingCamera : PopupPage
    {
        private ZXingScannerView zxing;
        private ZXingDefaultOverlay overlay;
        ISimpleAudioPlayer barcodeSound;

        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            // The name must match the sound's embedded resource path, otherwise
            // GetManifestResourceStream returns null.
            var stream = assembly.GetManifestResourceStream("SoldaVel.Mobile.sounds." + filename);
            return stream;
        }

        string _Barcode = "";

        public ZXingCamera()
        {
            InitializeComponent();
            barcodeSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            barcodeSound.Load(GetStreamFromFile("beep.mp3"));

            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "zxingScannerView",
            };

            // UI changes and navigation are marshalled to the main thread.
            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Stopping analysis first keeps later frames from raising more results while
                    // the popup closes.
                    zxing.IsAnalyzing = false;
                    barcodeSound.Play();

                    _Barcode = result.Text;
                    await Task.Delay(50);
                    await Navigation.PopPopupAsync(true);
                });

            overlay = new ZXingDefaultOverlay
            {
                TopText = "",
                BottomText = "Cihaz kamerasını barkod etiketinin üzerine getirin. Kameranın odaklanmasını bekleyin.",
                AutomationId = "scanWithPopupPage",
            };

            // The overlay's flash button and imgFlash_Tapped toggle the same torch state.
            overlay.FlashButtonClicked += delegate (Button sender, EventArgs e)
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Children without rows or columns share one cell, so each later child draws above the
            // earlier ones, with the camera at the bottom and stackIcons on top.
            grid.Children.Add(zxing);
            grid.Children.Add(overlay);
            grid.Children.Add(stackIcons);

            Content = grid;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            zxing.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            zxing.IsScanning = false;

            if (!String.IsNullOrWhiteSpace(_Barcode))
            {
                MessagingCenter.Send<ZXingCamera, String>(this, "scannerSerialKeyZXing", _Barcode);
            }

            base.OnDisappearing();
        }

        /// <summary>
        /// Closes without scanning, so _Barcode stays empty and OnDisappearing publishes nothing.
        /// </summary>
        async void imgClose_Tapped(object sender, EventArgs e)
        {
            await Task.Delay(50);
            await Navigation.PopPopupAsync(true);
        }

        void imgFlash_Tapped(object sender, EventArgs e)
        {
            zxing.IsTorchOn = !zxing.IsTorchOn;
        }
    }
}
