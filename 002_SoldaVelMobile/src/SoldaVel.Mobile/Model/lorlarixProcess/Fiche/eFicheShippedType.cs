/*
 * Shipment flag: 0 means not shipped, 1 means shipped.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public enum eFicheShippedType
    {
        notShipped = 0,
        Shipped = 1
    }
}
