/*
 * Abstraction for deleting files at a path and copying files between paths asynchronously.
 */
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Helper.TransferManager
{
    public interface IDBFiles
    {
        Task DeleteFiles(string path);
        Task CopyFiles(string fromPath, string toPath);
    }
}
