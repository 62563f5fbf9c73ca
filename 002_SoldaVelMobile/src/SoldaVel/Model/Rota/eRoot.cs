/*
 * Maps one route entry to a SQLite table row: a company ID, an order number, a date kept as a
 * string, user and customer code/name pairs, and a completion flag. The constructor sets every
 * field to 0, "" or false, so no string property of a new instance is null.
 */
using SQLite;

namespace SoldaVel.Mobile.Model.Rota
{
    public class eRoot
    {
        private int _ID;
        private int _CompanyID;
        private int _OrderNumber;
        private string _RootDate;
        private string _UserCode;
        private string _UserName;
        private string _CustomerCode;
        private string _CustomerName;
        private bool _isCompleted;

        public eRoot()
        {
            ID = 0;
            CompanyID = 0;
            OrderNumber = 0;
            RootDate = "";
            UserCode = "";
            UserName = "";
            CustomerCode = "";
            CustomerName = "";
            isCompleted = false;
        }

        /// <summary>
        /// With AutoIncrement, SQLite assigns a new row's ID on insert instead of taking the 0 set
        /// in the constructor.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get => _ID; set => _ID = value; }
        public int CompanyID { get => _CompanyID; set => _CompanyID = value; }
        public int OrderNumber { get => _OrderNumber; set => _OrderNumber = value; }
        public string RootDate { get => _RootDate; set => _RootDate = value; }
        public string UserCode { get => _UserCode; set => _UserCode = value; }
        public string UserName { get => _UserName; set => _UserName = value; }
        public string CustomerCode { get => _CustomerCode; set => _CustomerCode = value; }
        public string CustomerName { get => _CustomerName; set => _CustomerName = value; }
        public bool isCompleted { get => _isCompleted; set => _isCompleted = value; }
    }
}
