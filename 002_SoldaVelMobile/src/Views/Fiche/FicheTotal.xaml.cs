/*
 * Shows and edits the totals of the active fiche on a page whose pickers are filled from local
 * SQLite lookup tables. The constructor reads the active user's authorization and general
 * settings, loads every lookup list once, and enables pickers according to that authorization.
 * Each time the page appears, it subscribes to the discount, salesman and purchaseman popup
 * messages, reloads the fiche from the local database through sData.ActiveFiche, sets which
 * pickers are enabled, and calls showTotals. On disappearing, an unsaved fiche (STATUS 0) is
 * passed to tempRecordForTotal and the three subscriptions are removed. _Fiche is the shared
 * state: OnAppearing loads it, and the message handlers read its SOURCE and ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FicheTotal : CustomControls.mCntPage
    {
        #region - Classes -

        /// <summary>
        /// The fiche record reloaded on every appearance; after a discount change the handler
        /// fetches it again by SOURCE and ID so the totals reflect the stored values.
        /// </summary>
        private eTempFiche _Fiche { get; set; }
        /// <summary>
        /// Set once from the active user; its flags decide which pickers the user may change.
        /// </summary>
        private EntityMain.User.eAuthorization _Auth { get; set; }
        /// <summary>
        /// Its DifferentSalesmanCode flag decides whether a salesman or purchaseman chosen in the
        /// popup is also written onto every line of the fiche.
        /// </summary>
        private EntityMain.User.eGeneralSettings _General { get; set; }
        /// <summary>
        /// Last salesman or purchaseman received from the popup; both write the same label.
        /// </summary>
        private EntityMain.User.eSalesman _Salesman { get; set; }
        private EntityMain.User.ePurchaseman _Purchaseman { get; set; }

        /// <summary>
        /// Each list shown in a picker has its items added in list order, so a picker's
        /// SelectedIndex points at the same position in its list.
        /// </summary>
        private List<EntityMain.Common.PayPlan.ePayPlan> _PayPlanList { get; set; }
        private List<EntityMain.Common.Branch.eBranch> _BranchList { get; set; }
        private List<EntityMain.Common.ProjectCode.eProjectCode> _ProjectCodeList { get; set; }
        private List<EntityMain.Common.ResponsibilityCenter.eResponsibilityCenter> _RespCenterList { get; set; }
        private List<EntityMain.Common.Warehouse.eWareHouse> _WarehouseList { get; set; }
        private List<EntityMain.User.eSalesman> _SalesmanList { get; set; }
        private List<EntityMain.User.ePurchaseman> _PurchasemanList { get; set; }
        private List<EntityMain.Common.TradeType.eTradeType> _TradeTypeList { get; set; }
        private List<EntityMain.Bank.BankCard.eBankCard> _BankCardList { get; set; }
        private List<EntityMain.Cash.CashCard.eCashCard> _CashCardList { get; set; }
        /// <summary>
        /// Replaced from sData.ActiveFiche on each appearance rather than loaded in the
        /// constructor.
        /// </summary>
        List<EntityMain.Currency.eCurrencyCode> CustomerCurrencyList;

        #endregion

        /// <summary>
        /// False only while the first warehouse is selected by code, marking that selection as not
        /// made by the user.
        /// </summary>
        bool _AllowPickerEvent = true;

        public FicheTotal()
        {
            // Read before the pickers are set up because the enablement lines below depend on
            // them.
            _Auth = sData.ActiveUser.AuthorizationDetail;
            _General = sData.ActiveUser.GeneralSettings;

            // Must run before the Get calls, which add items to pickers declared in XAML.
            InitializeComponent();

            txtVatRate.IsEditable = false;
            IconImageSource = "totalFiche.png";
            Title = "Toplam";

            // The salesman, purchaseman, bank card and cash card lists are only kept in memory;
            // the others also fill a picker.
            GetPayPlanList();
            GetBranchList();
            GetWarehouseList();
            GetSalesmanList();
            GetPurchasemanList();
            GetProjectCodeList();
            GetRespCenterList();
            GetTradeTypeList();
            GetBankCardList();
            GetCashCardList();



            // Branch and warehouse share one authorization flag; currency and payment plan are
            // evaluated again in OnAppearing.
            PickerBranch.IsEnabled = _Auth.AuthWarehouse;
            PickerWarehouse.IsEnabled = _Auth.AuthWarehouse;
            PickerCurrencyCode.IsEnabled = _Auth.ChangeFicheCurrency;
            PickerPaymentPlan.IsEnabled = _Auth.ChangeFichePayplan;

            sData.hideIndicator(indicator);
        }

        #region - Methods -

        void GetPayPlanList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
            {
                _PayPlanList = LocalDB.GetPayPlanList();
                if (_PayPlanList != null)
                {
                    foreach (var item in _PayPlanList)
                    {
                        // Picker text joins number and definition with a tilde, e.g. payment 3
                        // named Cash shows as "3~Cash".
                        PickerPaymentPlan.Items.Add(item.PAYMENTNO.ToString() + "~" + item.DEFINITION_);
                    }
                }
            }
        }

        void GetBranchList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
            {
                _BranchList = LocalDB.GetBranchList();
                if (_BranchList != null)
                {
                    foreach (var item in _BranchList)
                    {
                        PickerBranch.Items.Add(item.NAME);
                    }
                }
            }
        }

        void GetWarehouseList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
            {
                _WarehouseList = LocalDB.GetWareHouseList(null);
                // Cleared first so reloading never duplicates entries; with a null or empty list
                // the picker stays empty and nothing is selected.
                PickerWarehouse.Items.Clear();
                if (_WarehouseList != null && _WarehouseList.Count > 0)
                {
                    foreach (var item in _WarehouseList)
                    {
                        PickerWarehouse.Items.Add(item.NAME);
                    }
                    // The flag is dropped just around the programmatic selection of the first
                    // warehouse and restored right after.
                    _AllowPickerEvent = false;
                    PickerWarehouse.SelectedItem = _WarehouseList[0].NAME;
                    _AllowPickerEvent = true;
                }
            }
        }

        void GetSalesmanList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
                _SalesmanList = LocalDB.GetSalesmanList();
        }

        void GetPurchasemanList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
                _PurchasemanList = LocalDB.GetPurchasemanList();
        }

        void GetProjectCodeList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
            {
                _ProjectCodeList = LocalDB.GetProjectCodeList();
                if (_ProjectCodeList != null)
                {
                    foreach (var item in _ProjectCodeList)
                    {
                        PickerProject.Items.Add(item.Name);
                    }
                }
            }
        }

        void GetRespCenterList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
            {
                _RespCenterList = LocalDB.GetRespCenterList();
                if (_RespCenterList != null)
                {
                    foreach (var item in _RespCenterList)
                    {
                        PickerRespCenter.Items.Add(item.Name);
                    }
                }
            }
        }

        void GetTradeTypeList()
        {
            using (var LocalDB = new SQLiteManager.General.GeneralLocalDB())
            {
                _TradeTypeList = LocalDB.GetTradeTypeList();
                if (_TradeTypeList != null)
                {
                    foreach (var item in _TradeTypeList)
                    {
                        PickerTradeType.Items.Add(item.NAME);
                    }
                }
            }
        }

        void GetBankCardList()
        {
            using (var LocalDB = new SQLiteManager.Bank.BankLocalDB())
                _BankCardList = LocalDB.bankCardList();
        }

        void GetCashCardList()
        {
            using (var LocalDB = new SQLiteManager.Cash.CashLocalDB())
            {
                _CashCardList = LocalDB.cashCardList();
                // Keeps only cash cards whose TYPE_ is 0; a null list stays null.
                _CashCardList = _CashCardList == null ? null : _CashCardList.Where(w => w.TYPE_ == 0).ToList();
            }
        }

        #endregion

        #region - Events -

        protected override void OnAppearing()
        {
            // A blank result is ignored; any other result reloads the fiche from the local
            // database and redraws the totals.
            MessagingCenter.Subscribe<GeneralDiscount, string>(this, "popGeneralDiscount", (page, result) =>
            {
                if (!string.IsNullOrWhiteSpace(result))
                {
                    using (var LocalDB = new FicheLocalDB())
                    {
                        _Fiche = LocalDB.GetFicheLocalDB(_Fiche.SOURCE, _Fiche.ID);
                        showTotals(_Fiche);
                    }
                }
            });

            // A null salesman clears _Salesman but leaves the label and lines untouched.
            MessagingCenter.Subscribe<popSalesmanCard, EntityMain.User.eSalesman>(this, "popSalesman", (page, Salesman) =>
            {
                _Salesman = Salesman;
                if (_Salesman != null)
                {
                    lblPickerSalesman.Text = _Salesman.CODE + "~" + _Salesman.DEFINITION_;

                    // When different salesman codes are not allowed, every line of this fiche is
                    // rewritten with the chosen code and saved one by one.
                    if (!_General.DifferentSalesmanCode)
                    {
                        using (var LocalDB = new FicheLocalDB())
                        {
                            var LineList = LocalDB.GetLineList(_Fiche.ID);
                            if (LineList != null && LineList.Count > 0)
                            {
                                for (int i = 0; i < LineList.Count; i++)
                                {
                                    var Line = LineList[i];
                                    Line.SALESMAN_CODE = _Salesman.CODE;
                                    LocalDB.UpdateLine(Line, true, out var Result);
                                }
                            }
                        }
                    }
                }
            });

            // Mirrors the salesman handler for purchasemen, writing the purchaseman code into the
            // same SALESMAN_CODE field and label.
            MessagingCenter.Subscribe<popSalesmanCard, EntityMain.User.ePurchaseman>(this, "popPurchaseman", (page, Purchaseman) =>
            {
                _Purchaseman = Purchaseman;
                if (_Purchaseman != null)
                {
                    lblPickerSalesman.Text = _Purchaseman.CODE + "~" + _Purchaseman.DEFINITION_;

                    if (!_General.DifferentSalesmanCode)
                    {
                        using (var LocalDB = new FicheLocalDB())
                        {
                            var LineList = LocalDB.GetLineList(_Fiche.ID);
                            if (LineList != null && LineList.Count > 0)
                            {
                                for (int i = 0; i < LineList.Count; i++)
                                {
                                    var Line = LineList[i];
                                    Line.SALESMAN_CODE = _Purchaseman.CODE;
                                    LocalDB.UpdateLine(Line, true, out var Result);
                                }
                            }
                        }
                    }
                }
            });

            // If no fiche is active, _Fiche keeps its previous value and the currency picker is
            // not touched.
            using (var LocalDB = new FicheLocalDB())
            {
                if (sData.ActiveFiche != null)
                {
                    CustomerCurrencyList = sData.ActiveFiche.CustomerCurrencyList;
                    if (CustomerCurrencyList != null && CustomerCurrencyList.Count > 0)
                    {
                        // Cleared only when the customer has currencies, so an empty list leaves
                        // the previous items in place.
                        PickerCurrencyCode.Items.Clear();
                        foreach (var CurrencyCode in CustomerCurrencyList)
                        {
                            PickerCurrencyCode.Items.Add(CurrencyCode.CURCODE);
                        }
                    }
                    _Fiche = LocalDB.GetFicheLocalDB(sData.ActiveFiche.Source, sData.ActiveFiche.FicheID);
                }
            }

            // ListControl's result decides whether return type and responsibility center may be
            // changed.
            if (ListControl(true))
            {
                PickerNormalReturn.IsEnabled = true;
                PickerRespCenter.IsEnabled = true;
                // A missing cash/bank selection counts as empty; the currency stays editable only
                // then and only with authorization.
                if (string.IsNullOrWhiteSpace(PickerCashBank.SelectedItem == null ? "" : PickerCashBank.SelectedItem.ToString()))
                {
                    PickerCurrencyCode.IsEnabled = _Auth.ChangeFicheCurrency;
                }
                else
                {
                    PickerCurrencyCode.IsEnabled = false;
                }
            }
            else
            {
                PickerNormalReturn.IsEnabled = false;
                PickerRespCenter.IsEnabled = false;
            }

            showTotals(_Fiche);
            Task.Delay(50);

            // Takes the integer before the first dash of the selected item, e.g. "1-..." gives 1;
            // with nothing selected it is 0.
            var OpenOrClose = PickerOpenOrClose.SelectedItem == null ? 0 : Convert.ToInt32(PickerOpenOrClose.SelectedItem.ToString().Split('-')[0]);

            // The payment plan can change only with authorization and when that value is 0.
            PickerPaymentPlan.IsEnabled = _Auth.ChangeFichePayplan && OpenOrClose == 0;

            sData.hideIndicator(indicator);

            //Keyboard hide işlemi için editable false ve true yapılıyor.
            txtVatRate.IsEditable = true;

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Only fiches with STATUS 0 are stored on leaving the page.
            if (_Fiche != null && _Fiche.STATUS == 0)
            {
                tempRecordForTotal();
            }

            // Each removal uses the same sender and argument types as its subscription, pairing
            // with OnAppearing, which subscribes again every time the page is shown.
            MessagingCenter.Unsubscribe<GeneralDiscount, string>(this, "popGeneralDiscount");
            MessagingCenter.Unsubscribe<popSalesmanCard, EntityMain.User.eSalesman>(this, "popSalesman");
            MessagingCenter.Unsubscribe<popSalesmanCard, EntityMain.User.ePurchaseman>(this, "popPurchaseman");
            base.OnDisappearing();
        }

        #endregion
    }
}
