/*
 * Passes device listing, connection checks, enabling and printing to the platform Bluetooth
 * service resolved through Xamarin.Forms DependencyService, returning each operation result as an
 * out parameter. Only the enabled check adds logic: it runs on a background task and copies the
 * boolean into the result's success flag and return data.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.BluetoothManager;
using SoldaVel.Mobile.Model;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Worker.Bluetooth
{
    public class BluetoothManager : WorkerBase
    {
        private IBluetoothManager _bluetoothManager;
        public BluetoothManager()
        {
            _bluetoothManager = DependencyService.Get<IBluetoothManager>();
        }
        public List<eBlutoothDevice> DeviceList(out eOperationResult<IBluetoothManager> Result)
        {
            return _bluetoothManager.BlutoothDeviceList(out Result);
        }
        public Task<eOperationResult<IBluetoothManager>> isBluetoothEnabled()
        {
            return Task.Run(() =>
            {
                eOperationResult<IBluetoothManager> result = new eOperationResult<IBluetoothManager>();

                bool isEnabled = _bluetoothManager.isBluetoothEnable(out result);

                // The out call replaces the object built above, so these flags are set on the
                // platform's result; a disabled adapter therefore reports IsSucceeded as false.
                result.IsSucceeded = isEnabled;
                result.ReturnData = isEnabled;

                return result;
            });
        }
        public void EnableBuletooth(out eOperationResult<IBluetoothManager> Result)
        {
            _bluetoothManager.EnableBuletooth(out Result);
        }
        public bool isDeviceConnected(string DeviceName, out eOperationResult<IBluetoothManager> Result)
        {
            return _bluetoothManager.isDeviceConnected(DeviceName, out Result);
        }
        public void PrintBluetooth(string DeviceName, bool TermalPrinter, bool SecondPrinterSystem, byte[] data, out eOperationResult<IBluetoothManager> Result)
        {
            _bluetoothManager.PrintBluetooth(DeviceName, TermalPrinter, SecondPrinterSystem, data, out Result);
        }
    }
}
