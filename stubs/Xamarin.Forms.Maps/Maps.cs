// Stand-in for Xamarin.Forms.Maps: a map view that holds its pins and region, geocoding from the device's place table; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street, Satellite, Hybrid }
    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }
        public double Latitude { get; }
        public double Longitude { get; }
        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude}");

        internal double MetersTo(Position o)
        {
            double r(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(r(o.Latitude - Latitude) / 2), 2) + Math.Cos(r(Latitude)) * Math.Cos(r(o.Latitude)) * Math.Pow(Math.Sin(r(o.Longitude - Longitude) / 2), 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public double Kilometers => Meters / 1000;
        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public sealed class MapSpan
    {
        const double MetersPerDegree = 111320;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.993216059187306E-06), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.993216059187306E-06), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
        public Distance Radius => new Distance(Math.Min(LatitudeDegrees * MetersPerDegree, LongitudeDegrees * MetersPerDegree * Math.Cos(Center.Latitude * Math.PI / 180)) / 2);

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var lat = 2 * radius.Meters / MetersPerDegree;
            var lon = 2 * radius.Meters / (MetersPerDegree * Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-6));
            return new MapSpan(center, lat, lon);
        }

        public bool Contains(Position p) =>
            Math.Abs(p.Latitude - Center.Latitude) <= LatitudeDegrees / 2 && Math.Abs(p.Longitude - Center.Longitude) <= LongitudeDegrees / 2;

        public override string ToString() => FormattableString.Invariant($"{Center} r={Math.Round(Radius.Meters)}m");
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), string.Empty);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));

        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public object MarkerId { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;
        public event EventHandler<PinClickedEventArgs> InfoWindowClicked;

        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }

        public bool SendInfoWindowClick()
        {
            var args = new PinClickedEventArgs();
            InfoWindowClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }

        public override string ToString() => $"{Label} ({Position}) {Address}";
    }

    public class Map : View, IEnumerable<Pin>
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty HasScrollEnabledProperty = BindableProperty.Create(nameof(HasScrollEnabled), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty HasZoomEnabledProperty = BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);

        readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();

        public Map() : this(null) { }

        public Map(MapSpan region)
        {
            VisibleRegion = region;
            pins.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (Pin p in e.NewItems)
                        if (string.IsNullOrEmpty(p.Label)) throw new ArgumentException("Pin must have a Label to be added to a map");
            };
        }

        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }
        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool HasScrollEnabled { get => (bool)GetValue(HasScrollEnabledProperty); set => SetValue(HasScrollEnabledProperty, value); }
        public bool HasZoomEnabled { get => (bool)GetValue(HasZoomEnabledProperty); set => SetValue(HasZoomEnabledProperty, value); }
        public IList<Pin> Pins => pins;
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// Here the span becomes VisibleRegion at once and PropertyChanged is raised. In
        /// Xamarin.Forms the call only asks the native renderer to move, and VisibleRegion changes
        /// once that map reports its new bounds.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }

        public IEnumerator<Pin> GetEnumerator() => pins.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Geocoder
    {
        /// <summary>
        /// Xamarin.Forms hands this lookup to the platform geocoder. This stub answers from
        /// StandInGeocoder.Places instead: it keeps the entries whose great-circle distance from
        /// the position is at most RangeMeters and returns their addresses nearest first. A
        /// position far from every entry gives an empty list.
        /// </summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position) =>
            Task.FromResult<IEnumerable<string>>(StandInGeocoder.Places
                .Select(p => (p, d: position.MetersTo(p.Position))).Where(x => x.d <= StandInGeocoder.RangeMeters)
                .OrderBy(x => x.d).Select(x => x.p.Address).ToList());

        /// <summary>
        /// Xamarin.Forms uses the platform lookup here. This stub returns the position of each
        /// StandInGeocoder.Places entry whose address contains the trimmed query, ignoring case in
        /// the current culture. A null or blank query gives an empty list.
        /// </summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address) =>
            Task.FromResult<IEnumerable<Position>>(StandInGeocoder.Places
                .Where(p => !string.IsNullOrWhiteSpace(address) && p.Address.IndexOf(address.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0)
                .Select(p => p.Position).ToList());
    }

    // Device side (stand-in only): the places the phone's map service knows, for reverse geocoding.
    public static class StandInGeocoder
    {
        public static double RangeMeters = 25000;
        public static readonly List<(Position Position, string Address)> Places = new List<(Position, string)>
        {
            (new Position(41.0082, 28.9784), "Alemdar, Divan Yolu Cd. No:1, 34110 Fatih/İstanbul, Türkiye")
        };
    }
}
