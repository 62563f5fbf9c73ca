// Stand-in for Xamarin.Essentials: the device side that the phone sets and prints (not part of the real library).
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class StandInDevice
    {
        public static double Latitude = 41.0082;
        public static double Longitude = 28.9784;
        public static bool GpsEnabled = true;
        public static PermissionStatus PermissionAnswer = PermissionStatus.Granted;
        public static NetworkAccess NetworkAccess = NetworkAccess.Internet;
        public static string ClipboardText;

        public static readonly List<Placemark> Places = new List<Placemark>
        {
            new Placemark
            {
                Location = new Location(41.0082, 28.9784), CountryCode = "TR", CountryName = "Türkiye", AdminArea = "İstanbul",
                SubAdminArea = "Fatih", Locality = "Fatih", SubLocality = "Alemdar", Thoroughfare = "Divan Yolu Caddesi",
                SubThoroughfare = "1", FeatureName = "1", PostalCode = "34110"
            }
        };

        static readonly List<string> log = new List<string>();
        public static IReadOnlyList<string> Log { get { lock (log) return log.ToArray(); } }
        public static void ClearLog() { lock (log) log.Clear(); }
        public static event Action<string> Logged;

        internal static void Add(string line)
        {
            lock (log) log.Add(line);
            Logged?.Invoke(line);
        }

        internal static string Personal(string sub = null)
        {
            var p = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            if (sub != null) p = System.IO.Path.Combine(p, sub);
            System.IO.Directory.CreateDirectory(p);
            return p;
        }
    }
}
