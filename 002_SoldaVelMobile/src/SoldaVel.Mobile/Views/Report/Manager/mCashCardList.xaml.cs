/*
 * Shows a caller-supplied list of cash cards, filters it by search text, and opens a cash line
 * detail report for a tapped card. Selecting a card writes its code and the report name into the
 * shared parameter object before pushing ReportPage. Each keystroke rebuilds the list source from
 * the original collection.
 */
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Report;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Model.Report.Cash;
using SoldaVel.Mobile.Helper;

namespace SoldaVel.Mobile.Views.Report.Manager {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mCashCardList : CustomControls.mCntPage {
        IList<eCashCard> _CardList;
        /// <summary>
        /// This one object is changed on every selection and handed to the pushed page, so any
        /// other holder of the reference sees the last chosen code.
        /// </summary>
        eReportParameter _Parameters;
        public mCashCardList(IList<eCashCard> CardList,eReportParameter Parameters) {
            _CardList = CardList;
            _Parameters = Parameters;
            InitializeComponent();
            Title = "Kasa Kart Listesi";
            lstCashCard.ItemsSource = _CardList;
            sData.hideIndicator(indicator);
        }
        async void lstCashCard_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            if (lstCashCard.SelectedItem != null) {
                eCashCard selectedItem = lstCashCard.SelectedItem as eCashCard;
                if (selectedItem != null) {
                    _Parameters.GeneralCode = selectedItem.CODE;
                    _Parameters.ReportName = "CashLineDetail";
                    SoldaVel.Mobile.Helper.sData.showIndicator(indicator);
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCashLine()));
                    SoldaVel.Mobile.Helper.sData.hideIndicator(indicator);
                }
            }
            // Clearing the selection lets the same card be tapped again; the resulting null
            // selection event is ignored by the check above.
            lstCashCard.SelectedItem = null;
        }
        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filtering always starts from the full list, so deleting characters widens the
            // result, and empty or whitespace text restores every card.
            IList<eCashCard> Filterlist = _CardList;

            var SearchText = e.NewTextValue;

            // filtreding list.
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // A card matches when its code or name contains the text, ignoring case; for
                // example "ka" matches the name "KASA 1".
                Filterlist = Filterlist.Where(c => c.CODE.ToLower().Contains(SearchText.ToLower()) || 
                                                   c.NAME.ToLower().Contains(SearchText.ToLower()) || 
                                                   c.CODE.ToUpper().Contains(SearchText.ToUpper()) || 
                                                   c.NAME.ToUpper().Contains(SearchText.ToUpper()) || 
                                                   c.CODE.Contains(SearchText) || 
                                                   c.NAME.Contains(SearchText)
                                        ).ToList();
            }

            if (Filterlist != null)
            {
                List<eCashCard> search = Filterlist.ToList();
                lstCashCard.ItemsSource = search;
            }
            else
            {
                lstCashCard.ItemsSource = Filterlist;
            }
        }
    }
}
