using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class LoginTests
    {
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

                var screen = device.Run("type txtUserPassword yanlis", "tap btnLogin");
                Assert.Contains("Kullanıcı adı veya şifre hatalı.", screen);

                screen = device.Run("type txtUserPassword demo", "tap btnLogin");
                Assert.Contains("lisans", screen);
                Assert.Contains("== LoginPage", screen);
            }
        }
    }
}
