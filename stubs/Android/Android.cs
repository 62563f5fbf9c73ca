// Stand-in for Mono.Android: the few Android types the Android head uses (Resource designer, MainActivity, Bluetooth printing: bytes sent to a paired device land in a file under HOME/bluetooth).
using System;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static bool IdsUpdated { get; private set; }

        /// <summary>
        /// Only sets IdsUpdated, which the Xamarin.Android type lacks; the real method rewrites
        /// resource ids through the app's Resource class.
        /// </summary>
        public static void UpdateIdValues()
        {
            IdsUpdated = true;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();

        public void PutString(string key, string value) { values[key] = value; }
        public string GetString(string key) { return values.TryGetValue(key, out var v) ? v as string : null; }
        public bool ContainsKey(string key) { return values.ContainsKey(key); }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        None = 0, Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824
    }

    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1
    }
}

namespace Android.App
{
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity
    {
        public bool IsCreated { get; private set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { IsCreated = true; }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { Finish(); }
        /// <summary>
        /// Only raises IsFinishing. On Android, OnPause, OnStop and OnDestroy would follow, but
        /// here the activity stays as it is.
        /// </summary>
        public virtual void Finish() { IsFinishing = true; }

        public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        public void PerformStart() { OnStart(); OnResume(); }
        public void PerformStop() { OnPause(); OnStop(); }
    }
}

namespace Java.Util
{
    public sealed class UUID
    {
        readonly string value;
        UUID(string value) { this.value = value; }
        /// <summary>
        /// Keeps the lower-cased text without parsing it. Java's fromString throws on text that is
        /// not a UUID.
        /// </summary>
        public static UUID FromString(string value) => new UUID(value.ToLowerInvariant());
        public override string ToString() => value;
    }
}

namespace Android.Bluetooth
{
    using System.Collections.Generic;
    using System.IO;

    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter { get; set; } = new BluetoothAdapter();
        public bool IsEnabled { get; set; } = true;
        public List<BluetoothDevice> PairedDevices { get; } = new List<BluetoothDevice> { new BluetoothDevice("SoldaVel BT Printer", "00:11:22:33:44:55") };
        public ICollection<BluetoothDevice> BondedDevices => IsEnabled ? PairedDevices.ToArray() : new BluetoothDevice[0];
        /// <summary>
        /// Turns the adapter on at once. Android's Enable only starts switching Bluetooth on.
        /// </summary>
        public bool Enable() { IsEnabled = true; return true; }
    }

    public class BluetoothDevice
    {
        public BluetoothDevice(string name, string address) { Name = name; Address = address; }
        public string Name { get; }
        public string Address { get; }
        /// <summary>
        /// The uuid is ignored, whereas Android looks up that service record on the device.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public class BluetoothSocket : IDisposable
    {
        readonly BluetoothDevice device;
        internal BluetoothSocket(BluetoothDevice device) { this.device = device; }
        public bool IsConnected { get; private set; }
        public Stream OutputStream { get; private set; }

        public void Connect()
        {
            if (!BluetoothAdapter.DefaultAdapter.IsEnabled || !BluetoothAdapter.DefaultAdapter.PairedDevices.Contains(device))
                throw new IOException("read failed, socket might closed or timeout");
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", "bluetooth");
            Directory.CreateDirectory(folder);
            OutputStream = new FileStream(Path.Combine(folder, device.Address.Replace(":", "") + ".bin"), FileMode.Append, FileAccess.Write);
            IsConnected = true;
        }

        public void Close()
        {
            OutputStream?.Dispose();
            OutputStream = null;
            IsConnected = false;
        }

        public void Dispose() => Close();
    }
}
