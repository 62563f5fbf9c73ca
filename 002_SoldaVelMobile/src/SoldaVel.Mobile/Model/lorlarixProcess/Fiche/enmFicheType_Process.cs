/*
 * Separates fiche processes (1) from collection processes (2).
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public enum enmFicheType_Process
    {
        Fiche = 1,
        Collection = 2
    }
}
