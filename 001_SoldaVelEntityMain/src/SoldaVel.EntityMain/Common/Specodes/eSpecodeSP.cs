/*
 * Pairs an eCompanyInfo with a special code and a code type. The constructor leaves Company null
 * and does not set SpecodeType, which therefore stays at the int default of 0.
 */
using SoldaVel.EntityMain.Common.Company;

namespace SoldaVel.EntityMain.Common.Specodes
{
    public class eSpecodeSP
    {

        private eCompanyInfo _Company;
        public eCompanyInfo Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        private string _Specode;
        public string Specode
        {
            get { return _Specode; }
            set { _Specode = value; }
        }
        private int _SpecodeType;
        public int SpecodeType
        {
            get { return _SpecodeType; }
            set { _SpecodeType = value; }
        }

        public eSpecodeSP()
        {
            this.Company = null;
            this.Specode = "";
        }
    }
}
