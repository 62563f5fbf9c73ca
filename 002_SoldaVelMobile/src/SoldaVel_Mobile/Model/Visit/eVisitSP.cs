/*
 * Holds a set of filter values: a status, two dates, a company ID, salesman and customer codes, an
 * address ID, an own-fiches flag and route settings. The class only stores these values, and the
 * constructor sets their starting values.
 */
using System;

namespace SoldaVel.Mobile.Model.Visit
{
    public class eVisitSP
    {
        private int _Status;
        private DateTime _Date1;
        private DateTime _Date2;
        private int _CompanyID;
        private string _SalesmanCode;
        private string _CustomerCode;
        private int _AddressID;
        private bool _OnlyOwnFiches;
        private bool _RootEnable;
        private bool _RootOrderEnable;
        private int _RootOrderNumber;

        public eVisitSP()
        {
            Status = 0;
            // Date1 and Date2 both start at DateTime.Now.Date, the same local date at midnight.
            Date1 = DateTime.Now.Date;
            Date2 = DateTime.Now.Date;
            CompanyID = 0;
            SalesmanCode = "";
            CustomerCode = "";
            // AddressID starts at 1 rather than 0. OnlyOwnFiches is not set here, so it starts
            // false, the default for bool.
            AddressID = 1;
            RootEnable = false;
            RootOrderEnable = false;
            RootOrderNumber = 0;
        }

        public int Status { get => _Status; set => _Status = value; }
        public DateTime Date1 { get => _Date1; set => _Date1 = value; }
        public DateTime Date2 { get => _Date2; set => _Date2 = value; }
        public int CompanyID { get => _CompanyID; set => _CompanyID = value; }
        public string SalesmanCode { get => _SalesmanCode; set => _SalesmanCode = value; }
        /// <summary>
        /// Only CustomerCode maps null back to "". SalesmanCode returns null if null is assigned.
        /// </summary>
        public string CustomerCode { get => _CustomerCode ?? ""; set => _CustomerCode = value; }
        public int AddressID { get => _AddressID; set => _AddressID = value; }
        public bool OnlyOwnFiches { get => _OnlyOwnFiches; set => _OnlyOwnFiches = value; }
        public bool RootEnable { get => _RootEnable; set => _RootEnable = value; }
        public bool RootOrderEnable { get => _RootOrderEnable; set => _RootOrderEnable = value; }
        public int RootOrderNumber { get => _RootOrderNumber; set => _RootOrderNumber = value; }
    }
}
