/*
 * Carries one price line for a stock item and a customer: a date, gross and net price, amount,
 * unit name, customer name and code, stock code, and a currency code and number. The class has no
 * logic. eStockCard keeps several lists of this type for different price and sales summaries, so
 * the same fields carry each of them.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eCustomerLastPrice
    {
        public eCustomerLastPrice()
        {
            // DATE_ is plain text, so no date parsing or format check happens here, and whatever
            // string the caller stores comes back unchanged.
            DATE_ = "";
            GROSS_PRICE = 0;
            NET_PRICE = 0;
            AMOUNT = 0;
            UNITNAME = "";
            CUSTOMER_NAME = "";
            CUSTOMER_CODE = "";
            STOCK_CODE = "";
            CURRENCYCODE = "";
            // CURRENCYNO starts at 0 next to an empty CURRENCYCODE. Nothing here keeps the two in
            // step, so a caller that sets one must set the other.
            CURRENCYNO = 0;
        }

        private string _DATE_;
        public string DATE_
        {
            get { return _DATE_; }
            set { _DATE_ = value; }
        }

        private double _GROSS_PRICE;
        public double GROSS_PRICE
        {
            get { return _GROSS_PRICE; }
            set { _GROSS_PRICE = value; }
        }

        private double _NET_PRICE;
        public double NET_PRICE
        {
            get { return _NET_PRICE; }
            set { _NET_PRICE = value; }
        }

        private double _AMOUNT;
        public double AMOUNT
        {
            get { return _AMOUNT; }
            set { _AMOUNT = value; }
        }

        private string _UNITNAME;
        public string UNITNAME
        {
            get { return _UNITNAME; }
            set { _UNITNAME = value; }
        }

        private string _CUSTOMER_NAME;
        public string CUSTOMER_NAME
        {
            get { return _CUSTOMER_NAME; }
            set { _CUSTOMER_NAME= value; }
        }

        private string _CUSTOMER_CODE;
        public string CUSTOMER_CODE
        {
            get { return _CUSTOMER_CODE; }
            set { _CUSTOMER_CODE = value; }
        }

        private string _STOCK_CODE;
        public string STOCK_CODE
        {
            get { return _STOCK_CODE; }
            set { _STOCK_CODE = value; }
        }

        private string _CURRENCYCODE;
        public string CURRENCYCODE
        {
            get { return _CURRENCYCODE; }
            set { _CURRENCYCODE = value; }
        }

        private int _CURRENCYNO;
        public int CURRENCYNO
        {
            get { return _CURRENCYNO; }
            set { _CURRENCYNO = value; }
        }
    }
}
