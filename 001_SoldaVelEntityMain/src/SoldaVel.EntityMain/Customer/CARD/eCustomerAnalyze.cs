/*
 * Holds one record of an int TYPE_, two strings and a double TOTAL. Each starts at 0 or empty and
 * is stored without checks.
 */
namespace SoldaVel.EntityMain.Customer.CARD
{
    public class eCustomerAnalyze
    {
        private int _TYPE_;
        private string _EXPLANATION;
        private string _OWNER_;
        private double _TOTAL;

        public eCustomerAnalyze()
        {
            _TYPE_ = 0;
            _EXPLANATION = "";
            _OWNER_ = "";
            _TOTAL = 0;
        }
        public int TYPE_
        {
            get { return _TYPE_; }
            set { _TYPE_ = (int)value; }
        }
        public string EXPLANATION
        {
            get { return _EXPLANATION; }
            set { _EXPLANATION = value; }
        }

        public string OWNER_
        {
            get { return _OWNER_; }
            set { _OWNER_ = (string)value; }
        }
        /// <summary>
        /// TOTAL is a stored value only, and nothing in this class adds anything into it.
        /// </summary>
        public double TOTAL
        {
            get { return _TOTAL; }
            set { _TOTAL = (double)value; }
        }


    }
}
