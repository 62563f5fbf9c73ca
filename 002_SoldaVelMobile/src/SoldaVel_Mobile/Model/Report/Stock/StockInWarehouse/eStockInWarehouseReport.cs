/*
 * Shapes the stock-in-warehouse report. There is a header with StokKodu and StokCinsi, a row that
 * adds DepoKodu, DepoAdi and an N2 Bakiye, and a wrapper that holds one header and the rows.
 */
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Stock.StockInWarehouse
{
    public class eStockInWarehouseHeader
    {
        public string StokKodu { get; set; }
        public string StokCinsi { get; set; }
    }

    public class eStockInWarehouseLines
    {
        [ReportAttribute(Caption = "Kod")]
        public string StokKodu { get; set; }
        [ReportAttribute(Caption = "Cinsi",Width =250)]
        public string StokCinsi { get; set; }
        [ReportAttribute(Caption = "DepoKod")]
        public string DepoKodu { get; set; }
        [ReportAttribute(Caption = "Depo Adı")]
        public string DepoAdi { get; set; }
        /// <summary>
        /// Bakiye is the only column with a total, a Sum over all rows.
        /// </summary>
        [ReportAttribute(Caption = "Bakiye",IsTotalSummary =true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum, DisplayFormat = "{0:N2}")]
        public double Bakiye { get; set; }
    }

    public class eStockInWarehouseReport
    {
        public eStockInWarehouseHeader FisBaslik { get; set; }
        public List<eStockInWarehouseLines> Hareketler { get; set; }
    }
}
