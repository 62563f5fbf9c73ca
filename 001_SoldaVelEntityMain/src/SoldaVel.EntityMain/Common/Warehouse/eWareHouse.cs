/*
 * Identifies a warehouse by firm number, branch number and NR, with a name. The constructor sets
 * the backing fields through the properties declared below it, and only NAME guards against null,
 * returning "" in its place.
 */
namespace SoldaVel.EntityMain.Common.Warehouse
{
    public class eWareHouse
    {

        private int _FIRMNR;
        private int _BRANCHNUMBER;
        private int _NR;
        private string _NAME;


        public eWareHouse()
        {
            this.FIRMNR = 0;
            this.NR = 0;
            this.NAME = "";
            this.BRANCHNUMBER = 0;
        }

        public int FIRMNR
        {
            get { return _FIRMNR; }
            set { _FIRMNR = value; }
        }
        public int BRANCHNUMBER
        {
            get { return _BRANCHNUMBER; }
            set { _BRANCHNUMBER = value; }
        }
        public int NR
        {
            get { return _NR; }
            set { _NR = value; }
        }
        public string NAME
        {
            get { return _NAME != null ? _NAME : ""; }
            set { _NAME = value; }
        }
    }
}
