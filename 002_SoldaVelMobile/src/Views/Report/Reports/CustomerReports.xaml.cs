/*
 * Builds a customer report menu page whose entries are shown or hidden by the user's report
 * permissions and by whether a customer card was supplied. The constructor hides every entry,
 * reveals those named in the permission list, then hides a further set depending on the card, so
 * the card rules win over permissions. Each tap handler packs the card's code, name and email into
 * an eReportParameter and pushes a follow-up page. Some handlers push a parameter page under a
 * fixed report name, and others push a sub-menu or delegate to a menu worker. The favorite icon is
 * also loaded onto the page's main stack.
 */
using System;
using System.Collections.Generic;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.Mobile.Worker.Reports;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerReports : mCntPage
    {
        /// <summary>
        /// Customer card the page was opened for, which may be null; it decides which entries stay
        /// hidden and whether the report parameters carry customer fields.
        /// </summary>
        private eCustomerCard _Card;

        /// <summary>
        /// Card may be null, giving a page with no customer fields filled in.
        /// </summary>
        public CustomerReports(eCustomerCard Card)
        {
            _Card = Card;
            Icon = (FileImageSource)"reportsCard.png";
            // Must run before the visibility calls below, because the stack controls they set are
            // created here.
            InitializeComponent();
            // Permissions are applied first so that the card-based hiding in SetReportItemVisible
            // can override them; swapping these two calls would let permissions re-show entries
            // that the card rules hide.
            SetAuthorized();
            SetReportItemVisible();
            LoadFavoriteIcon();
        }

        private void SetAuthorized()
        {
            // Starts from a fully hidden menu, so any report not named in the permission list
            // stays hidden.
            DisableAllReport();
            using (wReports wReport = new wReports())
            {
                List<string> pReportControl = wReport.UserReportsForAuthorize();
                // A null list returns early and leaves every entry hidden, the same result as an
                // empty list.
                if (pReportControl == null) return;
                // Names not matched by a case are ignored, and repeated names only set the same
                // flag again.
                foreach (var _item in pReportControl)
                {
                    switch (_item)
                    {
                        case "CariBakiyeListe":
                            stackBakiyeListe.IsVisible = true;
                            break;
                        case "CariExtre":
                            stackExtre.IsVisible = true;
                            break;
                        case "StokluCariExtre":
                            stackExtreWithStock.IsVisible = true;
                            break;

                        case "CariHareketListe":
                            stackHareketListesi.IsVisible = true;
                            break;
                        case "YapilacakTahsilatlar":
                            stackYapilacakTahsilatlar.IsVisible = true;
                            break;
                        case "YapilacakOdemeler":
                            stackYapilacakOdemeler.IsVisible = true;
                            break;
                        case "CariStokTercihSatis":
                            stackEnCokStokSatis.IsVisible = true;
                            break;
                        case "CariStokTercihAlim":
                            stackEnCokStokAlim.IsVisible = true;
                            break;
                        case "HareketGormeyenCariler":
                            stackHareketGormeyenCariler.IsVisible = true;
                            break;
                        case "EncokSatisYapilanCari":
                            stackEnCokSatis.IsVisible = true;
                            break;
                        case "EncokAlimYapilanCari":
                            stackEnCokAlis.IsVisible = true;
                            break;
                        // One permission reveals two entries, because checks and bonds share this
                        // report name and are told apart later by GeneralCode.
                        case "MusteriCekSenetListe":
                            stackAcikCekler.IsVisible = true;
                            stackAcikSenetler.IsVisible = true;
                            break;


                        // Several permissions map to one sub-menu entry: either the sales or the
                        // purchase invoice permission is enough to show the invoices entry, and
                        // the waybill and order entries below work the same way.
                        case "SatisFaturaListesi":
                            stackFaturalar.IsVisible = true;
                            break;
                        case "AlisFaturaListesi":
                            stackFaturalar.IsVisible = true;
                            break;


                        case "SatisIrsaliyeListesi":
                            stackIrsaliyeler.IsVisible = true;
                            break;
                        case "AlisIrsaliyeListesi":
                            stackIrsaliyeler.IsVisible = true;
                            break;
                        case "FaturaKesilmeyenIrsaliyeler":
                            stackIrsaliyeler.IsVisible = true;
                            break;


                        case "SatisSiparisListesi":
                            stackSiparisler.IsVisible = true;
                            break;
                        case "AlisSiparisListesi":
                            stackSiparisler.IsVisible = true;
                            break;
                        case "BekleyenSiparisler":
                            stackSiparisler.IsVisible = true;
                            break;
                        case "FaturaKesilmeyenSiparisler":
                            stackSiparisler.IsVisible = true;
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Hides each permission-controlled entry; a new entry added to SetAuthorized also needs a
        /// line here, or it stays visible by default whatever the permissions are.
        /// </summary>
        private void DisableAllReport()
        {
            stackAcikCekler.IsVisible = false;
            stackAcikSenetler.IsVisible = false;
            stackBakiyeListe.IsVisible = false;
            stackEnCokAlis.IsVisible = false;
            stackHareketGormeyenCariler.IsVisible = false;
            stackEnCokSatis.IsVisible = false;
            stackEnCokStokSatis.IsVisible = false;
            stackEnCokStokAlim.IsVisible = false;
            stackExtre.IsVisible = false;
            stackExtreWithStock.IsVisible = false;
            stackFaturalar.IsVisible = false;
            stackIrsaliyeler.IsVisible = false;
            stackHareketListesi.IsVisible = false;
            stackSiparisler.IsVisible = false;
            stackYapilacakTahsilatlar.IsVisible = false;
            stackYapilacakOdemeler.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            // Reverses the Android-only hiding done in OnDisappearing, so the main stack shows
            // again when the page returns.
            stackMain.IsVisible = true;
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Only Android hides the main stack on leaving; on other platforms it stays visible.
            if (Device.RuntimePlatform == "Android")
            {
                stackMain.IsVisible = false;
            }
            base.OnDisappearing();
        }
        /// <summary>
        /// Runs after SetAuthorized and can only hide entries, never show them. With a card, for
        /// example, a permitted balance list is still hidden.
        /// </summary>
        private void SetReportItemVisible()
        {
            // With a card, the balance list, top purchase, top sales and no-transaction entries
            // are hidden.
            if (_Card != null)
            {
                stackBakiyeListe.IsVisible = false;
                stackEnCokAlis.IsVisible = false;
                stackEnCokSatis.IsVisible = false;
                stackHareketGormeyenCariler.IsVisible = false;

            }
            else
            {
                // Without a card, the order, invoice and waybill sub-menu entries are hidden.
                stackSiparisler.IsVisible = false;
                stackFaturalar.IsVisible = false;
                stackIrsaliyeler.IsVisible = false;
            }
        }

        /// <summary>
        /// Each report handler follows this pattern: a new parameter object, customer fields copied
        /// only when a card exists, then a fixed report name chosen by the tapped entry.
        /// </summary>
        private async void TapCustomerBalance_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            // Without a card the parameter keeps no customer code, name or email, and only the
            // report name is set.
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // The report name must match the permission string used in SetAuthorized for the same
            // entry.
            _param.ReportName = "CariBakiyeListe";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerExtre_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.ReportName = "CariExtre";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        /// <summary>
        /// Passes the card as it is, null included, together with this page's Navigation to the
        /// menu worker, which is disposed once the call returns.
        /// </summary>
        private void TapCustomerExtreWithStock_Tapped(object sender, EventArgs e)
        {
            using (wMenuManager wMenuReports = new wMenuManager())
            {
                wMenuReports.CustomerExtreWithStock_OnClick(_Card, Navigation);
            }
        }

        private async void TapCustomerDailyTransaction_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.ReportName = "CariHareketListe";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerCollectionDetail_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // This report name has no case in SetAuthorized, so permissions do not reveal an entry
            // for it.
            _param.ReportName = "TahsilatDetayListe";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerCollectionSummary_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // Like the detail list above, this report name has no case in SetAuthorized.
            _param.ReportName = "TahsilatOzetListe";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerTopStocksSales_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.ReportName = "CariStokTercihSatis";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerTopStocksPurch_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.ReportName = "CariStokTercihAlim";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerNotSales_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // With a card this entry is already hidden by SetReportItemVisible, so in practice it
            // runs without customer fields.
            _param.ReportName = "HareketGormeyenCariler";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerTopSales_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // As with the no-transaction entry, this one is hidden whenever a card is present.
            _param.ReportName = "EncokSatisYapilanCari";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerTopBuy_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.ReportName = "EncokAlimYapilanCari";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        /// <summary>
        /// Checks and bonds share the report name MusteriCekSenetListe; the only difference between
        /// the two handlers is GeneralCode, "1" here.
        /// </summary>
        private async void TapCustomerChecks_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.GeneralCode = "1";
            _param.ReportName = "MusteriCekSenetListe";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerBonds_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // GeneralCode "2" is what sets this bonds request apart from the checks handler above,
            // since both use the same report name.
            _param.GeneralCode = "2";
            _param.ReportName = "MusteriCekSenetListe";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        /// <summary>
        /// Unlike the parameter-page handlers, the parameter stays null when no card exists, so
        /// OrdersReports receives null instead of an empty object.
        /// </summary>
        private async void TapCustomerOrders_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = null;
            if (_Card != null)
            {
                _param = new eReportParameter();
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // This entry is hidden when the card is null, so in normal use a non-null parameter
            // reaches the sub-menu.
            await Navigation.PushAsync(new OrdersReports(_param));
        }

        /// <summary>
        /// Same null-when-no-card pattern as the orders handler, and the same card-based hiding
        /// applies to this entry.
        /// </summary>
        private async void TapCustomerInvoice_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = null;
            if (_Card != null)
            {
                _param = new eReportParameter();
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            await Navigation.PushAsync(new InvoiceReports(_param));
        }

        /// <summary>
        /// Same pattern as the orders and invoice handlers: the waybill sub-menu gets either a
        /// filled parameter or null.
        /// </summary>
        private async void TapCustomerWaybill_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = null;
            if (_Card != null)
            {
                _param = new eReportParameter();
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            await Navigation.PushAsync(new WaybillReports(_param));
        }

        private async void TapCustomerCollection_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            // Matches the YapilacakTahsilatlar permission case, which reveals this entry.
            _param.ReportName = "YapilacakTahsilatlar";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        private async void TapCustomerPayment_Tapped(object sender, EventArgs e)
        {
            eReportParameter _param = new eReportParameter();
            if (_Card != null)
            {
                _param.CustomerCode = _Card.CardDefination.CODE;
                _param.CustomerName = _Card.CardDefination.DEFINITION_;
                _param.EmailAddress = _Card.CardDefination.EMAIL;
            }
            _param.ReportName = "YapilacakOdemeler";

            await Navigation.PushAsync(new CustomerParameters(_param));
        }

        /// <summary>
        /// Hands the main stack to the favorite worker, which is disposed right after loading the
        /// icon onto it.
        /// </summary>
        private void LoadFavoriteIcon()
        {
            using (wFavoriteMenu wFavorite = new wFavoriteMenu())
            {
                var stackMainImage = stackMain;
                wFavorite.LoadFavoriteIcon(stackMainImage);
            }
        }

        private void FavoriteImage_Pressed(object sender, EventArgs e)
        {
            using (wFavoriteMenu wFavorite = new wFavoriteMenu())
            {
                // Only an Image sender is handled; any other sender type returns without doing
                // anything.
                var favoriteImage = sender as Image;
                if (favoriteImage == null) return;
                // Passes the tapped image together with this page, so the worker knows which
                // report page the favorite belongs to.
                wFavorite.ReportFavoriteImage_Pressed(favoriteImage, this);
            }
        }
    }
}
