/*
 * Shows the stock lines handed in by the caller in a popup list, with a search bar that filters
 * them by name or code and a pull-to-refresh that restores the full list. The constructor stores
 * the list before InitializeComponent so that DetailItemLine can bind it at once. Each search
 * keystroke filters the stored list again rather than the subset already on screen. Tapping the
 * background does not close the popup; the close button pops every open popup.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockFiche.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popFicheDetail : PopupPage
    {
        List<eTempStockLine> _Line;

        public popFicheDetail(List<eTempStockLine> Line)
        {
            this._Line = Line;

            InitializeComponent();
            DetailItemLine();
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(50);
            await Navigation.PopAllPopupAsync();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailItemLine(e.NewTextValue);
        }

        /// <summary>
        /// Blank or whitespace text shows the whole stored list. The lower- and upper-case
        /// comparisons make the match ignore case in effect: "ab" matches code "XAB1". ItemsSource
        /// gets a fresh list from ToList, so the view rebinds.
        /// </summary>
        private void DetailItemLine(string SearchText = "")
        {
            var x = _Line;

            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                x = x.Where(c =>
               c.STOCK_NAME.ToLower().Contains(SearchText.ToLower()) ||
               c.STOCK_CODE.ToLower().Contains(SearchText.ToLower()) ||
               c.STOCK_NAME.ToUpper().Contains(SearchText.ToUpper()) ||
               c.STOCK_CODE.ToUpper().Contains(SearchText.ToUpper()) ||
               c.STOCK_NAME.Contains(SearchText) ||
               c.STOCK_CODE.Contains(SearchText)).ToList();
            }

            if (x != null)
            {

                var y = x.ToList();
                lstItemList.ItemsSource = y;
                return;
            }

            lstItemList.ItemsSource = x;
        }

        private void lstItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps rows display-only and lets the same row fire
            // ItemSelected again.
            lstItemList.SelectedItem = null;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // On tablets the content is inset by a sixth of the width on each side, so a width of
            // 1200 leaves 800 in the middle.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                stackPage.Margin = new Thickness(width / 6, 50, width / 6, 50);
            }
            base.OnSizeAllocated(width, height);
        }
        private void viewDetail_Appearing(object sender, EventArgs e)
        {
            // The serial-number section is shown only when the bound line has non-blank
            // SERIAL_NUMBERS.
            var cell = (ViewCell)sender;
            var bindingContext = cell.BindingContext as eTempStockLine;

            if (bindingContext != null)
            {
                var stackSerialNumber = cell.FindByName<StackLayout>("stackSerialNumber");

                if (stackSerialNumber != null)
                    stackSerialNumber.IsVisible = !string.IsNullOrWhiteSpace(bindingContext.SERIAL_NUMBERS);
            }
        }

        private void lstItemList_Refreshing(object sender, EventArgs e)
        {
            // The search text is ignored here, so the full list returns even if the search bar
            // still holds text.
            DetailItemLine();
            // Resetting IsRefreshing stops the pull-to-refresh spinner.
            lstItemList.IsRefreshing = false;
        }
    }
}
