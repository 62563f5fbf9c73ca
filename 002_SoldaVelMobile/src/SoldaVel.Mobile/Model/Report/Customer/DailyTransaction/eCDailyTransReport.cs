/*
 * Model of the customer daily-transaction report: a header with start and end dates, and lines
 * that carry date, customer, fiche type, document series and number, description, and separate
 * debit (Borc) and credit (Alacak) amounts. Both amount columns use a two-decimal format and are
 * marked for a Sum total.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.DailyTransaction
{
    public class eCDailyTransHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
    }

    public class eCDailyTransLines
    {
        [Report(Caption = "Tarih", DisplayFormat = "dd-MM-yyyy", FixedStyle = FixedStyle.Left)]
        public DateTime Tarih { get; set; }
        [Report(Caption = "Kod")]
        public string CariKodu { get; set; }
        [Report(Caption = "Ünvan", Width = 200)]
        public string CariUnvan { get; set; }
        /// <summary>
        /// IsVisible = false keeps IslemTipi in each row's data while giving it no visible column.
        /// </summary>
        [Report(IsVisible = false)]
        public string IslemTipi { get; set; }
        [Report(Caption = "Fiş Tipi", Width = 140)]
        public string FisTipi { get; set; }
        [Report(Caption = "Seri")]
        public string EvrakSeri { get; set; }
        [Report(Caption = "Evrak No")]
        public string EvrakNo { get; set; }
        [Report(Caption = "Açıklama", Width = 160)]
        public string Aciklama { get; set; }
        [Report(Caption = "Borç", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Borc { get; set; }
        [Report(Caption = "Alacak", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Alacak { get; set; }
    }

    public class eCDailyTransReport
    {
        public eCDailyTransHeader FisBaslik { get; set; }
        public List<eCDailyTransLines> Hareketler { get; set; }
    }
}
