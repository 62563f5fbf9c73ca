/*
 * Drives a phone with no server through a first start, a login with an empty user name, the
 * settings menu, and then a restart in the same data folder. The screen text is checked after each
 * step.
 */
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class StartTests
    {
        [Fact]
        public void First_start_shows_the_demo_login_and_a_second_start_logs_in_by_itself()
        {
            using (var device = new Device())
            {
                var screen = device.StartPhone();
                Assert.Contains("entry txtUserName: demo", screen);
                Assert.Contains("switch rbRememberMe: on", screen);
                Assert.Contains("button btnLogin: Giriş", screen);

                // Typing with no value leaves the user name blank, so the login tap is refused
                // with the empty-name message.
                screen = device.Run("type txtUserName", "tap btnLogin");
                Assert.Contains("Kullanıcı adı boş bırakılamaz.", screen);

                screen = device.Run("answer Tamam", "tap btnSettings");
                Assert.Contains("[Sunucu Ayarları] [Cihaz Kayıt İşlemi] [Printer/Kamera]", screen);
                device.Run("answer Vazgeç");

                // The settings were saved in LoginSettings.db3: remember-me logs in at once, offline here.
                screen = device.StartPhone();
                // StartPhone disposes the phone and builds a new one on the same phone folder, so
                // this start reads the files the first start wrote.
                Assert.Contains("entry txtUserName: demo", screen);
                Assert.Contains("toast: Cihazınız sistemde kayıtlı değil", screen);
            }
        }
    }
}
