/*
 * Maps one barcode string to a stock code and an integer unit pointer, all empty or zero at
 * construction, with no lookup or validation.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockBarcode
    {
        public eStockBarcode()
        {
            BARCODE = "";
            STOCKCODE = "";
            UNITPOINTER = 0;
        }

        private string _BARCODE;
        public string BARCODE
        {
            get { return _BARCODE; }
            set { _BARCODE = value; }
        }

        private string _STOCKCODE;
        public string STOCKCODE
        {
            get { return _STOCKCODE; }
            set { _STOCKCODE = value; }
        }

        private int _UNITPOINTER;
        public int UNITPOINTER
        {
            get { return _UNITPOINTER; }
            set { _UNITPOINTER = value; }
        }
    }
}
