/*
 * Gathers the data for one user into a single object: company and user IDs, the system user row,
 * user detail, authorization and general settings, login outcome fields and an optional byte
 * array. The constructor builds fresh nested objects, so SysUser, UserDetail, AuthorizationDetail
 * and GeneralSettings start non-null and need no null check unless a caller later assigns null.
 */
namespace SoldaVel.EntityMain.User
{
    public class eUser
    {
        public eUser() 
        {
            CompanyID = 0;
            UserID = 0;
            // Building eUserDetail here also builds its branch, warehouse, company, salesman,
            // purchaseman and an empty document serial list, so constructing an eUser allocates
            // that whole tree.
            SysUser = new eSysUsers();
            UserDetail = new eUserDetail();
            AuthorizationDetail = new eAuthorization();
            GeneralSettings = new eGeneralSettings();
            // UserContent is the only member this constructor leaves null, so readers of the byte
            // array must check for null.
            UserContent = null;
            ProcessType = "";
            LoginMessage = "";
            // AllowLogin starts true, so a new object permits login unless a caller turns it off.
            AllowLogin = true;
        }

        private string _ProcessType;
        public string ProcessType
        {
            get { return _ProcessType; }
            set { _ProcessType = value; }
        }

        private string _LoginMessage;
        public string LoginMessage
        {
            get { return _LoginMessage; }
            set { _LoginMessage = value; }
        }


        private bool _AllowLogin;
        public bool AllowLogin
        {
            get { return _AllowLogin; }
            set { _AllowLogin = value; }
        }

        private byte[] _UserContent;
        public byte[] UserContent
        {
            get { return _UserContent; }
            set { _UserContent = value; }
        }

        private int _CompanyID;
        public int CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }

        private int _UserID;
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private eSysUsers _SysUser;
        public eSysUsers SysUser
        {
            get { return _SysUser; }
            set { _SysUser = value; }
        }

        private eUserDetail _UserDetail;
        public eUserDetail UserDetail
        {
            get { return _UserDetail; }
            set { _UserDetail = value; }
        }

        private eAuthorization _AuthorizationDetail;
        public eAuthorization AuthorizationDetail
        {
            get { return _AuthorizationDetail; }
            set { _AuthorizationDetail = value; }
        }


        private eGeneralSettings _GeneralSettings;
        public eGeneralSettings GeneralSettings
        {
            get { return _GeneralSettings; }
            set { _GeneralSettings = value; }
        }       
    }
}
