/*
 * Explicit source numbers that skip 4; each member must keep its number.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    //FicheLocalDB.FicheListWilBeSaved kaynak numaraları
    public enum FICHE_TYPE
    {
        INVOICE_ENTRY = 1,
        WAYBILL_ENTRY = 2,
        ORDER_ENTRY = 3,
        OFFER_ENTRY = 5
    }
}
