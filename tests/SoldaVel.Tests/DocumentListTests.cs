/*
 * Covers the document lists reached from the main menu. These include sent invoices, order
 * deletion and editing, shared invoices with locking, and confirming or closing orders and offers
 * with reasons. They also cover order tracking, printing and sending, and rules the server
 * enforces. NewInvoice builds a sales invoice through the UI. Last, Open, TodaysOrder and Lines
 * read fiches back from device.Store so rows can be found in the lists by their "Fiş No : serial
 * number" text. Each test owns one Device and calls StartSession first.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class DocumentListTests
    {
        /// <summary>
        /// Turkish culture formats totals as the printed PDF does, with a comma decimal and dot
        /// thousands, e.g. 1234.5 as "1.234,50".
        /// </summary>
        static readonly CultureInfo Tr = new CultureInfo("tr-TR");

        /// <summary>
        /// Builds a sales invoice for customer 120.01.003 with one ST001 line of the given amount.
        /// It stops at the totals menu without saving so each caller chooses how to save, and
        /// returns that menu screen.
        /// </summary>
        static string NewInvoice(Device d, string amount = "10") => d.Run("tap FATURA", "tap SATIŞ FATURASI", "row lstCustomerCard 120.01.003", "row lstCustomerAddress 0", "tap btnSelect",
            "tap Ürün Ara", "type txtSearchByCode ST001", "tap btnSearchByCode", "row lstStockCard ST001", "type txtAmount " + amount, "tap btnAddItem", "back", "tap Toplam", "tap MENÜ");

        /// <summary>
        /// Takes the newest fiche by ID for the given source and customer, i.e. the one just saved.
        /// </summary>
        static FicheRow Last(Device d, int source, string customer) =>
            d.Store.Use(db => db.Table<FicheRow>().Where(f => f.SOURCE == source && f.CUSTOMERCODE == customer).OrderByDescending(f => f.ID).First());

        /// <summary>
        /// Resolves the "demo" user's branch through UserBuilder so only that branch's orders are
        /// returned, newest date first.
        /// </summary>
        static FicheRow[] Open(Device d, int source)
        {
            int branch = UserBuilder.Build(d.Store, "demo").UserDetail.Branch.NR;
            return d.Store.Use(db => db.Table<FicheRow>().Where(f => f.SOURCE == source && f.PURCHASEORSALES == 1 && f.ORDER_STATUS == 1 && f.BRANCH_NR == branch).OrderByDescending(f => f.DATE).ToArray());
        }

        /// <summary>
        /// Dates are yyyy-MM-dd strings, so today's orders match by string equality; ordering by ID
        /// and skipping lets skip 0 and skip 1 return two different orders.
        /// </summary>
        static FicheRow TodaysOrder(Device d, int source, int skip = 0) => Open(d, source).Where(f => f.DATE == System.DateTime.Today.ToString("yyyy-MM-dd")).OrderBy(f => f.ID).Skip(skip).First();

        static FicheLineRow[] Lines(Device d, int ficheId) => d.Store.Use(db => db.Table<FicheLineRow>().Where(l => l.FICHE_ID == ficheId).OrderBy(l => l.LINE_NUMBER).ToArray());

        [Fact]
        public void A_sent_invoice_is_listed_for_today_and_opens_with_its_lines()
        {
            using (var device = new Device())
            {
                device.StartSession();
                NewInvoice(device);
                // Saving and confirming the invoice lands on the print screen.
                Assert.Contains("== Yazdırma İşlemleri (PrintFiche)", device.Run("tap KAYDET", "answer Kaydet"));
                var sent = Last(device, 1, "120.01.003");

                var screen = device.Run("back", "tap FATURA", "tap FATURA / LİSTESİ");
                Assert.Contains("== Transfer Edilen Faturalar (SearchFicheList)", screen);
                Assert.Contains("Akdeniz Süpermarket A.Ş. | 120.01.003", screen);
                Assert.Contains("Fiş No : " + sent.DOCUMENT_SERIAL + " " + sent.DOCUMENT_NUMBER, screen);
                // Selecting a sent invoice opens an action sheet whose full option list is
                // asserted.
                Assert.Contains("sheet Seçim: [Tahsilat] [Düzenle] [İncele] [Yazdır] [Sil] [Fiş Analizi] [Vazgeç]", device.Run("row lstFicheList Fiş No : " + sent.DOCUMENT_SERIAL + " " + sent.DOCUMENT_NUMBER));
                screen = device.Run("answer İncele");
                Assert.Contains("== popup popFicheDetail", screen);
                Assert.Contains("Kod : ST001 | Miktar : 10.00 | ADET", screen);

                // The purchases segment must hide this sales customer; switching back to sales
                // makes the row selectable again.
                screen = device.Run("back", "pick SegFicheTypeControl Alışlar");
                Assert.DoesNotContain("120.01.003", screen);
                Assert.Contains("Fiş Analizi", device.Run("pick SegFicheTypeControl Satışlar", "row lstFicheList Fiş No : " + sent.DOCUMENT_SERIAL + " " + sent.DOCUMENT_NUMBER));
                screen = device.Run("answer Fiş Analizi");
                Assert.Contains("== FATURA KARLILIK DURUMU (ReportPage)", screen);
                Assert.Contains("ST001 | Doğal Kaynak Suyu 0,5 L | 10,00", screen);

                // Moving the begin date back 30 days lists older purchase documents, and the
                // analysis of one of them must return at least one row.
                screen = device.Run("back", "pick SegFicheTypeControl Alışlar", "date dtBeginDate " + System.DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"), "row lstFicheList Fiş No : DAF", "answer Fiş Analizi");
                Assert.Contains("== FATURA KARLILIK DURUMU (ReportPage)", screen);
                Assert.NotEmpty(ReportTests.Rows(screen));
            }
        }

        [Fact]
        public void Transferred_orders_are_edited_and_deleted_on_the_server()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var gone = TodaysOrder(device, 3);
                var edited = TodaysOrder(device, 3, 1);
                device.Run("tap SİPARİŞ", "tap SİPARİŞ / LİSTESİ", "row lstFicheList Fiş No : " + gone.DOCUMENT_SERIAL + " " + gone.DOCUMENT_NUMBER, "answer Sil");
                // The first Sil answers the action sheet and the second confirms, after which the
                // fiche row is gone from the store.
                Assert.Contains("toast: İşlem başarıyla tamamlandı.", device.Run("answer Sil"));
                Assert.Null(device.Store.Use(db => db.Find<FicheRow>(gone.ID)));

                // Edits the second order's first line to amount 12 and stores the temporary line.
                var screen = device.Run("row lstFicheList Fiş No : " + edited.DOCUMENT_SERIAL + " " + edited.DOCUMENT_NUMBER, "answer Düzenle", "tap Liste", "row lstSelectedItems 0", "answer Güncelle",
                    "type txtLineAmount 12", "tap stackSaveTempLine");
                Assert.Contains("MİKTAR : 12.00 ADET", screen);
                Assert.Contains("toast: Fiş başarıyla kaydedildi", device.Run("tap Toplam", "tap MENÜ", "tap KAYDET", "answer Kaydet"));
                var after = device.Store.Use(db => db.Find<FicheRow>(edited.ID));
                // Saving an edited order keeps its document number.
                Assert.Equal(edited.DOCUMENT_NUMBER, after.DOCUMENT_NUMBER);
                Assert.Contains(Lines(device, edited.ID), l => l.AMOUNT == 12);
            }
        }

        [Fact]
        public void A_shared_invoice_is_edited_and_saved_back()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var menu = NewInvoice(device);
                Assert.Contains("label: KAYDET", menu);
                // Saving as a shared fiche stores a CommonFicheRow; the newest by ID is the one
                // just saved.
                Assert.Contains("toast: Ortak fiş başarıyla kaydedildi", device.Run("tap ORTAK FİŞ", "answer Kaydet"));
                var common = device.Store.Use(db => db.Table<CommonFicheRow>().OrderByDescending(f => f.ID).First());

                var screen = device.Run("tap ORTAK FİŞ", "tap ORTAK / FATURALAR");
                Assert.Contains("Akdeniz Süpermarket A.Ş. | 120.01.003", screen);
                device.Run("row lstFicheList 120.01.003", "answer Düzenle");
                // Opening the shared fiche for editing sets LOCKSTATUS to 1.
                Assert.Equal(1, device.Store.Use(db => db.Find<CommonFicheRow>(common.ID)).LOCKSTATUS);
                device.Run("tap Liste", "row lstSelectedItems 0", "answer Güncelle", "type txtLineAmount 15", "tap stackSaveTempLine", "tap Toplam", "tap MENÜ", "tap ORTAK FİŞ");
                Assert.Contains("toast: Ortak fiş başarıyla kaydedildi", device.Run("answer Kaydet"));

                // Saving it back resets LOCKSTATUS to 0 and stores the new amount of 15 on its
                // line.
                Assert.Equal(0, device.Store.Use(db => db.Find<CommonFicheRow>(common.ID)).LOCKSTATUS);
                Assert.Equal(15, device.Store.Use(db => db.Table<CommonLineRow>().Where(l => l.FICHE_ID == common.ID).First()).AMOUNT);
                Assert.Contains("Akdeniz Süpermarket A.Ş. | 120.01.003", device.Run("tap ORTAK FİŞ", "tap ORTAK / FATURALAR"));
            }
        }

        [Fact]
        public void Orders_are_confirmed_and_closed_with_a_reason()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var confirmed = TodaysOrder(device, 3);
                var closed = TodaysOrder(device, 3, 1);
                var screen = device.Run("tap SİPARİŞ", "tap SİPARİŞ / ONAYLAMA", "row lstFicheList Fiş No : " + confirmed.DOCUMENT_SERIAL + " " + confirmed.DOCUMENT_NUMBER, "answer İncele");
                // The confirmation screen offers a close-reason picker with four entries.
                Assert.Contains("picker PickerOrderCloseReason: [Kapatma Nedeni] (4 items)", screen);
                device.Run("toggle swConfirm", "tap btnConfirm");
                Assert.Contains("toast: İşlem başarıyla tamamlandı.", device.Run("answer Kaydet"));
                // Confirming sets isCONFIRMED 1 on every line and marks the fiche header as
                // confirmed.
                Assert.All(Lines(device, confirmed.ID), l => Assert.Equal(1, l.isCONFIRMED));
                Assert.True(device.Store.Use(db => db.Find<FicheRow>(confirmed.ID)).isORDER_CONFIRMED);

                // Closes the second order instead: selects its first line, picks a close reason
                // and saves.
                device.Run("tap Kapat", "row lstFicheList Fiş No : " + closed.DOCUMENT_SERIAL + " " + closed.DOCUMENT_NUMBER, "answer İncele",
                    "row lstItemList 0", "row lstItemList 0", "pick PickerOrderCloseReason Stok yetersiz", "tap btnConfirm", "answer Kaydet", "tap Kapat");
                var line = Lines(device, closed.ID)[0];
                // A closed line has isCONFIRMED 2, the code of the chosen reason, and no remaining
                // amount.
                Assert.Equal(2, line.isCONFIRMED);
                Assert.Equal("K02", line.CLOSEREASON);
                Assert.Equal(0, line.REMAINED_AMOUNT);

                // Picks an open SOURCE 5 fiche dated this year, so the list must be set to Bu Yıl
                // to show it; the reason picked for it is stored as T01.
                var offer = Open(device, 5).First(f => f.DATE.StartsWith(System.DateTime.Today.Year.ToString()));
                screen = device.Run("back", "tap TEKLİF", "tap TEKLİF / ONAYLAMA", "pick SegDateControl Bu Yıl");
                Assert.Contains("== Teklif Onaylama (OrderConfirm)", screen);
                device.Run("row lstFicheList Fiş No : " + offer.DOCUMENT_SERIAL + " " + offer.DOCUMENT_NUMBER, "answer İncele", "row lstItemList 0", "row lstItemList 0",
                    "pick PickerOrderCloseReason Fiyat yüksek bulundu", "tap btnConfirm", "answer Kaydet");
                Assert.Equal("T01", Lines(device, offer.ID)[0].CLOSEREASON);
            }
        }

        [Fact]
        public void Order_tracking_shows_what_is_left_to_deliver()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var order = TodaysOrder(device, 3);
                var line = Lines(device, order.ID)[0];
                var screen = device.Run("tap SİPARİŞ", "tap SİPARİŞ / TAKİBİ");
                Assert.Contains("== Sipariş Takibi (SearchFicheList)", screen);
                screen = device.Run("row lstFicheList Fiş No : " + order.DOCUMENT_SERIAL + " " + order.DOCUMENT_NUMBER);
                Assert.Contains("== popup popFicheDetail", screen);
                // Tracking prints amounts with two decimals in invariant culture, e.g. 5 as
                // "5.00".
                Assert.Contains("Kod : " + line.STOCK_CODE + " | Miktar : " + line.AMOUNT.ToString("N2", CultureInfo.InvariantCulture), screen);
                Assert.Contains("Teslim : " + line.SHIPPED_AMOUNT.ToString("N2", CultureInfo.InvariantCulture) + " | Kalan : " + line.REMAINED_AMOUNT.ToString("N2", CultureInfo.InvariantCulture), screen);
            }
        }

        [Fact]
        public void A_document_prints_as_pdf_over_bluetooth_shares_and_goes_by_email()
        {
            using (var device = new Device())
            {
                device.StartSession();
                NewInvoice(device);
                device.Run("tap KAYDET", "answer Kaydet");
                var sent = Last(device, 1, "120.01.003");
                // Local printing writes a PDF into the server's printed folder, and Single
                // requires exactly one file there.
                Assert.Contains("toast: Fiş Merkez Ofis Yazıcısı yazıcısına gönderildi (1 kopya).", device.Run("tap btnLocalPrint"));
                var pdf = Directory.GetFiles(Path.Combine(device.Folder, "server", "printed"), "*.pdf").Single();
                string text;
                // PdfPig extracts the words of every page, joined by spaces, so each expected
                // fragment can be searched in one string.
                using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
                    text = string.Join(" ", doc.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                // The document number appears as serial-hyphen-number and the total in Turkish
                // format.
                foreach (var part in new[] { sent.DOCUMENT_SERIAL + "-" + sent.DOCUMENT_NUMBER, "120.01.003", "Akdeniz", "ST001", sent.GENERAL_TOTAL.ToString("N2", Tr) })
                    Assert.Contains(part, text);

                // The shared file's byte count varies, so only the pattern is checked.
                Assert.Matches(@"share Standart Fatura\.pdf \(\d+ bytes\)", device.Run("tap btnShareDocument"));

                // Printing to the first Bluetooth printer writes exactly one file under the
                // phone's bluetooth folder, holding part of the customer's title.
                device.Run("pick SegPrinterType Mobil Yazıcı", "pick PickerBluetoothPrinterList 0", "tap btnBluetoothPrint");
                var printed = Directory.GetFiles(Path.Combine(device.Folder, "phone", "bluetooth")).Single();
                Assert.Contains("Akdeniz", File.ReadAllText(printed));

                // An empty address is refused. A valid one writes a single .eml file to the server
                // outbox with a PDF attachment.
                Assert.Contains("toast: Mail adresi boş bırakılamaz.", device.Run("pick SegPrinterType E-Mail", "type txtEmailAddress", "tap btnSendEmail"));
                Assert.Contains("toast: E-posta gönderildi: ali@example.com", device.Run("type txtEmailAddress ali@example.com", "tap btnSendEmail"));
                var eml = File.ReadAllText(Directory.GetFiles(Path.Combine(device.Folder, "server", "outbox"), "*.eml").Single());
                Assert.Contains("To: ali@example.com", eml);
                Assert.Contains("Content-Type: application/pdf", eml);
            }
        }

        [Fact]
        public void Transferred_invoices_are_not_edited_and_a_closed_order_line_is_not_reopened_by_a_wrong_reason()
        {
            using (var device = new Device())
            {
                device.StartSession();
                // A transferred invoice can't be edited: the toast appears and the list screen
                // stays open.
                var screen = device.Run("tap FATURA", "tap FATURA / LİSTESİ", "pick SegDateControl Bu Yıl", "row lstFicheList 0", "answer Düzenle");
                Assert.Contains("toast: Transfer edilmiş fişler düzenlenemez.", screen);
                Assert.Contains("== Transfer Edilen Faturalar (SearchFicheList)", screen);

                var order = TodaysOrder(device, 3);
                var line = Lines(device, order.ID)[0];
                // Calls the status endpoint directly to close the order line with code T01. The
                // server answers that the close reason is invalid, and isCONFIRMED stays 0.
                var answer = FicheApiCall(device, "Fiche/ChangeFicheStatus", "{\"MyList\":[{\"RECNO\":\"" + line.ID + "\",\"STATUS\":2,\"REJECTCODE\":\"T01\"}]}");
                Assert.Contains("Kapatma nedeni geçersiz (T01)", answer);
                Assert.Equal(0, Lines(device, order.ID)[0].isCONFIRMED);
            }
        }

        /// <summary>
        /// Posts the JSON body synchronously to the device's server URL and returns the response
        /// body as text whatever the status code.
        /// </summary>
        static string FicheApiCall(Device d, string path, string json)
        {
            using (var http = new System.Net.Http.HttpClient())
                return http.PostAsync(d.Url + "/" + path, new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }
    }
}
