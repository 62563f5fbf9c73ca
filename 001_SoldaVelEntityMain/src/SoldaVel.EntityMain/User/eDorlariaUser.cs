/*
 * Simple number-and-name pair. The number starts at 0 and the name at an empty string, and neither
 * setter validates.
 */
namespace SoldaVel.EntityMain.User
{
    public class eDorlariaUser
    {
        private int _NR;
        private string _NAME;

        public eDorlariaUser()
        {
            NR = 0;
            NAME = "";
        }

        public int NR
        {
            get { return _NR; }
            set { _NR = value; }
        }

        public string NAME
        {
            get { return _NAME; }
            set { _NAME = value; }
        }
    }
}
