/*
 * Carries one visit record as mutable state: company and salesman ids, salesman, customer and
 * location text, a start and end date, start and end times, notes, an optional byte payload and a
 * group of Root-prefixed values. The constructor fills every string field, so a new instance has
 * no null text, and sets both dates to today's local date written as text. Fifteen text getters
 * then return an empty string in place of null, so callers reading them after a null assignment
 * still get text. StartDate, EndDate and RootUserCode have no such guard and return whatever was
 * last assigned. The type has no behaviour beyond property access and validates nothing.
 */
using System;

namespace SoldaVel.EntityMain.Root_VisitEntity.Visit
{
    public class eVisit
    {
        /// <summary>
        /// Byte payload with no fixed format here. It starts null and the property stores and
        /// returns the array reference itself, so readers must handle null, and changes made to the
        /// array through one holder are seen by every other holder of the same reference.
        /// </summary>
        private byte[] _Content;
        private int _ID;
        private int _CompanyID;
        /// <summary>
        /// Dates are kept as strings, not DateTime, so nothing checks their format. The
        /// constructor's default is a four-digit year, then a two-digit month and day, zero-padded
        /// and joined by hyphens.
        /// </summary>
        private string _StartDate;
        private string _EndDate;
        private int _SalesmanID;
        private string _SalesmanName;
        private string _CustomerCode;
        /// <summary>
        /// Times are separate strings from the dates and default to empty. No format is enforced,
        /// and nothing combines a time with its date.
        /// </summary>
        private string _StartTime;
        private string _EndTime;
        private string _CustomerName;
        private string _City;
        private string _Town;
        private string _Country;
        private string _Address;
        /// <summary>
        /// Coordinates are stored as text. Nothing parses them as numbers or checks their range,
        /// and both default to empty.
        /// </summary>
        private string _Latitude;
        private string _Longtitude;
        private string _Department;
        private string _AuthorizedPerson;
        private string _VisitType;
        private string _Notes;
        /// <summary>
        /// The Root-prefixed values start false, false, 0 and empty. They are independent, and no
        /// code here ties RootOrderNumber to RootOrderEnable or RootEnable.
        /// </summary>
        private bool _RootEnable;
        private bool _RootOrderEnable;
        private int _RootOrderNumber;
        private string _RootUserCode;

        /// <summary>
        /// Assigns through the properties, so the null-guarded getters never see a null field on a
        /// fresh instance, apart from Content.
        /// </summary>
        public eVisit()
        {
            ID = 0;
            Content = null;
            CompanyID = 0;
            // Each of these two lines reads DateTime.Now on its own. A construction that straddles
            // local midnight could therefore give StartDate and EndDate different days.
            StartDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
            EndDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
            SalesmanID = 0;
            SalesmanName = "";
            CustomerCode = "";
            StartTime = "";
            EndTime = "";
            CustomerName = "";
            City = "";
            Town = "";
            Country = "";
            Address = "";
            Latitude = "";
            Longtitude = "";
            Department = "";
            AuthorizedPerson = "";
            VisitType = "";
            Notes = "";
            RootEnable = false;
            RootOrderEnable = false;
            RootOrderNumber = 0;
            RootUserCode = "";
        }

        public byte[] Content
        {
            get
            {
                return _Content;
            }
            set
            {
                _Content = value;
            }
        }

        /// <summary>
        /// Defaults to zero, and nothing here assigns or checks an identifier. Zero stands until a
        /// caller sets another value.
        /// </summary>
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public int CompanyID
        {
            get
            {
                return _CompanyID;
            }
            set
            {
                _CompanyID = value;
            }
        }

        /// <summary>
        /// No null guard here: null can be stored and read back as null. The type never compares
        /// StartDate with EndDate.
        /// </summary>
        public string StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                _StartDate = value;
            }
        }

        public string EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                _EndDate = value;
            }
        }
        
        public int SalesmanID
        {
            get
            {
                return _SalesmanID;
            }
            set
            {
                _SalesmanID = value;
            }
        }
        
        /// <summary>
        /// The null check only changes what is returned: the field itself stays null, and each
        /// later read repeats the substitution. Setting null and reading back gives "", so a
        /// cleared value cannot be told apart from an empty one.
        /// </summary>
        public string SalesmanName
        {
            get
            {
                if (_SalesmanName != null)
                {
                    return _SalesmanName;
                }
                return "";
            }
            set
            {
                _SalesmanName = value;
            }
        }
        
        public string CustomerCode
        {
            get
            {
                if (_CustomerCode != null)
                {
                    return _CustomerCode;
                }
                return "";
            }
            set
            {
                _CustomerCode = value;
            }
        }
        
        public string StartTime
        {
            get
            {
                if (_StartTime != null)
                {
                    return _StartTime;
                }
                return "";
            }
            set
            {
                _StartTime = value;
            }
        }
        
        public string EndTime
        {
            get
            {
                if (_EndTime != null)
                {
                    return _EndTime;
                }
                return "";
            }
            set
            {
                _EndTime = value;
            }
        }
        
        public string CustomerName
        {
            get
            {
                if (_CustomerName != null)
                {
                    return _CustomerName;
                }
                return "";
            }
            set
            {
                _CustomerName = value;
            }
        }
        
        public string City
        {
            get
            {
                if (_City != null)
                {
                    return _City;
                }
                return "";
            }
            set
            {
                _City = value;
            }
        }
        
        public string Town
        {
            get
            {
                if (_Town != null)
                {
                    return _Town;
                }
                return "";
            }
            set
            {
                _Town = value;
            }
        }
        
        public string Country
        {
            get
            {
                if (_Country != null)
                {
                    return _Country;
                }
                return "";
            }
            set
            {
                _Country = value;
            }
        }
        
        public string Address
        {
            get
            {
                if (_Address != null)
                {
                    return _Address;
                }
                return "";
            }
            set
            {
                _Address = value;
            }
        }
        
        public string Latitude
        {
            get
            {
                if (_Latitude != null)
                {
                    return _Latitude;
                }
                return "";
            }
            set
            {
                _Latitude = value;
            }
        }
        
        public string Longtitude
        {
            get
            {
                if (_Longtitude != null)
                {
                    return _Longtitude;
                }
                return "";
            }
            set
            {
                _Longtitude = value;
            }
        }
        
        public string Department
        {
            get
            {
                if (_Department != null)
                {
                    return _Department;
                }
                return "";
            }
            set
            {
                _Department = value;
            }
        }
        
        public string AuthorizedPerson
        {
            get
            {
                if (_AuthorizedPerson != null)
                {
                    return _AuthorizedPerson;
                }
                return "";
            }
            set
            {
                _AuthorizedPerson = value;
            }
        }
        
        public string VisitType
        {
            get
            {
                if (_VisitType != null)
                {
                    return _VisitType;
                }
                return "";
            }
            set
            {
                _VisitType = value;
            }
        }
        
        public string Notes
        {
            get
            {
                if (_Notes != null)
                {
                    return _Notes;
                }
                return "";
            }
            set
            {
                _Notes = value;
            }
        }

        public bool RootEnable
        {
            get
            {
                return _RootEnable;
            }
            set
            {
                _RootEnable = value;
            }
        }

        public bool RootOrderEnable
        {
            get
            {
                return _RootOrderEnable;
            }
            set
            {
                _RootOrderEnable = value;
            }
        }
        
        /// <summary>
        /// Plain int with no range check. Zero is the default, and negative values are stored as
        /// given.
        /// </summary>
        public int RootOrderNumber
        {
            get
            {
                return _RootOrderNumber;
            }
            set
            {
                _RootOrderNumber = value;
            }
        }
        
        /// <summary>
        /// Unlike the guarded text properties above, this getter returns the field as is, so
        /// assigning null makes it read back as null.
        /// </summary>
        public string RootUserCode
        {
            get
            {
                return _RootUserCode;
            }
            set
            {
                _RootUserCode = value;
            }
        }
    }

}
