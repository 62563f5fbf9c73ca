/*
 * Abstraction for showing a share dialog with a title, message and file path.
 */
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Helper.ShareDialog
{
    public interface IShare
    {
        Task Show(string title, string message, string filePath);
    }
}
