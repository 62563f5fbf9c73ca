/*
 * Plain data holders for bank card records. eBankCard carries a code, a name, a numeric and a
 * textual currency, and a double balance. eBankCardSP pairs an eCompanyInfo with a card code.
 * Neither class has logic beyond property storage, and the string getters turn a stored null into
 * an empty string, so readers never see null.
 */
namespace SoldaVel.EntityMain.Bank.BankCard
{
    public class eBankCard
    {

        private string _CODE;
        public string CODE
        {
            // Null guard: after CODE = null, reading CODE gives "" while the backing field itself
            // stays null; NAME and CURRENCYCODE follow the same rule.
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
        private string _CURRENCYCODE;
        public string CURRENCYCODE
        {
            get { return _CURRENCYCODE != null ? _CURRENCYCODE : ""; }
            set { _CURRENCYCODE = value; }
        }
        private double _BALANCE;
        public double BALANCE
        {
            get { return _BALANCE; }
            set { _BALANCE = value; }
        }

        public eBankCard()
        {
            this.CODE = "";
            this.NAME = "";
            this.CURRENCY = 0;
            this.CURRENCYCODE = "";
            this.BALANCE = 0;
        }

    }

    public class eBankCardSP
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

        public eBankCardSP()
        {
            // Company has no null guard and starts null, so callers must assign it before reading
            // any of its members.
            this.Company = null;
            this.CODE = "";
        }

    }
}
