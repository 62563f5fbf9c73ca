/*
 * Carries the program name and version string, both hard-coded in the constructor. A caller may
 * overwrite either, and since the getters have no null guard, null reads back as null.
 */
namespace SoldaVel.EntityMain.Common
{
    public class eProgramInfo
    {

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _VersionNumber;
        public string VersionNumber
        {
            get { return _VersionNumber; }
            set { _VersionNumber = value; }
        }

        public eProgramInfo()
        {
            this.Name = "SoldaVel";
            this.VersionNumber = "1.0.26";
        }
    }
}
