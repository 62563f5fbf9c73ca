/*
 * SQLite table row for a customer card: an auto-increment integer key, string fields and three
 * currency numbers. Every string property returns empty instead of null, so readers never see
 * null, even after null is stored or loaded.
 */
using SQLite;

namespace SoldaVel.Mobile.Model.Customer
{
    public class oCustomerCardDefination
    {
        /// <summary>
        /// Sets every string to empty and every number to 0, so a new card starts blank.
        /// </summary>
        public oCustomerCardDefination()
        {
            ID = 0;
            CODE = "";
            DEFINITION_ = "";
            TAXNR = "";
            TAXOFFICE = "";
            CURRENCY1NO = 0;
            CURRENCY2NO = 0;
            CURRENCY3NO = 0;
            EMAIL = "";
            INCHARGENAME = "";
            INCHARGESURNAME = "";
        }

        private string _CODE;
        private string _DEFINITION_;
        private string _TAXNR;
        private string _TAXOFFICE;
        private string _EMAIL;
        private string _INCHARGENAME;
        private string _INCHARGESURNAME;

        /// <summary>
        /// sqlite-net attributes mark ID as the table key whose value the database generates.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        /// <summary>
        /// The null-to-empty swap happens on read only, so the backing field may still hold null
        /// after null is written.
        /// </summary>
        public string CODE { get { return _CODE == null ? "" : _CODE; } set { _CODE = value; } }
        public string DEFINITION_ { get { return _DEFINITION_ == null ? "" : _DEFINITION_; } set { _DEFINITION_ = value; } }
        public string TAXNR { get { return _TAXNR == null ? "" : _TAXNR; } set { _TAXNR = value; } }
        public string TAXOFFICE { get { return _TAXOFFICE == null ? "" : _TAXOFFICE; } set { _TAXOFFICE = value; } }
        public int CURRENCY1NO { get; set; }
        public int CURRENCY2NO { get; set; }
        public int CURRENCY3NO { get; set; }
        public string EMAIL { get { return _EMAIL == null ? "" : _EMAIL; } set { _EMAIL = value; } }
        public string INCHARGENAME { get { return _INCHARGENAME == null ? "" : _INCHARGENAME; } set { _INCHARGENAME = value; } }
        public string INCHARGESURNAME { get { return _INCHARGESURNAME == null ? "" : _INCHARGESURNAME; } set { _INCHARGESURNAME = value; } }
    }
}
