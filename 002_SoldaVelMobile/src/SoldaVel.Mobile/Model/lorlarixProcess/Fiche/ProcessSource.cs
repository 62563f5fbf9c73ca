/*
 * Only 2 and 5 are defined; any other number has no member.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public enum ProcessSource
    {
        WAYBILL = 2,
        CARD = 5
    }
}
