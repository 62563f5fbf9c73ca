/*
 * Shows the daily summary rows whose IOCODE is 2 in a list and narrows them as the user types in
 * the search bar. The constructor stores the kept rows in _dailyList and then calls getList to
 * bind them. Each text change calls getList again, which always filters from the stored rows, not
 * from the last result.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.EntityMain.Report.DailySummary;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.DailySummary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyExport : mCntPage
    {
        /// <summary>
        /// Stays null when the constructor gets a null or empty list, and getList then binds null.
        /// </summary>
        private List<eDailySummary> _dailyList { get; set; }
        public DailyExport(List<eDailySummary> list)
        {
            InitializeComponent();
            Title = "Çıkışlar";
            if (list != null)
            {
                if (list.Count > 0)
                {
                    // Only IOCODE 2 rows are kept, so a list with codes 1, 2, 2 keeps two rows.
                    _dailyList = list.Where(f => f.IOCODE == 2).ToList();
                }
            }
            getList();
        }

        private void getList(string SearchText = "")
        {
            var list = _dailyList;
            // Blank or whitespace text skips filtering, so clearing the search shows every stored
            // row again.
            if (!string.IsNullOrWhiteSpace(SearchText) && list != null)
            {
                // A row matches when any of the four text fields contains the search text in any
                // letter case, so "abc" matches DOCODE "XABC1".
                list = list.Where(c => c.CUSTOMERNAME.ToLower().Contains(SearchText.ToLower()) ||
                c.DOCODE.ToLower().Contains(SearchText.ToLower()) ||
                c.EXPLAIN.ToLower().Contains(SearchText.ToLower()) ||
                c.LINEEXP.ToLower().Contains(SearchText.ToLower()) ||
                c.CUSTOMERNAME.ToUpper().Contains(SearchText.ToUpper()) ||
                c.DOCODE.ToUpper().Contains(SearchText.ToUpper()) ||
                c.EXPLAIN.ToUpper().Contains(SearchText.ToUpper()) ||
                c.LINEEXP.ToUpper().Contains(SearchText.ToUpper()) ||
                c.EXPLAIN.Contains(SearchText) ||
                c.CUSTOMERNAME.Contains(SearchText) ||
                c.DOCODE.Contains(SearchText) ||
                c.LINEEXP.Contains(SearchText)
                ).ToList();
            }

            if (list != null)
            {
                var Dailylist = list.ToList();

                lstDailySummary.BindingContext = Dailylist;
            }
            else
                lstDailySummary.BindingContext = list;
        }


        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            getList(e.NewTextValue);
        }

        private void lstDailySummary_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection after each tap leaves no row highlighted.
            lstDailySummary.SelectedItem = null;
        }
    }
}
