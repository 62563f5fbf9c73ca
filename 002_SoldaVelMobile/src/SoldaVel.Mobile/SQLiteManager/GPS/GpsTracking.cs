/*
 * Stores GPS track points in a SQLite file named GpsTrack.db3 under the login database path, and
 * returns the points not yet transferred. The constructor opens the connection and ensures the
 * table exists. Insert first runs the duplicate lookup, then adds the row. Every database call
 * holds the instance lock, and failures are swallowed as a silent no-op or a null result.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.GPS;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.GPS
{
    public class GpsTracking : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Being per instance, this lock only serializes calls made on the same GpsTracking object.
        /// </summary>
        private Object locker = new object();
        public GpsTracking()
        {
            string DatabaseName = "GpsTrack.db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.LoginDBPath(), DatabaseName);
            lock (locker)
            {
                _sqLiteConnection.CreateTable<eGpsTrack>();
            }
        }
        public void Insert(eGpsTrack GPS)
        {
            // Any exception, including one from the insert itself, is caught and dropped, so the
            // caller cannot tell whether the point was stored.
            try
            {
                // A row matching address, coordinates, date, time and user blocks the insert; ID
                // and IsTransferred are not compared.
                if (isExistGPS(GPS) == null)
                {
                    lock (locker)
                    {
                        _sqLiteConnection.Insert(GPS);
                    }
                }
            }
            catch (Exception ex)
            { }
        }
        public void Delete(eGpsTrack s)
        {
            var id = s.ID;
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Delete<eGpsTrack>(id);
                }
            }
            catch (Exception ex)
            { }
        }
        public eGpsTrack isExistGPS(eGpsTrack GPS)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eGpsTrack>().Where(f => f.Address == GPS.Address && f.Latitude == GPS.Latitude && f.Longtitude == GPS.Longtitude &&
                                                                       f.TrackDate == GPS.TrackDate &&
                                                                       f.TrackTime == GPS.TrackTime && f.UserName == GPS.UserName).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // Because Insert treats null as "no duplicate", a failed lookup lets the insert go
                // ahead.
                return null;
            }
        }
        public List<eGpsTrack> GetAllGPS()
        {
            try
            {
                lock (locker)
                {
                    // Null means the query failed, while an empty list means no untransferred rows
                    // remain.
                    return _sqLiteConnection.Table<eGpsTrack>().Where(f => f.IsTransferred == false).ToList();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
