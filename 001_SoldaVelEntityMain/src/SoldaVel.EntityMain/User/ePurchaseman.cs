/*
 * Code-and-definition pair. Both getters turn a stored null into an empty string, so readers never
 * receive null from either property.
 */
namespace SoldaVel.EntityMain.User
{
    public class ePurchaseman
    {
        private string _CODE;
        private string _DEFINITION_;

        public ePurchaseman()
        {
            CODE = "";
            DEFINITION_ = "";
        }

        public string CODE
        {
            get { if (_CODE != null) { return _CODE; } else { return ""; } }
            set { _CODE = value; }
        }

        public string DEFINITION_
        {
            get { if (_DEFINITION_ != null) { return _DEFINITION_; } else { return ""; } }
            set { _DEFINITION_ = value; }
        }
    }
}
