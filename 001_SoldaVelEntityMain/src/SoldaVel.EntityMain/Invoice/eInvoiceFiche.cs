/*
 * Invoice header type that inherits the general fiche header and adds no members.
 */
namespace SoldaVel.EntityMain.Invoice
{
    public class eInvoiceFiche: FicheGeneral.eFicheHeader
    {
    }
}
