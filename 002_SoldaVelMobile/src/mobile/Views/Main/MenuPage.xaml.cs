/*
 * Handles taps on the side menu's accordion items. Most handlers pass the page's Navigation to the
 * shared menu object, which carries out the navigation or action. Many of them first call
 * hideMenuItem and closeMenu so the menu is out of the way before that awaited work starts, and
 * some call showMenuItem once it returns. A few handlers push pages directly. Logout clears the
 * session state held in sData and then pops back.
 */
using Xamarin.CustomControls;
using Xamarin.Forms;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Views.Report;
using SoldaVel.Mobile.Views.Report.Manager;
using SoldaVel.Mobile.Views.Login;

namespace SoldaVel.Mobile.Views.Main
{
    public partial class MenuPage : mCntPage
    {
        /// <summary>
        /// Order matters here: items are hidden and the menu closed before the await, and
        /// showMenuItem runs only after menu's call has completed. The items therefore reappear
        /// once control returns from the untransferred-collection flow.
        /// </summary>
        private async void btnUntransferredCollection_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.UntransferredCollection_OnClick(Navigation);
            showMenuItem();
        }

        /// <summary>
        /// Same hide-and-close sequence as above, but nothing is shown again after menu's call
        /// completes.
        /// </summary>
        private async void btnCompletedCollection_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CompletedCollection_OnClick(Navigation);
        }

        /// <summary>
        /// Unlike the surrounding collection handlers, this one and the four report handlers below
        /// it neither hide items nor close the menu; they only delegate to menu.
        /// </summary>
        private async void btnStockReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await menu.StockReport_OnClick(Navigation);
        }

        private async void btnCustomerRepor_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await menu.CustomerReport_OnClick(Navigation);
        }

        private async void btnInvoiceReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await menu.InvoiceReport_OnClick(Navigation);
        }

        private async void btnWaybillReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await menu.WaybillReport_OnClick(Navigation);
        }

        private async void btnOrderReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await menu.OrderReport_OnClick(Navigation);
        }

        /// <summary>
        /// From here on, each handler delegating to menu hides items and closes the menu first.
        /// Only the warehouse, count and stock fiche list handlers call showMenuItem afterwards.
        /// </summary>
        private async void btnDailySummaryReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.DailySummaryReport_OnClick(Navigation);
        }

        private async void btnOtherReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.OtherReport_OnClick(Navigation);
        }

        private async void btnStockProcess_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.StockProcess_OnClick(Navigation);
        }

        private async void btnAddBarcode_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.AddBarcode_OnClick(Navigation);
        }

        private async void btnWarehouseFiche_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.WarehouseFiche_OnClick(Navigation);
            showMenuItem();
        }

        private async void btnCountFiche_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CountFiche_OnClick(Navigation);
            showMenuItem();
        }

        private async void btnStockFicheListtUntransferred_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.StockFicheListUntransferred_OnClick(Navigation);
            showMenuItem();
        }

        private async void btnStockFicheList_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.StockFicheList_OnClick(Navigation);
            showMenuItem();
        }

        private async void btnCurrencyRate_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.CurrencyRate_OnClick(Navigation);
        }

        private async void btnChangeCompany_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.ChangeCompany_OnClick(Navigation);
        }

        /// <summary>
        /// The server is checked first. When isServerConnected yields false, a short message is
        /// shown and the method returns before the menu is touched, so the menu stays open and no
        /// page is pushed.
        /// </summary>
        private async void btnManagerReport_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            if (!await sData.isServerConnected())
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            hideMenuItem();
            closeMenu();
            // Pushes a new ManagerReport page directly instead of going through menu.
            await Navigation.PushAsync(new ManagerReport());
        }

        private async void btnLogout_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            // DisplayAlert resolves to true only when the accept button ("Çık") is chosen; picking
            // "Vazgeç" leaves the session and navigation unchanged.
            if (await DisplayAlert("UYARI.", "Uygulamadan çıkıyorsunuz !.", "Çık", "Vazgeç"))
            {
                // Setting IsPresented to false on mainPage closes its menu pane before the session
                // is reset.
                mainPage.IsPresented = false;
                // Nulling ActiveFiche and ActiveUser in sData drops the current session, so later
                // reads of them return null.
                sData.ActiveFiche = null;
                sData.ActiveUser = null;
                // Pops the current page off the navigation stack, returning to the page beneath
                // it.
                await Navigation.PopAsync();
            }
        }

        private async void btnTransfer_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            hideMenuItem();
            closeMenu();
            await menu.Transfer_OnClick(Navigation);
        }

        /// <summary>
        /// This handler and the two after it push their pages straight onto the stack without
        /// hiding items or closing the menu.
        /// </summary>
        private async void btnSaveTemplate_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await Navigation.PushAsync(new SaveLoadReport());
        }

        private async void btnApproveDevice_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await Navigation.PushAsync(new ApproveDevice());
        }

        private async void btnServerSettings_OnClick(object sender, AccordionItemClickEventArgs e)
        {
            await Navigation.PushAsync(new ServiceSettingsPage(false));
        }
    }
}
