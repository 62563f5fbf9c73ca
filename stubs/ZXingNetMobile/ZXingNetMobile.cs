// Stand-in for ZXing.Net.Mobile (ZXingNetMobile, namespace ZXing.Mobile): the camera scanner, fed with codes by the phone (ScannerFeed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
        public bool? TryHarder { get; set; }
        public bool? AutoRotate { get; set; }
        public int DelayBetweenContinuousScans { get; set; } = 1000;
        public static MobileBarcodeScanningOptions Default => new MobileBarcodeScanningOptions();

        public bool Accepts(Result r) => PossibleFormats == null || PossibleFormats.Count == 0 || PossibleFormats.Contains(r.BarcodeFormat);
    }

    public class MobileBarcodeScanner
    {
        TaskCompletionSource<Result> pending;

        /// <summary>
        /// In this stub these texts are stored but never shown, while the library displays them on
        /// its full-screen scanning page.
        /// </summary>
        public string TopText { get; set; }
        public string BottomText { get; set; }
        public string CancelButtonText { get; set; } = "Cancel";
        public string FlashButtonText { get; set; } = "Flash";
        public bool IsTorchOn { get; private set; }

        public Task<Result> Scan() => Scan(MobileBarcodeScanningOptions.Default);

        /// <summary>
        /// No camera page opens in this stub, unlike the library. The task completes only when
        /// ScannerFeed delivers a code these options accept, or with null when Cancel runs.
        /// </summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            Cancel();
            var tcs = pending = new TaskCompletionSource<Result>();
            ScannerFeed.Attach(this, options, r => { ScannerFeed.Detach(this); pending = null; tcs.TrySetResult(r); });
            return tcs.Task;
        }

        public void Cancel()
        {
            ScannerFeed.Detach(this);
            var p = pending;
            pending = null;
            p?.TrySetResult(null);
        }

        /// <summary>
        /// Torch and ToggleTorch only record IsTorchOn in this stub, unlike the library, which
        /// switches the camera's flashlight.
        /// </summary>
        public void Torch(bool on) => IsTorchOn = on;
        public void ToggleTorch() => IsTorchOn = !IsTorchOn;
    }

    // Device side (stand-in only): what the phone's camera sees. Scan(code) goes to the topmost reader that is scanning.
    public static class ScannerFeed
    {
        class Reader { public object Owner; public MobileBarcodeScanningOptions Options; public Action<Result> Deliver; }
        static readonly List<Reader> readers = new List<Reader>();

        public static bool IsCameraOpen { get { lock (readers) return readers.Count > 0; } }
        public static bool IsFullScreenScannerOpen { get { lock (readers) return readers.Any(r => r.Owner is MobileBarcodeScanner); } }

        public static BarcodeFormat FormatOf(string code)
        {
            bool digits = code.All(char.IsDigit);
            if (digits && code.Length == 13) return BarcodeFormat.EAN_13;
            if (digits && code.Length == 8) return BarcodeFormat.EAN_8;
            if (digits && code.Length == 12) return BarcodeFormat.UPC_A;
            return BarcodeFormat.CODE_128;
        }

        public static bool Scan(string code)
        {
            if (string.IsNullOrEmpty(code)) return false;
            var result = new Result(code, System.Text.Encoding.UTF8.GetBytes(code), new ResultPoint[0], FormatOf(code));
            Reader target;
            lock (readers) target = readers.LastOrDefault(r => r.Options == null || r.Options.Accepts(result));
            target?.Deliver(result);
            return target != null;
        }

        // The back key on the full-screen scanner: its Scan() returns null.
        public static bool Cancel()
        {
            MobileBarcodeScanner s;
            lock (readers) s = readers.Select(r => r.Owner).OfType<MobileBarcodeScanner>().LastOrDefault();
            s?.Cancel();
            return s != null;
        }

        public static void Attach(object owner, MobileBarcodeScanningOptions options, Action<Result> deliver)
        {
            lock (readers)
            {
                readers.RemoveAll(r => r.Owner == owner);
                readers.Add(new Reader { Owner = owner, Options = options, Deliver = deliver });
            }
        }

        public static void Detach(object owner) { lock (readers) readers.RemoveAll(r => r.Owner == owner); }
    }
}
