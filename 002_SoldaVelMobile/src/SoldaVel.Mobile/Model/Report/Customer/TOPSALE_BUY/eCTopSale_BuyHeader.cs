/*
 * Header holding two DateTime values, BaslangicTarihi and BitisTarihi, with no checks.
 */
using System;

namespace SoldaVel.Mobile.Model.Report.Customer.TOPSALE_BUY
{
    public class eCTopSale_BuyHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
    }
}
