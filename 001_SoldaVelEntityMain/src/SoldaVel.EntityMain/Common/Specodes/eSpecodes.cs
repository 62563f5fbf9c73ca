/*
 * Holds one special code entry: a numeric code type, the code text and its definition. SPECODE and
 * DEFINITION_ read as "" when null was assigned.
 */
namespace SoldaVel.EntityMain.Common.Specodes
{
    public class eSpecodes
    {
        private int _CODETYPE;
        public int CODETYPE
        {
            get { return _CODETYPE; }
            set { _CODETYPE = value; }
        }
        private string _SPECODE;
        public string SPECODE
        {
            get { return _SPECODE != null ? _SPECODE : ""; }
            set { _SPECODE = value; }
        }
        private string _DEFINITION_;
        public string DEFINITION_
        {
            get { return _DEFINITION_ != null ? _DEFINITION_ : ""; }
            set { _DEFINITION_ = value; }
        }

        public eSpecodes()
        {
            CODETYPE = 0;
            SPECODE = "";
            DEFINITION_ = "";
        }

    }
}
