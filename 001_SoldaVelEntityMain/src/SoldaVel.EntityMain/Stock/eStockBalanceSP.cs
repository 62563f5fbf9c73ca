/*
 * Bundles a stock code and a warehouse number with two integer values for negative balance
 * control. It only holds data and does no checking itself.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockBalanceSP
    {
        public eStockBalanceSP()
        {
            StockCode = "";
            WarehouseNumber = 0;
            // Both control values start at 0. This class gives no meaning to any particular
            // number, so 0 is only the starting value.
            NegativeBalanceControlType = 0;
            NegativeBalanceControlArea=0;
        }
        
        private string _StockCode;
        public string StockCode
        {
            get { return _StockCode; }
            set { _StockCode = value; }
        }

        private int _WarehouseNumber;
        public int WarehouseNumber
        {
            get { return _WarehouseNumber; }
            set { _WarehouseNumber = value; }
        }

        private int _NegativeBalanceControlType;
        public int NegativeBalanceControlType
        {
            get { return _NegativeBalanceControlType; }
            set { _NegativeBalanceControlType = value; }
        }

        private int _NegativeBalanceControlArea;
        public int NegativeBalanceControlArea
        {
            get { return _NegativeBalanceControlArea; }
            set { _NegativeBalanceControlArea = value; }
        }
    }
}
