/*
 * Checks the main menu tiles, favourites, device approval, company list, currency rates and
 * log-out against the authorization and data held in the server's store. Resume switches the
 * session without the login screen: it builds the user from the store, then on the phone loads the
 * local database, fills the shared sData fields and pushes a new main page. Tests that change the
 * store mid-test, such as an authorization flag or a registration row, call Resume or read the
 * store again to see the effect.
 */
using System.Linq;
using SoldaVel.Mobile.Helper;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class MenuTests
    {
        // The session again, as the server builds the user now, on a freshly started phone if asked.
        static string Resume(Device device, string userCode, bool restart = false)
        {
            // A restart discards the app's in-memory state, so anything seen after this resume has
            // to come from stored data.
            if (restart)
                device.StartPhone();
            var user = UserBuilder.Build(device.Store, userCode);
            // All of sData is filled before MasterMainPage is pushed, so the new page is built for
            // the resumed user.
            device.Phone.Invoke(() =>
            {
                using (var db = new SoldaVel.Mobile.SQLiteManager.LoginManager())
                    sData.LocalDb = db.Get();
                sData.ActiveUser = user;
                sData.Company = user.UserDetail.Company;
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new SoldaVel.Mobile.Views.Main.MasterMainPage());
            });
            return device.Run("show");
        }

        [Fact]
        public void Main_page_shows_the_tiles_the_authorization_allows()
        {
            using (var device = new Device())
            {
                var screen = device.StartSession("demo");
                foreach (var tile in new[] { "YÖNETİCİ", "FATURA", "ORTAK FİŞ", "CARİ HESAP", "DÖVİZ", "ŞİRKETLER", "GÜNCELLEME", "FAVORİLER", "ÇIKIŞ" })
                    Assert.Contains("label: " + tile + "\n", screen);
                Assert.Contains("button: CİHAZ ONAY", device.Run("tap btnMenu"));

                // The second user's authorization hides the manager, shared fiche and company
                // tiles and the device approval menu button that demo has.
                screen = Resume(device, "ahmet");
                Assert.Contains("label: CARİ HESAP", screen);
                foreach (var tile in new[] { "YÖNETİCİ", "ORTAK FİŞ", "ŞİRKETLER" })
                    Assert.DoesNotContain("label: " + tile + "\n", screen);
                Assert.DoesNotContain("CİHAZ ONAY", device.Run("tap btnMenu"));

                // Clearing CustomerModule for the SATIS authorization code removes the customer
                // tile on the next resume for this user, while the collection tile appears.
                device.Store.Use(db => db.Execute("UPDATE eAuthorization SET CustomerModule = 0 WHERE AuthCode = 'SATIS'"));
                screen = Resume(device, "ahmet");
                Assert.DoesNotContain("CARİ HESAP", screen);
                Assert.Contains("label: TAHSİLAT", screen);
            }
        }

        [Fact]
        public void Favourites_are_added_with_the_stars_kept_over_a_restart_and_removed()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                Assert.Contains("toast: Favori menüsüne başarıyla eklendi..", device.Run("tap favCustomerMenu"));
                // A starred menu shows userMenu1.png. userMenu0.png is the unstarred state checked
                // after removal below.
                Assert.Contains("image favCustomerMenu: userMenu1.png", device.Run("show"));
                device.Run("tap FATURA", "tap favSalesInvoiceMenu", "tap favPurchInvoiceMenu", "tap RAPORLAR", "tap CARİ RAPORLARI", "tap CariBakiyeListe");
                Assert.Contains("image CariHareketListe: userMenu1.png", device.Run("tap CariHareketListe"));

                // Restarting before reading the stars shows they come from stored favourites, not
                // from the page that set them.
                var screen = Resume(device, "demo", restart: true);
                Assert.Contains("image favCustomerMenu: userMenu1.png", screen);
                screen = device.Run("tap FAVORİLER");
                Assert.Contains("== popup UserMenu", screen);
                foreach (var item in new[] { "CARİ HESAP", "SATIŞ / FATURASI", "ALIŞ / FATURASI", "CARİ BAKİYE / LİSTESİ", "CARİ HAREKET / LİSTESİ" })
                    Assert.Contains(item, screen);

                // Tapping the star in the favourites popup and confirming Kaldır removes that
                // item. Closing the popup then shows the main page star unset, and the popup no
                // longer lists it.
                Assert.Contains("toast: Favori menüsünden başarıyla kaldırıldı.", device.Run("tap userMenu1.png", "answer Kaldır"));
                Assert.Contains("image favCustomerMenu: userMenu0.png", device.Run("tap btnClose"));
                Assert.DoesNotContain("CARİ HESAP", device.Run("tap FAVORİLER"));

                // Another user sees only the favourites that his authorization and his reports allow.
                device.Run("tap btnClose");
                screen = Resume(device, "ahmet");
                screen = device.Run("tap FAVORİLER");
                Assert.Contains("SATIŞ / FATURASI", screen);
                Assert.Contains("CARİ BAKİYE / LİSTESİ", screen);
                Assert.DoesNotContain("ALIŞ / FATURASI", screen);
                Assert.DoesNotContain("CARİ HAREKET", screen);
            }
        }

        [Fact]
        public void Device_approval_lists_the_registration_is_refused_and_deletes()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // The registration is inserted directly into the server store, so the approval
                // list shows a row the app never sent.
                device.Store.Use(db => db.Insert(new DeviceRegistration { DeviceIdentifier = "abc123", UserName = "Veli_Android_Tablet", RegisteredAt = "2026-01-02 10:00:00" }));

                var screen = device.Run("tap btnMenu", "tap CİHAZ ONAY");
                Assert.Contains("== Cihaz Onaylama (ApproveDevice)", screen);
                Assert.Contains("[0] Veli_Android_Tablet | abc123", screen);

                // Approving this inserted row fails, and the row stays in the list for the delete
                // step that follows.
                screen = device.Run("row lstDeviceList 0", "answer Onayla");
                Assert.Contains("toast: Cihaz onaylama işlemi başarısız.", screen);

                // Sil is answered twice: once in the row's action choice and once in the
                // confirmation. Afterwards both the on-screen list and the server store are empty.
                screen = device.Run("row lstDeviceList 0", "answer Sil", "answer Sil");
                Assert.Contains("toast: Cihaz onay listesinden silindi.", screen);
                Assert.Contains("list lstDeviceList: 0 rows", screen);
                Assert.Empty(device.Store.All<DeviceRegistration>());
            }
        }

        [Fact]
        public void Company_list_comes_from_the_local_store_and_the_change_is_refused_for_the_licence()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap ŞİRKETLER");
                Assert.Contains("== Mobil Şirket Listesi (ChangeCompany)", screen);
                Assert.Contains("[0] Demo Gıda Dağıtım A.Ş. | Firma No : 1", screen);

                // Pressing select with no row chosen is refused with a toast before any change is
                // attempted.
                Assert.Contains("toast: Şirket seçimi yapın.", device.Run("tap btnSelect"));
                screen = device.Run("row lstCompanyList 0", "tap btnSelect");
                Assert.Contains("lisans", screen);
                Assert.Contains("(ChangeCompany)", screen);
                // After the licence refusal, the session still belongs to the original user.
                Assert.Equal("demo", device.Phone.Invoke(() => sData.ActiveUser.SysUser.Code));
            }
        }

        [Fact]
        public void Currency_rate_edited_and_saved_shows_again()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap DÖVİZ");
                Assert.Contains("label: USD", screen);

                screen = device.Run("type USD 43.1234", "tap btnSave");
                Assert.Contains("toast: Döviz kurları başarıyla güncellendi.", screen);
                screen = device.Run("back", "tap DÖVİZ");
                // The saved rate must reappear as the entry right after the USD label and its
                // colon label, in that exact order.
                Assert.Contains("label: USD\nlabel: :\nentry: 43.1234", screen);
            }
        }

        [Fact]
        public void Log_out_returns_to_the_login_page_and_clears_the_session()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // Cancelling the exit dialog keeps the main page. Only confirming it returns to
                // LoginPage and clears ActiveUser.
                Assert.Contains("(MainPage)", device.Run("tap ÇIKIŞ", "answer Vazgeç"));
                var screen = device.Run("tap ÇIKIŞ", "answer Çık");
                Assert.Contains("== LoginPage", screen);
                Assert.Null(device.Phone.Invoke(() => sData.ActiveUser));
            }
        }
    }
}
