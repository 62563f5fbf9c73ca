/*
 * Shows the device's model and platform, derives a hashed device identifier, and registers that
 * identifier as a device licence with a backend service. On construction the page fills its
 * read-only fields and asks the server whether the identifier is already licensed, prefilling the
 * name when it is. Saving posts the identifier and a composite user name to the server. If the
 * save succeeds, or no result comes back, it then checks camera, location and storage permissions
 * in turn. Both flows read the page's text fields, so the identifier shown in
 * txtDeviceSerialNumber is exactly the one sent to the server.
 */
using SoldaVel.EntityMain.Common.Licence;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.SQLiteManager;
using SoldaVel.Mobile.Worker.User;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceSettingsPage : ContentPage
    {
        public DeviceSettingsPage()
        {
            InitializeComponent();
            // DeviceInfo is async void, so the constructor returns before the licence check
            // finishes and the fields are filled in later.
            DeviceInfo();
        }

        async void DeviceInfo()
        {
            using (wUserManager w = new wUserManager())
            {
                using (LoginManager loginDB = new LoginManager())
                {
                    IDeviceInfo myDevice = CrossDeviceInfo.Current;
                    txtDeviceBrand.Text = myDevice.Model;
                    txtDeviceOS.Text = myDevice.Platform.ToString();
                    // The identifier is the hash of a fixed prefix plus the plugin's device Id, so
                    // it stays the same across launches as long as that Id does.
                    string password = "lorlarix" + myDevice.Id;
                    txtDeviceSerialNumber.Text = loginDB.Hash(password);

                    eDeviceLicence _DeviceLicence = new eDeviceLicence();
                    _DeviceLicence.DeviceIdentifier = txtDeviceSerialNumber.Text;
                    eOperationResult<eDeviceLicence> _Result = await w.CheckLicence(_DeviceLicence);
                    if (_Result.IsSucceeded)
                    {
                        eDeviceLicence dLicence = _Result.ReturnData as eDeviceLicence;
                        // A succeeded result whose data is not an eDeviceLicence leaves the name
                        // empty and shows no message.
                        if (dLicence != null)
                        {
                            txtUserName.Text = dLicence.UserName;
                            sData.ShortMessage("Cihazınız sisteme kayıtlı.");
                        }
                    }
                    else
                    {
                        sData.ShortMessage(_Result.Message);
                    }
                }//using (LoginManager loginDB = new LoginManager())
            }//using (wUserManager w = new wUserManager())
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            // Only empty or null is rejected; a name of spaces passes.
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                Helper.sData.ShortMessage("Ad Soyad alanı boş bırakılamaz..");
                return;
            }

            eDeviceLicence _Model = new eDeviceLicence();
            _Model.DeviceIdentifier = txtDeviceSerialNumber.Text;
            // For example, name "Name", OS "Android" and brand "SM-A505" give
            // "Name_Android_SM-A505".
            _Model.UserName = txtUserName.Text + "_" + txtDeviceOS.Text + "_" + txtDeviceBrand.Text;
            object job = new { Model = _Model, Flag = false };
            var _WorkerObject = new ServiceObject<eDeviceLicence>();
            var _SaveResult = await _WorkerObject.GetData(15, "DeviceLicence/SaveDevice", job);
            // A null result skips both alerts and falls through to the permission checks.
            if (_SaveResult != null)
            {
                if (_SaveResult.IsSucceeded)
                {
                    await DisplayAlert("Bilgi", _SaveResult.Message, "Tamam");
                }
                else
                {
                    // A failed save stops here, before any permission is checked.
                    await DisplayAlert("Hata !", _SaveResult.Message, "Tamam");
                    return;
                }//if ( _SaveResult.IsSucceeded)
            }//if (_SaveResult != null)

            try
            {
                await Task.Delay(50);
                sData.ShortMessage("Uygulama izinler kontrol ediliyor.");
                await Task.Delay(150);
                // Permissions are checked in a fixed order. The first one not granted ends the
                // method silently, so the later ones are never checked and no completion message
                // appears.
                var status = await CheckPermission.Check<Xamarin.Essentials.Permissions.Camera>(new Xamarin.Essentials.Permissions.Camera());
                if (status != PermissionStatus.Granted)
                {
                    return;
                }

                status = await CheckPermission.Check<Xamarin.Essentials.Permissions.LocationAlways>(new Xamarin.Essentials.Permissions.LocationAlways());
                if (status != PermissionStatus.Granted)
                {
                    return;
                }

                status = await CheckPermission.Check<Xamarin.Essentials.Permissions.StorageRead>(new Xamarin.Essentials.Permissions.StorageRead());
                if (status != PermissionStatus.Granted)
                {
                    return;
                }

                status = await CheckPermission.Check<Xamarin.Essentials.Permissions.StorageWrite>(new Xamarin.Essentials.Permissions.StorageWrite());
                if (status != PermissionStatus.Granted)
                {
                    return;
                }

                await Task.Delay(50);
                // Reached only when all four permissions report Granted.
                sData.ShortMessage("Uygulama izinleri tamamlandı.");

            }
            catch (Exception)
            {
            }

        }

    }//public partial class DeviceSettingsPage : ContentPage
}//namespace SoldaVel.Mobile.Views.Login
