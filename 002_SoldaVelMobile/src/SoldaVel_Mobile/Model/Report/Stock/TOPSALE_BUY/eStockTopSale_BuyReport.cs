/*
 * Shapes the top sale/buy report. There is a header with two DateTime values, a row with stock
 * code, name, total quantity, net amount and a count, and a wrapper that holds one header and the
 * list of rows.
 */
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Stock.TOPSALE_BUY
{
    public class eStockTopSale_BuyHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
    }

    public class eStockTopSale_BuyLines
    {
        [ReportAttribute(Caption = "Kod")]
        public string StokKodu { get; set; }
        [ReportAttribute(Caption = "Cinsi",Width =250)]
        public string StokCinsi { get; set; }
        [ReportAttribute(Caption = "Topl.Miktar", DisplayFormat = "{0:N2}")]
        public double MiktarToplam { get; set; }
        [ReportAttribute(Caption = "NetTutar", DisplayFormat = "{0:N2}")]
        public double NetTutar { get; set; }
        /// <summary>
        /// HareketAdet is an int formatted with "{0:N2}", so a count of 7 shows as 7.00. None of
        /// these columns has a Sum total.
        /// </summary>
        [ReportAttribute(Caption = "HareketAdeti", DisplayFormat = "{0:N2}")]
        public int HareketAdet { get; set; }
    }

    public class eStockTopSale_BuyReport
    {
        public eStockTopSale_BuyHeader FisBaslik { get; set; }
        public List<eStockTopSale_BuyLines> Hareketler { get; set; }
    }
}
