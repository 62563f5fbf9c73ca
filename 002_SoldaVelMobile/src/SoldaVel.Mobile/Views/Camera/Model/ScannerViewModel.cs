/*
 * Bindable state for a barcode scanner view. Six properties raise PropertyChanged through Set, and
 * five commands change them, so a bound view follows scanner events and the user's toggles of
 * preview, decoding and torch. At start, preview and decoding are on, the torch is off, zoom is 1
 * and the result is empty.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Mim.Barcode;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Camera.Model
{
    /// <summary>
    /// CameraPage barkod okuyucusunun durumu (önizleme, okuma, flaş, zoom) ve komutları.
    /// </summary>
    public class ScannerViewModel : INotifyPropertyChanged
    {
        bool _Preview = true, _Decoder = true, _Torch, _Initialized;
        double _Zoom = 1;
        string _Result = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Preview { get => _Preview; set => Set(ref _Preview, value); }
        public bool Decoder { get => _Decoder; set => Set(ref _Decoder, value); }
        public bool Torch { get => _Torch; set => Set(ref _Torch, value); }
        public bool Initialized { get => _Initialized; set => Set(ref _Initialized, value); }
        public double Zoom { get => _Zoom; set => Set(ref _Zoom, value); }
        public string Result { get => _Result; set => Set(ref _Result, value); }

        public ICommand PreviewActivatedCommand { get; }
        public ICommand BarcodeDecodedCommand { get; }
        public ICommand TogglePreviewCommand { get; }
        public ICommand ToggleDecoderCommand { get; }
        public ICommand ToggleTorchCommand { get; }

        public ScannerViewModel()
        {
            PreviewActivatedCommand = new Command(() => Initialized = true);
            // A null event, barcode or text gives an empty Result. Because Set skips equal values,
            // reading the same code twice in a row raises PropertyChanged only once.
            BarcodeDecodedCommand = new Command<BarcodeEventArgs>(e => Result = e?.Barcode?.Result ?? "");
            TogglePreviewCommand = new Command(() => Preview = !Preview);
            ToggleDecoderCommand = new Command(() => Decoder = !Decoder);
            ToggleTorchCommand = new Command(() => Torch = !Torch);
        }

        /// <summary>
        /// CallerMemberName fills name with the calling property, so each setter raises its own
        /// name without passing a string.
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
