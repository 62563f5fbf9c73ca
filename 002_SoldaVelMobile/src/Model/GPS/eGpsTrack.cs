/*
 * A local GPS track point, stamped with the current date and time, starting with zero coordinates
 * and not yet transferred.
 */
using SQLite;
using System;

namespace SoldaVel.Mobile.Model.GPS
{
    public class eGpsTrack : SoldaVel.EntityMain.User.eGpsTrack
    {
        public eGpsTrack()
        {
            ID = 0;
            UserName = "";
            TrackDate = DateTime.Now.Date;
            // Neither hour nor minute is padded, so 9:05 becomes "9:5", unlike the "HH:mm" form
            // used in eTempFiche.
            TrackTime = DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString();
            Latitude = "0";
            Longtitude = "0";
            Address = "";
            IsTransferred = false;
            ModuleName = "";
            RefNo = 0;
            CustomerName = "";
        }
        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }
    }
}
