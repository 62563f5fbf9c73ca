/*
 * Model of the per-fiche cost report. eCFicheCostHeader identifies one document by date, series,
 * number and customer. Each eCFicheCostLines row gives an item's quantity, sales and cost prices
 * and amounts, profit, and profit percentage. Quantity, both amounts and profit are marked for Sum
 * totals, while the prices and the percentage get a two-decimal format with no total.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.FicheCost
{
    public class eCFicheCostHeader
    {
        public DateTime Tarih { get; set; }
        public string EvrakSeri { get; set; }
        public string EvrakNo { get; set; }
        public string CariKodu { get; set; }
        public string CariUnvan { get; set; }
    }

    public class eCFicheCostLines
    {
        [Report(Caption = "Stok Kodu", FixedStyle = FixedStyle.Left)]
        public string StokKodu { get; set; }
        [Report(Caption = "Stok Cinsi", Width = 200)]
        public string StokCinsi { get; set; }
        [Report(Caption = "Miktar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Miktar { get; set; }
        [Report(Caption = "Satış Fiyatı", DisplayFormat = "{0:N2}")]
        public double SatisFiyati { get; set; }
        [Report(Caption = "Satış Tutarı", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double SatisTutari { get; set; }
        [Report(Caption = "Maliyet Fiyatı", DisplayFormat = "{0:N2}")]
        public double MaliyetFiyati { get; set; }
        [Report(Caption = "Maliyet Tutarı", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double MaliyetTutari { get; set; }
        [Report(Caption = "Kar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Kar { get; set; }
        /// <summary>
        /// Each value is a per-line ratio. Summing these ratios across lines would not give the
        /// fiche's margin, so a Sum summary on this column would show a meaningless total.
        /// </summary>
        [Report(Caption = "Kar %", DisplayFormat = "{0:N2}")]
        public double KarYuzde { get; set; }
    }

    public class eCFicheCostReport
    {
        public eCFicheCostHeader FisBaslik { get; set; }
        public List<eCFicheCostLines> Hareketler { get; set; }
    }
}
