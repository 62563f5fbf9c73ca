/*
 * Holds a user's working context: company, branch, warehouse, salesman and purchaseman objects,
 * document serials, work times, various codes, report and query text, and payment, price list,
 * mail and printer settings. The constructor creates the nested objects and an empty document
 * serial list. WorkTimeList stays null, and CashCodes and BankCodes are not set at all. CSqlQuery,
 * CashCodes and BankCodes replace a null field with "" and store it, so reading them changes the
 * object. The other strings return null if null was set.
 */
using System.Collections.Generic;

using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Company;
namespace SoldaVel.EntityMain.User
{
    public class eUserDetail
    {
        public eUserDetail()
        {
            // CheckOfWorkingHours starts false. Nothing here reads WorkTimeList, so the flag and
            // the list are set and used independently.
            CheckOfWorkingHours = false;
            Branch = new eBranch();
            Warehouse = new eWareHouse();
            Company = new eCompanyInfo();
            Salesman = new eSalesman();
            Purchaseman = new ePurchaseman();
            // DocumentSerials starts as an empty list, unlike WorkTimeList, so it can be iterated
            // right away without a null check.
            DocumentSerials = new List<eDocumentSerial>();
            DelegateCode = "";
            GroupCode = "";
            SectorCode = "";
            AreaCode = "";
            // isActiveCCriterias and CSqlQuery are separate values, and this class does not use
            // the flag to decide whether the query text applies.
            isActiveCCriterias = false;
            CSqlQuery = "";
            Reports = "";
            // WorkTimeList starts null, so readers must check it before iterating.
            WorkTimeList = null; 
            DefaultPaymentCash = "";
            // PriceListNo starts at the number 1 while PrinterSection starts at the text "1", so
            // comparisons on PrinterSection are string comparisons.
            PriceListNo = 1;
            DeclarationMailAddress = "";
            PrinterSection = "1";
            ResponsibilityCenterCode = "";

        }

        private eCompanyInfo _Company;
        public eCompanyInfo Company
        {
            get { return _Company; }
            set { _Company = value; }
        }


        private eBranch _Branch;
        public eBranch Branch
        {
            get { return _Branch; }
            set { _Branch = value; }
        }

        private eWareHouse _Warehouse;
        public eWareHouse Warehouse
        {
            get { return _Warehouse; }
            set { _Warehouse = value; }
        }

        private eSalesman _Salesman;
        public eSalesman Salesman
        {
            get { return _Salesman; }
            set { _Salesman = value; }
        }

        private ePurchaseman _Purchaseman;
        public ePurchaseman Purchaseman
        {
            get { return _Purchaseman; }
            set { _Purchaseman = value; }
        }
        
        /// <summary>
        /// Null by default. The getter returns the stored list itself, so entries a caller adds
        /// through it land on this object.
        /// </summary>
        private List<eWorkTime> _WorkTimeList;
        public List<eWorkTime> WorkTimeList
        {
            get { return _WorkTimeList; }
            set { _WorkTimeList = value; }
        }

        private List<eDocumentSerial> _DocumentSerials;
        public List<eDocumentSerial> DocumentSerials
        {
            get { return _DocumentSerials; }
            set { _DocumentSerials = value; }
        }

        private bool _CheckOfWorkingHours;
        public bool CheckOfWorkingHours
        {
            get { return _CheckOfWorkingHours; }
            set { _CheckOfWorkingHours = value; }
        }

        private string _DelegateCode;
        public string DelegateCode
        {
            get { return _DelegateCode; }
            set { _DelegateCode = value; }
        }

        private string _GroupCode;
        public string GroupCode
        {
            get { return _GroupCode; }
            set { _GroupCode = value; }
        }


        private string _SectorCode;
        public string SectorCode
        {
            get { return _SectorCode; }
            set { _SectorCode = value; }
        }


        private string _AreaCode;
        public string AreaCode
        {
            get { return _AreaCode; }
            set { _AreaCode = value; }
        }

        private bool _isActiveCCriterias;
        public bool isActiveCCriterias
        {
            get { return _isActiveCCriterias; }
            set { _isActiveCCriterias = value; }
        }

        private string _CSqlQuery;
        public string CSqlQuery
        {
            // Unlike a plain null guard, this getter writes "" back into the field, so after one
            // read the field is no longer null even though no setter ran.
            get { if (_CSqlQuery == null) _CSqlQuery = ""; return _CSqlQuery; }
            set { _CSqlQuery = value; }
        }

        private string _Reports;
        public string Reports
        {
            get { return _Reports; }
            set { _Reports = value; }
        }

        private string _CashCodes;
        public string CashCodes
        {
            // CashCodes is not set in the constructor, so it stays null until the first read or
            // set. The first read stores "" and returns it.
            get { if (_CashCodes == null) _CashCodes = ""; return _CashCodes; }
            set { _CashCodes = value; }
        }

        private string _BankCodes;
        public string BankCodes
        {
            // BankCodes uses the same replacement as CashCodes: a null field becomes "" on the
            // first read and stays so.
            get { if (_BankCodes == null) _BankCodes = ""; return _BankCodes; }
            set { _BankCodes = value; }
        }

        private string _DefaultPaymentCash;
        public string DefaultPaymentCash
        {
            get { return _DefaultPaymentCash; }
            set { _DefaultPaymentCash = value; }
        }


        private int _PriceListNo;
        public int PriceListNo
        {
            get { return _PriceListNo; }
            set { _PriceListNo = value; }
        }

        private string _DeclarationMailAddress;
        public string DeclarationMailAddress
        {
            get { return _DeclarationMailAddress; }
            set { _DeclarationMailAddress = value; }
        }

        private string _PrinterSection;
        public string PrinterSection
        {
            get { return _PrinterSection; }
            set { _PrinterSection = value; }
        }

        private string _ResponsibilityCenterCode;
        public string ResponsibilityCenterCode
        {
            get { return _ResponsibilityCenterCode; }
            set { _ResponsibilityCenterCode = value; }
        }


    }
}
