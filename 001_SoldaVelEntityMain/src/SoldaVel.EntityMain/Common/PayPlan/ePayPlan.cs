/*
 * Holds a payment plan's number, code and definition. The string getters return "" for null, so a
 * plan with only PAYMENTNO set still yields empty, non-null text.
 */
namespace SoldaVel.EntityMain.Common.PayPlan
{
    public class ePayPlan
    {
        private int _PAYMENTNO;
        public int PAYMENTNO
        {
            get { return _PAYMENTNO; }
            set { _PAYMENTNO = value; }
        }
        private string _CODE;
        public string CODE
        {
            get { return _CODE != null ? _CODE : ""; }
            set { _CODE = value; }
        }
        private string _DEFINITION_;
        public string DEFINITION_
        {
            get { return _DEFINITION_ != null ? _DEFINITION_ : ""; }
            set { _DEFINITION_ = value; }
        }

        public ePayPlan()
        {
            this.PAYMENTNO = 0;
            this.CODE = "";
            this.DEFINITION_ = "";
        }

    }
}
