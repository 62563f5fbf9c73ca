/*
 * Shapes the pending order report. eOrderPendingHeader holds two DateTime values and the
 * CariKodu/CariUnvan pair, eOrderPendingLines is one grid row whose ReportAttribute sets each
 * column's caption, width, format, fixed position or Sum total, and eOrderPendingReport pairs one
 * header with the list of rows.
 */
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Order.Pending
{
    public class eOrderPendingHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
        public string CariKodu { get; set; }
        public string CariUnvan { get; set; }
    }

    public class eOrderPendingLines
    {
        /// <summary>
        /// Tarih is the only column with FixedStyle.Left, so it alone stays fixed at the left edge
        /// while the other columns scroll.
        /// </summary>
        [ReportAttribute(Caption = "Tarih", DisplayFormat = "dd-MM-yyyy",FixedStyle =DevExpress.Mobile.DataGrid.FixedStyle.Left)]
        public DateTime Tarih { get; set; }
        [ReportAttribute(Caption = "Tesl.Tarih", DisplayFormat = "dd-MM-yyyy")]
        public DateTime TeslimTarih { get; set; }
        [ReportAttribute(Caption = "Kod")]
        public string CariKodu { get; set; }
        /// <summary>
        /// Width 250 here and on StokCins widens these two text columns, while columns without a
        /// Width keep the attribute default of 0.
        /// </summary>
        [ReportAttribute(Caption = "Ünvan",Width =250)]
        public string CariUnvan { get; set; }
        [ReportAttribute(Caption = "EvrakSeri")]
        public string EvrakSeri { get; set; }
        [ReportAttribute(Caption = "EvrakNo")]
        public string EvrakNo { get; set; }
        [ReportAttribute(Caption = "Stok Kodu")]
        public string StokKodu { get; set; }
        [ReportAttribute(Caption = "Stok Cinsi",Width =250)]
        public string StokCins { get; set; }
        [ReportAttribute(Caption = "Ambar")]
        public string TeslimAmbar { get; set; }
        [ReportAttribute(Caption = "Birim")]
        public string Birim { get; set; }
        /// <summary>
        /// "{0:N2}" shows two decimals with group separators, so 1234.5 appears as 1,234.50 under
        /// an en-US culture. IsTotalSummary with SummaryType.Sum also gives the column a total Sum
        /// summary.
        /// </summary>
        [ReportAttribute(Caption = "Miktar", DisplayFormat = "{0:N2}",IsTotalSummary =true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double Miktar { get; set; }
        [ReportAttribute(Caption = "Tes.Miktar", DisplayFormat = "{0:N2}",IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double TeslimMiktar { get; set; }
        [ReportAttribute(Caption = "Kal.Miktar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double KalanMiktar { get; set; }
        [ReportAttribute(Caption = "Tutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double Tutar { get; set; }
        [ReportAttribute(Caption = "Kdv", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double KdvTutar { get; set; }
        [ReportAttribute(Caption = "NetTutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double NetTutar { get; set; }
        [ReportAttribute(Caption = "Plasiyer")]
        public string PlasiyerKodu { get; set; }
        [ReportAttribute(Caption = "Açıklama")]
        public string Aciklama { get; set; }
    }

    public class eOrderPendingReport
    {
        public eOrderPendingHeader FisBaslik { get; set; }
        public List<eOrderPendingLines> Hareketler { get; set; }
    }
}
