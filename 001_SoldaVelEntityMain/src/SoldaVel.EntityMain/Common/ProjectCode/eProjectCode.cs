/*
 * Code and name pair whose getters return stored values unchanged, so a caller who assigns null
 * later reads null.
 */
namespace SoldaVel.EntityMain.Common.ProjectCode
{
    public class eProjectCode
    {
        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public eProjectCode()
        {
            this.Code = "";
            this.Name = "";
        }
    }
}
