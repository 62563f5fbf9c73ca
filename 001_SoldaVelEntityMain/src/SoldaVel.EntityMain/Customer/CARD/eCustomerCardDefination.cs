/*
 * Holds the definition of one customer as a flat record: an id, a run of code and text strings,
 * two balances, three currency slots and several further ints and strings. Each slot is made of a
 * balance, a code and a number. Values pass straight through the properties, and nothing here
 * converts between balances or checks that a slot's code and number agree. The constructor starts
 * every string empty and every number at 0.
 */
namespace SoldaVel.EntityMain.Customer.CARD
{
    public class eCustomerCardDefination
    {
        /// <summary>
        /// These are backing fields. The constructor fills them through the properties below, so
        /// any logic later added to a setter also runs at construction.
        /// </summary>
        private int _ID;
        private string _CODE;
        private string _DEFINITION_;
        private string _DEFINITION2_;
        private string _DELEGATECODE;
        private string _GROUPCODE;
        private string _SECTORCODE;
        private string _AREACODE;
        private string _TAXNR;
        private string _TAXOFFICE;
        private double _MAINBALANCE;
        private double _ALTERNATIVEBALANCE;
        private double _CURRENCY1BALANCE;
        private string _CURRENCY1CODE;
        private int _CURRENCY1NO;
        private double _CURRENCY2BALANCE;
        private string _CURRENCY2CODE;
        private int _CURRENCY2NO;
        private double _CURRENCY3BALANCE;
        private string _CURRENCY3CODE;
        private int _CURRENCY3NO;
        private int _ROOT_ORDERNUMBER;
        private string _ROOT_USERCODE;
        private int _PAYMENTNO;
        private string _EMAIL;
        private int _CUSTOMERTYPE;
        private string _DISCOUNTCODE;
        private int _PRICELISTNO;
        private int _CAREFATFLAG;

        /// <summary>
        /// Every string is set to empty here, so the getters' null checks only matter once a caller
        /// assigns null.
        /// </summary>
        public eCustomerCardDefination()
        {
            ID = 0;
            CODE = "";
            DEFINITION_ = "";
            DEFINITION2_ = "";
            DELEGATECODE = "";
            GROUPCODE = "";
            SECTORCODE = "";
            AREACODE = "";
            TAXNR = "";
            TAXOFFICE = "";
            MAINBALANCE = 0;
            ALTERNATIVEBALANCE = 0;
            CURRENCY1BALANCE = 0;
            CURRENCY1CODE = "";
            CURRENCY1NO = 0;
            CURRENCY2BALANCE = 0;
            CURRENCY2CODE = "";
            CURRENCY2NO = 0;
            CURRENCY3BALANCE = 0;
            CURRENCY3CODE = "";
            CURRENCY3NO = 0;
            ROOT_ORDERNUMBER = 0;
            ROOT_USERCODE = "";
            PAYMENTNO = 0;
            EMAIL = "";
            CUSTOMERTYPE = 0;
            DISCOUNTCODE = "";
            PRICELISTNO = 0;
            CAREFATFLAG = 0;
        }
        /// <summary>
        /// ID starts at 0 and is never generated here, so whatever builds the record must supply
        /// it.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = (int)value; }
        }

        public string CODE
        {
            // Returns an empty string when the field is null, without changing the field.
            // DEFINITION_, DEFINITION2_, DELEGATECODE, GROUPCODE, SECTORCODE, AREACODE, TAXNR,
            // TAXOFFICE, ROOT_USERCODE, EMAIL and DISCOUNTCODE follow the same rule.
            get { if (_CODE != null)
                    return _CODE;
                else
                    return ""; }
            set { _CODE = value; }
        }

        public string DEFINITION_
        {
            get { if (_DEFINITION_ != null)
                    return _DEFINITION_;
                else
                    return ""; }
            set { _DEFINITION_ = (string)value; }
        }

        public string DEFINITION2_
        {
            get { if (_DEFINITION2_ != null)
                    return _DEFINITION2_;
                else
                    return ""; }
            set { _DEFINITION2_ = value; }
        }

        public string DELEGATECODE
        {
            get { if (_DELEGATECODE != null)
                    return _DELEGATECODE;
                else
                    return ""; }
            set { _DELEGATECODE = (string)value; }
        }

        public string GROUPCODE
        {
            get { if (_GROUPCODE != null)
                    return _GROUPCODE;
                else
                    return ""; }
            set { _GROUPCODE = value; }
        }

        public string SECTORCODE
        {
            get { if (_SECTORCODE != null)
                    return _SECTORCODE;
                else
                    return ""; }
            set { _SECTORCODE = (string)value; }
        }

        public string AREACODE
        {
            get { if (_AREACODE != null)
                    return _AREACODE;
                else
                    return ""; }
            set { _AREACODE = value; }
        }

        public string TAXNR
        {
            get { if (_TAXNR != null)
                    return _TAXNR;
                else
                    return ""; }
            set { _TAXNR = (string)value; }
        }

        public string TAXOFFICE
        {
            get { if (_TAXOFFICE != null)
                    return _TAXOFFICE;
                else
                    return ""; }
            set { _TAXOFFICE = value; }
        }

        /// <summary>
        /// MAINBALANCE and ALTERNATIVEBALANCE are independent stored doubles, and setting one never
        /// updates the other.
        /// </summary>
        public double MAINBALANCE
        {
            get { return _MAINBALANCE; }
            set { _MAINBALANCE = (double)value; }
        }

        public double ALTERNATIVEBALANCE
        {
            get { return _ALTERNATIVEBALANCE; }
            set { _ALTERNATIVEBALANCE = (double)value; }
        }

        /// <summary>
        /// This is the first of three currency slots. Each slot's balance, code and number are
        /// separate properties, so code that fills a slot must set all three. An unused slot keeps
        /// balance 0, an empty code and number 0 from the constructor.
        /// </summary>
        public double CURRENCY1BALANCE
        {
            get { return _CURRENCY1BALANCE; }
            set { _CURRENCY1BALANCE = (double)value; }
        }

        /// <summary>
        /// The currency code getters have no null check, unlike CODE and the other checked text
        /// fields, so a null assigned here reads back as null.
        /// </summary>
        public string CURRENCY1CODE
        {
            get { return _CURRENCY1CODE; }
            set { _CURRENCY1CODE = (string)value; }
        }

        public int CURRENCY1NO
        {
            get { return _CURRENCY1NO; }
            set { _CURRENCY1NO = (int)value; }
        }

        public double CURRENCY2BALANCE
        {
            get { return _CURRENCY2BALANCE; }
            set { _CURRENCY2BALANCE = (double)value; }
        }

        public string CURRENCY2CODE
        {
            get { return _CURRENCY2CODE; }
            set { _CURRENCY2CODE = (string)value; }
        }

        public int CURRENCY2NO
        {
            get { return _CURRENCY2NO; }
            set { _CURRENCY2NO = (int)value; }
        }

        /// <summary>
        /// This is the third and last slot. The class holds exactly three, so balances in a fourth
        /// currency have no place here without new fields.
        /// </summary>
        public double CURRENCY3BALANCE
        {
            get { return _CURRENCY3BALANCE; }
            set { _CURRENCY3BALANCE = (double)value; }
        }

        public string CURRENCY3CODE
        {
            get { return _CURRENCY3CODE; }
            set { _CURRENCY3CODE = (string)value; }
        }

        public int CURRENCY3NO
        {
            get { return _CURRENCY3NO; }
            set { _CURRENCY3NO = (int)value; }
        }

        /// <summary>
        /// ROOT_ORDERNUMBER is a plain int starting at 0. Its companion ROOT_USERCODE starts empty
        /// and is null-safe on read.
        /// </summary>
        public int ROOT_ORDERNUMBER
        {
            get { return _ROOT_ORDERNUMBER; }
            set { _ROOT_ORDERNUMBER = (int)value; }
        }

        public string ROOT_USERCODE
        {
            get { if (_ROOT_USERCODE != null)
                    return _ROOT_USERCODE;
                else
                    return ""; }
            set { _ROOT_USERCODE = (string)value; }
        }

        public int PAYMENTNO
        {
            get { return _PAYMENTNO; }
            set { _PAYMENTNO = (int)value; }
        }

        /// <summary>
        /// EMAIL is kept exactly as given, and the setter does no format check. Only the getter's
        /// null test changes what callers see.
        /// </summary>
        public string EMAIL
        {
            get { if (_EMAIL != null)
                    return _EMAIL;
                else
                    return ""; }
            set { _EMAIL = value; }
        }


        /// <summary>
        /// CUSTOMERTYPE, PRICELISTNO and CAREFATFLAG are plain ints starting at 0. No range is
        /// enforced, so any int can be stored, including negatives.
        /// </summary>
        public int CUSTOMERTYPE 
        {
            get { return _CUSTOMERTYPE; }
            set { _CUSTOMERTYPE = value; }
        }
        public string DISCOUNTCODE 
        {
            get { if (_DISCOUNTCODE != null)
                    return _DISCOUNTCODE;
                else
                    return ""; }
            set { _DISCOUNTCODE = value; }
        }
        public int PRICELISTNO 
        {
            get { return _PRICELISTNO; }
            set { _PRICELISTNO = value; }
        }
        public int CAREFATFLAG 
        {
            get { return _CAREFATFLAG; }
            set { _CAREFATFLAG = value; }
        }
    }
}
