/*
 * Builds the side menu of a master-detail shell. Each time the page appears, it reads the active
 * user's authorization flags from sData and shows or hides menu groups and buttons to match, then
 * re-enables the menu. Every click handler follows one pattern: hide and disable the menu on
 * Android, close the drawer through the stored MasterDetailPage, await the matching wMenuManager
 * method with this page's Navigation, and in most cases show the menu again. The constructor must
 * receive the MasterDetailPage, because closing, hiding and showing all act on it. Leaving the
 * page closes the drawer.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Worker.Menu;

namespace SoldaVel.Mobile.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : mCntPage
    {
        /// <summary>
        /// The shell that hosts this menu is set once in the constructor. Its IsPresented and
        /// IsVisible properties drive closing, hiding and showing the drawer.
        /// </summary>
        private MasterDetailPage mainPage;
        /// <summary>
        /// A single wMenuManager is shared by every click handler on this page, and each call
        /// receives this page's Navigation to work with.
        /// </summary>
        private wMenuManager menu = new wMenuManager();

        /// <summary>
        /// mPage must be the MasterDetailPage that owns this menu. A null value would make
        /// closeMenu, hideMenuItem and showMenuItem throw a NullReferenceException on first use.
        /// </summary>
        public MenuPage(MasterDetailPage mPage)
        {
            // InitializeComponent creates the XAML-named controls, such as menuInvoice and
            // btnSalesInvoice, that setAuthorize and the click handlers use. It must run before
            // anything touches them.
            InitializeComponent();

            Title = "Ana Sayfa";
            mainPage = mPage;
            Icon = "HamburgerMenu.png";
        }

        /// <summary>
        /// DEF - Kullanıcının yetkilerini Menüye set eder.
        /// </summary>
        private void setAuthorize()
        {
            // With no active user, none of the flags below are read. A message is shown and the
            // page is popped instead.
            if (sData.ActiveUser != null)
            {
                EntityMain.User.eAuthorization authDetail = sData.ActiveUser.AuthorizationDetail;
                EntityMain.User.eGeneralSettings generalSettings = sData.ActiveUser.GeneralSettings;

                // Each module flag maps straight onto one control's visibility. Group headers are
                // handled separately below, because a header depends on several child flags at
                // once.
                menuManagerReport.IsVisible = authDetail.ManagerReportModule;

                // Satış Faturası
                btnSalesInvoice.IsVisible = authDetail.SalesInvoiceModule;

                // Alış Faturası
                btnPurchInvoice.IsVisible = authDetail.PurchInvoiceModule;

                // Fatura
                if (!authDetail.PurchInvoiceModule && !authDetail.SalesInvoiceModule)
                {
                    // These statements only ever set false. The header and common button are
                    // hidden when neither purchase nor sales invoices are allowed. With only one
                    // of the two flags set, for example sales true and purchase false, they keep
                    // whatever visibility they already had.
                    menuInvoice.IsVisible = false;
                    btnCommonInvoice.IsVisible = false;
                }

                // Satış İrsaliyesi
                btnSalesWaybill.IsVisible = authDetail.SalesWaybillModule;

                // Alış İrsaliyesi
                btnPurchWaybill.IsVisible = authDetail.PurchWaybillModule;

                // İrsaliye
                if (!authDetail.PurchWaybillModule && !authDetail.SalesWaybillModule)
                {
                    // The waybill rule works like the invoice rule: the header and common button
                    // are hidden only when both waybill flags are false.
                    menuWaybill.IsVisible = false;
                    btnCommonWaybill.IsVisible = false;
                }

                // Satış Siparişi
                btnSalesOrder.IsVisible = authDetail.SalesOrderModule;

                // Alış Siparişi
                btnPurchOrder.IsVisible = authDetail.PurchOrderModule;

                // Sipariş Onay
                btnOrderConfirm.IsVisible = authDetail.OrderConfirm;

                // Sipariş
                if (!authDetail.PurchOrderModule && !authDetail.SalesOrderModule && !authDetail.OrderConfirm)
                {
                    // The order header also counts OrderConfirm, so a user who can only confirm
                    // orders still sees the order group.
                    menuOrder.IsVisible = false;
                }

                // Ortak Sipariş
                if (!authDetail.PurchOrderModule && !authDetail.SalesOrderModule)
                {
                    // The common order button, unlike the header, ignores OrderConfirm. With
                    // PurchOrderModule false, SalesOrderModule false and OrderConfirm true,
                    // menuOrder stays visible while btnCommonOrder is hidden. The common fiche
                    // check further down reads this button's visibility.
                    btnCommonOrder.IsVisible = false;
                }

                // Satış Teklifi
                btnSalesOffer.IsVisible = authDetail.SalesOfferModule;

                // Alış Teklifi
                btnPurchOffer.IsVisible = authDetail.PurchOfferModule;

                // Teklif Onay
                btnOfferConfirm.IsVisible = authDetail.OfferConfirm;

                // Teklif
                if (!authDetail.PurchOfferModule && !authDetail.SalesOfferModule && !authDetail.OfferConfirm)
                {
                    // The offer header follows the order header rule: it is hidden only when
                    // purchase offers, sales offers and offer confirmation are all disallowed.
                    menuOffer.IsVisible = false;
                }

                //Siparis Teslim Etme
                menuOrderDelivery.IsVisible = authDetail.DeliveryModule;

                // Tahsilat
                menuCollection.IsVisible = authDetail.CollectionModule;

                // Cari
                menuCustomer.IsVisible = authDetail.CustomerModule;

                // Stok
                menuStock.IsVisible = authDetail.StockModule;

                // The three stock fiche buttons share StockFicheModule and are updated only while
                // StockModule is true. When it is false, they keep their previous state inside the
                // hidden menuStock.
                if (authDetail.StockModule)
                {
                    // Sayım Fişi
                    btnCountFiche.IsVisible = authDetail.StockFicheModule;

                    // Depo Fişi
                    btnWarehouseFiche.IsVisible = authDetail.StockFicheModule;

                    // Stok Fişleri
                    btnStockFicheList.IsVisible = authDetail.StockFicheModule;

                    // Adding barcodes has its own flag, AuthBarcode, which is applied only inside
                    // the stock block.
                    btnAddBarcode.IsVisible = authDetail.AuthBarcode;
                }

                // Ziyaret
                menuVisit.IsVisible = authDetail.VisitModule;

                // Raporlar
                menuReports.IsVisible = authDetail.ReportsModule;

                // Döviz
                menuCurrency.IsVisible = authDetail.CurrencyModule;

                // Firma
                menuCompany.IsVisible = authDetail.CompanyModule && authDetail.ChangeCompany;

                // Ortak Fiş
                menuCommonFiche.IsVisible = authDetail.CommonFicheModule;
                // This check must stay after the invoice, waybill and order blocks, because it
                // reads the common-button visibility they have just set. If all three common
                // buttons are hidden, the common fiche menu is hidden even when CommonFicheModule
                // is true.
                if (!btnCommonInvoice.IsVisible && !btnCommonWaybill.IsVisible && !btnCommonOrder.IsVisible)
                {
                    menuCommonFiche.IsVisible = false;
                }

                //Cihaz Onay
                MenuApproveDevice.IsVisible = authDetail.ApproveDevice;
            }
            else
            {
                // This branch runs only when sData.ActiveUser is null. OnAppearing still calls
                // showMenuItem after setAuthorize returns.
                sData.ShortMessage("Kullanıcı bulunamadı");
                Navigation.PopAsync();
            }
        }

        /// <summary>
        /// DEF - Menüyü Kapatır.
        /// </summary>
        private void closeMenu()
        {
            // Setting IsPresented to false slides the drawer closed. Every click handler and
            // OnDisappearing call this method.
            mainPage.IsPresented = false;
        }

        /// <summary>
        /// DEF - Menüyü gizler, formların ard arda açılmasını engeller.
        /// </summary>
        private void hideMenuItem()
        {
            // Hiding happens only on Android. On other platforms a click just closes the drawer,
            // and the menu stays enabled while the menu call runs.
            if (Device.RuntimePlatform == Device.Android)
            {
                // Hides the menu's stack and the whole MasterDetailPage, and disables mainMenu. A
                // second tap therefore cannot start another navigation while the awaited
                // wMenuManager call is still running.
                this.mainStack.IsVisible = false;
                this.mainPage.IsVisible = false;
                this.mainMenu.IsEnabled = false;
            }
        }

        /// <summary>
        /// DEF - Menüyü Gösterir.
        /// </summary>
        private void showMenuItem()
        {
            // Undoes every change hideMenuItem makes, on all platforms. Calling it when nothing
            // was hidden leaves the controls as they were.
            this.mainMenu.IsEnabled = true;
            this.mainStack.IsVisible = true;
            this.mainPage.IsVisible = true;
        }

        /// <summary>
        /// DEF - Sayfadan çıkıldığında Menü kapanır.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Closing before base.OnDisappearing means the drawer is shut whenever this page stops
            // being shown, whatever the cause.
            closeMenu();
            base.OnDisappearing();
        }

        /// <summary>
        /// DEF - Sayfa açılmadan önce Kullanıcının yetkileri set edilir ve Menü gösterilir.
        /// </summary>
        protected override void OnAppearing()
        {
            // Authorization runs first, so when showMenuItem re-enables and reveals the stack, the
            // buttons already reflect the current user's rights. This also holds when a page
            // opened from the menu returns and this page appears again.
            setAuthorize();
            showMenuItem();
            base.OnAppearing();
        }

        #region Mal Alım Faturası
        /// <summary>
        /// This handler sets the pattern for those below: hide, close, await the manager call, then
        /// show again. Because the handler is async void, an exception from the awaited call skips
        /// showMenuItem and is raised on the UI synchronization context rather than returned to a
        /// caller.
        /// </summary>
        private async void btnSalesInvoice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.SalesInvoice_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Mal İade Faturası
        /// <summary>
        /// The purchase invoice button can only be clicked when PurchInvoiceModule is set, since
        /// setAuthorize ties btnPurchInvoice's visibility to that flag.
        /// </summary>
        private async void btnPurchInvoice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.PurchInvoice_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Bekleyen Faturalar    
        private async void btnWaitingInvoice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.WaitingInvoice_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Aktarılmayanlar
        private async void btnUntransferredInvoice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.UntransfrerredInvoice_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Tamamlanan Faturalar
        /// <summary>
        /// Unlike the invoice handlers above, this one does not call showMenuItem. The menu is
        /// revealed again by OnAppearing when this page reappears.
        /// </summary>
        private async void btnCompletedInvoice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CompletedInvoice_OnClick(Navigation);
        }
        #endregion Ortak Fatura İşlemleri

        /// <summary>
        /// Opens the combined invoice entry. Its button is hidden by setAuthorize when neither
        /// invoice module is allowed. Showing the menu again is also left to OnAppearing.
        /// </summary>
        private async void btnCommonInvoice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CommonInvoice_OnClick(Navigation);
        }

        #region Ortak İrsaliye İşlemleri

        #region Mal Alım İrsaliyesi
        private async void btnSalesWaybill_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.SalesWaybill_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Mal İade İrsaliyesi
        /// <summary>
        /// The purchase waybill button is visible only when PurchWaybillModule is set.
        /// </summary>
        private async void btnPurchWaybill_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.PurchWaybill_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Bekleyen İrsaliyeler    
        private async void btnWaitingWaybill_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.WaitingWaybill_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Aktarılmayanlar
        private async void btnUntransferredWaybill_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.UntransfrerredWaybill_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Tamamlanan İrsaliyeler
        /// <summary>
        /// Like the completed invoice handler, this leaves showMenuItem to OnAppearing.
        /// </summary>
        private async void btnCompletedWaybill_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CompletedWaybill_OnClick(Navigation);
        }
        #endregion

        /// <summary>
        /// The common waybill handler also leaves showMenuItem to OnAppearing. Its button is hidden
        /// when neither waybill module is allowed.
        /// </summary>
        private async void btnCommonWaybill_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CommonWaybill_OnClick(Navigation);
        }
        #endregion Ortak İrsaliye İşlemleri

        #region Ortak Sipariş İşlemleri
        #region Satış Siparişi
        private async void btnSalesOrder_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.SalesOrder_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Alış Siparişi
        private async void btnPurchOrder_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.PurchOrder_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Sipariş Onayı
        /// <summary>
        /// This handler can be reached only when OrderConfirm is set, because setAuthorize ties
        /// btnOrderConfirm to that flag.
        /// </summary>
        private async void btnOrderConfirm_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.OrderConfirm_OnClick(Navigation);
            showMenuItem();   
        }
        #endregion

        #region Bekleyen Siparişler
        private async void btnWaitingOrder_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.WaitingOrder_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Aktarılmayanlar
        private async void btnUntransferredOrder_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.UntransferredOrder_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Tamamlanan Siparişler
        /// <summary>
        /// This handler ends after the awaited call, so the menu is shown again only through
        /// OnAppearing.
        /// </summary>
        private async void btnCompletedOrder_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CompletedOrder_OnClick(Navigation);
        }
        #endregion
        #endregion Ortak Sipariş İşlemleri

        #region Sipariş Teslimatı
        #region Sipariş Teslim Etme
        private async void btnOrderDelivery_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.OrderDelivery_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Bitmemiş Teslimatlar
        /// <summary>
        /// The handler's name says untransferred, but the manager method it calls is
        /// UncompletedDeliveryOrder_OnClick.
        /// </summary>
        private async void btnUntransferredOrderDelivery_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.UncompletedDeliveryOrder_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Bekleyen Teslimatlar
        private async void btnWaitingOrderDelivery_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.WaitingDeliveryOrder_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        /// <summary>
        /// Unlike the common invoice and waybill handlers, this one shows the menu again after the
        /// call returns.
        /// </summary>
        private async void btnCommonOrder_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CommonOrder_OnClick(Navigation);
            showMenuItem();
        }

        /// <summary>
        /// setAuthorize sets no visibility for order tracking by name, so this item follows the
        /// visibility of whatever container holds it.
        /// </summary>
        private async void OrderTracking_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.OrderTracking_OnClick(Navigation);
            showMenuItem();    
        }
        #endregion Sipariş Teslimatı

        #region Ortak Teklif İşlemleri

        #region Satış Teklifi
        private async void btnSalesOffer_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.SalesOffer_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Alış Teklifi
        private async void btnPurchOffer_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.PurchOffer_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Teklif Onay
        /// <summary>
        /// This handler can be reached only when OfferConfirm is set, since setAuthorize binds
        /// btnOfferConfirm to it.
        /// </summary>
        private async void btnOfferConfirm_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.OfferConfirm_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Bekleyen Teklifler
        private async void btnWaitingOffer_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.WaitingOffer_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Aktarılmayanlar
        private async void btnUntransferredOffer_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.UntransferredOffer_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Tamamlanan Teklifler
        /// <summary>
        /// Showing the menu again after this call is left to OnAppearing.
        /// </summary>
        private async void btnCompletedOffer_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CompletedOffer_OnClick(Navigation);
        }
        #endregion

        #endregion Ortak Teklif İşlemleri

        #region Ortak Ziyaret İşlemleri

        #region Eski Müşteri Ziyaret Et
        /// <summary>
        /// Visit handlers sit under menuVisit, which setAuthorize binds to VisitModule.
        /// </summary>
        private async void btnOldCustomerVisit_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.OldCustomerVisit_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Yeni Müşteri Ziyaret Et
        private async void btnNewCustomerVisit_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.NewCustomerVisit_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Aktarılmayanlar
        private async void btnUntransferredVisit_OnClick(object sender, AccordionItemClickEventArgs e)
        {

            hideMenuItem();
            closeMenu();
            await menu.UntransferredVisit_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #region Tamamlanan Ziyaretler
        /// <summary>
        /// The handler is named VisitList, but it awaits CompletedVisit_OnClick.
        /// </summary>
        private async void btnVisitList_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CompletedVisit_OnClick(Navigation);
            showMenuItem();
        }
        #endregion

        #endregion Ortak Ziyaret İşlemleri

        #region Ortak Cari İşlemleri

        /// <summary>
        /// The customer handler does not call showMenuItem, so the menu comes back through
        /// OnAppearing. Its group is controlled by CustomerModule.
        /// </summary>
        private async void btnCustomerProcess_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CustomerProcess_OnClick(Navigation);
        }

        #endregion

        #region Ortak Tahsilat İşlemleri

        #region Tahsilat Ekle
        /// <summary>
        /// Unlike the handlers that pass only Navigation, the collection entry also receives
        /// mainPage and an explicit null third argument.
        /// </summary>
        private async void btnNewCollection_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.NewCollection_OnClick(Navigation, mainPage, null);
            showMenuItem();
        }
        #endregion

        #region Tediye Ekle
        /// <summary>
        /// The payment entry uses the same three-argument form as the collection entry: Navigation,
        /// the hosting MasterDetailPage and null.
        /// </summary>
        private async void btnNewPayment_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.NewPayment_OnClick(Navigation, mainPage, null);
            showMenuItem();
        }
        #endregion

        #endregion
    }
}
