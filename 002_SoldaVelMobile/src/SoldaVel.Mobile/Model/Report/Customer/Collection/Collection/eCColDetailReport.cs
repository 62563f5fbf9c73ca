/*
 * Row and wrapper types for the customer collection reports. eCColDetailReport pairs an
 * eCColHeader date range with dated detail lines, and eCColSummaryReport pairs the same header
 * with one line per customer, split by payment kind. Each line property has a Report attribute
 * that sets its caption, width, date or two-decimal format and, on money columns, a Sum total
 * summary. FixedStyle.Left marks the first column to stay pinned at the left.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.Collection.Collection
{
    public class eCColDetailLines
    {
        [Report(Caption = "Tarih", DisplayFormat = "dd-MM-yyyy", FixedStyle = FixedStyle.Left)]
        public DateTime Tarih { get; set; }
        [Report(Caption = "Fiş No")]
        public string FisNo { get; set; }
        [Report(Caption = "Tür", Width = 120)]
        public string TahsilatTipi { get; set; }
        [Report(Caption = "Açıklama", Width = 160)]
        public string Aciklama { get; set; }
        [Report(Caption = "Tutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Tutar { get; set; }
    }

    public class eCColDetailReport
    {
        public eCColHeader FisBaslik { get; set; }
        public List<eCColDetailLines> Hareketler { get; set; }
    }

    public class eCColSummaryLines
    {
        [Report(Caption = "Kod", FixedStyle = FixedStyle.Left)]
        public string CariKodu { get; set; }
        [Report(Caption = "Ünvan", Width = 200)]
        public string CariUnvan { get; set; }
        [Report(Caption = "Nakit", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Nakit { get; set; }
        [Report(Caption = "Çek", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Cek { get; set; }
        [Report(Caption = "Senet", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Senet { get; set; }
        [Report(Caption = "Kredi Kartı", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double KrediKarti { get; set; }
        /// <summary>
        /// Toplam carries its own Sum summary like the four payment-kind columns. Nothing here
        /// computes it from them, so it holds whatever value the report data supplies.
        /// </summary>
        [Report(Caption = "Toplam", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Toplam { get; set; }
    }

    public class eCColSummaryReport
    {
        public eCColHeader FisBaslik { get; set; }
        public List<eCColSummaryLines> Hareketler { get; set; }
    }

    /// <summary>
    /// Header shared by the detail and summary reports; it holds only the start and end dates of
    /// the reported range.
    /// </summary>
    public class eCColHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
    }
}
