/*
 * Lists the customer last prices handed in by the caller under a heading picked by the price type,
 * rebinding them as items whenever the popup appears. Outside taps are ignored, so the close
 * button is the way out.
 */
using SoldaVel.EntityMain.Stock;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sLastPricePopup : PopupPage
    {
        private List<eCustomerLastPrice> _LastPrice = null;
        public sLastPricePopup(List<eCustomerLastPrice> LastPrice, int PriceType)
        {
            _LastPrice = LastPrice;

            InitializeComponent();

            this.lstLastPrice.BindingContext = LastPrice;

            // PriceType 1 picks the first heading; any other value, such as 2, picks the second.
            this.lblPriceName.Text = PriceType == 1 ? "SON ALIŞ FİYATLARI" : "SON SATIŞ FİYATLARI";
        }

        protected override void OnAppearing()
        {
            if (_LastPrice != null)
            {
                // ToList gives the list view a fresh list object on each appearance.
                this.lstLastPrice.ItemsSource = _LastPrice.ToList();
            }

            base.OnAppearing();
        }

        protected async override void OnDisappearing()
        {
            await Task.Delay(100);
            base.OnDisappearing();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }

        private void lstLastPrice_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection drops the row highlight so the same row can be chosen again.
            lstLastPrice.SelectedItem = null;
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(100);
            // Pops every open popup, not only this one.
            await Navigation.PopAllPopupAsync();
        }
    }
}
