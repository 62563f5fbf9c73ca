// Stand-in for Xamarin.Essentials: device features answered by the phone (StandInDevice) and recorded in its log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
    public enum NavigationMode { None, Default, Bicycling, Driving, Transit, Walking }
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException() { }
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
            public abstract bool ShouldShowRationale();
            public abstract void EnsureDeclared();
        }

        /// <summary>
        /// Every permission type here reports the one StandInDevice.PermissionAnswer, and
        /// RequestAsync never prompts, unlike Xamarin.Essentials, which asks the platform and
        /// tracks each permission separately.
        /// </summary>
        public class BasePlatformPermission : BasePermission
        {
            public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(StandInDevice.PermissionAnswer);
            public override Task<PermissionStatus> RequestAsync() => Task.FromResult(StandInDevice.PermissionAnswer);
            public override bool ShouldShowRationale() => false;
            public override void EnsureDeclared() { }
        }

        public class Camera : BasePlatformPermission { }
        public class LocationAlways : BasePlatformPermission { }
        public class LocationWhenInUse : BasePlatformPermission { }
        public class Phone : BasePlatformPermission { }
        public class StorageRead : BasePlatformPermission { }
        public class StorageWrite : BasePlatformPermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.UtcNow; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public double? Accuracy { get; set; }

        internal static double CalculateDistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double r(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(r(lat2 - lat1) / 2), 2) + Math.Cos(r(lat1)) * Math.Cos(r(lat2)) * Math.Pow(Math.Sin(r(lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public override string ToString() => FormattableString.Invariant($"Latitude: {Latitude}, Longitude: {Longitude}");
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string FeatureName { get; set; }
        public string PostalCode { get; set; }
        public string SubLocality { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Xamarin.Essentials reads the device's location services; here every overload returns the
        /// StandInDevice coordinates with Accuracy 10 after the same permission and GPS checks,
        /// ignoring the request, its timeout and the cancellation token.
        /// </summary>
        static Location Fix()
        {
            if (StandInDevice.PermissionAnswer != PermissionStatus.Granted) throw new PermissionException("LocationWhenInUse permission was not granted: " + StandInDevice.PermissionAnswer);
            if (!StandInDevice.GpsEnabled) throw new FeatureNotEnabledException("Location services are not enabled on device.");
            return new Location(StandInDevice.Latitude, StandInDevice.Longitude) { Accuracy = 10 };
        }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Fix());
        public static Task<Location> GetLocationAsync() => Task.FromResult(Fix());
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Fix());
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Fix());
    }

    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location) => GetPlacemarksAsync(location.Latitude, location.Longitude);

        /// <summary>
        /// Unlike the platform geocoder Xamarin.Essentials calls, this returns the
        /// StandInDevice.Places within 25 km by haversine distance, nearest first, and an empty
        /// list whenever NetworkAccess is not Internet.
        /// </summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            if (StandInDevice.NetworkAccess != NetworkAccess.Internet) return Task.FromResult(Enumerable.Empty<Placemark>());
            var near = StandInDevice.Places
                .Select(p => (p, d: Location.CalculateDistanceKm(latitude, longitude, p.Location.Latitude, p.Location.Longitude)))
                .Where(x => x.d <= 25).OrderBy(x => x.d).Select(x => x.p).ToList();
            return Task.FromResult<IEnumerable<Placemark>>(near);
        }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => StandInDevice.NetworkAccess;
    }

    /// <summary>
    /// In-process only: Xamarin.Essentials uses the system clipboard, while here the text lives in
    /// StandInDevice and each set is logged.
    /// </summary>
    public static class Clipboard
    {
        public static bool HasText => !string.IsNullOrEmpty(StandInDevice.ClipboardText);
        public static Task<string> GetTextAsync() => Task.FromResult(StandInDevice.ClipboardText);

        public static Task SetTextAsync(string text)
        {
            StandInDevice.ClipboardText = text;
            StandInDevice.Add("clipboard " + text);
            return Task.CompletedTask;
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => StandInDevice.Personal();
        public static string CacheDirectory => StandInDevice.Personal("cache");
    }

    /// <summary>
    /// Xamarin.Essentials keeps preferences in platform storage with typed overloads; here only
    /// strings exist, kept in preferences.json under the app data folder, which Set reads and
    /// rewrites whole each time.
    /// </summary>
    public static class Preferences
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(StandInDevice.Personal(), "preferences.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            lock (gate) return Load().TryGetValue(key ?? "", out var v) ? v : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (gate)
            {
                var d = Load();
                if (value == null) d.Remove(key); else d[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
            }
        }

        public static void Remove(string key) => Set(key, null);
        public static bool ContainsKey(string key) => Get(key, null) != null;
    }

    /// <summary>
    /// Only logs the call, where Xamarin.Essentials opens the phone dialer; Sms, Map and Vibration
    /// below likewise just log.
    /// </summary>
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            StandInDevice.Add("call " + number.Trim());
        }
    }

    public class SmsMessage
    {
        public SmsMessage() { }
        public SmsMessage(string body, string recipient) : this(body, new[] { recipient }) { }
        public SmsMessage(string body, IEnumerable<string> recipients)
        {
            Body = body;
            Recipients = recipients?.Where(r => !string.IsNullOrWhiteSpace(r)).ToList() ?? new List<string>();
        }
        public string Body { get; set; }
        public List<string> Recipients { get; set; } = new List<string>();
    }

    public static class Sms
    {
        public static Task ComposeAsync() => ComposeAsync(null);

        public static Task ComposeAsync(SmsMessage message)
        {
            StandInDevice.Add($"sms {string.Join(",", message?.Recipients ?? new List<string>())}: {message?.Body}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public EmailMessage() { }
        public EmailMessage(string subject, string body, params string[] to) { Subject = subject; Body = body; To = to?.ToList() ?? new List<string>(); }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<string> Cc { get; set; } = new List<string>();
        public List<string> Bcc { get; set; } = new List<string>();
    }

    public static class Email
    {
        static int counter;

        static string Header(string text) =>
            text.All(c => c < 128) ? text : "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";

        /// <summary>
        /// Xamarin.Essentials opens the mail composer; here the message becomes a .eml file in the
        /// outbox folder, with a non-ASCII subject base64-encoded as UTF-8 and body line ends
        /// turned to CRLF, and a line goes to the log.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            message = message ?? new EmailMessage();
            var sb = new StringBuilder();
            void line(string name, IEnumerable<string> list)
            {
                var l = list?.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                if (l != null && l.Count > 0) sb.Append(name).Append(": ").Append(string.Join(", ", l)).Append("\r\n");
            }
            line("To", message.To);
            line("Cc", message.Cc);
            line("Bcc", message.Bcc);
            sb.Append("Subject: ").Append(Header(message.Subject ?? "")).Append("\r\n");
            sb.Append("Date: ").Append(DateTimeOffset.Now.ToString("r")).Append("\r\n");
            sb.Append("MIME-Version: 1.0\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n");
            sb.Append((message.Body ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n")).Append("\r\n");
            var name = $"{DateTime.Now:yyyyMMdd-HHmmss}-{Interlocked.Increment(ref counter):000}.eml";
            var path = Path.Combine(StandInDevice.Personal("outbox"), name);
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
            StandInDevice.Add($"email to {string.Join(",", message.To ?? new List<string>())} subject {message.Subject} ({name})");
            return Task.CompletedTask;
        }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
        public NavigationMode NavigationMode { get; set; } = NavigationMode.None;
    }

    public static class Map
    {
        public static Task OpenAsync(Location location) => OpenAsync(location, new MapLaunchOptions());

        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            if (location == null) throw new ArgumentNullException(nameof(location));
            var mode = options == null || options.NavigationMode == NavigationMode.None ? "" : " " + options.NavigationMode;
            var name = string.IsNullOrEmpty(options?.Name) ? "" : " " + options.Name;
            StandInDevice.Add(FormattableString.Invariant($"map {location.Latitude},{location.Longitude}{name}{mode}"));
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
            FileName = Path.GetFileName(fullPath);
        }
        public string FullPath { get; set; }
        public string FileName { get; set; }
    }

    public class ShareFileRequest
    {
        public ShareFileRequest() { }
        public ShareFileRequest(string title, ShareFile file) { Title = title; File = file; }
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>
        /// Xamarin.Essentials opens the share sheet; here the file must exist, and only its name,
        /// its size and the title are logged.
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request?.File == null) throw new ArgumentException("File path was not specified.", nameof(request));
            var info = new FileInfo(request.File.FullPath);
            if (!info.Exists) throw new FileNotFoundException("Paylaşılacak dosya yok.", request.File.FullPath);
            StandInDevice.Add($"share {request.File.FileName} ({info.Length} bytes){(string.IsNullOrEmpty(request.Title) ? "" : " " + request.Title)}");
            return Task.CompletedTask;
        }
    }

    public static class Vibration
    {
        public static void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));
        public static void Vibrate(TimeSpan duration) => StandInDevice.Add($"vibrate {(int)duration.TotalMilliseconds} ms");
    }
}
