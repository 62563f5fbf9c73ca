/*
 * Holds one customer address record as two ints and twelve strings, with every string starting
 * empty. Nine getters, ADDR1 through FAXNR, turn a null field into an empty string on read. ID,
 * ADDRESSNO, CLIENTCODE, LATITUTE and LONGITUDE return exactly what was stored, so those three
 * strings can read back as null after a null is assigned. No setter validates its value.
 */
namespace SoldaVel.EntityMain.Customer.CARD
{
    public class eCustomerAddress
    {
        private int _ID;
        private int _ADDRESSNO;
        private string _CLIENTCODE;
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

        /// <summary>
        /// ID and ADDRESSNO start at 0, so a fresh instance carries no address number until one is
        /// set.
        /// </summary>
        public eCustomerAddress()
        {
            _ID = 0;
            _ADDRESSNO = 0;
            _CLIENTCODE = "";
            _ADDR1 = "";
            _ADDR2 = "";
            _TOWN = "";
            _CITY = "";
            _COUNTRY = "";
            _COUNTRYCODE = "";
            _TELNRS1 = "";
            _TELNRS2 = "";
            _FAXNR = "";
            _LATITUTE = "";
            _LONGITUDE = "";
        }
        public int ID
        {
            get { return _ID; }
            set { _ID = (int)value; }
        }

        public int ADDRESSNO
        {
            get { return _ADDRESSNO; }
            set { _ADDRESSNO = (int)value; }
        }

        /// <summary>
        /// CLIENTCODE has no null check, so a null set here reads back as null.
        /// </summary>
        public string CLIENTCODE
        {
            get { return _CLIENTCODE; }
            set { _CLIENTCODE = value; }
        }

        public string ADDR1
        {
            // The null becomes an empty string only in the returned value, and the field itself
            // stays null. The same holds for the eight getters that follow, ADDR2 through FAXNR.
            get { if (_ADDR1 != null)
                    return _ADDR1;
                else
                    return ""; }
            set { _ADDR1 = value; }
        }

        public string ADDR2
        {
            get { if (_ADDR2 != null)
                    return _ADDR2;
                else
                    return ""; }
            set { _ADDR2 = (string)value; }
        }

        public string TOWN
        {
            get { if (_TOWN != null)
                    return _TOWN;
                else
                    return ""; }
            set { _TOWN = value; }
        }

        public string CITY
        {
            get { if (_CITY != null)
                    return _CITY;
                else
                    return ""; }
            set { _CITY = value; }
        }

        public string COUNTRY
        {
            get { if (_COUNTRY != null)
                    return _COUNTRY;
                else
                    return ""; }
            set { _COUNTRY = value; }
        }

        public string COUNTRYCODE
        {
            get { if (_COUNTRYCODE != null)
                    return _COUNTRYCODE;
                else
                    return ""; }
            set { _COUNTRYCODE = value; }
        }

        public string TELNRS1
        {
            get { if (_TELNRS1 != null)
                    return _TELNRS1;
                else
                    return ""; }
            set { _TELNRS1 = value; }
        }

        public string TELNRS2
        {
            get { if (_TELNRS2 != null)
                    return _TELNRS2;
                else
                    return ""; }
            set { _TELNRS2 = value; }
        }

        public string FAXNR
        {
            get { if (_FAXNR != null)
                    return _FAXNR;
                else
                    return ""; }
            set { _FAXNR = value; }
        }

        /// <summary>
        /// LATITUTE and LONGITUDE are kept as plain text with no null check and no format check.
        /// Callers reading them must handle null and empty values themselves.
        /// </summary>
        public string LATITUTE
        {
            get { return _LATITUTE; }
            set { _LATITUTE = (string)value; }
        }

        public string LONGITUDE
        {
            get { return _LONGITUDE; }
            set { _LONGITUDE = (string)value; }
        }
    }
}
