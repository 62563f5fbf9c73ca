/*
 * Plain data row holding a design name, branch code, design type, order number and text field,
 * with no logic of its own.
 */
namespace SoldaVel.EntityMain.Printer.Objects.Bluetooth
{
    /// <summary>
    /// Bluetooth Yazıcı Dizayn Satırı
    /// </summary>
    public class eBluetoothDesign
    {
        public string DesignName { get; set; }
        public string BranchCode { get; set; }
        public int DesignType { get; set; }
        public int OrderNumber { get; set; }
        public string TextField { get; set; }
    }
}
