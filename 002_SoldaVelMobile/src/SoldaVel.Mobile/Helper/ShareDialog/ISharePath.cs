/*
 * Platform abstraction that supplies a single folder path string.
 */
namespace SoldaVel.Mobile.Helper.ShareDialog
{
    public interface ISharePath
    {
        string FolderPath();
    }
}
