/*
 * Holds a trade type number, a name and CHA_TYPE, which start at 0 or "". NAME has no null guard,
 * so assigning null makes it read null.
 */
namespace SoldaVel.EntityMain.Common.TradeType
{
    public class eTradeType
    {
        private int _NO;
        public int NO
        {
            get { return _NO; }
            set { _NO = value; }
        }
        private string _NAME;
        public string NAME
        {
            get { return _NAME; }
            set { _NAME = value; }
        }
        private int _CHA_TYPE;
        public int CHA_TYPE
        {
            get { return _CHA_TYPE; }
            set { _CHA_TYPE = value; }
        }

        public eTradeType()
        {
            this.NO = 0;
            this.NAME = "";
            this.CHA_TYPE = 0;
        }
    }
}
