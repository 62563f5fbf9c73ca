/*
 * Shows a page of report entries that the current user is allowed to open. Every entry is hidden
 * first, and then only the ones named in the list returned by wReports are shown. Tapping an entry
 * builds an eReportParameter with that report's name and pushes an OtherReportParameters page.
 * Pressing a favorite image is handed to wFavoriteMenu along with this page.
 */
using System;
using System.Collections.Generic;
using SoldaVel.Mobile.Worker.Reports;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.Mobile.Helper;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherReports : mCntPage
    {
        #region Constructor

        public OtherReports()
        {
            InitializeComponent();
            Title = "Diğer Raporlar";
            // This must run after InitializeComponent, because it sets visibility on stack
            // controls that the XAML creates.
            SetAuthorized();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// set up user authorize
        /// </summary>
        private void SetAuthorized()
        {
            // Hiding everything first means that a null or empty list leaves no report visible.
            DisableAllReport();
            using (wReports workReports = new wReports())
            {
                List<string> reportList = workReports.UserReportsForAuthorize();
                if (reportList != null)
                {
                    foreach (string item in reportList)
                    {
                        // Names that match no case are ignored, and a repeated name only sets the
                        // same stack visible again.
                        switch (item)
                        {
                            case "SaticiGPSRapor":
                                stackSalesmanGPSReport.IsVisible = true;
                                break;

                            case "ZiyaretListesi":
                                stackVisitList.IsVisible = true;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// şuanki rapor grubunda gözükecek tüm menüleri gözükmez yapar.
        /// </summary>
        private void DisableAllReport()
        {
            stackSalesmanGPSReport.IsVisible = false;
            stackVisitList.IsVisible = false;
        }

        private async void TapSalesmanGPSReport_Tapped(object sender, EventArgs e)
        {
            eReportParameter reportParameter = new eReportParameter();
            // This name is the same string that SetAuthorized matches, so a visible entry opens
            // the report it was shown for.
            reportParameter.ReportName = "SaticiGPSRapor";
            reportParameter.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
            reportParameter.IsEMailVisible = false;
            await Navigation.PushAsync(new OtherReportParameters(reportParameter), true);
        }

        private async void TapVisitList_Tapped(object sender, EventArgs e)
        {
            eReportParameter reportParameter = new eReportParameter();
            reportParameter.ReportName = "ZiyaretListesi";
            // Unlike the GPS report, this one sets no salesman code.
            reportParameter.IsEMailVisible = false;
            await Navigation.PushAsync(new OtherReportParameters(reportParameter), true);
        }

        private void FavoriteImage_Pressed(object sender, EventArgs e)
        {
            //::worker
            using (wFavoriteMenu workFavotiteMenu = new wFavoriteMenu())
            {
                // Only an Image sender is passed on; any other sender does nothing, although the
                // worker is still created and disposed.
                if (sender is Image imageSender)
                {
                    workFavotiteMenu.ReportFavoriteImage_Pressed(imageSender, this);
                }
            }
            //::worker
        }

        #endregion Methods
    }
}
