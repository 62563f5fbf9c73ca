/*
 * Shapes a stock balance report as one header with a stock code and name, plus a list of lines
 * that each give a stock code, a name and a double Bakiye.
 */
using System.Collections.Generic;

namespace SoldaVel.EntityMain.Report.Stock.Balance
{
    public class eStockBalanceHeader
    {
        public string StokKodu { get; set; }
        public string StokCinsi { get; set; }
    }

    public class eStockBalanceLines
    {
        public string StokKodu { get; set;}
        public string StokCinsi { get; set;}
        public double Bakiye { get; set;}
    }

    public class eStockBalanceReport
    {
        public eStockBalanceHeader FisBaslik { get; set; }
        public List<eStockBalanceLines> Hareketler { get; set; }
    }


}
