/*
 * Model of the customers-without-sales report. Each line gives a customer's code, name, last sale
 * date and balance, with Bakiye marked for a Sum total, and eCNotSalesReport pairs these lines
 * with an eCNotSalesHeader.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.NotSales
{
    public class eCNotSalesLines
    {
        [Report(Caption = "Kod", FixedStyle = FixedStyle.Left)]
        public string CariKodu { get; set; }
        [Report(Caption = "Ünvan", Width = 250)]
        public string CariUnvan { get; set; }
        [Report(Caption = "Son Satış", DisplayFormat = "dd-MM-yyyy")]
        public DateTime SonIslemTarihi { get; set; }
        [Report(Caption = "Bakiye", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double Bakiye { get; set; }
    }

    public class eCNotSalesReport
    {
        public eCNotSalesHeader FisBaslik { get; set; }
        public List<eCNotSalesLines> Hareketler { get; set; }
    }
}
