/*
 * Holds a customer code and an item code, both starting empty. The getters have no guard, so a
 * null assignment reads back as null. No other state or logic is present.
 */
namespace SoldaVel.EntityMain.SalesCondition
{
    public class eSalesConditionSP
    {
        private string _CUSTOMER_CODE;
        private string _ITEM_CODE;
        public eSalesConditionSP()
        {
            CUSTOMER_CODE = "";
            ITEM_CODE = "";
        }
        
        public string CUSTOMER_CODE
        {
            get
            {
                return _CUSTOMER_CODE;
            }
            set
            {
                _CUSTOMER_CODE = value;
            }
        }
        
        public string ITEM_CODE
        {
            get
            {
                return _ITEM_CODE;
            }
            set
            {
                _ITEM_CODE = value;
            }
        }
    }

}
