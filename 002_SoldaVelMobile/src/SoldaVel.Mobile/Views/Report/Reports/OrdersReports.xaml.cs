/*
 * Shows the order report entries the current user may open, then forwards a tapped entry to the
 * customer parameter page. The constructor hides all four entry stacks, then asks wReports for the
 * user's report names and reveals only the matching ones. Each tap handler builds a fresh
 * eReportParameter with a report name and a purchase/sales flag, copies customer details from the
 * constructor argument when one was given, and pushes CustomerParameters. The main stack is
 * re-shown on every appearance because on Android it is hidden on leaving.
 */
using SoldaVel.EntityMain.Report;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Worker.Reports;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.Mobile.CustomControls;

namespace SoldaVel.Mobile.Views.Report.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersReports : mCntPage
    {
        /// <summary>
        /// May be null; only its customer code, name and e-mail address are read, and only by the
        /// tap handlers.
        /// </summary>
        private eReportParameter _Parameters;

        public OrdersReports(eReportParameter Parameters)
        {
            _Parameters = Parameters;                        

            InitializeComponent();
            Title = "Sipariş Raporları";
            // Must follow InitializeComponent, because it sets the XAML-named stacks, which do not
            // exist before then.
            SetAuthorized();            
        }

        #region "Methods"

        private void SetAuthorized()
        {
            // Hiding everything first means a null list, an empty list, or names matching no case
            // leave every entry hidden.
            DisableAllReport();

            using (wReports wrkReports = new wReports())
            {
                var UserReports = wrkReports.UserReportsForAuthorize();

                if (UserReports != null)
                {
                    // Names are matched exactly and case-sensitively, so a duplicate name only
                    // repeats the same assignment.
                    foreach (var item in UserReports)
                    {
                        switch (item)
                        {
                            case "SatisSiparisListesi":
                                stackSalesOrder.IsVisible = true;
                                break;
                            case "AlisSiparisListesi":
                                stackPurchOrder.IsVisible = true;
                                break;
                            case "BekleyenSatisSiparisler":
                                stackWaitingOrderSales.IsVisible = true;
                                break;
                            case "BekleyenAlisSiparisler":
                                stackWaitingOrderPurch.IsVisible = true;
                                break;
                        }
                    }
                }
            }
        }
        private void DisableAllReport()
        {
            stackSalesOrder.IsVisible = false;
            stackPurchOrder.IsVisible = false;
            stackWaitingOrderSales.IsVisible = false;
            stackWaitingOrderPurch.IsVisible = false;
        }

        #endregion


        #region Overrides

        protected override void OnAppearing()
        {
            // Undoes the hiding done in OnDisappearing on Android; on other platforms the stack is
            // already visible.
            stackMain.IsVisible = true;

            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Only Android hides the content when the page is left, so a returning page starts
            // hidden until OnAppearing runs.
            if (Device.RuntimePlatform == Device.Android)
            {
                stackMain.IsVisible = false;
            }

            base.OnDisappearing();
        }

        #endregion


        private async void TapSalesOrder_Tapped(object sender, EventArgs e)
        {
            // A new object per tap keeps settings from one navigation out of the next, since the
            // pushed page receives this instance.
            eReportParameter _Params = new eReportParameter();

            _Params.ReportName = "SiparisListesi";
            // The sales handlers pass 1 and the purchase handlers pass 0; the document type
            // differs the same way, 0 for sales and 1 for purchase.
            _Params.PurchaseOrSales = 1;
            _Params.DocumentType = 0;
            _Params.IsEMailVisible = false;
            // Without a constructor argument the customer fields keep whatever defaults
            // eReportParameter gives them.
            if (_Parameters != null)
            {
                _Params.CustomerCode = _Parameters.CustomerCode;
                _Params.CustomerName = _Parameters.CustomerName;
                _Params.EmailAddress = _Parameters.EmailAddress;
            }
            await Navigation.PushAsync(new CustomerParameters(_Params));
        }
        private async void TapPurchOrder_Tapped(object sender, EventArgs e)
        {
            eReportParameter _Params = new eReportParameter();

            _Params.ReportName = "SiparisListesi";
            _Params.PurchaseOrSales = 0;
            _Params.DocumentType = 1;
            _Params.IsEMailVisible = false;
            if (_Parameters != null)
            {
                _Params.CustomerCode = _Parameters.CustomerCode;
                _Params.CustomerName = _Parameters.CustomerName;
                _Params.EmailAddress = _Parameters.EmailAddress;
            }
            await Navigation.PushAsync(new CustomerParameters(_Params));
        }
        private async void TapPendingOrderSales_Tapped(object sender, EventArgs e)
        {
            eReportParameter _Params = new eReportParameter();

            // Unlike the order list handlers, the pending order handlers never set DocumentType,
            // so it keeps its default.
            _Params.ReportName = "BekleyenSiparisler";
            _Params.PurchaseOrSales = 1;
            _Params.IsEMailVisible = false;
            if (_Parameters != null)
            {
                _Params.CustomerCode = _Parameters.CustomerCode;
                _Params.CustomerName = _Parameters.CustomerName;
                _Params.EmailAddress = _Parameters.EmailAddress;
            }
            await Navigation.PushAsync(new CustomerParameters(_Params));
        }
        private async void TapPendingOrderPurch_Tapped(object sender, EventArgs e)
        {
            eReportParameter _Params = new eReportParameter();

            _Params.ReportName = "BekleyenSiparisler";
            // Same as the pending sales handler except for the purchase flag 0.
            _Params.PurchaseOrSales = 0;
            _Params.IsEMailVisible = false;
            if (_Parameters != null)
            {
                _Params.CustomerCode = _Parameters.CustomerCode;
                _Params.CustomerName = _Parameters.CustomerName;
                _Params.EmailAddress = _Parameters.EmailAddress;
            }
            await Navigation.PushAsync(new CustomerParameters(_Params));
        }


        private void FavoriteImage_Pressed(object sender, EventArgs e)
        {
            using (wFavoriteMenu wrkFavoriteMenu = new wFavoriteMenu())
            {
                // The 'as' cast yields null for a sender that is not an Image, and the tap is then
                // ignored.
                Image ImageSender = sender as Image;

                if (ImageSender != null)
                {
                    wrkFavoriteMenu.ReportFavoriteImage_Pressed(ImageSender, this);
                }
            }
        }
    }
}
