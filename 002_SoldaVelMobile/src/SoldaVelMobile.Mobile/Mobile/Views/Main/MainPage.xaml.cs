/*
 * Builds the app's home screen: the constructor fills the header labels and background, then walks
 * the menu tiles and either hides each one or attaches a tap handler that pushes the matching page
 * onto this page's Navigation stack. Three gates decide visibility: a main-menu profile lookup
 * keyed by the tile's numeric menu code, a sub-menu profile lookup keyed by menu name plus a
 * hundreds code, and a firm-period authority check keyed by 2 or 3. Main tiles animate, then open
 * a MainSubMenuPage for their code, while sub-tiles are routed through a switch on menu type and
 * code. The customer and transfer tiles get fixed handlers with no gate; the report tile gets a
 * fixed handler and then also passes through the main-menu gate.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Extensions;
using SoldaVel.Mobile.Helpers;
using SoldaVel.Mobile.Main.Helpers;
using SoldaVel.Mobile.Views.About;
using SoldaVel.Mobile.Views.Account;
using SoldaVel.Mobile.Views.Advertisement;
using SoldaVel.Mobile.Views.Campaign;
using SoldaVel.Mobile.Views.Card;
using SoldaVel.Mobile.Views.CardExtend;
using SoldaVel.Mobile.Views.CardGroup;
using SoldaVel.Mobile.Views.Collection;
using SoldaVel.Mobile.Views.Common;
using SoldaVel.Mobile.Views.Company;
using SoldaVel.Mobile.Views.Contact;
using SoldaVel.Mobile.Views.CrmSMS;
using SoldaVel.Mobile.Views.CrmWhatsApp;
using SoldaVel.Mobile.Views.CurrencyDefine;
using SoldaVel.Mobile.Views.CurrencyFiche;
using SoldaVel.Mobile.Views.Customer;
using SoldaVel.Mobile.Views.EMailor;
using SoldaVel.Mobile.Views.Export;
using SoldaVel.Mobile.Views.ExtendFile;
using SoldaVel.Mobile.Views.Firm;
using SoldaVel.Mobile.Views.FirmPeriod;
using SoldaVel.Mobile.Views.InformationMessage;
using SoldaVel.Mobile.Views.Invoice;
using SoldaVel.Mobile.Views.Location;
using SoldaVel.Mobile.Views.LoginLogout;
using SoldaVel.Mobile.Views.MailOrder;
using SoldaVel.Mobile.Views.MemberMeasurement;
using SoldaVel.Mobile.Views.MemberOrGroup;
using SoldaVel.Mobile.Views.MemberOrGroupExtend;
using SoldaVel.Mobile.Views.MemberPointer;
using SoldaVel.Mobile.Views.MemberTable;
using SoldaVel.Mobile.Views.Offer;
using SoldaVel.Mobile.Views.OfferTracking;
using SoldaVel.Mobile.Views.Order;
using SoldaVel.Mobile.Views.OrderDelivery;
using SoldaVel.Mobile.Views.OrderTracking;
using SoldaVel.Mobile.Views.ParkingSystem;
using SoldaVel.Mobile.Views.PhoneCall;
using SoldaVel.Mobile.Views.Printer;
using SoldaVel.Mobile.Views.Production;
using SoldaVel.Mobile.Views.Projects;
using SoldaVel.Mobile.Views.Reports.FicheReports;
using SoldaVel.Mobile.Views.Reports.Panel;
using SoldaVel.Mobile.Views.Settings;
using SoldaVel.Mobile.Views.SMSor;
using SoldaVel.Mobile.Views.Sound;
using SoldaVel.Mobile.Views.StockOperation;
using SoldaVel.Mobile.Views.SynchronizationCenter;
using SoldaVel.Mobile.Views.Transfer;
using SoldaVel.Mobile.Views.User;
using SoldaVel.Mobile.Views.UserAuthority;
using SoldaVel.Mobile.Views.VariationDefine;
using SoldaVel.Mobile.Views.VariationFiche;
using SoldaVel.Mobile.Views.Visit;
using SoldaVel.Mobile.Views.Warehouse;
using SoldaVel.Mobile.Views.Waybill;
using SoldaVel.Mobile.Worker.Menu;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region Algoritma Kurulumu

        #region Erişim Yetkisi
        /// <summary>
        /// Runs the gates in menu order and awaits each profile lookup before the next, so tiles
        /// are hidden or wired one at a time. Main tiles pass their EnumSubMenu value cast to int.
        /// The indented calls beneath each main tile pass that menu's sub-tile codes (100 to 600).
        /// A tap only does something if its code has a matching case in
        /// ClickableControlAccessSubMenuProfile's switch.
        /// </summary>
        private async Task EntryPoint_AccessControl()
        {
            // The company-change tile is gated only when AccessControl.Number reports fewer than 2
            // Company records, with code 0, so a tap opens MainSubMenuPage(0). With 2 or more,
            // this method leaves the tile untouched and it keeps whatever state the XAML gives it.
            if (AccessControl.Number(Databases.EnumTable.Company) < 2)
                    await ClickableControlAccessProfile(stackChangeCompanyMain, 0);

            // Favorites and manager share code 1, so the single profile entry "1" shows or hides
            // both, and both open MainSubMenuPage(1).
            await ClickableControlAccessProfile(stackFavoriteMain, 1);
            await ClickableControlAccessProfile(stackManagerMain, 1);

            // The main tile's profile key is the enum's integer written as digits, while its
            // sub-tiles use keys such as "Invoice100" (enum name plus code). A tile and each of
            // its entries are therefore permitted by separate profile entries.
            await ClickableControlAccessProfile(stackInvoiceMain, (int)Databases.EnumSubMenu.Invoice);
                await ClickableControlAccessSubMenuProfile(stackSalesInvoice        , Databases.EnumSubMenu.Invoice, 100);
                await ClickableControlAccessSubMenuProfile(stackPurchInvoice        , Databases.EnumSubMenu.Invoice, 200);
                await ClickableControlAccessSubMenuProfile(stackWaitingInvoice      , Databases.EnumSubMenu.Invoice, 400);
                await ClickableControlAccessSubMenuProfile(stackCompletedInvoice    , Databases.EnumSubMenu.Invoice, 500);

            await ClickableControlAccessProfile(stackWaybillMain, (int)Databases.EnumSubMenu.Waybill);
                await ClickableControlAccessSubMenuProfile(stackSalesWaybill        , Databases.EnumSubMenu.Waybill, 100);
                await ClickableControlAccessSubMenuProfile(stackPurchWaybill        , Databases.EnumSubMenu.Waybill, 200);
                await ClickableControlAccessSubMenuProfile(stackWaitingWaybill      , Databases.EnumSubMenu.Waybill, 400);
                await ClickableControlAccessSubMenuProfile(stackCompletedWaybill    , Databases.EnumSubMenu.Waybill, 500);

            await ClickableControlAccessProfile(stackOrderMain  , (int)Databases.EnumSubMenu.Order);
                await ClickableControlAccessSubMenuProfile(stackSalesOrder          , Databases.EnumSubMenu.Order, 100);
                await ClickableControlAccessSubMenuProfile(stackOrderConfirm        , Databases.EnumSubMenu.Order, 300);
                    // Firm-period tiles skip the menu profile and are shown only by
                    // GlobalVariables.FirmPeriodAuthority. Code 2 is used for every waiting list
                    // and 3 for every completed or uncompleted list, so one grant covers orders,
                    // offers and deliveries alike.
                    await ClickableControlAccessFirmPeriodProfile(stackWaitingOrder     , 2);
                    await ClickableControlAccessFirmPeriodProfile(stackCompletedOrder   , 3);
                await ClickableControlAccessSubMenuProfile(stackOrderTracking       , Databases.EnumSubMenu.Order, 500);

            await ClickableControlAccessProfile(stackOfferMain      , (int)Databases.EnumSubMenu.Offer);
                await ClickableControlAccessSubMenuProfile(stackSalesOffer          , Databases.EnumSubMenu.Offer, 100);
                await ClickableControlAccessSubMenuProfile(stackPurchOffer          , Databases.EnumSubMenu.Offer, 200);
                await ClickableControlAccessSubMenuProfile(stackOfferConfirm        , Databases.EnumSubMenu.Offer, 300);
                    await ClickableControlAccessFirmPeriodProfile(stackWaitingOffer     , 2);
                    await ClickableControlAccessFirmPeriodProfile(stackCompletedOffer   , 3);

            await ClickableControlAccessProfile(stackCommonMain, (int)Databases.EnumSubMenu.Common);
                await ClickableControlAccessSubMenuProfile(stackCommonInvoice, Databases.EnumSubMenu.Common, 100);
                await ClickableControlAccessSubMenuProfile(stackCommonWaybill, Databases.EnumSubMenu.Common, 200);
                await ClickableControlAccessSubMenuProfile(stackCommonOrder , Databases.EnumSubMenu.Common, 600);

            await ClickableControlAccessProfile(stackOrderDeliveryMain, (int)Databases.EnumSubMenu.OrderDelivery);
                await ClickableControlAccessSubMenuProfile(stackDeliverOrder               , Databases.EnumSubMenu.OrderDelivery, 100);
                    await ClickableControlAccessFirmPeriodProfile(stackWaitingDeliveryOrder    , 2);
                    await ClickableControlAccessFirmPeriodProfile(stackUncompletedDeliveryOrder, 3);

            await ClickableControlAccessProfile(stackVisitMain, (int)Databases.EnumSubMenu.Visit);
                await ClickableControlAccessSubMenuProfile(stackOldCustomerVisit, Databases.EnumSubMenu.Visit, 100);
                await ClickableControlAccessSubMenuProfile(stackNewCustomerVisit, Databases.EnumSubMenu.Visit, 200);
                await ClickableControlAccessSubMenuProfile(stackVisitList, Databases.EnumSubMenu.Visit, 300);

            await ClickableControlAccessProfile(stackCollectionMain, (int)Databases.EnumSubMenu.Collection);
                await ClickableControlAccessSubMenuProfile(stackNewCollection    , Databases.EnumSubMenu.Collection, 100);
                await ClickableControlAccessSubMenuProfile(stackNewPayment       , Databases.EnumSubMenu.Collection, 200);
                await ClickableControlAccessSubMenuProfile(stackCompletedCollectionList, Databases.EnumSubMenu.Collection, 300);

            await ClickableControlAccessProfile(stackStockMain, (int)Databases.EnumSubMenu.Stock);
                await ClickableControlAccessSubMenuProfile(stackStockCardinfo , Databases.EnumSubMenu.Stock, 100);
                await ClickableControlAccessSubMenuProfile(stackAddBarcode , Databases.EnumSubMenu.Stock, 200);
                await ClickableControlAccessSubMenuProfile(stackCountFiche     , Databases.EnumSubMenu.Stock, 300);
                await ClickableControlAccessSubMenuProfile(stackWarehouseFiche , Databases.EnumSubMenu.Stock, 400);
                await ClickableControlAccessSubMenuProfile(stackStockFicheList , Databases.EnumSubMenu.Stock, 500);

            // The customer, report and transfer tiles get handlers directly, with no profile
            // check. Customer and transfer pass Enums.MainPageEnum.ButtonStyle to the animation,
            // while report uses the animation's default.
            ClickableControl(stackCustomerMain, async () =>
            {
                await StackLayoutAnimation(stackCustomerMain, Enums.MainPageEnum.ButtonStyle);
                await Navigation.PushAsync(new CustomerMainPage());
            });

            ClickableControl(stackReportMain, async () =>
            {
                await StackLayoutAnimation(stackReportMain);
                await Navigation.PushAsync(new ReportInformationPanelPage());
            });

            ClickableControl(stackTransferMain, async () =>
            {
                await StackLayoutAnimation(stackTransferMain, Enums.MainPageEnum.ButtonStyle);
                await Navigation.PushAsync(new TransferProcessPage());
            });

            // The report tile, wired above, also goes through the main-menu gate. When the profile
            // returns 0 it is hidden regardless of the earlier handler. Otherwise ClickableControl
            // is called on it again, with a handler that opens MainSubMenuPage for the report
            // code.
            await ClickableControlAccessProfile(stackReportMain  , (int)Databases.EnumSubMenu.Report);
                await ClickableControlAccessSubMenuProfile(stackCustomerReport, Databases.EnumSubMenu.Report, 100);
                await ClickableControlAccessSubMenuProfile(stackStockReport   , Databases.EnumSubMenu.Report, 200);
                await ClickableControlAccessSubMenuProfile(stackOrderReport   , Databases.EnumSubMenu.Report, 300);
                await ClickableControlAccessSubMenuProfile(stackInvoiceReport , Databases.EnumSubMenu.Report, 400);
                await ClickableControlAccessSubMenuProfile(stackWaybillReport , Databases.EnumSubMenu.Report, 500);
        }

        /// <summary>
        /// Hides the tile when AccessControl.Profile returns 0 for the main-menu table and the code
        /// as a decimal string. Any other result leaves visibility as it is and attaches a tap that
        /// animates the tile, then opens the sub-menu page. Nothing here sets IsVisible to true, so
        /// a tile hidden in XAML stays hidden.
        /// </summary>
        private async Task ClickableControlAccessProfile(StackLayout stackLayout, int Value)
        {
            if (await AccessControl.Profile(mEnumTables.EntegratedMainMenu, Value.ToString()) == 0)

                stackLayout.IsVisible = false;

            else
                ClickableControl(stackLayout, async () =>
                {
                    await StackLayoutAnimation(stackLayout);

                    // The captured code is the only data handed to the sub-menu page; for example,
                    // stackFavoriteMain passes 1.
                    await Navigation.PushAsync(new MainSubMenuPage(Value));
                });
        }

        /// <summary>
        /// Same gate as the main-menu version, but keyed by the enum name plus the code, e.g.
        /// Invoice with 400 gives "Invoice400". A visible tile's tap is routed through a nested
        /// switch on menu type, then code. A pair with no case falls through both switches and the
        /// tap does nothing. Unlike main tiles, sub-tiles play no animation before navigating.
        /// </summary>
        private async Task ClickableControlAccessSubMenuProfile(StackLayout stackLayout, Databases.EnumSubMenu SubMenuType, int Value)
        {
            if (await AccessControl.Profile(mEnumTables.EntegratedMainMenu, SubMenuType.ToString() + Value.ToString()) == 0)
                stackLayout.IsVisible = false;

            else
                ClickableControl(stackLayout, async () =>
                {
                    // The cases must stay in step with the codes passed from
                    // EntryPoint_AccessControl; a new sub-tile wired there needs a matching case
                    // here to open anything.
                    switch (SubMenuType)
                    {
                        case Databases.EnumSubMenu.Invoice:
                            switch (Value)
                            {
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Invoice.BasketSalesInvoice(), true); break;
                                case 200: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Invoice.BasketPurchInvoice(), true); break;
                                case 400: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Invoice.InvoiceWaitingList()); break;
                                // Completed invoices open the general report list with the
                                // fastInvoice report and the invoice filter, not an
                                // invoice-specific page. Waybill code 500 does the same with the
                                // waybill values.
                                case 500: Navigation.PushAsync(new SoldaVel.Mobile.Views.Report.ReportList(Databases.EnumReport.fastInvoice, SoldaVel.Mobile.Views.Report.ReportList.ReportListFilter.Invoice)); break;
                            } break;
                        case Databases.EnumSubMenu.Waybill:
                            switch (Value)
                            {
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Waybill.BasketSalesWaybill(), true); break;
                                case 200: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Waybill.BasketPurchWaybill(), true); break;
                                case 400: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Waybill.WaybillWaitingList()); break;
                                case 500: Navigation.PushAsync(new SoldaVel.Mobile.Views.Report.ReportList(Databases.EnumReport.fastWaybill, SoldaVel.Mobile.Views.Report.ReportList.ReportListFilter.Waybill)); break;
                            } break;
                        case Databases.EnumSubMenu.Order:
                            switch (Value)
                            {
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Order.BasketSalesOrder(), true); break;
                                // Order code 300 opens the confirmation list; its waiting and
                                // completed variants are reached through the firm-period tiles
                                // instead.
                                case 300: await Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderConfirmation.OrderConfirmationList()); break;
                                case 500: await Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderTracking.OrderTrackingList()); break;
                            } break;
                        case Databases.EnumSubMenu.Offer:
                            switch (Value)
                            {
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Offer.BasketSalesOffer(), true); break;
                                case 200: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Offer.BasketPurchOffer(), true); break;
                                case 300: Navigation.PushAsync(new SoldaVel.Mobile.Views.OfferConfirmation.OfferConfirmationList()); break;
                            } break;
                        case Databases.EnumSubMenu.Common:
                            switch (Value)
                            {
                                // Common entries open the add-basket pages with both constructor
                                // arguments null.
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Invoice.BasketAddInvoice(null, null), true); break;
                                case 200: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Waybill.BasketAddWaybill(null, null), true); break;
                                case 600: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Order.BasketAddOrder2(null, null), true); break;
                            } break;
                        case Databases.EnumSubMenu.OrderDelivery:
                            switch (Value)
                            {
                                case 100: Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderDelivery.OrderDeliveryWaitingList()); break;
                            } break;
                        case Databases.EnumSubMenu.Visit:
                            switch (Value)
                            {
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Visit.VisitOldCustomer()); break;
                                case 200: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Visit.VisitAddLead(), true); break;
                                // Visit code 300 opens the absence list from the Absence
                                // namespace, not a visit page.
                                case 300: Navigation.PushAsync(new SoldaVel.Mobile.Absence.AbsenceList()); break;
                            } break;
                        case Databases.EnumSubMenu.Collection:
                            switch (Value)
                            {
                                // Codes 100 and 200 construct the same BasketCollection(null)
                                // page, so the new-collection and new-payment tiles open identical
                                // screens from here.
                                case 100: Navigation.PushAsync(new SoldaVel.Mobile.Views.Collection.BasketCollection(null)); break;
                                case 200: Navigation.PushAsync(new SoldaVel.Mobile.Views.Collection.BasketCollection(null)); break;
                                case 300: Navigation.PushAsync(new SoldaVel.Mobile.Views.Collection.CollectionList()); break;
                            } break;
                        case Databases.EnumSubMenu.Stock:
                            switch (Value)
                            {
                                case 100: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Stock.StockList()); break;
                                case 200: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Barcode.BasketBarcodeRule()); break;
                                // The count and warehouse baskets receive their transaction code
                                // as the enum member's name string, not its numeric value.
                                case 300: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Fiche.BasketCountFiche(Enums.TransCode.Çıkış.ToString()), true); break;
                                case 400: await Navigation.PushAsync(new SoldaVel.Mobile.Views.WarehouseFiche.BasketWarehouseFiche(Enums.TransCode.Minus_Transfer.ToString()), true); break;
                                case 500: await Navigation.PushAsync(new SoldaVel.Mobile.Views.Fiche.FicheList(Databases.EnumFiche.TRSDEPODLF, Filter.Fiche.Process.ClientDateRange)); break;
                            } break;
                        case Databases.EnumSubMenu.Report:
                            switch (Value)
                            {
                                // Each report code maps to one EnumReport value for the tree-view
                                // panel, from 100 (customer) through 500 (waybill), matching the
                                // sub-tiles wired after the report tile.
                                case 100: await Navigation.PushAsync(new ReportPanelTreeViewPage(Databases.EnumReport.customer)); break;
                                case 200: await Navigation.PushAsync(new ReportPanelTreeViewPage(Databases.EnumReport.stock)); break;
                                case 300: await Navigation.PushAsync(new ReportPanelTreeViewPage(Databases.EnumReport.order)); break;
                                case 400: await Navigation.PushAsync(new ReportPanelTreeViewPage(Databases.EnumReport.invoice)); break;
                                case 500: await Navigation.PushAsync(new ReportPanelTreeViewPage(Databases.EnumReport.waybill)); break;
                            } break;
                    }
                });
        }

        /// <summary>
        /// Shows the tile only when the firm-period authority grants the given code, and hides it
        /// otherwise. The tap target is chosen from the tile's StyleId rather than the code,
        /// because codes 2 and 3 are shared across three menus.
        /// </summary>
        private async Task ClickableControlAccessFirmPeriodProfile(StackLayout stackLayout, int Value)
        {
            if (!GlobalVariables.FirmPeriodAuthority.IsAuthoritative(Value))
                stackLayout.IsVisible = false;

            else
                ClickableControl(stackLayout, async () =>
                {
                    // StyleId must be set in the XAML to exactly one of these strings. Any other
                    // value, including null, matches no case, and the tap does nothing.
                    switch (stackLayout.StyleId)
                    {
                        case "stackWaitingOrder":              await Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderConfirmation.OrderConfirmationWaitingFirmPeriodList()); break;
                        case "stackCompletedOrder":            await Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderConfirmation.OrderConfirmationCompletedFirmPeriodList()); break;
						case "stackWaitingDeliveryOrder":      await Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderDelivery.OrderDeliveryWaitingFirmPeriodList()); break;
						case "stackUncompletedDeliveryOrder":  await Navigation.PushAsync(new SoldaVel.Mobile.Views.OrderDelivery.OrderDeliveryUncompletedFirmPeriodList()); break;
                        case "stackWaitingOffer":               await Navigation.PushAsync(new SoldaVel.Mobile.Views.OfferConfirmation.OfferConfirmationWaitingFirmPeriodList()); break;
                        case "stackCompletedOffer":             await Navigation.PushAsync(new SoldaVel.Mobile.Views.OfferConfirmation.OfferConfirmationCompletedFirmPeriodList()); break;
                    }
                });
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first because every later step reads the named XAML
        /// elements.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            Title = env.SoftwareName;

            BackroundCloud(mGlobal.imgBackGroundTheme);

            Writers();

            // Started without await, so the constructor can return while profile lookups are still
            // pending. Until each gate finishes, its tiles show in their XAML state before being
            // hidden or wired.
            EntryPoint_AccessControl();
        }

        #region Form Fonksiyonları
        /// <summary>
        /// The string reaches BackgroundImageSource through Xamarin.Forms' implicit
        /// string-to-ImageSource conversion. It is read as a file name, or as a web image when it
        /// parses as an absolute non-file URI.
        /// </summary>
        public void BackroundCloud(string BackgroundName)
        {
            MainGrid.BackgroundImageSource = BackgroundName;

            // Both the menu panel and the bottom section take GlobalVariables.MainPageBackColor,
            // so they always match each other.
            stackMainMenu .BackgroundColor = GlobalVariables.MainPageBackColor;
            stackBottomSection.BackgroundColor = GlobalVariables.MainPageBackColor;
        }

        /// <summary>
        /// Fills the header once, from env and Infos.User; nothing in this page refreshes these
        /// labels afterwards. The date label keeps the day the page was built, and a different user
        /// or version needs a new MainPage.
        /// </summary>
        private void Writers()
        {
            imgCompanyLogo.Source = env.CompanyLogoPath;

            lblActiveUserName.Text = Infos.User.DisplayName;

            // The version label is the literal prefix joined to env.ApplicationVersion as-is; a
            // null version yields just the prefix.
            lblVersion.Text = "Versiyon: " + env.ApplicationVersion;

            // TodayText is a project extension on DateTime; it is given local time from
            // DateTime.Now.
            lblToday.Text = DateTime.Now.TodayText();

            // The transfer caption is a fixed literal, unlike the other labels, which come from
            // env or the user record.
            lblTransfer.Text = "Veri Gönder / Al";
        }
        #endregion

        #endregion
    }
}
