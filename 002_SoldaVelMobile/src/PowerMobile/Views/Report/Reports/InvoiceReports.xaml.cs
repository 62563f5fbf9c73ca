/*
 * Builds an invoice-report menu page that shows only the sales and purchase invoice entries the
 * current user is authorized for. Tapping an entry opens a customer-parameter page with report
 * parameters set for that list. The constructor stores the incoming parameters and builds the UI,
 * then hides both entries before re-showing the authorized ones. Customer code, name and email are
 * copied from the constructor's parameters when they are present.
 */
using System;
using System.Collections.Generic;

using SoldaVel.Mobile.Worker.Reports;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.EntityMain.Report;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.CustomControls;

namespace SoldaVel.Mobile.Views.Report.Reports
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class InvoiceReports : mCntPage
  {
    /// <summary>
    /// May be null, in which case the tap handlers leave the customer fields unset.
    /// </summary>
    eReportParameter _Parameters = null;
    public InvoiceReports(eReportParameter Parameters)
    {
      _Parameters = Parameters;
      InitializeComponent();
      Title = "Fatura Raporları";
      // Must run after InitializeComponent, because it sets visibility on stacks that the XAML
      // creates.
      SetAuthorized();
    }

    private void SetAuthorized()
    {
      // Raporların Tümünü Disable Hale Getirir...
      DisableAllReport();

      using (wReports _wReport = new wReports())
      {
        // Names matching neither case are ignored, and a null list leaves both entries hidden.
        List<string> lstReports = _wReport.UserReportsForAuthorize();
        if (lstReports != null)
        {
          foreach (string reportName in lstReports)
          {
            switch (reportName)
            {
              case "SatisFaturaListesi":
                {
                  this.stackSalesInvoice.IsVisible = true;
                  break;
                }
              case "AlisFaturaListesi":
                {
                  this.stackPurchInvoice.IsVisible = true;
                  break;
                }
            }
          }
        }
      }
    }

    private void DisableAllReport()
    {
      stackSalesInvoice.IsVisible = false;
      stackPurchInvoice.IsVisible = false;
    }

    protected override void OnAppearing()
    {
      stackMain.IsVisible = true;

      base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
      // On Android the main stack is hidden when the page is left and shown again in OnAppearing.
      if (Device.RuntimePlatform == "Android")
      {
        stackMain.IsVisible = false;
      }

      base.OnDisappearing();
    }

    private async void TapSalesInvoice_Tapped(object sender, EventArgs e)
    {
      eReportParameter _tmpReportParameter = new eReportParameter();
      _tmpReportParameter.ReportName = "FaturaListesi";
      // The sales list uses PurchaseOrSales 1 and DocumentType 63, while the purchase handler
      // below uses 0 and 0.
      _tmpReportParameter.PurchaseOrSales = 1;
      _tmpReportParameter.DocumentType = 63;
      _tmpReportParameter.IsEMailVisible = false;

      if (_Parameters != null)
      {
        _tmpReportParameter.CustomerCode = _Parameters.CustomerCode;
        _tmpReportParameter.CustomerName = _Parameters.CustomerName;
        _tmpReportParameter.EmailAddress = _Parameters.EmailAddress;
      }

      await Navigation.PushAsync(new CustomerParameters(_tmpReportParameter));
    }

    private async void TapPurchInvoice_Tapped(object sender, EventArgs e)
    {
      var _tmpReportParameter = new eReportParameter();
      _tmpReportParameter.ReportName = "FaturaListesi";
      _tmpReportParameter.PurchaseOrSales = 0;
      _tmpReportParameter.DocumentType = 0;
      _tmpReportParameter.IsEMailVisible = false;

      if (_Parameters != null)
      {
        _tmpReportParameter.CustomerCode = _Parameters.CustomerCode;
        _tmpReportParameter.CustomerName = _Parameters.CustomerName;
        _tmpReportParameter.EmailAddress = _Parameters.EmailAddress;
      }

      await Navigation.PushAsync(new CustomerParameters(_tmpReportParameter));
    }

    private void FavoriteImage_Pressed(object sender, EventArgs e)
    {
      using (wFavoriteMenu _wMenu = new wFavoriteMenu())
      {
        // Only Image senders are forwarded, so any other sender does nothing.
        Image tmpImg = sender as Image;
        if (tmpImg != null)
        {
          _wMenu.ReportFavoriteImage_Pressed(tmpImg, this);
        }
      }
    }
  }
}
