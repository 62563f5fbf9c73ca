/*
 * Pairs a salesman code with a definition text. Both getters return "" when the field is null, so
 * reads never yield null.
 */
namespace SoldaVel.EntityMain.User
{
    public class eSalesman
    {
        public eSalesman()
        {
            CODE = "";
            DEFINITION_ = "";
        }

        private string _CODE;
        public string CODE
        {
            get { return (_CODE == null ? "" : _CODE); }
            set { _CODE = value; }
        }

        private string _DEFINITION_;
        public string DEFINITION_
        {
            get { return (_DEFINITION_ == null ? "" : _DEFINITION_); }
            set { _DEFINITION_ = value; }
        }
    }
}
