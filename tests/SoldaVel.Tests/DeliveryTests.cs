/*
 * End-to-end tests that drive a simulated device through the order delivery screens. Each test
 * starts a session on its own Device, uses OpenOrder to choose an order from the local store, and
 * opens it with Pick. It then sends scripted taps, scans, typed text and dialog answers through
 * Run, and checks the returned screen text and toasts. Some tests also read the local store
 * afterwards to confirm the stored shipped and remaining amounts.
 */
using System.Globalization;
using System.Linq;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class DeliveryTests
    {
        /// <summary>
        /// Invariant culture keeps a dot as the decimal separator whatever the machine culture is,
        /// so typed amounts and expected screen text match.
        /// </summary>
        static string N(double v) => v.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Walks today's fiches matching the SOURCE, PURCHASEORSALES and ORDER_STATUS filters in
        /// ascending ID order. It returns the first one whose lines fit the delivery scripts, or
        /// default with a null order when none match.
        /// </summary>
        static (FicheRow Order, FicheLineRow[] Lines, string Barcode) OpenOrder(Device d) => d.Store.Use(db =>
        {
            string today = System.DateTime.Today.ToString("yyyy-MM-dd");
            foreach (var f in db.Table<FicheRow>().Where(f => f.SOURCE == 3 && f.PURCHASEORSALES == 1 && f.ORDER_STATUS == 1 && f.DATE == today).OrderBy(f => f.ID).ToList())
            {
                var lines = db.Table<FicheLineRow>().Where(l => l.FICHE_ID == f.ID).OrderBy(l => l.LINE_NUMBER).ToArray();
                // Only a two-line order yields a stock code, and the lines[1] checks below rely on
                // there being a second line.
                var code = lines.Length == 2 ? lines[0].STOCK_CODE : null;
                var barcode = db.Table<eStockBarcode>().Where(b => b.STOCKCODE == code && b.UNITPOINTER == 1).FirstOrDefault();
                // The second line needs a different stock code, so typing its code finds that line
                // and not the scanned one. Its amount must be above 1, so that a partial delivery
                // of AMOUNT - 1 is positive and leaves exactly 1.
                if (barcode != null && lines[1].STOCK_CODE != code && lines[1].AMOUNT > 1)
                    return (f, lines, barcode.BARCODE);
            }
            return default;
        });

        /// <summary>
        /// Opens the order list, selects the row by document serial and number, answers the Seç
        /// prompt and returns the resulting screen.
        /// </summary>
        static string Pick(Device d, FicheRow order) =>
            d.Run("tap SİPARİŞ TESLİMATI", "tap SİPARİŞ / TESLİMATI", "row lstFicheList Fiş No : " + order.DOCUMENT_SERIAL + " " + order.DOCUMENT_NUMBER, "answer Seç");

        [Fact]
        public void An_open_order_is_delivered_by_scan_and_typing_held_reactivated_and_sent()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var (order, lines, barcode) = OpenOrder(device);
                Assert.Contains("== " + order.CUSTOMERNAME + " (pageDeliveryOrder)", Pick(device, order));

                var screen = device.Run("tap Ürün Ara", "tap imgCamera", "scan " + barcode);
                Assert.Contains(lines[0].STOCK_CODE, screen);
                Assert.Contains("toast: Ürün teslimatı tamamlandı.", device.Run("type txtDeliveryAmount " + N(lines[0].AMOUNT), "tap btnSave"));
                double part = lines[1].AMOUNT - 1;
                device.Run("type txtSearchItem " + lines[1].STOCK_CODE, "enter txtSearchItem", "type txtDeliveryAmount " + N(part), "tap btnSave");
                screen = device.Run("tap Ürünler");
                Assert.Contains("Kod : " + lines[0].STOCK_CODE + " | Adı : " + lines[0].STOCK_NAME + " | Açıklama : | Miktar : " + N(lines[0].AMOUNT) + " | Teslim : " + N(lines[0].AMOUNT) + " | Kalan : 0", screen);
                Assert.Contains("Teslim : " + N(part) + " | Kalan : 1", screen);

                screen = device.Run("tap Toplam", "tap İşlemler", "tap Beklemeye Al", "answer Beklemeye Al");
                Assert.Contains("toast: Fiş bekleyen işlemler listesine alındı.", screen);
                screen = device.Run("back", "tap SİPARİŞ TESLİMATI", "tap BEKLEMEYE / ALINANLAR");
                Assert.Contains("Cari Ünvan : " + order.CUSTOMERNAME, screen);
                // Reactivating the held fiche must bring back the partial amount entered before
                // the hold.
                Assert.Contains("Teslim : " + N(part) + " | Kalan : 1", device.Run("row lstFicheList 0", "answer Aktif Et"));

                screen = device.Run("tap Toplam", "tap İşlemler", "tap İrsaliyele", "answer Kaydet");
                Assert.Contains("toast: Teslimat fişi kaydedildi.", screen);
                Assert.Contains("toast: Fiş transfer işlemi başarıyla tamamlandı.", screen);

                var after = device.Store.Use(db => db.Table<FicheLineRow>().Where(l => l.FICHE_ID == order.ID).OrderBy(l => l.LINE_NUMBER).ToArray());
                Assert.Equal(new[] { lines[0].AMOUNT, part }, after.Select(l => l.SHIPPED_AMOUNT));
                Assert.Equal(new[] { 0d, 1d }, after.Select(l => l.REMAINED_AMOUNT));
                // The newest SOURCE 2 fiche for the same customer is taken as the waybill. Both of
                // its lines must carry a non-empty ORDER_LINE_RECNO pointing back to the order.
                var waybill = device.Store.Use(db => db.Table<FicheRow>().Where(f => f.SOURCE == 2 && f.CUSTOMERCODE == order.CUSTOMERCODE).OrderByDescending(f => f.ID).First());
                Assert.Equal(2, device.Store.Use(db => db.Table<FicheLineRow>().Where(l => l.FICHE_ID == waybill.ID && l.ORDER_LINE_RECNO != "").Count()));

                screen = device.Run("back", "tap SİPARİŞ TESLİMATI", "tap SİPARİŞ / TESLİMATI", "row lstFicheList Fiş No : " + order.DOCUMENT_SERIAL + " " + order.DOCUMENT_NUMBER, "answer İncele");
                Assert.Contains("Kod : " + lines[1].STOCK_CODE, screen);
                // The inspect view shows two decimals, so a part of 4 is expected as "Teslim :
                // 4.00 | Kalan : 1.00".
                Assert.Contains("Teslim : " + N(part) + ".00 | Kalan : 1.00", screen);
            }
        }

        /// <summary>
        /// With the server stopped, saving still succeeds locally but the transfer does not. The
        /// fiche waits in the untransferred list, and once the server is back the send count drops
        /// from 1 to 0.
        /// </summary>
        [Fact]
        public void A_delivery_saved_offline_waits_under_untransferred_deliveries_and_is_sent_once()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var (order, lines, barcode) = OpenOrder(device);
                Pick(device, order);
                device.Run("tap Ürün Ara", "tap imgCamera", "scan " + barcode, "tap btnSave");
                device.StopServer();
                Assert.Contains("toast: Teslimat fişi kaydedildi.", device.Run("tap Toplam", "tap İşlemler", "tap İrsaliyele", "answer Kaydet"));

                var screen = device.Run("back", "tap SİPARİŞ TESLİMATI", "tap AKTARILMAYAN / SİPARİŞLER");
                Assert.Contains("== Transfer Edilmeyenler (OrderFicheList)", screen);
                Assert.Contains("Cari Ünvan : " + order.CUSTOMERNAME, screen);
                screen = device.Run("row lstFicheList 0", "answer İncele");
                Assert.Contains("Kod : " + lines[0].STOCK_CODE, screen);

                // The server is restarted before the manual send from the update menu.
                device.StartServer();
                screen = device.Run("back", "back", "back", "tap GÜNCELLEME", "tap CİHAZDAKİ VERİLERİ GÖNDER", "tap SİPARİŞ TESLİMAT FİŞLERİ ( 1 )", "answer Transfer Et");
                Assert.Contains("toast: Fiş transfer işlemi başarıyla tamamlandı.", screen);
                Assert.Contains("SİPARİŞ TESLİMAT FİŞLERİ ( 0 )", device.Run("back", "tap CİHAZDAKİ VERİLERİ GÖNDER"));
            }
        }

        /// <summary>
        /// Covers three refusals: an unknown barcode, saving with no delivery at all, and a partial
        /// delivery once LessDelivery is switched off. Nothing may reach SHIPPED_AMOUNT.
        /// </summary>
        [Fact]
        public void Unknown_codes_empty_and_short_deliveries_are_refused()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var (order, lines, barcode) = OpenOrder(device);
                Pick(device, order);
                Assert.Contains("[ 0000000000000 ] kodlu ürün bulunamadı.", device.Run("tap Ürün Ara", "tap imgCamera", "scan 0000000000000"));
                // Any dialogs raised by the failed scan are dismissed before continuing.
                while (device.Phone.DialogOpen)
                    device.Run("answer Tamam");
                Assert.Contains("toast: Hiçbir ürünün teslimatı yapılmamış.", device.Run("tap Toplam", "tap İşlemler", "tap İrsaliyele"));

                // The user's permission is changed through Phone.Invoke, so the later short
                // delivery is refused.
                device.Phone.Invoke(() => SoldaVel.Mobile.Helper.sData.ActiveUser.AuthorizationDetail.LessDelivery = false);
                device.Run("tap Ürün Ara", "tap imgCamera", "scan " + barcode, "tap btnSave");
                Assert.Contains("toast: Eksik teslimat yapılamaz.", device.Run("tap Toplam", "tap İrsaliyele"));
                Assert.Equal(0, device.Store.Use(db => db.Table<FicheLineRow>().Where(l => l.FICHE_ID == order.ID).ToList()).Sum(l => l.SHIPPED_AMOUNT));
            }
        }

        /// <summary>
        /// With chkSerialBarcode toggled, the scan alone completes the delivery without btnSave,
        /// and the delivered amount is 1.
        /// </summary>
        [Fact]
        public void A_serial_scan_delivers_one_unit()
        {
            using (var device = new Device())
            {
                device.StartSession();
                var (order, lines, barcode) = OpenOrder(device);
                Pick(device, order);
                Assert.Contains("toast: Ürün teslimatı tamamlandı.", device.Run("tap Ürün Ara", "toggle chkSerialBarcode", "tap imgCamera", "scan " + barcode));
                Assert.Contains("Kod : " + lines[0].STOCK_CODE + " | Adı : " + lines[0].STOCK_NAME + " | Açıklama : | Miktar : " + N(lines[0].AMOUNT) + " | Teslim : 1 |", device.Run("tap Ürünler"));
            }
        }
    }
}
