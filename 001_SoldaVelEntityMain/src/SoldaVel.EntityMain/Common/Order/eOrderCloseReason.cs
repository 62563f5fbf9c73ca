/*
 * Same shape as the offer close reason: a code and a name whose getters turn a stored null into an
 * empty string.
 */
namespace SoldaVel.EntityMain.Common.Order
{
    public class eOrderCloseReason
    {
        private string _Code;

        public string Code
        {
            get { return _Code != null ? _Code : ""; }
            set { _Code = value; }
        }
        private string _Name;

        public string Name
        {
            get { return _Name != null ? _Name : ""; }
            set { _Name = value; }
        }
        public eOrderCloseReason()
        {
            this.Code = "";
            this.Name = "";
        }
    }
}
