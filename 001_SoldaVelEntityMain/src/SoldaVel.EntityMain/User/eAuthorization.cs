/*
 * Holds one user's authorization profile as a flat set of settings: save type, code and name
 * strings, a raw byte array, dozens of boolean switches and two integer options. Every property is
 * a plain get/set over its field, or an auto-property, with no validation, so whatever a caller
 * assigns is kept exactly as given. The constructor builds a default profile through the property
 * setters, and callers then overwrite single members. The defaults therefore matter only for
 * members a caller never sets.
 */
namespace SoldaVel.EntityMain.User
{
    /// <summary>
    /// Instances are mutable and share no state. Nothing in this class reads or combines the
    /// switches, so any rule linking two flags has to be enforced by the code that uses the
    /// profile.
    /// </summary>
    public class eAuthorization
    {
        /// <summary>
        /// Free-form string with no checks. The constructor sets it to an empty string rather than
        /// leaving it null.
        /// </summary>
        private string _SaveType;
        /// <summary>
        /// AuthContent is the only reference-typed member the constructor leaves null. Readers must
        /// handle null until a caller assigns an array.
        /// </summary>
        private byte[] _AuthContent;
        private string _AuthCode;
        private string _AuthName;
        /// <summary>
        /// This switch and the following ones through _CurrencyModule are per-module flags. The
        /// constructor sets all of them to false, so a new profile starts with every one of these
        /// modules off.
        /// </summary>
        private bool _ManagerReportModule;
        private bool _StockModule;
        private bool _StockFicheModule;
        private bool _CustomerModule;
        private bool _PurchInvoiceModule;
        private bool _SalesInvoiceModule;
        private bool _PurchWaybillModule;
        private bool _SalesWaybillModule;
        private bool _PurchOrderModule;
        private bool _SalesOrderModule;
        private bool _CollectionModule;
        private bool _ReportsModule;
        private bool _CompanyModule;
        private bool _CurrencyModule;
        /// <summary>
        /// _ChangePrice through _OpenCustomerCard all start true in the constructor, unlike the
        /// module flags above.
        /// </summary>
        private bool _ChangePrice;
        private bool _UseDefinedPrice;
        private bool _ChangeDiscount;
        private bool _ChangeVat;
        private bool _AuthBarcode;
        private bool _OpenCustomerCard;
        private bool _RootTracking;
        private bool _OrderRootTracking;
        private bool _OrderConfirm;
        /// <summary>
        /// This is one of only two int options among the flags. The constructor sets it to 3, and
        /// the setter accepts any int.
        /// </summary>
        private int _StockSearchType;
        private bool _AuthWarehouse;
        private string _DefaultWarehouse;
        private bool _ChangeFichePayplan;
        private bool _ChangeCompany;
        private bool _CustomerLastPrice;
        private bool _AutoCustomerLastPrice;
        private bool _PurchasePrice;
        private bool _DeliveryModule;
        private bool _CommonFicheModule;
        private bool _WaybillAfterDelivery;
        private bool _InvoiceAfterDelivery;
        private bool _LessDelivery;
        private bool _MoreDelivery;
        private bool _UpdateOnLogin;
        private bool _UpdateAfterSave;
        private bool _OnlyOwnFiches;
        private bool _ShowCustomerBalance;
        private bool _ShowStockBalance;
        private bool _ChangeSalesmanCode;
        private bool _EmptyInvoiceNumber;
        private bool _SalesPrice;
        private bool _DefaultPrice;
        private bool _TrackGpsLocation;
        private bool _ChangeFicheCurrency;
        private bool _ChangeFicheLineCurrency;
        private bool _ManualOrderDelivery;
        private bool _ChangeOrderUnit;
        private bool _CreateUpdateCommonFiche;
        private bool _DeleteCommonFiche;
        private bool _EditOnlyOwnLines;
        private bool _AddQuickItem;
        private bool _UpdateOrderFiche;
        private bool _DeleteOrderFiche;
        /// <summary>
        /// The second int option. It defaults to 1 and, like _StockSearchType, accepts any value,
        /// including 0 or a negative number.
        /// </summary>
        private int _OrderSaveStatus;
        private bool _ShowSalesPriceInCardList;
        private bool _ApproveDevice;
        private bool _SecondUnitFocus;
        private bool _DetailStockList;
        private bool _AutoOpenFavorites;
        private bool _NotShowInvoicedOrdersInList;
        private bool _NotShowPurchaseText;
        private bool _SeeFicheCost;
        private bool _ShowListTotal;

        /// <summary>
        /// _UseDetailStockBalance and _ShowCustomerBalanceDetail are the only fields the
        /// constructor never assigns, so they keep the C# default of false.
        /// </summary>
        private bool _SalesOfferModule;
        private bool _PurchOfferModule;
        private bool _OfferConfirm;
        private bool _OffRootProcess;
        private bool _UseDetailStockBalance;
        private bool _ShowCustomerBalanceDetail;
        private bool _UpdateOfferFiche;
        private bool _DeleteOfferFiche;
        
        /// <summary>
        /// Assigns every default through the public properties rather than the fields, so a new
        /// profile takes the same path a caller's assignment would. Except for the two fields noted
        /// above, every member gets an explicit value, which makes this block the single place to
        /// change defaults. The order of assignments does not matter, because no setter reads
        /// another member.
        /// </summary>
        public eAuthorization()
        {
            SaveType = "";
            AuthCode = "";
            AuthName = "";
            AuthContent = null;
            ManagerReportModule = false;
            StockModule = false;
            StockFicheModule = false;
            CustomerModule = false;
            PurchInvoiceModule = false;
            SalesInvoiceModule = false;
            PurchWaybillModule = false;
            SalesWaybillModule = false;
            PurchOrderModule = false;
            SalesOrderModule = false;
            CollectionModule = false;
            ReportsModule = false;
            CompanyModule = false;
            CurrencyModule = false;
            // RootModule and VisitModule are auto-properties with no named field in the list
            // above. Apart from this constructor, they can only be reached through their
            // properties.
            RootModule = false;
            VisitModule = false;
            CommonFicheModule = false;
            DeliveryModule = false;
            ApproveDevice = false;
            SalesOfferModule = false;
            PurchOfferModule = false;

            // Price, discount, VAT, barcode and customer-card switches start true, so these stay
            // on for a new profile until a caller clears them.
            ChangePrice = true;
            UseDefinedPrice = true;
            ChangeDiscount = true;
            ChangeVat = true;
            AuthBarcode = true;
            OpenCustomerCard = true;

            RootTracking = false;
            OrderRootTracking = false;
            // The default search type is the bare number 3. No named constant is tied to it here,
            // so changing it alters the default for every profile built without an explicit value.
            StockSearchType = 3;

            // AuthWarehouse starts true while DefaultWarehouse starts empty. A fresh profile
            // therefore has the warehouse switch on with no warehouse named.
            AuthWarehouse = true;
            DefaultWarehouse = "";
            ChangeFichePayplan = true;
            ChangeCompany = true;

            CustomerLastPrice = true;
            AutoCustomerLastPrice = true;
            PurchasePrice = true;

            //waybillafterdelivery
            WaybillAfterDelivery = false;
            // Both after-delivery switches start false, while LessDelivery and MoreDelivery just
            // below start true.
            InvoiceAfterDelivery = false;
            LessDelivery = true;
            MoreDelivery = true;
            
            // The two update switches and OnlyOwnFiches all start true.
            UpdateOnLogin = true;
            UpdateAfterSave = true;
            OnlyOwnFiches = true;
            
            ShowCustomerBalance = true;
            ShowStockBalance = true;
            // ChangeSalesmanCode and, a few lines down, TrackGpsLocation and ChangeOrderUnit are
            // the switches in this block that start false. The rest of the block starts true.
            ChangeSalesmanCode = false;
            EmptyInvoiceNumber = true;
            SalesPrice = true;
            DefaultPrice = true;
            TrackGpsLocation = false;
            ChangeFicheCurrency = true;
            ChangeFicheLineCurrency = true;
            ManualOrderDelivery = true;
            ChangeOrderUnit = false;
            // OrderConfirm is set here, apart from the other order settings further down. Its
            // value is false.
            OrderConfirm = false;

            // Common-fiche and order-fiche create, update and delete switches, EditOnlyOwnLines
            // and AddQuickItem all start false. OrderSaveStatus gets 1.
            CreateUpdateCommonFiche = false;
            DeleteCommonFiche = false;
            EditOnlyOwnLines = false;
            AddQuickItem = false;
            UpdateOrderFiche = false;
            DeleteOrderFiche = false;
            OrderSaveStatus = 1;
            
            // Of these list and display options, only DetailStockList and ShowListTotal start
            // true.
            ShowSalesPriceInCardList = false;
            SecondUnitFocus = false;
            DetailStockList = true;
            AutoOpenFavorites = false;
            NotShowInvoicedOrdersInList = false;
            NotShowPurchaseText = false;
            SeeFicheCost = false;
            ShowListTotal = true;

            // Offer switches start false. SalesOfferModule and PurchOfferModule were already set
            // to false with the other modules above.
            OffRootProcess = false;
            OfferConfirm = false;
            UpdateOfferFiche = false;
            DeleteOfferFiche = false;
        }

        /// <summary>
        /// SaveType accepts null. Only the constructor guarantees a non-null value.
        /// </summary>
        public string SaveType
        {
            get { return _SaveType; }
            set { _SaveType = value; }
        }

        /// <summary>
        /// Both the getter and the setter hand over the same array reference. A caller who changes
        /// the array after assigning it also changes this profile's content.
        /// </summary>
        public byte[] AuthContent
        {
            get { return _AuthContent; }
            set { _AuthContent = value; }
        }

        /// <summary>
        /// AuthCode and AuthName, like SaveType, start empty but may be set to null, since the
        /// setters do not check.
        /// </summary>
        public string AuthCode
        {
            get { return _AuthCode; }
            set { _AuthCode = value; }
        }

        public string AuthName
        {
            get { return _AuthName; }
            set { _AuthName = value; }
        }

        /// <summary>
        /// Each module property from here through CurrencyModule only stores and returns its flag.
        /// Turning one on does not affect any other member.
        /// </summary>
        public bool ManagerReportModule
        {
            get { return _ManagerReportModule; }
            set { _ManagerReportModule = value; }
        }

        public bool StockModule
        {
            get { return _StockModule; }
            set { _StockModule = value; }
        }

        public bool StockFicheModule
        {
            get { return _StockFicheModule; }
            set { _StockFicheModule = value; }
        }
        
        public bool CustomerModule
        {
            get { return _CustomerModule; }
            set { _CustomerModule = value; }
        }

        public bool PurchInvoiceModule
        {
            get { return _PurchInvoiceModule; }
            set { _PurchInvoiceModule = value;
            }
        }

        public bool SalesInvoiceModule
        {
            get { return _SalesInvoiceModule; }
            set { _SalesInvoiceModule = value; }
        }

        public bool PurchWaybillModule
        {
            get { return _PurchWaybillModule; }
            set { _PurchWaybillModule = value; }
        }

        public bool SalesWaybillModule
        {
            get { return _SalesWaybillModule; }
            set { _SalesWaybillModule = value; }
        }

        public bool PurchOrderModule
        {
            get { return _PurchOrderModule; }
            set { _PurchOrderModule = value; }
        }

        public bool SalesOrderModule
        {
            get { return _SalesOrderModule; }
            set { _SalesOrderModule = value; }
        }

        public bool CollectionModule
        {
            get { return _CollectionModule; }
            set { _CollectionModule = value; }
        }

        public bool ReportsModule
        {
            get { return _ReportsModule; }
            set { _ReportsModule = value; }
        }

        public bool CompanyModule
        {
            get { return _CompanyModule; }
            set { _CompanyModule = value; }
        }

        public bool CurrencyModule
        {
            get { return _CurrencyModule; }
            set { _CurrencyModule = value; }
        }

        /// <summary>
        /// The price and discount switches are independent. For example, ChangeDiscount can be true
        /// while ChangePrice is false, and nothing here prevents it.
        /// </summary>
        public bool ChangePrice
        {
            get { return _ChangePrice; }
            set { _ChangePrice = value; }
        }

        public bool UseDefinedPrice
        {
            get { return _UseDefinedPrice; }
            set { _UseDefinedPrice = value; }
        }

        public bool ChangeDiscount
        {
            get { return _ChangeDiscount; }
            set { _ChangeDiscount = value; }
        }

        public bool ChangeVat
        {
            get { return _ChangeVat; }
            set { _ChangeVat = value; }
        }

        public bool AuthBarcode
        {
            get { return _AuthBarcode; }
            set { _AuthBarcode = value; }
        }

        public bool OpenCustomerCard
        {
            get { return _OpenCustomerCard; }
            set { _OpenCustomerCard = value; }
        }

        public bool RootTracking
        {
            get { return _RootTracking; }
            set { _RootTracking = value; }
        }

        public bool OrderRootTracking
        {
            get { return _OrderRootTracking; }
            set { _OrderRootTracking = value; }
        }

        public bool OrderConfirm
        {
            get { return _OrderConfirm; }
            set { _OrderConfirm = value; }
        }

        /// <summary>
        /// No range check. Any int, including 0 or a negative value, is stored as given and
        /// returned unchanged.
        /// </summary>
        public int StockSearchType
        {
            get { return _StockSearchType; }
            set { _StockSearchType = value; }
        }

        public bool AuthWarehouse
        {
            get { return _AuthWarehouse; }
            set { _AuthWarehouse = value; }
        }

        /// <summary>
        /// The setter stores whatever it receives, including null, so an empty string is only
        /// guaranteed right after construction.
        /// </summary>
        public string DefaultWarehouse
        {
            get { return _DefaultWarehouse; }
            set { _DefaultWarehouse = value; }
        }

        public bool ChangeFichePayplan
        {
            get { return _ChangeFichePayplan; }
            set { _ChangeFichePayplan = value; }
        }

        public bool ChangeCompany
        {
            get { return _ChangeCompany; }
            set { _ChangeCompany = value; }
        }

        public bool CustomerLastPrice
        {
            get { return _CustomerLastPrice; }
            set { _CustomerLastPrice = value; }
        }

        public bool AutoCustomerLastPrice
        {
            get { return _AutoCustomerLastPrice; }
            set { _AutoCustomerLastPrice = value; }
        }

        public bool PurchasePrice
        {
            get { return _PurchasePrice; }
            set { _PurchasePrice = value; }
        }

        /// <summary>
        /// Auto-properties without an explicit field. Their starting false comes from the
        /// constructor.
        /// </summary>
        public bool RootModule { get; set; }

        /// <summary>
        /// Like RootModule, VisitModule has no named field and is set to false in the constructor.
        /// </summary>
        public bool VisitModule { get; set; }

        public bool DeliveryModule
        {
            get { return _DeliveryModule; }
            set { _DeliveryModule = value; }
        }

        public bool CommonFicheModule
        {
            get { return _CommonFicheModule; }
            set { _CommonFicheModule = value; }
        }

        public bool WaybillAfterDelivery
        {
            get { return _WaybillAfterDelivery; }
            set { _WaybillAfterDelivery = value; }
        }

        public bool InvoiceAfterDelivery
        {
            get { return _InvoiceAfterDelivery; }
            set { _InvoiceAfterDelivery = value; }
        }

        /// <summary>
        /// LessDelivery and MoreDelivery are separate flags. Both can be true at the same time,
        /// which is their default.
        /// </summary>
        public bool LessDelivery
        {
            get { return _LessDelivery; }
            set { _LessDelivery = value; }
        }

        public bool MoreDelivery
        {
            get { return _MoreDelivery; }
            set { _MoreDelivery = value; }
        }
        
        public bool UpdateOnLogin
        {
            get { return _UpdateOnLogin; }
            set { _UpdateOnLogin = value; }
        }
        
        public bool UpdateAfterSave
        {
            get { return _UpdateAfterSave; }
            set { _UpdateAfterSave = value; }
        }

        /// <summary>
        /// Defaults to true in the constructor.
        /// </summary>
        public bool OnlyOwnFiches
        {
            get { return _OnlyOwnFiches; }
            set { _OnlyOwnFiches = value; }
        }

        public bool ShowCustomerBalance
        {
            get { return _ShowCustomerBalance; }
            set { _ShowCustomerBalance = value; }
        }

        public bool ShowStockBalance
        {
            get { return _ShowStockBalance; }
            set { _ShowStockBalance = value; }
        }

        public bool ChangeSalesmanCode
        {
            get { return _ChangeSalesmanCode; }
            set { _ChangeSalesmanCode = value; }
        }

        /// <summary>
        /// Defaults to true. A caller must clear it explicitly to turn it off.
        /// </summary>
        public bool EmptyInvoiceNumber
        {
            get { return _EmptyInvoiceNumber; }
            set { _EmptyInvoiceNumber = value; }
        }
        
        public bool SalesPrice
        {
            get { return _SalesPrice; }
            set { _SalesPrice = value; }
        }

        public bool DefaultPrice
        {
            get { return _DefaultPrice; }
            set { _DefaultPrice = value; }
        }

        public bool TrackGpsLocation
        {
            get { return _TrackGpsLocation; }
            set { _TrackGpsLocation = value; }
        }

        public bool ChangeFicheCurrency
        {
            get { return _ChangeFicheCurrency; }
            set { _ChangeFicheCurrency = value; }
        }

        public bool ChangeFicheLineCurrency
        {
            get { return _ChangeFicheLineCurrency; }
            set { _ChangeFicheLineCurrency = value; }
        }

        public bool ManualOrderDelivery
        {
            get { return _ManualOrderDelivery; }
            set { _ManualOrderDelivery = value; }
        }

        public bool ChangeOrderUnit
        {
            get { return _ChangeOrderUnit; }
            set { _ChangeOrderUnit = value; }
        }

        public bool CreateUpdateCommonFiche
        {
            get { return _CreateUpdateCommonFiche; }
            set { _CreateUpdateCommonFiche = value; }
        }

        public bool DeleteCommonFiche
        {
            get { return _DeleteCommonFiche; }
            set { _DeleteCommonFiche = value; }
        }

        public bool EditOnlyOwnLines
        {
            get { return _EditOnlyOwnLines; }
            set { _EditOnlyOwnLines = value; }
        }

        public bool AddQuickItem
        {
            get { return _AddQuickItem; }
            set { _AddQuickItem = value; }
        }

        public bool UpdateOrderFiche
        {
            get { return _UpdateOrderFiche; }
            set { _UpdateOrderFiche = value; }
        }

        public bool DeleteOrderFiche
        {
            get { return _DeleteOrderFiche; }
            set { _DeleteOrderFiche = value; }
        }

        /// <summary>
        /// Returns the stored int unchanged. It is 1 unless a caller assigns another value.
        /// </summary>
        public int OrderSaveStatus
        {
            get { return _OrderSaveStatus; }
            set { _OrderSaveStatus = value; }
        }

        public bool ShowSalesPriceInCardList
        {
            get { return _ShowSalesPriceInCardList; }
            set { _ShowSalesPriceInCardList = value; }
        }
        
        /// <summary>
        /// ApproveDevice is set to false with the module flags in the constructor, not with the
        /// display options near it here.
        /// </summary>
        public bool ApproveDevice
        {
            get { return _ApproveDevice; }
            set { _ApproveDevice = value; }
        }

        public bool SecondUnitFocus
        {
            get { return _SecondUnitFocus; }
            set { _SecondUnitFocus = value; }
        }

        public bool DetailStockList
        {
            get { return _DetailStockList; }
            set { _DetailStockList = value; }
        }

        public bool AutoOpenFavorites
        {
            get { return _AutoOpenFavorites; }
            set { _AutoOpenFavorites = value; }
        }

        public bool NotShowInvoicedOrdersInList
        {
            get { return _NotShowInvoicedOrdersInList; }
            set { _NotShowInvoicedOrdersInList = value; }
        }

        public bool NotShowPurchaseText
        {
            get { return _NotShowPurchaseText; }
            set { _NotShowPurchaseText = value; }
        }

        public bool SeeFicheCost
        {
            get { return _SeeFicheCost; }
            set { _SeeFicheCost = value; }
        }

        /// <summary>
        /// Defaults to true, one of only two list options that start on.
        /// </summary>
        public bool ShowListTotal
        {
            get { return _ShowListTotal; }
            set { _ShowListTotal = value; }
        }

        public bool SalesOfferModule
        {
            get { return _SalesOfferModule; }
            set { _SalesOfferModule = value; }
        }

        public bool PurchOfferModule
        {
            get { return _PurchOfferModule; }
            set { _PurchOfferModule = value; }
        }

        public bool OfferConfirm
        {
            get { return _OfferConfirm; }
            set { _OfferConfirm = value; }
        }

        /// <summary>
        /// Defaults to false along with the other offer switches.
        /// </summary>
        public bool OffRootProcess
        {
            get { return _OffRootProcess; }
            set { _OffRootProcess = value; }
        }

        /// <summary>
        /// Stays false unless a caller sets it, because the constructor does not touch it.
        /// </summary>
        public bool UseDetailStockBalance
        {
            get { return _UseDetailStockBalance; }
            set { _UseDetailStockBalance = value; }
        }

        /// <summary>
        /// Like UseDetailStockBalance, this flag is false until assigned, because the constructor
        /// skips it.
        /// </summary>
        public bool ShowCustomerBalanceDetail
        {
            get { return _ShowCustomerBalanceDetail; }
            set { _ShowCustomerBalanceDetail = value; }
        }

        public bool UpdateOfferFiche
        {
            get { return _UpdateOfferFiche; }
            set { _UpdateOfferFiche = value; }
        }

        /// <summary>
        /// Defaults to false, like UpdateOfferFiche.
        /// </summary>
        public bool DeleteOfferFiche
        {
            get { return _DeleteOfferFiche; }
            set { _DeleteOfferFiche = value; }
        }

    }
}
