/*
 * Shows daily summary records whose IOCODE is 1 and narrows them as the search text changes. The
 * constructor filters the incoming list once into _dailyList. Each text change reruns getList on
 * that stored set and rebinds the list view, so clearing the search restores every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Report.DailySummary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.CustomControls;

namespace SoldaVel.Mobile.Views.Report.DailySummary
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DailyImport : mCntPage
	{
		List<eDailySummary> _dailyList;

		public DailyImport(List<eDailySummary> list)
		{
			InitializeComponent();

            this.Title = "Girişler";
            // A null or empty list leaves _dailyList null, and getList then binds null.
            if (list != null && list.Count > 0)
            {
                _dailyList = list.Where(f => f.IOCODE == 1).ToList();
            }
            getList();

		}

        void getList(string SearchText = "")
        {
            var _list = _dailyList;

            // Every search starts from the full stored list, not from the previous result. A blank
            // query skips filtering.
            if(!string.IsNullOrWhiteSpace(SearchText) && _list != null)
            {
                // A row matches if the query appears in the customer name, document code, EXPLAIN
                // or LINEEXP, compared in lower case, upper case or as typed.
                _list = _list.Where(c => c.CUSTOMERNAME.ToLower().Contains(SearchText.ToLower())
                    || c.DOCODE.ToLower().Contains(SearchText.ToLower())
                    || c.EXPLAIN.ToLower().Contains(SearchText.ToLower())
                    || c.LINEEXP.ToLower().Contains(SearchText.ToLower())

                    || c.CUSTOMERNAME.ToUpper().Contains(SearchText.ToUpper())
                    || c.DOCODE.ToUpper().Contains(SearchText.ToUpper())
                    || c.EXPLAIN.ToUpper().Contains(SearchText.ToUpper())
                    || c.LINEEXP.ToUpper().Contains(SearchText.ToUpper())

                    || c.CUSTOMERNAME.Contains(SearchText)
                    || c.DOCODE.Contains(SearchText)
                    || c.LINEEXP.Contains(SearchText)
                    || c.EXPLAIN.Contains(SearchText)
                 ).ToList();
            }

            if(_list != null)
            {

                // Binds a new list instance on each search.
                List<eDailySummary> _list2 = _list.ToList();
                lstDailySummary.BindingContext = _list2;
            }
            else
            {
                lstDailySummary.BindingContext = _list;
            }

        }

        void SearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            getList(e.NewTextValue);
        }

        void lstDailySummary_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Clears the selection so no row stays highlighted after a tap.
            lstDailySummary.SelectedItem = null;

        }

    }
}
