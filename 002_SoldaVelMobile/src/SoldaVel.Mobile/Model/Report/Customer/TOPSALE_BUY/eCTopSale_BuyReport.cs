/*
 * Pairs a header with its row list; both start null until a caller assigns them.
 */
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.TOPSALE_BUY
{
    public class eCTopSale_BuyReport
    {
        public eCTopSale_BuyHeader FisBaslik { get; set; }
        public List<eCTopSale_BuyLines> Hareketler { get; set; }
    }
}
