/*
 * Routes a tap on a main-menu tile to the matching handler on a wMenuManager worker. The tapped
 * StackLayout's ClassId picks the case, and every case passes the page's navigation to its
 * handler. Most cases show the busy indicator and hide the menu items first, await the handler,
 * then restore the menu and hide the indicator. A new worker is created for each tap and is
 * disposed only after the awaited handler finishes. A ClassId with no matching case does nothing
 * beyond creating and disposing the worker.
 */
using SoldaVel.Mobile.Worker.Menu;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.SimpleAudioPlayer;
using System;
using System.Net.Http;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;

namespace SoldaVel.Mobile.Views.Main
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// This is an async void event handler, so whoever raises the event does not wait for it.
        /// Control goes back to the caller at the first await, and the rest of the chosen case runs
        /// after that handler's task completes.
        /// </summary>
        private async void gridMenuClick(object sender, EventArgs e)
        {
            // The sender must be a StackLayout. For any other sender, the as-cast yields null and
            // reading ClassId below throws.
            StackLayout s = sender as StackLayout;
            // The using block ends only after the switch, and the switch ends only after the
            // awaited handler returns. The worker therefore stays undisposed for the whole time
            // its handler is running.
            using (wMenuManager wMenu = new wMenuManager())
            {
                // This is an exact, case-sensitive string match on the tile's ClassId. A tile
                // whose id differs by even one character falls to default, and nothing visible
                // happens.
                switch (s.ClassId)
                {
                    // Trace for a tile with ClassId "frameSalesInvoice": the indicator shows, the
                    // menu items hide, and SalesInvoice_OnClick(mainPage.Navigation) is awaited.
                    // After it completes, the items reappear, the indicator hides, and break
                    // leaves the switch before the worker is disposed.
                    case "frameSalesInvoice":
                        // Both this call and HideMenuItems run synchronously before the await. The
                        // page is therefore already in its busy state when control first leaves
                        // this method.
                        showIndicator();
                        HideMenuItems();
                        // Only the handler call differs from case to case. The surrounding four
                        // calls keep the same order in the cases that use them.
                        await wMenu.SalesInvoice_OnClick(mainPage.Navigation);
                        // The menu items come back before the indicator is hidden, reversing the
                        // order used at the start of the case.
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Waybill tiles mirror the invoice tiles one for one, each with its own
                    // handler on the worker.
                    case "frameSalesWaybill":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.SalesWaybill_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "framePurchInvoice":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.PurchInvoice_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "framePurchWaybill":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.PurchWaybill_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCommonInvoice":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CommonInvoice_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCommonWaybill":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CommonWaybill_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // The "Waiting" and "Completed" tiles open their lists through separate
                    // handlers. The tile id and the handler name share the same word, which keeps
                    // the mapping readable.
                    case "frameWaitingInvoice":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WaitingInvoice_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameWaitingWaybill":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WaitingWaybill_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCompletedInvoice":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CompletedInvoice_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCompletedWaybill":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CompletedWaybill_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Order tiles start here and run through frameOrderTracking. Each one still
                    // takes only the navigation object.
                    case "frameSalesOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.SalesOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "framePurchOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.PurchOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameOrderConfirm":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OrderConfirm_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameWaitingOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WaitingOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCommonOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CommonOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCompletedOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CompletedOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameOrderTracking":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OrderTracking_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Offer tiles follow the same pattern as order tiles, including a separate
                    // confirm entry.
                    case "frameSalesOffer":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.SalesOffer_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "framePurchOffer":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.PurchOffer_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameOfferConfirm":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OfferConfirm_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameWaitingOffer":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WaitingOffer_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCompletedOffer":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CompletedOffer_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // The tile id and handler name do not share the same wording here:
                    // "frameDeliverOrder" calls OrderDelivery_OnClick. Renaming either side must
                    // keep this pairing.
                    case "frameDeliverOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OrderDelivery_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameUncompletedDeliveryOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.UncompletedDeliveryOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameWaitingDeliveryOrder":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WaitingDeliveryOrder_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Visit tiles begin here, with separate handlers for old and new customers.
                    case "frameOldCustomerVisit":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OldCustomerVisit_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameNewCustomerVisit":
                        HideMenuItems();
                        await wMenu.NewCustomerVisit_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // "frameVisitList" is served by CompletedVisit_OnClick, not by a handler named
                    // after the list tile.
                    case "frameVisitList":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CompletedVisit_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // NewCollection_OnClick is given mainPage and indicator in addition to the
                    // navigation, so this handler works with those objects directly. Only this
                    // call and NewPayment_OnClick take these extra arguments.
                    case "frameNewCollection":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.NewCollection_OnClick(mainPage.Navigation, mainPage, indicator);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // The payment tile passes the same three arguments as the collection tile
                    // above.
                    case "frameNewPayment":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.NewPayment_OnClick(mainPage.Navigation, mainPage, indicator);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // "frameUntransferredCollectionList" maps to UntransferredCollection_OnClick,
                    // dropping the word List from the handler name.
                    case "frameUntransferredCollectionList":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.UntransferredCollection_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // "frameCollectionList" maps to CompletedCollection_OnClick, just as the visit
                    // list maps to its completed handler.
                    case "frameCollectionList":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CompletedCollection_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Report tiles start here. Each report has its own handler, and all of them
                    // take only the navigation object.
                    case "frameCustomerReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CustomerReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameStockReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.StockReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameOrderReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OrderReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameInvoiceReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.InvoiceReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameWaybillReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WaybillReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // The daily summary report is the last report tile before the stock tools.
                    case "frameDailySummaryReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.DailySummaryReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // The case label spells "frameStockCardinfo" with a lowercase "info" and maps
                    // to StockProcess_OnClick. The tile's ClassId has to carry exactly this
                    // spelling.
                    case "frameStockCardinfo":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.StockProcess_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Stock tools follow: barcode entry, count fiche, warehouse fiche and the
                    // stock fiche list.
                    case "frameAddBarcode":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.AddBarcode_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameCountFiche":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.CountFiche_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameWarehouseFiche":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.WarehouseFiche_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameStockFicheList":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.StockFicheList_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // "frameOtherReport" is the last named tile and follows the same show, hide,
                    // await and restore order.
                    case "frameOtherReport":
                        showIndicator();
                        HideMenuItems();
                        await wMenu.OtherReport_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    // Unmatched ids leave the indicator and menu items untouched, because no show
                    // or hide call runs before this break.
                    default:
                        break;
                }
            }
        }
    }
}
