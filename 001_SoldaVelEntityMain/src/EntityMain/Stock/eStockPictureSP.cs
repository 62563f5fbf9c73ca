/*
 * Holds stock and group codes, a company reference, a start and end row number, a PICTURESOURCE
 * number and a DEVICE_ID string. The constructor starts the strings empty, Company null and every
 * number at 0. No getter guards against null, and nothing here checks that START_ROWNUMBER is not
 * greater than END_ROWNUMBER.
 */
using SoldaVel.EntityMain.Common.Company;

namespace SoldaVel.EntityMain.Stock
{
    public class eStockPictureSP
    {
        private string _STOCKCODE;
        private string _MAINGROUPCODE;
        private string _SUBGROUPCODE;
        /// <summary>
        /// Two independent ints. With their defaults the range is 0 to 0, and no code here widens
        /// or validates it.
        /// </summary>
        private int _START_ROWNUMBER;
        private int _END_ROWNUMBER;
        private int _PICTURESOURCE;
        /// <summary>
        /// A free string starting empty. The setter stores null as given.
        /// </summary>
        private string _DEVICE_ID;
        public eStockPictureSP()
        {
            STOCKCODE = "";
            MAINGROUPCODE = "";
            SUBGROUPCODE = "";
            // Company is an auto-property with its own hidden backing field. It starts null, so
            // readers must check it before dereferencing.
            Company = null;
            END_ROWNUMBER = 0;
            PICTURESOURCE = 0;
            START_ROWNUMBER = 0;
            DEVICE_ID = "";
        }
        
        public string STOCKCODE
        {
            get
            {
                return _STOCKCODE;
            }
            set
            {
                _STOCKCODE = value;
            }
        }
        
        public string MAINGROUPCODE
        {
            get
            {
                return _MAINGROUPCODE;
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
                return _SUBGROUPCODE;
            }
            set
            {
                _SUBGROUPCODE = value;
            }
        }
        
        public eCompanyInfo Company { get; set; }
        
        public int START_ROWNUMBER
        {
            get
            {
                return _START_ROWNUMBER;
            }
            set
            {
                _START_ROWNUMBER = value;
            }
        }
        
        public int END_ROWNUMBER
        {
            get
            {
                return _END_ROWNUMBER;
            }
            set
            {
                _END_ROWNUMBER = value;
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
        
        public string DEVICE_ID
        {
            get
            {
                return _DEVICE_ID;
            }
            set
            {
                _DEVICE_ID = value;
            }
        }
    }
}
