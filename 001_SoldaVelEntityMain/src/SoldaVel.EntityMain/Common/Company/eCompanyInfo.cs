/*
 * Carries the identity of one company context: database names, company number and name, period
 * bounds, the previous company's database and number, a DorlariaVersion and a firm year. All
 * getters return the stored value unchanged, so unlike the card entities, a property set to null
 * reads back as null.
 */
namespace SoldaVel.EntityMain.Common.Company
{
    public class eCompanyInfo
    {

        private int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _SysDatabase;

        public string SysDatabase
        {
            get { return _SysDatabase; }
            set { _SysDatabase = value; }
        }
        private string _CompanyDatabase;

        public string CompanyDatabase
        {
            get { return _CompanyDatabase; }
            set { _CompanyDatabase = value; }
        }
        private int _CompanyNumber;

        public int CompanyNumber
        {
            get { return _CompanyNumber; }
            set { _CompanyNumber = value; }
        }
        private string _CompanyName;

        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// Period bounds are stored as strings, so no date format and no begin-before-end ordering
        /// is checked here.
        /// </summary>
        private string _PeriodBeginDate;

        public string PeriodBeginDate
        {
            get { return _PeriodBeginDate; }
            set { _PeriodBeginDate = value; }
        }
        private string _PeriodEndDate;

        public string PeriodEndDate
        {
            get { return _PeriodEndDate; }
            set { _PeriodEndDate = value; }
        }
        /// <summary>
        /// PreviousCompanyDatabase and PreviousCompanyNumber form a second pair beside
        /// CompanyDatabase and CompanyNumber; the constructor empties both pairs the same way.
        /// </summary>
        private string _PreviousCompanyDatabase;

        public string PreviousCompanyDatabase
        {
            get { return _PreviousCompanyDatabase; }
            set { _PreviousCompanyDatabase = value; }
        }
        private int _PreviousCompanyNumber;

        public int PreviousCompanyNumber
        {
            get { return _PreviousCompanyNumber; }
            set { _PreviousCompanyNumber = value; }
        }

        private int _DorlariaVersion;

        public int DorlariaVersion
        {
            get { return _DorlariaVersion; }
            set { _DorlariaVersion = value; }
        }

        private int _FirmYear;

        public int FirmYear
        {
            get { return _FirmYear; }
            set { _FirmYear = value; }
        }

        /// <summary>
        /// Starts every string at "" and every int at 0, so a new instance reads empty rather than
        /// null until a caller overwrites a field with null.
        /// </summary>
        public eCompanyInfo()
        {
            this.SysDatabase = "";
            this.CompanyDatabase = "";
            this.CompanyNumber = 0;
            this.CompanyName = "";
            this.ID = 0;

            this.PreviousCompanyDatabase = "";
            this.PreviousCompanyNumber = 0;

            this.PeriodBeginDate = "";
            this.PeriodEndDate = "";

            this.DorlariaVersion = 0;
            this.FirmYear = 0;
        }
    }
}
