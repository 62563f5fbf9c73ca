/*
 * Lists customer cards from the local database that match the search bar text, lets the user pick
 * one, and passes the chosen card's detail to listeners when the popup goes away. The constructor
 * fills in the search text and loads the list, and every text change reloads it. Select stores the
 * card in the shared customer field before closing, while Close clears that field. OnDisappearing
 * then publishes either a loaded card or null under the "popCustomer" message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Customer;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popCustomerCard : Rg.Plugins.Popup.Pages.PopupPage
    {
        public popCustomerCard(string Code)
        {
            InitializeComponent();
            txtSearchBar.Text = Code;
            GetCustomerList();
        }
        /// <summary>
        /// Holds the result sent on disappearing and stays null unless a selection succeeds.
        /// </summary>
        eCustomerCard customer;
        IList<eCustomerCardDefination> _customerList;

        protected override void OnAppearing()
        {
            // Focus is posted to the main thread queue instead of being set inline during
            // appearing.
            Device.BeginInvokeOnMainThread(() =>
            {
                txtSearchBar.Focus();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Subscribers receive null when the popup was closed or nothing was selected.
            MessagingCenter.Send<popCustomerCard, eCustomerCard>(this, "popCustomer", customer);
            base.OnDisappearing();
        }



        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            GetCustomerList();
        }

        async void btnClose_Clicked(System.Object sender, System.EventArgs e)
        {
            // Clearing the field makes OnDisappearing publish null.
            customer = null;
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }

        /// <summary>
        /// Because this is async void, callers such as the constructor do not wait, so the list
        /// appears only when the query finishes.
        /// </summary>
        async void GetCustomerList()
        {
            using (var _tran = new CustomerLocalDB())
            {
                eCustomerCardSP _data = new eCustomerCardSP();
                _data.CustomerCode = txtSearchBar.Text;
                _customerList = await _tran.customerCardList(_data, true);
                lstCardList.ItemsSource = _customerList;
            }
        }

        async void btnSelect_Clicked(System.Object sender, System.EventArgs e)
        {
            if (lstCardList.SelectedItem == null)
            {
                await Task.Delay(50);
                sData.ShortMessage("Seçim yapın.");
                return;
            }

            using (var _tran = new CustomerLocalDB())
            {
                var item = lstCardList.SelectedItem as eCustomerCardDefination;

                if (item == null)
                {
                    await Task.Delay(50);
                    sData.ShortMessage("Cari kart bilgisine ulaşılamadı.");
                    return;
                }

                // The detail is looked up by the selected row's CODE and kept for OnDisappearing.
                customer = _tran.customerCardDetail(item.CODE);
                await Task.Delay(100);
                await Navigation.PopAllPopupAsync();
            }
        }
    }
}
