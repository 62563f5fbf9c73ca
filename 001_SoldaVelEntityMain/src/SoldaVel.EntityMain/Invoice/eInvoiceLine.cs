/*
 * Invoice line type that inherits the general fiche line and adds no members.
 */
namespace SoldaVel.EntityMain.Invoice
{
    public class eInvoiceLine:SoldaVel.EntityMain.FicheGeneral.eFicheLine
    {
    }
}
