/*
 * Payment (0) versus collection (1) direction, with ASCII-only member names.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Collection
{
    public enum CollectionType
    {
        ODEME = 0,
        TAHSILAT = 1
    }
}
