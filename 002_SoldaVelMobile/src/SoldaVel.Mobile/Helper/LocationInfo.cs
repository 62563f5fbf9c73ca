/*
 * Reads the device location with medium accuracy and a 10-second timeout, falling back to the last
 * known location when none is returned. A disabled location service or missing permission shows a
 * toast; every failure returns null, so callers must handle null.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SoldaVel.Mobile.Helper
{
    public static class LocationInfo
    {
        public static async Task<Location> GetLocation()
        {
            try
            {
                Location location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));
                return location ?? await Geolocation.GetLastKnownLocationAsync();
            }
            catch (FeatureNotEnabledException)
            {
                sData.ShortMessage("Konum servisi kapalı. Lütfen cihazınızın konum servisini açınız.");
                return null;
            }
            catch (PermissionException)
            {
                sData.ShortMessage("Konum izni verilmedi.");
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
