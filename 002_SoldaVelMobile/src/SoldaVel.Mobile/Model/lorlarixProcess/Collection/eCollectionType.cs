/*
 * Same 0/1 payment-versus-collection values as CollectionType, using Turkish-letter names.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Collection
{
    public enum eCollectionType
    {
        ÖDEME = 0,
        TAHSİLAT = 1
    }
}
