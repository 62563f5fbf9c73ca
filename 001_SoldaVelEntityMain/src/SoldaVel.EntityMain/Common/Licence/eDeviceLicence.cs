/*
 * Describes one device's licence slot: its order, a licence count, a device number and identifier,
 * and a user name.
 */
namespace SoldaVel.EntityMain.Common.Licence
{
    public class eDeviceLicence
    {
        private int _LicenceOrder;
        public int LicenceOrder
        {
            get { return _LicenceOrder; }
            set { _LicenceOrder = value; }
        }
        private int _LicenceCount;
        public int LicenceCount
        {
            get { return _LicenceCount; }
            set { _LicenceCount = value; }
        }
        private int _DeviceNumber;
        public int DeviceNumber
        {
            get { return _DeviceNumber; }
            set { _DeviceNumber = value; }
        }
        /// <summary>
        /// DeviceIdentifier and UserName have no null guard, unlike the card entities.
        /// </summary>
        private string _DeviceIdentifier;
        public string DeviceIdentifier
        {
            get { return _DeviceIdentifier; }
            set { _DeviceIdentifier = value; }
        }
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        /// <summary>
        /// LicenceOrder starts at 1 while LicenceCount and DeviceNumber start at 0, so code that
        /// tests a fresh instance for zero sees 1 for the order.
        /// </summary>
        public eDeviceLicence()
        {
            this.LicenceOrder = 1;
            this.LicenceCount = 0;
            this.DeviceNumber = 0;
            this.DeviceIdentifier = "";
            this.UserName = "";
        }
    }
}
