/*
 * Shapes a per-warehouse stock balance report: one header with DepoKod and DepoAd, then a list of
 * lines that each hold a stock code, a name and a double Bakiye. No defaults are set.
 */
using System.Collections.Generic;

namespace SoldaVel.EntityMain.Report.Stock.WareHouseBalance
{
    public class eStockWarehouseBalanceHeader
    {
        public string DepoKod { get; set; }
        public string DepoAd { get; set; }
    }

    public class eStockWarehouseBalanceLines
    {
        public string StokKodu { get; set; }
        public string StokCinsi { get; set; }
        public double Bakiye { get; set; }
    }

    public class eStockWarehouseBalanceReport
    {
        public eStockWarehouseBalanceHeader FisBaslik { get; set; }
        public List<eStockWarehouseBalanceLines> Hareketler { get; set; }
    }
}
