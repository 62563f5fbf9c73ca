/*
 * Builds a popup of menu shortcuts for the active user, split into main, sub and report sections.
 * The constructor loads three entry lists from the local user-menu store, then PrepareMenu matches
 * each entry's MenuName to one wFavoriteMenu method and appends the StackLayout it returns. An
 * item is added only when the user may see it: main and sub entries are checked against the user's
 * authorization flags, and report entries against the comma-separated Reports string. Sections
 * whose stored list is null or empty are hidden. When the popup disappears it sends a
 * MessagingCenter message carrying "ok" if the close button was used, or its initial empty value
 * otherwise.
 */
using SoldaVel.EntityMain;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.UserMenu;
using SoldaVel.Mobile.SQLiteManager.UserMenu;
using SoldaVel.Mobile.Worker.Menu;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserMenu : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Navigation object supplied by the caller and passed to every wFavoriteMenu method. The
        /// close handler uses the page's own Navigation property instead, so the two are not
        /// necessarily the same object.
        /// </summary>
        INavigation _Navigation;
        /// <summary>
        /// Payload of the popFavoriteMenu message sent in OnDisappearing. It starts empty and only
        /// the close button sets it to "ok", so a subscriber can tell that path apart from any
        /// other way the popup was dismissed.
        /// </summary>
        string ReturnMessage = "";
        /// <summary>
        /// Stored entries for each section, filled by FillList. PrepareMenu walks each list in its
        /// stored order, so the order of entries here is the order of items on screen. Null and
        /// empty lists both hide their section.
        /// </summary>
        List<eUserMenu> _MainMenuList;
        List<eUserMenu> _SubMenuList;
        List<eUserMenu> _ReportMenuList;
        /// <summary>
        /// Authorization flags of the active user, read once in the constructor and consulted by
        /// PrepareMenu for main and sub entries; report entries are gated by the Reports string
        /// instead. If sData.ActiveUser is replaced after construction, this page keeps using the
        /// detail object it captured.
        /// </summary>
        EntityMain.User.eAuthorization _Auth;
        /// <summary>
        /// The order of steps matters. InitializeComponent creates the named layouts that
        /// PrepareMenu writes to. FillList and the _Auth read must complete before PrepareMenu
        /// reads the lists and flags. _Navigation is stored first so it is ready when PrepareMenu
        /// passes it on.
        /// </summary>
        public UserMenu(INavigation Navigation)
        {
            _Navigation = Navigation;
            InitializeComponent();
            // sData.ActiveUser and its AuthorizationDetail must already be set when this popup is
            // constructed, because PrepareMenu reads flags from _Auth for every gated main or sub
            // entry it meets.
            _Auth = sData.ActiveUser.AuthorizationDetail;
            FillList();
            // PrepareMenu is async void, so this call cannot be awaited. The constructor returns
            // as soon as an awaited wFavoriteMenu call does not finish synchronously, and the
            // remaining items are appended as later calls complete. Exceptions raised after that
            // point never reach the constructor.
            PrepareMenu();
        }
        /// <summary>
        /// Runs whenever the popup leaves the screen, through the close button or any other
        /// dismissal, and publishes ReturnMessage under the popFavoriteMenu key with this page as
        /// sender. To receive it, a subscriber must register with UserMenu as the sender type and
        /// string as the argument type.
        /// </summary>
        protected override void OnDisappearing()
        {
            MessagingCenter.Send(this, "popFavoriteMenu", ReturnMessage);
            base.OnDisappearing();
        }
        /// <summary>
        /// Fills the three section lists with one local database object, queried once per menu
        /// type. The using block disposes it after the third query. Which entries land in which
        /// section depends only on the MenuOrder value each query receives; nothing here checks the
        /// results.
        /// </summary>
        void FillList()
        {
            using (UserMenuLocalDB cUM = new UserMenuLocalDB())
            {
                // For an enum, GetHashCode is derived from the member's underlying value, so this
                // passes a number for eMenuType.MainMenu as the MenuOrder filter. The next two
                // lines do the same for SubMenu and ReportMenu.
                _MainMenuList = cUM.GetList(MenuOrder: eMenuType.MainMenu.GetHashCode());
                _SubMenuList = cUM.GetList(MenuOrder: eMenuType.SubMenu.GetHashCode());
                // The report list is loaded for every user. Filtering against the user's Reports
                // string happens later, in PrepareMenu.
                _ReportMenuList = cUM.GetList(MenuOrder: eMenuType.ReportMenu.GetHashCode());
            }
        }
        /// <summary>
        /// Close handler. ReturnMessage must be set before the popup is removed, because
        /// OnDisappearing reads it during removal; if it were set afterwards, the message would
        /// carry the empty value.
        /// </summary>
        async void btnClose_Clicked(object sender, EventArgs e)
        {
            ReturnMessage = "ok";
            // The handler is async void, so the button event returns at this await, and the popup
            // is removed about 50 milliseconds later.
            await Task.Delay(50);
            // PopAllPopupAsync removes every popup on the Rg.Plugins.Popup stack, not only this
            // one. It is called on the page's own Navigation rather than on the _Navigation passed
            // in.
            await Navigation.PopAllPopupAsync();
        }
        /// <summary>
        /// Builds the three sections from the loaded lists. For each stored entry it switches on
        /// MenuName, an exact and case-sensitive string match, and checks the permission tied to
        /// that name. It then awaits the matching wFavoriteMenu method and appends the returned
        /// layout if it is not null. Each entry is handled on its own, so a duplicated stored entry
        /// yields a duplicated item. Names with no case reach default and add nothing, including
        /// names that differ only in spelling or letter case.
        /// </summary>
        async void PrepareMenu()
        {
            // One helper instance serves all three sections. The using block encloses every await,
            // so the helper is disposed only after the last report item has been awaited, not when
            // the constructor returns.
            using (wFavoriteMenu wFM = new wFavoriteMenu())
            {
                // Only null or empty lists hide a section here. A non-empty list whose entries are
                // all unknown, unauthorized or yield null still leaves its section visible with
                // nothing in it. The section containers hidden here (stackMainMenu and the like)
                // are separate layouts from the ones that receive items (stackMainMenuItems and
                // the like).
                if (_MainMenuList == null || _MainMenuList.Count == 0)
                {
                    stackMainMenu.IsVisible = false;
                }
                if (_SubMenuList == null || _SubMenuList.Count == 0)
                {
                    stackSubMenu.IsVisible = false;
                }
                if (_ReportMenuList == null || _ReportMenuList.Count == 0)
                {
                    stackReportMenu.IsVisible = false;
                }
                #region Ana Menü
                // temp is declared once, outside the loop, and reset to null on each pass, so a
                // layout from an earlier entry never carries into the next. The sub and report
                // loops declare their own temp1 inside the loop instead.
                StackLayout temp;
                if (_MainMenuList != null && _MainMenuList.Count > 0)
                {
                    // Each helper call is awaited inside the loop, so only one call is in progress
                    // at a time and items are appended strictly in list order.
                    for (int i = 0; i < _MainMenuList.Count; i++)
                    {
                        temp = null;
                        // Main entries: ManagerMain needs ManagerReportModule, CustomerMenu needs
                        // CustomerModule, CurrencyMenu needs CurrencyModule and ChangeCompanyMenu
                        // needs ChangeCompany. TransferMenu and ExitMenu have no permission check.
                        switch (_MainMenuList[i].MenuName)
                        {
                            case ("ManagerMain"):
                                // Example: with ManagerReportModule false the case breaks without
                                // calling the helper, so no wFavoriteMenu work is done for this
                                // entry and nothing is added.
                                if (_Auth.ManagerReportModule)
                                {
                                    temp = await wFM.ManagerMain(_Navigation);
                                    // A null layout from the helper means this entry adds nothing;
                                    // the rest of the section is unaffected.
                                    if (temp != null)
                                    {
                                        stackMainMenuItems.Children.Add(temp);
                                    }
                                }
                                break;
                            case ("CustomerMenu"):
                                if (_Auth.CustomerModule)
                                {
                                    temp = await wFM.CustomerMenu(_Navigation);
                                    if (temp != null)
                                    {
                                        stackMainMenuItems.Children.Add(temp);
                                    }
                                }
                                break;
                            case ("CurrencyMenu"):
                                if (_Auth.CurrencyModule)
                                {
                                    temp = await wFM.CurrencyMenu(_Navigation);
                                    if (temp != null)
                                    {
                                        stackMainMenuItems.Children.Add(temp);
                                    }
                                }
                                break;
                            case ("ChangeCompanyMenu"):
                                if (_Auth.ChangeCompany)
                                {
                                    temp = await wFM.ChangeCompanyMenu(_Navigation);
                                    if (temp != null)
                                    {
                                        stackMainMenuItems.Children.Add(temp);
                                    }
                                }
                                break;
                            // No authorization check: the item depends only on the entry being
                            // stored and on the helper returning a layout. ExitMenu below is
                            // handled the same way.
                            case ("TransferMenu"):
                                temp = await wFM.TransferMenu(_Navigation);
                                if (temp != null)
                                {
                                    stackMainMenuItems.Children.Add(temp);
                                }
                                break;
                            case ("ExitMenu"):
                                temp = await wFM.ExitMenu(_Navigation);
                                if (temp != null)
                                {
                                    stackMainMenuItems.Children.Add(temp);
                                }
                                break;
                            // Main menu names with no case are ignored without error.
                            default:
                                break;
                        }
                    }
                }
                #endregion
                #region Alt Menü
                // Sub-menu pass. Entries for a single direction, such as SalesInvoiceMenu or
                // PurchInvoiceMenu, each need their own module flag. The shared Waiting, Completed
                // and OrderTracking entries accept either the sales flag or the purchase flag.
                if (_SubMenuList != null && _SubMenuList.Count > 0)
                {
                    for (int i = 0; i < _SubMenuList.Count; i++)
                    {
                        // temp1 is assigned on every path that reads it, immediately before the
                        // read, so it needs no reset between entries.
                        StackLayout temp1;
                        switch (_SubMenuList[i].MenuName)
                        {
                            case ("SalesInvoiceMenu"):
                                if (_Auth.SalesInvoiceModule)
                                {
                                    temp1 = await wFM.SalesInvoiceMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("PurchInvoiceMenu"):
                                if (_Auth.PurchInvoiceModule)
                                {
                                    temp1 = await wFM.PurchInvoiceMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("WaitingInvoiceMenu"):
                                // Example: a user with SalesInvoiceModule true and
                                // PurchInvoiceModule false still gets this item, because either
                                // flag is enough. Only a user with both flags false loses it.
                                if (_Auth.SalesInvoiceModule || _Auth.PurchInvoiceModule)
                                {
                                    temp1 = await wFM.WaitingInvoiceMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // One stored entry yields up to two items: the completed list and then
                            // the uncompleted list, each added if non-null. The same pairing is
                            // used for waybills, orders and offers, and for the stock fiche and
                            // visit lists further down.
                            case ("CompletedInvoiceMenu"):
                                if (_Auth.SalesInvoiceModule || _Auth.PurchInvoiceModule)
                                {
                                    temp1 = await wFM.CompletedInvoiceMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                    // Reusing temp1 for the second layout loses nothing, because
                                    // the first layout has already been added to the section.
                                    temp1 = await wFM.UnCompletedInvoiceMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("SalesWaybillMenu"):
                                // Waybills follow the invoice pattern: SalesWaybillModule and
                                // PurchWaybillModule each gate one direction, and the shared
                                // Waiting and Completed waybill entries accept either flag.
                                if (_Auth.SalesWaybillModule)
                                {
                                    temp1 = await wFM.SalesWaybillMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("PurchWaybillMenu"):
                                if (_Auth.PurchWaybillModule)
                                {
                                    temp1 = await wFM.PurchWaybillMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("WaitingWaybillMenu"):
                                if (_Auth.SalesWaybillModule || _Auth.PurchWaybillModule)
                                {
                                    temp1 = await wFM.WaitingWaybillMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CompletedWaybillMenu"):
                                if (_Auth.SalesWaybillModule || _Auth.PurchWaybillModule)
                                {
                                    temp1 = await wFM.CompletedWaybillMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                    temp1 = await wFM.UnCompletedWaybillMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Orders follow the same pattern, using SalesOrderModule and
                            // PurchOrderModule.
                            case ("SalesOrderMenu"):
                                if (_Auth.SalesOrderModule)
                                {
                                    temp1 = await wFM.SalesOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("PurchOrderMenu"):
                                if (_Auth.PurchOrderModule)
                                {
                                    temp1 = await wFM.PurchOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("WaitingOrderMenu"):
                                if (_Auth.SalesOrderModule || _Auth.PurchOrderModule)
                                {
                                    temp1 = await wFM.WaitingOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CompletedOrderMenu"):
                                if (_Auth.SalesOrderModule || _Auth.PurchOrderModule)
                                {
                                    temp1 = await wFM.CompletedOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                    temp1 = await wFM.UnCompletedOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Order confirmation uses its own OrderConfirm flag, not the order
                            // module flags. A user can therefore see it while holding neither
                            // SalesOrderModule nor PurchOrderModule, or hold those flags and not
                            // see it.
                            case ("OrderConfirmMenu"):
                                if (_Auth.OrderConfirm)
                                {
                                    temp1 = await wFM.OrderConfirmMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Tracking is gated like the shared order lists: either order module
                            // flag is enough.
                            case ("OrderTrackingMenu"):
                                if (_Auth.SalesOrderModule || _Auth.PurchOrderModule)
                                {
                                    temp1 = await wFM.OrderTrackingMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Offers follow the same pattern, using SalesOfferModule and
                            // PurchOfferModule.
                            case ("SalesOfferMenu"):
                                if (_Auth.SalesOfferModule)
                                {
                                    temp1 = await wFM.SalesOfferMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("PurchOfferMenu"):
                                if (_Auth.PurchOfferModule)
                                {
                                    temp1 = await wFM.PurchOfferMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("WaitingOfferMenu"):
                                if (_Auth.SalesOfferModule || _Auth.PurchOfferModule)
                                {
                                    temp1 = await wFM.WaitingOfferMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CompletedOfferMenu"):
                                if (_Auth.SalesOfferModule || _Auth.PurchOfferModule)
                                {
                                    temp1 = await wFM.CompletedOfferMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                    temp1 = await wFM.UnCompletedOfferMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Offer confirmation likewise depends only on OfferConfirm,
                            // independent of the two offer module flags.
                            case ("OfferConfirmMenu"):
                                if (_Auth.OfferConfirm)
                                {
                                    temp1 = await wFM.OfferConfirmMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // The three Common entries for invoice, waybill and order have no
                            // permission check. Each is added whenever it is stored and its helper
                            // returns a layout.
                            case ("CommonInvoiceMenu"):
                                temp1 = await wFM.CommonInvoiceMenu(_Navigation);
                                if (temp1 != null)
                                {
                                    stackSubMenuItems.Children.Add(temp1);
                                }
                                break;
                            case ("CommonWaybillMenu"):
                                temp1 = await wFM.CommonWaybillMenu(_Navigation);
                                if (temp1 != null)
                                {
                                    stackSubMenuItems.Children.Add(temp1);
                                }
                                break;
                            case ("CommonOrderMenu"):
                                temp1 = await wFM.CommonOrderMenu(_Navigation);
                                if (temp1 != null)
                                {
                                    stackSubMenuItems.Children.Add(temp1);
                                }
                                break;
                            // DeliveryModule gates all three delivery entries the same way, so a
                            // user either gets every stored delivery entry or none of them.
                            case ("DeliverOrderMenu"):
                                if (_Auth.DeliveryModule)
                                {
                                    temp1 = await wFM.DeliverOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("WaitingDeliveryOrderMenu"):
                                if (_Auth.DeliveryModule)
                                {
                                    temp1 = await wFM.WaitingDeliveryOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // This case label spells Uncompleted with a lower-case c. Because the
                            // match is case-sensitive, a stored entry must use exactly this
                            // spelling to be recognized.
                            case ("UncompletedDeliveryOrderMenu"):
                                if (_Auth.DeliveryModule)
                                {
                                    temp1 = await wFM.UncompletedDeliveryOrderMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // CollectionModule gates collection, payment and the collection list
                            // alike, so the payment entry has no flag of its own.
                            case ("NewCollectionMenu"):
                                if (_Auth.CollectionModule)
                                {
                                    temp1 = await wFM.NewCollectionMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("NewPaymentMenu"):
                                if (_Auth.CollectionModule)
                                {
                                    temp1 = await wFM.NewPaymentMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CollectionListMenu"):
                                if (_Auth.CollectionModule)
                                {
                                    temp1 = await wFM.CollectionListMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // The stock card entry needs StockModule, barcode addition needs
                            // AuthBarcode, and the count, warehouse and fiche list entries need
                            // StockFicheModule. These are separate flags, so a user can hold any
                            // one without the others. The label's lower-case i must also match the
                            // stored name exactly.
                            case ("StockCardinfoMenu"):
                                if (_Auth.StockModule)
                                {
                                    temp1 = await wFM.StockCardinfoMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("AddBarcodeMenu"):
                                if (_Auth.AuthBarcode)
                                {
                                    temp1 = await wFM.AddBarcodeMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CountFicheMenu"):
                                if (_Auth.StockFicheModule)
                                {
                                    temp1 = await wFM.CountFicheMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("WarehouseFicheMenu"):
                                if (_Auth.StockFicheModule)
                                {
                                    temp1 = await wFM.WarehouseFicheMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Adds the stock fiche list and then the untransferred stock fiche
                            // list, both covered by this single StockFicheModule check.
                            case ("StockFicheListMenu"):
                                if (_Auth.StockFicheModule)
                                {
                                    temp1 = await wFM.StockFicheListMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                    temp1 = await wFM.UnTransferredStockFicheListMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // All three visit entries depend on VisitModule. VisitListMenu also
                            // adds the untransferred visit list after the visit list.
                            case ("OldCustomerVisitMenu"):
                                if (_Auth.VisitModule)
                                {
                                    temp1 = await wFM.OldCustomerVisitMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("NewCustomerVisitMenu"):
                                if (_Auth.VisitModule)
                                {
                                    temp1 = await wFM.NewCustomerVisitMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("VisitListMenu"):
                                if (_Auth.VisitModule)
                                {
                                    temp1 = await wFM.VisitListMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                    temp1 = await wFM.UnTransferredVisitListMenu(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackSubMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Sub-menu names with no case are ignored without error.
                            default:
                                break;
                        }
                    }
                }
                #endregion
                #region Rapor Menüsü
                // Report pass. Permissions here come from the user's Reports string rather than
                // from _Auth, and each case checks that its own name appears there. A report
                // therefore needs both a stored report entry and a matching token in Reports;
                // either one alone adds nothing.
                if (_ReportMenuList != null && _ReportMenuList.Count > 0)
                {
                    // Splitting on commas without trimming means each permitted name must match
                    // exactly. Example: "CariExtre,StokBakiye" yields two tokens matching those
                    // two cases, while "CariExtre, StokBakiye" yields " StokBakiye" with a leading
                    // space, which matches no case, so only CariExtre is added. Reports must be
                    // non-null whenever the report list has entries, since Split is called on it
                    // directly. The split runs once, before the loop, and is reused for every
                    // entry.
                    var tempReports = sData.ActiveUser.UserDetail.Reports.Split(',');
                    for (int i = 0; i < _ReportMenuList.Count; i++)
                    {
                        // temp2 holds the current entry so that the lambda in each case compares
                        // tokens against its MenuName, the same string the switch just matched.
                        StackLayout temp1 = null;
                        eUserMenu temp2 = _ReportMenuList[i];
                        switch (_ReportMenuList[i].MenuName)
                        {
                            case ("CariBakiyeListe"):
                                // FirstOrDefault returns null when no token equals the name, and
                                // IsNullOrWhiteSpace(null) is true, so a report missing from
                                // Reports is skipped without calling the helper. A matching token
                                // is the case name itself, which is not blank. A name listed twice
                                // in Reports still gives one item per stored entry.
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.CariBakiyeListe(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CariExtre"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.CariExtre(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("StokluCariExtre"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.StokluCariExtre(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CariHareketListe"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.CariHareketListe(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("FisMaliyet"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.FisMaliyet(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // The two CariStokTercih reports are separate names, so Reports must
                            // list each one for its item to appear; listing one does not enable
                            // the other.
                            case ("CariStokTercihSatis"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.CariStokTercihSatis(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("CariStokTercihAlis"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.CariStokTercihAlis(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("HareketGormeyenCariler"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.HareketGormeyenCariler(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("EncokSatisYapilanCari"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.EncokSatisYapilanCari(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("EncokAlimYapilanCari"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.EncokAlimYapilanCari(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("MusteriCekSenetListe"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.MusteriCekSenetListe(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // These two reports are also checked independently: the same
                            // membership test, with only the helper method differing.
                            case ("YapilacakTahsilatlar"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.YapilacakTahsilatlar(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("YapilacakOdemeler"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.YapilacakOdemeler(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("StokBakiye"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.StokBakiye(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("StokEnvanter"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.StokEnvanter(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("DepodakiUrunler"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.DepodakiUrunler(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("UrunHangiDepolarda"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.UrunHangiDepolarda(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("HareketGormeyenStoklar"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.HareketGormeyenStoklar(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("EncokSatilanStok"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.EncokSatilanStok(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("EncokAlinanStok"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.EncokAlinanStok(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // The order and invoice list reports below follow the same check.
                            // Their items appear in the stored report order, not in the order the
                            // names are listed in Reports.
                            case ("SatisSiparisListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.SatisSiparisListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("AlisSiparisListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.AlisSiparisListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("BekleyenSatisSiparisler"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.BekleyenSatisSiparisler(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("BekleyenAlisSiparisler"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.BekleyenAlisSiparisler(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("SatisFaturaListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.SatisFaturaListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("AlisFaturaListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.AlisFaturaListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("SatisIrsaliyeListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.SatisIrsaliyeListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("AlisIrsaliyeListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.AlisIrsaliyeListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Like every other report, this one is gated only by its name
                            // appearing in Reports; no _Auth flag is consulted.
                            case ("SaticiGPSRapor"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.SaticiGPSRapor(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            case ("ZiyaretListesi"):
                                if (!string.IsNullOrWhiteSpace(tempReports.FirstOrDefault(z => z == temp2.MenuName)))
                                {
                                    temp1 = await wFM.ZiyaretListesi(_Navigation);
                                    if (temp1 != null)
                                    {
                                        stackReportMenuItems.Children.Add(temp1);
                                    }
                                }
                                break;
                            // Report names with no case are skipped even if they appear in
                            // Reports.
                            default:
                                break;
                        }
                    }
                }
                #endregion
            }
        }
    }
}
