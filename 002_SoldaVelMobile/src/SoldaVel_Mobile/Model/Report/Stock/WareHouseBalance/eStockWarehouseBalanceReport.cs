/*
 * Shapes the warehouse balance report. There is a header with DepoKod and DepoAd, a row with
 * StokKodu, StokCinsi and an N2 Bakiye that has a Sum total, and a wrapper that holds one header
 * and the list of rows, which stays null until it is assigned.
 */
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Stock.WareHouseBalance
{
    public class eStockWarehouseBalanceHeader
    {
        public string DepoKod { get; set; }
        public string DepoAd { get; set; }
    }

    public class eStockWarehouseBalanceLines
    {
        [ReportAttribute(Caption = "Kod")]
        public string StokKodu { get; set; }
        [ReportAttribute(Caption = "Cinsi",Width =250)]
        public string StokCinsi { get; set; }
        [ReportAttribute(Caption = "Bakiye",IsTotalSummary =true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum, DisplayFormat = "{0:N2}")]
        public double Bakiye { get; set; }
    }

    public class eStockWarehouseBalanceReport
    {
        public eStockWarehouseBalanceHeader FisBaslik { get; set; }
        public List<eStockWarehouseBalanceLines> Hareketler { get; set; }
    }
}
