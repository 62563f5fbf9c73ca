/*
 * Direction of a fiche: purchase is 0 and sales is 1.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public enum ePurhaseOrSales
    {
        Purchase = 0,
        Sales = 1
    }
}
