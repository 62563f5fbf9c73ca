/*
 * Shapes the stock balance report. There is a header with StokKodu and StokCinsi, a row with the
 * same pair plus a double Bakiye formatted N2 with a Sum total, and a wrapper that holds one
 * header and the rows.
 */
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Stock.Balance
{
    public class eStockBalanceHeader
    {
        public string StokKodu { get; set; }
        public string StokCinsi { get; set; }
    }

    public  class eStockBalanceLines
    {
        [ReportAttribute(Caption = "Kod")]
        public string StokKodu { get; set; }
        [ReportAttribute(Caption = "Cinsi",Width=250)]
        public string StokCinsi { get; set; }
        [ReportAttribute(Caption = "Bakiye",IsTotalSummary =true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum,DisplayFormat ="{0:N2}")]
        public double Bakiye { get; set; }
    }

    public class eStockBalanceReport
    {
        public eStockBalanceHeader FisBaslik { get; set; }
        /// <summary>
        /// Hareketler is not initialized, so it is null until a list is assigned.
        /// </summary>
        public List<eStockBalanceLines> Hareketler { get; set; }
    }
}
