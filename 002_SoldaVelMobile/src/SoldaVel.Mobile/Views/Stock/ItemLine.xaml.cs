/*
 * Edit screen for one product or service line of the active fiche. The constructor loads the fiche
 * from the local database and fills the warehouse and price-list pickers. It also sets the titles,
 * the unit-multiple labels, the balances and the authorization-driven visibility, then binds the
 * page to the temporary line. The pickers and the price fields convert between local and document
 * currency and set discount fields, and each change ends in GetNetPrice. Two MessagingCenter
 * subscriptions made in OnAppearing receive a chosen customer price and a target net price, and
 * OnDisappearing removes them.
 */
using System;
using System.Collections.Generic;
using SoldaVel.Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using System.Linq;
namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemLine : mCntPage
    {
        eStockCard _StockCard;
        eTempItemLine _TempLine;
        List<eCustomerLastPrice> _CustomerLastPrice;
        List<eCustomerLastPrice> _PurchasePrice;
        /// <summary>
        /// Kept in the same order as the PickerPriceList items, so a picker index selects its row
        /// directly.
        /// </summary>
        List<eStockPrice> _StockPrice;
        /// <summary>
        /// Kept in the same order as the PickerWarehouse items; the picker index is used to find
        /// the warehouse NR.
        /// </summary>
        List<eWareHouse> _WarehouseList;
        /// <summary>
        /// Source of the document and main currency numbers used for rate lookups and for showing
        /// the currency panel.
        /// </summary>
        eTempFiche _CurrentFiche;
        bool _isUpdate;
        /// <summary>
        /// Value 0 selects one title pair and any other value selects the other.
        /// </summary>
        int _LineType;

        /// <summary>
        /// All fields are copied from the arguments and the fiche is read by the active fiche's
        /// Source and FicheID inside the null check.
        /// </summary>
        public ItemLine(eStockCard StockCard, eTempItemLine TempLine, bool isUpdate, int LineType)
        {
            if (StockCard != null)
            {
                _StockCard = StockCard;
                _TempLine = TempLine;
                _CustomerLastPrice = StockCard.CustomerLastPrice;
                _PurchasePrice = StockCard.Top10PurchasePrice;
                _StockPrice = StockCard.Price;
                _isUpdate = isUpdate;
                _LineType = LineType;
                using (FicheLocalDB db = new FicheLocalDB())
                {
                    _CurrentFiche = db.GetFicheLocalDB(sData.ActiveFiche.Source, sData.ActiveFiche.FicheID);
                }
            }

            // Must run before any named control below is touched.
            InitializeComponent();

            // Numeric fields start non-editable and are made editable only in OnAppearing.
            SetDisabledNumericControl();
            // XAML bindings read and write the temporary line directly.
            BindingContext = _TempLine;

            using (GeneralLocalDB db = new GeneralLocalDB())
            {
                using (FicheLocalDB fi = new FicheLocalDB())
                {
                    using (CurrencyLocalDB curr = new CurrencyLocalDB())
                    {
                        _WarehouseList = db.GetWareHouseList();

                        if (_WarehouseList != null)
                        {
                            foreach (var item in _WarehouseList)
                            {
                                // Names are added in list order to keep picker index and
                                // _WarehouseList index aligned.
                                PickerWarehouse.Items.Add(item.NAME);
                            }
                        }

                        if ((_StockPrice != null) && (_StockPrice.Count > 0))
                        {
                            foreach (var item in _StockPrice)
                            {
                                // Each item reads as list name, "~", price and currency name;
                                // PickerPriceList_SelectedIndexChanged relies on the same order as
                                // _StockPrice.
                                PickerPriceList.Items.Add(item.LISTNAME + "~" + item.PRICE.ToString() + " " + item.CURRENCY_NAME);
                            }
                        }

                        if (_LineType == 0)
                        {
                            this.Title = _isUpdate ? "Ürün Güncelle" : "Ürün Ekle";
                            lblSaveTempLine.Text = _isUpdate ? "Güncelle" : "Ekle";
                        }
                        else
                        {
                            this.Title = _isUpdate ? "Hizmet Güncelle" : "Hizmet Ekle";
                            lblSaveTempLine.Text = _isUpdate ? "Güncelle" : "Ekle";
                        }

                        // The three unit-2 labels are shown only when the stock card has a
                        // non-zero second-unit multiple.
                        lblUnit2Multiple.IsVisible = lblUnit2Multiple1.IsVisible = lblUnit2Multiple2.IsVisible = (_StockCard.UNIT2MULTIPLE == 0) ? false : true;
                        if (_StockCard.UNIT2MULTIPLE != 0)
                        {
                            // A negative multiple is shown by its magnitude, so -12 appears as 12.
                            double multiple = _StockCard.UNIT2MULTIPLE < 0 ? _StockCard.UNIT2MULTIPLE * -1 : _StockCard.UNIT2MULTIPLE;
                            lblUnit2Multiple.Text = sData.convertStringFromDouble(sData.UnitDecimal(), multiple);
                        }
                        lblPurchaseText.IsVisible = sData.ActiveUser.AuthorizationDetail.NotShowPurchaseText == false;
                        lblCurrencyCode.Text = _TempLine.CURRENCYCODE;
                        // Not awaited, so the balance labels are filled after the constructor has
                        // returned.
                        GetBalance(_TempLine.STOCK_CODE, _TempLine.WAREHOUSENO);

                        stackSaveTempLine.IsVisible = true;
                        PrepareTempLineForScreen(_TempLine);
                        SetAuthorize();
                        // The currency panel appears only when the document currency differs from
                        // the main currency.
                        stackCurrency.IsVisible = _CurrentFiche.DOCUMENT_CURRENCY_NO != _CurrentFiche.MAIN_CURRENCY_NO;
                        sData.hideIndicator(indicator);
                    }
                }
            }
        }

        /// <summary>
        /// Sets IsEditable only; IsEnabled is set separately by SetAuthorize, so a field needs both
        /// to accept input.
        /// </summary>
        void SetDisabledNumericControl()
        {
            txtLinePrice.IsEditable = false;
            txtLineAmount.IsEditable = false;
            txtLineAmount2.IsEditable = false;
            txtLineAmount3.IsEditable = false;
            txtLineVatRate.IsEditable = false;
            txtLineDisc1.IsEditable = false;
            txtLineDisc2.IsEditable = false;
            txtLineDisc3.IsEditable = false;
            txtLineDisc4.IsEditable = false;
            txtLineDisc5.IsEditable = false;
            txtLineDisc6.IsEditable = false;
            txtLineCurrencyPrice.IsEditable = false;
            txtLineNetPrice.IsEditable = false;
        }

        void SetEnabledNumericControl()
        {
            txtLinePrice.IsEditable = true;
            txtLineAmount.IsEditable = true;
            txtLineAmount2.IsEditable = true;
            txtLineAmount3.IsEditable = true;
            txtLineVatRate.IsEditable = true;
            txtLineDisc1.IsEditable = true;
            txtLineDisc2.IsEditable = true;
            txtLineDisc3.IsEditable = true;
            txtLineDisc4.IsEditable = true;
            txtLineDisc5.IsEditable = true;
            txtLineDisc6.IsEditable = true;
            txtLineCurrencyPrice.IsEditable = true;
            txtLineNetPrice.IsEditable = true;
        }


        /// <summary>
        /// Fetches balances for every warehouse in one call and fills two labels from it. The row
        /// with WAREHOUESE_NR -1 feeds the general label and the row matching WarehouseNumber feeds
        /// the warehouse label. The third figure is BALANCE minus SALESRESERVED, so 100 and 30 give
        /// 70. When the result is null or empty both labels keep their previous text.
        /// </summary>
        async void GetBalance(string StockCode, int WarehouseNumber)
        {
            using (wStockManager stock = new wStockManager())
            {
                eStockBalance w = null;
                List<eStockBalance> bal = await stock.GetAllWarehouseBalanceForItem(StockCode);

                if (bal != null && bal.Count > 0)
                {
                    w = bal.FirstOrDefault(f => f.WAREHOUESE_NR == -1);
                    if (w != null)
                        lblGeneralBalance.Text = "STOK : " + w.BALANCE.ToString(sData.UnitDecimal()) + " - SİPARİŞ : " + w.SALESRESERVED.ToString(sData.UnitDecimal()) + " - SEVK B.: " + (w.BALANCE - w.SALESRESERVED).ToString(sData.UnitDecimal());
                    else
                        lblGeneralBalance.Text = "STOK : 0- SİPARİŞ: 0 - SEVK B : 0";

                    // The same list is searched again, so changing warehouse costs a new fetch
                    // through PickerWarehouse_SelectedIndexChanged.
                    w = bal.FirstOrDefault(f => f.WAREHOUESE_NR == WarehouseNumber);
                    if (w != null)
                        lblWarehouseBalance.Text = "STOK : " + w.BALANCE.ToString(sData.UnitDecimal()) + " - SİPARİŞ : " + w.SALESRESERVED.ToString(sData.UnitDecimal()) + " - SEVK B.: " + (w.BALANCE - w.SALESRESERVED).ToString(sData.UnitDecimal());
                    else
                        lblWarehouseBalance.Text = "STOK : 0- SİPARİŞ: 0 - SEVK B : 0";
                }
            }
        }

        /// <summary>
        /// Applies the active user's permissions to visibility, editability and initial focus; with
        /// no active user nothing is changed.
        /// </summary>
        void SetAuthorize()
        {
            if (sData.ActiveUser != null)
            {
                var auth = sData.ActiveUser.AuthorizationDetail;

                // Price history panels are offered only when adding a line, and only when the user
                // has the right and the list has entries.
                if (!_isUpdate)
                {
                    stackCustomerLastPrice.IsVisible = (auth.CustomerLastPrice && _CustomerLastPrice != null && _CustomerLastPrice.Count > 0);
                    stackPurchasePrice.IsVisible = (auth.PurchasePrice && _PurchasePrice != null && _PurchasePrice.Count > 0);
                }
                else
                {
                    stackCustomerLastPrice.IsVisible = false;
                    stackPurchasePrice.IsVisible = false;
                }

                // Sets IsEnabled, which combines with the IsEditable state from
                // SetEnabledNumericControl.
                txtLinePrice.IsEnabled = auth.ChangePrice;
                txtLineDisc1.IsEnabled = auth.ChangeDiscount;
                txtLineDisc2.IsEnabled = auth.ChangeDiscount;
                txtLineDisc3.IsEnabled = auth.ChangeDiscount;
                txtLineDisc4.IsEnabled = auth.ChangeDiscount;
                txtLineDisc5.IsEnabled = auth.ChangeDiscount;
                txtLineDisc6.IsEnabled = auth.ChangeDiscount;
                txtLineVatRate.IsEnabled = auth.ChangeVat;
                stackWarehouse.IsVisible = auth.AuthWarehouse;
                // The delivery date panel is shown only for lines whose SOURCE_ is 3.
                stackDeliveryDate.IsVisible = (_TempLine.SOURCE_ == 3);

                // Automatic customer price selection applies only to new lines on fiches whose
                // PurchaseOrSales is 1; otherwise an amount field receives focus instead.
                if ((auth.AutoCustomerLastPrice) && (!_isUpdate) && (sData.ActiveFiche.PurchaseOrSales == 1))
                {
                    showCustomerPrice();
                }
                else
                {
                    // Posted to the main thread with a 50 ms delay so the focus call runs after
                    // the constructor has finished.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(50);
                        if (auth.SecondUnitFocus)
                        {
                            txtLineAmount2.Focus();

                            if (!_isUpdate)
                            {
                                // A new line starts with a second-unit amount of 1 when focus goes
                                // to that field.
                                txtLineAmount2.Text = "1";

                            }

                        }
                        else
                        {
                            txtLineAmount.Focus();
                        }

                    });
                }

                PickerPriceList.IsEnabled = auth.UseDefinedPrice;
                PickerWarehouse.IsEnabled = auth.AuthWarehouse;
            }
        }

        /// <summary>
        /// Subscriptions are made on every appearance and removed in OnDisappearing, so handlers do
        /// not pile up when the page is shown again.
        /// </summary>
        protected override void OnAppearing()
        {
            MessagingCenter.Subscribe<Customers.CustomerLastPrice, eCustomerLastPrice>(this, "customerPrice", (page, price) =>
            {
                selectCustomerPrice(price);
            });

            MessagingCenter.Subscribe<popNetPrice, double>(this, "popPrice", (page, result) =>
            {
                // A zero or negative target price is ignored.
                if (result > 0)
                {
                    double dblPrice = string.IsNullOrWhiteSpace(txtLinePrice.Text) ? 0 : sData.convertDoubleFromString(txtLinePrice.Text);
                    // A zero list price returns early, because it would be the divisor below.
                    if (dblPrice == 0)
                        return;
                    // Turns a target net price into a single discount rate: price 200 and target
                    // 150 give (50 × 100) / 200 = 25, so Disc1 becomes 25.00 and the other five
                    // are reset to 0.
                    double rst = ((dblPrice - result) * 100) / dblPrice;
                    txtLineDisc1.Text = sData.convertStringFromDouble("N2", rst);
                    txtLineDisc2.Text = "0";
                    txtLineDisc3.Text = "0";
                    txtLineDisc4.Text = "0";
                    txtLineDisc5.Text = "0";
                    txtLineDisc6.Text = "0";
                    GetNetPrice(false);
                }
            });

            // Re-enables editing that the constructor disabled.
            SetEnabledNumericControl();
            sData.hideIndicator(indicator);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<Customers.CustomerLastPrice, eCustomerLastPrice>(this, "customerPrice");
            MessagingCenter.Unsubscribe<popNetPrice, double>(this, "popPrice");
            base.OnDisappearing();
        }

        /// <summary>
        /// Loads the chosen price-list row into the price, currency price and six discount fields,
        /// then recalculates the net price.
        /// </summary>
        private void PickerPriceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerPriceList.SelectedIndex != -1)
            {
                using (CurrencyLocalDB currDB = new CurrencyLocalDB())
                {
                    // The selected index is used directly as an index into _StockPrice, which
                    // relies on the order built in the constructor.
                    var priceRow = (_StockPrice == null) ? null : _StockPrice[PickerPriceList.SelectedIndex];

                    if (priceRow != null)
                    {
                        double price = priceRow.PRICE;
                        double priceRate = currDB.GetCurrencyRate(priceRow.CURRENCY);
                        // A missing rate for the price's currency aborts without changing any
                        // field.
                        if (priceRate == 0)
                        {
                            sData.ShortMessage("Stok fiyatının döviz kuru bulunamadı.");
                            return;
                        }
                        double documentRate = currDB.GetCurrencyRate(_CurrentFiche.DOCUMENT_CURRENCY_NO);
                        if (documentRate == 0)
                        {
                            sData.ShortMessage("Evrak döviz kuru bulunamadı.");
                            return;
                        }

                        // A VAT-inclusive list price is reduced to its net value using the VAT
                        // rate now on screen, so 118 at 18 becomes 100.
                        if (priceRow.VAT_INC == 1)
                        {
                            double vatRate = string.IsNullOrWhiteSpace(txtLineVatRate.Text) ? 0 : Convert.ToDouble(txtLineVatRate.Text);
                            price = price / (1 + (vatRate / 100));
                        }
                        // The local price is the list price times its currency rate. The
                        // document-currency price divides that by the document rate: price 10,
                        // rate 30 and document rate 30 give 300 and 10.
                        txtLinePrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), price * priceRate);
                        txtLineCurrencyPrice.Text = sData.convertStringFromDouble(sData.CurrencyDecimal(), (price * priceRate) / documentRate);
                        txtLineDisc1.Text = sData.convertStringFromDouble("N2", priceRow.DISCOUNT1RATE);
                        txtLineDisc2.Text = sData.convertStringFromDouble("N2", priceRow.DISCOUNT2RATE);
                        txtLineDisc3.Text = sData.convertStringFromDouble("N2", priceRow.DISCOUNT3RATE);
                        txtLineDisc4.Text = sData.convertStringFromDouble("N2", priceRow.DISCOUNT4RATE);
                        txtLineDisc5.Text = sData.convertStringFromDouble("N2", priceRow.DISCOUNT5RATE);
                        txtLineDisc6.Text = sData.convertStringFromDouble("N2", priceRow.DISCOUNT6RATE);
                        GetNetPrice(false);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the warehouse balance label for the newly chosen warehouse's NR.
        /// </summary>
        private void PickerWarehouse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((PickerWarehouse.SelectedIndex != -1) && (_WarehouseList != null))
            {
                var selectedRow = _WarehouseList[PickerWarehouse.SelectedIndex];
                if (selectedRow != null)
                {
                    GetBalance(_TempLine.STOCK_CODE, selectedRow.NR);
                }
            }
        }

        /// <summary>
        /// Local price = foreign price × rate from lblCurrencyCurr, with a blank rate treated as 1;
        /// 5 at a rate of 32 gives 160.
        /// </summary>
        void CalculateFromForeignCurrency()
        {
            if (!string.IsNullOrWhiteSpace(txtLineCurrencyPrice.Text))
            {
                double dblCurrPrice = string.IsNullOrWhiteSpace(txtLineCurrencyPrice.Text) ? 0 : sData.convertDoubleFromString(txtLineCurrencyPrice.Text);
                double dblCurr = string.IsNullOrWhiteSpace(lblCurrencyCurr.Text) ? 1 : sData.convertDoubleFromString(lblCurrencyCurr.Text);
                txtLinePrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), (dblCurrPrice * dblCurr));
                GetNetPrice(false);
            }
        }

        /// <summary>
        /// Foreign price = local price ÷ rate from lblCurrencyCurr, with a blank rate treated as 1.
        /// </summary>
        void CalculateFromLocalCurrency()
        {
            if (!string.IsNullOrWhiteSpace(txtLinePrice.Text))
            {
                double dblPrice = string.IsNullOrWhiteSpace(txtLinePrice.Text) ? 0 : sData.convertDoubleFromString(txtLinePrice.Text);
                double dblCurr = string.IsNullOrWhiteSpace(lblCurrencyCurr.Text) ? 1 : sData.convertDoubleFromString(lblCurrencyCurr.Text);
                // A zero rate leaves the foreign price unchanged and skips the net price
                // recalculation.
                if (dblCurr != 0)
                {

                    // The foreign price is formatted with the price decimal setting.
                    txtLineCurrencyPrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), (dblPrice / dblCurr));
                    GetNetPrice(false);
                }
            }
        }

        /// <summary>
        /// Recalculates when the field loses focus, so each keystroke does not trigger a
        /// conversion.
        /// </summary>
        private void txtLinePrice_Unfocused(object sender, FocusEventArgs e)
        {
            CalculateFromLocalCurrency();
        }

        /// <summary>
        /// Recalculates the local price from the foreign price when the foreign price field loses
        /// focus.
        /// </summary>
        private void txtForeignCurrency_Unfocused(object sender, FocusEventArgs e)
        {
            CalculateFromForeignCurrency();
        }
    }
}
