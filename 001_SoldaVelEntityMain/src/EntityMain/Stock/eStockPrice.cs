/*
 * Holds one price row: a list number and name, a PRICE and a separate NEWPRICE, a unit name, a
 * VAT_INC number, a currency number and name, begin and end dates as strings, a stock code and
 * name, a discount code and six discount rates. The constructor zeroes every number and empties
 * every string except CURRENCY_NAME, which starts as "TL". Unlike eSalesCondition, the date
 * strings start empty rather than as today. Every getter returns the stored value unchanged, so
 * null strings read back as null, and no member computes anything from the prices or rates.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockPrice
    {
        private int _LISTNO;
        private string _LISTNAME;
        /// <summary>
        /// PRICE and NEWPRICE are separate doubles with no link between them, so setting one leaves
        /// the other unchanged. Doubles do not hold decimal fractions exactly: 0.1 + 0.2 gives
        /// 0.30000000000000004.
        /// </summary>
        private double _PRICE;
        private string _UNIT1NAME;
        /// <summary>
        /// Stored as an int, not a bool, so values other than 0 and 1 can be set. The type does not
        /// limit it.
        /// </summary>
        private int _VAT_INC;
        private int _CURRENCY;
        private string _CURRENCY_NAME;
        /// <summary>
        /// Dates are plain strings that start empty. No parsing or format check happens, and an
        /// empty BEGDATE is a valid stored state.
        /// </summary>
        private string _BEGDATE;
        private string _ENDDATE;
        private string _STOCKCODE;
        private string _STOCKNAME;
        private double _NEWPRICE;
        /// <summary>
        /// A text code stored beside the six numeric rates. No code here derives the rates from it,
        /// or the reverse.
        /// </summary>
        private string _DISCOUNTCODE;
        private double _DISCOUNT1RATE;
        private double _DISCOUNT2RATE;
        private double _DISCOUNT3RATE;
        private double _DISCOUNT4RATE;
        private double _DISCOUNT5RATE;
        private double _DISCOUNT6RATE;

        public eStockPrice()
        {
            LISTNO = 0;
            LISTNAME = "";
            // The int literal 0 converts implicitly to the double 0.0 here, as in the other zero
            // assignments to double fields below.
            PRICE = 0;
            UNIT1NAME = "";
            VAT_INC = 0;
            CURRENCY = 0;
            // CURRENCY_NAME defaults to "TL" while CURRENCY defaults to 0. As in eSalesCondition,
            // the two are independent and callers must keep them in step.
            CURRENCY_NAME = "TL";
            BEGDATE = "";
            ENDDATE = "";
            STOCKCODE = "";
            STOCKNAME = "";
            NEWPRICE = 0;
            DISCOUNTCODE = "";
            DISCOUNT1RATE = 0;
            DISCOUNT2RATE = 0;
            DISCOUNT3RATE = 0;
            DISCOUNT4RATE = 0;
            DISCOUNT5RATE = 0;
            DISCOUNT6RATE = 0;
        }

        public int LISTNO
        {
            get
            {
                return _LISTNO;
            }
            set
            {
                _LISTNO = value;
            }
        }

        public string LISTNAME
        {
            get
            {
                return _LISTNAME;
            }
            set
            {
                _LISTNAME = value;
            }
        }

        public double PRICE
        {
            get
            {
                return _PRICE;
            }
            set
            {
                _PRICE = value;
            }
        }

        public string UNIT1NAME
        {
            get
            {
                return _UNIT1NAME;
            }
            set
            {
                _UNIT1NAME = value;
            }
        }

        public int VAT_INC
        {
            get
            {
                return _VAT_INC;
            }
            set
            {
                _VAT_INC = value;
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

        public string STOCKNAME
        {
            get
            {
                return _STOCKNAME;
            }
            set
            {
                _STOCKNAME = value;
            }
        }

        public double NEWPRICE
        {
            get
            {
                return _NEWPRICE;
            }
            set
            {
                _NEWPRICE = value;
            }
        }

        public string DISCOUNTCODE
        {
            get
            {
                return _DISCOUNTCODE;
            }
            set
            {
                _DISCOUNTCODE = value;
            }
        }

        /// <summary>
        /// Each of the six rates is a separate double defaulting to 0. This type neither applies
        /// them nor fixes their scale or order.
        /// </summary>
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
