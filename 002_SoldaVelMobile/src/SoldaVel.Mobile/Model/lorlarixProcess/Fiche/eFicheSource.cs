/*
 * Explicit source codes; 4 has no member, the same gap as in FICHE_TYPE.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    //eTempFiche.SOURCE
    public enum eFicheSource
    {
        Computer = 0,
        Fiche = 1,
        Waybill = 2,
        Order = 3,
        Offer = 5
    }
}
