/*
 * Shows a customer's analysis rows in a list and sums them into a warranty total, a risk total and
 * their difference, each formatted as N2 text in labels.
 */
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailAnalyze : mCntPage
    {
        double WarrantyTotal;
        double RiskTotal;
        double Difference;
        
        public DetailAnalyze(List<eCustomerAnalyze> CustomerAnalyzeList)
        {
            InitializeComponent();

            Icon = "searchFiche.png";

            if (CustomerAnalyzeList != null)
            {
                // Summed over the whole list, before the first row is dropped, so that row still
                // counts here if its TYPE_ is 0.
                WarrantyTotal = CustomerAnalyzeList.Where(w => w.TYPE_ == 0).Sum(s => s.TOTAL);

                // RemoveAt changes the caller's own list, and the list view shows only the rows
                // left after it.
                if (CustomerAnalyzeList.Count > 0)
                    CustomerAnalyzeList.RemoveAt(0);

                lstAnalyze.BindingContext = CustomerAnalyzeList;

                // Every remaining row counts, whatever its TYPE_. With TOTALs 100 (type 0), 30 and
                // 20, warranty is 100, risk is 50 and the difference is 50.
                RiskTotal = CustomerAnalyzeList.Sum(s => s.TOTAL);

                Difference = WarrantyTotal - RiskTotal;

                lblWarrantyTotal.Text = WarrantyTotal.ToString("N2");

                lblRiskTotal.Text = RiskTotal.ToString("N2");

                lblDifference.Text = Difference.ToString("N2");

            }
        }

        private void lstAnalyze_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the selection right away, so rows act as a read-only display.
            lstAnalyze.SelectedItem = null;
        }
    }
}
