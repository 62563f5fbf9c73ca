/*
 * Plain data record of a printer's name and path under a warehouse code.
 */
namespace SoldaVel.EntityMain.Printer.Objects.Local
{
    public class ePrinter
    {
        public string PrinterName { get; set; }
        public string PrinterPath { get; set; }
        public string WhCode { get; set; }
    }
}
