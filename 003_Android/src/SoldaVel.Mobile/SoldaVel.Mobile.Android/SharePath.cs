/*
 * Returns a Download folder under the app's personal folder, creating it when missing;
 * CreateDirectory does nothing if it already exists.
 */
using System;
using System.IO;
using SoldaVel.Mobile.Helper.ShareDialog;

[assembly: Xamarin.Forms.Dependency(typeof(SoldaVel.Mobile.Droid.SharePath))]
namespace SoldaVel.Mobile.Droid
{
    public class SharePath : ISharePath
    {
        public string FolderPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Download");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
