/*
 * Carries a record number, an integer status and a reject code for one order. RECNO is kept as a
 * string, and both string getters return "" in place of null.
 */
namespace SoldaVel.EntityMain.Common.Order
{
    public class eOrderConfirmOrClose
    {
        private string _RECNO;
        public string RECNO
        {
            get { return _RECNO != null ? _RECNO : ""; }
            set { _RECNO = value; }
        }
        private int _STATUS;
        public int STATUS
        {
            get { return _STATUS; }
            set { _STATUS = value; }
        }
        private string _REJECTCODE;
        public string REJECTCODE
        {
            get { return _REJECTCODE != null ? _REJECTCODE : ""; }
            set { _REJECTCODE = value; }
        }

        public eOrderConfirmOrClose()
        {
            this.RECNO = "";
            this.STATUS = 0;
            this.REJECTCODE = "";
        }
    }
}
