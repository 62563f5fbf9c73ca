/*
 * Groups a server, login details, database names, a service address, a DorlariaVersion and a
 * device-registration flag. No constructor runs, so the strings start null, the int starts at 0
 * and the flag starts false.
 */
namespace SoldaVel.EntityMain.Common.Database
{
    public class eDatabase
    {
        public string Server { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string MasterDatabase { get; set; }

        public string CompanyDatabase { get; set; }

        public string SoldaVelDatabase { get; set; }

        public string WebServiceAddress { get; set; }

        public int DorlariaVersion { get; set; }

        public bool ApprovedDeviceRegister { get; set; }
    }
}
