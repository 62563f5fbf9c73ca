/*
 * Wires the camera page's views from XAML at run time. __InitComponentRuntime loads the page's
 * XAML, then looks up each named element and stores it in the matching private field. The scanner,
 * zoom slider, check box and animation come from other control libraries; the rest are
 * Xamarin.Forms views.
 */
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Camera
{
    //CameraPage.xaml.g.cs içinde kodla kurulan görünümlerin alanları
    public partial class CameraPage
    {
        private StackLayout stackMain;
        private Mim.Barcode.BarcodeScanner barcodeScanner;
        private Image imgCloseCamera;
        private Lottie.Forms.AnimationView anmCheck;
        private Label lblZoomValue;
        private Syncfusion.SfRangeSlider.XForms.SfRangeSlider zoomSlider;
        private ActivityIndicator indicator;
        private Label lblResult;
        private Image imgStopCamera;
        private Label lblScannerStatus;
        private Image imgScanBarcode;
        private Image imgCameraFlash;
        private Syncfusion.XForms.Buttons.SfCheckBox chkSerialRead;

        /// <summary>
        /// Must run before any field is read. LoadFromXaml comes first because FindByName can only
        /// find elements the XAML has created. Each string must match an x:Name in the XAML: a
        /// missing name leaves the field null, and an element of another type makes the cast fail.
        /// </summary>
        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CameraPage));
            stackMain = this.FindByName<StackLayout>("stackMain");
            barcodeScanner = this.FindByName<Mim.Barcode.BarcodeScanner>("barcodeScanner");
            imgCloseCamera = this.FindByName<Image>("imgCloseCamera");
            anmCheck = this.FindByName<Lottie.Forms.AnimationView>("anmCheck");
            lblZoomValue = this.FindByName<Label>("lblZoomValue");
            zoomSlider = this.FindByName<Syncfusion.SfRangeSlider.XForms.SfRangeSlider>("zoomSlider");
            indicator = this.FindByName<ActivityIndicator>("indicator");
            lblResult = this.FindByName<Label>("lblResult");
            imgStopCamera = this.FindByName<Image>("imgStopCamera");
            lblScannerStatus = this.FindByName<Label>("lblScannerStatus");
            imgScanBarcode = this.FindByName<Image>("imgScanBarcode");
            imgCameraFlash = this.FindByName<Image>("imgCameraFlash");
            chkSerialRead = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("chkSerialRead");
        }
    }
}
