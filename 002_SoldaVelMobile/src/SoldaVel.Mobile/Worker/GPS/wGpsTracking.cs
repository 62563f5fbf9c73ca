/*
 * Saves the device's current position, with a reverse-geocoded address, into the local GPS store,
 * then sends the stored points to the server while it is reachable. SaveGPSLocation checks
 * permission, reads the position and builds the address. It then passes the result to SaveGpsInfo,
 * which inserts a new row stamped with the current date, time and salesman code and then calls
 * GpsTransfer. GpsTransfer deletes only the rows the server accepted. Because every exception is
 * caught, callers of SaveGPSLocation never see an error.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.GPS;
using SoldaVel.Mobile.Services.User;
using SoldaVel.Mobile.SQLiteManager.GPS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SoldaVel.Mobile.Worker.GPS
{
    public class wGpsTracking : WorkerBase
    {
        /// <summary>
        /// Holds the caller's object, so the coordinates and address written below also change that
        /// caller-owned instance.
        /// </summary>
        private eGpsTrack _GpsInfo;

        public async Task SaveGPSLocation(eGpsTrack GpsInfo)
        {
            _GpsInfo = GpsInfo;

            try
            {
                var check = await CheckPermission.Check<Permissions.LocationAlways>(new Permissions.LocationAlways());
                // Without LocationAlways permission nothing is saved, and already stored rows are
                // not transferred either.
                if (check != PermissionStatus.Granted)
                    return;

                var position = await LocationInfo.GetLocation();
                if (position == null)
                    return;

                _GpsInfo.Latitude = position.Latitude.ToString(sData.numberFormat);
                _GpsInfo.Longtitude = position.Longitude.ToString(sData.numberFormat);

                await Task.Delay(50);

                IEnumerable<Placemark> placemarks = null;
                try
                {
                    // A geocoding failure is ignored, so the point is still saved, only with an
                    // empty address.
                    placemarks = await Geocoding.GetPlacemarksAsync(position.Latitude, position.Longitude);
                }
                catch (Exception)
                {
                }
                if (placemarks == null || placemarks.Count() == 0)
                    _GpsInfo.Address = "";
                else
                {
                    var placemark = placemarks.FirstOrDefault();
                    // Builds text like "Locality Thoroughfare SubAdminArea/AdminArea/CountryName";
                    // a null part is concatenated as empty, leaving gaps but no exception.
                    if (placemark != null)
                        _GpsInfo.Address = placemark.Locality + " " + placemark.Thoroughfare + " " + placemark.SubAdminArea +
                            "/" + placemark.AdminArea + "/" + placemark.CountryName;
                    else
                        _GpsInfo.Address = "";
                }

                await Task.Delay(20);

                await SaveGpsInfo(_GpsInfo);
            }
            catch (Exception)
            {
            }
        }

        private async Task SaveGpsInfo(eGpsTrack Info)
        {
            try
            {
                using (GpsTracking gpsLocal = new GpsTracking())
                {
                    // Copies only selected fields; the date and time come from the moment of
                    // insert, not from the position fix.
                    eGpsTrack cGPS = new eGpsTrack();
                    cGPS.Latitude = Info.Latitude;
                    cGPS.Longtitude = Info.Longtitude;
                    cGPS.TrackDate = DateTime.Now.Date;
                    // Pads single digits, so 9 hours and 5 minutes give TrackTime "09:05".
                    var Hour = DateTime.Now.Hour.ToString().Length > 1 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString();
                    var Minute = DateTime.Now.Minute.ToString().Length > 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString();
                    cGPS.TrackTime = Hour + ":" + Minute;
                    // If there is no active user, this throws, the catch below swallows it, and
                    // the point is lost.
                    cGPS.UserName = sData.ActiveUser.UserDetail.Salesman.CODE;
                    cGPS.IsTransferred = false;
                    cGPS.Address = Info.Address;
                    cGPS.CustomerName = Info.CustomerName;
                    cGPS.ModuleName = Info.ModuleName;
                    cGPS.RefNo = Info.RefNo;      
                    
                    gpsLocal.Insert(cGPS);

                    await Task.Delay(20);

                    await GpsTransfer();
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task GpsTransfer()
        {
            using (GpsTracking GpsLocal = new GpsTracking())
            using (UserService service = new UserService())
            {
                var check = await sData.isServerConnected();
                if (check == true)
                {
                    var returnList = GpsLocal.GetAllGPS();
                    if (returnList != null && returnList.Count > 0)
                    {
                        try
                        {
                            for (int i = 0; i < returnList.Count; i++)
                            {
                                // Rows are sent one at a time, and a row is deleted only on
                                // IsSucceeded, so rejected rows stay for the next call.
                                var GPS = returnList[i];

                                var sendGps = await service.SaveGPS(GPS);

                                if (sendGps.IsSucceeded)
                                {
                                    GpsLocal.Delete(GPS);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // An exception stops the loop; rows already sent stay deleted and the
                            // rest remain stored locally.
                            return;
                        }
                    }
                }
            }
        }
    }
}
