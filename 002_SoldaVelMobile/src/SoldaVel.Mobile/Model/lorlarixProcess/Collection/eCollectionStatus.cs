/*
 * Collection fiche states; CollectionList sets 2 after a successful send and lists 1 as unsent.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Collection
{
    public enum eCollectionStatus
    {
        BEKLİYOR = 0,
        GÖNDERİLECEK = 1,
        GÖNDERİLDİ = 2
    }
}
