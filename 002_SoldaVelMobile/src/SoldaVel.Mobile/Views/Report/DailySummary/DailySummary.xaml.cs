/*
 * Shows daily totals from a list of eDailySummary rows passed to the constructor. The list is
 * stored in a field and read only when the page appears, so every OnAppearing recomputes all
 * totals from the same list. Rows are split by IOCODE 1 and 2 and summed per PROCESS code into
 * labels. The two groups then combine into one cash summary line.
 */
using SoldaVel.EntityMain.Report.DailySummary;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.DailySummary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailySummary : CustomControls.mCntPage
    {
        /// <summary>
        /// Holds the caller's list reference as given and is read again on each appearance of the
        /// page.
        /// </summary>
        List<eDailySummary> _dailyList;

        public DailySummary(List<eDailySummary> summary)
        {
            // The list is stored before InitializeComponent but used only in OnAppearing, once the
            // XAML labels exist.
            _dailyList = summary;
            InitializeComponent();
            Title = "Özet";
        }

        protected override void OnAppearing()
        {
            SetTotals(_dailyList);
            base.OnAppearing();
        }

        private void SetTotals(List<eDailySummary> list)
        {
            // A null or empty list leaves every label, including the cash summary, at its existing
            // text.
            if (list !=null && list.Count>0)
            {
                // Rows whose IOCODE is neither 1 nor 2 fall into neither group and are ignored.
                var _purchsales = list.Where(f => f.IOCODE == 1).ToList();

                var _purchcosts = list.Where(f => f.IOCODE == 2).ToList();

                double _totalfinyear = 0, _totalpurchsaleadvs = 0;
                if (_purchsales != null && _purchsales.Count>0)
                {
                    // Each PROCESS total is 0 when no row matches its code.
                    var _sales= _purchsales.Where(f => f.PROCESS == "F").Sum(f => f.TOTAL);

                    var _geenierasales= _purchsales.Where(f => f.PROCESS =="KK").Sum(f => f.TOTAL);

                    var _cashcollectionsales= _purchsales.Where(f => f.PROCESS =="N").Sum(f => f.TOTAL);

                    var _contractprepaysales = _purchsales.Where(f => f.PROCESS == "O").Sum(f => f.TOTAL);

                    // These two labels are written only for a positive total, so otherwise they
                    // keep their previous text.
                    if (_contractprepaysales > 0)
                    {
                        lblContractPrepaymentInvoice.Text = _contractprepaysales.ToString("N2");

                        lblContractPrepaymentCollection.Text= _contractprepaysales.ToString("N2");
                    }

                    var _invoicecollectsales = _purchsales.Where(f => f.PROCESS == "FTR").Sum(f => f.TOTAL);

                    var _webinvoice = _purchsales.Where(f => f.PROCESS == "WEB").Sum(f => f.TOTAL);

                    // F total minus the N and KK totals, for example 500 - (300 + 150) = 50.
                    var _diffsales = _sales - (_cashcollectionsales + _geenierasales);

                    // F and KK rows are displayed but are not part of this income total.
                    _totalfinyear = _cashcollectionsales +_contractprepaysales +_invoicecollectsales +_webinvoice ;

                    lblSalesInvoice.Text = _sales.ToString("N2");

                    lblCreditCardTotal.Text = _geenierasales.ToString("N2");

                    lblCashCollection.Text = _cashcollectionsales.ToString("N2");

                    lblInvoiceCollection.Text = _invoicecollectsales.ToString("N2");

                    lblWebTLCollection.Text = _webinvoice.ToString("N2");

                    lblSalesDifferent.Text = _diffsales.ToString("N2");
                }

                if (_purchcosts != null && _purchcosts.Count > 0)
                {
                    var _purchservices = _purchcosts.Where(f => f.PROCESS == "F1").Sum(f => f.TOTAL);
                    var _purchinvoice = _purchcosts.Where(f => f.PROCESS == "F2").Sum(f => f.TOTAL);
                    var _returnedinvoice = _purchcosts.Where(f => f.PROCESS == "F3").Sum(f => f.TOTAL);
                    var _cashpayment = _purchcosts.Where(f => f.PROCESS == "N").Sum(f => f.TOTAL);
                    var _advancepayment = _purchcosts.Where(f => f.PROCESS == "A").Sum(f => f.TOTAL);

                    // F1 and A are left out of this difference but count toward the outgoing total
                    // below.
                    var _diff = _purchinvoice + _returnedinvoice - _cashpayment;

                    _totalpurchsaleadvs = _purchservices + _cashpayment +_advancepayment; 

                    lblPurchServices.Text = _purchservices.ToString("N2");
                    lblPurchInvoice.Text= _purchinvoice.ToString("N2");
                    lblReturnedInvoice.Text = _returnedinvoice.ToString("N2");
                    lblCashPayment.Text = _cashpayment.ToString("N2");
                    lblAdvancePayment.Text = _advancepayment.ToString("N2");
                    lblPurchDiffrent.Text = _diff.ToString("N2");
                }

                // Income minus outgoing, where a group with no rows adds 0. For example, N 100 + O
                // 20 + FTR 30 + WEB 0 = 150, against F1 40 + N 50 + A 10 = 100, gives 50 formatted
                // with N2 in the current culture.
                lblCashSummary.Text = "Kasa Özeti : " + ((_totalfinyear - _totalpurchsaleadvs).ToString("N2"));
            }
        }
    }
}
