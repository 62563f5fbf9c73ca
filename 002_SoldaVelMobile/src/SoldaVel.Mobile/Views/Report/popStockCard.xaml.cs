/*
 * Shows a popup list of stock cards read from the local database and filtered by the search bar
 * text, which starts as the code passed to the constructor. Every text change re-runs the query.
 * Select stores the highlighted card and Close clears it; either one then closes all popups. When
 * the popup disappears it publishes that card, or null, under the "popStock" message.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popStockCard : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Result sent to subscribers on disappearing; it stays null unless Select assigns it.
        /// </summary>
        eStockCard stock;

        IList<eStockCard> _stockList;

        public popStockCard(string Code)
        {
            InitializeComponent();
            txtSearchBar.Text = Code;
            GetStockList();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false stops a background tap from closing the popup, so it closes only
            // through Close or Select.
            return false;
        }

        protected override void OnAppearing()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                txtSearchBar.Focus();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Publishes null when the user closed without selecting.
            MessagingCenter.Send(this, "popStock", stock);
            base.OnDisappearing();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            GetStockList();
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // Clears any earlier value so subscribers receive null.
            stock = null;
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }
        private async void GetStockList()
        {
            // The database object is disposed once the query finishes and the list is bound.
            using (StockLocalDB stockLocalDB = new StockLocalDB())
            {
                _stockList = await stockLocalDB.stockCardList(txtSearchBar.Text, true);
                lstCardList.ItemsSource = _stockList;
            }
        }

        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            if (lstCardList.SelectedItem == null)
            {
                await Task.Delay(50);
                sData.ShortMessage("Seçim yapın.");
                return;
            }
            // Casting with "as" yields null if the selected item is not an eStockCard.
            stock = lstCardList.SelectedItem as eStockCard;
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }
    }
}
