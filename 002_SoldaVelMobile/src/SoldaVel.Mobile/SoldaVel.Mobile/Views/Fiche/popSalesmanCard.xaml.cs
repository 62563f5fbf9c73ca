/*
 * Shows a popup listing either salesmen or purchasemen from the local database, filters that list
 * as the user types, and reports the chosen record when the popup closes. The constructor picks
 * the mode and loads the list once. The search handler filters the cached list into the list view.
 * The select and close buttons set or clear the chosen record, then pop all popups. On
 * disappearing, both messages are sent, so subscribers receive null for the unused mode or when
 * the popup is closed without a choice.
 */
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.General;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popSalesmanCard : PopupPage
    {
        /// <summary>
        /// Selected record; it stays null until Select succeeds, and it is what OnDisappearing
        /// sends.
        /// </summary>
        eSalesman salesmanCard = null;
        System.Collections.Generic.List<eSalesman> _salesmanList = null;

        ePurchaseman purchasemanCard = null;
        System.Collections.Generic.List<ePurchaseman> _purchasemanList = null;

        /// <summary>
        /// Mode flag: 1 means salesman, and any other value means purchaseman. The constructor,
        /// search and select all branch on it.
        /// </summary>
        int _PurchasemanOrSalesman = 1;
        public popSalesmanCard(int PurchasemanOrSalesman = 1)
        {
            InitializeComponent();
            _PurchasemanOrSalesman = PurchasemanOrSalesman;
            // The list is loaded only here, so searching filters this cached copy instead of
            // querying again.
            GetCardList();
        }

        void GetCardList()
        {
            using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
            {
                if (_PurchasemanOrSalesman == 1)
                {
                    _salesmanList = generalLocalDB.GetSalesmanList();
                    lstCardList.ItemsSource = _salesmanList;
                }
                else
                {
                    _purchasemanList = generalLocalDB.GetPurchasemanList();
                    lstCardList.ItemsSource = _purchasemanList;
                }
            }
        }

        protected override void OnAppearing()
        {
            // Focus is posted to the main thread so the search bar takes the keyboard once the
            // popup is shown.
            Device.BeginInvokeOnMainThread(() =>
            {
                txtSearchBar.Focus();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Exceptions from subscribers are swallowed so that the second message and the
                // base call still run.
                MessagingCenter.Send(this, "popSalesman", salesmanCard);
            }
            catch (Exception)
            {
            }
            try
            {
                MessagingCenter.Send(this, "popPurchaseman", purchasemanCard);
            }
            catch (Exception)
            {
            }
            base.OnDisappearing();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the user taps outside it.
            return false;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var SearchText = txtSearchBar.Text;
            
            if (_PurchasemanOrSalesman == 1)
            {
                var result = _salesmanList;
                // Empty or whitespace text restores the full cached list.
                if (!string.IsNullOrWhiteSpace(SearchText))
                {
                    // A record matches if the text appears anywhere in CODE or DEFINITION_,
                    // compared as lowercase, as uppercase, or exactly. For example, "ali" matches
                    // the code "ALI01".
                    result = result.Where(c => (c.CODE.ToLower().Contains(SearchText.ToLower()) 
                    || c.DEFINITION_.ToLower().Contains(SearchText.ToLower()))
                    || (c.CODE.ToUpper().Contains(SearchText.ToUpper()) || c.DEFINITION_.ToUpper().Contains(SearchText.ToUpper()))
                    || (c.CODE.Contains(SearchText) || c.DEFINITION_.Contains(SearchText))).ToList();
                }


                if (result != null)
                {
                    var data = result.ToList();
                    lstCardList.ItemsSource = data;
                }
                else
                {
                    lstCardList.ItemsSource = result;
                }
            }
            else
            {
                // Same filtering as the salesman branch, applied to the purchaseman list.
                var result = _purchasemanList;
                if (!string.IsNullOrWhiteSpace(SearchText))
                {
                    result = result.Where(c => (c.CODE.ToLower().Contains(SearchText.ToLower())
                    || c.DEFINITION_.ToLower().Contains(SearchText.ToLower()))
                    || (c.CODE.ToUpper().Contains(SearchText.ToUpper()) || c.DEFINITION_.ToUpper().Contains(SearchText.ToUpper()))
                    || (c.CODE.Contains(SearchText) || c.DEFINITION_.Contains(SearchText))).ToList();
                }


                if (result != null)
                {
                    var data = result.ToList();
                    lstCardList.ItemsSource = data;
                }
                else
                {
                    lstCardList.ItemsSource = result;
                }
            }
        }
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // Clearing both before closing makes OnDisappearing send null, which tells listeners
            // nothing was chosen.
            salesmanCard = null;
            purchasemanCard = null;
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }

        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            // With no selection, a short message is shown and the popup stays open.
            if (lstCardList.SelectedItem == null)
            {
                await Task.Delay(50);
                sData.ShortMessage("Seçim yapın."); //NONTRANSLATE
                return;
            }

            if (_PurchasemanOrSalesman == 1)
            {
                // The "as" cast yields null if the selected item is not of this type.
                salesmanCard = lstCardList.SelectedItem as eSalesman;
            }
            else
            {
                purchasemanCard = lstCardList.SelectedItem as ePurchaseman;
            }

            await Task.Delay(100);
            // Popping the popup triggers OnDisappearing, which sends the selection just stored.
            await Navigation.PopAllPopupAsync();
            
        }
    }
}
