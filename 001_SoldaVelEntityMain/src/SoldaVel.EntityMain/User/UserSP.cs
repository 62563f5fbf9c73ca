/*
 * Holds a company, a user name, password, device code and version number, and a login-screen flag
 * in one object. The string getters return "" for a null field. Company starts null and has no
 * guard, so callers must check it before use.
 */
using SoldaVel.EntityMain.Common.Company;
namespace SoldaVel.EntityMain.User
{
    public class UserSP
    {
        public UserSP() 
        {
            Company = null;
            UserName = "";
            Password = "";
            DeviceCode = "";
            VersionNumber = "";
            // IsFromLoginScreen starts false, so only a caller that sets it marks the object as
            // coming from the login screen.
            IsFromLoginScreen = false;
        }

        private bool _isFromLoginScreen;
        public bool IsFromLoginScreen
        {
            get { return _isFromLoginScreen; }
            set { _isFromLoginScreen = value; }
        }

        private eCompanyInfo _Company;
        public eCompanyInfo Company
        {
            get { return _Company; }
            set { _Company = value; }
        }
        
        private string _UserName;
        public string UserName
        {
            get { return (_UserName==null?"":_UserName); }
            set { _UserName = value; }
        }

        private string _Password;
        public string Password
        {
            get { return (_Password == null ? "" : _Password); }
            set { _Password = value; }
        }

        private string _DeviceCode;
        public string DeviceCode
        {
            get { return (_DeviceCode == null ? "" : _DeviceCode); }
            set { _DeviceCode = value; }
        }

        private string _VersionNumber;
        public string VersionNumber
        {
            get { return (_VersionNumber == null ? "" : _VersionNumber); }
            set { _VersionNumber = value; }
        }
    }
}
