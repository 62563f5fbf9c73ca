/*
 * Runs the customer, stock, document and shared report screens and checks their figures against
 * each other and against data the test sends. Rows, Amount and Cell parse the text form of a grid,
 * in which each row is an indented "[n]" line with cells separated by " | ". ManagerReportTests
 * imports these helpers too. SendCollection posts a cash collection through the app's fiche
 * service on the phone, so reports opened afterwards include it. Statement opens the current-year
 * customer statement for one card code and is the starting point for the statement, email and
 * column-layout tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DevExpress.Mobile.DataGrid;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Grid rows are the lines that start with two spaces and '['. Any '\r' is trimmed so a
        /// CRLF ending does not stick to the last cell.
        /// </summary>
        internal static string[] Rows(string screen) => screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("  [")).ToArray();

        /// <summary>
        /// Parses Turkish number format, where '.' groups thousands and ',' marks decimals:
        /// "1.234,50" gives 1234.50. Surrounding spaces are trimmed first.
        /// </summary>
        internal static decimal Amount(string text) => decimal.Parse(text.Trim(), new CultureInfo("tr-TR"));

        /// <summary>
        /// Skips past the ']' and the space after it, then splits on " | ", so column 0 is the
        /// first cell after the index. For "  [2] A | B | C", column 1 is "B".
        /// </summary>
        internal static string Cell(string row, int column) => row.Substring(row.IndexOf(']') + 2).Split(" | ")[column];

        internal static void SendCollection(Device device, string customer, string card, double total)
        {
            // The save runs inside Invoke on the phone, and its result must report IsSucceeded.
            // WaitIdle follows before the caller opens any report.
            device.Phone.Invoke(async () =>
            {
                using (var service = new SoldaVel.Mobile.Services.Fiche.FicheService())
                    Assert.True((await service.SaveCollection(new COLLECTION
                    {
                        FicheHeader = new eCollectionFiche { CUSTOMER_CODE = customer, GUID = Guid.NewGuid().ToString(), SALESMAN_CODE = "S000" },
                        FicheLines = new() { new eCollectionFicheLine { CARD_CODE = card, TOTAL = total, CHA_CINSI = 0, PROCESSTYPENAME = "Nakit", EXPLAIN = "Nakit tahsilat" } }
                    })).IsSucceeded);
            });
            device.Phone.WaitIdle();
        }

        /// <summary>
        /// Selects the card through the picker list and btnSelect rather than typing a code, using
        /// the current-year range.
        /// </summary>
        static string Statement(Device device) => device.Run("tap RAPORLAR", "tap CARİ RAPORLARI", "tap CARİ HESAP EXTRESİ", "tap Bu Yıl",
            "tap txtCardCode", "row lstCardList 120.01.001", "tap btnSelect", "tap Göster");

        [Fact]
        public void Customer_statement_runs_a_balance_that_agrees_with_the_balance_list()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                SendCollection(device, "120.01.001", "K01", 1234.5);
                var screen = Statement(device);
                Assert.Contains("== Cari Hesap Extresi (ReportPage)", screen);
                var rows = Rows(screen);
                Assert.Contains(rows, r => r.Contains("| Satış Faturası | ASF | 1 |"));
                Assert.Contains(rows, r => r.Contains("| Tahsilat |") && r.Contains("| 0,00 | 1.234,50 |"));
                // Each row's balance in column 7 must equal the running sum of column 5 minus
                // column 6 from the first row onward. For example, rows 100/0 and 0/40 must show
                // balances 100 and 60. The final running value is the customer's balance, which is
                // checked again in the balance list.
                decimal running = 0;
                foreach (var r in rows)
                {
                    running += Amount(Cell(r, 5)) - Amount(Cell(r, 6));
                    Assert.Equal(running, Amount(Cell(r, 7)));
                }

                // A row is opened by matching its text, here the document type code and number,
                // which brings up its detail popup.
                Assert.Contains("== popup popFicheDetail", device.Run("row reportGrid ASF | 1 |"));
                screen = device.Run("tap Kapat", "back", "back", "tap CARİ BAKİYE LİSTESİ", "tap txtCardCode", "row lstCardList 120.01.001", "tap btnSelect",
                    "tap txtCardCode2", "row lstCardList 120.01.005", "tap btnSelect", "tap Göster");
                // The balance list covers card codes 120.01.001 through 120.01.005, which gives
                // five rows here. The row for 120.01.001 must match the statement's final balance.
                Assert.Equal(5, Rows(screen).Length);
                var line = Rows(screen).Single(r => r.Contains("120.01.001"));
                Assert.Equal(running, Amount(Cell(line, 4)));

                var from = DateTime.Today.AddDays(-60);
                screen = device.Run("back", "back", "tap YAPILACAK TAHSİLATLAR", "date dtDate1 " + from.ToString("yyyy-MM-dd"), "tap Göster");
                Assert.NotEmpty(Rows(screen));
                // With the start date 60 days back, every due collection row must have its column
                // 3 date, shown as dd-MM-yyyy, on or after that start.
                Assert.All(Rows(screen), r => Assert.True(DateTime.ParseExact(Cell(r, 3), "dd-MM-yyyy", null) >= from));
            }
        }

        [Fact]
        public void Stock_reports_agree_by_warehouse_and_rank_the_best_sellers()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap RAPORLAR", "tap STOK RAPORLARI", "tap STOK BAKİYE LİSTESİ", "tap Göster");
                // ST007's balance from the balance list is the reference for the warehouse and
                // inventory checks below. HZ001 must not appear in this list.
                var balance = Amount(Cell(Rows(screen).Single(r => Cell(r, 0) == "ST007"), 2));
                Assert.DoesNotContain("HZ001", screen);

                screen = device.Run("back", "back", "tap ÜRÜN HANGİ DEPODA", "tap Göster");
                // Showing the report before a stock is chosen is refused with a toast.
                Assert.Contains("toast: Stok seçiniz.", screen);
                screen = device.Run("tap txtCardCode", "row lstCardList ST007", "tap btnSelect", "tap Göster");
                // ST007's Merkez Depo row must match the balance list. The sum over all its
                // warehouse rows becomes the expected quantity in the all-warehouses inventory
                // report, whose price cell must read "38,00".
                Assert.Equal(balance, Amount(Cell(Rows(screen).Single(r => r.Contains("Merkez Depo")), 4)));
                var total = Rows(screen).Sum(r => Amount(Cell(r, 4)));

                screen = device.Run("back", "back", "tap STOK ENVANTER RAPORU", "pick PickerWarehouseList Tüm Depolar", "pick PickerCostList SATIŞ FİYATI 1", "tap Göster");
                var item = Rows(screen).Single(r => Cell(r, 0) == "ST007");
                Assert.Equal((total, "38,00"), (Amount(Cell(item, 2)), Cell(item, 3)));

                screen = device.Run("back", "back", "tap EN ÇOK SATILAN ÜRÜNLER", "tap Göster");
                var quantities = Rows(screen).Select(r => Amount(Cell(r, 2))).ToList();
                Assert.True(quantities.Count > 5);
                // Comparing the list with its descending-sorted copy requires non-increasing
                // quantities, so ties are allowed. More than five rows are required above so the
                // order is checked over several rows.
                Assert.Equal(quantities.OrderByDescending(q => q), quantities);
            }
        }

        [Fact]
        public void Document_lists_open_the_document_behind_a_row()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap RAPORLAR", "tap FATURA RAPORLARI", "tap ALIŞ FATURALARI", "tap Bu Yıl", "tap Göster");
                Assert.Contains("== Fatura Listesi (ReportPage)", screen);
                Assert.All(Rows(screen), r => Assert.StartsWith("320.", Cell(r, 1)));
                Assert.All(Rows(screen), r => Assert.Contains("| Demo Satınalma |", r));
                Assert.Contains("list lstItemList", device.Run("row reportGrid 0"));

                screen = device.Run("tap Kapat", "back", "back", "back", "tap RAPORLAR", "tap SİPARİŞ RAPORLARI", "tap BEKLEYEN SİPARİŞLER ( SATIŞLAR )", "tap Göster");
                Assert.Contains("== Teslim Edilmeyen Satış Sipariş Kalemleri (ReportPage)", screen);
                // For each pending order line, column 12 must equal column 10 minus column 11.
                Assert.All(Rows(screen), r => Assert.Equal(Amount(Cell(r, 10)) - Amount(Cell(r, 11)), Amount(Cell(r, 12))));
            }
        }

        [Fact]
        public void Report_is_emailed_as_pdf_and_shared()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                Statement(device);
                var screen = device.Run("back", "tap E-Posta");
                Assert.Contains("entry txtEmailAddress: siparis@yildizmarket.com.tr", screen);
                Assert.Contains("toast: E-posta gönderildi: siparis@yildizmarket.com.tr", device.Run("tap btnSendEmail"));
                // The mail is read from the single .eml file in the store's outbox folder. Single
                // fails if none or more than one was written.
                var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(device.Store.DataFolder, "outbox"), "*.eml").Single());
                Assert.Contains("To: siparis@yildizmarket.com.tr", mail);
                Assert.Contains("Content-Type: application/pdf; name=\"CariExtre.pdf\"", mail);
                Assert.Contains("share CariExtre.pdf", device.Run("tap Paylaş"));
            }
        }

        [Fact]
        public void Column_layout_is_kept_and_templates_go_to_the_server_and_back()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                Assert.Contains("Alacak | Bakiye;", Statement(device));
                // On the phone, the Bakiye column's popup menu item "Sol Tarafa Sabitle" is
                // clicked through the grid control. This pins Bakiye to the left, next to Tarih,
                // as the following row header check shows.
                device.Phone.Invoke(() =>
                {
                    var grid = (GridControl)device.Phone.Find("reportGrid");
                    grid.ShowColumnPopupMenu(grid.Columns["Bakiye"]).Items.Single(i => i.Caption == "Sol Tarafa Sabitle").SendClick();
                });
                Assert.Contains("rows: Tarih | Bakiye | Fiş Tipi", device.Run("show"));
                var screen = device.Run("tap imgSettings", "answer Ayarları Kaydet/Sil", "type txtReportName Ozel", "tap Kaydet");
                Assert.Contains("toast: Rapor başarıyla kaydedildi.", screen);

                // Running the report again shows the default column order. The saved layout comes
                // back only when Ozel is picked from PickerFileList.
                screen = device.Run("back", "back", "tap Göster");
                Assert.Contains("Alacak | Bakiye;", screen);
                Assert.Contains("rows: Tarih | Bakiye | Fiş Tipi", device.Run("pick PickerFileList Ozel"));

                // Round trip: upload the templates to the server, delete Ozel locally (the second
                // Sil confirms the deletion), then restore from the server and check that picking
                // Ozel brings the pinned layout back.
                device.Run("back", "back", "back", "tap btnMenu", "tap ŞABLON KAYDET/YÜKLE");
                Assert.Contains("toast: Yedekleme işlemi başarıyla tamamlandı.", device.Run("tap btnUploadReport"));
                device.Run("back", "tap RAPORLAR", "tap CARİ RAPORLARI", "tap CARİ HESAP EXTRESİ", "tap txtCardCode", "row lstCardList 120.01.001", "tap btnSelect", "tap Göster",
                    "tap imgSettings", "answer Ayarları Kaydet/Sil", "row lstFileList Ozel", "answer Sil");
                Assert.Contains("list lstFileList: 0 rows", device.Run("answer Sil"));

                device.Run("back", "back", "back", "back", "tap btnMenu", "tap ŞABLON KAYDET/YÜKLE");
                Assert.Contains("toast: Geri yükleme işlemi başarıyla tamamlandı.", device.Run("tap btnLoadReport"));
                screen = device.Run("back", "tap RAPORLAR", "tap CARİ RAPORLARI", "tap CARİ HESAP EXTRESİ", "tap txtCardCode", "row lstCardList 120.01.001", "tap btnSelect", "tap Göster");
                Assert.Contains("rows: Tarih | Bakiye | Fiş Tipi", device.Run("pick PickerFileList Ozel"));
            }
        }

        [Fact]
        public void Reports_follow_the_user_rights_and_check_their_parameters()
        {
            using (var device = new Device())
            {
                // The second user's rights hide some customer reports. Showing a statement with no
                // card code is refused with a toast, and the parameters page stays open.
                device.StartSession("ahmet");
                var screen = device.Run("tap RAPORLAR", "tap CARİ RAPORLARI");
                Assert.Contains("label: CARİ HESAP EXTRESİ", screen);
                Assert.DoesNotContain("HAREKETSİZ CARİLER", screen);
                Assert.DoesNotContain("YAPILACAK ÖDEMELER", screen);
                screen = device.Run("tap CARİ HESAP EXTRESİ", "tap Göster");
                Assert.Contains("toast: Cari kodu boş bırakılamaz..", screen);
                Assert.Contains("== Rapor Parametreleri (CustomerParameters)", screen);
            }
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap RAPORLAR", "tap CARİ RAPORLARI", "tap MÜŞTERİ SENETLERİ", "tap Göster");
                Assert.Contains("== Senet Listesi (ReportPage)", screen);
                // Every row of the customer bonds list must have "Müşteri Senet" in column 2.
                Assert.All(Rows(screen), r => Assert.Equal("Müşteri Senet", Cell(r, 2)));
                // Clearing ReportsModule on the live user and pushing a new main page shows that
                // the tiles follow the authorization: RAPORLAR disappears while CARİ HESAP
                // remains.
                device.Phone.Invoke(() => SoldaVel.Mobile.Helper.sData.ActiveUser.AuthorizationDetail.ReportsModule = false);
                device.Phone.Invoke(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new SoldaVel.Mobile.Views.Main.MasterMainPage()));
                screen = device.Run("show");
                Assert.Contains("label: CARİ HESAP", screen);
                Assert.DoesNotContain("RAPORLAR", screen);
            }
        }
    }
}
