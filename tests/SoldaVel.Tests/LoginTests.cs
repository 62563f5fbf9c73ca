/*
 * Drives the phone app's login and settings screens with scripted Device.Run commands and checks
 * the screen text each call returns. PointAtServer is the shared setup: it starts the server and
 * the phone, enters the server address in the settings dialog and presses the connection test. It
 * does not save, so each test taps btnSave itself before going back to the login page.
 */
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Starts the server before the phone so the connection test at the end can reach it.
        /// Returns the screen shown after btnTest, with the address still unsaved.
        /// </summary>
        static string PointAtServer(Device device)
        {
            device.StartServer();
            device.StartPhone();
            return device.Run("tap btnSettings", "answer Sunucu Ayarları", "type txtWan3Address " + device.Url, "tap btnTest");
        }

        [Fact]
        public void Server_address_is_tested_and_saved()
        {
            using (var device = new Device())
            {
                Assert.Contains("toast: Bağlantı başarılı.", PointAtServer(device));
                Assert.Contains("toast: Sunucu ayarları başarıyla kaydedildi.", device.Run("tap btnSave"));

                // Stopping the server after a successful save checks that btnTest reports the lost
                // connection instead of showing the earlier success again.
                device.StopServer();
                Assert.Contains("Sunucu bağlantısı sağlanamadı.", device.Run("tap btnTest"));
            }
        }

        [Fact]
        public void Device_registration_is_stored_by_the_server()
        {
            using (var device = new Device())
            {
                PointAtServer(device);
                var screen = device.Run("tap btnSave", "back", "tap btnSettings", "answer Cihaz Kayıt İşlemi");
                Assert.Contains("Cihazınız sistemde kayıtlı değil.", screen);

                screen = device.Run("type txtUserName Ali Veli", "tap Kaydet");
                Assert.Contains("Cihaz kaydı yapıldı. Onay bekleniyor.", screen);

                // Reopening the registration dialog shows the stored registration name: the typed
                // user name with "_Android_" and the device name appended.
                screen = device.Run("answer Tamam", "back", "tap btnSettings", "answer Cihaz Kayıt İşlemi");
                Assert.Contains("Cihazınız sisteme kayıtlı.", screen);
                Assert.Contains("entry txtUserName: Ali Veli_Android_SoldaVel Phone", screen);
            }
        }

        [Fact]
        public void Login_checks_the_password_then_refuses_for_the_licence()
        {
            using (var device = new Device())
            {
                PointAtServer(device);
                device.Run("tap btnSave", "back");

                // A wrong password is refused by the credential check before any licence check is
                // reached.
                var screen = device.Run("type txtUserPassword yanlis", "tap btnLogin");
                Assert.Contains("Kullanıcı adı veya şifre hatalı.", screen);

                // The correct password passes the credential check, but the login is still refused
                // for the licence, so the screen stays on LoginPage.
                screen = device.Run("type txtUserPassword demo", "tap btnLogin");
                Assert.Contains("lisans", screen);
                Assert.Contains("== LoginPage", screen);
            }
        }

        [Fact]
        public void Offline_login_is_refused_by_the_apps_own_licence_check()
        {
            using (var device = new Device())
            {
                PointAtServer(device);
                // With the connection type switched to Offline and saved, the app itself refuses
                // the unregistered device and stays on LoginPage.
                var screen = device.Run("pick SegConnectionTypeControl Offline", "tap btnSave", "back", "tap btnLogin");
                Assert.Contains("toast: Cihazınız sistemde kayıtlı değil", screen);
                Assert.Contains("== LoginPage", screen);
            }
        }

        [Fact]
        public void Printer_and_camera_settings_are_kept_after_a_restart()
        {
            using (var device = new Device())
            {
                device.StartPhone();
                device.Run("tap btnSettings", "answer Printer/Kamera", "toggle swFlash", "type txtDefaultZoom 7", "tap btnSavePrinterSettings");

                // Starting the phone again restarts the app on the same Device, so the flash
                // switch and zoom value read back here must come from saved settings, not from the
                // page that was open.
                device.StartPhone();
                var screen = device.Run("tap btnSettings", "answer Printer/Kamera");
                Assert.Contains("switch swFlash: off", screen);
                Assert.Contains("entry txtDefaultZoom: 7", screen);
            }
        }
    }
}
