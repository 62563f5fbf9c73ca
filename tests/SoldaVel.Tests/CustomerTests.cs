/*
 * Checks the customer screens of the phone app through scripted device.Run commands, mostly in a
 * demo session. The tests cover the list with its search and route filtering, the fallback without
 * the server, the detail tabs with their call, text, mail and map actions, position updates, new
 * cards saved online and offline, and last prices inside a sales document. NewCard and Detail
 * replay the common command sequences. Results are checked in the returned screen text and in
 * device.Store, and static StandInDevice values are put back after a test changes them.
 */
using System.Linq;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Tests.Support;
using Xamarin.Essentials;
using Xunit;

namespace SoldaVel.Tests
{
    public class CustomerTests
    {
        /// <summary>
        /// The nine steps of a new card. The fifth, tap imgUpdateGps, fills the address and GPS
        /// from the StandInDevice position and placemark, which is why one test runs Take(5) and
        /// Skip(5) separately to read the fields in between. The name is used only in the second
        /// step.
        /// </summary>
        static string[] NewCard(string name) => new[] { "tap btnNewCustomer", "type txtCustomerName " + name, "type txtCustomerTaxOffice Kadıköy",
            "type txtCustomerTaxNumber 1234567890", "tap imgUpdateGps", "type txtCustomerTel1 0216 555 44 33", "type txtCustomerAuthorizedName Ali",
            "type txtCustomerAuthorizedSurname Deniz", "tap imgSaveCustomer" };

        /// <summary>
        /// Opens the customer list, searches for the text, picks the matching row and answers
        /// Detaylı Bilgi to reach the detail page.
        /// </summary>
        static string Detail(Device device, string customer) => device.Run("tap CARİ HESAP", "type txtSearchBar " + customer, "tap btnSearch", "row lstCustomerCard " + customer, "answer Detaylı Bilgi");

        /// <summary>
        /// The demo user sees 12 customers. Typing çay filters to one row without the search
        /// button, while 120.02 with the button gives two rows and a count label. A row with
        /// foreign-currency balances lists TL, USD and EUR after its total.
        /// </summary>
        [Fact]
        public void Customer_list_shows_the_customers_and_narrows_on_a_search()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap CARİ HESAP");
                Assert.Contains("list lstCustomerCard: 12 rows", screen);
                Assert.Contains("Yıldız Market Ltd. Şti. | Kod : 120.01.001 | Bakiye : 18,450.75", screen);
                Assert.Contains("Marmara Otel İşletmeleri A.Ş. | Kod : 120.01.007 | Bakiye : 56,300.00 | TL : 56,300.00  USD : 800.00  EUR : 350.00", screen);

                screen = device.Run("type txtSearchBar çay");
                Assert.Contains("list lstCustomerCard: 1 rows", screen);
                Assert.Contains("Karadeniz Çay Üretim Ltd. Şti. | Kod : 320.01.002", screen);

                screen = device.Run("type txtSearchBar 120.02", "tap btnSearch");
                Assert.Contains("list lstCustomerCard: 2 rows", screen);
                Assert.Contains("label: Toplam 2 kayıt", screen);
            }
        }

        /// <summary>
        /// With RootTracking on, the list holds 6 customers, from 120.01.001 at index 0 to
        /// 120.01.006 at index 5, yet a search still finds 120.01.008 outside them. Adding
        /// OrderRootTracking with UsageType 1 narrows the reopened list to one row.
        /// </summary>
        [Fact]
        public void Customer_list_follows_the_days_route_unless_searching_off_route()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.Phone.Invoke(() => sData.ActiveUser.AuthorizationDetail.RootTracking = true);
                var screen = device.Run("tap CARİ HESAP");
                Assert.Contains("list lstCustomerCard: 6 rows", screen);
                Assert.Contains("[0] Yıldız Market Ltd. Şti. | Kod : 120.01.001", screen);
                Assert.Contains("[5] Kardeşler Şarküteri | Kod : 120.01.006", screen);

                screen = device.Run("type txtSearchBar Ege", "tap btnSearch");
                Assert.Contains("[0] Ege Büfe | Kod : 120.01.008", screen);

                device.Phone.Invoke(() => { sData.ActiveUser.AuthorizationDetail.OrderRootTracking = true; sData.LocalDb.UsageType = 1; });
                screen = device.Run("back", "tap CARİ HESAP");
                Assert.Contains("list lstCustomerCard: 1 rows", screen);
                Assert.Contains("[0] Yıldız Market Ltd. Şti. | Kod : 120.01.001", screen);
            }
        }

        /// <summary>
        /// With the server stopped, the default mode still lists 12 customers from the phone and
        /// says it is working offline. After UsageType is set to 0, a refresh reports no connection
        /// and 0 records.
        /// </summary>
        [Fact]
        public void Without_the_server_the_hybrid_list_falls_back_to_the_device_and_the_online_list_stays_empty()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.StopServer();
                var screen = device.Run("tap CARİ HESAP");
                Assert.Contains("list lstCustomerCard: 12 rows", screen);
                Assert.Contains("toast: Offline çalışıyorsunuz.", screen);

                device.Phone.Invoke(() => sData.LocalDb.UsageType = 0);
                screen = device.Run("refresh lstCustomerCard");
                Assert.Contains("toast: Sunucu bağlantısı sağlanamadı.", screen);
                Assert.Contains("label: Toplam 0 kayıt.", screen);
            }
        }

        /// <summary>
        /// The detail page opens on the Genel tab, one of six. Analiz writes the balance as
        /// 18.450,75 with Turkish separators, where Genel shows 18,450.75. The monthly chart
        /// carries six entries split by comma and space, one of them for the current month.
        /// </summary>
        [Fact]
        public void Customer_detail_tabs_show_the_card_addresses_contacts_risk_and_charts()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = Detail(device, "Yıldız");
                Assert.Contains("== Yıldız Market Ltd. Şti. (pageCustomerDetail)", screen);
                Assert.Contains("tabs: *Genel* | İletişim | Yetkililer | Analiz | Grafikler | İşlemler", screen);
                Assert.Contains("label: 9480012345", screen);
                Assert.Contains("label: 18,450.75\nlabel: E-FATURA\nlabel: :\nlabel: EVET", screen);

                Assert.Contains("ADRES NO: 1 | Caferağa Mah. Moda Cad. No:45    İstanbul  Kadıköy | TELEFON 1 | : | 02163451200 | GPS (KONUM) | : | 40.9876 | 29.0265", device.Run("tap İletişim"));
                Assert.Contains("Satın Alma Müdürü | Hakan Yıldız | TELEFON | 05320012345 | E-MAIL | siparis@yildizmarket.com.tr", device.Run("tap Yetkililer"));
                screen = device.Run("tap Analiz");
                Assert.Contains("Cari hesap bakiyesi | : | 18.450,75", screen);
                Assert.Contains("label: TOPLAM RİSKİ", screen);

                screen = device.Run("tap Grafikler");
                Assert.Contains("chart ChartTop10Customers: En Fazla Tercih Edilen 5 Ürün | ", screen);
                // First throws if the screen has no line for the monthly chart.
                var months = screen.Split('\n').First(l => l.StartsWith("chart ChartSalesPerMonth: Aylık Satış Toplamları | "));
                Assert.Equal(6, months.Split(", ").Length);
                Assert.Contains(CustomerMonth(System.DateTime.Today), months);

                screen = device.Run("tap İşlemler");
                Assert.Contains("label: SATIŞ FATURASI", screen);
                Assert.Contains("label: TAHSİLAT", screen);
                Assert.Contains("== Ziyaret (VisitPage)", device.Run("tap ZİYARET"));
            }
        }

        /// <summary>
        /// Builds the label of one chart entry: day.Month - 1 indexes the twelve Turkish month
        /// names, so March gives Mart, followed by a space, the year and " = ". The value after the
        /// label is not checked.
        /// </summary>
        static string CustomerMonth(System.DateTime day) => new[] { "Ocak", "Şubat", "Mart", "Nisan", "Mayıs", "Haziran", "Temmuz", "Ağustos", "Eylül", "Ekim", "Kasım", "Aralık" }[day.Month - 1] + " " + day.Year + " = ";

        /// <summary>
        /// Each contact action prints a line naming the action and its target: call with the
        /// address phone, map with latitude,longitude, sms with the authorized person's phone, and
        /// email with their address.
        /// </summary>
        [Fact]
        public void Phone_calls_texts_mails_and_maps_from_the_detail()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                Detail(device, "Yıldız");
                Assert.Contains("call 02163451200", device.Run("tap İletişim", "tap TELEFON 1", "answer Ara"));
                Assert.Contains("map 40.9876,29.0265", device.Run("tap Location.png"));
                Assert.Contains("sms 05320012345", device.Run("tap Yetkililer", "tap TELEFON", "answer Mesaj Gönder"));
                Assert.Contains("email to siparis@yildizmarket.com.tr", device.Run("tap E-MAIL"));
            }
        }

        [Fact]
        public void Updating_an_address_position_stores_the_phones_gps_on_the_server()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // StandInDevice fields are static and shared by all tests, so the finally block
                // puts back 41.0082 and 28.9784, their starting values, even when an assert fails.
                StandInDevice.Latitude = 40.9901;
                StandInDevice.Longitude = 29.0301;
                try
                {
                    Detail(device, "Yıldız");
                    var screen = device.Run("tap İletişim", "tap changeCompany.png");
                    Assert.Contains("alert Uyarı: Müşteri konum bilgileri güncellenecektir. Emin misiniz ? [Güncelle] [Vazgeç]", screen);
                    screen = device.Run("answer Güncelle");
                    Assert.Contains("toast: Adres konumu güncellendi.", screen);
                    Assert.Contains("GPS (KONUM) | : | 40.9901 | 29.0301", screen);
                }
                finally
                {
                    StandInDevice.Latitude = 41.0082;
                    StandInDevice.Longitude = 28.9784;
                }
                var address = device.Store.All<eCustomerAddress>().Single(a => a.CLIENTCODE == "120.01.001");
                // The stored coordinates are strings and must match the position set above.
                Assert.Equal(("40.9901", "29.0301"), (address.LATITUTE, address.LONGITUDE));
            }
        }

        /// <summary>
        /// An online save takes the code 120.01.009 from the server, and the card, address and
        /// authorized person all land in the store under that code, with demo as the route user.
        /// E-FATURA SORGULA with a known tax number fills the title and switches on the e-invoice
        /// flag.
        /// </summary>
        [Fact]
        public void New_customer_saved_online_gets_the_servers_code_and_appears_in_the_list()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.Run("tap CARİ HESAP");
                // Take(5) stops after imgUpdateGps, so the address and GPS entries can be read
                // before saving; the GPS field joins latitude and longitude with ~.
                var screen = device.Run(NewCard("Deniz Balıkçılık Ltd. Şti.").Take(5).ToArray());
                Assert.Contains("entry txtCustomerAddress1: ALEMDAR DİVAN YOLU CADDESİ", screen);
                Assert.Contains("entry txtCustomerGPS: 41.0082~28.9784", screen);
                // Skip(5) drops the name step, so the empty argument has no effect and the name
                // typed earlier is the one saved.
                screen = device.Run(NewCard("").Skip(5).ToArray());
                Assert.Contains("toast: Cari kart kaydedildi. Kod : 120.01.009", screen);

                screen = device.Run("refresh lstCustomerCard");
                Assert.Contains("Deniz Balıkçılık Ltd. Şti. | Kod : 120.01.009 | Bakiye : 0.00", screen);

                var card = device.Store.All<eCustomerCardDefination>().Single(c => c.CODE == "120.01.009");
                Assert.Equal(("Deniz Balıkçılık Ltd. Şti.", "1234567890", "demo"), (card.DEFINITION_, card.TAXNR, card.ROOT_USERCODE));
                var address = device.Store.All<eCustomerAddress>().Single(a => a.CLIENTCODE == "120.01.009");
                // City and town come upper-cased from the placemark, and the phone typed as 0216
                // 555 44 33 is stored without spaces.
                Assert.Equal(("İSTANBUL", "FATİH", "02165554433", "41.0082"), (address.CITY, address.TOWN, address.TELNRS1, address.LATITUTE));
                Assert.Contains(device.Store.All<eCustomerAuthorized>(), a => a.CUSTOMERCODE == "120.01.009" && a.NAME == "Ali" && a.SURNAME == "Deniz");

                screen = device.Run("tap btnNewCustomer", "type txtCustomerTaxNumber 5510078243", "tap E-FATURA SORGULA");
                Assert.Contains("entry txtCustomerName: KUZEY TOPTAN PAZARLAMA A.Ş.", screen);
                Assert.Contains("switch rbEinvoiceUser: on", screen);
            }
        }

        /// <summary>
        /// A card without a title is refused with a toast, the page stays open, and the store still
        /// holds 12 cards.
        /// </summary>
        [Fact]
        public void A_customer_without_a_title_is_not_saved()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap CARİ HESAP", "tap btnNewCustomer", "type txtCustomerTaxOffice Kadıköy", "tap imgSaveCustomer");
                Assert.Contains("toast: Cari ünvan boş bırakılamaz.", screen);
                Assert.Contains("== Yeni Cari Kart (NewCustomer)", screen);
                Assert.Equal(12, device.Store.All<eCustomerCardDefination>().Count);
            }
        }

        /// <summary>
        /// Offline, the card is saved on the phone with a code starting M-, and the store still
        /// holds 12 cards. A visit for it is then sent from the update screen, and that transfer
        /// also carries the card: the store gains it as 120.01.009 with its address, and the
        /// phone's local customer table ends up empty.
        /// </summary>
        [Fact]
        public void New_customer_saved_offline_is_sent_by_SendData()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.Phone.Invoke(() => sData.LocalDb.UsageType = 1);
                device.Run("tap CARİ HESAP");
                var screen = device.Run(NewCard("Deniz Balıkçılık"));
                Assert.Contains("toast: Cari kart başarıyla eklendi.", screen);
                screen = device.Run("refresh lstCustomerCard");
                Assert.Contains("Deniz Balıkçılık | Kod : M-", screen);
                Assert.Equal(12, device.Store.All<eCustomerCardDefination>().Count);

                device.Run("row lstCustomerCard Deniz Balıkçılık", "answer Detaylı Bilgi", "tap İşlemler", "tap ZİYARET",
                    "pick PickerVisitType 0", "pick PickerDepartment 0", "tap btnSaveVisit", "answer Kaydet", "back");
                screen = device.Run("tap GÜNCELLEME(1)", "tap CİHAZDAKİ VERİLERİ GÖNDER", "tap ZİYARET FİŞLERİ ( 1 )", "answer Transfer Et");
                Assert.Contains("toast: Ziyaret transfer işlemi başarıyla tamamlandı.", screen);

                var card = device.Store.All<eCustomerCardDefination>().Single(c => c.DEFINITION_ == "Deniz Balıkçılık");
                Assert.Equal("120.01.009", card.CODE);
                Assert.Equal("İSTANBUL", device.Store.All<eCustomerAddress>().Single(a => a.CLIENTCODE == card.CODE).CITY);
                // CustomerCard is disposable, so it is created and disposed inside the phone-side
                // call; a count of 0 means no local card is left after sending.
                Assert.Equal(0, device.Phone.Invoke(() => { using (var local = new SoldaVel.Mobile.SQLiteManager.Customer.CustomerCard()) return local.GetAllCustomer().Count; }));
            }
        }

        /// <summary>
        /// In a session for another user, an item is looked up by barcode in a sales invoice. The
        /// popup lists the customer's last sale of it, dated twelve days before today, and closing
        /// the popup leads to the item line page with its last-prices label.
        /// </summary>
        [Fact]
        public void Customers_last_prices_open_with_an_item_in_a_sales_document()
        {
            using (var device = new Device())
            {
                device.StartSession("ahmet");
                Detail(device, "Yıldız");
                var screen = device.Run("tap İşlemler", "tap SATIŞ FATURASI", "tap Ürün Ara", "tap Barkod", "type txtSearchByBarcode 8691234500019", "tap btnSearchByBarcode");
                Assert.Contains("== popup CustomerLastPrice", screen);
                Assert.Contains("label: SON SATIŞ FİYATLARI", screen);
                Assert.Contains("Yıldız Market Ltd. Şti. | Tarih : " + System.DateTime.Today.AddDays(-12).ToString("yyyy-MM-dd") + " | Miktar : 240.00 | ADET | Brüt Fiyat : 6.50 | Net Fiyat : 6.18 | TL", screen);

                screen = device.Run("tap Kapat");
                Assert.Contains("== Ürün Ekle (ItemLine)", screen);
                Assert.Contains("label: CARİ SON FİYATLAR", screen);
            }
        }
    }
}
