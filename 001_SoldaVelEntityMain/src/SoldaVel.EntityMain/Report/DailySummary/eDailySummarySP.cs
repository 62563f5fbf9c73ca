/*
 * Holds a branch number, warehouse number and date, with no logic of its own.
 */
using System;

namespace SoldaVel.EntityMain.Report.DailySummary
{
    public class eDailySummarySP
    {
        public int BranchNr { get; set; }
        public int WarehouseNr { get; set; }
        public DateTime Date { get; set; }
    }
}
