/*
 * Stores the settings for numbering a document: a module name, a prefix, an order number and a
 * length. Nothing here builds a number from them or checks them against each other, so an OrderNr
 * wider than Length, for example, is accepted.
 */
namespace SoldaVel.EntityMain.Common.DocumentNumber
{
    public class eDocumentNumber
    {
        private string _ModuleName;
        public string ModuleName
        {
            get { return _ModuleName; }
            set { _ModuleName = value; }
        }

        private string _Prefix;
        public string Prefix
        {
            get { return _Prefix; }
            set { _Prefix = value; }
        }

        private int _OrderNr;
        public int OrderNr
        {
            get { return _OrderNr; }
            set { _OrderNr = value; }
        }

        private int _Length;
        public int Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public eDocumentNumber()
        {
            this.ModuleName = "";
            this.Prefix = "";
            this.OrderNr = 0;
            this.Length = 0;
        }
    }
}
