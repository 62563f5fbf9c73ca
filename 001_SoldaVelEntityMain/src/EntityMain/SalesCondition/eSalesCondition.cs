/*
 * Holds one pricing record that pairs a stock code and a customer code with a gross price, a
 * currency number and name, a begin and end date kept as strings, and six discount rates. The
 * constructor sets both dates to today's local date as year-month-day text, the currency to 0
 * named "TL", and every amount and rate to zero. No member computes a net price or applies the
 * rates; the values are only stored. Every getter returns what was last set, including null for
 * the strings.
 */
using System;

namespace SoldaVel.EntityMain.SalesCondition
{
    public class eSalesCondition
    {
        private string _STOCKCODE;
        private string _CUSTOMERCODE;
        private string _BEGDATE;
        private string _ENDDATE;
        /// <summary>
        /// The currency number and name are separate fields. Changing CURRENCY does not update
        /// CURRENCY_NAME, so callers must set both to keep them matching.
        /// </summary>
        private int _CURRENCY;
        private string _CURRENCY_NAME;
        /// <summary>
        /// Stored as a double, so amounts use binary floating point. A value such as 0.1 is not
        /// exact, and sums of many prices can drift by tiny fractions.
        /// </summary>
        private double _GROSSPRICE;
        /// <summary>
        /// Six separate rate fields, all defaulting to 0.0. This type never applies them, so
        /// whether they are fractions or percentages, and whether they stack one after another, is
        /// left to the code that reads them.
        /// </summary>
        private double _DISCOUNT1RATE;
        private double _DISCOUNT2RATE;
        private double _DISCOUNT3RATE;
        private double _DISCOUNT4RATE;
        private double _DISCOUNT5RATE;
        private double _DISCOUNT6RATE;

        /// <summary>
        /// BEGDATE and ENDDATE each read DateTime.Now, so they normally hold the same day's text. A
        /// construction that crosses local midnight could split them by one day.
        /// </summary>
        public eSalesCondition()
        {
            STOCKCODE = "";
            CUSTOMERCODE = "";
            BEGDATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            ENDDATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            CURRENCY = 0;
            CURRENCY_NAME = "TL";
            GROSSPRICE = 0.0;
            DISCOUNT1RATE = 0.0;
            DISCOUNT2RATE = 0.0;
            DISCOUNT3RATE = 0.0;
            DISCOUNT4RATE = 0.0;
            DISCOUNT5RATE = 0.0;
            DISCOUNT6RATE = 0.0;
        }
        
        /// <summary>
        /// Unlike the visit record's text properties, these string getters have no null guard, so
        /// assigning null reads back as null.
        /// </summary>
        public string STOCKCODE 
        {
            get
            {
                return _STOCKCODE;
            }
            set
            {
                _STOCKCODE = value;
            }
        }
        
        public string CUSTOMERCODE 
        {
            get
            {
                return _CUSTOMERCODE;
            }
            set
            {
                _CUSTOMERCODE = value;
            }
        }
        
        public string BEGDATE 
        {
            get
            {
                return _BEGDATE;
            }
            set
            {
                _BEGDATE = value;
            }
        }

        public string ENDDATE
        {
            get
            {
                return _ENDDATE;
            }
            set
            {
                _ENDDATE = value;
            }
        }

        public int CURRENCY 
        {
            get
            {
                return _CURRENCY;
            }
            set
            {
                _CURRENCY = value;
            }
        }

        public string CURRENCY_NAME
        {
            get
            {
                return _CURRENCY_NAME;
            }
            set
            {
                _CURRENCY_NAME = value;
            }
        }

        public double GROSSPRICE
        {
            get
            {
                return _GROSSPRICE;
            }
            set
            {
                _GROSSPRICE = value;
            }
        }
        
        public double DISCOUNT1RATE 
        {
            get
            {
                return _DISCOUNT1RATE;
            }
            set
            {
                _DISCOUNT1RATE = value;
            }
        }

        public double DISCOUNT2RATE
        {
            get
            {
                return _DISCOUNT2RATE;
            }
            set
            {
                _DISCOUNT2RATE = value;
            }
        }

        public double DISCOUNT3RATE
        {
            get
            {
                return _DISCOUNT3RATE;
            }
            set
            {
                _DISCOUNT3RATE = value;
            }
        }

        public double DISCOUNT4RATE
        {
            get
            {
                return _DISCOUNT4RATE;
            }
            set
            {
                _DISCOUNT4RATE = value;
            }
        }

        public double DISCOUNT5RATE
        {
            get
            {
                return _DISCOUNT5RATE;
            }
            set
            {
                _DISCOUNT5RATE = value;
            }
        }

        public double DISCOUNT6RATE
        {
            get
            {
                return _DISCOUNT6RATE;
            }
            set
            {
                _DISCOUNT6RATE = value;
            }
        }
    }

}
