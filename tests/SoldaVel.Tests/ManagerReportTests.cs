/*
 * Checks the manager and summary reports against the detail screens behind them, reading amounts
 * from screen text with the Rows and Amount helpers imported from ReportTests. After finds a
 * labelled figure under a section heading on the dashboard. Total reads a grid total from a report
 * screen. Drill opens each row of a summary list in turn and adds up the row totals, so a
 * dashboard figure can be compared with the sum of its drill-downs. The other tests send a
 * collection or a visit through the app and then look for it in the daily summary, visit list and
 * GPS report.
 */
using System;
using System.Linq;
using SoldaVel.Tests.Support;
using Xunit;
using static SoldaVel.Tests.ReportTests;

namespace SoldaVel.Tests
{
    public class ManagerReportTests
    {
        /// <summary>
        /// Searches for the label only from the section heading onward, so a label that also
        /// appears in an earlier section is not matched. If the heading is missing, IndexOf gives
        /// -1 and FindIndex throws. When the found line has no " : ", the amount is read from the
        /// next line. The amount is whatever follows the last colon, parsed in Turkish number
        /// format.
        /// </summary>
        static decimal After(string screen, string section, string label)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.FindIndex(lines.IndexOf("label: " + section), l => l.StartsWith("label: " + label));
            var line = lines[at].Contains(" : ") ? lines[at] : lines[at + 1];
            return Amount(line.Substring(line.LastIndexOf(':') + 1));
        }

        /// <summary>
        /// Takes the text after "total FIELD = " up to the next ';' or newline. For example, "total
        /// INPUT = 1.234,50;" gives 1234.50. If that total is absent, indexing [1] throws.
        /// </summary>
        static decimal Total(string screen, string field) => Amount(screen.Split("total " + field + " = ")[1].Split(';', '\n')[0]);

        /// <summary>
        /// Re-reads the current list on every pass, so the loop bound follows the rows on screen. A
        /// row whose drill-down shows the no-movement toast adds nothing and is skipped without a
        /// back step. Every other row must open a ReportPage, whose total is added before going
        /// back to the list.
        /// </summary>
        static decimal Drill(Device device, string list, string field)
        {
            decimal sum = 0;
            for (int i = 0; i < Rows(device.Run("show")).Length; i++)
            {
                var screen = device.Run("row " + list + " " + i);
                if (screen.Contains("toast: Hareket bulunamadı."))
                    continue;
                Assert.Contains("(ReportPage)", screen);
                sum += Total(screen, field);
                device.Run("back");
            }
            return sum;
        }

        [Fact]
        public void Dashboard_figures_agree_with_the_lines_of_their_drill_downs()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var main = device.Run("tap YÖNETİCİ", "tap Bu Yıl");
                Assert.Contains("== Yönetici Raporu (ManagerReport)", main);

                device.Run("tap KASA DURUMU");
                // All sections are compared with figures from the single main screen captured
                // above. Back returns to the dashboard before the next section is opened.
                Assert.Equal(After(main, "KASA DURUMU", "Girişler"), Drill(device, "lstCashCard", "INPUT"));
                device.Run("back", "tap BANKA DURUMU");
                Assert.Equal(After(main, "BANKA DURUMU", "Çıkışlar"), Drill(device, "lstBankCard", "OUTPUT"));
                device.Run("back", "tap ÇEK DURUMU");
                Assert.Equal(After(main, "ÇEK DURUMU", "Portföydeki Çekler"), Drill(device, "lstCheckSummaryList", "Tutar"));
                device.Run("back", "tap SENET DURUMU");
                Assert.Equal(After(main, "SENET DURUMU", "Portföydeki Senetler"), Drill(device, "lstBondSummaryList", "Tutar"));

                // The invoice and order sections have no list to drill into. The chosen document
                // type opens one report, and its general total is compared directly with the
                // dashboard figure.
                var screen = device.Run("back", "tap FATURA İŞLEMLERİ", "answer Satış Faturaları");
                Assert.Equal(After(main, "FATURA İŞLEMLERİ", "Satış Faturaları"), Total(screen, "GENERAL_TOTAL"));
                screen = device.Run("back", "tap SİPARİŞ İŞLEMLERİ", "answer Alış Siparişleri");
                Assert.Equal(After(main, "SİPARİŞ İŞLEMLERİ", "Alış Siparişleri"), Total(screen, "GENERAL_TOTAL"));
            }
        }

        [Fact]
        public void Daily_summary_shows_the_days_sent_collection()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // The figure is read before sending so the assertion checks a difference of
                // exactly the sent amount, whatever collections the demo data already holds.
                var before = After(device.Run("tap RAPORLAR", "tap GÜNLÜK ÖZET", "tap btnReport"), "GİRİŞ iŞLEMLERİ", "NAKİT TAHSİLATLAR");
                device.Run("back", "back");
                SendCollection(device, "120.01.001", "K01", 1234.5);
                var screen = device.Run("tap RAPORLAR", "tap GÜNLÜK ÖZET", "tap btnReport");
                Assert.Contains("tabs: *Özet* | Girişler | Çıkışlar", screen);
                Assert.Equal(before + 1234.5m, After(screen, "GİRİŞ iŞLEMLERİ", "NAKİT TAHSİLATLAR"));
                // The Girişler tab shows the sent amount in Turkish format, so 1234.5 appears as
                // 1.234,50.
                Assert.Contains(Rows(device.Run("tap Girişler")), r => r.Contains("1.234,50") && r.Contains("Yıldız Market"));
                Assert.Contains("list lstDailySummary", device.Run("tap Çıkışlar"));
            }
        }

        [Fact]
        public void Salesman_gps_report_pins_the_days_points()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap RAPORLAR", "tap DİĞER RAPORLAR", "tap PLASİYER GPS RAPOR");
                Assert.Contains("entry txtSalesmanCode: S000", screen);
                screen = device.Run("tap Görüntüle");
                Assert.Contains("== Plasiyer Konum Bilgisi (SalesmanGPSReport)", screen);
                Assert.Contains("| pin 1 ", screen);
                Assert.Contains("Saat : 13:10", screen);

                // A different salesman code with the previous day's date must show the 08:42 point
                // and not the 09:05 one, so both the code and the date filter the pins.
                screen = device.Run("back", "type txtSalesmanCode S001", "date dtDate1 " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "tap Görüntüle");
                Assert.Contains("Saat : 08:42", screen);
                Assert.DoesNotContain("Saat : 09:05", screen);

                // A blank salesman code is refused with a toast instead of opening the report.
                screen = device.Run("back", "type txtSalesmanCode  ", "tap Görüntüle");
                Assert.Contains("toast: Plasiyer kodu boş bırakılamaz..", screen);
            }
        }

        [Fact]
        public void Visit_list_report_lists_the_visit_sent()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap ZİYARET", "tap MEVCUT CARİ / HESAP", "row lstCustomerCard 120.01.001", "pick PickerVisitType 1", "pick PickerDepartment 1",
                    "type txtNotes Rapor ziyareti", "tap btnSaveVisit", "answer Kaydet");
                Assert.Contains("toast: Ziyaret transfer işlemi başarıyla tamamlandı.", screen);

                screen = device.Run("tap RAPORLAR", "tap DİĞER RAPORLAR", "tap ZİYARET LİSTESİ", "tap Görüntüle");
                Assert.Contains("== Ziyaret Listesi (ReportPage)", screen);
                Assert.Contains(Rows(screen), r => r.Contains("| 120.01.001 | YILDIZ MARKET LTD. ŞTİ. |"));
                screen = device.Run("row reportGrid 120.01.001");
                Assert.Contains("== popup popVisitDetail", screen);
                Assert.Contains("label: Rapor ziyareti", screen);

                // The visit just sent should appear as a pin in the GPS report. Only the current
                // hour prefix is matched, so the minutes may differ from the moment of the check.
                Assert.Contains("Saat : " + DateTime.Now.ToString("HH:"), device.Run("tap Kapat", "back", "back", "tap PLASİYER GPS RAPOR", "tap Görüntüle"));
            }
        }
    }
}
