/*
 * Collects the inputs for several stock reports, then either opens a ReportPage or an email popup
 * with them. The constructor fills the date presets and the warehouse picker. setElementScreenShow
 * then shows only the inputs that the report named in the passed eReportParameter uses, and it
 * seeds the dates. Stock codes are chosen through a popStockCard popup: the focused entry records
 * its slot in stockCardOrder, and the MessagingCenter handler registered in OnAppearing writes the
 * returned card into that slot. Both tap handlers copy the screen values into the same shared
 * eReportParameter object, validate per report, and then navigate.
 */
using DevExpress.Mobile.Core;
using Lottie.Forms;
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Specodes;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.Report;
using SoldaVel.Mobile.Model.Report.Stock.Balance;
using SoldaVel.Mobile.Model.Report.Stock.Cost;
using SoldaVel.Mobile.Model.Report.Stock.StockInWarehouse;
using SoldaVel.Mobile.Model.Report.Stock.TOPSALE_BUY;
using SoldaVel.Mobile.Model.Report.Stock.WareHouseBalance;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.SQLiteManager.Stock;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockParameters : mCntPage
    {
        /// <summary>
        /// Shared parameter object received from the caller. The tap handlers overwrite its fields
        /// and pass the same instance on, so values the user does not change keep what the caller
        /// put in.
        /// </summary>
        eReportParameter _Parameters = null;
        /// <summary>
        /// Tells the popStock handler which entry to fill: 1 for txtCardCode, 2 for txtCardCode2.
        /// It stays -1 until an entry is focused, and with -1 a returned card changes nothing.
        /// </summary>
        int stockCardOrder = -1;
        int specodeOrder = -1;
        /// <summary>
        /// Filled only for the StokEnvanter report. While it is null, the cost lookup in the tap
        /// handlers finds nothing and CostPrice keeps its incoming value.
        /// </summary>
        List<StockCost> _stockCost = null;
        /// <summary>
        /// The picker shows only the NAME values, so a selection is mapped back to its entry by
        /// matching the name. With duplicate names, the first entry wins.
        /// </summary>
        List<eWareHouse> _WarehouseList = null;
        List<eBranch> _BranchList = null;
        public StockParameters(eReportParameter Parameters)
        {
            // Must be set before GetWarehouseList and setElementScreenShow, because both read
            // ReportName from it.
            this._Parameters = Parameters;
            InitializeComponent();
            this.Title= "Rapor Parametreleri";

            // Assigning index 1 before 0 makes the last assignment a real change of index.
            // SelectionChanged can therefore fill both date pickers for index 0, even if the
            // control raises the event only on a change.
            List<string> dates = sData.DatePeriods();
            SegDateControl.ItemsSource = dates;
            SegDateControl.VisibleSegmentsCount = dates.Count;
            SegDateControl.SelectedIndex = 1;
            SegDateControl.SelectedIndex = 0;

            // Runs after InitializeComponent because it fills PickerWarehouseList.
            GetWarehouseList();
            // Preselects the active user's warehouse by matching NR, then selects it in the picker
            // by its NAME.
            eWareHouse wh = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(x => x.NR == SoldaVel.Mobile.Helper.sData.ActiveUser.UserDetail.Warehouse.NR);
            if (wh!=null)
                PickerWarehouseList.SelectedItem = wh.NAME;

            setElementScreenShow();

            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Turns the chosen preset index into two screen date strings with
        /// sData.GetDateStringForReport, then parses them back into the two date pickers.
        /// </summary>
        private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            string Date1 = "";
            string Date2 = "";

            sData.GetDateStringForReport(SegDateControl.SelectedIndex, out Date1, out Date2);

            dtDate1.Date = sData.DateTimeFromScreen(Date1);
            dtDate2.Date = sData.DateTimeFromScreen(Date2);
        }

        private void GetWarehouseList()
        {
            using (GeneralLocalDB db = new GeneralLocalDB())
            {
                _WarehouseList = db.GetWareHouseList();
                // For StokEnvanter only, a first entry with NR -1 is added ahead of the real
                // warehouses, and only when at least one warehouse exists.
                if (_Parameters.ReportName == "StokEnvanter" && _WarehouseList!=null && _WarehouseList.Count>0)
                {
                    _WarehouseList.Insert(0, new eWareHouse
                    {
                        NR = -1,
                        NAME = "Tüm Depolar"
                    });
                }

                // Rebuilds the picker from scratch, so the picker order matches _WarehouseList
                // order, including the inserted -1 entry.
                PickerWarehouseList.Items.Clear();
                if (_WarehouseList != null)
                {
                    foreach (eWareHouse wh in _WarehouseList)
                    {
                        PickerWarehouseList.Items.Add(wh.NAME);
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                // Subscribes on every appearance, and OnDisappearing removes the subscription, so
                // returning to the page leaves one handler. The popup sends the chosen eStockCard,
                // or null, under "popStock".
                MessagingCenter.Subscribe<popStockCard, eStockCard>(this, "popStock", (page, stock) =>
                {
                    if (stock != null)
                    {
                        // The slot was set by the focus handler before the popup opened. For
                        // example, after focusing txtCardCode2, stockCardOrder is 2, so the card
                        // fills txtCardCode2 and lblCardName2.
                        switch (stockCardOrder)
                        {
                            case 1:
                                txtCardCode.Text = stock.CODE;
                                lblCardName.Text = stock.NAME;
                                break;
                            case 2:
                                txtCardCode2.Text = stock.CODE;
                                lblCardName2.Text = stock.NAME;
                                break;
                        }
                    }
                    else
                    {
                        // A null card clears the slot. Clearing slot 1 also empties EmailAddress
                        // on the shared parameters; slot 2 leaves it unchanged.
                        switch (stockCardOrder)
                        {
                            case 1:
                                txtCardCode.Text = "";
                                lblCardName.Text = "";
                                _Parameters.EmailAddress = "";
                                break;
                            case 2:
                                txtCardCode2.Text = "";
                                lblCardName2.Text = "";
                                break;
                        }
                    }
                });
            }
            catch (Exception)
            {
            }

            sData.hideIndicator(indicator);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Removes the handler registered in OnAppearing so that messages are not handled
                // while the page is hidden.
                MessagingCenter.Unsubscribe<popStockCard, eStockCard>(this, "popStock");
                MessagingCenter.Unsubscribe<popSpecodes, eSpecodes>(this, "popSpecode");
            }
            catch (Exception)
            {
            }
            base.OnDisappearing();
        }

        /// <summary>
        /// Fills the date pickers for preset Type and then moves the segment control to the same
        /// index. If that raises SelectionChanged, the handler writes the same dates again.
        /// </summary>
        private void GetBeginnerDate(int Type)
        {
            string Date1 = "";
            string Date2 = "";

            sData.GetDateStringForReport(Type, out Date1, out Date2);

            dtDate1.Date = sData.DateTimeFromScreen(Date1);
            dtDate2.Date = sData.DateTimeFromScreen(Date2);
            SegDateControl.SelectedIndex = Type;
        }

        /// <summary>
        /// Shows or hides input groups for each report name and sets the starting date preset. Most
        /// reports start at preset 3, and StokEnvanter starts at 0. Report names not listed get the
        /// default layout with preset 3.
        /// </summary>
        void setElementScreenShow()
        {
            stackSendEmail.IsVisible = _Parameters.IsEMailVisible;

            switch (_Parameters.ReportName)
            {
                case "StokBakiye":
                    stackMainDate.IsVisible = false;
                    stackBaslangicTarih.IsVisible = false;
                    stackBitisTarih.IsVisible = false;
                    stackBalanceType.IsVisible = true;
                    stackCardCode.Padding = new Thickness(10, 10, 10, 0);

                    // The stock code passed in by the caller is copied into both card entries, so
                    // a report opened for one stock starts with that code as both the first and
                    // the second code.
                    txtCardCode.Text = _Parameters.StockCode;
                    lblCardName.Text = _Parameters.StockName;
                    txtCardCode2.Text = _Parameters.StockCode;
                    lblCardName2.Text = _Parameters.StockName;
                    GetBeginnerDate(3);
                    break;
                case "StokExtre":
                    txtCardCode.Text = _Parameters.StockCode;
                    lblCardName.Text = _Parameters.StockName;
                    stackCardCode2.IsVisible = false;
                    GetBeginnerDate(3);
                    break;
                case "UrunHangiDepolarda":
                    stackMainDate.IsVisible = false;
                    stackBaslangicTarih.IsVisible = false;
                    stackBitisTarih.IsVisible = false;
                    stackCardCode.Padding = new Thickness(10, 10, 10, 0);

                    txtCardCode.Text = _Parameters.StockCode;
                    lblCardName.Text = _Parameters.StockName;
                    txtCardCode2.Text = _Parameters.StockCode;
                    lblCardName2.Text = _Parameters.StockName;
                    GetBeginnerDate(3);
                    break;
                case "DepodakiUrunler":
                    stackMainDate.IsVisible = false;
                    stackBaslangicTarih.IsVisible = false;
                    stackBitisTarih.IsVisible = false;
                    stackWareHouseList.IsVisible = true;

                    txtCardCode.Text = _Parameters.StockCode;
                    lblCardName.Text = _Parameters.StockName;
                    txtCardCode2.Text = _Parameters.StockCode;
                    lblCardName2.Text = _Parameters.StockName;
                    GetBeginnerDate(3);
                    break;
                case "HareketGormeyenStoklar":
                    stackCardCode.IsVisible = false;
                    stackCardCode2.IsVisible = false;
                    GetBeginnerDate(3);
                    break;
                case "EncokSatilanStok":
                    stackCardCode.IsVisible = false;
                    stackCardCode2.IsVisible = false;
                    GetBeginnerDate(3);
                    break;
                case "EncokAlinanStok":
                    stackCardCode.IsVisible = false;
                    stackCardCode2.IsVisible = false;
                    GetBeginnerDate(3);
                    break;
                case "StokEnvanter":
                    stackMainDate.IsVisible = false;
                    stackBaslangicTarih.IsVisible = false;
                    stackBitisTarih.IsVisible = false;
                    stackEnvanterTip.Padding = new Thickness(10, 10, 10, 0);
                    stackEnvanterTip.IsVisible = true;
                    stackWareHouseList.IsVisible = true;

                    // Builds the cost method list for the inventory report, fills the picker by
                    // name and selects the first entry.
                    _stockCost = StockCost();
                    foreach (StockCost cost in _stockCost)
                    {
                        PickerCostList.Items.Add(cost.Name);
                    }
                    // Index 0 is always the first fixed entry from StockCost(), code "YOA",
                    // because the fixed entries come before any price lists.
                    PickerCostList.SelectedIndex = 0;
                    txtCardCode.Text = _Parameters.StockCode;
                    lblCardName.Text = _Parameters.StockName;
                    txtCardCode2.Text = _Parameters.StockCode;
                    lblCardName2.Text = _Parameters.StockName;
                    GetBeginnerDate(0);
                    break;
                default:
                    GetBeginnerDate(3);
                    break;
            }
        }

        private void dtDateBaz_DateSelected(object sender, DateChangedEventArgs e)
        {
        }
        private void frameDateBaz_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns three fixed cost methods followed by one entry for each stock price list from
        /// the local database. For example, with two price lists the picker gets five items, and
        /// the fourth has that first list's LISTNO as its code.
        /// </summary>
        List<StockCost> StockCost()
        {
            using (StockLocalDB db = new StockLocalDB())
            {
                List<StockCost> returnValue = new List<StockCost>();
                StockCost cost = new StockCost();

                cost.Code = "YOA";
                cost.Name = "YILLIK ORTALAMA ALIŞ";
                returnValue.Add(cost);
                cost = new StockCost();
                cost.Code = "SA-NET";
                cost.Name = "SON ALIŞ FİYATI (NET FİYAT)";
                returnValue.Add(cost);
                cost = new StockCost();
                cost.Code = "SA-BRUT";
                cost.Name = "SON ALIŞ FİYATI (BRÜT FİYAT)";
                returnValue.Add(cost);

                List<eStockPrice> priceList = db.StockPriceList();
                if (priceList != null && priceList.Count > 0)
                {
                    for (int i = 0; i < priceList.Count; i++)
                    {
                        cost = new StockCost();
                        // The list number becomes the code as text. The tap handlers later send it
                        // through CostPrice just like the fixed codes.
                        cost.Code = priceList[i].LISTNO.ToString();
                        cost.Name = priceList[i].LISTNAME;
                        returnValue.Add(cost);
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Shows the busy indicator, checks the server, copies the screen inputs into _Parameters
        /// and pushes a ReportPage whose second argument is the line type for the report. Every
        /// exit path hides the indicator again.
        /// </summary>
        private async void imgShowReport_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);

            // Stops before touching _Parameters if the server is unreachable, so a failed check
            // leaves the shared object unchanged.
            if (await sData.isServerConnected() == false)
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                return;
            }

            // The picker date goes to a string in the screen format and is parsed back with
            // DateTimeFromScreen, the same parser that fills the pickers from presets.
            _Parameters.Date1 = sData.DateTimeFromScreen(dtDate1.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.Date2 = sData.DateTimeFromScreen(dtDate2.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.StockCode = txtCardCode.Text;
            _Parameters.StockCode2 = txtCardCode2.Text;

            // A picker with no selection becomes an empty string, which matches no cost name, so
            // CostPrice keeps its previous value.
            string PickerCostText = PickerCostList.SelectedItem == null ? "" : PickerCostList.SelectedItem.ToString();
            StockCost Cost = _stockCost == null ? null : _stockCost.FirstOrDefault(x => x.Name == PickerCostText);
            if (Cost != null)
            {
                _Parameters.CostPrice = Cost.Code;
            }

            // The warehouse is resolved the same way. A match sets both the number and the name,
            // and NAME is stored as WarehouseCode. Choosing the NR -1 entry sends NR -1.
            string PickerWarehouseText = PickerWarehouseList.SelectedItem == null ? "" : PickerWarehouseList.SelectedItem.ToString();
            eWareHouse Warehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(f => f.NAME == PickerWarehouseText);
            if (Warehouse != null)
            {
                _Parameters.WarehouseNR = Warehouse.NR;
                _Parameters.WarehouseCode = Warehouse.NAME;
            }

            // The three toggles are independent, so any combination, including all or none, is
            // passed on.
            _Parameters.DebitBalance = rbDebitBalance.IsToggled;
            _Parameters.CreditBalance = rbCreditBalance.IsToggled;
            _Parameters.NoBalance = rbNoBalance.IsToggled;


            // Only these names open a ReportPage. Any other name, such as StokExtre, falls through
            // to hiding the indicator.
            switch (_Parameters.ReportName)
            {
                case "StokBakiye":
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockBalanceLines()));
                    break;
                case "DepodakiUrunler":
                    // DepodakiUrunler needs a warehouse. The check runs on the value after the
                    // picker step, so a value already present on _Parameters also passes.
                    if (string.IsNullOrWhiteSpace(_Parameters.WarehouseCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Depo kodu boş bırakılamaz..");
                        return;
                    }
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockWarehouseBalanceLines()));
                    break;
                case "UrunHangiDepolarda":
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockInWarehouseLines()));
                    break;
                case "HareketGormeyenStoklar":
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockBalanceLines()));
                    break;
                case "EncokSatilanStok":
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockTopSale_BuyLines()));
                    break;
                case "EncokAlinanStok":
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockTopSale_BuyLines()));
                    break;
                case "StokEnvanter":
                    await this.Navigation.PushAsync(new ReportPage(_Parameters, new eStockCostLines()));
                    break;
            }

            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Builds _Parameters in the same way as imgShowReport_Tapped, but marks it for email and
        /// opens the SendReportEmail popup instead of a report page.
        /// </summary>
        private async void imgSendEmail_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);

            if (await sData.isServerConnected() == false)
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                return;
            }

            // Set on the shared parameter object before validation and not reset in this method,
            // so it stays true even when validation returns early.
            _Parameters.SendEmail = true;
            _Parameters.Date1 = sData.DateTimeFromScreen(dtDate1.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.Date2 = sData.DateTimeFromScreen(dtDate2.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.StockCode = txtCardCode.Text;
            _Parameters.StockCode2 = txtCardCode2.Text;

            string PickerCostText = PickerCostList.SelectedItem == null ? "" : PickerCostList.SelectedItem.ToString();
            StockCost Cost = _stockCost == null ? null : _stockCost.FirstOrDefault(x => x.Name == PickerCostText);
            if (Cost != null)
            {
                _Parameters.CostPrice = Cost.Code;
            }

            string PickerWarehouseText = PickerWarehouseList.SelectedItem == null ? "" : PickerWarehouseList.SelectedItem.ToString();
            eWareHouse Warehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(x => x.NAME == PickerWarehouseText);
            if (Warehouse != null)
            {
                _Parameters.WarehouseNR = Warehouse.NR;
                _Parameters.WarehouseCode = Warehouse.NAME;
            }

            _Parameters.DebitBalance = rbDebitBalance.IsToggled;
            _Parameters.CreditBalance = rbCreditBalance.IsToggled;
            _Parameters.NoBalance = rbNoBalance.IsToggled;


            // Email requests validate StokExtre, which needs a stock code, and DepodakiUrunler,
            // which needs a warehouse. Every other report name goes straight to the popup.
            switch (_Parameters.ReportName)
            {
                case "StokExtre":
                    if (string.IsNullOrWhiteSpace(_Parameters.StockCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Stok kodu boş bırakılamaz..");
                        return;
                    }
                    break;
                case "DepodakiUrunler":
                    if (string.IsNullOrWhiteSpace(_Parameters.WarehouseCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Depo kodu boş bırakılamaz..");
                        return;
                    }
                    break;
            }

            await Navigation.PushPopupAsync(new SendReportEmail(_Parameters));
            sData.hideIndicator(indicator);
        }

        #region ShowHideIndicator
        void showIndicator()
        {
            indicator.IsVisible = true;
            indicator.IsBusy = true;
        }
        void hideIndicator()
        {
            indicator.IsVisible = false;
            indicator.IsBusy = false;
        }
        #endregion 

        #region CardEntryFocused
        /// <summary>
        /// Records slot 1 before opening the popup so that the popStock handler knows where to
        /// write the result. The current code is passed to the popup as a starting value.
        /// </summary>
        private async void txtCardCode_Focused(object sender, FocusEventArgs e)
        {
            stockCardOrder = 1;
            // Waits 50 ms after the focus event before the popup is pushed.
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popStockCard(txtCardCode.Text));
        }

        /// <summary>
        /// Same as the first entry, but for slot 2 and txtCardCode2.
        /// </summary>
        private async void txtCardCode2_Focused(object sender, FocusEventArgs e)
        {
            stockCardOrder = 2;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popStockCard(txtCardCode2.Text));
        }
        #endregion

        /// <summary>
        /// Sets the horizontal padding of the date group from the allocated size and device type.
        /// Other device types keep their padding.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            double pad = 0;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // On wide tablets, the padding centers a 500-unit band. For example, a width of
                // 800 gives (800 - 500) / 2 = 150 on each side.
                if (width > 500)
                {
                    pad = (width - 500) / 2;
                    stackDateGroup.Padding = new Thickness(pad, 10, pad, 15);
                }
                else
                {
                    // On narrower tablets, each side gets 5% of the width. For example, a width of
                    // 400 gives 20.
                    pad = width * 5 / 100;
                    stackDateGroup.Padding = new Thickness(pad, 10, pad, 15);
                }
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                // On phones, portrait gets 5% of the width on each side and landscape gets 10%.
                // For example, a landscape width of 700 gives 70.
                if (width < height)
                {
                    pad = width * 5 / 100;
                    stackDateGroup.Padding = new Thickness(pad, 10, pad, 15);
                }
                else
                {
                    pad = width * 10 / 100;
                    stackDateGroup.Padding = new Thickness(pad, 10, pad, 15);
                }
            }
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Each balance toggle flips only itself, and the tap handlers read the final states.
        /// </summary>
        private void rbDebitBalance_Tapped(object sender, EventArgs e)
        {
            rbDebitBalance.IsToggled = !rbDebitBalance.IsToggled;
        }

        private void rbCreditBalance_Tapped(object sender, EventArgs e)
        {
            rbCreditBalance.IsToggled = !rbCreditBalance.IsToggled;
        }

        private void rbNoBalance_Tapped(object sender, EventArgs e)
        {
            rbNoBalance.IsToggled = !rbNoBalance.IsToggled;
        }
    }
}
