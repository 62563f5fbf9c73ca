/*
 * Records one location entry: user name, date, a time string, latitude and longitude kept as
 * strings, an address, a transfer flag, and a module name, reference number and customer name. The
 * constructor stamps the current local date and time and starts both coordinates at "0".
 */
using System;

namespace SoldaVel.EntityMain.User
{
    public class eGpsTrack
    {
        private string _UserName;
        private DateTime _TrackDate;
        /// <summary>
        /// Holds the time as hour and minute text rather than as part of TrackDate.
        /// </summary>
        private string _TrackTime;
        private string _Latitude;
        private string _Longtitude;
        private string _Address;
        private bool _isTransferred;
        private string _ModuleName;
        private int _RefNo;
        private string _CustomerName;

        public eGpsTrack()
        {
            UserName = "";
            TrackDate = DateTime.Now.Date;
            // Hour and minute are joined with no zero padding. For example, 9:05 becomes "9:5" and
            // 14:30 becomes "14:30".
            TrackTime = DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString();
            Latitude = "0";
            Longtitude = "0";
            Address = "";
            IsTransferred = false;
            ModuleName = "";
            RefNo = 0;
            CustomerName = "";
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public DateTime TrackDate
        {
            get { return _TrackDate; }
            set { _TrackDate = value; }
        }

        public string TrackTime
        {
            get { return _TrackTime; }
            set { _TrackTime = value; }
        }

        public string Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value; }
        }

        public string Longtitude
        {
            get { return _Longtitude; }
            set { _Longtitude = value; }
        }

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// Backed by _isTransferred and false after construction.
        /// </summary>
        public bool IsTransferred
        {
            get { return _isTransferred; }
            set { _isTransferred = value; }
        }

        /// <summary>
        /// The getter turns a stored null into an empty string, so callers never receive null from
        /// ModuleName even after assigning null.
        /// </summary>
        public string ModuleName
        {
            get { if (_ModuleName != null) { return _ModuleName; } else { return ""; } }
            set { _ModuleName = value; }
        }

        public int RefNo
        {
            get { return _RefNo; }
            set { _RefNo = value; }
        }

        /// <summary>
        /// Same null-to-empty rule as ModuleName. UserName and Address do not have this rule and
        /// can return null once null is assigned.
        /// </summary>
        public string CustomerName
        {
            get { if (_CustomerName != null) { return _CustomerName; } else { return ""; } }
            set { _CustomerName = value; }
        }
    }
}
