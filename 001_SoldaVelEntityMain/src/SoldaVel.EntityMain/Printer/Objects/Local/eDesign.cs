/*
 * Plain data record pairing a design name with a module name and warehouse code.
 */
namespace SoldaVel.EntityMain.Printer.Objects.Local
{
    public class eDesign
    {
        public string DesignName { get; set; }
        public string ModuleName { get; set; }
        public string WhCode { get; set; }
    }
}
