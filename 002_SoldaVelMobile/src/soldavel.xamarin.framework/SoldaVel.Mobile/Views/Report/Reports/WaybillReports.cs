/*
 * Shows a page of waybill report entries and opens the chosen report's parameter page. On
 * construction it hides both entries, then shows each one whose name appears in the authorized
 * report list from wReports. Tapping an entry builds a fresh eReportParameter with sales or
 * purchase settings, copies customer details from the constructor's parameters when they exist,
 * and pushes CustomerParameters. Pressing a favorite image hands the image and this page to
 * wFavoriteMenu.
 */
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.Mobile.Worker.Reports;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaybillReports : CustomControls.mCntPage
    {
        /// <summary>
        /// The constructor replaces this default with whatever it is given, which may be null, so
        /// the tap handlers check for null.
        /// </summary>
        eReportParameter _Parameters = new eReportParameter();
        public WaybillReports(eReportParameter Parameters)
        {
            _Parameters = Parameters;
            InitializeComponent();
            this.Title = "İrsaliye Raporları";
            // Must run after InitializeComponent, because it sets visibility on elements that the
            // XAML creates.
            SetAuthorized();
        }

        void SetAuthorized()
        {
            // Hiding first means only names returned by the list are shown; a null list leaves
            // both entries hidden.
            DisableAllReport();
            using (wReports wrk = new wReports())
            {
                List<string> _lstAuthorized = wrk.UserReportsForAuthorize();

                if (_lstAuthorized != null)
                {
                    foreach (string _reportName in _lstAuthorized)
                    {
                        switch (_reportName)
                        {
                            case "SatisIrsaliyeListesi":
                                this.stackSalesWaybill.IsVisible = true;
                                break;
                            case "AlisIrsaliyeListesi":
                                this.stackPurchWaybill.IsVisible = true;
                                break;
                            // These two names match a case but change no visibility.
                            case "BekleyenSatisIrsaliyeler":
                                break;
                            case "BekleyenAlisIrsaliyeler":
                                break;
                        }
                    }
                }
            }
        }

        void DisableAllReport()
        {
            this.stackSalesWaybill.IsVisible = false;
            this.stackPurchWaybill.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            // Restores the main stack that OnDisappearing hides on Android.
            this.stackMain.IsVisible = true;

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Hiding happens only on Android; other platforms keep the stack visible while away.
            if (Device.RuntimePlatform == "Android")
                this.stackMain.IsVisible = false;
            base.OnDisappearing();
        }

        async void TapSalesWaybill_Tapped(System.Object sender, System.EventArgs e)
        {
            eReportParameter _param = new eReportParameter();

            _param.ReportName = "IrsaliyeListesi";
            _param.PurchaseOrSales = 1; //Satış
            _param.DocumentType = 1; //Satış İrsaliyesi


            _param.IsEMailVisible = false;

            // Without constructor parameters, the customer code, name and email keep their
            // defaults from the new object.
            if (_Parameters != null)
            {
                _param.CustomerCode = _Parameters.CustomerCode;
                _param.CustomerName = _Parameters.CustomerName;
                _param.EmailAddress = _Parameters.EmailAddress;
            }
            await Navigation.PushAsync(new CustomerParameters(_param), true);
        }


        /// <summary>
        /// Same flow as the sales handler, but with PurchaseOrSales 0 and DocumentType 13.
        /// </summary>
        async void TapPurchWaybill_Tapped(System.Object sender, System.EventArgs e)
        {
            eReportParameter _param = new eReportParameter();

            _param.ReportName = "IrsaliyeListesi";
            _param.PurchaseOrSales = 0; //Alış
            _param.DocumentType = 13; //Alış İrsaliyesi

            _param.IsEMailVisible = false;
            if (_Parameters != null)
            {
                _param.CustomerCode = _Parameters.CustomerCode;
                _param.CustomerName = _Parameters.CustomerName;
                _param.EmailAddress = _Parameters.EmailAddress;
            }
            await Navigation.PushAsync(new CustomerParameters(_param), true);
        }

        void FavoriteImage_Pressed(System.Object sender, System.EventArgs e)
        {
            using (wFavoriteMenu wFavorite = new wFavoriteMenu())
            {
                // The as cast yields null when the sender is not an Image, so the press is
                // ignored.
                Image image = sender as Image;

                if (image != null)
                    wFavorite.ReportFavoriteImage_Pressed(image, this);
            }
        }
    }
}
