/*
 * Loads a manager summary report for a date range and lets the user drill into cash, bank, check,
 * bond, invoice and order lists. The range comes from a preset period in the segmented control,
 * which fills both pickers, or from editing the pickers directly. Either way, GetReport validates
 * the range, checks the server and binds the result to stackMain. Each drill-down builds fresh
 * parameters from the current pickers, opens its page or shows a message, and keeps the busy
 * indicator visible while working.
 */
using Newtonsoft.Json;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.Report.FicheGeneral;
using SoldaVel.Mobile.Model.Report.Manager;
using SoldaVel.Mobile.Worker.Reports;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Report.Manager
{
    public partial class ManagerReport
    {
        SfSegmentedControl SegDateControl;
        DatePicker dtBeginDate;
        DatePicker dtEndDate;
        StackLayout stackDateGroup;
        StackLayout stackCashProcess;
        StackLayout stackBankProcess;
        StackLayout stackCheckProcess;
        StackLayout stackBondProcess;
        StackLayout stackInvoiceProcess;
        StackLayout stackOrderProcess;
        StackLayout stackMain;
        SfBusyIndicator indicator;

        /// <summary>
        /// True while code itself sets the pickers or segment items, so the DateSelected handlers
        /// skip reloading.
        /// </summary>
        bool isDateSetting;
        /// <summary>
        /// Holds the last successfully loaded report; a failed load clears the binding but leaves
        /// this value unchanged.
        /// </summary>
        eManagerMainReport _Report;

        public ManagerReport()
        {
            InitializeComponent();
            Title = "Yönetici Raporu";
            // VisibleSegmentsCount equals the period count, so every period is shown at once;
            // index 0 is selected last, after the flag is cleared, making the first period the
            // starting range.
            isDateSetting = true;
            var periods = sData.DatePeriods();
            SegDateControl.ItemsSource = periods;
            SegDateControl.VisibleSegmentsCount = periods.Count;
            isDateSetting = false;
            SegDateControl.SelectedIndex = 0;
        }

        private async void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            string date1 = "";
            string date2 = "";
            sData.GetDateStringForReport(SegDateControl.SelectedIndex, out date1, out date2);
            // Setting both pickers would raise two DateSelected events; the flag suppresses them
            // so the report loads once, below, with both dates already updated.
            isDateSetting = true;
            dtBeginDate.Date = sData.DateTimeFromScreen(date1);
            dtEndDate.Date = sData.DateTimeFromScreen(date2);
            isDateSetting = false;
            await GetReport();
        }

        private async void dtBeginDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Only direct user edits reload here; date changes made by the segment handler are
            // skipped.
            if (!isDateSetting)
                await GetReport();
        }

        private async void dtEndDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (!isDateSetting)
                await GetReport();
        }

        /// <summary>
        /// Each call builds a new object holding only the date part of each picker, so a page that
        /// changes its parameters does not affect the others.
        /// </summary>
        private eReportParameter NewParameters(string reportName)
        {
            eReportParameter _Parameters = new eReportParameter();
            _Parameters.ReportName = reportName;
            _Parameters.Date1 = dtBeginDate.Date.Date;
            _Parameters.Date2 = dtEndDate.Date.Date;
            _Parameters.IsEMailVisible = false;
            return _Parameters;
        }

        /// <summary>
        /// On failure this also hides the indicator, so callers can return at once; on success the
        /// indicator stays up for the caller to hide.
        /// </summary>
        private async Task<bool> ServerCheck()
        {
            if (await sData.isServerConnected())
                return true;
            sData.hideIndicator(indicator);
            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            return false;
        }

        private async Task GetReport()
        {
            // The range is checked before the indicator or any server call. Begin on the 10th with
            // end on the 9th only shows a message, while equal dates pass.
            if (dtEndDate.Date.Date < dtBeginDate.Date.Date)
            {
                sData.ShortMessage("Bitiş tarihi başlangıç tarihinden küçük olamaz.");
                return;
            }
            sData.showIndicator(indicator);
            if (!await ServerCheck())
                return;
            using (wReports wReport = new wReports())
            {
                // ReturnData is turned into text and parsed again as eManagerMainReport before
                // binding.
                eOperationResult<eManagerMainReport> result = await wReport.ManagerMainReport(NewParameters("ManagerMainReport"));
                if (result.IsSucceeded && result.ReturnData != null)
                {
                    _Report = JsonConvert.DeserializeObject<eManagerMainReport>(result.ReturnData.ToString());
                    stackMain.BindingContext = _Report;
                }
                else
                {
                    // Clearing the binding context keeps the previous range's figures from staying
                    // on screen beside the error message.
                    stackMain.BindingContext = null;
                    sData.ShortMessage(result.Message);
                }
            }
            sData.hideIndicator(indicator);
        }

        private async void TapCash_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            if (!await ServerCheck())
                return;
            var _Parameters = NewParameters("CashCardList");
            using (wReports wReport = new wReports())
            {
                var result = await wReport.cashCardList(_Parameters);
                // The list is parsed only from a succeeded result with data; otherwise it stays
                // null and the branch below reports it.
                var list = result.IsSucceeded && result.ReturnData != null ? JsonConvert.DeserializeObject<List<eCashCard>>(result.ReturnData.ToString()) : null;
                // A null or empty list shows the not-found text when the call succeeded, and the
                // server's message when it failed.
                if (list != null && list.Count > 0)
                    await Navigation.PushAsync(new mCashCardList(list, _Parameters));
                else
                    sData.ShortMessage(result.IsSucceeded ? "Kasa kartı bulunamadı." : result.Message);
            }
            // The indicator is hidden after PushAsync returns, whether a page was opened or a
            // message was shown.
            sData.hideIndicator(indicator);
        }

        private async void TapBank_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            if (!await ServerCheck())
                return;
            var _Parameters = NewParameters("BankCardList");
            using (wReports wReport = new wReports())
            {
                var result = await wReport.bankCardList(_Parameters);
                var list = result.IsSucceeded && result.ReturnData != null ? JsonConvert.DeserializeObject<List<eBankCard>>(result.ReturnData.ToString()) : null;
                if (list != null && list.Count > 0)
                    await Navigation.PushAsync(new mBankCardList(list, _Parameters));
                else
                    sData.ShortMessage(result.IsSucceeded ? "Banka kartı bulunamadı." : result.Message);
            }
            sData.hideIndicator(indicator);
        }

        private async void TapCheck_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            if (!await ServerCheck())
                return;
            var _Parameters = NewParameters("CheckSummary");
            using (wReports wReport = new wReports())
            {
                var result = await wReport.checkSummary(_Parameters);
                // Checks and bonds share the eManagerCheckBondSummary row type but come from
                // separate calls and open separate pages.
                var list = result.IsSucceeded && result.ReturnData != null ? JsonConvert.DeserializeObject<List<eManagerCheckBondSummary>>(result.ReturnData.ToString()) : null;
                if (list != null && list.Count > 0)
                    await Navigation.PushAsync(new mCheckSummary(list, _Parameters));
                else
                    sData.ShortMessage(result.IsSucceeded ? "Çek bulunamadı." : result.Message);
            }
            sData.hideIndicator(indicator);
        }

        private async void TapBond_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            if (!await ServerCheck())
                return;
            var _Parameters = NewParameters("BondSummary");
            using (wReports wReport = new wReports())
            {
                var result = await wReport.bondSummary(_Parameters);
                var list = result.IsSucceeded && result.ReturnData != null ? JsonConvert.DeserializeObject<List<eManagerCheckBondSummary>>(result.ReturnData.ToString()) : null;
                if (list != null && list.Count > 0)
                    await Navigation.PushAsync(new mBondSummary(list, _Parameters));
                else
                    sData.ShortMessage(result.IsSucceeded ? "Senet bulunamadı." : result.Message);
            }
            sData.hideIndicator(indicator);
        }

        private async void TapInvoice_Tapped(object sender, EventArgs e)
        {
            // Any answer other than the two option texts, such as cancelling, returns here without
            // a server call; the comparisons depend on these exact texts.
            string action = await DisplayActionSheet("Fatura Listesi", "Vazgeç", null, "Satış Faturaları", "Alış Faturaları");
            if (action != "Satış Faturaları" && action != "Alış Faturaları")
                return;
            var _Parameters = NewParameters("FaturaListesi");
            // Sales maps to PurchaseOrSales 1 and DocumentType 63, and purchase maps to 0 and 0.
            _Parameters.PurchaseOrSales = action == "Satış Faturaları" ? 1 : 0;
            _Parameters.DocumentType = action == "Satış Faturaları" ? 63 : 0;
            await ShowFicheList(_Parameters);
        }

        private async void TapOrder_Tapped(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Sipariş Listesi", "Vazgeç", null, "Satış Siparişleri", "Alış Siparişleri");
            if (action != "Satış Siparişleri" && action != "Alış Siparişleri")
                return;
            var _Parameters = NewParameters("SiparisListesi");
            _Parameters.PurchaseOrSales = action == "Satış Siparişleri" ? 1 : 0;
            // Unlike invoices, DocumentType here is 0 for sales and 1 for purchase orders.
            _Parameters.DocumentType = action == "Satış Siparişleri" ? 0 : 1;
            await ShowFicheList(_Parameters);
        }

        private async Task ShowFicheList(eReportParameter _Parameters)
        {
            sData.showIndicator(indicator);
            // Nothing is fetched here: ReportPage receives the parameters and a new eTempFiche,
            // and the indicator is hidden once the push returns.
            if (!await ServerCheck())
                return;
            await Navigation.PushAsync(new ReportPage(_Parameters, new eTempFiche()));
            sData.hideIndicator(indicator);
        }
    }
}
