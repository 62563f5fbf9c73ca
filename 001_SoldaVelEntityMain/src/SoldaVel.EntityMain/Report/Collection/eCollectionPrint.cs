/*
 * Bundles a list of collection print reports with one shared report parameter object, with no
 * logic.
 */
using System.Collections.Generic;

namespace SoldaVel.EntityMain.Report.Collection
{
    public class eCollectionPrint
    {
        public List<eCollectionPrintReport> Collection { get; set; }
        public eReportParameter Parameters { get; set; }
    }
}
