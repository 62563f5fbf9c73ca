/*
 * Holds a device code, a raw byte payload and a warning date. The date defaults to midnight of the
 * local day the object is created, the code defaults to empty, and the byte payload stays null
 * until assigned.
 */
using System;

namespace SoldaVel.EntityMain.User
{
    public class eDeviceVersion
    {
        private byte[] _DeviceVersionContent;
        private string _DeviceCode;
        private DateTime _WarningDate;

        public eDeviceVersion()
        {
            DeviceCode = "";
            WarningDate = DateTime.Now.Date;
        }

        public byte[] DeviceVersionContent
        {
            get { return _DeviceVersionContent; }
            set { _DeviceVersionContent = value; }
        }

        public string DeviceCode
        {
            get { return _DeviceCode; }
            set { _DeviceCode = value; }
        }

        public DateTime WarningDate
        {
            get { return _WarningDate; }
            set { _WarningDate = value; }
        }

    }
}
