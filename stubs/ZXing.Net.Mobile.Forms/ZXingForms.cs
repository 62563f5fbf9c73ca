// Stand-in for ZXing.Net.Mobile.Forms: the scanner view (fed through ZXing.Mobile.ScannerFeed while it scans) and its default overlay.
using System;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView), MobileBarcodeScanningOptions.Default,
            propertyChanged: (b, o, n) => ((ZXingScannerView)b).Sync());
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
            propertyChanged: (b, o, n) => ((ZXingScannerView)b).Sync());
        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(ZXingScannerView), false);
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true,
            propertyChanged: (b, o, n) => ((ZXingScannerView)b).Sync());
        public static readonly BindableProperty ResultProperty = BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null);

        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get => (MobileBarcodeScanningOptions)GetValue(OptionsProperty); set => SetValue(OptionsProperty, value); }
        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        /// <summary>
        /// IsTorchOn is only stored here: it has no property-changed handler, so setting it or
        /// calling ToggleTorch switches no light, unlike the library's view, which drives the
        /// camera torch.
        /// </summary>
        public bool IsTorchOn { get => (bool)GetValue(IsTorchOnProperty); set => SetValue(IsTorchOnProperty, value); }
        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
        public Result Result { get => (Result)GetValue(ResultProperty); set => SetValue(ResultProperty, value); }

        public void ToggleTorch() => IsTorchOn = !IsTorchOn;

        void Sync()
        {
            if (IsScanning && IsAnalyzing) ScannerFeed.Attach(this, Options, Deliver);
            else ScannerFeed.Detach(this);
        }

        void Deliver(Result r) => Device.BeginInvokeOnMainThread(() =>
        {
            if (!IsScanning || !IsAnalyzing) return;
            Result = r;
            OnScanResult?.Invoke(r);
        });
    }

    public class ZXingDefaultOverlay : Grid
    {
        public delegate void FlashButtonClickedDelegate(Button sender, EventArgs e);

        public static readonly BindableProperty TopTextProperty = BindableProperty.Create(nameof(TopText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty,
            propertyChanged: (b, o, n) => ((ZXingDefaultOverlay)b).top.Text = (string)n);
        public static readonly BindableProperty BottomTextProperty = BindableProperty.Create(nameof(BottomText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty,
            propertyChanged: (b, o, n) => ((ZXingDefaultOverlay)b).bottom.Text = (string)n);
        public static readonly BindableProperty ShowFlashButtonProperty = BindableProperty.Create(nameof(ShowFlashButton), typeof(bool), typeof(ZXingDefaultOverlay), false,
            propertyChanged: (b, o, n) => ((ZXingDefaultOverlay)b).flash.IsVisible = (bool)n);

        readonly Label top = new Label();
        readonly Label bottom = new Label();
        readonly Button flash = new Button { Text = "Flash", IsVisible = false };

        public event FlashButtonClickedDelegate FlashButtonClicked;

        public ZXingDefaultOverlay()
        {
            flash.Clicked += (s, e) => FlashButtonClicked?.Invoke(flash, e);
            Grid.SetRow(top, 0);
            Grid.SetRow(flash, 1);
            Grid.SetRow(bottom, 2);
            Children.Add(top);
            Children.Add(flash);
            Children.Add(bottom);
        }

        public string TopText { get => (string)GetValue(TopTextProperty); set => SetValue(TopTextProperty, value); }
        public string BottomText { get => (string)GetValue(BottomTextProperty); set => SetValue(BottomTextProperty, value); }
        public bool ShowFlashButton { get => (bool)GetValue(ShowFlashButtonProperty); set => SetValue(ShowFlashButtonProperty, value); }
    }
}
