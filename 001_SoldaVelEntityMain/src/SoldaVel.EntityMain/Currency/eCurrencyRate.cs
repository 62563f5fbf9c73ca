/*
 * Holds one exchange rate entry: an int id, a date kept as text, a currency number, code and name,
 * and a double value, all behind plain get/set properties.
 */
using System;

namespace SoldaVel.EntityMain.Currency
{
    public class eCurrencyRate
    {
        private int _ID;
        private string _CURDATE;
        private int _CURNUMBER;
        private string _CURCODE;
        private string _CURNAME;
        private double _CURVALUE;

        /// <summary>
        /// ID is not assigned here, so it starts at the int default of 0.
        /// </summary>
        public eCurrencyRate()
        {
            // Stores today's local date as a four-digit year, a two-digit month and a two-digit
            // day joined by hyphens. Because every part is fixed width, such strings sort in date
            // order.
            _CURDATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            _CURNUMBER = 0;
            _CURCODE = "";
            _CURNAME = "";
            _CURVALUE = 0d;
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string CURDATE
        {
            get { return _CURDATE; }
            set { _CURDATE = value; }
            
        }

        public int CURNUMBER
        {
            get { return _CURNUMBER; }
            set { _CURNUMBER = value; }
        }

        public string CURCODE
        {
            get { return _CURCODE; }
            set { _CURCODE = value; }
        }

        public string CURNAME
        {
            get { return _CURNAME; }
            set { _CURNAME = value; }
        }

        public double CURVALUE
        {
            get { return _CURVALUE; }
            set { _CURVALUE = value; }
        }
    }
}
