/*
 * Holds one system user row: a numeric ID, the active company number and name, code, password,
 * name, surname, mobile phone, email, active and mobile flags, and DorlariaUserNo. The getters
 * return fields as stored with no null mapping, so a string set to null reads back as null. eUser
 * creates one of these for its SysUser.
 */
namespace SoldaVel.EntityMain.User
{
    public class eSysUsers
    {
        public eSysUsers()
        {
            ID = 0;
            // ActiveCompany starts at -1 rather than 0, so a new object can be told apart from one
            // assigned company 0.
            ActiveCompany = -1;
            CompanyName = "";
            Code = "";
            UserPassword = "";
            Name = "";
            Surname = "";
            Mobile_Phone = "";
            Email = "";
            // Both flags start false, so a new user object counts as neither active nor mobile
            // until a caller sets them.
            isActive = false;
            isMobileUser = false;
            // DorlariaUserNo starts at 1, not 0.
            DorlariaUserNo = 1;
        }

        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private int _ActiveCompany;
        public int ActiveCompany
        {
            get { return _ActiveCompany; }
            set { _ActiveCompany = value; }
        }

        private string _CompanyName;
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        private string _UserPassword;
        public string UserPassword
        {
            get { return _UserPassword; }
            set { _UserPassword = value; }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Surname;
        public string Surname
        {
            get { return _Surname; }
            set { _Surname = value; }
        }

        private string _Mobile_Phone;
        public string Mobile_Phone
        {
            get { return _Mobile_Phone; }
            set { _Mobile_Phone = value; }
        }

        private string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }


        private bool _isActive;
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        private bool _isMobileUser;
        public bool isMobileUser
        {
            get { return _isMobileUser; }
            set { _isMobileUser = value; }
        }
        
        private int _DorlariaUserNo;
        public int DorlariaUserNo
        {
            get { return _DorlariaUserNo; }
            set { _DorlariaUserNo = value; }
        }
    }
}
