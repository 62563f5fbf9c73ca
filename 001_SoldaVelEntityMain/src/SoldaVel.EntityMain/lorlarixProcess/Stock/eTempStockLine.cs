/*
 * Carries one stock line as flat, mutable values. These cover a fiche ID and line number, stock
 * identity, barcode and unit, source and destination warehouses, quantity, price and totals,
 * serial numbers, size and weight figures, a screen text, count-related values and flags, and card
 * codes. The constructor puts zero, false or "" into most members, while a few keep their field
 * defaults. String getters mostly turn a stored null into "" and keep it, but LINEEXP returns ""
 * without storing it and SERIAL_NUMBERS has no guard. No member is computed from another.
 */
namespace SoldaVel.EntityMain.lorlarixProcess.Stock
{
  public class eTempStockLine
    {
        /// <summary>
        /// SLREF, ONHAND and the six card codes are not set here. SLREF and ONHAND start at 0 as
        /// field defaults, and the card codes read "" through their getters.
        /// </summary>
        public eTempStockLine()
        {
            FICHE_ID = 0;
            PURCHASEORSALES = 0;
            SOURCE_ = 0;
            SOURCE_WAREHOUSENAME = "";
            TRACKTYPE = 0;
            STOCK_CODE = "";
            STOCK_NAME = "";
            UNIT_NAME = "";
            BARCODE = "";
            AMOUNT = 0;
            PRICE = 0;
            TOTAL = 0;
            LINE_NUMBER = 0;
            DetailForScreen = "";
            LINETYPE = 0;
            SOURCEWAREHOUSENO = 0;
            SOURCE_WAREHOUSENAME = "";
            DESTWAREHOUSENO = 0;
            DEST_WAREHOUSENAME = "";
            AMOUNT = 0;
            PRICE = 0;
            TOTAL = 0;
            LINEEXP = "";
            VATMATRAH = 0;
            LINE_NET = 0;
            SERIAL_NUMBERS = "";
            ITEM_SIZE = 0;
            ITEM_WEIGHT = 0;
            ITEM_SIZE_VALUE = 0;
            ITEM_WEIGHT_VALUE = 0;
            COUNT_DIFFERENT = 0;
            // The four flags start false, so a new line reports no error and no lookup hits until
            // code sets them.
            HASERROR = false;
            ITEM_FOUNDED_IN_ERP = false;
            ITEM_FOUNDED_IN_COUNTFICHE = false;
            ITEM_IN_OTHERWAREHOUSE = false;
        }
        #region PROPERTY

        /// <summary>
        /// Backing fields. The setters store values as given, with no checks on sign, range or
        /// length.
        /// </summary>
        int _FICHE_ID;

        int _PURCHASEORSALES;

        int _SOURCE_;

        int _LINE_NUMBER;

        int _TRACKTYPE;

        string _STOCK_CODE;

        string _STOCK_NAME;

        string _BARCODE;

        int _LINETYPE;

        int _SOURCEWAREHOUSENO;

        string _SOURCE_WAREHOUSENAME;

        int _DESTWAREHOUSENO;

        /// <summary>
        /// Backing field for DEST_WAREHOUSENAME. Its name differs from the property name, so
        /// anything that pairs fields with properties by name will not match them.
        /// </summary>
        string _DEST_WAREHUSENAME;

        double _AMOUNT;

        double _PRICE;

        double _TOTAL;

        string _LINEEXP;

        string _UNIT_NAME;

        double _VATMATRAH;

        double _LINE_NET;

        string _SERIAL_NUMBERS;

        /// <summary>
        /// Not set by the constructor, so it holds the int default 0 until assigned.
        /// </summary>
        int _SLREF;

        double _ITEM_SIZE;

        double _ITEM_WEIGHT;

        double _ITEM_SIZE_VALUE;

        double _ITEM_WEIGHT_VALUE;

        string _DetailForScreen;

        double _COUNT_DIFFERENT;

        /// <summary>
        /// Not set by the constructor, so it holds the double default 0 until assigned.
        /// </summary>
        double _ONHAND;

        bool _HASERROR;

        bool _ITEM_FOUNDED_IN_ERP;

        bool _ITEM_FOUNDED_IN_COUNTFICHE;

        bool _ITEM_IN_OTHERWAREHOUSE;

        string _CARD_SPECODE;

        string _CARD_SPECODE2;

        string _CARD_SPECODE3;

        string _CARD_SPECODE4;

        string _CARD_SPECODE5;

        string _CARD_GROUPCODE;

        #endregion

        #region GETTER SETTER

        /// <summary>
        /// Plain int starting at 0. Nothing in this class ties it to a STOCKFICHE instance, so any
        /// link to a header is by value only.
        /// </summary>
        public int FICHE_ID
        {
            get
            {
                return _FICHE_ID;

            }
            set
            {
                _FICHE_ID = value;
            }
        }
        public int PURCHASEORSALES
        {
            get
            {
                return _PURCHASEORSALES;

            }
            set
            {
                _PURCHASEORSALES = value;
            }
        }
        public int SOURCE_
        {
            get
            {
                return _SOURCE_;

            }
            set
            {
                _SOURCE_ = value;
            }
        }
        public int LINE_NUMBER
        {
            get
            {
                return _LINE_NUMBER;

            }
            set
            {
                _LINE_NUMBER = value;
            }
        }
        public int TRACKTYPE
        {
            get
            {
                return _TRACKTYPE;

            }
            set
            {
                _TRACKTYPE = value;
            }
        }
        public string STOCK_CODE
        {
            get
            {
                // Null is replaced by "" on read and written back, so the field itself also holds
                // "" afterwards.
                if (_STOCK_CODE == null)
                {
                    _STOCK_CODE = "";
                }
                return _STOCK_CODE;

            }
            set
            {
                _STOCK_CODE = value;
            }
        }
        public string STOCK_NAME
        {
            get
            {
                if (_STOCK_NAME == null)
                {
                    _STOCK_NAME = "";
                }
                return _STOCK_NAME;

            }
            set
            {
                _STOCK_NAME = value;
            }
        }
        public string BARCODE
        {
            get
            {
                if (_BARCODE == null)
                {
                    _BARCODE = "";
                }
                return _BARCODE;

            }
            set
            {
                _BARCODE = value;
            }
        }
        public int LINETYPE
        {
            get
            {
                return _LINETYPE;

            }
            set
            {
                _LINETYPE = value;
            }
        }
        /// <summary>
        /// Source and destination warehouse numbers and names are stored separately, so a number
        /// and its name can disagree. Nothing here checks one against the other.
        /// </summary>
        public int SOURCEWAREHOUSENO
        {
            get
            {
                return _SOURCEWAREHOUSENO;

            }
            set
            {
                _SOURCEWAREHOUSENO = value;
            }
        }
        public string SOURCE_WAREHOUSENAME
        {
            get
            {
                if (_SOURCE_WAREHOUSENAME == null)
                {
                    _SOURCE_WAREHOUSENAME = "";
                }
                return _SOURCE_WAREHOUSENAME;

            }
            set
            {
                _SOURCE_WAREHOUSENAME = value;
            }
        }
        public int DESTWAREHOUSENO
        {
            get
            {
                return _DESTWAREHOUSENO;

            }
            set
            {
                _DESTWAREHOUSENO = value;
            }
        }
        public string DEST_WAREHOUSENAME
        {
            get
            {
                if (_DEST_WAREHUSENAME == null)
                {
                    _DEST_WAREHUSENAME = "";
                }
                return _DEST_WAREHUSENAME;

            }
            set
            {
                _DEST_WAREHUSENAME = value;
            }
        }
        /// <summary>
        /// Quantity as a double, so fractions are allowed. Nothing checks TOTAL against AMOUNT
        /// times PRICE: with AMOUNT 2.5 and PRICE 4, TOTAL stays at whatever was assigned, not 10.
        /// </summary>
        public double AMOUNT
        {
            get
            {
                return _AMOUNT;

            }
            set
            {
                _AMOUNT = value;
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
        public double TOTAL
        {
            get
            {
                return _TOTAL;

            }
            set
            {
                _TOTAL = value;
            }
        }
        /// <summary>
        /// Unlike the other guarded strings, this returns "" without writing it back, so _LINEEXP
        /// stays null and only reads through the property are protected.
        /// </summary>
        public string LINEEXP
        {
            get
            {
                if (_LINEEXP == null)
                {
                    return "";
                }
                return _LINEEXP;

            }
            set
            {
                _LINEEXP = value;
            }
        }
        public string UNIT_NAME
        {
            get
            {
                if (_UNIT_NAME == null)
                {
                    _UNIT_NAME = "";
                }
                return _UNIT_NAME;
            }
            set
            {
                _UNIT_NAME = value;
            }
        }
        public double VATMATRAH
        {
            get
            {
                return _VATMATRAH;
            }
            set
            {
                _VATMATRAH = value;
            }
        }
        /// <summary>
        /// Independent of TOTAL and VATMATRAH; it holds whatever the caller stores.
        /// </summary>
        public double LINE_NET
        {
            get
            {
                return _LINE_NET;
            }
            set
            {
                _LINE_NET = value;
            }
        }
        /// <summary>
        /// No guard: the constructor sets "", but a null assigned later is returned as null, so
        /// code that splits or concatenates this value has to handle null.
        /// </summary>
        public string SERIAL_NUMBERS
        {
            get
            {
                return _SERIAL_NUMBERS;
            }
            set
            {
                _SERIAL_NUMBERS = value;
            }
        }
        /// <summary>
        /// Stored unchecked; reads 0 until assigned because the constructor does not set it.
        /// </summary>
        public int SLREF
        {
            get
            {
                return _SLREF;
            }
            set
            {
                _SLREF = value;
            }
        }
        /// <summary>
        /// ITEM_SIZE, ITEM_WEIGHT and their _VALUE counterparts are four independent doubles. None
        /// is derived from another in this class.
        /// </summary>
        public double ITEM_SIZE
        {
            get
            {
                return _ITEM_SIZE;
            }
            set
            {
                _ITEM_SIZE = value;
            }
        }
        public double ITEM_WEIGHT
        {
            get
            {
                return _ITEM_WEIGHT;
            }
            set
            {
                _ITEM_WEIGHT = value;
            }
        }
        public double ITEM_SIZE_VALUE
        {
            get
            {
                return _ITEM_SIZE_VALUE;
            }
            set
            {
                _ITEM_SIZE_VALUE = value;
            }
        }
        public double ITEM_WEIGHT_VALUE
        {
            get
            {
                return _ITEM_WEIGHT_VALUE;
            }
            set
            {
                _ITEM_WEIGHT_VALUE = value;
            }
        }
        public string DetailForScreen
        {
            get
            {
                if (_DetailForScreen == null)
                {
                    _DetailForScreen = "";
                }
                return _DetailForScreen;

            }
            set
            {
                _DetailForScreen = value;
            }
        }
        /// <summary>
        /// Signed double, so a negative difference can be stored. It is not derived here from
        /// AMOUNT or ONHAND.
        /// </summary>
        public double COUNT_DIFFERENT
        {
            get
            {
                return _COUNT_DIFFERENT;

            }
            set
            {
                _COUNT_DIFFERENT = value;
            }
        }
        /// <summary>
        /// Not set by the constructor, so it reads 0 until a caller assigns it.
        /// </summary>
        public double ONHAND
        {
            get
            {
                return _ONHAND;

            }
            set
            {
                _ONHAND = value;
            }
        }
        /// <summary>
        /// Plain flag. Setting it changes no other member.
        /// </summary>
        public bool HASERROR
        {
            get
            {
                return _HASERROR;

            }
            set
            {
                _HASERROR = value;
            }
        }
        /// <summary>
        /// These lookup flags are independent; nothing stops ITEM_FOUNDED_IN_ERP being false while
        /// ITEM_IN_OTHERWAREHOUSE is true.
        /// </summary>
        public bool ITEM_FOUNDED_IN_ERP
        {
            get
            {
                return _ITEM_FOUNDED_IN_ERP;

            }
            set
            {
                _ITEM_FOUNDED_IN_ERP = value;
            }
        }
        public bool ITEM_FOUNDED_IN_COUNTFICHE
        {
            get
            {
                return _ITEM_FOUNDED_IN_COUNTFICHE;

            }
            set
            {
                _ITEM_FOUNDED_IN_COUNTFICHE = value;
            }
        }
        public bool ITEM_IN_OTHERWAREHOUSE
        {
            get
            {
                return _ITEM_IN_OTHERWAREHOUSE;

            }
            set
            {
                _ITEM_IN_OTHERWAREHOUSE = value;
            }
        }
        /// <summary>
        /// The six card codes are not set by the constructor. Their getters turn the initial null
        /// into "" on first read and store it.
        /// </summary>
        public string CARD_SPECODE
        {
            get
            {
                if (_CARD_SPECODE == null)
                {
                    _CARD_SPECODE = "";
                }
                return _CARD_SPECODE;

            }
            set
            {
                _CARD_SPECODE = value;
            }
        }
        public string CARD_SPECODE2
        {
            get
            {
                if (_CARD_SPECODE2 == null)
                {
                    _CARD_SPECODE2 = "";
                }
                return _CARD_SPECODE2;

            }
            set
            {
                _CARD_SPECODE2 = value;
            }
        }
        public string CARD_SPECODE3
        {
            get
            {
                if (_CARD_SPECODE3 == null)
                {
                    _CARD_SPECODE3 = "";
                }
                return _CARD_SPECODE3;

            }
            set
            {
                _CARD_SPECODE3 = value;
            }
        }
        public string CARD_SPECODE4
        {
            get
            {
                if (_CARD_SPECODE4 == null)
                {
                    _CARD_SPECODE4 = "";
                }
                return _CARD_SPECODE4;

            }
            set
            {
                _CARD_SPECODE4 = value;
            }
        }
        public string CARD_SPECODE5
        {
            get
            {
                if (_CARD_SPECODE5 == null)
                {
                    _CARD_SPECODE5 = "";
                }
                return _CARD_SPECODE5;

            }
            set
            {
                _CARD_SPECODE5 = value;
            }
        }
        /// <summary>
        /// Guarded like the card codes above. The field holds "" after the first read, even if
        /// nothing was ever assigned.
        /// </summary>
        public string CARD_GROUPCODE
        {
            get
            {
                if (_CARD_GROUPCODE == null)
                {
                    _CARD_GROUPCODE = "";
                }
                return _CARD_GROUPCODE;

            }
            set
            {
                _CARD_GROUPCODE = value;
            }
        }
        #endregion



    }
}
