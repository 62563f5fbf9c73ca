/*
 * Carries one line of a collection document as a mutable object: card code and name, a currency
 * number and rate, an amount, bank and cheque details, two integer codes and reference text. The
 * constructor starts text fields empty, numbers at zero, the rate at 1, and the expiry date at
 * today's date as "yyyy-MM-dd". Every string getter returns a fallback instead of null, without
 * storing it in the field.
 */
using System;

namespace SoldaVel.EntityMain.lorlarixProcess.Collection
{
    public class eCollectionFicheLine
    {
        private string _CARD_CODE;
        private string _CARD_NAME;
        private int _CARD_CURRENCY_NO;
        private double _CARD_CURRENCY_CURR;
        private double _TOTAL;
        private string _EXPLAIN;
        private string _EXPIRY_DATE;
        private string _BANK_CODE;
        private string _BANK_BRANCH_CODE;
        private string _CHECK_BOND_NUMBER;
        private string _BANK_ACOUNT_NUMBER;
        private int _CHA_CINSI;
        private int _CIRO_IMZA;
        private string _ORIGINAL_PAYER;
        private string _PROCESSTYPENAME;
        private string _REFNO;

        public eCollectionFicheLine()
        {
            CARD_CODE = "";
            CARD_NAME = "";
            CARD_CURRENCY_NO = 0;
            // The card's rate starts at 1, matching the document-level rates in eCollectionFiche.
            CARD_CURRENCY_CURR = 1;
            TOTAL = 0;
            EXPLAIN = "";
            // The expiry date is text, not DateTime, in the same "yyyy-MM-dd" form as
            // eCollectionFiche.DATE.
            EXPIRY_DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            BANK_CODE = "";
            BANK_BRANCH_CODE = "";
            CHECK_BOND_NUMBER = "";
            BANK_ACOUNT_NUMBER = "";
            // CHA_CINSI and CIRO_IMZA are plain ints with zero defaults and no range checks.
            CHA_CINSI = 0;
            CIRO_IMZA = 0;
            ORIGINAL_PAYER = "";
            PROCESSTYPENAME = "";
            REFNO = "";
        }

        public string CARD_CODE { get { if (_CARD_CODE != null) { return _CARD_CODE; } else { return ""; } } set { _CARD_CODE = value; } }
        public string CARD_NAME { get { if (_CARD_NAME != null) { return _CARD_NAME; } else { return ""; } } set { _CARD_NAME = value; } }
        public int CARD_CURRENCY_NO { get { return _CARD_CURRENCY_NO; } set { _CARD_CURRENCY_NO = value; } }
        public double CARD_CURRENCY_CURR { get { return _CARD_CURRENCY_CURR; } set { _CARD_CURRENCY_CURR = value; } }
        /// <summary>
        /// TOTAL is a plain double; no rounding or sign check is applied.
        /// </summary>
        public double TOTAL { get { return _TOTAL; } set { _TOTAL = value; } }
        public string EXPLAIN { get { if (_EXPLAIN != null) { return _EXPLAIN; } else { return ""; } } set { _EXPLAIN = value; } }
        /// <summary>
        /// A null expiry reads as the current local date, recomputed on every read, so it follows
        /// the clock until a value is assigned.
        /// </summary>
        public string EXPIRY_DATE { get { if (_EXPIRY_DATE != null) { return _EXPIRY_DATE; } else { return DateTime.Now.Date.ToString("yyyy-MM-dd"); } } set { _EXPIRY_DATE = value; } }
        public string BANK_CODE { get { if (_BANK_CODE != null) { return _BANK_CODE; } else { return ""; } } set { _BANK_CODE = value; } }
        public string BANK_BRANCH_CODE { get { if (_BANK_BRANCH_CODE != null) { return _BANK_BRANCH_CODE; } else { return ""; } } set { _BANK_BRANCH_CODE = value; } }
        public string CHECK_BOND_NUMBER { get { if (_CHECK_BOND_NUMBER != null) { return _CHECK_BOND_NUMBER; } else { return ""; } } set { _CHECK_BOND_NUMBER = value; } }
        public string BANK_ACOUNT_NUMBER { get { if (_BANK_ACOUNT_NUMBER != null) { return _BANK_ACOUNT_NUMBER; } else { return ""; } } set { _BANK_ACOUNT_NUMBER = value; } }

        public int CHA_CINSI { get { return _CHA_CINSI; } set { _CHA_CINSI = value; } }
        public int CIRO_IMZA { get { return _CIRO_IMZA; } set { _CIRO_IMZA = value; } }
        public string ORIGINAL_PAYER { get { if (_ORIGINAL_PAYER != null) { return _ORIGINAL_PAYER; } else { return ""; } } set { _ORIGINAL_PAYER = value; } }
        public string PROCESSTYPENAME { get { if (_PROCESSTYPENAME != null) { return _PROCESSTYPENAME; } else { return ""; } } set { _PROCESSTYPENAME = value; } }

        /// <summary>
        /// REFNO here is text that starts empty, whereas eCollectionFiche.MIKROREC_REFNO starts as
        /// "0".
        /// </summary>
        public string REFNO { get { if (_REFNO != null) { return _REFNO; } else { return ""; } } set { _REFNO = value; } }
    }
}
