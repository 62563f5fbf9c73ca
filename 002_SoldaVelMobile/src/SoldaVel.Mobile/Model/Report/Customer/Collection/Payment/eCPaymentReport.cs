/*
 * Model of the customer payment report. eCPaymentReport pairs an eCPaymentHeader, which holds a
 * single reference date, with lines giving due date, customer, document series and number, delay
 * in days and amount. Report attributes set captions and date or two-decimal formats, and Tutar is
 * the only column marked for a Sum total.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.Collection.Payment
{
    public class eCPaymentHeader
    {
        public DateTime ReferansTarihi { get; set; }
    }

    public class eCPaymentLines
    {
        [Report(Caption = "Vade", DisplayFormat = "dd-MM-yyyy", FixedStyle = FixedStyle.Left)]
        public DateTime VadeTarihi { get; set; }
        [Report(Caption = "Kod")]
        public string CariKodu { get; set; }
        [Report(Caption = "Ünvan", Width = 200)]
        public string CariUnvan { get; set; }
        [Report(Caption = "Tarih", DisplayFormat = "dd-MM-yyyy")]
        public DateTime Tarih { get; set; }
        [Report(Caption = "Seri")]
        public string EvrakSeri { get; set; }
        [Report(Caption = "Evrak No")]
        public string EvrakNo { get; set; }
        /// <summary>
        /// A whole number of days, shown with no format and no total.
        /// </summary>
        [Report(Caption = "Gecikme")]
        public int GecikmeGun { get; set; }
        [Report(Caption = "Tutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Tutar { get; set; }
    }

    public class eCPaymentReport
    {
        public eCPaymentHeader FisBaslik { get; set; }
        public List<eCPaymentLines> Hareketler { get; set; }
    }
}
