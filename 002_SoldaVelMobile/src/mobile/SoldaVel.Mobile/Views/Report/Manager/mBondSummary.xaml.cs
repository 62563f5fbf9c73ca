/*
 * Shows a searchable list of manager check and bond summaries and opens a bond detail report when
 * a row with a positive amount is tapped. The constructor binds the list it is given. The search
 * handler filters that list by name. The selection handler writes the tapped row's values into the
 * shared parameter object and pushes a ReportPage with it.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Model.Report.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Model.Report.Customer;
using SoldaVel.Mobile.Model.Report.Customer.CheckBond;

namespace SoldaVel.Mobile.Views.Report.Manager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mBondSummary : CustomControls.mCntPage
    {
        IList<eManagerCheckBondSummary> _CardList;
        /// <summary>
        /// The same instance is reused and overwritten on every tap, and it is handed to each
        /// ReportPage that is opened.
        /// </summary>
        eReportParameter _Parameters;

        public mBondSummary(IList<eManagerCheckBondSummary> CardList, eReportParameter Parameters)
        {
            _CardList = CardList;
            _Parameters = Parameters;
            InitializeComponent();

            Title = "Senet Listesi";
            // This is set after InitializeComponent because lstBondSummaryList exists only once
            // the XAML is loaded.
            lstBondSummaryList.ItemsSource = _CardList;

            sData.hideIndicator(indicator);

        }
        async void lstBondSummaryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this handler again, and this check ends
            // that second call.
            if (lstBondSummaryList.SelectedItem != null)
            {
                eManagerCheckBondSummary _eManagerCheckBondSummary = lstBondSummaryList.SelectedItem as eManagerCheckBondSummary;
                if (_eManagerCheckBondSummary != null)
                {
                    // Rows with a zero or negative amount open nothing; their selection is only
                    // cleared.
                    if (_eManagerCheckBondSummary.Amonut > 0)
                    {
                        _Parameters.ReportName = "BondDetail";
                        _Parameters.FicheRefNo = _eManagerCheckBondSummary.Module;
                        // The row's Module becomes FicheRefNo and its Status becomes
                        // CollectionRefNo for the detail report.
                        _Parameters.CollectionRefNo = _eManagerCheckBondSummary.Status;

                        sData.showIndicator(indicator);
                        await Navigation.PushAsync(new ReportPage(_Parameters, new eCCheckBondLines()));
                        sData.hideIndicator(indicator);

                        lstBondSummaryList.SelectedItem = null;
                    }
                    // Clearing the selection lets the same row be tapped again.
                    lstBondSummaryList.SelectedItem = null;


                }

            }
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var getList = _CardList;
            string SearchText = e.NewTextValue;

            // Empty or blank text restores the full list. Matching ignores case, so "abc" matches
            // a Name of "ABC Ltd".
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                getList = getList.Where(c => c.ShortName.ToLower().Contains(SearchText.ToLower())
                || c.Name.ToLower().Contains(SearchText.ToLower())

                || c.ShortName.ToUpper().Contains(SearchText.ToUpper())
                || c.Name.ToUpper().Contains(SearchText.ToUpper())

                || c.ShortName.Contains(SearchText)
                || c.Name.Contains(SearchText)

                ).ToList();
            }

            // When no filter ran, getList is _CardList itself, so a null source list stays null.
            if (getList != null)
            {
                List<eManagerCheckBondSummary> list = getList.ToList();
                lstBondSummaryList.ItemsSource = list;
            }
            else
            {
                lstBondSummaryList.ItemsSource = getList;
            }

        }

    }
}
