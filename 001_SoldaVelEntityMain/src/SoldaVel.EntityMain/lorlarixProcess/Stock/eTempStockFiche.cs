/*
 * Carries one stock fiche header as flat, mutable values. These cover identity and status, date
 * and time strings, document type, serial and number, main and target branch and warehouse pairs,
 * salesman and customer, free texts, and three money totals. The constructor gives almost every
 * member a non-null start value and sets the date to today. Most string getters also turn a stored
 * null into "" and write it back. STOCKFICHE pairs one of these headers with its list of line
 * objects.
 */
using System;

namespace SoldaVel.EntityMain.lorlarixProcess.Stock
{
  public class eTempStockFiche
    {
        /// <summary>
        /// TIME and the two branch codes are left unset here. The branch codes are guarded on read,
        /// but TIME stays null until it is assigned.
        /// </summary>
        public eTempStockFiche()
        {
            GUID = "";
            STATUS = 0;
            DORLARIA_REC_REFNO = "";
            // DateTime.Now gives local time, and Date drops the time of day, so only the calendar
            // day is kept.
            DateTime _DATE = DateTime.Now.Date;
            // The custom pattern gives a four-digit year and a zero-padded month and day joined by
            // hyphens; for example, month 3 and day 5 become 03 and 05. Formatting uses the
            // current culture's calendar.
            DATE = _DATE.ToString("yyyy-MM-dd");
            DOCUMENTTYPE = 0;
            MAIN_WAREHOUSE_NAME = "";
            MAIN_WAREHOUSE_NUMBER = 0;
            TARGET_WAREHOUSE_NAME = "";
            TARGET_WAREHOUSE_NUMBER = 0;
            SALESMAN_CODE = "";
            SALESMANNAME = "";
            CUSTOMERCODE = "";
            DOCUMENT_SERIAL = "";
            DOCUMENT_NUMBER = 0;
            SPECODE1 = "";
            EXPL1 = "";
            EXPL2 = "";
            GENERAL_TOTAL = 0;
            TOTALDISCOUNTED = 0;
            NET_TOTAL = 0;
            MAIN_BRANCH_NR = 0;
            TARGET_BRANCH_NR = 0;
            TRANSFER_ERROR = "";
            FIRM_NR = 0;
        }
        #region PROPERTY

        /// <summary>
        /// Backing fields. The setters store values unchanged, with no range, format or length
        /// checks.
        /// </summary>
        string _GUID;

        int _STATUS;

        string _DORLARIA_REC_REFNO;

        /// <summary>
        /// The date is kept as text, not DateTime, so any string can be stored. Only the
        /// constructor's default is known to follow the yyyy-MM-dd pattern.
        /// </summary>
        string _DATE;

        string _TIME;

        int _DOCUMENTTYPE;

        string _CUSTOMERCODE;

        int _MAIN_BRANCH_NR;

        string _MAIN_BRANCH_CODE;

        int _TARGET_BRANCH_NR;

        string _TARGET_BRANCH_CODE;

        int _MAIN_WAREHOUSE_NUMBER;

        string _MAIN_WAREHOUSE_NAME;

        int _TARGET_WAREHOUSE_NUMBER;

        string _TARGET_WAREHOUSE_NAME;

        string _SALESMAN_CODE;

        string _SALESMANNAME;

        string _DOCUMENT_SERIAL;

        int _DOCUMENT_NUMBER;

        string _SPECODE1;

        string _EXPL1;

        string _EXPL2;

        /// <summary>
        /// The totals are doubles. Nothing in this class keeps NET_TOTAL consistent with
        /// GENERAL_TOTAL and TOTALDISCOUNTED, so the code that sets them has to.
        /// </summary>
        double _GENERAL_TOTAL;

        double _TOTALDISCOUNTED;

        double _NET_TOTAL;

        string _TRANSFER_ERROR;

        int _FIRM_NR;

        #endregion

        #region GETTER SETTER
        /// <summary>
        /// No null guard: assigning null makes GUID read back null, unlike the guarded string
        /// properties further down.
        /// </summary>
        public string GUID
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
        public int STATUS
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
        public string DORLARIA_REC_REFNO
        {
            get
            {
                return _DORLARIA_REC_REFNO;

            }
            set
            {
                _DORLARIA_REC_REFNO = value;
            }
        }
        /// <summary>
        /// Also unguarded. The setter accepts any text, so this property does not ensure the
        /// yyyy-MM-dd form.
        /// </summary>
        public string DATE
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
        /// <summary>
        /// Not set by the constructor and not guarded, so a freshly built object reads null here.
        /// </summary>
        public string TIME
        {
            get
            {
                return _TIME;

            }
            set
            {
                _TIME = value;
            }
        }
        public int DOCUMENTTYPE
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
        public string CUSTOMERCODE
        {
            get
            {
                // Lazy guard: a null stored by the setter is replaced by "" on the first read and
                // written back to the field, so later reads also see "".
                if (_CUSTOMERCODE == null)
                {
                    _CUSTOMERCODE = "";
                }
                return _CUSTOMERCODE;

            }
            set
            {
                _CUSTOMERCODE = value;
            }
        }
        public int MAIN_BRANCH_NR
        {
            get
            {
                return _MAIN_BRANCH_NR;

            }
            set
            {
                _MAIN_BRANCH_NR = value;
            }
        }
        public string MAIN_BRANCH_CODE
        {
            get
            {
                // The constructor never sets this code, so this guard is what makes a new object
                // read "" instead of null.
                if (_MAIN_BRANCH_CODE == null)
                {
                    _MAIN_BRANCH_CODE = "";
                }
                return _MAIN_BRANCH_CODE;

            }
            set
            {
                _MAIN_BRANCH_CODE = value;
            }
        }
        public int TARGET_BRANCH_NR
        {
            get
            {
                return _TARGET_BRANCH_NR;

            }
            set
            {
                _TARGET_BRANCH_NR = value;
            }
        }
        public string TARGET_BRANCH_CODE
        {
            get
            {
                if (_TARGET_BRANCH_CODE == null)
                {
                    _TARGET_BRANCH_CODE = "";
                }
                return _TARGET_BRANCH_CODE;

            }
            set
            {
                _TARGET_BRANCH_CODE = value;
            }
        }
        public int MAIN_WAREHOUSE_NUMBER
        {
            get
            {
                return _MAIN_WAREHOUSE_NUMBER;

            }
            set
            {
                _MAIN_WAREHOUSE_NUMBER = value;
            }
        }
        public string MAIN_WAREHOUSE_NAME
        {
            get
            {
                if (_MAIN_WAREHOUSE_NAME == null)
                {
                    _MAIN_WAREHOUSE_NAME = "";
                }
                return _MAIN_WAREHOUSE_NAME;

            }
            set
            {
                _MAIN_WAREHOUSE_NAME = value;
            }
        }
        public int TARGET_WAREHOUSE_NUMBER
        {
            get
            {
                return _TARGET_WAREHOUSE_NUMBER;

            }
            set
            {
                _TARGET_WAREHOUSE_NUMBER = value;
            }
        }
        public string TARGET_WAREHOUSE_NAME
        {
            get
            {
                if (_TARGET_WAREHOUSE_NAME == null)
                {
                    _TARGET_WAREHOUSE_NAME = "";
                }
                return _TARGET_WAREHOUSE_NAME;

            }
            set
            {
                _TARGET_WAREHOUSE_NAME = value;
            }
        }
        /// <summary>
        /// Starts as "" but is unguarded, so a null set later is returned as null. SALESMANNAME,
        /// next to it, is guarded.
        /// </summary>
        public string SALESMAN_CODE
        {
            get
            {
                return _SALESMAN_CODE;

            }
            set
            {
                _SALESMAN_CODE = value;
            }
        }
        public string SALESMANNAME
        {
            get
            {
                if (_SALESMANNAME == null)
                {
                    _SALESMANNAME = "";
                }
                return _SALESMANNAME;

            }
            set
            {
                _SALESMANNAME = value;
            }
        }
        public string DOCUMENT_SERIAL
        {
            get
            {
                if (_DOCUMENT_SERIAL == null)
                {
                    _DOCUMENT_SERIAL = "";
                }
                return _DOCUMENT_SERIAL;

            }
            set
            {
                _DOCUMENT_SERIAL = value;
            }
        }
        /// <summary>
        /// Plain int with no check; negative values and 0, the constructor default, pass through
        /// unchanged.
        /// </summary>
        public int DOCUMENT_NUMBER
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
        public string SPECODE1
        {
            get
            {
                if (_SPECODE1 == null)
                {
                    _SPECODE1 = "";
                }
                return _SPECODE1;

            }
            set
            {
                _SPECODE1 = value;
            }
        }
        public string EXPL1
        {
            get
            {
                if (_EXPL1 == null)
                {
                    _EXPL1 = "";
                }
                return _EXPL1;

            }
            set
            {
                _EXPL1 = value;
            }
        }
        public string EXPL2
        {
            get
            {
                if (_EXPL2 == null)
                {
                    _EXPL2 = "";
                }
                return _EXPL2;

            }
            set
            {
                _EXPL2 = value;
            }
        }
        public double GENERAL_TOTAL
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
        public double TOTALDISCOUNTED
        {
            get
            {
                return _TOTALDISCOUNTED;

            }
            set
            {
                _TOTALDISCOUNTED = value;
            }
        }
        public double NET_TOTAL
        {
            get
            {
                return _NET_TOTAL;

            }
            set
            {
                _NET_TOTAL = value;
            }
        }
        /// <summary>
        /// Starts as "" and, because of the guard, reads "" rather than null until text is
        /// assigned.
        /// </summary>
        public string TRANSFER_ERROR
        {
            get
            {
                if (_TRANSFER_ERROR == null)
                {
                    _TRANSFER_ERROR = "";
                }
                return _TRANSFER_ERROR;

            }
            set
            {
                _TRANSFER_ERROR = value;
            }
        }
        /// <summary>
        /// Set to 0 by the constructor and stored unchecked.
        /// </summary>
        public int FIRM_NR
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
        #endregion



    }
}
