/*
 * Shows per-warehouse stock balances in a popup whose rows are display only, closes all open
 * popups on the close button, and narrows the content on tablets.
 */
using SoldaVel.EntityMain.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popWarehouseBalance : Rg.Plugins.Popup.Pages.PopupPage
    {
        public popWarehouseBalance(List<eStockBalance> WareHauseBalance)
        {
            InitializeComponent();
            this.lstItemInWarehouse.BindingContext = WareHauseBalance;
        }

        private void lstItemInWarehouse_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps rows unhighlighted and lets the same row fire again;
            // the null assignment re-raises this handler, which just sets null again.
            this.lstItemInWarehouse.SelectedItem = null;
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(100);
            await this.Navigation.PopAllPopupAsync();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Each side margin is one sixth of the width, e.g. width 1200 gives 200 per side,
                // leaving 800 for content.
                stackPage.Margin = new Thickness(width / 6, 0, width / 6, 0);
            }

            base.OnSizeAllocated(width, height);
        }
    }
}
