/*
 * Carries one warehouse row of stock balance for a stock code: the warehouse number and name, the
 * balance, and the amounts reserved for sales and for purchases. eStockCard holds a list of these
 * in WarehouseBalance, with as many entries as the caller adds.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockBalance
    {
        public eStockBalance()
        {
            STOCKCODE = "";
            WAREHOUESE_NR = 0;
            // BALANCE and the two reserved amounts are stored independently, and no available
            // figure is derived from them in this class.
            BALANCE = 0;
            SALESRESERVED = 0;
            PURCHASERESERVED = 0;
            WAREHOUSE_NAME = "";
        }

        private string _STOCKCODE;
        public string STOCKCODE
        {
            get { return _STOCKCODE; }
            set { _STOCKCODE = value; }
        }

        private int _WAREHOUESE_NR;
        public int WAREHOUESE_NR
        {
            get { return _WAREHOUESE_NR; }
            set { _WAREHOUESE_NR = value; }
        }

        private double _BALANCE;
        public double BALANCE
        {
            get { return _BALANCE; }
            set { _BALANCE = value; }
        }

        private double _SALESRESERVED;
        public double SALESRESERVED
        {
            get { return _SALESRESERVED; }
            set { _SALESRESERVED = value; }
        }

        private double _PURCHASERESERVED;
        public double PURCHASERESERVED
        {
            get { return _PURCHASERESERVED; }
            set { _PURCHASERESERVED = value; }
        }

        private string _WAREHOUSE_NAME;
        public string WAREHOUSE_NAME
        {
            get { return _WAREHOUSE_NAME; }
            set { _WAREHOUSE_NAME = value; }
        }

    }
}
