/*
 * File helpers used through DependencyService; both do their work synchronously and return an
 * already completed task.
 */
using System.IO;
using System.Threading.Tasks;
using SoldaVel.Mobile.Helper.TransferManager;

[assembly: Xamarin.Forms.Dependency(typeof(SoldaVel.Mobile.Droid.DBFiles))]
namespace SoldaVel.Mobile.Droid
{
    public class DBFiles : IDBFiles
    {
        /// <summary>
        /// Deletes only files directly in the folder and leaves subfolders; a missing folder is a
        /// no-op.
        /// </summary>
        public Task DeleteFiles(string path)
        {
            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path))
                    File.Delete(file);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Moves files: each is copied over any same-named file in the target, then deleted from
        /// the source; a missing source folder throws.
        /// </summary>
        public Task CopyFiles(string fromPath, string toPath)
        {
            Directory.CreateDirectory(toPath);
            foreach (var file in Directory.GetFiles(fromPath))
            {
                File.Copy(file, Path.Combine(toPath, Path.GetFileName(file)), true);
                File.Delete(file);
            }
            return Task.CompletedTask;
        }
    }
}
