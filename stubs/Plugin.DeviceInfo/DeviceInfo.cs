// Stand-in for Xam.Plugin.DeviceInfo (Plugin.DeviceInfo): CrossDeviceInfo.Current reads the phone's settings.
namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Unknown, Android, iOS, WindowsPhone, Windows, WindowsTablet, WindowsPhoneRT, Tizen, macOS, tvOS, watchOS
    }

    public interface IDeviceInfo
    {
        string Id { get; }
        string Model { get; }
        Platform Platform { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public static class DeviceSettings
    {
        public static string Id { get; set; } = "android-0001";
        public static string Model { get; set; } = "SoldaVel Phone";
        public static Platform Platform { get; set; } = Platform.Android;
    }

    public static class CrossDeviceInfo
    {
        sealed class DeviceInfoImplementation : IDeviceInfo
        {
            public string Id => DeviceSettings.Id;
            public string Model => DeviceSettings.Model;
            public Platform Platform => DeviceSettings.Platform;
        }

        static readonly IDeviceInfo current = new DeviceInfoImplementation();

        public static bool IsSupported => true;
        public static IDeviceInfo Current => current;
    }
}
