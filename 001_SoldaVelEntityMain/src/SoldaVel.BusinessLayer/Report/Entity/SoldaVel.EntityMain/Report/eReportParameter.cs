/*
 * Carries the filter and output settings for report generation as one object: dates, customer and
 * stock codes, special codes, warehouse and branch, printer, e-mail and document identifiers. Most
 * string properties never read as null, because their getters replace a null field with a default.
 * The constructor assigns a starting value to every property except ReportHeader, whose getter
 * covers it. PrinterType, CyphCodes, FileType, CSqlQuery and DocumentSerial have plain getters and
 * return null if a caller assigns null after construction.
 */
using System;

namespace SoldaVel.EntityMain.Report
{
    public class eReportParameter //Rapor Parametreleri
    {
        private DateTime _Date1;
        public DateTime Date1
        {
            get { return _Date1; }
            set { _Date1 = value; }
        }
        private DateTime _Date2;
        public DateTime Date2
        {
            get { return _Date2; }
            set { _Date2 = value; }
        }
        private DateTime _ReferenceDate;
        public DateTime ReferenceDate
        {
            get { return _ReferenceDate; }
            set { _ReferenceDate = value; }
        }
        private DateTime _TerminDate;
        public DateTime TerminDate
        {
            get { return _TerminDate; }
            set { _TerminDate = value; }
        }
        private string _CustomerCode;
        public string CustomerCode
        {
            // Uses a lazy default: when the field is null, the getter writes "" back before
            // returning it. After the first read the field itself holds "", and later reads take
            // the plain path. Every string property below that uses the same null test works this
            // way.
            get { if (_CustomerCode == null) _CustomerCode = ""; return _CustomerCode; }
            set { _CustomerCode = value; }
        }
        private string _CustomerCode2;
        public string CustomerCode2
        {
            get { if (_CustomerCode2 == null) _CustomerCode2 = ""; return _CustomerCode2; }
            set { _CustomerCode2 = value; }
        }
        private string _CustomerName;
        public string CustomerName
        {
            get { if (_CustomerName == null) _CustomerName = ""; return _CustomerName; }
            set { _CustomerName = value; }
        }
        private bool _isCurrencyReport;
        public bool isCurrencyReport
        {
            get { return _isCurrencyReport; }
            set { _isCurrencyReport = value; }
        }
        private string _ReportName;
        public string ReportName
        {
            get { if (_ReportName == null) _ReportName = ""; return _ReportName; }
            set { _ReportName = value; }
        }
        private string _EmailAddress;
        public string EmailAddress
        {
            get { if (_EmailAddress == null) _EmailAddress = ""; return _EmailAddress; }
            set { _EmailAddress = value; }
        }
        /// <summary>
        /// The constructor leaves this property unassigned. The getter's null check is the only
        /// thing that makes a new instance read "" here.
        /// </summary>
        private string _ReportHeader;
        public string ReportHeader
        {
            get { if (_ReportHeader == null) _ReportHeader = ""; return _ReportHeader; }
            set { _ReportHeader = value; }
        }
        private string _GroupCode;
        public string GroupCode
        {
            get { if (_GroupCode == null) _GroupCode = ""; return _GroupCode; }
            set { _GroupCode = value; }
        }
        private string _AreaCode;
        public string AreaCode
        {
            get { if (_AreaCode == null) _AreaCode = ""; return _AreaCode; }
            set { _AreaCode = value; }
        }
        private string _SectorCode;
        public string SectorCode
        {
            get { if (_SectorCode == null) _SectorCode = ""; return _SectorCode; }
            set { _SectorCode = value; }
        }
        private string _DelegateCode;
        public string DelegateCode
        {
            get { if (_DelegateCode == null) _DelegateCode = ""; return _DelegateCode; }
            set { _DelegateCode = value; }
        }
        private string _SalesmanCode;
        public string SalesmanCode
        {
            get { if (_SalesmanCode == null) _SalesmanCode = ""; return _SalesmanCode; }
            set { _SalesmanCode = value; }
        }
        /// <summary>
        /// StockCode and StockCode2, like CustomerCode and CustomerCode2, are separate guarded
        /// strings. Nothing here checks how they relate or in what order they come.
        /// </summary>
        private string _StockCode;
        public string StockCode
        {
            get { if (_StockCode == null) _StockCode = ""; return _StockCode; }
            set { _StockCode = value; }
        }
        private string _StockCode2;
        public string StockCode2
        {
            get { if (_StockCode2 == null) _StockCode2 = ""; return _StockCode2; }
            set { _StockCode2 = value; }
        }
        private string _StockName;
        public string StockName
        {
            get { if (_StockName == null) _StockName = ""; return _StockName; }
            set { _StockName = value; }
        }
        private string _SSpecode1;
        public string SSpecode1
        {
            get { if (_SSpecode1 == null) _SSpecode1 = ""; return _SSpecode1; }
            set { _SSpecode1 = value; }
        }
        private string _SSpecode2;
        public string SSpecode2
        {
            get { if (_SSpecode2 == null) _SSpecode2 = ""; return _SSpecode2; }
            set { _SSpecode2 = value; }
        }
        private string _SSpecode3;
        public string SSpecode3
        {
            get { if (_SSpecode3 == null) _SSpecode3 = ""; return _SSpecode3; }
            set { _SSpecode3 = value; }
        }
        private string _SSpecode4;
        public string SSpecode4
        {
            get { if (_SSpecode4 == null) _SSpecode4 = ""; return _SSpecode4; }
            set { _SSpecode4 = value; }
        }
        private string _SSpecode5;
        public string SSpecode5
        {
            get { if (_SSpecode5 == null) _SSpecode5 = ""; return _SSpecode5; }
            set { _SSpecode5 = value; }
        }
        /// <summary>
        /// Numeric identifiers such as WarehouseNR and BranchNR have no null case and start at 0.
        /// </summary>
        private int _WarehouseNR;
        public int WarehouseNR
        {
            get { return _WarehouseNR; }
            set { _WarehouseNR = value; }
        }
        private string _WarehouseCode;
        public string WarehouseCode
        {
            get { if (_WarehouseCode == null) _WarehouseCode = ""; return _WarehouseCode; }
            set { _WarehouseCode = value; }
        }
        private string _WarehouseName;
        public string WarehouseName
        {
            get { if (_WarehouseName == null) _WarehouseName = ""; return _WarehouseName; }
            set { _WarehouseName = value; }
        }
        private string _CostPrice;
        public string  CostPrice
        {
            // Unlike the other guarded strings, a null field falls back to "YOA", the same value
            // the constructor assigns. Assigning null later therefore still reads back as "YOA",
            // not as an empty string.
            get { if (_CostPrice == null) _CostPrice = "YOA"; return _CostPrice; }
            set { _CostPrice = value; }
        }
        private string _GeneralCode;
        public string GeneralCode
        {
            get { if (_GeneralCode == null) _GeneralCode = ""; return _GeneralCode; }
            set { _GeneralCode = value; }
        }
        private string _DesignName;
        public string DesignName
        {
            get { if (_DesignName == null) _DesignName = ""; return _DesignName; }
            set { _DesignName = value; }
        }
        /// <summary>
        /// BranchNR and BranchCode are stored independently, so setting one does not update the
        /// other. The same holds for WarehouseNR and WarehouseCode.
        /// </summary>
        private int _BranchNR;
        public int BranchNR
        {
            get { return _BranchNR; }
            set { _BranchNR = value; }
        }
        private string _BranchCode;
        public string BranchCode
        {
            get { if (_BranchCode == null) _BranchCode = ""; return _BranchCode; }
            set { _BranchCode = value; }
        }
        private string _PrinterName;
        public string PrinterName
        {
            get { if (_PrinterName == null) _PrinterName = ""; return _PrinterName; }
            set { _PrinterName = value; }
        }
        private int _PrinterCount;
        public int PrinterCount
        {
            get { return _PrinterCount; }
            set { _PrinterCount = value; }
        }
        /// <summary>
        /// This is a plain getter with no null guard. The constructor's "" holds only until a
        /// caller assigns null, after which reads return null. CyphCodes, CSqlQuery and
        /// DocumentSerial behave the same way.
        /// </summary>
        private string _PrinterType;
        public string PrinterType
        {
            get { return _PrinterType; }
            set { _PrinterType = value; }
        }
        private int _CollectionRefNo;
        public int CollectionRefNo
        {
            get { return _CollectionRefNo; }
            set { _CollectionRefNo = value; }
        }
        private int _CollectionModuleNumber;
        public int CollectionModuleNumber
        {
            get { return _CollectionModuleNumber; }
            set { _CollectionModuleNumber = value; }
        }
        private string _EmailNote;
        public string EmailNote
        {
            get { if (_EmailNote == null) _EmailNote = ""; return _EmailNote; }
            set { _EmailNote = value; }
        }
        private int _PurchaseOrSales;
        public int PurchaseOrSales
        {
            get { return _PurchaseOrSales; }
            set { _PurchaseOrSales = value; }
        }
        private int _FicheRefNo;
        public int FicheRefNo
        {
            get { return _FicheRefNo; }
            set { _FicheRefNo = value; }
        }
        private bool _IsEMailVisible;
        public bool IsEMailVisible
        {
            get { return _IsEMailVisible; }
            set { _IsEMailVisible = value; }
        }

        /// <summary>
        /// DebitBalance, CreditBalance and NoBalance all start true in the constructor. A caller
        /// turns one off only by setting it to false explicitly.
        /// </summary>
        private bool _DebitBalance;
        public bool DebitBalance
        {
            get { return _DebitBalance; }
            set { _DebitBalance = value; }
        }
        private bool _CreditBalance;
        public bool CreditBalance
        {
            get { return _CreditBalance; }
            set { _CreditBalance = value; }
        }
        private bool _NoBalance;
        public bool NoBalance
        {
            get { return _NoBalance; }
            set { _NoBalance = value; }
        }
        private string _CyphCodes;
        public string CyphCodes
        {
            get { return _CyphCodes; }
            set { _CyphCodes = value; }
        }
        /// <summary>
        /// Starts as "PDF" from the constructor. Because the getter has no guard, an explicit null
        /// is returned as null.
        /// </summary>
        private string _FileType;
        public string FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }
        /// <summary>
        /// Starts false while IsEMailVisible starts true. The two are separate flags, and nothing
        /// here links them.
        /// </summary>
        private bool _SendEmail;
        public bool SendEmail
        {
            get { return _SendEmail; }
            set { _SendEmail = value; }
        }
        private string _InfoEmailAddress;
        public string InfoEmailAddress
        {
            // Returns "" for a null field without writing it back, unlike the guarded getters
            // above. The field can stay null while every read sees "".
            get { if (_InfoEmailAddress != null) return _InfoEmailAddress; return "";}
            set { _InfoEmailAddress = value; }
        }

        private int _DocumentType;
        public int DocumentType
        {
            get { return _DocumentType; }
            set { _DocumentType = value; }
        }

        private string _CSqlQuery;
        public string CSqlQuery
        {
            get { return _CSqlQuery; }
            set { _CSqlQuery = value; }
        }

        private string _DocumentSerial;
        public string DocumentSerial
        {
            get { return _DocumentSerial; }
            set { _DocumentSerial = value; }
        }

        /// <summary>
        /// DocumentNumber is an int that starts at 0, while DocumentSerial is a string with a plain
        /// getter. If a caller clears the serial to null, the pair reads as null and 0.
        /// </summary>
        private int _DocumentNumber;
        public int DocumentNumber
        {
            get { return _DocumentNumber; }
            set { _DocumentNumber = value; }
        }
        /// <summary>
        /// Sets a starting value for each property except ReportHeader, going through the setters.
        /// For guarded strings, the "" written here matches what the getter would return anyway.
        /// For the plain-getter strings, it is the only thing that keeps a new instance from
        /// reading null.
        /// </summary>
        public eReportParameter()
        {
            CustomerCode = "";
            CustomerCode2 = "";
            CustomerName = "";
            // DateTime.Now.Date keeps only the local day with a 00:00 time. An object constructed
            // at 16:20 therefore holds midnight of that same day in all four date properties until
            // the caller changes them.
            Date1 = DateTime.Now.Date;
            Date2 = DateTime.Now.Date;
            ReferenceDate = DateTime.Now.Date;
            TerminDate = DateTime.Now.Date;
            isCurrencyReport = false;
            ReportName = "";
            EmailAddress = "";
            GroupCode = "";
            AreaCode = "";
            SectorCode = "";
            DelegateCode = "";
            SalesmanCode = "";
            StockCode = "";
            StockCode2 = "";
            StockName = "";
            SSpecode1 = "";
            SSpecode2 = "";
            SSpecode3 = "";
            SSpecode4 = "";
            SSpecode5 = "";
            WarehouseNR = 0;
            WarehouseCode = "";
            WarehouseName = "";
            CostPrice = "YOA";
            GeneralCode = "";
            DesignName = "";
            BranchNR = 0;
            BranchCode = "";
            PrinterName = "";
            PrinterCount = 0;
            PrinterType = "";
            CollectionModuleNumber = 0;
            CollectionRefNo = 0;
            EmailNote = "";
            PurchaseOrSales = 0;
            FicheRefNo = 0;
            // IsEMailVisible is the only flag outside the three balance flags that starts true.
            // isCurrencyReport and SendEmail both start false.
            IsEMailVisible = true;
            DebitBalance = true;
            CreditBalance = true;
            NoBalance = true;
            CyphCodes = "";
            FileType = "PDF";
            SendEmail = false;
            InfoEmailAddress = "";
            DocumentType = 0;
            CSqlQuery = "";
            DocumentSerial = "";
            DocumentNumber = 0;
        }
   
    }
}
