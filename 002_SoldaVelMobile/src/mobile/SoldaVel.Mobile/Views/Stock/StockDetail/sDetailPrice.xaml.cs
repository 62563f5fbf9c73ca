/*
 * Shows a stock card's prices and hides the purchase, defined and sales price sections according
 * to the active user's authorization flags. When the matching button is tapped, it opens a popup
 * of recent sales or purchase prices. The constructor stores the card for the click handlers. The
 * appearing and disappearing overrides record whether the page is on screen, so the "no prices"
 * messages appear only while it is.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sDetailPrice : mCntPage
    {
        private eStockCard _Detail;
        private List<eStockPrice> _DefinedPrice;
        /// <summary>
        /// Set by OnAppearing and OnDisappearing and read by both click handlers before they show a
        /// message.
        /// </summary>
        private bool isPageClosed = false;

        public sDetailPrice(eStockCard Detail)
        {
            _Detail = Detail;
            InitializeComponent();
            Title = "Fiyatlar";
            Icon = "priceStock.png";

            // If the card or the user's authorization detail is null, the list gets no binding
            // context and the sections keep the visibility set in XAML.
            if (Detail != null)
            {
                var authDetail = sData.ActiveUser.AuthorizationDetail;

                if (authDetail != null)
                {
                    lstDefinedPrice.BindingContext = Detail.Price;
                    stackLastPurchPrice.IsVisible = authDetail.PurchasePrice;
                    stackDefinedPrice.IsVisible = authDetail.DefaultPrice;
                    stackLastSalesPrice.IsVisible = authDetail.SalesPrice;
                }
            }
        }

        protected override void OnAppearing()
        {
            isPageClosed = false;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            isPageClosed = true;
            base.OnDisappearing();
        }

        void lstDefinedPrice_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps the list display-only, with no item left selected after
            // a tap.
            lstDefinedPrice.SelectedItem = null;
        }

        async void btnkLastSalesPrice_Clicked(object sender, EventArgs e)
        {
            // _Detail is read without a null check, so these handlers expect the page to have been
            // built with a card.
            if (_Detail.Top10SalesPrice != null && _Detail.Top10SalesPrice.Count > 0)
            {
                await Task.Delay(50);

                await Navigation.PushPopupAsync(new sLastPricePopup(_Detail.Top10SalesPrice, 2));
            }
            else
            {
                // A card with no recent sales prices shows this message, unless the page has
                // already disappeared.
                if (!isPageClosed)
                    sData.ShortMessage("Ürüne ait satış fiyatı bulunamadı..");
            }
        }

        async void btnLastPurchPrice_Clicked(object sender, EventArgs e)
        {
            // Follows the sales handler, but uses the purchase list and passes 1 instead of 2 to
            // the popup.
            if (_Detail.Top10PurchasePrice != null && _Detail.Top10PurchasePrice.Count > 0)
            {
                await Task.Delay(50);

                await Navigation.PushPopupAsync(new sLastPricePopup(_Detail.Top10PurchasePrice, 1));
            }
            else
            {
                if (!isPageClosed)
                    sData.ShortMessage("Ürüne ait alış fiyatı bulunamadı..");
            }
        }
    }
}
