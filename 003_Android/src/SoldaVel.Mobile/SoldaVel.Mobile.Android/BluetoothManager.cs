/*
 * Android side of the Bluetooth printing service, registered for Xamarin.Forms DependencyService.
 * It works only with devices already paired with the phone, found by name or MAC address. It talks
 * to them over an RFCOMM socket to the Serial Port Profile UUID. Each call opens its own socket,
 * closes it before returning, and reports through an eOperationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using SoldaVel.Mobile.Helper.BluetoothManager;
using SoldaVel.Mobile.Model;

[assembly: Xamarin.Forms.Dependency(typeof(SoldaVel.Mobile.Droid.BluetoothManager))]
namespace SoldaVel.Mobile.Droid
{
    public class BluetoothManager : IBluetoothManager
    {
        /// <summary>
        /// The well-known Serial Port Profile service UUID, used for every socket here.
        /// </summary>
        static readonly Java.Util.UUID SerialPort = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

        static eOperationResult<IBluetoothManager> Result(bool succeeded, string message)
        {
            return new eOperationResult<IBluetoothManager>(succeeded ? eOperationResultType.Succeeded : eOperationResultType.Failed, message);
        }

        /// <summary>
        /// Returns null when there is no adapter, the adapter is off or the name is blank;
        /// otherwise it returns the first paired device whose name or address equals the text, or
        /// null.
        /// </summary>
        static BluetoothDevice Find(string DeviceName)
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null || !adapter.IsEnabled || string.IsNullOrWhiteSpace(DeviceName))
                return null;
            return adapter.BondedDevices.FirstOrDefault(d => d.Name == DeviceName || d.Address == DeviceName);
        }

        /// <summary>
        /// Lists paired devices only, not discovered ones, and returns null rather than an empty
        /// list when Bluetooth is off.
        /// </summary>
        public List<eBlutoothDevice> BlutoothDeviceList(out eOperationResult<IBluetoothManager> Result)
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null || !adapter.IsEnabled)
            {
                Result = BluetoothManager.Result(false, "Bluetooth aktif değil.");
                return null;
            }
            Result = BluetoothManager.Result(true, "");
            return adapter.BondedDevices.Select(d => new eBlutoothDevice { Name = d.Name, MacAddress = d.Address }).ToList();
        }

        public bool isBluetoothEnable(out eOperationResult<IBluetoothManager> Result)
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            bool enabled = adapter != null && adapter.IsEnabled;
            Result = BluetoothManager.Result(enabled, enabled ? "" : "Bluetooth aktif değil.");
            return enabled;
        }

        public void EnableBuletooth(out eOperationResult<IBluetoothManager> Result)
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            // Enable() only asks Android to turn the adapter on, so true here means the request
            // started, not that the adapter is already on.
            bool enabled = adapter != null && (adapter.IsEnabled || adapter.Enable());
            Result = BluetoothManager.Result(enabled, enabled ? "Bluetooth aktif edildi." : "Bluetooth aktif edilemedi.");
        }

        /// <summary>
        /// Tests reachability by really connecting and then closing the socket; Connect blocks
        /// until it succeeds or throws.
        /// </summary>
        public bool isDeviceConnected(string DeviceName, out eOperationResult<IBluetoothManager> Result)
        {
            BluetoothDevice device = Find(DeviceName);
            if (device == null)
            {
                Result = BluetoothManager.Result(false, "Bluetooth yazıcı bulunamadı.");
                return false;
            }
            try
            {
                using (BluetoothSocket socket = device.CreateRfcommSocketToServiceRecord(SerialPort))
                {
                    socket.Connect();
                    Result = BluetoothManager.Result(true, "");
                    return true;
                }
            }
            catch (Exception ex)
            {
                Result = BluetoothManager.Result(false, "Bluetooth yazıcıya bağlanılamadı. (" + ex.Message + ")");
                return false;
            }
        }

        public void PrintBluetooth(string DeviceName, bool TermalPrinter, bool SecondPrinterSystem, byte[] data, out eOperationResult<IBluetoothManager> Result)
        {
            BluetoothDevice device = Find(DeviceName);
            if (device == null)
            {
                Result = BluetoothManager.Result(false, "Bluetooth yazıcı bulunamadı.");
                return;
            }
            try
            {
                using (BluetoothSocket socket = device.CreateRfcommSocketToServiceRecord(SerialPort))
                {
                    socket.Connect();
                    // Thermal printers get 512-byte writes and others get the whole buffer in one
                    // write; for example, 1300 bytes go as 512, 512 and 276.
                    int chunk = TermalPrinter ? 512 : data.Length;
                    for (int i = 0; i < data.Length; i += Math.Max(chunk, 1))
                        socket.OutputStream.Write(data, i, Math.Min(Math.Max(chunk, 1), data.Length - i));
                    socket.OutputStream.Flush();
                }
                Result = BluetoothManager.Result(true, "Yazdırma işlemi tamamlandı.");
            }
            catch (Exception ex)
            {
                Result = BluetoothManager.Result(false, "Yazdırma işlemi başarısız. (" + ex.Message + ")");
            }
        }
    }
}
