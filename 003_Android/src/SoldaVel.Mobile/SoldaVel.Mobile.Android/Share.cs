/*
 * Opens the system share sheet for the file at filePath through Xamarin.Essentials, with title as
 * the sheet's title.
 */
using System.Threading.Tasks;
using SoldaVel.Mobile.Helper.ShareDialog;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(SoldaVel.Mobile.Droid.ShareDialog))]
namespace SoldaVel.Mobile.Droid
{
    public class ShareDialog : IShare
    {
        public Task Show(string title, string message, string filePath)
        {
            return Share.RequestAsync(new ShareFileRequest(title, new ShareFile(filePath)));
        }
    }
}
