/*
 * Shows a menu of stock reports for an optional stock card, revealing only the report rows whose
 * names appear in the current user's authorization list, and opens a parameter page for the chosen
 * report. The constructor stores the card, loads the XAML layout and then runs the authorization
 * pass, which first hides every row and then shows the rows matched by name. Each tap handler
 * builds a report parameter object, copies the card's code and name when a card was given, sets
 * the report name and pushes the parameter page. The favorite image handler passes the pressed
 * image and this page to the favorite menu worker.
 */
using System;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.Mobile.Worker.Reports;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockReports : mCntPage
    {
        #region [Define] 

        /// <summary>
        /// The card the page was opened for; it may be null, in which case the tap handlers leave
        /// stock code and name unset and the parameter page receives only the report name.
        /// </summary>
        private eStockCard _Card;

        #endregion [Define]

        #region [ ** Page Prototype Function ** ]

        public StockReports(eStockCard Card)
        {
            this._Card = Card;
            Icon = "reportsCard.png";
            // InitializeComponent must run before SetAuthorized, because the stack layouts that
            // SetAuthorized toggles are created by the XAML load and would still be null before
            // it.
            InitializeComponent();
            SetAuthorized();
        }
        
        /// <summary>
        /// Bir sayfanın ekranda görünmesinden hemen önce çağrılır
        /// </summary>
        protected override void OnAppearing()
        {
            // Makes the main layout visible each time the page appears, undoing the hide that
            // OnDisappearing applies on Android.
            stackMain.IsVisible = true;
            base.OnAppearing();
        }
        
        /// <summary>
        /// Bir sayfanın ekrandan kalkmasından hemen sonra çağrılır.
        /// </summary>
        protected override void OnDisappearing()
        {
            // The main layout is hidden on leaving only on Android; on other platforms it stays
            // visible between appearances.
            if (Device.RuntimePlatform == Device.Android)
                stackMain.IsVisible = false;
            
            base.OnDisappearing();
        }
        #endregion [ ** Page Prototype Function ** ]

        #region [Form Funtions]

        /// <summary>
        /// Kullanıcı yetkileri kontrol ederek Ekranda raporları listeler
        /// </summary>
        private void SetAuthorized()
        {
            // Hiding every row first means a report missing from the user's list stays hidden, and
            // a null or empty list leaves no report row visible at all.
            DisableAllReport();

            using (var workDB = new wReports())
            {
                var lstReports = workDB.UserReportsForAuthorize();
                if (lstReports != null)
                {
                    foreach (var item in lstReports)
                    {
                        // Matching is by exact, case-sensitive string; unknown names are ignored
                        // and a duplicate name just sets the same row visible again. Example: a
                        // list of "StokBakiye" and "EncokSatilanStok" shows only the balance row
                        // and the best-selling row.
                        switch (item)
                        {
                            case "StokBakiye":
                                stackBakiyeListe.IsVisible = true;
                                break;
                            case "StokEnvanter":
                                stackEnvanterRapor.IsVisible = true;
                                break;
                            case "UrunHangiDepolarda":
                                stackDepoKartBakiye.IsVisible = true;
                                break;
                            case "DepodakiUrunler":
                                stackKartDepoBakiye.IsVisible = true;
                                break;
                            case "HareketGormeyenStoklar":
                                stackHareketGormeyenStoklar.IsVisible = true;
                                break;
                            case "EncokSatilanStok":
                                stackEncokSatilan.IsVisible = true;
                                break;
                            case "EncokAlinanStok":
                                stackEnCokAlinan.IsVisible = true;
                                break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Ekrandaki bütün raporları Visible=False yapar.
        /// </summary>
        private void DisableAllReport()
        {
            // This list must cover every row the switch in SetAuthorized can show, or a row left
            // out here keeps whatever visibility the XAML gave it.
            stackBakiyeListe.IsVisible = false;
            stackEnvanterRapor.IsVisible = false;
            stackKartDepoBakiye.IsVisible = false;
            stackDepoKartBakiye.IsVisible = false;
            stackHareketGormeyenStoklar.IsVisible = false;
            stackEnCokAlinan.IsVisible = false;
            stackEncokSatilan.IsVisible = false;
        }
        #endregion [Form Funtions]

        #region [Element Events]
        
        /// <summary>
        /// Stok Bakiye raporuna gider
        /// </summary>
        private async void TapItemBalance_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            // The same string that made this row visible in SetAuthorized identifies the report to
            // the parameter page.
            para.ReportName = "StokBakiye";
            await Navigation.PushAsync(new StockParameters(para));
        }
        
        /// <summary>
        /// Stok Envanter raporuna gider
        /// </summary>
        private async void TapItemEnvanter_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            para.ReportName = "StokEnvanter";
            await Navigation.PushAsync(new StockParameters(para));
        }
        
        /// <summary>
        /// Karttaki Ürünün Hangi Depolarda Bulunduğu Raporuna Gider
        /// </summary>
        private async void TapItemWhichWarehouse_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            // This key shows the row named stackDepoKartBakiye in SetAuthorized, while the next
            // handler's key shows stackKartDepoBakiye.
            para.ReportName = "UrunHangiDepolarda";
            await Navigation.PushAsync(new StockParameters(para));
        }
        
        /// <summary>
        /// Depo Bakiye Raporuna Gider
        /// </summary>
        private async void TapWarehouseBalance_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            // Although the handler is named for warehouse balance, it sends the "DepodakiUrunler"
            // key, which SetAuthorized maps to stackKartDepoBakiye.
            para.ReportName = "DepodakiUrunler";
            await Navigation.PushAsync(new StockParameters(para));
        }
        
        /// <summary>
        /// Satılmayan Ürünler Raporuna Gider
        /// </summary>
        private async void TapStockNotSales_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            // The report name sent here is the key for the stock-without-movement row, and it also
            // sets StockCode when a card was given.
            para.ReportName = "HareketGormeyenStoklar";
            await Navigation.PushAsync(new StockParameters(para));
        }
        
        /// <summary>
        /// En çok satılan ürünler Raporuna Gider
        /// </summary>
        private async void TapTopStocksSales_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            para.ReportName = "EncokSatilanStok";
            await Navigation.PushAsync(new StockParameters(para));
        }
        
        /// <summary>
        /// En Çok Alınan Ürünler Raporuna Gider
        /// </summary>
        private async void TapTopStocksBuy_Tapped(object sender, EventArgs e)
        {
            eReportParameter para = new eReportParameter();
            if (_Card != null)
            {
                para.StockCode = _Card.CODE;
                para.StockName = _Card.NAME;
            }
            // The spelling "EncokAlinanStok" must match the switch case exactly; it controls
            // stackEnCokAlinan, whose name differs in letter case.
            para.ReportName = "EncokAlinanStok";
            await Navigation.PushAsync(new StockParameters(para));
        }

        /// <summary>
        /// Seçilen Raporu favori menü içerisine ekler.
        /// </summary>
        private void FavoriteImage_Pressed(object sender, EventArgs e)
        {
            using (var workDB = new wFavoriteMenu())
            {
                // The as cast gives null when the sender is not an Image, in which case nothing is
                // added; the worker is disposed when the using block ends in either case.
                var item = sender as Image;
                if (item != null)
                    workDB.ReportFavoriteImage_Pressed(item, this);
            }
        }

        #endregion [Element Events]
    }
}
