/*
 * Shapes the stock cost report. There is a header with StokKodu and StokCinsi, a row adding
 * Bakiye, Fiyat and Tutar as N2 columns, and a wrapper that holds one header and the list of rows.
 */
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Stock.Cost
{
    public class eStockCostHeader
    {
        public string StokKodu { get; set; }
        public string StokCinsi { get; set; }
    }

    public class eStockCostLines
    {
        [ReportAttribute(Caption = "Kod")]
        public string StokKodu { get; set; }
        [ReportAttribute(Caption = "Cinsi", Width = 250)]
        public string StokCinsi { get; set; }
        [ReportAttribute(Caption = "Bakiye", DisplayFormat = "{0:N2}",IsTotalSummary =true, SummaryType =DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double Bakiye { get; set; }
        /// <summary>
        /// Fiyat is the one numeric column with no summary, while Bakiye and Tutar both get a Sum
        /// total. Tutar is stored per row and is not computed here from Bakiye and Fiyat.
        /// </summary>
        [ReportAttribute(Caption = "Fiyat", DisplayFormat = "{0:N2}")]
        public double Fiyat { get; set; }
        [ReportAttribute(Caption = "Tutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double Tutar { get; set; }
    }

    public class eStockCostReport
    {
        public eStockCostHeader FisBaslik { get; set; }
        public List<eStockCostLines> Hareketler { get; set; }
    }
}
