/*
 * Holds a responsibility center's code and name plus a price list number, which defaults to 0. The
 * string getters have no null guard.
 */
namespace SoldaVel.EntityMain.Common.ResponsibilityCenter
{
    public class eResponsibilityCenter
    {
        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private int _PriceListNo;
        public int PriceListNo
        {
            get { return _PriceListNo; }
            set { _PriceListNo = value; }
        }
        public eResponsibilityCenter()
        {
            this.Code = "";
            this.Name = "";
            this.PriceListNo = 0;
        }

    }
}
