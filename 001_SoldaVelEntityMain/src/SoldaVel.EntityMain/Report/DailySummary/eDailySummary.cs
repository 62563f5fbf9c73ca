/*
 * Plain daily summary row with a numeric code, several text fields and a total amount.
 */
namespace SoldaVel.EntityMain.Report.DailySummary
{
    public class eDailySummary
    {
        /// <summary>
        /// Sets every string property to empty so a new row never carries null text; IOCODE and
        /// TOTAL start at 0.
        /// </summary>
        public eDailySummary()
        {
            PROCESS = "";
            CUSTOMERNAME = "";
            DOCODE = "";
            EXPLAIN = "";
            LINEEXP = "";
        }

        public int IOCODE { get; set; }
        public string PROCESS { get; set; }
        public string CUSTOMERNAME { get; set; }
        public string DOCODE { get; set; }
        public string EXPLAIN { get; set; }
        public string LINEEXP { get; set; }
        public double TOTAL { get; set; }
    }
}
