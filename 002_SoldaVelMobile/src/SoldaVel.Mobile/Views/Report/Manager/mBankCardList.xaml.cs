/*
 * Lists bank cards from the manager report with a search filter. Picking a card reuses the
 * caller's report parameters to open that card's line detail report.
 */
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.Report.Bank;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.Manager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mBankCardList : CustomControls.mCntPage
    {
        IList<eBankCard> _CardList;
        eReportParameter _Parameters;

        public mBankCardList(IList<eBankCard> CardList, eReportParameter Parameters)
        {
            _CardList = CardList;
            _Parameters = Parameters;
            InitializeComponent();
            Title = "Banka Kart Listesi";
            lstBankCard.ItemsSource = _CardList;
            sData.hideIndicator(indicator);
        }

        async void lstBankCard_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            eBankCard selectedItem = lstBankCard.SelectedItem as eBankCard;
            if (selectedItem != null)
            {
                // The parameter object received from the caller is changed in place, so each pick
                // overwrites GeneralCode and sets ReportName to the bank detail report.
                _Parameters.GeneralCode = selectedItem.CODE;
                _Parameters.ReportName = "BankLineDetail";
                sData.showIndicator(indicator);
                await Navigation.PushAsync(new ReportPage(_Parameters, new eBankLine()));
                sData.hideIndicator(indicator);
            }
            // Clearing the selection lets the same card be picked again; the resulting null
            // selection is ignored by the check above.
            lstBankCard.SelectedItem = null;
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string SearchText = e.NewTextValue;
            // Matching is a case-insensitive substring test on CODE or NAME, with nulls read as
            // empty; "ab" matches code "XAB1", and blank text restores the full list.
            if (string.IsNullOrWhiteSpace(SearchText))
                lstBankCard.ItemsSource = _CardList;
            else
                lstBankCard.ItemsSource = _CardList.Where(c => (c.CODE ?? "").ToUpper().Contains(SearchText.ToUpper()) || (c.NAME ?? "").ToUpper().Contains(SearchText.ToUpper())).ToList();
        }
    }
}
