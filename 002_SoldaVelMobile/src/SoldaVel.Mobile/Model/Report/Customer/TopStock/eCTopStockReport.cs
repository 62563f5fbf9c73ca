/*
 * Pairs a header with its row list; both start null until a caller assigns them.
 */
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Customer.TopStock
{
    public class eCTopStockReport
    {
        public eCTopStockHeader FisBaslik { get; set; }
        public List<eCTopStockLines> Hareketler { get; set; }
    }
}
