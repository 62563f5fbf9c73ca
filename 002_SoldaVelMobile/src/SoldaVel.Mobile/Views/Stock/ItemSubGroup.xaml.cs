/*
 * Popup page that lists stock subgroups and lets the user pick one to open either that subgroup's
 * pictures from the local database or its stock cards fetched from the service. The constructor
 * stores the list, main group code, source value and picture flag, which the select handler later
 * reads. The search bar rebinds the list view to a filtered copy and leaves the stored list
 * unchanged. While a selection is processed, the loading indicator shows and the select button is
 * off. Each normal return after a valid pick hides the indicator, turns the button back on and
 * clears the selection.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Worker.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemSubGroup : Rg.Plugins.Popup.Pages.PopupPage
    {
        IList<eStockGroup> _SubGroupList;
        /// <summary>
        /// Only passed on unchanged to the next page; the constructor always overwrites the -1.
        /// </summary>
        int _Source = -1;
        bool _ForPicture;
        string _MainGroupCode = "";
        public ItemSubGroup(IList<eStockGroup> SubGroupList,
                            string MainGroupCode,
                            int Source,
                            bool ForPicture)
        {
            _Source = Source;
            _SubGroupList = SubGroupList;
            _ForPicture = ForPicture;
            _MainGroupCode = MainGroupCode;
            InitializeComponent();
            // Starts with the full list; the search handler later swaps this binding context for
            // filtered copies.
            lstItemSubGroup.BindingContext = _SubGroupList;
            sData.hideIndicator(indicator);
        }
        /// <summary>
        /// Returning false keeps the popup open when the user taps outside it, so it closes only
        /// via a button or a completed selection.
        /// </summary>
        protected override bool OnBackgroundClicked() => false;

        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            if (lstItemSubGroup.SelectedItem == null)
            {
                sData.ShortMessage("Stok grubu seçin.");
                return;
            }
            sData.showIndicator(indicator);
            // Disabled across the awaits below so repeated taps cannot start a second lookup or
            // push a second page.
            btnSelect.IsEnabled = false;

            // If the selected object is not an eStockGroup, the cast yields null and the code
            // skips straight to the reset at the end.
            eStockGroup item = lstItemSubGroup.SelectedItem as eStockGroup;
            if (item != null)
            {
                if (_ForPicture)
                {
                    using (StockLocalDB DbStock = new StockLocalDB())
                    {
                        List<eStockPicture> DataList = DbStock.GetPictureList(2, item.CODE);
                        if (DataList != null && DataList.Count > 0)
                        {
                            // Pictures are shown in stock name order, whatever order the local
                            // query returned.
                            DataList = DataList.OrderBy(o => o.STOCKNAME).ToList();
                            await Navigation.PushAsync(new Pictures.stockPictures(_Source, DataList));
                            await Task.Delay(50);
                            // The result page is pushed before every popup, this one included, is
                            // closed.
                            await Navigation.PopAllPopupAsync();
                            sData.hideIndicator(indicator);
                            btnSelect.IsEnabled = true;
                            lstItemSubGroup.SelectedItem = null;
                            return;
                        }
                        await Task.Delay(50);
                        // With no pictures, the popup stays open and the user can pick another
                        // subgroup.
                        sData.ShortMessage("Ürün resimleri bulunamadı.");
                    }
                }
                else
                {
                    using (wStockManager WS = new wStockManager())
                    {
                        IList<eStockCard> DataList = await WS.stockCardListByGroupCode(_MainGroupCode, item.CODE);
                        // A null result pushes nothing and keeps the popup open; an empty but
                        // non-null list still opens the card list page.
                        if (DataList == null)
                        {
                            sData.hideIndicator(indicator);
                            btnSelect.IsEnabled = true;
                            lstItemSubGroup.SelectedItem = null;
                            return;
                        }
                        await Task.Delay(50);
                        await Navigation.PushAsync(new StockCardList(_Source, DataList, 0), true);
                        await Task.Delay(50);
                        await Navigation.PopAllPopupAsync();
                    }
                }
            }

            sData.hideIndicator(indicator);
            btnSelect.IsEnabled = true;
            lstItemSubGroup.SelectedItem = null;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With blank text the filter stays as the whole list, so clearing the search rebinds
            // every subgroup as a new copy.
            IList<eStockGroup> _filter = _SubGroupList;
            // A null or empty subgroup list leaves the current binding untouched.
            if (_SubGroupList != null && _SubGroupList.Count > 0)
            {
                // The match ignores case because the lowercase and uppercase checks run on both
                // code and name, so "ab" matches the code "XAB1".
                if (!string.IsNullOrWhiteSpace(e.NewTextValue))
                    _filter = _filter.Where(c =>
                                                c.CODE.ToLower().Contains(e.NewTextValue.ToLower())
                                                || c.NAME.ToLower().Contains(e.NewTextValue.ToLower())
                                                || c.CODE.ToUpper().Contains(e.NewTextValue.ToUpper())
                                                || c.NAME.ToUpper().Contains(e.NewTextValue.ToUpper())
                                                || c.CODE.Contains(e.NewTextValue)
                                                || c.NAME.Contains(e.NewTextValue)).ToList();
                if (_filter != null)
                {
                    List<eStockGroup> _show = _filter.ToList();
                    lstItemSubGroup.BindingContext = _show;
                }
                else
                {
                    lstItemSubGroup.BindingContext = _filter;
                }
            }
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // A short pause runs before every popup is closed.
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }
    }
}
