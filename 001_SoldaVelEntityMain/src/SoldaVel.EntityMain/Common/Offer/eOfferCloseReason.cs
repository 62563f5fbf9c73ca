/*
 * Code and name pair for an offer close reason. The getters return "" whenever the stored value is
 * null, so callers can compare without null checks.
 */
namespace SoldaVel.EntityMain.Common.Offer
{
    public class eOfferCloseReason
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

        public eOfferCloseReason()
        {
            this.Code = "";
            this.Name = "";
        }
    }
}
