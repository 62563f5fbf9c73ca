/*
 * Customer balance report model: a header with a reference date and grid rows of customer code,
 * title, debit, credit, balance and balance type. Attributes on each row property set the grid
 * caption, width, display format, left pinning and column sum. The code column is pinned left.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.Balance
{
    public class eCBalanceHeader
    {
        public DateTime ReferansTarihi { get; set; }
    }

    public class eCBalanceLines
    {
        [Report(Caption = "Kod", FixedStyle = FixedStyle.Left)]
        public string CariKodu { get; set; }
        [Report(Caption = "Ünvan", Width = 250)]
        public string CariUnvan { get; set; }
        /// <summary>
        /// "{0:N2}" shows two decimals with group separators, and IsTotalSummary with Sum adds the
        /// column's total to the summary row; the same applies to Alacak and Bakiye.
        /// </summary>
        [Report(Caption = "Borç", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Borc { get; set; }
        [Report(Caption = "Alacak", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Alacak { get; set; }
        [Report(Caption = "Bakiye", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Bakiye { get; set; }
        [Report(Caption = "B/A")]
        public string BakiyeTipi { get; set; }
    }

    public class eCBalanceReport
    {
        public eCBalanceHeader FisBaslik { get; set; }
        public List<eCBalanceLines> Hareketler { get; set; }
    }
}
