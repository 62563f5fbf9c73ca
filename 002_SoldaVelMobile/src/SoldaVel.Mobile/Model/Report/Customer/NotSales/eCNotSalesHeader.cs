/*
 * Carries two DateTime values and two strings for a report header, with no defaults or validation.
 */
using System;

namespace SoldaVel.Mobile.Model.Report.Customer.NotSales
{
    public class eCNotSalesHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
        public string CariKodu { get; set; }
        public string CariUnvan { get; set; }
    }
}
