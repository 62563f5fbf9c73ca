/*
 * Login and connection settings for a user. They hold the credentials, a local address and three
 * WAN addresses each paired with a printer address, the address currently in use, and the selected
 * and previous company database with its number. The constructor leaves every string empty and
 * every number at 0, except UsageType, which is 2, and isRemember, which is true. This type has no
 * SQLite attributes, so no primary key is declared for it.
 */
namespace SoldaVel.Mobile.Model.LocalDB
{
    public class LoginSettings
    {
        public LoginSettings()
        {
            // Each line sets two unrelated properties; the pairs are grouped for layout only.
            ActiveAdress = "";                 Code = "";
            FontSize = "";                     UsageType = 2;
            isRemember = true;                 LocalAdress = "";
            PrinterLocalAdress = "";           Name = "";
            Surname = "";                      UserPassword = "";
            Wan1Adress = "";                   PrinterWan1Adress = "";
            Wan2Adress = "";                   PrinterWan2Adress = "";
            Wan3Adress = "";                   PrinterWan3Adress = "";
            SysDatabase = "";                  CompanyDatabase = "";
            CompanyNumber = 0;                   CompanyID = 0;
            PreviousCompanyDatabase = "";       PreviousCompanyNumber = 0;
            DorlariaVersion = 0;
        }
        public string Code { get; set; }
        public string UserPassword { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string LocalAdress { get; set; }
        public string PrinterLocalAdress { get; set; }
        public string Wan1Adress { get; set; }
        public string PrinterWan1Adress { get; set; }
        public string Wan2Adress { get; set; }
        public string PrinterWan2Adress { get; set; }
        public string Wan3Adress { get; set; }
        public string PrinterWan3Adress { get; set; }
        /// <summary>
        /// Starts empty, so no server address is selected until one of the configured addresses is
        /// copied in.
        /// </summary>
        public string ActiveAdress { get; set; }
        public bool isRemember { get; set; }
        public int UsageType { get; set; }
        public string FontSize { get; set; }
        public string SysDatabase { get; set; }
        public string CompanyDatabase { get; set; }
        public int CompanyNumber { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// Together with PreviousCompanyNumber, this keeps the earlier company selection apart from
        /// CompanyDatabase and CompanyNumber.
        /// </summary>
        public string PreviousCompanyDatabase { get; set; }
        public int PreviousCompanyNumber { get; set; }
        public int DorlariaVersion { get; set; }
    }
}
