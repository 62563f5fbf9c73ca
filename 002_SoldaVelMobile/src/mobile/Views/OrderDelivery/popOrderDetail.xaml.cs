/*
 * Shows one fiche in a popup, with its item lines in a searchable list and its header shown
 * through the page's binding context. A two-entry segment control switches which of two stacks is
 * visible, and each change of the search text filters the line list again. The close button
 * dismisses every open popup, and tapping outside does not close it.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Views.OrderDelivery;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popOrderDetail : PopupPage
    {
        /// <summary>
        /// Both fields come from the fiche passed to the constructor, and each filter pass starts
        /// again from the full line list.
        /// </summary>
        List<eTempItemLine> _Lines;
        eTempFiche _Fiche;
        public popOrderDetail(FICHE Fiche)
        {
            _Lines = Fiche.FicheLines;
            _Fiche = Fiche.FicheHeader;
            // The fields are set first, and the list is filled only after InitializeComponent,
            // because the named controls exist only from then on.
            InitializeComponent();
            List<string> segments = new List<string>() { "Ürünler", "Fiş Bilgisi" };
            SegmentControl.ItemsSource = segments;
            SegmentControl.VisibleSegmentsCount = segments.Count; // Segmentin ekranda tamamını gösterir.
            SegmentControl.SelectedIndex = 0;

            DetailItemLine("");
            this.BindingContext = this._Fiche;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when its background is tapped.
            return false;
        }
        private void SegmentControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Index 0 shows the item lines and index 1 shows the header, while any other index
            // leaves visibility unchanged.
            switch (SegmentControl.SelectedIndex)
            {
                case 0:
                    stackHeader.IsVisible = false;
                    stackLine.IsVisible = true;
                    break;
                case 1:
                    stackHeader.IsVisible = true;
                    stackLine.IsVisible = false;
                    break;
                default:
                    break;
            }
        }

        private void btnClose_Clicked(object sender, EventArgs e)
        {
            // Closes every popup on the stack, not only this one.
            base.Navigation.PopAllPopupAsync(true);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailItemLine(e.NewTextValue);
        }

        private void DetailItemLine(string SearchText = "")
        {
            var newList = this._Lines;
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // Matches a substring of the stock name or code regardless of case, so "abc" finds
                // the code "XABC1" through the lowercase comparison.
                newList = newList.Where(c => c.STOCK_NAME.ToLower().Contains(SearchText.ToLower())
                                            || c.STOCK_CODE.ToLower().Contains(SearchText.ToLower())
                                            || c.STOCK_NAME.ToUpper().Contains(SearchText.ToUpper())
                                            || c.STOCK_CODE.ToUpper().Contains(SearchText.ToUpper())
                                            || c.STOCK_NAME.Contains(SearchText)
                                            || c.STOCK_CODE.Contains(SearchText)
                                            ).ToList();
            }

            if (newList != null)
            {
                var List = newList.ToList<eTempItemLine>();
                lstItemList.ItemsSource = List;
            }
            else
            {
                lstItemList.ItemsSource = newList;
            }

        }

        private void lstItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection right away stops a tapped row from staying highlighted.
            lstItemList.SelectedItem = null;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // On tablets a width of 1200 gives side margins of 200 each, so the content keeps
                // the middle two-thirds.
                stackPage.Margin = new Thickness(width / 6, 50, width / 6, 50); // Sayfayı popup ın içine aldığı için margin veriyoruz.
            }
            base.OnSizeAllocated(width, height);
        }
    }
}
