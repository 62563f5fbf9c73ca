/*
 * Holds a report's module number and name with its report code and name; strings start empty and
 * Module at zero.
 */
namespace SoldaVel.EntityMain.Report
{
    public class eReportDefinition
    {
        public eReportDefinition()
        {
            Module = 0;
            ModuleName = "";
            ReportCode = "";
            ReportName = "";
        }

        public int Module { get; set; }
        public string ModuleName { get; set; }
        public string ReportCode { get; set; }
        public string ReportName { get; set; }
    }
}
