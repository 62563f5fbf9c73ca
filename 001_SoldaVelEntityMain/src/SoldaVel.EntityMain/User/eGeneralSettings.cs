/*
 * Holds program-wide settings: currency numbers, VAT, decimal counts, negative-balance and
 * price-selection switches, search criteria and picture limits, plus a raw byte payload. Each
 * property is a plain get/set with no validation. The constructor sets defaults through the
 * setters, so a caller only needs to assign what differs. Two price switches are stored in fields
 * whose names differ from their property names.
 */
namespace SoldaVel.EntityMain.User
{
    public class eGeneralSettings
    {
        /// <summary>
        /// Raw byte payload that starts as null. The property hands over the array reference
        /// itself, not a copy.
        /// </summary>
        private byte[] _Content;
        private int _MainCurrencyNo;
        private int _AlternativeCurrencyNo;
        /// <summary>
        /// The constructor sets this to a fixed code string. Nothing here checks it against a list
        /// of allowed values.
        /// </summary>
        private string _CurrencyType;
        /// <summary>
        /// Stored as a double and defaulting to 0. No range is enforced.
        /// </summary>
        private double _GeneralVat;
        /// <summary>
        /// These four decimal counts all start at 0, and the setters accept any int, including
        /// negative values.
        /// </summary>
        private int _UnitDecimal;
        private int _PriceDecimal;
        private int _CurrencyDecimal;
        private int _TotalDecimal;
        private bool _CombineSameCode;
        /// <summary>
        /// Integer control options that both start at 0. They are separate from
        /// NegativeBalanceControlType and NegativeBalanceControlArea below, which also start at 0.
        /// </summary>
        private int _NegativeBalCont;
        private int _EmptyPriceControl;
        private int _PrinterCount;
        private bool _UsingEinvoice;
        private string _CompanyLogo;
        private bool _OutOfPeriodProcess;
        private bool _GetStockPictures;
        private bool _UseUpperCase;
        /// <summary>
        /// The constructor never assigns this field, so OrderByShelfCode stays false until a caller
        /// sets it.
        /// </summary>
        private bool _OrderByShelfCode;
        private string _WarehouseShelfArea;
        private bool _DifferentSalesmanCode;
        private int _NegativeBalanceControlType;
        private int _NegativeBalanceControlArea;
        private bool _UseSalesCondition;
        private bool _UseRespCenterPrice;
        private bool _UseGeneralPriceNo;
        /// <summary>
        /// Kept next to UseGeneralPriceNo. The number defaults to 1 even while the switch is false.
        /// </summary>
        private int _GeneralPriceNo;
        private bool _UseCustomerListPriceNo;
        /// <summary>
        /// Backs the property UseDefinedFirstPriceNo, not a property of the same name. Any rename
        /// has to keep that pairing.
        /// </summary>
        private bool _UseFirstPriceNo;
        /// <summary>
        /// Backs the property UseLastSalesPriceNo.
        /// </summary>
        private bool _UseLastPriceNo;
        private bool _UsePurchaseCondition;
        private bool _UseLastPurchasePrice;
        private bool _UseGeneralPriceNoForPurchase;
        private int _GeneralPriceNoForPurchase;
        /// <summary>
        /// Both criteria strings are comma-separated lists of names with no spaces. Each default
        /// splits on commas into exactly two entries.
        /// </summary>
        private string _StockSearchCriteria;
        private string _CustomerSearchCriteria;
        /// <summary>
        /// This field is declared public, so callers can write it directly or through
        /// DeliveryCheckedOrders. Both routes change the same storage.
        /// </summary>
        public bool _DeliveryCheckedOrders;
        private bool _CalculateItemSize;
        /// <summary>
        /// The picture settings default to quality 2, a maximum of 500 by 400, and a count of 50.
        /// None of them is bounded by the setters.
        /// </summary>
        private int _PictureQuality;
        private int _MaxImageWidth;
        private int _MaxImageHeight;
        private int _PictureCount;

        /// <summary>
        /// Every member except OrderByShelfCode is assigned here, through its property. The two
        /// price switches are reached by their property names, UseDefinedFirstPriceNo and
        /// UseLastSalesPriceNo.
        /// </summary>
        public eGeneralSettings()
        {
            Content = null;
            CurrencyType = "MBFOREXBUYING";
            MainCurrencyNo = 0;
            // Currency numbers start at 0 for the main currency and 1 for the alternative one, so
            // the two differ by default. The setters do not stop a caller from making them equal.
            AlternativeCurrencyNo = 1;
            GeneralVat = 0;
            UnitDecimal = 0;
            PriceDecimal = 0;
            CurrencyDecimal = 0;
            TotalDecimal = 0;
            CombineSameCode = false;
            NegativeBalCont = 0;
            EmptyPriceControl = 0;
            PrinterCount = 0;
            UsingEinvoice = false;
            CompanyLogo = "";
            OutOfPeriodProcess = false;
            GetStockPictures = false;
            UseUpperCase = true;
            WarehouseShelfArea = "";
            DifferentSalesmanCode = false;
            NegativeBalanceControlType = 0;
            NegativeBalanceControlArea = 0;
            UseSalesCondition = true;
            UseRespCenterPrice = true;
            // With UseGeneralPriceNo false and GeneralPriceNo 1, turning the switch on without
            // assigning a number leaves 1 in place. The same holds for the purchase pair below.
            UseGeneralPriceNo = false;
            GeneralPriceNo = 1;
            UseCustomerListPriceNo = true;
            // These two assignments fill _UseFirstPriceNo and _UseLastPriceNo through their
            // differently named properties.
            UseDefinedFirstPriceNo = true;
            UseLastSalesPriceNo = true;
            UsePurchaseCondition = true;
            UseLastPurchasePrice = true;
            UseGeneralPriceNoForPurchase = false;
            GeneralPriceNoForPurchase = 1;
            // "sto_kod,sto_isim" splits into two names. The customer string splits the same way.
            StockSearchCriteria = "sto_kod,sto_isim";
            CustomerSearchCriteria = "cari_kod,cari_unvan1";
            DeliveryCheckedOrders = false;
            CalculateItemSize = false;
            PictureQuality = 2;
            MaxImageWidth = 500;
            MaxImageHeight = 400;
            PictureCount = 50;
        }

        public byte[] Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        public int MainCurrencyNo
        {
            get { return _MainCurrencyNo; }
            set { _MainCurrencyNo = value; }
        }

        public int AlternativeCurrencyNo
        {
            get { return _AlternativeCurrencyNo; }
            set { _AlternativeCurrencyNo = value; }
        }

        public string CurrencyType
        {
            get { return _CurrencyType; }
            set { _CurrencyType = value; }
        }

        public double GeneralVat
        {
            get { return _GeneralVat; }
            set { _GeneralVat = value; }
        }

        public int UnitDecimal
        {
            get { return _UnitDecimal; }
            set { _UnitDecimal = value; }
        }

        public int PriceDecimal
        {
            get { return _PriceDecimal; }
            set { _PriceDecimal = value; }
        }

        public int CurrencyDecimal
        {
            get { return _CurrencyDecimal; }
            set { _CurrencyDecimal = value; }
        }

        public int TotalDecimal
        {
            get { return _TotalDecimal; }
            set { _TotalDecimal = value; }
        }

        public bool CombineSameCode
        {
            get { return _CombineSameCode; }
            set { _CombineSameCode = value; }
        }

        public int NegativeBalCont
        {
            get { return _NegativeBalCont; }
            set { _NegativeBalCont = value; }
        }

        public int EmptyPriceControl
        {
            get { return _EmptyPriceControl; }
            set { _EmptyPriceControl = value; }
        }

        public int PrinterCount
        {
            get { return _PrinterCount; }
            set { _PrinterCount = value; }
        }

        public bool UsingEinvoice
        {
            get { return _UsingEinvoice; }
            set { _UsingEinvoice = value; }
        }

        public string CompanyLogo
        {
            get { return _CompanyLogo; }
            set { _CompanyLogo = value; }
        }

        public bool OutOfPeriodProcess
        {
            get { return _OutOfPeriodProcess; }
            set { _OutOfPeriodProcess = value; }
        }

        public bool GetStockPictures
        {
            get { return _GetStockPictures; }
            set { _GetStockPictures = value; }
        }

        public bool UseUpperCase
        {
            get { return _UseUpperCase; }
            set { _UseUpperCase = value; }
        }

        public bool OrderByShelfCode
        {
            get { return _OrderByShelfCode; }
            set { _OrderByShelfCode = value; }
        }
        
        public string WarehouseShelfArea
        {
            get { return _WarehouseShelfArea; }
            set { _WarehouseShelfArea = value; }
        }

        public bool DifferentSalesmanCode
        {
            get { return _DifferentSalesmanCode; }
            set { _DifferentSalesmanCode = value; }
        }

        public int NegativeBalanceControlType
        {
            get { return _NegativeBalanceControlType; }
            set { _NegativeBalanceControlType = value; }
        }

        public int NegativeBalanceControlArea
        {
            get { return _NegativeBalanceControlArea; }
            set { _NegativeBalanceControlArea = value; }
        }

         public bool UseSalesCondition
        {
            get { return _UseSalesCondition; }
            set { _UseSalesCondition = value; }
        }

         public bool UseRespCenterPrice
         {
             get { return _UseRespCenterPrice; }
             set { _UseRespCenterPrice = value; }
         }

         public bool UseGeneralPriceNo
         {
             get { return _UseGeneralPriceNo; }
             set { _UseGeneralPriceNo = value; }
         }

         public int GeneralPriceNo
         {
             get { return _GeneralPriceNo; }
             set { _GeneralPriceNo = value; }
         }

         public bool UseCustomerListPriceNo
         {
             get { return _UseCustomerListPriceNo; }
             set { _UseCustomerListPriceNo = value; }
         }

        /// <summary>
        /// Reads and writes _UseFirstPriceNo. It defaults to true.
        /// </summary>
        public bool UseDefinedFirstPriceNo
         {
             get { return _UseFirstPriceNo; }
             set { _UseFirstPriceNo = value; }
         }
        
        /// <summary>
        /// Reads and writes _UseLastPriceNo. It defaults to true.
        /// </summary>
        public bool UseLastSalesPriceNo
         {
             get { return _UseLastPriceNo; }
             set { _UseLastPriceNo = value; }
         }

         public bool UsePurchaseCondition
         {
             get { return _UsePurchaseCondition; }
             set { _UsePurchaseCondition = value; }
         }

         public bool UseLastPurchasePrice
         {
             get { return _UseLastPurchasePrice; }
             set { _UseLastPurchasePrice = value; }
         }

         public bool UseGeneralPriceNoForPurchase
         {
             get { return _UseGeneralPriceNoForPurchase; }
             set { _UseGeneralPriceNoForPurchase = value; }
         }

         public int GeneralPriceNoForPurchase
         {
             get { return _GeneralPriceNoForPurchase; }
             set { _GeneralPriceNoForPurchase = value; }
         }

         public string StockSearchCriteria
         {
             get { return _StockSearchCriteria; }
             set { _StockSearchCriteria = value; }
         }

         public string CustomerSearchCriteria
         {
             get { return _CustomerSearchCriteria; }
             set { _CustomerSearchCriteria = value; }
         }

         /// <summary>
         /// Wraps the public field _DeliveryCheckedOrders, which defaults to false.
         /// </summary>
         public bool DeliveryCheckedOrders
         {
             get { return _DeliveryCheckedOrders; }
             set { _DeliveryCheckedOrders = value; }
         }

         public bool CalculateItemSize
         {
             get { return _CalculateItemSize; }
             set { _CalculateItemSize = value; }
         }

         /// <summary>
         /// Defaults to 2. Any int is accepted.
         /// </summary>
         public int PictureQuality
         {
             get { return _PictureQuality; }
             set { _PictureQuality = value; }
         }

         /// <summary>
         /// Width and height are independent. Their defaults of 500 and 400 give a 5:4 ratio, and
         /// nothing keeps that ratio when one of them changes.
         /// </summary>
         public int MaxImageWidth
         {
             get { return _MaxImageWidth; }
             set { _MaxImageWidth = value; }
         }

         public int MaxImageHeight
         {
             get { return _MaxImageHeight; }
             set { _MaxImageHeight = value; }
         }

         /// <summary>
         /// Defaults to 50, with no lower or upper bound.
         /// </summary>
         public int PictureCount
         {
             get { return _PictureCount; }
             set { _PictureCount = value; }
         }
    }
}
