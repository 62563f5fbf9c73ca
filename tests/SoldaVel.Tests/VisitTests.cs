/*
 * Checks the visit flows end to end: a route customer's visit sent at once, a new prospect visit
 * with an address filled from GPS, visits saved offline and sent later, and a resend that must not
 * duplicate the server row. Each test saves through the phone's screens and then reads VisitRow,
 * RouteCompletion and GpsTrackRow from the server store. Today gives the date text those rows
 * hold. The position 41.0082, 28.9784 appears in every GPS check, so all tests expect the same
 * phone location.
 */
using System;
using System.Linq;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class VisitTests
    {
        /// <summary>
        /// Server rows keep StartDate and RootDate as yyyy-MM-dd text, so comparisons use this form
        /// rather than a DateTime.
        /// </summary>
        static string Today => DateTime.Today.ToString("yyyy-MM-dd");

        [Fact]
        public void Route_customer_visit_is_saved_sent_ticks_the_route_point_and_logs_the_gps_point()
        {
            using (var device = new Device())
            {
                device.StartSession("ahmet");
                device.Store.Use(db =>
                {
                    // ahmet's route is replaced by two customers in order, both with Days "*", and
                    // the list below must show both whatever today is.
                    db.Execute("DELETE FROM RoutePlan WHERE UserCode = 'ahmet'");
                    db.Insert(new RoutePlan { UserCode = "ahmet", Days = "*", OrderNumber = 1, CustomerCode = "120.01.002" });
                    db.Insert(new RoutePlan { UserCode = "ahmet", Days = "*", OrderNumber = 2, CustomerCode = "120.01.005" });
                });
                // The route is downloaded again so the phone sees the new plan.
                device.Download("Rota");

                var screen = device.Run("tap ZİYARET", "tap MEVCUT CARİ / HESAP");
                Assert.Contains("list lstCustomerCard: 2 rows", screen);
                // Rows follow the route order, so order number 1 is row 0.
                Assert.Contains("[0] Güneş Bakkaliyesi | Kod : 120.01.002", screen);
                screen = device.Run("row lstCustomerCard 0");
                Assert.Contains("== Ziyaret (VisitPage)", screen);
                // A route customer's name is filled in and locked.
                Assert.Contains("entry txtCustomerName: GÜNEŞ BAKKALİYESİ (disabled)", screen);
                Assert.Contains("(4 items)", screen);
                // Pickers are set by index, and the server check only asserts that the chosen type
                // and department are not empty.
                screen = device.Run("pick PickerVisitType 1", "pick PickerDepartment 0", "type txtVisitAuthorizedPerson AYSE", "type txtNotes Yeni katalog birakildi",
                    "tap btnSaveVisit", "answer Kaydet");
                Assert.Contains("toast: Ziyaret kaydı başarıyla tamamlandı.", screen);
                // With the server running, the visit is sent as soon as it is saved.
                Assert.Contains("toast: Ziyaret transfer işlemi başarıyla tamamlandı.", screen);

                var visit = Assert.Single(device.Store.All<VisitRow>());
                // ahmet saves as salesman S001, and the latitude comes from the phone's position.
                Assert.Equal(("120.01.002", "S001", Today, "AYSE", "Yeni katalog birakildi", "41.0082"), (visit.CustomerCode, visit.SalesmanCode, visit.StartDate, visit.AuthorizedPerson, visit.Notes, visit.Latitude));
                Assert.NotEqual("", visit.VisitType);
                Assert.NotEqual("", visit.Department);
                // Visiting a route customer records a completion for today on the server and ticks
                // the point in the local route list.
                Assert.Contains(device.Store.All<RouteCompletion>(), r => r.UserCode == "ahmet" && r.RootDate == Today && r.CustomerCode == "120.01.002");
                bool ticked = device.Phone.Invoke(() =>
                {
                    using (var rota = new SoldaVel.Mobile.SQLiteManager.Rota.RotaLocalDB())
                        return rota.GetRootList(DateTime.Today).Single(r => r.CustomerCode == "120.01.002").isCompleted;
                });
                Assert.True(ticked);
                // The same save logs a GPS track point under module Ziyaret, with the customer
                // name and position.
                Assert.Contains(device.Store.All<GpsTrackRow>(), g => g.UserName == "S001" && g.TrackDate == DateTime.Today && g.ModuleName == "Ziyaret"
                    && g.CustomerName == "GÜNEŞ BAKKALİYESİ" && g.Latitude == "41.0082" && g.Longtitude == "28.9784");
            }
        }

        [Fact]
        public void Prospect_visit_needs_a_title_takes_its_address_from_the_gps_position_and_shows_in_the_gps_report()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap ZİYARET", "tap YENİ CARİ / HESAP");
                Assert.Contains("MİKRO kayıtlarında bulunmayan bir cari hesap", screen);
                screen = device.Run("answer Devam Et", "tap btnSaveVisit");
                // Saving without a title is refused, and nothing reaches the server.
                Assert.Contains("toast: Cari ünvanı boş bırakılamaz.", screen);
                Assert.Empty(device.Store.All<VisitRow>());

                // btnGetGPS fills the city and town from the current position.
                screen = device.Run("type txtCustomerName YENI BAKKAL", "tap btnGetGPS");
                Assert.Contains("entry txtCity: İSTANBUL", screen);
                Assert.Contains("entry txtTown: FATİH", screen);
                screen = device.Run("tap btnSaveVisit", "answer Kaydet");
                Assert.Contains("toast: Ziyaret transfer işlemi başarıyla tamamlandı.", screen);
                var visit = Assert.Single(device.Store.All<VisitRow>());
                // A prospect has an empty customer code and completes no route point.
                Assert.Equal(("", "YENI BAKKAL", "İSTANBUL", "FATİH", "28.9784"), (visit.CustomerCode, visit.CustomerName, visit.City, visit.Town, visit.Longtitude));
                Assert.Empty(device.Store.All<RouteCompletion>());
                screen = device.Run("tap RAPORLAR", "tap DİĞER RAPORLAR", "tap PLASİYER GPS RAPOR", "tap Görüntüle");
                Assert.Contains("== Plasiyer Konum Bilgisi (SalesmanGPSReport)", screen);
                // The report lists the visit with its time and coordinates.
                Assert.Contains("-Ziyaret - Saat : ", screen);
                Assert.Contains("YENI BAKKAL (41.0082,28.9784)", screen);
            }
        }

        [Fact]
        public void Offline_visits_are_listed_untransferred_then_sent_and_listed_from_the_server_with_detail_and_map()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // With the server down, both visits stay on the phone and the counter shows 2.
                device.StopServer();
                device.Run("tap ZİYARET", "tap MEVCUT CARİ / HESAP", "row lstCustomerCard Yıldız", "type txtNotes Siparis konusuldu", "tap btnSaveVisit", "answer Kaydet");
                var screen = device.Run("tap ZİYARET", "tap YENİ CARİ / HESAP", "answer Devam Et", "type txtCustomerName YENI BAKKAL", "tap btnSaveVisit", "answer Kaydet");
                Assert.Contains("label: GÜNCELLEME(2)", screen);
                screen = device.Run("tap btnMenu", "tap TRANSFER EDİLMEYEN ZİYARETLER");
                Assert.Contains("list lstVisitList: 2 rows", screen);
                // A visit without a customer code is marked as a new customer.
                Assert.Contains("( YENİ MÜŞTERİ ) YENI BAKKAL", screen);

                device.StartServer();
                screen = device.Run("back", "tap GÜNCELLEME(2)", "tap CİHAZDAKİ VERİLERİ GÖNDER");
                Assert.Contains("label: ZİYARET FİŞLERİ ( 2 )", screen);
                screen = device.Run("tap ZİYARET FİŞLERİ ( 2 )", "answer Transfer Et");
                Assert.Contains("toast: Tüm ziyaretlerin transfer işlemi başarıyla tamamlandı.", screen);
                Assert.Contains("label: ZİYARET FİŞLERİ ( 0 )", screen);
                // One transfer sends both visits.
                Assert.Equal(2, device.Store.All<VisitRow>().Count);

                // The history list comes from the server, with dates shown as dd.MM.yyyy.
                screen = device.Run("back", "back", "tap ZİYARET", "tap GEÇMİŞ    / ZİYARETLER");
                Assert.Contains("list lstVisitList: 2 rows", screen);
                Assert.Contains("[0] YILDIZ MARKET LTD. ŞTİ. | Başlangıç : " + DateTime.Today.ToString("dd.MM.yyyy"), screen);
                screen = device.Run("row lstVisitList 0", "answer İncele");
                Assert.Contains("== popup popVisitDetail", screen);
                Assert.Contains("label: Siparis konusuldu", screen);
                // The second row is the prospect, whose saved position is shown on the map.
                screen = device.Run("tap Kapat", "row lstVisitList 1", "answer Konumu Gör");
                Assert.Contains("== Konum Bilgisi (CustomerMap)", screen);
                Assert.Contains("map: 41.0082,28.9784", screen);
            }
        }

        [Fact]
        public void Visit_from_the_customer_detail_is_kept_once_when_resent_and_listed_only_to_its_own_salesman()
        {
            using (var device = new Device())
            {
                device.StartSession("ahmet");
                // A visit by another salesman, S000, is added on the server first, and the history
                // list later must not show it.
                device.Store.Use(db => db.Insert(new VisitRow { StartDate = Today, StartTime = "09:00", CompanyID = 1, SalesmanCode = "S000", SalesmanName = "Demo", CustomerName = "BAŞKA MÜŞTERİ", Status = 2 }));
                var screen = device.Run("tap CARİ HESAP", "type txtSearchBar Yıldız", "tap btnSearch", "row lstCustomerCard Yıldız", "answer Detaylı Bilgi", "tap İşlemler", "tap ZİYARET");
                Assert.Contains("entry txtCustomerName: YILDIZ MARKET LTD. ŞTİ. (disabled)", screen);
                screen = device.Run("tap btnSaveVisit", "answer Kaydet");
                Assert.Contains("toast: Ziyaret transfer işlemi başarıyla tamamlandı.", screen);
                device.Phone.Invoke(() =>
                {
                    using (var db = new SoldaVel.Mobile.SQLiteManager.Visit.VisitLocalDB())
                    {
                        // Setting Status back to 1 makes the already sent visit count as unsent,
                        // as GÜNCELLEME(1) then shows.
                        var sent = db.GetVisit(1);
                        sent.Status = 1;
                        db.Update(sent, out _);
                    }
                });
                screen = device.Run("back", "tap GÜNCELLEME(1)", "tap CİHAZDAKİ VERİLERİ GÖNDER", "tap ZİYARET FİŞLERİ ( 1 )", "answer Transfer Et");
                Assert.Contains("toast: Ziyaret transfer işlemi başarıyla tamamlandı.", screen);
                // The resend leaves a single S001 row, so the server keeps the visit once.
                Assert.Single(device.Store.All<VisitRow>(), v => v.SalesmanCode == "S001");

                screen = device.Run("back", "back", "tap ZİYARET", "tap GEÇMİŞ    / ZİYARETLER");
                // Only ahmet's own visit is listed.
                Assert.Contains("list lstVisitList: 1 rows", screen);
                Assert.DoesNotContain("BAŞKA MÜŞTERİ", screen);
            }
        }
    }
}
