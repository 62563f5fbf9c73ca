/*
 * Holds one picture entry: an ID and a STOCKREF kept as strings, the picture content as a string,
 * an order number, stock and group codes and names, and a PICTURESOURCE number. The constructor
 * starts every string empty, ORDERNR at 0 and PICTURESOURCE at 1. Five text getters return "" for
 * a null field without changing it. ID and STOCKREF return whatever was stored.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockPicture
    {
        private string _ID;
        private string _STOCKREF;
        /// <summary>
        /// Kept as a string, not bytes. This type does no encoding, decoding or size check on the
        /// content.
        /// </summary>
        private string _PICTURE;
        /// <summary>
        /// Plain int starting at 0. No uniqueness or ordering between entries is enforced here.
        /// </summary>
        private int _ORDERNR;
        private string _STOCKCODE;
        private string _STOCKNAME;
        private string _MAINGROUPCODE;
        private string _SUBGROUPCODE;
        private int _PICTURESOURCE;

        public eStockPicture()
        {
            ID = "";
            STOCKREF = "";
            PICTURE = "";
            ORDERNR = 0;
            STOCKCODE = "";
            STOCKNAME = "";
            MAINGROUPCODE = "";
            SUBGROUPCODE = "";
            // PICTURESOURCE defaults to 1 here, while the field of the same name on
            // eStockPictureSP defaults to 0, so the two types do not share a default.
            PICTURESOURCE = 1;
        }
        
        /// <summary>
        /// ID is a string with no null guard, so it can read back as null. Comparing IDs is string
        /// comparison, not numeric: in ordinal order "10" sorts before "9".
        /// </summary>
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        
        public string STOCKREF
        {
            get
            {
                return _STOCKREF;
            }
            set
            {
                _STOCKREF = value;
            }
        }
        
        public string PICTURE
        {
            get
            {
                if (_PICTURE != null)
                {
                    return _PICTURE;
                }
                return "";
            }
            set
            {
                _PICTURE = value;
            }
        }
        
        public int ORDERNR
        {
            get
            {
                return _ORDERNR;
            }
            set
            {
                _ORDERNR = value;
            }
        }
        
        public string STOCKCODE
        {
            get
            {
                if (_STOCKCODE != null)
                {
                    return _STOCKCODE;
                }
                return "";
            }
            set
            {
                _STOCKCODE = value;
            }
        }
        
        public string STOCKNAME
        {
            get
            {
                if (_STOCKNAME != null)
                {
                    return _STOCKNAME;
                }
                return "";
            }
            set
            {
                _STOCKNAME = value;
            }
        }
        
        public string MAINGROUPCODE
        {
            get
            {
                if (_MAINGROUPCODE != null)
                {
                    return _MAINGROUPCODE;
                }
                return "";
            }
            set
            {
                _MAINGROUPCODE = value;
            }
        }
        
        public string SUBGROUPCODE
        {
            get
            {
                if (_SUBGROUPCODE != null)
                {
                    return _SUBGROUPCODE;
                }
                return "";
            }
            set
            {
                _SUBGROUPCODE = value;
            }
        }
        
        public int PICTURESOURCE
        {
            get
            {
                return _PICTURESOURCE;
            }
            set
            {
                _PICTURESOURCE = value;
            }
        }
    }
}
