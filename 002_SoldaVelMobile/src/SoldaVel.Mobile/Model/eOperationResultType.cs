/*
 * Outcome of a server call; ServiceObject returns Failed when a request throws.
 */
namespace SoldaVel.Mobile.Model
{
    public enum eOperationResultType
    {
        Succeeded,
        Failed
    }
}
