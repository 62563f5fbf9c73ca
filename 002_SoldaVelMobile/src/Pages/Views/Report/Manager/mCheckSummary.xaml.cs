/*
 * Shows a list of check and bond summary rows and opens a detail report for a tapped row. Tapping
 * a row with a positive amount writes that row's module and status into the report parameters held
 * by this page, then pushes a report page. The search bar rebuilds the list from the unfiltered
 * rows on every keystroke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.Report.Customer.CheckBond;
using SoldaVel.Mobile.Model.Report.Manager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.Manager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mCheckSummary : Mobile.CustomControls.mCntPage
    {
        /// <summary>
        /// The full unfiltered rows; each search filters from these rather than from the last
        /// result.
        /// </summary>
        IList<eManagerCheckBondSummary> _CardList;
        eReportParameter _Parameters;
        public mCheckSummary(IList<eManagerCheckBondSummary> CardList, eReportParameter Parameters)
        {
            _CardList = CardList;
            _Parameters = Parameters;
            InitializeComponent();
            this.Title = "Çek Listesi";
            lstCheckSummaryList.ItemsSource = _CardList;
            Mobile.Helper.sData.hideIndicator(indicator);

        }
        async void lstCheckSummaryList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            if (lstCheckSummaryList.SelectedItem != null)
            {
                var model = lstCheckSummaryList.SelectedItem as eManagerCheckBondSummary;
                if (model != null)
                {
                    // Rows whose amount is zero or negative open nothing, but their selection is
                    // still cleared below.
                    if (model.Amonut > 0)
                    {
                        // These overwrite whatever an earlier tap stored, so every tap sends only
                        // the current row's values.
                        _Parameters.ReportName = "CheckDetail";
                        _Parameters.FicheRefNo = model.Module;
                        _Parameters.CollectionRefNo=model.Status;
                        sData.showIndicator(indicator);
                        await Navigation.PushAsync(new ReportPage(_Parameters, new eCCheckBondLines()));
                        Mobile.Helper.sData.hideIndicator(indicator);
                        // Clearing the selection raises ItemSelected again with a null item, which
                        // the check above ignores.
                        lstCheckSummaryList.SelectedItem = null;
                    }
                    lstCheckSummaryList.SelectedItem = null;
                }
            }
        }
        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            IList<eManagerCheckBondSummary> Board = _CardList;
            var SearchText = e.NewTextValue;
            // Blank or whitespace text leaves Board as the full list, restoring every row.
            if (!string.IsNullOrWhiteSpace(SearchText))
                Board = Board.Where(c => (c.ShortName.ToLower().Contains(SearchText.ToLower()) || c.Name.ToLower().Contains(SearchText.ToLower()) || c.ShortName.ToUpper().Contains(SearchText.ToUpper()) || c.Name.ToUpper().Contains(SearchText.ToUpper())
                || c.ShortName.Contains(SearchText) || c.Name.Contains(SearchText))).ToList();
            if (Board != null)
            {
                List<eManagerCheckBondSummary> filteredList = Board.ToList();
                lstCheckSummaryList.ItemsSource = filteredList;
            }
            else
                lstCheckSummaryList.ItemsSource = Board;
        }
    }
}
