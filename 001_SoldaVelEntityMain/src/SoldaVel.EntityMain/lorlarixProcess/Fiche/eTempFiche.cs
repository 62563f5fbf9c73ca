/*
 * Holds the header of a temporary fiche as one flat object of get/set properties over private
 * backing fields: identifiers, date and time text, firm, branch and warehouse numbers, customer
 * and address text, document numbering, amounts, currency values and order flags. The constructor
 * gives nearly every field a default through its property setter and stamps the local date and
 * time at that moment. Getters return the stored value, except that many free-text getters turn a
 * null into an empty string and keep it, and DELIVERYDATE turns null into today's date on each
 * read. No property checks, rounds or derives another.
 */
using System;

namespace SoldaVel.EntityMain.lorlarixProcess.Fiche
{
    public class eTempFiche
    {
        /// <summary>
        /// Özellik Tanımlamaları
        /// </summary>
        #region Properties

        private String _GUID;
        private Int32 _STATUS;
        private Int32 _SOURCE;
        private Int32 _DOCUMENTTYPE;
        /// <summary>
        /// Dates are kept as text, not DateTime; the constructor writes a four-digit year,
        /// two-digit month and two-digit day joined by hyphens, and any other text a caller assigns
        /// is stored unchanged.
        /// </summary>
        private String _DATE;
        private String _DELIVERYDATE;
        /// <summary>
        /// Hours and minutes as text, each zero-padded to two digits by the constructor; nothing
        /// parses or validates a value assigned later.
        /// </summary>
        private String _TIME;
        private Int32 _BRANCH_NR;
        private Int32 _FIRM_NR;
        private Int32 _WAREHOUSE_NO;
        private String _WAREHOUSE_NAME;
        private String _SALESMAN_CODE;
        private String _SALESMAN_NAME;
        private String _CUSTOMERCODE;
        private String _CUSTOMERNAME;
        private Int32 _ADDRESSNO;
        private String _ADDRESS1;
        private String _ADDRESS2;
        private String _COUNTRY;
        private String _CITY;
        private String _TOWN;
        private String _TAXOFFICE;
        private String _TAXNUMBER;
        private Int32 _PAYMENT_NO;
        private String _DOCUMENT_SERIAL;
        private Int32 _DOCUMENT_NUMBER;
        private String _SPECODE1;
        private String _SPECODE2;
        private String _GEN_EXPL1;
        private String _GEN_EXPL2;
        private String _GEN_EXPL3;
        private String _GEN_EXPL4;
        private String _GEN_EXPL5;
        /// <summary>
        /// The six Double amounts are binary floating point and nothing here rounds them, so a
        /// value a caller sums as 0.1 plus 0.2 is held as 0.30000000000000004.
        /// </summary>
        private Double _VAT_RATE;
        private Double _PRODUCT_TOTAL;
        private Double _LINE_DISCOUNTS;
        private Double _SUBTOTAL;
        private Double _VAT_TOTAL;
        private Double _GENERAL_TOTAL;
        /// <summary>
        /// An Int32 rather than a Boolean, so any integer can be stored; the constructor starts it
        /// at 0.
        /// </summary>
        private Int32 _IS_EINVOCE_CUSTOMER;
        private String _EMAIL;
        private String _TRANSFER_ERROR;
        private Boolean _CREATE_INVOICE_AFTERORDER;
        private Boolean _CREATE_WAYBILL_AFTERORDER;
        private String _DORLARIA_REC_REFNO;
        private Int32 _COMMON_REFNO;
        private String _CLOSING_CASHBANK_CODE;
        /// <summary>
        /// Not assigned in the constructor, so it keeps the Int32 default of 0 until set; the same
        /// holds for _CUSTOMERGROUPNO.
        /// </summary>
        private Int32 _NORMALRETURN;
        private Int32 _SHIPPED_TYPE;
        private Boolean _isORDER_CONFIRMED;
        private Boolean _ROOT_ENABLE;
        private Boolean _ROOT_ORDER_ENABLE;
        private Int32 _ROOT_ORDER_NUMBER;
        private String _ROOT_USERCODE;
        private Int32 _ORDER_STATUS;
        private Int32 _PURCHASEORSALES;
        private Int32 _CLOSINGTYPE;
        private Int32 _DOCUMENT_CURRENCY_NO;
        /// <summary>
        /// Declared with the lowercase double keyword, the same type as Double; this field and
        /// _ALT_CURRENCY_CURR are the only Double fields the constructor starts at 1 instead of 0.
        /// </summary>
        private double _DOCUMENT_CURRENCY_CURR;
        private double _DOCUMENT_CURRENCY_TOTAL;
        private string _DOCUMENT_CURRENCY_CODE;
        private int _MAIN_CURRENCY_NO;
        private int _ALT_CURRENCY_NO;
        private double _ALT_CURRENCY_CURR;
        private Int32 _CUSTOMERGROUPNO;
        private Int32 _DOCUMENT_POSITION;
        private String _RESP_CENTER;
        private Int32 _TRADENO;
        private Int32 _TRADETYPE;
        private String _PROJECT_CODE;
        private String _DISCOUNT_CODE;
        private Int32 _CASH_SERVICE;
        private Int32 _CUSTOMER_PRICE_LIST_NO;
        /// <summary>
        /// The flag and its text are separate fields; setting one does not set, clear or check the
        /// other.
        /// </summary>
        private Boolean _STATICDISCOUNT;
        private String _STATICDISCOUNTSTRING;
        private Boolean _isORDERUPDATE;
        private Boolean _isOFFERUPDATE;

        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public eTempFiche()
        {
            // Defaults go through the public setters, which store values as given, so the
            // null-guarded strings already hold an empty string before any getter runs.
            this.GUID = "";
            this.STATUS = 0;
            this.SOURCE = 0;
            this.DORLARIA_REC_REFNO = "";
            this.COMMON_REFNO = 0;
            // Both dates come from the local clock at construction and stay fixed until
            // reassigned, so an object built on one day and saved on the next still carries the
            // first day.
            this.DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            this.DELIVERYDATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            // Builds the time by hand: hour and minute are each turned into text and prefixed with
            // 0 when only one character long, so 9 hours 5 minutes gives 09:05 and 14 hours 30
            // minutes gives 14:30.
            this.TIME = (DateTime.Now.Hour.ToString().Length > 1 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString()) + ":" + (DateTime.Now.Minute.ToString().Length > 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString());
            this.DOCUMENTTYPE = 0;
            this.WAREHOUSE_NO = 0;
            this.WAREHOUSE_NAME = "";
            // SALESMAN_CODE is set here but SALESMAN_NAME is not; only its getter keeps that
            // property from returning null.
            this.SALESMAN_CODE = "";
            this.CUSTOMERCODE = "";
            this.CUSTOMERNAME = "";
            this.ADDRESSNO = 0;
            this.ADDRESS1 = "";
            this.ADDRESS2 = "";
            this.COUNTRY = "";
            this.CITY = "";
            this.TOWN = "";
            this.TAXOFFICE = "";
            this.TAXNUMBER = "";
            this.PAYMENT_NO = 0;
            this.DOCUMENT_SERIAL = "";
            this.DOCUMENT_NUMBER = 0;
            this.SPECODE1 = "";
            this.SPECODE2 = "";
            this.GEN_EXPL1 = "";
            this.GEN_EXPL2 = "";
            this.GEN_EXPL3 = "";
            this.GEN_EXPL4 = "";
            this.GEN_EXPL5 = "";
            this.VAT_RATE = 0;
            this.VAT_TOTAL = 0;
            this.PRODUCT_TOTAL = 0;
            this.SUBTOTAL = 0;
            this.LINE_DISCOUNTS = 0;
            this.GENERAL_TOTAL = 0;
            this.IS_EINVOCE_CUSTOMER = 0;
            this.EMAIL = "";
            this.FIRM_NR = 0;
            this.BRANCH_NR = 0;
            this.TRANSFER_ERROR = "";
            this.CREATE_INVOICE_AFTERORDER = false;
            this.CREATE_WAYBILL_AFTERORDER = false;
            this.CLOSING_CASHBANK_CODE = "";
            this.SHIPPED_TYPE = 0;
            this.isORDER_CONFIRMED = false;
            this.ROOT_ENABLE = false;
            this.ROOT_ORDER_ENABLE = false;
            this.ROOT_ORDER_NUMBER = 0;
            this.ROOT_USERCODE = "";
            this.PURCHASEORSALES = 0;
            this.CLOSINGTYPE = 0;
            this.DOCUMENT_CURRENCY_NO = 0;
            this.DOCUMENT_CURRENCY_CURR = 1;
            this.DOCUMENT_CURRENCY_TOTAL = 0;
            this.DOCUMENT_CURRENCY_CODE = "";
            this.MAIN_CURRENCY_NO = 0;
            this.ALT_CURRENCY_NO = 0;
            this.ALT_CURRENCY_CURR = 1;
            this.DOCUMENT_POSITION = 0;
            this.RESP_CENTER = "";
            // TRADENO at 6 and ORDER_STATUS at 1 are the only Int32 defaults here that are not 0,
            // so a fresh object already carries non-zero values in both.
            this.TRADENO = 6;
            this.TRADETYPE = 0;
            this.PROJECT_CODE = "";
            this.DISCOUNT_CODE = "";
            this.CASH_SERVICE = 0;
            this.CUSTOMER_PRICE_LIST_NO = 0;
            this.ORDER_STATUS = 1;               
            this.STATICDISCOUNT = false;
            this.STATICDISCOUNTSTRING = "";
            this.isORDERUPDATE = false;
            this.isOFFERUPDATE = false;
        }

        #region Dorlaria FICHE
        /// <summary>
        /// GUID has no null guard, like SALESMAN_CODE, DORLARIA_REC_REFNO, CLOSING_CASHBANK_CODE,
        /// ROOT_USERCODE, DOCUMENT_CURRENCY_CODE, RESP_CENTER, PROJECT_CODE, DISCOUNT_CODE,
        /// STATICDISCOUNTSTRING, DATE and TIME: the constructor starts it as an empty string, but a
        /// null assigned later is returned as null.
        /// </summary>
        public String GUID
        {
            get
            {
                return _GUID;
            }

            set
            {
                _GUID = value;
            }
        }

        /// <summary>
        /// Plain Int32 pass-through with no range check; STATUS, SOURCE and DOCUMENTTYPE all start
        /// at 0.
        /// </summary>
        public Int32 STATUS
        {
            get
            {
                return _STATUS;
            }

            set
            {
                _STATUS = value;
            }
        }

        public Int32 SOURCE
        {
            get
            {
                return _SOURCE;
            }

            set
            {
                _SOURCE = value;
            }
        }

        public Int32 DOCUMENTTYPE
        {
            get
            {
                return _DOCUMENTTYPE;
            }

            set
            {
                _DOCUMENTTYPE = value;
            }
        }

        public String DATE
        {
            get
            {
                return _DATE;
            }

            set
            {
                _DATE = value;
            }
        }

        public String DELIVERYDATE
        {
            get
            {
                // A null field is replaced on each read by the current date in the constructor's
                // format, but the field itself stays null, so the value is recomputed every time
                // rather than stored as the other guarded getters do; an empty string is returned
                // as it is.
                return _DELIVERYDATE == null ? DateTime.Now.Date.ToString("yyyy-MM-dd") : _DELIVERYDATE;
            }

            set
            {
                _DELIVERYDATE = value;
            }
        }

        public String TIME
        {
            get
            {
                // TIME and DATE are separate strings; nothing here combines them or keeps them
                // consistent when only one is reassigned.
                return _TIME;
            }

            set
            {
                _TIME = value;
            }
        }

        /// <summary>
        /// Branch, firm and warehouse numbers accept any Int32 and all start at 0.
        /// </summary>
        public Int32 BRANCH_NR
        {
            get
            {
                return _BRANCH_NR;
            }

            set
            {
                _BRANCH_NR = value;
            }
        }

        public Int32 FIRM_NR
        {
            get
            {
                return _FIRM_NR;
            }

            set
            {
                _FIRM_NR = value;
            }
        }

        public Int32 WAREHOUSE_NO
        {
            get
            {
                return _WAREHOUSE_NO;
            }

            set
            {
                _WAREHOUSE_NO = value;
            }
        }

        public String WAREHOUSE_NAME
        {
            get
            {
                // Lazy guard: reading after a null assignment writes an empty string back into the
                // field, so this getter changes state and later reads return that same empty
                // string.
                if (_WAREHOUSE_NAME == null)
                    _WAREHOUSE_NAME = "";
                return _WAREHOUSE_NAME;
            }

            set
            {
                _WAREHOUSE_NAME = value;
            }
        }
        

        public String SALESMAN_CODE
        {
            get
            {
                // No null guard here, unlike SALESMAN_NAME just below.
                return _SALESMAN_CODE;
            }

            set
            {
                _SALESMAN_CODE = value;
            }
        }

        public String SALESMAN_NAME
        {
            get
            {
                // The constructor never sets _SALESMAN_NAME, so this check is what turns its
                // initial null into an empty string on the first read.
                if (_SALESMAN_NAME == null)
                    _SALESMAN_NAME = "";
                return _SALESMAN_NAME;
            }

            set
            {
                _SALESMAN_NAME = value;
            }
        }
        public String CUSTOMERCODE
        {
            get
            {
                // Same lazy guard as WAREHOUSE_NAME: after CUSTOMERCODE is set to null, the next
                // read stores and returns an empty string, so members such as Trim or Length can
                // be used on it without a null check.
                if (_CUSTOMERCODE == null)
                    _CUSTOMERCODE = "";
                return _CUSTOMERCODE;
            }

            set
            {
                _CUSTOMERCODE = value;
            }
        }

        public String CUSTOMERNAME
        {
            get
            {
                if (_CUSTOMERNAME == null)
                    _CUSTOMERNAME = "";
                return _CUSTOMERNAME;
            }

            set
            {
                _CUSTOMERNAME = value;
            }
        }

        public Int32 ADDRESSNO
        {
            get
            {
                // Address number is a plain Int32 with no lookup or range check; it is independent
                // of the ADDRESS1 and ADDRESS2 text.
                return _ADDRESSNO;
            }

            set
            {
                _ADDRESSNO = value;
            }
        }

        public String ADDRESS1
        {
            get
            {
                // ADDRESS1 through TOWN, with TAXOFFICE and TAXNUMBER, share this null-to-empty
                // getter, and none of them trims, limits the length of or validates the text.
                if (_ADDRESS1 == null)
                    _ADDRESS1 = "";
                return _ADDRESS1;
            }

            set
            {
                _ADDRESS1 = value;
            }
        }

        public String ADDRESS2
        {
            get
            {
                if (_ADDRESS2 == null)
                    _ADDRESS2 = "";
                return _ADDRESS2;
            }

            set
            {
                _ADDRESS2 = value;
            }
        }

        public String COUNTRY
        {
            get
            {
                if (_COUNTRY == null)
                    _COUNTRY = "";
                return _COUNTRY;
            }

            set
            {
                _COUNTRY = value;
            }
        }

        public String CITY
        {
            get
            {
                if (_CITY == null)
                    _CITY = "";
                return _CITY;
            }

            set
            {
                _CITY = value;
            }
        }

        public String TOWN
        {
            get
            {
                if (_TOWN == null)
                    _TOWN = "";
                return _TOWN;
            }

            set
            {
                _TOWN = value;
            }
        }

        public String TAXOFFICE
        {
            get
            {
                if (_TAXOFFICE == null)
                    _TAXOFFICE = "";
                return _TAXOFFICE;
            }

            set
            {
                _TAXOFFICE = value;
            }
        }

        public String TAXNUMBER
        {
            get
            {
                if(_TAXNUMBER == null)
                    _TAXNUMBER = "";
                return _TAXNUMBER;
            }

            set
            {
                _TAXNUMBER = value;
            }
        }

        public Int32 PAYMENT_NO
        {
            get
            {
                return _PAYMENT_NO;
            }

            set
            {
                _PAYMENT_NO = value;
            }
        }

        public String DOCUMENT_SERIAL
        {
            get
            {
                // The serial text is null-guarded while DOCUMENT_NUMBER below is a separate Int32
                // starting at 0; the class never joins or checks the pair.
                if (_DOCUMENT_SERIAL == null)
                    _DOCUMENT_SERIAL = "";
                return _DOCUMENT_SERIAL;
            }

            set
            {
                _DOCUMENT_SERIAL = value;
            }
        }

        public Int32 DOCUMENT_NUMBER
        {
            get
            {
                return _DOCUMENT_NUMBER;
            }

            set
            {
                _DOCUMENT_NUMBER = value;
            }
        }

        public String SPECODE1
        {
            get
            {
                // SPECODE1 and SPECODE2 use the same null-to-empty guard and are otherwise
                // independent.
                if (_SPECODE1 == null)
                    _SPECODE1 = "";
                return _SPECODE1;
            }

            set
            {
                _SPECODE1 = value;
            }
        }

        public String SPECODE2
        {
            get
            {
                if (_SPECODE2 == null)
                    _SPECODE2 = "";
                return _SPECODE2;
            }

            set
            {
                _SPECODE2 = value;
            }
        }

        public String GEN_EXPL1
        {
            get
            {
                // Each of the five GEN_EXPL strings has its own null guard; no length limit is
                // enforced here.
                if (_GEN_EXPL1 == null)
                    _GEN_EXPL1 = "";
                return _GEN_EXPL1;
            }

            set
            {
                _GEN_EXPL1 = value;
            }
        }

        public String GEN_EXPL2
        {
            get
            {
                if (_GEN_EXPL2 == null)
                    _GEN_EXPL2 = "";
                return _GEN_EXPL2;
            }

            set
            {
                _GEN_EXPL2 = value;
            }
        }

        public String GEN_EXPL3
        {
            get
            {
                if (_GEN_EXPL3 == null)
                    _GEN_EXPL3 = "";
                return _GEN_EXPL3;
            }

            set
            {
                _GEN_EXPL3 = value;
            }
        }

        public String GEN_EXPL4
        {
            get
            {
                if (_GEN_EXPL4 == null)
                    _GEN_EXPL4 = "";
                return _GEN_EXPL4;
            }

            set
            {
                _GEN_EXPL4 = value;
            }
        }

        public String GEN_EXPL5
        {
            get
            {
                if (_GEN_EXPL5 == null)
                    _GEN_EXPL5 = "";
                return _GEN_EXPL5;
            }

            set
            {
                _GEN_EXPL5 = value;
            }
        }

        public Double VAT_RATE
        {
            get
            {
                // A single header-level rate held as a Double; this class never applies it to any
                // amount.
                return _VAT_RATE;
            }

            set
            {
                _VAT_RATE = value;
            }
        }

        public Double PRODUCT_TOTAL
        {
            get
            {
                return _PRODUCT_TOTAL;
            }

            set
            {
                _PRODUCT_TOTAL = value;
            }
        }

        public Double LINE_DISCOUNTS
        {
            get
            {
                return _LINE_DISCOUNTS;
            }

            set
            {
                _LINE_DISCOUNTS = value;
            }
        }

        public Double SUBTOTAL
        {
            // SUBTOTAL is stored as given; it is not computed from PRODUCT_TOTAL and
            // LINE_DISCOUNTS, and VAT_TOTAL and GENERAL_TOTAL are likewise not derived, so a
            // caller that changes one amount must update the rest itself.
            get
            {
                return _SUBTOTAL;
            }

            set
            {
                _SUBTOTAL = value;
            }
        }

        public Double VAT_TOTAL
        {
            get
            {
                return _VAT_TOTAL;
            }

            set
            {
                _VAT_TOTAL = value;
            }
        }

        public Double GENERAL_TOTAL
        {
            get
            {
                return _GENERAL_TOTAL;
            }

            set
            {
                _GENERAL_TOTAL = value;
            }
        }

        public Int32 IS_EINVOCE_CUSTOMER
        {
            get
            {
                return _IS_EINVOCE_CUSTOMER;
            }

            set
            {
                _IS_EINVOCE_CUSTOMER = value;
            }
        }

        public String EMAIL
        {
            get
            {
                // Null-guarded like the address text; no e-mail format is checked.
                if (_EMAIL == null)
                    _EMAIL = "";
                return _EMAIL;
            }

            set
            {
                _EMAIL = value;
            }
        }

        public String TRANSFER_ERROR
        {
            get
            {
                // Null-guarded, so an error text that was never set or was cleared with null reads
                // as an empty string rather than null.
                if(_TRANSFER_ERROR==null)
                    _TRANSFER_ERROR = "";
                return _TRANSFER_ERROR;
            }

            set
            {
                _TRANSFER_ERROR = value;
            }
        }

        public Boolean CREATE_INVOICE_AFTERORDER
        {
            get
            {
                // Plain flag; storing true triggers nothing in this class and is only read back by
                // whatever consumes the object; both AFTERORDER flags start false.
                return _CREATE_INVOICE_AFTERORDER;
            }

            set
            {
                _CREATE_INVOICE_AFTERORDER = value;
            }
        }

        public Boolean CREATE_WAYBILL_AFTERORDER
        {
            get
            {
                return _CREATE_WAYBILL_AFTERORDER;
            }

            set
            {
                _CREATE_WAYBILL_AFTERORDER = value;
            }
        }

        public String DORLARIA_REC_REFNO
        {
            get
            {
                // Text reference with no null guard, kept apart from the Int32 COMMON_REFNO below;
                // nothing links the two.
                return _DORLARIA_REC_REFNO;
            }

            set
            {
                _DORLARIA_REC_REFNO = value;
            }
        }

        public Int32 COMMON_REFNO
        {
            get
            {
                return _COMMON_REFNO;
            }

            set
            {
                _COMMON_REFNO = value;
            }
        }

        public String CLOSING_CASHBANK_CODE
        {
            get
            {
                return _CLOSING_CASHBANK_CODE;
            }

            set
            {
                _CLOSING_CASHBANK_CODE = value;
            }
        }

        public Int32 NORMALRETURN
        {
            get
            {
                // Its backing field is not set by the constructor, so this reads 0 until assigned.
                return _NORMALRETURN;
            }

            set
            {
                _NORMALRETURN = value;
            }
        }

        public Int32 SHIPPED_TYPE
        {
            get
            {
                return _SHIPPED_TYPE;
            }

            set
            {
                _SHIPPED_TYPE = value;
            }
        }

        public Boolean isORDER_CONFIRMED
        {
            get
            {
                return _isORDER_CONFIRMED;
            }

            set
            {
                _isORDER_CONFIRMED = value;
            }
        }

        public Boolean ROOT_ENABLE
        {
            get
            {
                // ROOT_ENABLE, ROOT_ORDER_ENABLE, ROOT_ORDER_NUMBER and ROOT_USERCODE are stored
                // independently; setting a flag neither requires nor fills the number or user
                // code.
                return _ROOT_ENABLE;
            }

            set
            {
                _ROOT_ENABLE = value;
            }
        }

        public Boolean ROOT_ORDER_ENABLE
        {
            get
            {
                return _ROOT_ORDER_ENABLE;
            }

            set
            {
                _ROOT_ORDER_ENABLE = value;
            }
        }

        public Int32 ROOT_ORDER_NUMBER
        {
            get
            {
                return _ROOT_ORDER_NUMBER;
            }

            set
            {
                _ROOT_ORDER_NUMBER = value;
            }
        }

        public String ROOT_USERCODE
        {
            get
            {
                return _ROOT_USERCODE;
            }

            set
            {
                _ROOT_USERCODE = value;
            }
        }

        public Int32 ORDER_STATUS
        {
            get
            {
                // No check ties this value to isORDER_CONFIRMED or the update flags; each is set
                // separately.
                return _ORDER_STATUS;
            }

            set
            {
                _ORDER_STATUS = value;
            }
        }

        /// <summary>
        /// Any Int32 is accepted; the constructor starts it at 0, as it does CLOSINGTYPE.
        /// </summary>
        public Int32 PURCHASEORSALES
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

        public Int32 CLOSINGTYPE
        {
            get
            {
                return _CLOSINGTYPE;
            }

            set
            {
                _CLOSINGTYPE = value;
            }
        }

        public Int32 DOCUMENT_CURRENCY_NO
        {
            get
            {
                // Currency number, CURR value, total and code are four separate fields;
                // DOCUMENT_CURRENCY_TOTAL is not recomputed from GENERAL_TOTAL or the CURR value.
                return _DOCUMENT_CURRENCY_NO;
            }

            set
            {
                _DOCUMENT_CURRENCY_NO = value;
            }
        }

        public double DOCUMENT_CURRENCY_CURR
        {
            get
            {
                return _DOCUMENT_CURRENCY_CURR;
            }

            set
            {
                _DOCUMENT_CURRENCY_CURR = value;
            }
        }

        public double DOCUMENT_CURRENCY_TOTAL
        {
            get
            {
                return _DOCUMENT_CURRENCY_TOTAL;
            }

            set
            {
                _DOCUMENT_CURRENCY_TOTAL = value;
            }
        }

        public String DOCUMENT_CURRENCY_CODE
        {
            get
            {
                // No null guard, unlike the address strings.
                return _DOCUMENT_CURRENCY_CODE;
            }

            set
            {
                _DOCUMENT_CURRENCY_CODE = value;
            }
        }

        public int MAIN_CURRENCY_NO
        {
            get
            {
                // Declared with int, which is the same type as the Int32 used elsewhere.
                return _MAIN_CURRENCY_NO;
            }

            set
            {
                _MAIN_CURRENCY_NO = value;
            }
        }

        public Int32 ALT_CURRENCY_NO
        {
            get
            {
                return _ALT_CURRENCY_NO;
            }

            set
            {
                _ALT_CURRENCY_NO = value;
            }
        }

        /// <summary>
        /// Paired with ALT_CURRENCY_NO only by name; either can be set without the other.
        /// </summary>
        public double ALT_CURRENCY_CURR
        {
            get
            {
                return _ALT_CURRENCY_CURR;
            }

            set
            {
                _ALT_CURRENCY_CURR = value;
            }
        }

        public Int32 CUSTOMERGROUPNO
        {
            get
            {
                return _CUSTOMERGROUPNO;
            }

            set
            {
                _CUSTOMERGROUPNO = value;
            }
        }

        public Int32 DOCUMENT_POSITION
        {
            get
            {
                return _DOCUMENT_POSITION;
            }

            set
            {
                _DOCUMENT_POSITION = value;
            }
        }

        public String RESP_CENTER
        {
            get
            {
                return _RESP_CENTER;
            }

            set
            {
                _RESP_CENTER = value;
            }
        }

        public Int32 TRADENO
        {
            get
            {
                return _TRADENO;
            }

            set
            {
                _TRADENO = value;
            }
        }

        public Int32 TRADETYPE
        {
            get
            {
                return _TRADETYPE;
            }

            set
            {
                _TRADETYPE = value;
            }
        }

        public String PROJECT_CODE
        {
            get
            {
                return _PROJECT_CODE;
            }

            set
            {
                _PROJECT_CODE = value;
            }
        }

        /// <summary>
        /// Text with no null guard, not tied to STATICDISCOUNT or STATICDISCOUNTSTRING.
        /// </summary>
        public String DISCOUNT_CODE
        {
            get
            {
                return _DISCOUNT_CODE;
            }

            set
            {
                _DISCOUNT_CODE = value;
            }
        }

        /// <summary>
        /// CASH_SERVICE and CUSTOMER_PRICE_LIST_NO are plain Int32 pass-throughs starting at 0; no
        /// list or service is looked up here.
        /// </summary>
        public Int32 CASH_SERVICE
        {
            get
            {
                return _CASH_SERVICE;
            }

            set
            {
                _CASH_SERVICE = value;
            }
        }

        public Int32 CUSTOMER_PRICE_LIST_NO
        {
            get
            {
                return _CUSTOMER_PRICE_LIST_NO;
            }

            set
            {
                _CUSTOMER_PRICE_LIST_NO = value;
            }
        }

        public Boolean STATICDISCOUNT
        {
            get
            {
                return _STATICDISCOUNT;
            }

            set
            {
                _STATICDISCOUNT = value;
            }
        }

        public String STATICDISCOUNTSTRING
        {
            get
            {
                return _STATICDISCOUNTSTRING;
            }

            set
            {
                _STATICDISCOUNTSTRING = value;
            }
        }

        public Boolean isORDERUPDATE
        {
            get
            {
                // isORDERUPDATE and isOFFERUPDATE are independent flags; nothing here stops both
                // from being true at once.
                return _isORDERUPDATE;
            }

            set
            {
                _isORDERUPDATE = value;
            }
        }

        public Boolean isOFFERUPDATE
        {
            get
            {
                return _isOFFERUPDATE;
            }

            set
            {
                _isOFFERUPDATE = value;
            }
        }
        #endregion
    }
}
