/*
 * Customer cheque and bond report model: a header naming the customer and one row per item with
 * due date, portfolio and serial numbers, kind, customer, debtor, status and amount. Attributes on
 * the row properties set the grid caption, width, format, pinning and totals.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.CheckBond
{
    public class eCCheckBondHeader
    {
        public string CariKodu { get; set; }
        public string CariUnvan { get; set; }
    }

    public class eCCheckBondLines
    {
        /// <summary>
        /// The due date shows as dd-MM-yyyy, not the dd.MM.yyyy screen format in sData, and its
        /// column is pinned left.
        /// </summary>
        [Report(Caption = "Vade", DisplayFormat = "dd-MM-yyyy", FixedStyle = FixedStyle.Left)]
        public DateTime VadeTarihi { get; set; }
        [Report(Caption = "Portföy No")]
        public string PortfoyNo { get; set; }
        [Report(Caption = "Tür")]
        public string Tur { get; set; }
        [Report(Caption = "Kod")]
        public string CariKodu { get; set; }
        [Report(Caption = "Ünvan", Width = 200)]
        public string CariUnvan { get; set; }
        [Report(Caption = "Seri No")]
        public string SeriNo { get; set; }
        [Report(Caption = "Borçlu", Width = 160)]
        public string Borclu { get; set; }
        [Report(Caption = "Durum", Width = 140)]
        public string Durum { get; set; }
        /// <summary>
        /// Only Tutar carries a total; it sums the amounts of all listed rows, shown with two
        /// decimals.
        /// </summary>
        [Report(Caption = "Tutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Tutar { get; set; }
    }

    public class eCCheckBondReport
    {
        public eCCheckBondHeader FisBaslik { get; set; }
        public List<eCCheckBondLines> Hareketler { get; set; }
    }
}
