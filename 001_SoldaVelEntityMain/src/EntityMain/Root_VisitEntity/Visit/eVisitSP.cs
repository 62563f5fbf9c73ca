/*
 * Holds a company id, a salesman id, a customer code, a pair of DateTime values, an OnlyOwnFiches
 * flag and the same Root-prefixed flags and order number as the visit record. Unlike the visit
 * type, the dates here are DateTime values truncated to midnight rather than strings. Only
 * CustomerCode guards against null on read; every other member returns exactly what was stored.
 */
using System;

namespace SoldaVel.EntityMain.Root_VisitEntity.Visit
{
    public class eVisitSP
    {
        private int _CompanyID;
        /// <summary>
        /// Both dates start as today's local date at midnight, taken from DateTime.Now.Date.
        /// Nothing here orders them or checks that Date1 is not later than Date2.
        /// </summary>
        private DateTime _Date1;
        private DateTime _Date2;
        private int _SalesmanID;
        private string _CustomerCode;
        private bool _OnlyOwnFiches;
        private bool _RootEnable;
        private bool _RootOrderEnable;
        private int _RootOrderNumber;

        public eVisitSP()
        {
            // Each line reads the clock separately. A construction that crosses local midnight
            // could leave Date1 one day before Date2.
            Date1 = DateTime.Now.Date;
            Date2 = DateTime.Now.Date;
            CompanyID = 0;
            SalesmanID = 0;
            CustomerCode = "";
            OnlyOwnFiches = false;
            RootEnable = false;
            RootOrderEnable = false;
            RootOrderNumber = 0;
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

        public DateTime Date1
        {
            get
            {
                return _Date1;
            }
            set
            {
                _Date1 = value;
            }
        }

        public DateTime Date2
        {
            get
            {
                return _Date2;
            }
            set
            {
                _Date2 = value;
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
        /// A null field becomes "" only in the returned value; the field still holds null after the
        /// read.
        /// </summary>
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

        /// <summary>
        /// Defaults to false like the Root flags below. No member of this type reads or combines
        /// them.
        /// </summary>
        public bool OnlyOwnFiches
        {
            get
            {
                return _OnlyOwnFiches;
            }
            set
            {
                _OnlyOwnFiches = value;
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
    }

}
