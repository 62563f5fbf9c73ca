/*
 * Plain data holders for cash card records. eCashCard has the same fields as a bank card plus a
 * second balance, CURRENCYBALANCE, and an integer TYPE_. eCashCardSP carries a company, a code and
 * a type. String getters map a stored null to an empty string, and numeric fields start at zero.
 */
using SoldaVel.EntityMain.Common.TradeType;

namespace SoldaVel.EntityMain.Cash.CashCard
{
    public class eCashCard
    {

        private string _CODE;
        public string CODE
        {
            get { return _CODE != null ? _CODE : ""; }
            set { _CODE = value; }
        }
        private string _NAME;
        public string NAME
        {
            get { return _NAME != null ? _NAME : ""; }
            set { _NAME = value; }
        }
        private int _CURRENCY;
        public int CURRENCY
        {
            get { return _CURRENCY; }
            set { _CURRENCY = value; }
        }
        /// <summary>
        /// BALANCE and CURRENCYBALANCE are independent doubles; nothing here keeps them consistent
        /// or converts one into the other.
        /// </summary>
        private double _BALANCE;
        public double BALANCE
        {
            get { return _BALANCE; }
            set { _BALANCE = value; }
        }
        private double _CURRENCYBALANCE;
        public double CURRENCYBALANCE
        {
            get { return _CURRENCYBALANCE; }
            set { _CURRENCYBALANCE = value; }
        }
        private string _CURRENCYCODE;
        public string CURRENCYCODE
        {
            get { return _CURRENCYCODE != null ? _CURRENCYCODE : ""; }
            set { _CURRENCYCODE = value; }
        }
        private int _TYPE_;
        public int TYPE_
        {
            get { return _TYPE_; }
            set { _TYPE_ = value; }
        }

        public eCashCard()
        {
            this.CODE = "";
            this.NAME = "";
            this.CURRENCY = 0;
            this.BALANCE = 0;
            this.CURRENCYBALANCE = 0;
            this.CURRENCYCODE = "";
            this.TYPE_ = 0;
        }
    }

    public class eCashCardSP
    {
        private Common.Company.eCompanyInfo _Company;
        public Common.Company.eCompanyInfo Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        private string _CODE;
        public string CODE
        {
            get { return _CODE != null ? _CODE : ""; }
            set { _CODE = value; }
        }



        /// <summary>
        /// Company is not assigned here, so it keeps the reference-type default of null until a
        /// caller sets it. TYPE_ is declared below the constructor, which C# permits.
        /// </summary>
        public eCashCardSP()
        {
            this.CODE = "";
            this.TYPE_ = 0;
        }

        private int _TYPE_;

        public int TYPE_
        {
            get { return _TYPE_; }
            set { _TYPE_ = value; }
        }
    }
}
