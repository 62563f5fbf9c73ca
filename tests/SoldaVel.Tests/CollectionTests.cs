/*
 * Drives the phone app through the collection and payment screens with scripted commands, then
 * checks totals, lines, customer balances, receipts and route points in the returned screen text
 * and in device.Store. Each test builds its own Device, starts a session and feeds device.Run
 * strings such as tap, type, row, pick and answer. The helpers below read balances and the newest
 * collection from the store, switch the phone to offline saving, and replay the common
 * cash-and-cheque entry and the save menu. Offline saves stay on the phone until they are pushed
 * from the send-data screen or from the untransferred list.
 */
using System;
using System.IO;
using System.Linq;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class CollectionTests
    {
        /// <summary>
        /// Customer codes used throughout. Yildiz is on the day's route, since the first test ticks
        /// its route point, and Trakya is used only in the payment test.
        /// </summary>
        const string Yildiz = "120.01.001", Trakya = "320.01.001";

        /// <summary>
        /// Reads MAINBALANCE for the card with this code from the store. First throws if no card
        /// has the code, so a wrong constant fails the test.
        /// </summary>
        static double Balance(Device d, string code) => d.Store.Use(db => db.Table<eCustomerCardDefination>().Where(c => c.CODE == code).First().MAINBALANCE);

        /// <summary>
        /// Returns the collection with the highest ID, which the tests take as the one just
        /// written. It is called only after a save or a transfer.
        /// </summary>
        static CollectionRow Last(Device d) => d.Store.Use(db => db.Table<CollectionRow>().OrderByDescending(c => c.ID).First());

        /// <summary>
        /// UsageType 1 makes a save keep the fiche on the phone. The toast is Fiş başarıyla
        /// kaydedildi and no transfer happens until the fiche is sent later.
        /// </summary>
        static void Offline(Device d) => d.Phone.Invoke(() => sData.LocalDb.UsageType = 1);

        /// <summary>
        /// Adds cash of 150,50 and a cheque of 200 with bond number 12345 for the Yildiz customer,
        /// then taps Toplam, so the total reads 350.50. When open is false, the caller has already
        /// opened the new-collection screen and checked that output itself.
        /// </summary>
        static string CashAndCheque(Device d, bool open = true)
        {
            if (open)
                d.Run("tap TAHSİLAT", "tap YENİ TAHSİLAT");
            return d.Run("row lstCustomerCard " + Yildiz, "type txtTotal 150,50", "tap Ekle", "pick PickerProcessType Çek", "type txtTotal 200", "type txtCheckBondNumber 12345", "tap Ekle", "tap Toplam");
        }

        /// <summary>
        /// Saves through the general menu and confirms the Kaydet dialog. Whether the save also
        /// transfers depends on UsageType.
        /// </summary>
        static string Save(Device d) => d.Run("tap imgGeneralMenu", "tap imgSaveCollectionFiche", "answer Kaydet");

        /// <summary>
        /// With route tracking on, the new-collection list shows the 6 route customers. The save
        /// prints and transfers, lowers the balance by 350.50 and stores a K01 cash line and a K04
        /// cheque line. It also ticks the Yildiz route point both in the phone's route list and as
        /// one RouteCompletion row in the store.
        /// </summary>
        [Fact]
        public void A_collection_of_cash_and_cheque_is_totalled_saved_sent_and_ticks_the_route_point()
        {
            using (var device = new Device())
            {
                device.StartSession();
                // Set before the screens open, so the customer list is limited to the route and
                // gives the 6 rows asserted below.
                device.Phone.Invoke(() => sData.ActiveUser.AuthorizationDetail.RootTracking = true);
                double before = Balance(device, Yildiz);

                Assert.Contains("list lstCustomerCard: 6 rows", device.Run("tap TAHSİLAT", "tap YENİ TAHSİLAT"));
                var screen = CashAndCheque(device, false);
                // The amount is typed as 150,50 with a comma, yet the total label shows 350.50
                // with a point, while each line keeps the comma form.
                Assert.Contains("label: Toplam Tutar: 350.50", screen);
                Assert.Contains("[0] İşlem Cinsi: Nakit (Merkez Kasa  ) | TUTAR : 150,50", screen);
                Assert.Contains("[1] İşlem Cinsi: Çek (Müşteri Çekleri Portföyü  ) | TUTAR : 200,00", screen);

                screen = Save(device);
                Assert.Contains("== Yazdırma İşlemleri (PrintCollection)", screen);
                Assert.Contains("toast: Tahsilat transfer işlemi başarıyla tamamlandı.", screen);
                var sent = Last(device);
                // COLLECTIONTYPE 1 with serial DTH marks a collection. The payment test expects 0
                // and DOD instead.
                Assert.Equal((Yildiz, 1, 350.50, "DTH"), (sent.CUSTOMER_CODE, sent.COLLECTIONTYPE, sent.GENERAL_TOTAL, sent.DOCUMENT_SERIAL));
                var lines = device.Store.Use(db => db.Table<CollectionLineRow>().Where(l => l.FicheID == sent.ID).ToList());
                // Each line is flattened to its type, card, invariant total and bond number, so
                // 150.50 prints as 150.5. A missing bond number leaves a trailing space, which
                // Trim removes. Sorting makes the check independent of line order.
                Assert.Equal(new[] { "0 K01 150.5", "1 K04 200 12345" }, lines.Select(l => (l.CHA_CINSI + " " + l.CARD_CODE + " " + l.TOTAL.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + l.CHECK_BOND_NUMBER).Trim()).OrderBy(s => s));
                // A collection lowers the customer balance, so the new balance is before minus
                // 350.50, compared to 2 decimal places.
                Assert.Equal(before - 350.50, Balance(device, Yildiz), 2);

                // Reads today's route list on the phone side. Single throws unless exactly one
                // entry carries the Yildiz code.
                Assert.True(device.Phone.Invoke(() => new SoldaVel.Mobile.SQLiteManager.Rota.RotaLocalDB().GetRootList(DateTime.Today).Single(r => r.CustomerCode == Yildiz).isCompleted));
                Assert.Equal(1, device.Store.Use(db => db.Table<RouteCompletion>().Where(r => r.CustomerCode == Yildiz).Count()));
            }
        }

        /// <summary>
        /// A payment offers only cash. The card field opens a list, and each selection replaces the
        /// card code, so picking K03 and then K02 leaves K02. Entries of 1000 and 50 total
        /// 1,050.00, and the saved fiche raises the balance by that amount.
        /// </summary>
        [Fact]
        public void A_cash_payment_from_a_picked_cash_card_raises_the_balance()
        {
            using (var device = new Device())
            {
                device.StartSession();
                double before = Balance(device, Trakya);
                var screen = device.Run("tap TAHSİLAT", "tap YENİ ÖDEME", "row lstCustomerCard " + Trakya);
                Assert.Contains("== Trakya Un ve Gıda San. A.Ş. - ÖDEME (pageCollection)", screen);
                Assert.Contains("picker PickerProcessType: Nakit (1 items)", screen);

                Assert.Contains("[1] K02 | Araç Kasası 34 ABC 12", device.Run("tap txtCardCode"));
                Assert.Contains("entry txtCardCode: K03", device.Run("row lstCardList K03", "tap btnSelect"));
                Assert.Contains("entry txtCardCode: K02", device.Run("tap txtCardCode", "row lstCardList K02", "tap btnSelect"));
                device.Run("type txtTotal 1000", "tap Ekle", "type txtTotal 50", "tap Ekle");
                Assert.Contains("label: Toplam Tutar: 1,050.00", device.Run("tap Toplam"));
                Assert.Contains("toast: Tahsilat transfer işlemi başarıyla tamamlandı.", Save(device));

                var sent = Last(device);
                // Payments are saved with COLLECTIONTYPE 0 and serial DOD, where collections use 1
                // and DTH.
                Assert.Equal((Trakya, 0, 1050.0, "DOD"), (sent.CUSTOMER_CODE, sent.COLLECTIONTYPE, sent.GENERAL_TOTAL, sent.DOCUMENT_SERIAL));
                Assert.Equal(before + 1050, Balance(device, Trakya), 2);
            }
        }

        /// <summary>
        /// Offline, the save keeps the fiche on the phone: the balance does not change and the
        /// untransferred list shows document number 0. Sending from the update screen transfers it,
        /// drops the counter to 0 and lowers the balance. The server list then shows the stored
        /// date and number, and the untransferred list is empty.
        /// </summary>
        [Fact]
        public void An_offline_collection_is_listed_untransferred_sent_by_SendData_and_listed_from_the_server()
        {
            using (var device = new Device())
            {
                device.StartSession();
                Offline(device);
                double before = Balance(device, Yildiz);
                CashAndCheque(device);
                var screen = Save(device);
                Assert.Contains("toast: Fiş başarıyla kaydedildi", screen);
                // No transfer toast appears, because an offline save only stores the fiche
                // locally.
                Assert.DoesNotContain("transfer", screen);

                screen = device.Run("back", "tap TAHSİLAT", "tap TRANSFER EDİLMEYENLER");
                Assert.Contains("[0] Cari Ünvan : Yıldız Market Ltd. Şti. | TAHSİLAT | Tarih : " + DateTime.Today.ToString("yyyy-MM-dd") + " | Fiş No : DTH | 0 | Tutar : 350,50", screen);
                Assert.Equal(before, Balance(device, Yildiz));

                // The ( 1 ) in the button text counts fiches waiting on the phone; after Transfer
                // Et the label reads ( 0 ).
                screen = device.Run("back", "tap GÜNCELLEME(1)", "tap CİHAZDAKİ VERİLERİ GÖNDER", "tap TAHSİLAT/ÖDEME FİŞLERİ ( 1 )", "answer Transfer Et");
                Assert.Contains("toast: Tahsilat transfer işlemi başarıyla tamamlandı.", screen);
                Assert.Contains("label: TAHSİLAT/ÖDEME FİŞLERİ ( 0 )", screen);
                var sent = Last(device);
                Assert.Equal(before - 350.50, Balance(device, Yildiz), 2);

                screen = device.Run("back", "back", "tap TAHSİLAT", "tap TAHSİLAT LİSTESİ");
                // Where the offline row showed number 0, this row must show the DOCUMENT_NUMBER
                // and DATE of the stored row.
                Assert.Contains("[0] Cari Ünvan : Yıldız Market Ltd. Şti. | TAHSİLAT | Tarih : " + sent.DATE + " | Fiş No : DTH | " + sent.DOCUMENT_NUMBER + " | Tutar : 350,50", screen);
                Assert.Contains("| ÖDEME |", screen);
                // İncele shows the line breakdown with points as decimal separators, unlike the
                // comma amounts in the list rows.
                Assert.Contains("Nakit Merkez Kasa  : 150.50 / Çek Müşteri Çekleri Portföyü 12345 : 200.00 / Toplam : 350.50", device.Run("row lstCollectionList 0", "answer İncele"));
                Assert.Contains("list lstCollectionList: 0 rows", device.Run("answer Tamam", "back", "tap TAHSİLAT", "tap TRANSFER EDİLMEYENLER"));
            }
        }

        /// <summary>
        /// After a save, local printing writes one PDF whose words must include the customer code,
        /// part of the name, the bond number and the total. Sharing reports the PDF's byte count,
        /// Bluetooth printing writes a text receipt under the phone folder, and e-mail writes one
        /// .eml with a PDF part into the outbox.
        /// </summary>
        [Fact]
        public void A_receipt_prints_as_pdf_over_bluetooth_shares_and_goes_by_email()
        {
            using (var device = new Device())
            {
                device.StartSession();
                CashAndCheque(device);
                Save(device);
                Assert.Contains("toast: Tahsilat makbuzu Merkez Ofis Yazıcısı yazıcısına gönderildi (1 kopya).", device.Run("tap btnLocalPrint"));
                string text;
                // Single fails if printing produced no file or more than one. PdfPig's words are
                // joined with spaces, so the checks below do not depend on page layout.
                using (var doc = UglyToad.PdfPig.PdfDocument.Open(Directory.GetFiles(Path.Combine(device.Store.DataFolder, "printed"), "*.pdf").Single()))
                    text = string.Join(" ", doc.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                foreach (var part in new[] { Yildiz, "Yıldız", "12345", "350,50" })
                    Assert.Contains(part, text);

                Assert.Matches(@"share Tahsilat Makbuzu\.pdf \(\d+ bytes\)", device.Run("tap btnShareDocument"));
                // Switches to the mobile printer and picks the first printer in the list before
                // printing over Bluetooth.
                device.Run("pick SegPrinterType Mobil Yazıcı", "pick PickerBluetoothPrinterList 0", "tap btnBluetoothPrint");
                var receipt = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(device.Folder, "phone", "bluetooth"))));
                // The receipt header holds the DTH serial, a document number and today's date in
                // dd.MM.yyyy form.
                Assert.Matches(@"DTH \d+ +" + DateTime.Today.ToString("dd.MM.yyyy"), receipt);
                // Each line shows the type, a date and the amount with a point, followed by one or
                // more newlines, and the block ends with TOPLAM 350.50.
                Assert.Matches(@"Nakit +\d\d\.\d\d\.\d{4} +150\.50\n+Çek +\d\d\.\d\d\.\d{4} +200\.00\n+TOPLAM +350\.50", receipt);

                var screen = device.Run("pick SegPrinterType E-Mail", "type txtEmailAddress ali@example.com", "tap btnSendEmail");
                Assert.Contains("toast: E-posta gönderildi: ali@example.com", screen);
                var eml = File.ReadAllText(Directory.GetFiles(Path.Combine(device.Store.DataFolder, "outbox"), "*.eml").Single());
                Assert.Contains("To: ali@example.com", eml);
                Assert.Contains("Content-Type: application/pdf", eml);
            }
        }

        /// <summary>
        /// Offline, an empty amount and an empty fiche are refused, and the unfinished collection
        /// blocks a new payment until it is completed. The 75 entry is saved locally, and sending
        /// it with the server stopped fails and keeps the row. After a restart it is edited with 25
        /// more and sent, so the stored total is 100.
        /// </summary>
        [Fact]
        public void Mistakes_are_refused_an_open_collection_is_finished_first_and_an_unsent_one_is_corrected_and_sent()
        {
            using (var device = new Device())
            {
                device.StartSession();
                Offline(device);
                Assert.Contains("toast: Tutar boş bırakılamaz", device.Run("tap TAHSİLAT", "tap YENİ TAHSİLAT", "row lstCustomerCard " + Yildiz, "tap Ekle"));
                Assert.Contains("toast: Fiş listesi boş.", device.Run("tap Toplam", "tap imgGeneralMenu", "tap imgSaveCollectionFiche", "answer Kaydet"));

                // The refused save left the collection open, so starting a payment shows an alert,
                // and Tamam returns to that collection's page for the same customer.
                var screen = device.Run("back", "tap TAHSİLAT", "tap YENİ ÖDEME");
                Assert.Contains("alert Uyarı !: TAHSİLAT fişi bulundu. Öncelikle bu fişi tamamlayın.", screen);
                Assert.Contains("== Yıldız Market Ltd. Şti. - TAHSİLAT (pageCollection)", device.Run("answer Tamam"));
                device.Run("type txtTotal 75", "tap Ekle", "tap Toplam");
                Save(device);

                // The server is stopped only after the local save, so it is the Gönder send that
                // meets the missing server.
                device.StopServer();
                screen = device.Run("back", "tap TAHSİLAT", "tap TRANSFER EDİLMEYENLER", "row lstCollectionList 0", "answer Gönder");
                Assert.Contains("toast: Sunucu bağlantısı sağlanamadı.", screen);
                Assert.Contains("list lstCollectionList: 1 rows", screen);
                device.StartServer();
                // Düzenle reopens the saved fiche, and the 25 added next joins the earlier 75.
                Assert.Contains("== Yıldız Market Ltd. Şti. - TAHSİLAT (pageCollection)", device.Run("row lstCollectionList 0", "answer Düzenle"));
                device.Run("type txtTotal 25", "tap Ekle", "tap Toplam");
                Save(device);
                Assert.Contains("list lstCollectionList: 0 rows", device.Run("back", "tap TAHSİLAT", "tap TRANSFER EDİLMEYENLER", "row lstCollectionList 0", "answer Gönder"));
                // 75 + 25 = 100, which shows that the edit kept the first line instead of
                // replacing it.
                Assert.Equal(100, Last(device).GENERAL_TOTAL);
            }
        }
    }
}
