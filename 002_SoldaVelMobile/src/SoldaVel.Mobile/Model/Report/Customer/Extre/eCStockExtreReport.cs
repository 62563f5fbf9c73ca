/*
 * Stock-level extract lines: eCStockExtreLines adds item code, name, quantity, unit, price and
 * amount to the fields it inherits from eCExtreLines, and eCStockExtreReport pairs these lines
 * with an eCExtreHeader. Only Miktar is marked for a Sum total; Fiyat and Tutar are formatted but
 * not summed.
 */
using DevExpress.Mobile.DataGrid;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.Extre
{
    public class eCStockExtreLines : eCExtreLines
    {
        [Report(Caption = "Stok Kodu")]
        public string StokKodu { get; set; }
        [Report(Caption = "Stok Cinsi", Width = 200)]
        public string StokCinsi { get; set; }
        [Report(Caption = "Miktar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Miktar { get; set; }
        [Report(Caption = "Birim")]
        public string Birim { get; set; }
        [Report(Caption = "Fiyat", DisplayFormat = "{0:N2}")]
        public double Fiyat { get; set; }
        [Report(Caption = "Tutar", DisplayFormat = "{0:N2}")]
        public double Tutar { get; set; }
    }

    public class eCStockExtreReport
    {
        public eCExtreHeader FisBaslik { get; set; }
        public List<eCStockExtreLines> Hareketler { get; set; }
    }
}
