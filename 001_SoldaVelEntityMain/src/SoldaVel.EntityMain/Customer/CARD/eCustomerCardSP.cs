/*
 * Carries one set of customer parameters as eighteen settable values: eleven strings, three ints,
 * three flags and a date. The constructor starts strings empty, ints at 0, flags false and the
 * date at the start of today. Seven string getters replace a null field with an empty string on
 * read and keep that replacement. RootUserCode, Latitude, Longtitude and SqlQuery return whatever
 * was stored, null included.
 */
using System;


namespace SoldaVel.EntityMain.Customer.CARD
{
    public class eCustomerCardSP
    {
        private string _CustomerCode;
        private string _CustomerCode2;
        private string _CustomerName;
        private int _isEinvoiceCustomer;
        private int _AddressNo;
        private string _DelegateCode;
        private string _GroupCode;
        private string _SectorCode;
        private string _AreaCode;
        private bool _RootEnable;
        private bool _RootOrderEnable;
        private bool _OffRootProcessEnable;
        private DateTime _RootDate;
        private string _RootUserCode;
        private string _Latitude;
        private string _Longtitude;
        private int _SalesOrPurchaseProcess;
        private string _SqlQuery;

        /// <summary>
        /// Assigns through the properties, so the setters run. None of them validates, and null
        /// repair happens only in the getters.
        /// </summary>
        public eCustomerCardSP()
        {
            CustomerCode = "";
            CustomerCode2 = "";
            CustomerName = "";
            isEinvoiceCustomer = 0;
            AddressNo = 0;
            DelegateCode = "";
            GroupCode = "";
            SectorCode = "";
            AreaCode = "";
            RootEnable = false;
            RootOrderEnable = false;
            OffRootProcessEnable = false;
            // DateTime.Now.Date is local today at midnight, so two instances built on the same day
            // have equal RootDate whatever time they were created.
            RootDate = DateTime.Now.Date;
            RootUserCode = "";
            Latitude = "";
            Longtitude = "";
            SalesOrPurchaseProcess = 0;
            SqlQuery = "";
        }

        public string CustomerCode
        {
            get
            {
                // Writes the empty string back into the field, so after the first read the field
                // is no longer null. This getter has a side effect, unlike the read-only
                // substitution in eCustomerCardDefination and eCustomerAddress.
                if (_CustomerCode == null)
                {
                    _CustomerCode = "";
                }
                return _CustomerCode;
            }
            set
            {
                _CustomerCode = value;
            }
        }

        public string CustomerCode2
        {
            get
            {
                if (_CustomerCode2 == null)
                {
                    _CustomerCode2 = "";
                }
                return _CustomerCode2;
            }
            set
            {
                _CustomerCode2 = value;
            }
        }

        public string CustomerName
        {
            get
            {
                if (_CustomerName == null)
                {
                    _CustomerName = "";
                }
                return _CustomerName;
            }
            set
            {
                _CustomerName = value;
            }
        }

        /// <summary>
        /// Stored as an int rather than a bool. Any value is accepted, and 0 is the starting value.
        /// </summary>
        public int isEinvoiceCustomer
        {
            get { return _isEinvoiceCustomer; }
            set { _isEinvoiceCustomer = (int)value; }
        }

        public int AddressNo
        {
            get { return _AddressNo; }
            set { _AddressNo = (int)value; }
        }

        public string DelegateCode
        {
            get
            {
                if (_DelegateCode == null)
                {
                    _DelegateCode = "";
                }
                return _DelegateCode;
            }
            set
            {
                _DelegateCode = value;
            }
        }

        public string GroupCode
        {
            get
            {
                if (_GroupCode == null)
                {
                    _GroupCode = "";
                }
                return _GroupCode;
            }
            set
            {
                _GroupCode = value;
            }
        }

        public string SectorCode
        {
            get
            {
                if (_SectorCode == null)
                {
                    _SectorCode = "";
                }
                return _SectorCode;
            }
            set
            {
                _SectorCode = value;
            }
        }

        public string AreaCode
        {
            get
            {
                if (_AreaCode == null)
                {
                    _AreaCode = "";
                }
                return _AreaCode;
            }
            set
            {
                _AreaCode = value;
            }
        }

        /// <summary>
        /// The three flags are independent, and setting one never changes the others.
        /// </summary>
        public bool RootEnable
        {
            get { return _RootEnable; }
            set { _RootEnable = value; }
        }

        public bool RootOrderEnable
        {
            get { return _RootOrderEnable; }
            set { _RootOrderEnable = value; }
        }

        public bool OffRootProcessEnable
        {
            get { return _OffRootProcessEnable; }
            set { _OffRootProcessEnable = value; }
        }

        public DateTime RootDate
        {
            get { return _RootDate; }
            set { _RootDate = value; }
        }

        /// <summary>
        /// There is no null check here, so a null set here reads back as null, unlike the seven
        /// repairing getters above.
        /// </summary>
        public string RootUserCode
        {
            get { return _RootUserCode; }
            set { _RootUserCode = value; }
        }

        public string Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value; }
        }

        public string Longtitude
        {
            get { return _Longtitude; }
            set { _Longtitude = value; }
        }

        /// <summary>
        /// An int starting at 0, with no range of allowed values enforced here.
        /// </summary>
        public int SalesOrPurchaseProcess
        {
            get { return _SalesOrPurchaseProcess; }
            set { _SalesOrPurchaseProcess = value; }
        }

        /// <summary>
        /// Holds a string exactly as set, starting empty. Nothing in this class reads, builds or
        /// changes it.
        /// </summary>
        public string SqlQuery
        {
            get { return _SqlQuery; }
            set { _SqlQuery = value; }
        }

    }
}
