/*
 * Reuses eSalesCondition unchanged as ePurchaseCondition, adding no members of its own.
 */
namespace SoldaVel.EntityMain.PurchaseCondition
{
    public class ePurchaseCondition : SalesCondition.eSalesCondition
    {
    }
}
