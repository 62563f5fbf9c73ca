/*
 * Bundles a company reference, numeric reference and customer IDs, customer and salesman codes, a
 * begin and end date as text, a status and a collection type into one mutable object with
 * constructor defaults. No getter has a null fallback.
 */
using System;

namespace SoldaVel.EntityMain.lorlarixProcess.Collection
{
    public class eCollectionSP
    {
        private Common.Company.eCompanyInfo _Company;
        private int _RefNo;
        private int _CustomerID;
        private string _CustomerCode;
        private string _SalesmanCode;
        private string _BeginDate;
        private string _EndDate;
        private int _Status;
        private int _CollectionType;

        public eCollectionSP()
        {
            // Company stays null until assigned, so reading its members before then throws a
            // NullReferenceException.
            Company = null;
            RefNo = 0;
            CustomerID = 0;
            CustomerCode = "";
            SalesmanCode = "";
            // Begin and end both default to today's date as "yyyy-MM-dd", so the default range
            // covers a single day.
            BeginDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
            EndDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
            Status = 0;
            CollectionType = 1;
        }

        public Common.Company.eCompanyInfo Company { get { return _Company; } set { _Company = value; } }
        public int RefNo { get { return _RefNo; } set { _RefNo = value; } }
        public int CustomerID { get { return _CustomerID; } set { _CustomerID = value; } }
        public string CustomerCode { get { return _CustomerCode; } set { _CustomerCode = value; } }
        public string SalesmanCode { get { return _SalesmanCode; } set { _SalesmanCode = value; } }
        public string BeginDate { get { return _BeginDate; } set { _BeginDate = value; } }
        public string EndDate { get { return _EndDate; } set { _EndDate = value; } }
        public int Status { get { return _Status; } set { _Status = value; } }
        public int CollectionType { get { return _CollectionType; } set { _CollectionType = value; } }
    }
}
