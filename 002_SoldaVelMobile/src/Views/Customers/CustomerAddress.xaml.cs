/*
 * Shows a popup list of customer addresses with a text filter, and hands the chosen address back
 * to whoever subscribed to the "customerAddress" message. The select button stores the list's
 * selected item and closes all popups, while the close button clears the choice first.
 * OnDisappearing then sends the message only when a choice is stored, so closing without selecting
 * sends nothing.
 */
using SoldaVel.EntityMain.Customer.CARD;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAddress : PopupPage
    {
        /// <summary>
        /// Full, unfiltered list given to the constructor; every search filters from this list, not
        /// from the items currently shown.
        /// </summary>
        IList<eCustomerAddress> _customerAddress = null;
        /// <summary>
        /// Set by select, cleared by close, and read in OnDisappearing to decide whether to send
        /// the result.
        /// </summary>
        eCustomerAddress _selectedAddress = null;
        public CustomerAddress(IList<eCustomerAddress> CustomerAddress)
        {
            InitializeComponent();
            btnSelect.IsEnabled = true;

            _customerAddress = CustomerAddress;
            Helper.sData.hideIndicator(indicator);
            lstCustomerAddress.BindingContext = _customerAddress;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the user taps outside it, so it closes
            // only through the select or close button.
            return false;
        }

        private void btnSelect_Clicked(object sender, EventArgs e)
        {
            SelectAddress();
        }
        async void SelectAddress()
        {
            // With nothing selected the popup stays open and only a short message is shown.
            if (lstCustomerAddress.SelectedItem == null)
            {
                await Task.Delay(50);
                Helper.sData.ShortMessage("Adres seçimi yapınız.");
                return;
            }
            _selectedAddress = lstCustomerAddress.SelectedItem as eCustomerAddress;
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            _selectedAddress = null;
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }
        protected override void OnDisappearing()
        {
            if (_selectedAddress != null)
            {
                // Subscribers receive the address under the "customerAddress" key as the popup
                // goes away.
                MessagingCenter.Send<CustomerAddress, eCustomerAddress>(this, "customerAddress", _selectedAddress);
            }
            base.OnDisappearing();
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var SearchText = txtSearchBar.Text;

            IList<eCustomerAddress> customerList = _customerAddress;
            // Empty or whitespace text skips the filter, so the whole list is shown again.
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // An address matches when any of its five text fields contains the search text,
                // compared lower-cased, upper-cased or as typed; for example "ank" matches a CITY
                // of "Ankara".
                customerList = customerList.Where(c => c.CITY.ToLower().Contains(SearchText.ToLower())
                     || c.TOWN.ToLower().Contains(SearchText.ToLower())
                     || c.COUNTRY.ToLower().Contains(SearchText.ToLower())
                     || c.ADDR1.ToLower().Contains(SearchText.ToLower())
                     || c.ADDR2.ToLower().Contains(SearchText.ToLower())
                     || c.CITY.ToUpper().Contains(SearchText.ToUpper())
                     || c.TOWN.ToUpper().Contains(SearchText.ToUpper())
                     || c.COUNTRY.ToUpper().Contains(SearchText.ToUpper())
                     || c.ADDR1.ToUpper().Contains(SearchText.ToUpper())
                     || c.ADDR2.ToUpper().Contains(SearchText.ToUpper())
                     || c.CITY.Contains(SearchText)
                     || c.TOWN.Contains(SearchText)
                     || c.COUNTRY.Contains(SearchText)
                     || c.ADDR1.Contains(SearchText)
                     || c.ADDR2.Contains(SearchText)).ToList();
            }

            // customerList is null only when the constructor received null and no filter ran; a
            // non-null list is copied before it becomes the ItemsSource.
            if (customerList != null)
            {
                var tmpSource = customerList.ToList();
                lstCustomerAddress.ItemsSource = tmpSource;
            }
            else
            {
                lstCustomerAddress.ItemsSource = customerList;

            }
        }
    }
}
