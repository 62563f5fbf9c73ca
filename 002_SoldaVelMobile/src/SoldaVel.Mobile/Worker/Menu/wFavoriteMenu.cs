/*
 * Builds the tiles of a favourites menu. Each public method returns a horizontal StackLayout
 * holding a small favourite icon and a framed picture-and-caption button, and the views are built
 * inside Task.Run. Most methods pass an image name, a caption, a menu name and a menu number to
 * PrepareMenu, which later matches the menu name in a switch to choose the wMenuManager action a
 * frame tap runs. Four invoice and waybill tiles are built by hand and wire their action directly.
 * Tapping the icon asks for confirmation, then RemoveFromFavorite deletes the (MenuName,
 * MenuNumber) entry and hides the tile, while LoadFavoriteIcon and ReportFavoriteImage_Pressed
 * mark and toggle favourites stored under number 2 in a Grid-based layout.
 */
using System.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using SoldaVel.Mobile.SQLiteManager.UserMenu;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.UserMenu;
using SoldaVel.Mobile.SQLiteManager.General;
using Rg.Plugins.Popup.Extensions;

namespace SoldaVel.Mobile.Worker.Menu
{

    /// <summary>
    /// Has no fields. Each tile keeps its navigation object, menu name, menu number and outer
    /// StackLayout in the closures of its own tap handlers, so a tile acts on the values it was
    /// built with, not on values read when it is tapped.
    /// </summary>
    public class wFavoriteMenu : WorkerBase
    {
        #region Main
        /// <summary>
        /// The Main-region wrappers pass menu number 0, the Invoice through Visit regions pass 1
        /// and the Report region passes 2. Each wrapper passes its own method name as MenuName, and
        /// that string is both the switch key in PrepareMenu and the name sent to the favourites
        /// delete.
        /// </summary>
        public async Task<StackLayout> ManagerMain(INavigation navigation)
        {
            // For example, this call gives a tile that shows ManagerReport.png with the caption
            // YÖNETİCİ. Its frame runs the ManagerMain case of the switch, and its icon removes
            // the favourite named ManagerMain with number 0.
            return await PrepareMenu(navigation, "ManagerReport", "YÖNETİCİ", "ManagerMain", 0);
        }
        public async Task<StackLayout> CustomerMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "customerMenu", "CARİ HESAP", "CustomerMenu", 0);
        }
        public async Task<StackLayout> CurrencyMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "currencyMenu", "DÖVİZ", "CurrencyMenu", 0);
        }
        public async Task<StackLayout> ChangeCompanyMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "changeCompany", "ŞİRKETLER", "ChangeCompanyMenu", 0);
        }
        public async Task<StackLayout> TransferMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "Transfer", "GÜNCELLEME", "TransferMenu", 0);
        }
        public async Task<StackLayout> ExitMenu(INavigation navigation)
        {
            // A tap on this tile clears the active fiche and user and then pops the top page, as
            // the ExitMenu case in PrepareMenu shows.
            return await PrepareMenu(navigation, "exit", "ÇIKIŞ", "ExitMenu", 0);
        }
        #endregion

        #region Invoice
        /// <summary>
        /// Builds the same layout PrepareMenu would build for invoiceMenu, SATIŞ\nFATURASI,
        /// SalesInvoiceMenu and 1, but its frame calls SalesInvoice_OnClick directly instead of
        /// going through the switch. A change to the shared tile layout must be repeated here, in
        /// PurchInvoiceMenu, in SalesWaybillMenu and in PurchWaybillMenu.
        /// </summary>
        public async Task<StackLayout> SalesInvoiceMenu(INavigation navigation)
        {
            return await Task.Run(() =>
            {
                using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                {
                    StackLayout stackmain = new StackLayout { Orientation = StackOrientation.Horizontal };
                    // The 20×20 icon on the left is the remove-from-favourites control and always
                    // shows userMenu1.png. That is the file LoadFavoriteIcon and
                    // ReportFavoriteImage_Pressed use for a stored favourite.
                    Image imgFavorite = new Image
                    {
                        WidthRequest = 20,
                        HeightRequest = 20,
                        Source = "userMenu1.png",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    TapGestureRecognizer tgrFavorite = new TapGestureRecognizer();
                    // The handler closes over stackmain, so confirming the dialog hides exactly
                    // this tile and no other.
                    tgrFavorite.Tapped += async (s, e) =>
                    {
                        // ToList takes a snapshot of the navigation stack at the moment of the
                        // tap, and the page lookup runs over that copy.
                        var pageStack = navigation.NavigationStack.ToList();
                        if (pageStack != null)
                        {
                            // The alert is shown from the MasterMainPage found on the stack by
                            // comparing each page's ToString(). For a page class that does not
                            // override ToString this is its full type name. If no such page is on
                            // the stack, the tap does nothing at all.
                            var ChildPage = pageStack.FirstOrDefault(x => x.ToString() == "SoldaVel.Mobile.Views.Main.MasterMainPage");
                            if (ChildPage != null)
                            {
                                // DisplayAlert resolves true only when the accept button (Kaldır)
                                // is chosen, so cancelling leaves the stored favourite and the
                                // tile untouched.
                                if (await ChildPage.DisplayAlert("UYARI !.", "Favori listesinden kaldırılısın mı?.", "Kaldır", "Vazgeç"))
                                {
                                    // The name and number are literals here and must match what
                                    // was stored for this menu, because RemoveFromFavorite sends
                                    // both to the delete.
                                    RemoveFromFavorite(stackmain, "SalesInvoiceMenu", 1);
                                }
                            }
                        }
                    };
                    imgFavorite.GestureRecognizers.Add(tgrFavorite);
                    stackmain.Children.Add(imgFavorite);
                    // The frame is the tappable button area. Its padding of 5 and margin of 1 are
                    // set here on top of the card look that stlFrame supplies.
                    Frame frm = new Frame
                    {
                        Style = stlFrame(),
                        Padding = new Thickness(5),
                        Margin = new Thickness(1)
                    };
                    // The picture sits above the caption because the inner stack is vertical. The
                    // \n in the caption splits it over two lines.
                    StackLayout stackContent = new StackLayout { Orientation = StackOrientation.Vertical };
                    Image imgContent = new Image
                    {
                        Source = "invoiceMenu.png",
                        Style = stlXimage()
                    };
                    Label lblContent = new Label
                    {
                        Style = stlMenuLabelMicro(),
                        Text = "SATIŞ\nFATURASI"
                    };
                    stackContent.Children.Add(imgContent);
                    stackContent.Children.Add(lblContent);
                    TapGestureRecognizer tgr = new TapGestureRecognizer();
                    // This handler runs only when the frame is tapped, which is separate from the
                    // icon tap above, so opening a screen and removing a favourite never trigger
                    // each other.
                    tgr.Tapped += async (s, e) =>
                    {
                        // The wMenuManager is disposed only after the awaited click method
                        // completes, so it stays alive for the whole navigation call.
                        using (wMenuManager wmMenu = new wMenuManager())
                        {
                            // After a 50 ms pause every open popup is popped, and the invoice
                            // screen is opened only after the popups are gone.
                            await Task.Delay(50);
                            await navigation.PopAllPopupAsync();
                            await wmMenu.SalesInvoice_OnClick(navigation);
                        }
                    };
                    frm.GestureRecognizers.Add(tgr);
                    frm.Content = stackContent;
                    stackmain.Children.Add(frm);
                    return stackmain;
                }
            });
        }
        /// <summary>
        /// Built by hand like SalesInvoiceMenu. Only the caption ALIŞ\nFATURASI, the removal name
        /// PurchInvoiceMenu and the PurchInvoice_OnClick action differ.
        /// </summary>
        public async Task<StackLayout> PurchInvoiceMenu(INavigation navigation)
        {
            return await Task.Run(() =>
            {
                using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                {
                    StackLayout stackmain = new StackLayout { Orientation = StackOrientation.Horizontal };
                    Image imgFavorite = new Image
                    {
                        WidthRequest = 20,
                        HeightRequest = 20,
                        Source = "userMenu1.png",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    TapGestureRecognizer tgrFavorite = new TapGestureRecognizer();
                    tgrFavorite.Tapped += async (s, e) =>
                    {
                        var pageStack = navigation.NavigationStack.ToList();
                        if (pageStack != null)
                        {
                            var ChildPage = pageStack.FirstOrDefault(x => x.ToString() == "SoldaVel.Mobile.Views.Main.MasterMainPage");
                            if (ChildPage != null)
                            {
                                if (await ChildPage.DisplayAlert("UYARI !.", "Favori listesinden kaldırılısın mı?.", "Kaldır", "Vazgeç"))
                                {
                                    // The literal PurchInvoiceMenu with number 1 is what this tile
                                    // removes. It has to stay in step with the name under which
                                    // the tile was saved as a favourite.
                                    RemoveFromFavorite(stackmain, "PurchInvoiceMenu", 1);
                                }
                            }
                        }
                    };
                    imgFavorite.GestureRecognizers.Add(tgrFavorite);
                    stackmain.Children.Add(imgFavorite);
                    Frame frm = new Frame
                    {
                        Style = stlFrame(),
                        Padding = new Thickness(5),
                        Margin = new Thickness(1)
                    };
                    StackLayout stackContent = new StackLayout { Orientation = StackOrientation.Vertical };
                    Image imgContent = new Image
                    {
                        Source = "invoiceMenu.png",
                        Style = stlXimage()
                    };
                    Label lblContent = new Label
                    {
                        Style = stlMenuLabelMicro(),
                        Text = "ALIŞ\nFATURASI"
                    };
                    stackContent.Children.Add(imgContent);
                    stackContent.Children.Add(lblContent);
                    TapGestureRecognizer tgr = new TapGestureRecognizer();
                    tgr.Tapped += async (s, e) =>
                    {
                        using (wMenuManager wmMenu = new wMenuManager())
                        {
                            await Task.Delay(50);
                            await navigation.PopAllPopupAsync();
                            await wmMenu.PurchInvoice_OnClick(navigation);
                        }
                    };
                    frm.GestureRecognizers.Add(tgr);
                    frm.Content = stackContent;
                    stackmain.Children.Add(frm);
                    return stackmain;
                }
            });
        }
        /// <summary>
        /// The remaining invoice tiles go through PrepareMenu with invoiceMenu.png and number 1,
        /// and their frame taps reach wMenuManager through the matching switch cases.
        /// </summary>
        public async Task<StackLayout> WaitingInvoiceMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "invoiceMenu", "BEKLEYEN\nFATURALAR", "WaitingInvoiceMenu", 1);
        }
        public async Task<StackLayout> CompletedInvoiceMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "invoiceMenu", "FATURA\nLİSTESİ", "CompletedInvoiceMenu", 1);
        }
        public async Task<StackLayout> UnCompletedInvoiceMenu(INavigation navigation)
        {
            // The switch routes UnCompletedInvoiceMenu to UntransfrerredInvoice_OnClick. The menu
            // name and the action name differ, so the case string, not the method name, is what
            // has to stay equal to the string passed here.
            return await PrepareMenu(navigation, "invoiceMenu", "TRANSFER EDİLMEYEN\nFATURALAR", "UnCompletedInvoiceMenu", 1);
        }
        #endregion

        #region Waybill


        /// <summary>
        /// Another hand-built tile, with stockMenu.png instead of invoiceMenu.png. Its frame calls
        /// SalesWaybill_OnClick directly, and its icon removes SalesWaybillMenu with number 1.
        /// </summary>
        public async Task<StackLayout> SalesWaybillMenu(INavigation navigation)
        {
            return await Task.Run(() =>
            {
                using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                {
                    StackLayout stackmain = new StackLayout { Orientation = StackOrientation.Horizontal };
                    Image imgFavorite = new Image
                    {
                        WidthRequest = 20,
                        HeightRequest = 20,
                        Source = "userMenu1.png",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    TapGestureRecognizer tgrFavorite = new TapGestureRecognizer();
                    tgrFavorite.Tapped += async (s, e) =>
                    {
                        var pageStack = navigation.NavigationStack.ToList();
                        if (pageStack != null)
                        {
                            var ChildPage = pageStack.FirstOrDefault(x => x.ToString() == "SoldaVel.Mobile.Views.Main.MasterMainPage");
                            if (ChildPage != null)
                            {
                                if (await ChildPage.DisplayAlert("UYARI !.", "Favori listesinden kaldırılısın mı?.", "Kaldır", "Vazgeç"))
                                {
                                    RemoveFromFavorite(stackmain, "SalesWaybillMenu", 1);
                                }
                            }
                        }
                    };
                    imgFavorite.GestureRecognizers.Add(tgrFavorite);
                    stackmain.Children.Add(imgFavorite);
                    Frame frm = new Frame
                    {
                        Style = stlFrame(),
                        Padding = new Thickness(5),
                        Margin = new Thickness(1)
                    };
                    StackLayout stackContent = new StackLayout { Orientation = StackOrientation.Vertical };
                    Image imgContent = new Image
                    {
                        Source = "stockMenu.png",
                        Style = stlXimage()
                    };
                    Label lblContent = new Label
                    {
                        Style = stlMenuLabelMicro(),
                        Text = "SATIŞ\nİRSALİYESİ"
                    };
                    stackContent.Children.Add(imgContent);
                    stackContent.Children.Add(lblContent);
                    TapGestureRecognizer tgr = new TapGestureRecognizer();
                    tgr.Tapped += async (s, e) =>
                    {
                        using (wMenuManager wmMenu = new wMenuManager())
                        {
                            await Task.Delay(50);
                            await navigation.PopAllPopupAsync();
                            await wmMenu.SalesWaybill_OnClick(navigation);
                        }
                    };
                    frm.GestureRecognizers.Add(tgr);
                    frm.Content = stackContent;
                    stackmain.Children.Add(frm);
                    return stackmain;
                }
            });
        }
        /// <summary>
        /// Built by hand like SalesWaybillMenu. Only the caption ALIŞ\nİRSALİYESİ, the removal name
        /// PurchWaybillMenu and the PurchWaybill_OnClick action differ.
        /// </summary>
        public async Task<StackLayout> PurchWaybillMenu(INavigation navigation)
        {
            return await Task.Run(() =>
            {
                using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                {
                    StackLayout stackmain = new StackLayout { Orientation = StackOrientation.Horizontal };
                    Image imgFavorite = new Image
                    {
                        WidthRequest = 20,
                        HeightRequest = 20,
                        Source = "userMenu1.png",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    TapGestureRecognizer tgrFavorite = new TapGestureRecognizer();
                    tgrFavorite.Tapped += async (s, e) =>
                    {
                        var pageStack = navigation.NavigationStack.ToList();
                        if (pageStack != null)
                        {
                            var ChildPage = pageStack.FirstOrDefault(x => x.ToString() == "SoldaVel.Mobile.Views.Main.MasterMainPage");
                            if (ChildPage != null)
                            {
                                if (await ChildPage.DisplayAlert("UYARI !.", "Favori listesinden kaldırılısın mı?.", "Kaldır", "Vazgeç"))
                                {
                                    RemoveFromFavorite(stackmain, "PurchWaybillMenu", 1);
                                }
                            }
                        }
                    };
                    imgFavorite.GestureRecognizers.Add(tgrFavorite);
                    stackmain.Children.Add(imgFavorite);
                    Frame frm = new Frame
                    {
                        Style = stlFrame(),
                        Padding = new Thickness(5),
                        Margin = new Thickness(1)
                    };
                    StackLayout stackContent = new StackLayout { Orientation = StackOrientation.Vertical };
                    Image imgContent = new Image
                    {
                        Source = "stockMenu.png",
                        Style = stlXimage()
                    };
                    Label lblContent = new Label
                    {
                        Style = stlMenuLabelMicro(),
                        Text = "ALIŞ\nİRSALİYESİ"
                    };
                    stackContent.Children.Add(imgContent);
                    stackContent.Children.Add(lblContent);
                    TapGestureRecognizer tgr = new TapGestureRecognizer();
                    tgr.Tapped += async (s, e) =>
                    {
                        using (wMenuManager wmMenu = new wMenuManager())
                        {
                            await Task.Delay(50);
                            await navigation.PopAllPopupAsync();
                            await wmMenu.PurchWaybill_OnClick(navigation);
                        }
                    };
                    frm.GestureRecognizers.Add(tgr);
                    frm.Content = stackContent;
                    stackmain.Children.Add(frm);
                    return stackmain;
                }
            });
        }
        /// <summary>
        /// Waybill tiles reuse stockMenu.png, the same image as the stock and stock-fiche tiles, so
        /// only the caption tells them apart on screen.
        /// </summary>
        public async Task<StackLayout> WaitingWaybillMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "BEKLEYEN\nİRSALİYELER", "WaitingWaybillMenu", 1);
        }
        public async Task<StackLayout> CompletedWaybillMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "İRSALİYE\nLİSTESİ", "CompletedWaybillMenu", 1);
        }

        public async Task<StackLayout> UnCompletedWaybillMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "TRANSFER EDİLMEYEN\nİRSALİYELER", "UnCompletedWaybillMenu", 1);
        }
        #endregion

        #region Order
        /// <summary>
        /// Order tiles use orderMenu.png with number 1. Each menu name here has a case of the same
        /// spelling in the PrepareMenu switch.
        /// </summary>
        public async Task<StackLayout> SalesOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "SATIŞ\nSİPARİŞİ", "SalesOrderMenu", 1);
        }
        public async Task<StackLayout> PurchOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "ALIM\nSİPARİŞİ", "PurchOrderMenu", 1);
        }
        public async Task<StackLayout> WaitingOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "BEKLEYEN\nSİPARİŞLER", "WaitingOrderMenu", 1);
        }
        public async Task<StackLayout> CompletedOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "SİPARİŞ\nLİSTESİ", "CompletedOrderMenu", 1);
        }
        public async Task<StackLayout> UnCompletedOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "TRANSFER EDİLMEYEN\nSİPARİŞLER", "UnCompletedOrderMenu", 1);
        }
        public async Task<StackLayout> OrderConfirmMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "SİPARİŞ\nONAYLAMA", "OrderConfirmMenu", 1);
        }
        public async Task<StackLayout> OrderTrackingMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "SİPARİŞ\nTAKİBİ", "OrderTrackingMenu", 1);
        }
        #endregion

        #region Offer
        /// <summary>
        /// Offer tiles use offerMenu.png with number 1. UnCompletedOfferMenu is mapped in the
        /// switch to UntransferredOffer_OnClick.
        /// </summary>
        public async Task<StackLayout> SalesOfferMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "offerMenu", "SATIŞ\nTEKLİFİ", "SalesOfferMenu", 1);
        }
        public async Task<StackLayout> PurchOfferMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "offerMenu", "ALIM\nTEKLİFİ", "PurchOfferMenu", 1);
        }
        public async Task<StackLayout> WaitingOfferMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "offerMenu", "BEKLEYEN\nTEKLİFLER", "WaitingOfferMenu", 1);
        }
        public async Task<StackLayout> OfferConfirmMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "offerMenu", "TEKLİF\nONAYLAMA", "OfferConfirmMenu", 1);
        }

        public async Task<StackLayout> CompletedOfferMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "offerMenu", "TEKLİF\nLİSTESİ", "CompletedOfferMenu", 1);
        }
        public async Task<StackLayout> UnCompletedOfferMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "offerMenu", "TRANSFER EDİLMEYEN\nTEKLİFLER", "UnCompletedOfferMenu", 1);
        }
        #endregion

        #region CommonFormTransaction
        /// <summary>
        /// These tiles reuse the image of the document type they list (invoice, stock or order) and
        /// open the CommonInvoice, CommonWaybill and CommonOrder actions.
        /// </summary>
        public async Task<StackLayout> CommonInvoiceMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "invoiceMenu", "ORTAK\nFATURALAR", "CommonInvoiceMenu", 1);
        }
        public async Task<StackLayout> CommonWaybillMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "ORTAK\nİRSALİYELER", "CommonWaybillMenu", 1);
        }
        public async Task<StackLayout> CommonOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderMenu", "ORTAK\nSİPARİŞLER", "CommonOrderMenu", 1);
        }
        #endregion

        #region OrderDelivery
        /// <summary>
        /// Delivery tiles share orderDeliveryMenu.png. Their names map to OrderDelivery_OnClick,
        /// WaitingDeliveryOrder_OnClick and UncompletedDeliveryOrder_OnClick.
        /// </summary>
        public async Task<StackLayout> DeliverOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderDeliveryMenu", "SİPARİŞ\nTESLİMATI", "DeliverOrderMenu", 1);
        }
        public async Task<StackLayout> WaitingDeliveryOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderDeliveryMenu", "BEKLEMEYE ALINAN\nTESLİMATLAR", "WaitingDeliveryOrderMenu", 1);
        }
        public async Task<StackLayout> UncompletedDeliveryOrderMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "orderDeliveryMenu", "AKTARILMAYAN SİPARİŞ\nTESLİMATLARI", "UncompletedDeliveryOrderMenu", 1);
        }
        #endregion

        #region Tahsilat Ödeme
        /// <summary>
        /// The new-collection and new-payment tiles share collectionMenu.png. The switch calls
        /// their click methods with null for the two arguments after navigation.
        /// </summary>
        public async Task<StackLayout> NewCollectionMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "collectionMenu", "YENİ TAHSİLAT", "NewCollectionMenu", 1);
        }
        public async Task<StackLayout> NewPaymentMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "collectionMenu", "YENİ ÖDEME", "NewPaymentMenu", 1);
        }
        public async Task<StackLayout> CollectionListMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "collectionMenu", "TAHSİLAT/ÖDEME\nLİSTESİ", "CollectionListMenu", 1);
        }
        #endregion

        #region Stock
        /// <summary>
        /// StockCardinfoMenu opens StockProcess_OnClick, and AddBarcodeMenu opens
        /// AddBarcode_OnClick, both with stockMenu.png.
        /// </summary>
        public async Task<StackLayout> StockCardinfoMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "STOK KART\nDETAY", "StockCardinfoMenu", 1);
        }
        public async Task<StackLayout> AddBarcodeMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "BARKOD\nEKLE", "AddBarcodeMenu", 1);
        }
        #endregion

        #region Stock Fiche
        /// <summary>
        /// Count and warehouse fiche tiles, plus the two fiche lists. The untransferred list is
        /// mapped to StockFicheListUntransferred_OnClick.
        /// </summary>
        public async Task<StackLayout> CountFicheMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "SAYIM\nFİŞİ", "CountFicheMenu", 1);
        }
        public async Task<StackLayout> WarehouseFicheMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "DEPO\nFİŞİ", "WarehouseFicheMenu", 1);
        }
        public async Task<StackLayout> StockFicheListMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "STOK FİŞ\nLİSTESİ", "StockFicheListMenu", 1);
        }
        public async Task<StackLayout> UnTransferredStockFicheListMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "stockMenu", "TRANSFER EDİLMEYEN\nSTOK FİŞ", "UnTransferredStockFicheListMenu", 1);
        }
        #endregion

        #region Visit
        /// <summary>
        /// The image name Visit is used as given, so the file looked up is Visit.png with a capital
        /// V.
        /// </summary>
        public async Task<StackLayout> OldCustomerVisitMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "Visit", "MEVCUT CARİ\nHESAP ZİYARET", "OldCustomerVisitMenu", 1);
        }
        public async Task<StackLayout> NewCustomerVisitMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "Visit", "YENİ CARİ\nHESAP ZİYARET", "NewCustomerVisitMenu", 1);
        }
        public async Task<StackLayout> VisitListMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "Visit", "GEÇMİŞ\nZİYARETLER", "VisitListMenu", 1);
        }
        public async Task<StackLayout> UnTransferredVisitListMenu(INavigation navigation)
        {
            return await PrepareMenu(navigation, "Visit", "TRANSFER EDİLMEYEN\nZİYARETLER", "UnTransferredVisitListMenu", 1);
        }
        #endregion

        #region Report
        /// <summary>
        /// Each report tile passes number 2. ReportFavoriteImage_Pressed stores report favourites
        /// under that same number, so removing one here sends the same name and number pair.
        /// </summary>
        public async Task<StackLayout> CariBakiyeListe(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "CARİ BAKİYE\nLİSTESİ", "CariBakiyeListe", 2);
        }
        public async Task<StackLayout> CariExtre(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "CARİ HESAP\nEXTRESİ", "CariExtre", 2);
        }
        public async Task<StackLayout> StokluCariExtre(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "STOKLU CARİ \nHESAP EXTRESİ", "StokluCariExtre", 2);
        }
        public async Task<StackLayout> CariHareketListe(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "CARİ HAREKET\nLİSTESİ", "CariHareketListe", 2);
        }
        public async Task<StackLayout> CariStokTercihSatis(INavigation navigation)
        {
            // Captions are display text only. Spaces, parentheses and line breaks in them have no
            // effect on routing, which depends only on the MenuName argument.
            return await PrepareMenu(navigation, "reportsMenu", "ENÇOK TERCİH\n( SATIŞ )", "CariStokTercihSatis", 2);
        }
        public async Task<StackLayout> CariStokTercihAlis(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ENÇOK TERCİH\n( ALIŞ )", "CariStokTercihAlis", 2);
        }
        public async Task<StackLayout> HareketGormeyenCariler(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "HAREKETSİZ\nCARİLER", "HareketGormeyenCariler", 2);
        }
        public async Task<StackLayout> EncokSatisYapilanCari(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ENÇOK SATIŞ\nYAPILAN CARİ", "EncokSatisYapilanCari", 2);
        }
        public async Task<StackLayout> EncokAlimYapilanCari(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ENÇOK ALIM\nYAPILAN CARİ", "EncokAlimYapilanCari", 2);
        }
        public async Task<StackLayout> MusteriCekSenetListe(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "MÜŞTERİ\nÇEKLERİ", "MusteriCekSenetListe", 2);
        }
        public async Task<StackLayout> YapilacakTahsilatlar(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "YAPILACAK\nTAHSİLATLAR", "YapilacakTahsilatlar", 2);
        }
        public async Task<StackLayout> YapilacakOdemeler(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "YAPILACAK\nÖDEMELER", "YapilacakOdemeler", 2);
        }
        public async Task<StackLayout> StokBakiye(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "STOK\nBAKİYE", "StokBakiye", 2);
        }
        public async Task<StackLayout> StokEnvanter(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "STOK\nENVANTERİ", "StokEnvanter", 2);
        }
        public async Task<StackLayout> DepodakiUrunler(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "DEPODAKİ\nÜRÜNLER", "DepodakiUrunler", 2);
        }
        public async Task<StackLayout> UrunHangiDepolarda(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ÜRÜN HANGİ\nDEPOLARDA", "UrunHangiDepolarda", 2);
        }
        public async Task<StackLayout> HareketGormeyenStoklar(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "SATIŞ YAPILMAYAN\nÜRÜNLER", "HareketGormeyenStoklar", 2);
        }
        public async Task<StackLayout> EncokSatilanStok(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ENÇOK SATILAN\nÜRÜNLER", "EncokSatilanStok", 2);
        }
        public async Task<StackLayout> EncokAlinanStok(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ENÇOK ALINAN\nÜRÜNLER", "EncokAlinanStok", 2);
        }
        public async Task<StackLayout> SatisSiparisListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "SATIŞ\nSİPARİŞLERİ", "SatisSiparisListesi", 2);
        }
        public async Task<StackLayout> AlisSiparisListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ALIŞ\nSİPARİŞLERİ", "AlisSiparisListesi", 2);
        }
        public async Task<StackLayout> BekleyenSatisSiparisler(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "BEKLEYEN SATIŞ\nSİPARİŞLERİ", "BekleyenSatisSiparisler", 2);
        }
        public async Task<StackLayout> BekleyenAlisSiparisler(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "BEKLEYEN ALIŞ\nSİPARİŞLERİ", "BekleyenAlisSiparisler", 2);
        }
        public async Task<StackLayout> SatisFaturaListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "SATIŞ\nFATURALARI", "SatisFaturaListesi", 2);
        }
        public async Task<StackLayout> AlisFaturaListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ALIŞ\nFATURALARI", "AlisFaturaListesi", 2);
        }
        public async Task<StackLayout> FisMaliyet(INavigation navigation)
        {
            // This tile's caption and its menu name differ widely, so the tile is found in the
            // switch under FisMaliyet, not under its caption.
            return await PrepareMenu(navigation, "reportsMenu", "FATURA KARLILIK\nDURUMU", "FisMaliyet", 2);
        }
        public async Task<StackLayout> SatisIrsaliyeListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "SATIŞ\nİRSALİYELERİ", "SatisIrsaliyeListesi", 2);
        }
        public async Task<StackLayout> AlisIrsaliyeListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ALIŞ\nİRSALİYELERİ", "AlisIrsaliyeListesi", 2);
        }
        public async Task<StackLayout> SaticiGPSRapor(INavigation navigation)
        {
            // The GPS and visit-list reports are the two report tiles whose switch cases call an
            // action with navigation alone.
            return await PrepareMenu(navigation, "reportsMenu", "PLASİYER GPS\nRAPORU", "SaticiGPSRapor", 2);
        }
        public async Task<StackLayout> ZiyaretListesi(INavigation navigation)
        {
            return await PrepareMenu(navigation, "reportsMenu", "ZİYARET\nLİSTESİ", "ZiyaretListesi", 2);
        }
        #endregion

        #region Style

        /// <summary>
        /// Image style: top-aligned and horizontally centred in the vertical content stack. A new
        /// Style object is created on each call, so no two tiles share a style instance.
        /// </summary>
        Style stlXimage()
        {
            return new Style(typeof(Image))
            {
                Setters = {
                    new Setter {Property = View.VerticalOptionsProperty , Value=LayoutOptions.Start },
                    new Setter {Property = View.HorizontalOptionsProperty , Value=LayoutOptions.Center },
                }
            };
        }
        /// <summary>
        /// Caption style: maroon text, centred, tail truncation, and the platform's Micro font size
        /// for a Label taken from Device.GetNamedSize at the moment the style is built.
        /// </summary>
        Style stlMenuLabelMicro()
        {
            return new Style(typeof(Label))
            {
                Setters = {
                    new Setter {Property = Label.TextColorProperty , Value= Color.Maroon },
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value=TextAlignment.Center },
                    new Setter {Property = Label.LineBreakModeProperty, Value=LineBreakMode.TailTruncation},
                    new Setter {Property = Label.FontSizeProperty, Value=Device.GetNamedSize(NamedSize.Micro,typeof(Label))}
                }
            };
        }
        /// <summary>
        /// Card style for the tappable frame: white background, shadow, a WhiteSmoke border and a
        /// corner radius of 5.
        /// </summary>
        Style stlFrame()
        {
            return new Style(typeof(Frame))
            {
                Setters = {
                    new Setter {Property = VisualElement.BackgroundColorProperty , Value= Color.White },
                    new Setter {Property = Frame.HasShadowProperty, Value = true},
                    new Setter {Property = Frame.BorderColorProperty, Value= Color.WhiteSmoke},
                    new Setter {Property = Frame.CornerRadiusProperty, Value = 5}
                }
            };
        }
        #endregion

        #region Prepare Menu


        /// <summary>
        /// Builds one tile from four values. MenuImageName is a file name without extension,
        /// MenuText is the caption and may contain \n, MenuName is both the switch key for the
        /// frame tap and the name sent to the favourites delete, and MenuNumber is used only by
        /// that delete. For example, ("orderMenu", "SATIŞ\nSİPARİŞİ", "SalesOrderMenu", 1) shows
        /// orderMenu.png, opens SalesOrder_OnClick and removes SalesOrderMenu/1.
        /// </summary>
        private async Task<StackLayout> PrepareMenu(INavigation navigation, string MenuImageName, string MenuText, string MenuName, int MenuNumber)
        {
            return await Task.Run(() =>
            {
                using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                {
                    // The outer stack lays out the icon first and the frame second. This is also
                    // the element that RemoveFromFavorite hides, which takes both parts off screen
                    // together.
                    StackLayout stackmain = new StackLayout { Orientation = StackOrientation.Horizontal };
                    Image imgFavorite = new Image
                    {
                        WidthRequest = 20,
                        HeightRequest = 20,
                        Source = "userMenu1.png",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    TapGestureRecognizer tgrFavorite = new TapGestureRecognizer();
                    // Same confirmation flow as the hand-built tiles. Nothing happens unless a
                    // MasterMainPage is on the navigation stack and the user accepts the alert.
                    tgrFavorite.Tapped += async (s, e) =>
                    {
                        var pageStack = navigation.NavigationStack.ToList();
                        if (pageStack != null)
                        {
                            var ChildPage = pageStack.FirstOrDefault(x => x.ToString() == "SoldaVel.Mobile.Views.Main.MasterMainPage");
                            if (ChildPage != null)
                            {
                                if (await ChildPage.DisplayAlert("UYARI !.", "Favori listesinden kaldırılısın mı?.", "Kaldır", "Vazgeç"))
                                {
                                    // MenuName and MenuNumber are the values captured when this
                                    // tile was built, so a tile always removes the entry it was
                                    // created for.
                                    RemoveFromFavorite(stackmain, MenuName, MenuNumber);
                                }
                            }
                        }
                    };
                    imgFavorite.GestureRecognizers.Add(tgrFavorite);
                    stackmain.Children.Add(imgFavorite);
                    Frame frm = new Frame
                    {
                        Style = stlFrame(),
                        Padding = new Thickness(5),
                        Margin = new Thickness(1)
                    };
                    StackLayout stackContent = new StackLayout { Orientation = StackOrientation.Vertical };
                    // The extension is appended here, so "orderMenu" becomes "orderMenu.png". A
                    // name that already ends in .png would come out as "orderMenu.png.png".
                    Image imgContent = new Image
                    {
                        Source = $"{MenuImageName}.png",
                        Style = stlXimage()
                    };
                    Label lblContent = new Label
                    {
                        Style = stlMenuLabelMicro(),
                        Text = MenuText,

                    };
                    stackContent.Children.Add(imgContent);
                    stackContent.Children.Add(lblContent);

                    TapGestureRecognizer tgr = new TapGestureRecognizer();
                    // The frame tap closes the popups first and then dispatches on MenuName, so
                    // every case below starts with no popup open.
                    tgr.Tapped += async (s, e) =>
                    {
                        using (wMenuManager wmMenu = new wMenuManager())
                        {
                            await Task.Delay(50);
                            await navigation.PopAllPopupAsync();
                            // The comparison is exact and case-sensitive. A MenuName with no
                            // matching case makes the tap only close the popups and do nothing
                            // else.
                            switch (MenuName)
                            {
                                #region Main

                                case "ManagerMain":
                                    // Only the manager report checks the server before navigating.
                                    // If isServerConnected reports false, a short message is shown
                                    // and the handler returns before ManagerReport is pushed,
                                    // leaving the user on the current page with the popups already
                                    // closed.
                                    if (!await sData.isServerConnected())
                                    {
                                        await Task.Delay(50);
                                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                                        return;
                                    }
                                    // ManagerReport is pushed directly onto the stack instead of
                                    // going through a wMenuManager method like the other main
                                    // tiles.
                                    await navigation.PushAsync(new Views.Report.Manager.ManagerReport());
                                    break;
                                case "CustomerMenu":
                                    await wmMenu.CustomerProcess_OnClick(navigation);
                                    break;
                                case "CurrencyMenu":
                                    await wmMenu.CurrencyRate_OnClick(navigation);
                                    break;
                                case "ChangeCompanyMenu":
                                    await wmMenu.ChangeCompany_OnClick(navigation);
                                    break;
                                case "TransferMenu":
                                    await wmMenu.Transfer_OnClick(navigation);
                                    break;
                                case "ExitMenu":
                                    // The active fiche and user are set to null before the pop, so
                                    // both are already cleared when the previous page shows again.
                                    sData.ActiveFiche = null;
                                    sData.ActiveUser = null;
                                    // PopAsync removes only the top page of the navigation stack,
                                    // not the whole stack.
                                    await navigation.PopAsync();
                                    break;
                                #endregion

                                #region Invoice

                                // These two cases run only when PrepareMenu is called with these
                                // names. The SalesInvoiceMenu and PurchInvoiceMenu tiles in this
                                // file are built by hand and call their actions without the
                                // switch.
                                case "SalesInvoiceMenu":
                                    await wmMenu.SalesInvoice_OnClick(navigation);
                                    break;
                                case "PurchInvoiceMenu":
                                    await wmMenu.PurchInvoice_OnClick(navigation);
                                    break;
                                case "WaitingInvoiceMenu":
                                    await wmMenu.WaitingInvoice_OnClick(navigation);
                                    break;
                                case "CompletedInvoiceMenu":
                                    await wmMenu.CompletedInvoice_OnClick(navigation);
                                    break;
                                case "UnCompletedInvoiceMenu":
                                    await wmMenu.UntransfrerredInvoice_OnClick(navigation);
                                    break;
                                #endregion

                                #region Waybill

                                // As with the invoice pair, the SalesWaybillMenu and
                                // PurchWaybillMenu tiles in this file call their actions
                                // themselves. These cases serve calls to PrepareMenu that use
                                // these names.
                                case "SalesWaybillMenu":
                                    await wmMenu.SalesWaybill_OnClick(navigation);
                                    break;
                                case "PurchWaybillMenu":
                                    await wmMenu.PurchWaybill_OnClick(navigation);
                                    break;
                                case "WaitingWaybillMenu":
                                    await wmMenu.WaitingWaybill_OnClick(navigation);
                                    break;
                                case "CompletedWaybillMenu":
                                    await wmMenu.CompletedWaybill_OnClick(navigation);
                                    break;
                                case "UnCompletedWaybillMenu":
                                    await wmMenu.UntransfrerredWaybill_OnClick(navigation);
                                    break;
                                #endregion

                                #region Order

                                case "SalesOrderMenu":
                                    await wmMenu.SalesOrder_OnClick(navigation);
                                    break;
                                case "PurchOrderMenu":
                                    await wmMenu.PurchOrder_OnClick(navigation);
                                    break;
                                case "WaitingOrderMenu":
                                    await wmMenu.WaitingOrder_OnClick(navigation);
                                    break;
                                case "CompletedOrderMenu":
                                    await wmMenu.CompletedOrder_OnClick(navigation);
                                    break;
                                case "UnCompletedOrderMenu":
                                    await wmMenu.UntransferredOrder_OnClick(navigation);
                                    break;
                                case "OrderConfirmMenu":
                                    await wmMenu.OrderConfirm_OnClick(navigation);
                                    break;
                                case "OrderTrackingMenu":
                                    await wmMenu.OrderTracking_OnClick(navigation);
                                    break;
                                #endregion

                                #region Offer

                                case "SalesOfferMenu":
                                    await wmMenu.SalesOffer_OnClick(navigation);
                                    break;
                                case "PurchOfferMenu":
                                    await wmMenu.PurchOffer_OnClick(navigation);
                                    break;
                                case "WaitingOfferMenu":
                                    await wmMenu.WaitingOffer_OnClick(navigation);
                                    break;
                                case "OfferConfirmMenu":
                                    await wmMenu.OfferConfirm_OnClick(navigation);
                                    break;
                                case "CompletedOfferMenu":
                                    await wmMenu.CompletedOffer_OnClick(navigation);
                                    break;
                                case "UnCompletedOfferMenu":
                                    await wmMenu.UntransferredOffer_OnClick(navigation);
                                    break;

                                #endregion

                                #region CommonFormTransaction
                                case "CommonInvoiceMenu":
                                    await wmMenu.CommonInvoice_OnClick(navigation);
                                    break;
                                case "CommonWaybillMenu":
                                    await wmMenu.CommonWaybill_OnClick(navigation);
                                    break;
                                case "CommonOrderMenu":
                                    await wmMenu.CommonOrder_OnClick(navigation);
                                    break;
                                #endregion

                                #region Order Delivery
                                case "DeliverOrderMenu":
                                    await wmMenu.OrderDelivery_OnClick(navigation);
                                    break;
                                case "WaitingDeliveryOrderMenu":
                                    await wmMenu.WaitingDeliveryOrder_OnClick(navigation);
                                    break;
                                case "UncompletedDeliveryOrderMenu":
                                    await wmMenu.UncompletedDeliveryOrder_OnClick(navigation);
                                    break;
                                #endregion

                                #region Collection-Payment

                                case "NewCollectionMenu":
                                    // Both new-collection and new-payment actions get null for
                                    // their second and third arguments.
                                    await wmMenu.NewCollection_OnClick(navigation, null, null);
                                    break;
                                case "NewPaymentMenu":
                                    await wmMenu.NewPayment_OnClick(navigation, null, null);
                                    break;
                                case "CollectionListMenu":
                                    await wmMenu.CompletedCollection_OnClick(navigation);
                                    break;

                                #endregion

                                #region Stock
                                case "StockCardinfoMenu":
                                    await wmMenu.StockProcess_OnClick(navigation);
                                    break;
                                case "AddBarcodeMenu":
                                    await wmMenu.AddBarcode_OnClick(navigation);
                                    break;
                                #endregion

                                #region Stock Fiche
                                case "CountFicheMenu":
                                    await wmMenu.CountFiche_OnClick(navigation);
                                    break;
                                case "WarehouseFicheMenu":
                                    await wmMenu.WarehouseFiche_OnClick(navigation);
                                    break;
                                case "StockFicheListMenu":
                                    await wmMenu.StockFicheList_OnClick(navigation);
                                    break;
                                case "UnTransferredStockFicheListMenu":
                                    await wmMenu.StockFicheListUntransferred_OnClick(navigation);
                                    break;
                                #endregion

                                #region Visit
                                case "OldCustomerVisitMenu":
                                    await wmMenu.OldCustomerVisit_OnClick(navigation);
                                    break;
                                case "NewCustomerVisitMenu":
                                    await wmMenu.NewCustomerVisit_OnClick(navigation);
                                    break;
                                case "VisitListMenu":
                                    await wmMenu.CompletedVisit_OnClick(navigation);
                                    break;
                                case "UnTransferredVisitListMenu":
                                    await wmMenu.UntransferredVisit_OnClick(navigation);
                                    break;
                                #endregion

                                #region Report
                                // The report actions take an extra first argument, given as null
                                // here, followed by navigation. This is the reverse of the
                                // navigation-first shape used by the actions above.
                                case "CariBakiyeListe":
                                    wmMenu.CustomerBalance_OnClick(null, navigation);
                                    break;
                                case "CariExtre":
                                    wmMenu.CustomerExtre_OnClick(null, navigation);
                                    break;
                                case "StokluCariExtre":
                                    wmMenu.CustomerExtreWithStock_OnClick(null, navigation);
                                    break;
                                case "CariHareketListe":
                                    wmMenu.CustomerDailyTransaction_OnClick(null, navigation);
                                    break;

                                // FisMaliyet sits among the customer reports in the switch but
                                // appears later in the Report region. Case order has no effect,
                                // since each string matches only its own case.
                                case "FisMaliyet":
                                    wmMenu.FisMaliyet_OnClick(null, navigation);
                                    break;
                                case "CariStokTercihSatis":
                                    wmMenu.CustomerTopStocksSales_OnClick(null, navigation);
                                    break;
                                case "CariStokTercihAlis":
                                    wmMenu.CustomerTopStocksPurch_OnClick(null, navigation);
                                    break;
                                case "HareketGormeyenCariler":
                                    wmMenu.CustomerNotSales_OnClick(null, navigation);
                                    break;
                                case "EncokSatisYapilanCari":
                                    wmMenu.CustomerTopSales_OnClick(null, navigation);
                                    break;
                                case "EncokAlimYapilanCari":
                                    wmMenu.CustomerTopBuy_OnClick(null, navigation);
                                    break;
                                case "MusteriCekSenetListe":
                                    wmMenu.CustomerChecks_OnClick(null, navigation);
                                    break;
                                case "YapilacakTahsilatlar":
                                    wmMenu.CustomerCollection_OnClick(null, navigation);
                                    break;
                                case "YapilacakOdemeler":
                                    wmMenu.CustomerPayment_OnClick(null, navigation);
                                    break;
                                case "StokBakiye":
                                    wmMenu.ItemBalance_OnClick(null, navigation);
                                    break;
                                case "StokEnvanter":
                                    wmMenu.ItemEnvanter_OnClick(null, navigation);
                                    break;
                                case "DepodakiUrunler":
                                    wmMenu.WarehouseBalance_OnClick(null, navigation);
                                    break;
                                case "UrunHangiDepolarda":
                                    wmMenu.ItemWhichWarehouse_OnClick(null, navigation);
                                    break;
                                case "HareketGormeyenStoklar":
                                    wmMenu.StockNotSales_OnClick(null, navigation);
                                    break;
                                case "EncokSatilanStok":
                                    wmMenu.TopStocksSales_OnClick(null, navigation);
                                    break;
                                case "EncokAlinanStok":
                                    wmMenu.TopStocksBuy_OnClick(null, navigation);
                                    break;
                                case "SatisSiparisListesi":
                                    wmMenu.SalesOrderReport_OnClick(null, navigation);
                                    break;
                                case "AlisSiparisListesi":
                                    wmMenu.PurchOrderReport_OnClick(null, navigation);
                                    break;
                                case "BekleyenSatisSiparisler":
                                    wmMenu.PendingOrderSalesReport_OnClick(null, navigation);
                                    break;
                                case "BekleyenAlisSiparisler":
                                    wmMenu.PendingOrderPurchReport_OnClick(null, navigation);
                                    break;
                                case "SatisFaturaListesi":
                                    wmMenu.SalesInvoiceReport_OnClick(null, navigation);
                                    break;
                                case "AlisFaturaListesi":
                                    wmMenu.PurchInvoiceReport_OnClick(null, navigation);
                                    break;
                                case "SatisIrsaliyeListesi":
                                    wmMenu.SalesWaybillReport_OnClick(null, navigation);
                                    break;
                                case "AlisIrsaliyeListesi":
                                    wmMenu.PurchWaybillReport_OnClick(null, navigation);
                                    break;
                                // Unlike the other report actions, the GPS report and visit-list
                                // actions take navigation as their only argument.
                                case "SaticiGPSRapor":
                                    wmMenu.SalesmanGPSReport_OnClick(navigation);
                                    break;
                                case "ZiyaretListesi":
                                    wmMenu.VisitList_OnClick(navigation);
                                    break;
                                #endregion
                            }
                        }
                    };
                    frm.GestureRecognizers.Add(tgr);
                    frm.Content = stackContent;
                    stackmain.Children.Add(frm);
                    return stackmain;
                }
            });
        }
        /// <summary>
        /// Builds an eUserMenu holding only the name and number and hands it to the user-menu
        /// table's Delete. It then shows whatever message the operation result carries and hides
        /// the tile.
        /// </summary>
        private void RemoveFromFavorite(StackLayout Stack, string MenuName, int MenuNumber)
        {
            using (UserMenuLocalDB userMenuLocalDB = new UserMenuLocalDB())
            {
                // The entry to delete is described only by MenuName and MenuNumber. The same name
                // stored under a different number is a different pair.
                userMenuLocalDB.Delete(new eUserMenu
                {
                    MenuName = MenuName,
                    MenuNumber = MenuNumber

                }, out eOperationResult<eUserMenu> Result);
                // The message is shown and the tile is hidden without looking at the outcome in
                // Result, so the tile disappears even when the message reports a problem.
                sData.ShortMessage(Result.Message);
                // The tile is hidden, not removed from its parent, so it stays in the parent's
                // Children list until the menu is rebuilt.
                Stack.IsVisible = false;
            }
        }
        /// <summary>
        /// Marks favourite report icons in an existing layout. It expects stackMain to hold
        /// StackLayout rows, each with Frames whose children include a Grid of Images, with each
        /// Image's ClassId holding a menu name. Images whose ClassId matches a stored favourite get
        /// userMenu1.png, and the others keep their current source. Tiles built by PrepareMenu put
        /// a StackLayout inside the Frame, not a Grid, so the walk passes over them.
        /// </summary>
        public void LoadFavoriteIcon(StackLayout stackMain)
        {
            using (UserMenuLocalDB userMenuLocalDB = new UserMenuLocalDB())
            {
                // Reads the favourites kept under number 2, the same number
                // ReportFavoriteImage_Pressed writes when an icon is toggled on.
                var favoriteList = userMenuLocalDB.GetList(2);
                // A null or empty list returns at once, leaving every icon in stackMain exactly as
                // it was.
                if (favoriteList != null && favoriteList.Count > 0)
                {
                    // The walk goes four levels deep: outer stack, row StackLayout, Frame, Grid.
                    // Elements of any other type at a level are skipped, and so is anything below
                    // them.
                    foreach (var mainItem in stackMain.Children)
                    {
                        if (mainItem is StackLayout)
                        {
                            foreach (var subItem in (mainItem as StackLayout).Children)
                            {
                                if (subItem is Frame)
                                {
                                    foreach (var element in (subItem as Frame).Children)
                                    {

                                        if (element is Grid)
                                        {
                                            Grid grd = element as Grid;
                                            if (grd != null)
                                            {
                                                foreach (var grdItem in grd.Children)
                                                {
                                                    // Images with a blank ClassId are skipped, so images
                                                    // without a menu name are never compared with the
                                                    // favourites.
                                                    if (grdItem is Image && !string.IsNullOrWhiteSpace(grdItem.ClassId))
                                                    {
                                                        // An exact string match on MenuName. For example, an
                                                        // Image with ClassId "StokBakiye" is marked when the
                                                        // list holds an entry whose MenuName is
                                                        // "StokBakiye", and is left as is for "stokbakiye".
                                                        if (favoriteList.Where(d => d.MenuName == grdItem.ClassId).FirstOrDefault() != null)
                                                        {
                                                            (grdItem as Image).Source = "userMenu1.png";
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Toggles a report favourite when its icon is pressed. It goes up to the image's parent
        /// Grid and acts on the first Image in that Grid with a non-blank ClassId, which may not be
        /// the image that was pressed. The current state is read from the icon's file name, the
        /// change is written under menu number 2, and the icon is swapped to match.
        /// </summary>
        public void ReportFavoriteImage_Pressed(Image image, Page page)
        {
            // The work is queued to the main thread, so this method returns before the toggle
            // happens. The database insert or delete also runs on the main thread.
            Device.BeginInvokeOnMainThread(() =>
           {
               Image imgItem = image as Image;
               // A null image, or an image whose parent is not a Grid, leaves everything
               // unchanged.
               if (imgItem != null)
               {
                   Grid grdItem = imgItem.Parent as Grid;
                   if (grdItem != null)
                   {
                       foreach (var item in grdItem.Children)
                       {
                           if (item is Image)
                           {
                               Image itmImg = item as Image;
                               if (itmImg != null && !string.IsNullOrWhiteSpace(itmImg.ClassId))
                               {
                                   // The flag is true when the icon shows userMenu0.png, and true
                                   // leads to Insert. Follow the branches below, not the name.
                                   bool isFavorite = false;
                                   // Only a FileImageSource carries a file name to compare. A
                                   // string such as "userMenu1.png" assigned to Source is
                                   // converted to a file source, which is why the icons set below
                                   // can still be compared on the next press.
                                   if (itmImg.Source is FileImageSource fileImageSource)
                                   {
                                       isFavorite = fileImageSource.File == "userMenu0.png";
                                   }
                                   else
                                   {
                                       // A source that is not file-based ends the loop entirely,
                                       // so no later image in the Grid is tried and nothing is
                                       // written.
                                       break;
                                   }
                                   using (UserMenuLocalDB userMenuLocalDB = new UserMenuLocalDB())
                                   {
                                       // The entry is keyed by the image's ClassId and the fixed
                                       // number 2, the same pair LoadFavoriteIcon reads and the
                                       // report tiles pass to RemoveFromFavorite.
                                       eUserMenu eUserMenu = new eUserMenu();
                                       eUserMenu.MenuName = itmImg.ClassId;
                                       eUserMenu.MenuNumber = 2;
                                       // Example: an icon showing userMenu0.png inserts (ClassId,
                                       // 2) and switches to userMenu1.png. Pressing it again finds
                                       // userMenu1.png, so the flag is false, the entry is deleted
                                       // and the icon goes back to userMenu0.png. Any other file
                                       // name also takes the delete branch.
                                       if (isFavorite)
                                       {
                                           userMenuLocalDB.Insert(eUserMenu, out eOperationResult<eUserMenu> Result);
                                           sData.ShortMessage(Result.Message);
                                           // The icon changes right after the insert, and the
                                           // result message is shown but not checked. The icon
                                           // therefore reflects the attempted change.
                                           itmImg.Source = "userMenu1.png";
                                           // Returning ends the whole queued action, so at most
                                           // one image per press is toggled even if the Grid holds
                                           // several with a ClassId.
                                           return;
                                       }
                                       else
                                       {
                                           userMenuLocalDB.Delete(eUserMenu, out eOperationResult<eUserMenu> Result);
                                           sData.ShortMessage(Result.Message);
                                           // After the delete the icon is set to userMenu0.png.
                                           // The next press sees that file name and inserts again,
                                           // so repeated presses alternate between insert and
                                           // delete.
                                           itmImg.Source = "userMenu0.png";
                                           return;
                                       }
                                   }
                               }
                           }
                       }
                   }
               }
           });
        }

        #endregion
    }
}
