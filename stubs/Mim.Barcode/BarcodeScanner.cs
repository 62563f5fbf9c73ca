// Stand-in for Mim.Barcode (camera barcode-scanner view): decodes the codes the phone feeds through ScannerFeed while it is enabled and decoding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mim.Barcode
{
    public class BarcodeResult
    {
        public BarcodeResult(string result) { Result = result; }
        public string Result { get; set; }
        public static implicit operator string(BarcodeResult r) => r?.Result;
        public override string ToString() => Result;
    }

    public class BarcodeEventArgs : EventArgs
    {
        public BarcodeEventArgs(BarcodeResult barcode) { Barcode = barcode; }
        public BarcodeResult Barcode { get; }
    }

    public class BarcodeScanner : View
    {
        public static readonly BindableProperty PreviewActivatedCommandProperty = BindableProperty.Create(nameof(PreviewActivatedCommand), typeof(ICommand), typeof(BarcodeScanner), null);
        public static readonly BindableProperty BarcodeDecodedCommandProperty = BindableProperty.Create(nameof(BarcodeDecodedCommand), typeof(ICommand), typeof(BarcodeScanner), null);
        public static readonly BindableProperty PreviewActiveProperty = BindableProperty.Create(nameof(PreviewActive), typeof(bool), typeof(BarcodeScanner), true);
        public static readonly BindableProperty TorchProperty = BindableProperty.Create(nameof(Torch), typeof(bool), typeof(BarcodeScanner), false);
        public static readonly BindableProperty BarcodeDecoderProperty = BindableProperty.Create(nameof(BarcodeDecoder), typeof(bool), typeof(BarcodeScanner), false);
        public static readonly BindableProperty ZoomProperty = BindableProperty.Create(nameof(Zoom), typeof(double), typeof(BarcodeScanner), 1.0);

        string last;

        public event EventHandler<BarcodeEventArgs> BarcodeDecoded;
        public event EventHandler<BarcodeEventArgs> BarcodeChanged;

        public ICommand PreviewActivatedCommand { get => (ICommand)GetValue(PreviewActivatedCommandProperty); set => SetValue(PreviewActivatedCommandProperty, value); }
        public ICommand BarcodeDecodedCommand { get => (ICommand)GetValue(BarcodeDecodedCommandProperty); set => SetValue(BarcodeDecodedCommandProperty, value); }
        public bool PreviewActive { get => (bool)GetValue(PreviewActiveProperty); set => SetValue(PreviewActiveProperty, value); }
        public bool Torch { get => (bool)GetValue(TorchProperty); set => SetValue(TorchProperty, value); }
        public bool BarcodeDecoder { get => (bool)GetValue(BarcodeDecoderProperty); set => SetValue(BarcodeDecoderProperty, value); }
        public double Zoom { get => (double)GetValue(ZoomProperty); set => SetValue(ZoomProperty, value); }

        bool Reading => IsEnabled && PreviewActive && BarcodeDecoder;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsEnabled) || propertyName == nameof(PreviewActive) || propertyName == nameof(BarcodeDecoder))
            {
                var was = ScannerFeed.IsAttached(this);
                if (Reading) ScannerFeed.Attach(this); else ScannerFeed.Detach(this);
                if (!was && Reading && PreviewActivatedCommand?.CanExecute(null) == true) PreviewActivatedCommand.Execute(null);
            }
        }

        internal void Deliver(string code) => Device.BeginInvokeOnMainThread(() =>
        {
            if (!Reading) return;
            var args = new BarcodeEventArgs(new BarcodeResult(code));
            if (code != last) BarcodeChanged?.Invoke(this, args);
            last = code;
            BarcodeDecoded?.Invoke(this, args);
            if (BarcodeDecodedCommand?.CanExecute(args) == true) BarcodeDecodedCommand.Execute(args);
        });
    }

    // Device side (stand-in only): what the phone's camera sees. Scan(code) goes to the scanner that most recently started reading.
    public static class ScannerFeed
    {
        static readonly List<BarcodeScanner> readers = new List<BarcodeScanner>();

        public static bool IsCameraOpen { get { lock (readers) return readers.Count > 0; } }

        public static bool Scan(string code)
        {
            if (string.IsNullOrEmpty(code)) return false;
            BarcodeScanner target;
            lock (readers) target = readers.LastOrDefault();
            target?.Deliver(code);
            return target != null;
        }

        internal static bool IsAttached(BarcodeScanner s) { lock (readers) return readers.Contains(s); }
        internal static void Attach(BarcodeScanner s) { lock (readers) { if (!readers.Contains(s)) readers.Add(s); } }
        internal static void Detach(BarcodeScanner s) { lock (readers) readers.Remove(s); }
    }
}
