/*
 * Holds an int ADDRESSNO, six strings and a read-only FULLNAME derived from two of them. No value
 * is validated.
 */
namespace SoldaVel.EntityMain.Customer.CARD
{
    public class eCustomerAuthorized
    {
        private int _ADDRESSNO;
        private string _CUSTOMERCODE;
        private string _NAME;
        private string _SURNAME;
        private string _TITLE;
        private string _PHONE;
        private string _EMAIL;

        public eCustomerAuthorized()
        {
            // ADDRESSNO starts at 1, whereas eCustomerAddress starts its ADDRESSNO at 0. A new
            // entry therefore refers to address number 1 unless changed.
            _ADDRESSNO = 1;
            _CUSTOMERCODE = "";
            _NAME = "";
            _SURNAME = "";
            _TITLE = "";
            _PHONE = "";
            _EMAIL = "";
        }

        public int ADDRESSNO
        {
            get { return _ADDRESSNO; }
            set { _ADDRESSNO = (int)value; }
        }

        public string CUSTOMERCODE
        {
            get { return _CUSTOMERCODE; }
            set { _CUSTOMERCODE = value; }
        }

        public string NAME
        {
            get { return _NAME; }
            set { _NAME = value; }
        }

        public string SURNAME
        {
            get { return _SURNAME; }
            set { _SURNAME = value; }
        }

        public string TITLE
        {
            get { return _TITLE; }
            set { _TITLE = value; }
        }

        public string PHONE
        {
            get { return _PHONE; }
            set { _PHONE = value; }
        }

        public string EMAIL
        {
            get { return _EMAIL; }
            set { _EMAIL = value; }
        }

        /// <summary>
        /// Concatenates NAME, a single space and SURNAME on every read, with nothing cached. If
        /// both are empty, the result is a single space. C# concatenation treats a null part as
        /// empty, so NAME "A" with a null SURNAME gives "A ", and "A" with "B" gives "A B".
        /// </summary>
        public string FULLNAME
        {
            get { return (_NAME + " " + _SURNAME); }
        }
    }
}
