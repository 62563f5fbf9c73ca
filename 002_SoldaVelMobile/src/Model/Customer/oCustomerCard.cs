/*
 * Address rows for a customer and a card that pairs a customer definition with that customer's
 * address list. Most string getters turn a stored null into an empty string, so callers reading an
 * address never see null there. The coordinate fields have no such guard and start as the text
 * "0". The card's definition and address list both start out null.
 */
using SoldaVel.EntityMain.Customer;
using SQLite;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Customer
{
    /// <summary>
    /// Only this type has a SQLite primary key here; oCustomerCard itself is not marked as a table.
    /// </summary>
    public class oCustomerAddress
    {
        public oCustomerAddress()
        {
            ID = 0;
            CUSTOMERCODE = "";
            ADDRESSNO = 0;
            ADDR1 = "";
            ADDR2 = "";
            CITY = "";
            COUNTRY = "";
            COUNTRYCODE = "";
            TELNRS1 = "";
            TELNRS2 = "";
            FAXNR = "";
            TOWN = "";
            // Coordinates are kept as text, and "0" rather than an empty string marks an address
            // with no location.
            LATITUTE = "0";
            LONGITUDE = "0";

        }

        private int _ID;
        private string _CUSTOMERCODE;
        private int _ADDRESSNO;
        private string _ADDR1;
        private string _ADDR2;
        private string _TOWN;
        private string _CITY;
        private string _COUNTRY;
        private string _COUNTRYCODE;
        private string _TELNRS1;
        private string _TELNRS2;
        private string _FAXNR;
        private string _LATITUTE;
        private string _LONGITUDE;

        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }
        /// <summary>
        /// The null check sits in the getter, so even after a null is assigned, reads return ""
        /// (for example, setting CUSTOMERCODE to null and then reading it gives "").
        /// </summary>
        public string CUSTOMERCODE { get { return _CUSTOMERCODE == null ? "" : _CUSTOMERCODE; } set { _CUSTOMERCODE = value; } }
        public int ADDRESSNO { get { return _ADDRESSNO; } set { _ADDRESSNO = value; } }
        public string ADDR1 { get { return _ADDR1 == null ? "" : _ADDR1; } set { _ADDR1 = value; } }
        public string ADDR2 { get { return _ADDR2 == null ? "" : _ADDR2; } set { _ADDR2 = value; } }
        public string TOWN { get { return _TOWN == null ? "" : _TOWN; } set { _TOWN = value; } }
        public string CITY { get { return _CITY == null ? "" : _CITY; } set { _CITY = value; } }
        public string COUNTRY { get { return _COUNTRY == null ? "" : _COUNTRY; } set { _COUNTRY = value; } }
        public string COUNTRYCODE { get { return _COUNTRYCODE == null ? "" : _COUNTRYCODE; } set { _COUNTRYCODE = value; } }
        public string TELNRS1 { get { return _TELNRS1 == null ? "" : _TELNRS1; } set { _TELNRS1 = value; } }
        public string TELNRS2 { get { return _TELNRS2 == null ? "" : _TELNRS2; } set { _TELNRS2 = value; } }
        public string FAXNR { get { return _FAXNR == null ? "" : _FAXNR; } set { _FAXNR = value; } }
        /// <summary>
        /// Unlike the address text fields, a null assigned here is returned as null.
        /// </summary>
        public string LATITUTE { get { return _LATITUTE; } set { _LATITUTE = value; } }
        public string LONGITUDE { get { return _LONGITUDE; } set { _LONGITUDE = value; } }
    }
    public class oCustomerCard
    {
        /// <summary>
        /// Callers must assign both parts before reading them, because neither is created by the
        /// constructor.
        /// </summary>
        public oCustomerCard()
        {
            CardDefination = null;
            Address = null;
        }
        private oCustomerCardDefination _CardDefination;
        public oCustomerCardDefination CardDefination { get { return _CardDefination; } set { _CardDefination = value; } }
        private List<oCustomerAddress> _Address;
        public List<oCustomerAddress> Address { get { return _Address; } set { _Address = value; } }
    }
}
