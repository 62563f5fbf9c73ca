/*
 * Holds summary figures for a manager report. eManagerCheckBondSummary is one row with an int
 * Module and Status, a ShortName/Name pair, a double Total and an int Amonut. eManagerMainReport
 * holds input and output totals per area, and each value is whatever the caller assigns.
 */
namespace SoldaVel.Mobile.Model.Report.Manager
{
    public class eManagerCheckBondSummary
    {
        public int Module { get; set; }
        public int Status { get; set; }
        public string ShortName { get; set; }
        public string Name { get; set; }
        public double Total { get; set; }
        public int Amonut { get; set; }
    }

    public class eManagerMainReport
    {
        //BankTotal
        public double BankInputTotal { get; set; }
        public double BankOutputTotal { get; set; }
        /// <summary>
        /// BankBalance, like CashBalance, is stored as given and is not derived from the input and
        /// output totals, so it can disagree with them if they are set separately.
        /// </summary>
        public double BankBalance { get; set; }
        //CashTotal
        public double CashInputTotal { get; set; }
        public double CashOutputTotal { get; set; }
        public double CashBalance { get; set; }
        //CheckTotal
        public double CheckInputTotal { get; set; }
        public double CheckOutputTotal { get; set; }
        //BondTotal
        public double BondInputTotal { get; set; }
        public double BondOutputTotal { get; set; }
        //InvoiceTotal
        public double InvoiceInputTotal { get; set; }
        public double InvoiceOutputTotal { get; set; }
        //OrderTotal
        public double OrderInputTotal { get; set; }
        public double OrderOutputTotal { get; set; }
    }
}
