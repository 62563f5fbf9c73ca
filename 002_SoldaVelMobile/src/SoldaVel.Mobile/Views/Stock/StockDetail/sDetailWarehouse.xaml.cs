/*
 * Shows the given stock balances in a list on a page titled and iconed in code, and clears every
 * selection.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sDetailWarehouse : mCntPage
    {
        public sDetailWarehouse(List<eStockBalance> WareHauseBalance)
        {
            InitializeComponent();
            this.Title = "Depo";
            this.Icon = "wareHouse.png";
            // The list shows whatever its XAML bindings read from these balances.
            lstItemInWarehouse.BindingContext = WareHauseBalance;

        }

        private void lstItemInWarehouse_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection stops a tapped row from staying highlighted.
            lstItemInWarehouse.SelectedItem = null;
        }
    }
}
