/*
 * Shows a popup that lists a customer's last prices and lets the user pick one. The constructor
 * stores the price type and list and sets the header, hiding the select button when the type is 1.
 * Appearing and pull-to-refresh fill the list from a copy of the stored list. Selecting sends the
 * chosen item through MessagingCenter under "customerPrice" and then pops every open popup;
 * closing pops them without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerLastPrice : PopupPage
    {
        int _PriceType;
        List<eCustomerLastPrice> _CustomerPrice;
        public CustomerLastPrice(int PriceType, List<eCustomerLastPrice> CustomerPrice)
        {
            _PriceType = PriceType;
            _CustomerPrice = CustomerPrice;

            // Must run before the header, button and list controls are touched, because those
            // XAML-named fields are unset until then.
            InitializeComponent();

            if (_PriceType == 1)
            {
                lblHeader.Text = "SON ALIŞ FİYATLARI";
                btnSelect.IsVisible = false;
            }
            else
            {
                lblHeader.Text = "SON SATIŞ FİYATLARI";
            }

            lstCustomerPrice.BindingContext = _CustomerPrice;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false stops a tap outside the popup from closing it.
            return false;
        }

        protected override void OnAppearing()
        {
            if (_CustomerPrice != null)
            {
                // ToList hands the list view a new list each time.
                lstCustomerPrice.ItemsSource = _CustomerPrice.ToList();
            }
            base.OnAppearing();
        }

        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            if (lstCustomerPrice.SelectedItem != null)
            {
                var obj = lstCustomerPrice.SelectedItem as eCustomerLastPrice;
                // If the selection is not an eCustomerLastPrice, nothing is sent but the popups
                // still close.
                if (obj != null)
                {
                    MessagingCenter.Send(this, "customerPrice", obj);
                }
                await System.Threading.Tasks.Task.Delay(100);
                await Navigation.PopAllPopupAsync(true);
            }
            else
            {
                sData.LongMessage("Seçim yapınız.");
            }
        }
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(100);
            await Navigation.PopAllPopupAsync(true);
        }
        private void lstCustomerPrice_Refreshing(object sender, EventArgs e)
        {
            if (_CustomerPrice != null)
            {
                lstCustomerPrice.ItemsSource = _CustomerPrice.ToList();
            }
            // Turns the refresh spinner off even when there is no list to reload.
            lstCustomerPrice.IsRefreshing = false;
        }
    }
}
