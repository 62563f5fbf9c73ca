/*
 * Reuses eSalesConditionSP unchanged as ePurchaseConditionSP, adding no members of its own.
 */
namespace SoldaVel.EntityMain.PurchaseCondition
{
    public class ePurchaseConditionSP : SalesCondition.eSalesConditionSP
    {
    }
}
