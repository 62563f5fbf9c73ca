/*
 * Checks a Xamarin.Essentials permission and, when it is not granted, requests it once. If it is
 * still not granted, a short toast is shown and that status is returned, so callers must compare
 * the result with Granted themselves.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SoldaVel.Mobile.Helper
{
    public static class CheckPermission
    {
        public static async Task<PermissionStatus> Check<T>(T permission) where T : Permissions.BasePermission
        {
            PermissionStatus status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }
            if (status != PermissionStatus.Granted)
            {
                sData.ShortMessage("Uygulama izni verilmedi. Cihazınızın ayarlar sekmesinden izin verebilirsiniz.");
            }
            return status;
        }
    }
}
