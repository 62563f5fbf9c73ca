/*
 * Header holding two DateTime values, BaslangicTarihi and BitisTarihi, with no checks.
 */
using System;

namespace SoldaVel.Mobile.Model.Report.Customer.TopStock
{
    public class eCTopStockHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
    }
}
