/*
 * Carries the header of one collection document as a mutable object whose constructor sets the
 * defaults: empty text, zero counters, today's date as a "yyyy-MM-dd" string, a currency code of
 * "TL" with rates of 1, and a collection type of 1. String getters fall into three groups: some
 * pass values through unchanged, some return an empty string for null without storing it, and some
 * write an empty string into the field on the first null read. DATE is the exception: while null,
 * it falls back to the current date text each time it is read.
 */
using System;

namespace SoldaVel.EntityMain.lorlarixProcess.Collection
{
    public class eCollectionFiche
    {
        /// <summary>
        /// Dates are kept as text, not DateTime, so their format is whatever the caller assigns;
        /// only the defaults guarantee "yyyy-MM-dd".
        /// </summary>
        private string _GUID;
        private int _STATUS;
        private string _CUSTOMER_CODE;
        private string _CUSTOMER_NAME;
        private string _DATE;
        private string _DOCUMENT_SERIAL;
        private int _DOCUMENT_NUMBER;
        private int _DOCUMENT_CURRENCY_NO;
        private double _DOCUMENT_CURRENCY_CURR;
        private string _DOCUMENT_CURRENCY_CODE;
        private int _DOCUMENT_ALT_CURRENCY_NO;
        private double _DOCUMENT_ALT_CURRENCY_CURR;
        private string _EMAIL;
        private int _BRANCH_NR;
        private int _FIRM_NR;
        private string _SALESMAN_CODE;
        private string _MIKROREC_REFNO;
        private string _TRANSFER_ERROR;
        private string _COLLECTION_HEADER;
        private bool _RootEnable;
        private bool _RootOrderEnable;
        private int _RootOrderNumber;
        private string _RootUserCode;
        private string _GEN_EXPL1;
        private string _GEN_EXPL2;
        private string _GEN_EXPL3;
        private string _GEN_EXPL4;
        private string _GEN_EXPL5;
        private string _PROJECT_CODE;
        private string _RESP_CENTER;
        private int _COLLECTIONTYPE;
        private double _GENERAL_TOTAL;


        public eCollectionFiche()
        {
            GUID = "";
            STATUS = 0;
            CUSTOMER_CODE = "";
            CUSTOMER_NAME = "";
            // The custom format "yyyy-MM-dd" yields a four-digit year, a two-digit month and a
            // two-digit day joined by literal dashes, whatever separator the local date format
            // uses.
            DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            DOCUMENT_SERIAL = "";
            DOCUMENT_NUMBER = 0;
            DOCUMENT_CURRENCY_NO = 0;
            // Both currency rates start at 1 rather than 0. Multiplying or dividing an amount by a
            // default rate therefore leaves it unchanged, and dividing by one cannot divide by
            // zero.
            DOCUMENT_CURRENCY_CURR = 1;
            DOCUMENT_CURRENCY_CODE = "TL";
            // The currency number defaults to 0, while the alternate currency number defaults to
            // 1.
            DOCUMENT_ALT_CURRENCY_NO = 1;
            DOCUMENT_ALT_CURRENCY_CURR = 1;
            EMAIL = "";
            BRANCH_NR = 0;
            FIRM_NR = 0;
            SALESMAN_CODE = "";
            // MIKROREC_REFNO is a string that starts as "0". Its getter has no null fallback, so
            // assigning null reads back as null.
            MIKROREC_REFNO = "0";
            TRANSFER_ERROR = "";
            COLLECTION_HEADER = "";
            // The three Root flag and number members default to off and zero. RootUserCode starts
            // empty but, like GUID, returns null if null is assigned.
            RootEnable = false;
            RootOrderEnable = false;
            RootOrderNumber = 0;
            RootUserCode = "";
            GEN_EXPL1 = "";
            GEN_EXPL2 = "";
            GEN_EXPL3 = "";
            GEN_EXPL4 = "";
            GEN_EXPL5 = "";
            PROJECT_CODE = "";
            RESP_CENTER = "";
            // COLLECTIONTYPE defaults to 1, the same default that the CollectionType member of
            // eCollectionSP uses.
            COLLECTIONTYPE = 1;
            GENERAL_TOTAL = 0;
        }

        public string GUID { get { return _GUID; } set { _GUID = value; } }
        public int STATUS { get { return _STATUS; } set { _STATUS = value; } }
        /// <summary>
        /// Getters of this form substitute an empty string for a null field on each read but leave
        /// the field itself null.
        /// </summary>
        public string CUSTOMER_CODE { get { if (_CUSTOMER_CODE != null) { return _CUSTOMER_CODE; } else { return ""; } } set { _CUSTOMER_CODE = value; } }
        public string CUSTOMER_NAME { get { if (_CUSTOMER_NAME != null) { return _CUSTOMER_NAME; } else { return ""; } } set { _CUSTOMER_NAME = value; } }
        /// <summary>
        /// While the field is null, each read formats the current local date anew, so two reads on
        /// either side of midnight return different days.
        /// </summary>
        public string DATE { get { if (_DATE != null) { return _DATE; } else { return DateTime.Now.Date.ToString("yyyy-MM-dd"); } } set { _DATE = value; } }
        public string DOCUMENT_SERIAL { get { if (_DOCUMENT_SERIAL != null) { return _DOCUMENT_SERIAL; } else { return ""; } } set { _DOCUMENT_SERIAL = value; } }
        public int DOCUMENT_NUMBER { get { return _DOCUMENT_NUMBER; } set { _DOCUMENT_NUMBER = value; } }
        public int DOCUMENT_CURRENCY_NO { get { return _DOCUMENT_CURRENCY_NO; } set { _DOCUMENT_CURRENCY_NO = value; } }
        public double DOCUMENT_CURRENCY_CURR { get { return _DOCUMENT_CURRENCY_CURR; } set { _DOCUMENT_CURRENCY_CURR = value; } }
        public string DOCUMENT_CURRENCY_CODE { get { if (_DOCUMENT_CURRENCY_CODE != null) { return _DOCUMENT_CURRENCY_CODE; } else { return ""; } } set { _DOCUMENT_CURRENCY_CODE = value; } }
        public int DOCUMENT_ALT_CURRENCY_NO { get { return _DOCUMENT_ALT_CURRENCY_NO; } set { _DOCUMENT_ALT_CURRENCY_NO = value; } }
        public double DOCUMENT_ALT_CURRENCY_CURR { get { return _DOCUMENT_ALT_CURRENCY_CURR; } set { _DOCUMENT_ALT_CURRENCY_CURR = value; } }
        public string EMAIL { get { if (_EMAIL != null) { return _EMAIL; } else { return ""; } } set { _EMAIL = value; } }
        public int BRANCH_NR { get { return _BRANCH_NR; } set { _BRANCH_NR = value; } }
        public int FIRM_NR { get { return _FIRM_NR; } set { _FIRM_NR = value; } }
        public string SALESMAN_CODE { get { if (_SALESMAN_CODE != null) { return _SALESMAN_CODE; } else { return ""; } } set { _SALESMAN_CODE = value; } }
        public string MIKROREC_REFNO { get { return _MIKROREC_REFNO; } set { _MIKROREC_REFNO = value; } }
        public string TRANSFER_ERROR { get { if (_TRANSFER_ERROR != null) { return _TRANSFER_ERROR; } else { return ""; } } set { _TRANSFER_ERROR = value; } }
        public string COLLECTION_HEADER { get { if (_COLLECTION_HEADER != null) { return _COLLECTION_HEADER; } else { return ""; } } set { _COLLECTION_HEADER = value; } }

        public bool RootEnable { get { return _RootEnable; } set { _RootEnable = value; } }
        public bool RootOrderEnable { get { return _RootOrderEnable; } set { _RootOrderEnable = value; } }
        public int RootOrderNumber { get { return _RootOrderNumber; } set { _RootOrderNumber = value; } }
        public string RootUserCode { get { return _RootUserCode; } set { _RootUserCode = value; } }
        /// <summary>
        /// These getters replace a null field with an empty string before returning it, so after
        /// the first read the field itself is no longer null.
        /// </summary>
        public string GEN_EXPL1 { get { if (_GEN_EXPL1 == null) { _GEN_EXPL1 = ""; } return _GEN_EXPL1; } set { _GEN_EXPL1 = value; } }
        public string GEN_EXPL2 { get { if (_GEN_EXPL2 == null) { _GEN_EXPL2 = ""; } return _GEN_EXPL2; } set { _GEN_EXPL2 = value; } }
        public string GEN_EXPL3 { get { if (_GEN_EXPL3 == null) { _GEN_EXPL3 = ""; } return _GEN_EXPL3; } set { _GEN_EXPL3 = value; } }
        public string GEN_EXPL4 { get { if (_GEN_EXPL4 == null) { _GEN_EXPL4 = ""; } return _GEN_EXPL4; } set { _GEN_EXPL4 = value; } }
        public string GEN_EXPL5 { get { if (_GEN_EXPL5 == null) { _GEN_EXPL5 = ""; } return _GEN_EXPL5; } set { _GEN_EXPL5 = value; } }
        public string PROJECT_CODE { get { if (_PROJECT_CODE == null) { _PROJECT_CODE = ""; } return _PROJECT_CODE; } set { _PROJECT_CODE = value; } }
        public string RESP_CENTER { get { if (_RESP_CENTER == null) { _RESP_CENTER = ""; } return _RESP_CENTER; } set { _RESP_CENTER = value; } }

        public int COLLECTIONTYPE { get { return _COLLECTIONTYPE; } set { _COLLECTIONTYPE = value; } }
        /// <summary>
        /// GENERAL_TOTAL is a stored double and is not computed from eCollectionFicheLine.TOTAL
        /// values or from anything else here; callers set it.
        /// </summary>
        public double GENERAL_TOTAL { get { return _GENERAL_TOTAL; } set { _GENERAL_TOTAL = value; } }
    }
}
