/*
 * Printer and camera preferences. They cover the printer connection type, Bluetooth printer
 * identity, network address and port, feedback options, and camera zoom. The constructor sets
 * working defaults: a local printer, a laser Bluetooth type, flash, vibration and compatibility
 * mode all turned on, a camera zoom of 1 with a step of 2, and the main camera. Every property
 * only reads or writes its backing field, with no checks.
 */
namespace SoldaVel.Mobile.Model.LocalDB
{
    public class PrinterSettings
    {
        public PrinterSettings()
        {
            // CameraZoom starts at 1 and ZoomIncrement at 2, both as doubles, so fractional zoom
            // steps are allowed.
            CameraZoom = 1;                 ZoomIncrement = 2;
            // The defaults are "Local" and "Lazer", with that exact spelling, and both appear in
            // the value lists noted beside the fields.
            PrinterType = "Local";          BluetoothType = "Lazer";
            // The Bluetooth name and MAC address stay empty until a device is chosen.
            BtPrinterName = "";             BtPrinterMacAddress = "";
            IsExistVibrate = true;          IsExistFlash = true;
            IsExistCompatibilityMode = true; IpAddress = "192.168.123.100";
            PortNumber = 9100;              UseOtherCamera = false;
        }

        private double _ZoomIncrement;
        private double _CameraZoom;

        public double ZoomIncrement { get { return _ZoomIncrement; } set { _ZoomIncrement = value; } }
        public double CameraZoom { get { return _CameraZoom; } set { _CameraZoom = value; } }




        private string _PrinterType;    /// Bluetooth , Local , Wan
        public string PrinterType { get { return _PrinterType; } set { _PrinterType = value; } }




        private string _BluetoothType;    /// Termal , Lazer
        public string BluetoothType { get { return _BluetoothType; } set { _BluetoothType = value; } }



        private string _BtPrinterName;
        public string BtPrinterName { get { return _BtPrinterName; } set { _BtPrinterName = value; } }



        private string _BtPrinterMacAddress;
        public string BtPrinterMacAddress { get { return _BtPrinterMacAddress; } set { _BtPrinterMacAddress = value; } }


        private bool _isExistFlash;
        public bool IsExistFlash { get { return _isExistFlash; } set { _isExistFlash = value; } }



        private bool _isExistVibrate;
        public bool IsExistVibrate { get { return _isExistVibrate; } set { _isExistVibrate = value; } }



        private bool _isExistCompatibilityMode;
        /// <summary>
        /// Starts as true in the constructor, like the flash and vibrate flags.
        /// </summary>
        public bool IsExistCompatibilityMode { get { return _isExistCompatibilityMode; } set { _isExistCompatibilityMode = value; } }


        private string _ipAddress;
        public string IpAddress { get { return _ipAddress; } set { _ipAddress = value; } }



        private int _PortNumber;
        public int PortNumber { get { return _PortNumber; } set { _PortNumber = value; } }



        private bool _UseOtherCamera;

        /// <summary>
        /// False by default, so the other camera is used only when this is set.
        /// </summary>
        public bool UseOtherCamera { get { return _UseOtherCamera; } set { _UseOtherCamera = value; } }




    }
}
