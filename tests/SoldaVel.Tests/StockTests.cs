/*
 * Checks stock features against the server's own data: card lookup by name, group, picture and
 * barcode, adding a barcode, server-side price selection, and warehouse and count slips that
 * change balances once sent. Expected values are read from device.Store rather than written out,
 * so the tests follow whatever data the server holds. Balance and Sales compute those values, and
 * N2 with Tr formats them as the screens print them. One test skips the phone and calls the
 * server's path handlers directly.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class StockTests
    {
        /// <summary>
        /// Screens print numbers in Turkish format, so expected values must be formatted with this
        /// culture; for example, 4950 with N2 gives "4.950,00".
        /// </summary>
        static readonly CultureInfo Tr = new CultureInfo("tr-TR");

        static string N2(double value) => value.ToString("N2", Tr);

        /// <summary>
        /// Sums every balance row for one stock code in one warehouse, so split rows add up; no
        /// matching row gives 0.
        /// </summary>
        static double Balance(Device device, string code, int warehouse) =>
            device.Store.All<eStockBalance>().Where(b => b.STOCKCODE == code && b.WAREHOUESE_NR == warehouse).Sum(b => b.BALANCE);

        /// <summary>
        /// Counts the item lines for the code whose slip has SOURCE 1, NORMALRETURN 0 and
        /// PURCHASEORSALES 1. The last-sales-price list is checked against this count capped at 10.
        /// </summary>
        static int Sales(Device device, string code) => device.Store.Use(db => db.ExecuteScalar<int>(
            "SELECT COUNT(*) FROM eTempItemLine l JOIN eTempFiche f ON f.ID = l.FICHE_ID WHERE l.STOCK_CODE = ? AND f.SOURCE = 1 AND f.NORMALRETURN = 0 AND f.PURCHASEORSALES = 1", code));

        [Fact]
        public void Card_found_by_name_and_by_scanned_barcode_shows_prices_balances_and_charts()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // The name search "kola 1" must match exactly one card.
                var screen = device.Run("tap STOK", "tap STOK KART DETAY", "type txtSearchByCode kola 1", "tap btnSearchByCode");
                Assert.Contains("list lstStockCard: 1 rows", screen);
                screen = device.Run("row lstStockCard 0");
                Assert.Contains("== Kola 1 L (pageStockDetail)", screen);
                // The label uses the culture's default number text, not N2, so a balance of 120
                // must appear as "120" and 120.5 as "120,5".
                Assert.Contains("label: FİİLİ STOK : " + Balance(device, "ST007", 0).ToString(Tr), screen);

                var price = device.Store.All<eStockPrice>().First(p => p.STOCKCODE == "ST007" && p.LISTNO == 1);
                Assert.Contains("LİSTE NO : 1 | " + price.LISTNAME + " | FİYAT : " + N2(price.PRICE), device.Run("tap Fiyatlar"));
                screen = device.Run("tap btnkLastSalesPrice");
                Assert.Contains("button lblPriceName: SON SATIŞ FİYATLARI", screen);
                // With 14 matching lines the list shows 10 rows; with 3 it shows 3.
                Assert.Contains("list lstLastPrice: " + System.Math.Min(10, Sales(device, "ST007")) + " rows", screen);

                screen = device.Run("tap btnClose", "tap Depo");
                // The TÜM DEPOLAR row, numbered -1, sums only warehouses numbered 0 or above.
                var all = device.Store.All<eStockBalance>().Where(b => b.STOCKCODE == "ST007" && b.WAREHOUESE_NR >= 0).Sum(b => b.BALANCE);
                Assert.Contains("NO : -1 | DEPO ADI : TÜM DEPOLAR | MİKTAR : " + N2(all), screen);
                Assert.Contains("NO : 0 | DEPO ADI : Merkez Depo | MİKTAR : " + N2(Balance(device, "ST007", 0)), screen);
                Assert.Contains("chart ChartTop10Customers: Ürünü En Fazla Tercih Eden 5 Müşteri | ", device.Run("tap Grafikler"));

                var barcode = device.Store.All<eStockBarcode>().First(b => b.STOCKCODE == "ST017").BARCODE;
                // Two backs return to the search page, and the scan command feeds the barcode to
                // the camera search.
                screen = device.Run("back", "back", "pick SegStkCardControl Kamera", "tap btnSearchByCamera", "scan " + barcode);
                Assert.Contains("== Çikolatalı Bisküvi 100 g (pageStockDetail)", screen);
                Assert.Contains("label: " + barcode, screen);
                // The scanned card's Ankara Depo row is checked against the balance of warehouse
                // 2.
                Assert.Contains("NO : 2 | DEPO ADI : Ankara Depo | MİKTAR : " + N2(Balance(device, "ST017", 2)), device.Run("tap Depo"));

                screen = device.Run("back", "pick SegStkCardControl Barkod", "type txtSearchByBarcode 000", "tap btnSearchByBarcode");
                // A barcode with no matching card gives an alert, not a detail page.
                Assert.Contains("alert HATA !.: 000 koduna sahip ürün bilgisine ulaşılamadı.", screen);
            }
        }

        [Fact]
        public void Server_card_price_follows_the_customer_condition_then_the_lists_with_the_discount_matrix()
        {
            using (var device = new Device())
            {
                device.StartServer();
                // Paths maps route strings to handlers that take the store and a JSON body, so no
                // HTTP call or phone is involved.
                var paths = ServerHost.Paths();
                // Ask wraps an eStockCardSP as MyParameters with SalesOrPurchase fixed at 1; the
                // discount code defaults to empty and the list to 0.
                Answer Ask(string path, string code, string customer, string discount = "", int list = 0) => paths[path](device.Store,
                    JObject.FromObject(new { MyParameters = new eStockCardSP { Code = code, CustomerCode = customer, SalesOrPurchase = 1, CustomerPriceListNo = list, CustomerDiscountCode = discount } }));
                // First turns ReturnData back into an eStockCard through JSON and takes its first
                // price, the one the handler put at the front.
                eStockPrice First(string code, string customer, string discount = "", int list = 0) => JObject.FromObject(Ask("Stock/GetStockCard", code, customer, discount, list).ReturnData).ToObject<eStockCard>().Price[0];

                // Customer 120.01.003, with list 2 and discount code CISK-1, must get ÖZEL FİYAT
                // at 5.75.
                var special = First("ST001", "120.01.003", "CISK-1", 2);
                Assert.Equal(("ÖZEL FİYAT", 5.75), (special.LISTNAME, special.PRICE));
                // For ST009 and customer 120.01.001 the expected answer is the list price 64, with
                // discount rates 5 and 2 attached.
                var listed = First("ST009", "120.01.001", "CISK-1", 2);
                Assert.Equal(("CARİ LİSTE FİY.", 64.0, 5.0, 2.0), (listed.LISTNAME, listed.PRICE, listed.DISCOUNT1RATE, listed.DISCOUNT2RATE));
                // With no discount code and list 0, customer 120.01.002 gets the entry named TAN.
                // İLK FİYAT.
                Assert.Equal("TAN. İLK FİYAT", First("ST009", "120.01.002").LISTNAME);
                // An unknown code comes back as a message that names it, on both the code route
                // and the barcode route.
                Assert.Equal("XX9 kodlu kart bulunamadı.", Ask("Stock/GetStockCard", "XX9", "").Message);
                Assert.Equal("XX9 barkodlu ürün bulunamadı.", paths["Stock/GetStockCardByBarcode"](device.Store, JObject.FromObject(new { MyParameters = new eStockCardSP { BarcodeCode = "XX9" } })).Message);
            }
        }

        [Fact]
        public void Group_and_picture_searches_reach_the_cards_and_the_gallery()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // Picture data is downloaded separately because StartSession's module list does
                // not include Picture.
                device.Download("Picture");
                // The group search narrows to one subgroup before listing, and rows are chosen by
                // their text.
                var screen = device.Run("tap STOK", "tap STOK KART DETAY", "pick SegStkCardControl Grup", "row lstItemGroup İçecekler", "row lstItemSubGroup Gazlı İçecekler", "tap btnSelect");
                Assert.Contains("list lstStockCard: 2 rows", screen);
                Assert.Contains("ST007 | Kola 1 L", screen);
                Assert.Contains("KOD : ST008", device.Run("row lstStockCard ST008"));

                // The picture search goes through its own group list, lstItemGroupForPicture,
                // before the subgroup.
                screen = device.Run("back", "back", "pick SegStkCardControl Resim", "row lstItemGroupForPicture İçecekler", "row lstItemSubGroup Su ve Maden Suyu", "tap btnSelect");
                Assert.Contains("== Ürün Resimleri (stockPictures)", screen);
                Assert.Contains("ST001 | Doğal Kaynak Suyu 0,5 L", screen);
                // Tapping a picture opens a popup titled with the card name; after closing it,
                // picking the row opens the card.
                Assert.Contains("== popup Doğal Kaynak Suyu 0,5 L (Pictures)", device.Run("tap imgPicture"));
                Assert.Contains("KOD : ST001", device.Run("tap btnClose", "row lstPictures 0"));
            }
        }

        [Fact]
        public void Barcode_added_to_an_item_is_stored_and_finds_the_item()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // The card found by name fills the barcode page, whose unit picker starts on ADET
                // with two units.
                var screen = device.Run("tap STOK", "tap BARKOD EKLE", "type txtSearchByCode kola 1", "tap btnSearchByCode", "row lstStockCard 0");
                Assert.Contains("label: ST007", screen);
                Assert.Contains("picker PickerUnit: ADET (2 items)", screen);
                Assert.Contains("toast: Barkod kodu boş bırakılamaz.", device.Run("tap btnSaveBarcode"));

                // Picking KOLİ, the second unit, is stored as UNITPOINTER 2.
                screen = device.Run("type txtBarcode 8690000000999", "pick PickerUnit KOLİ", "tap btnSaveBarcode");
                Assert.Contains("toast: 8690000000999 barkodu ST007 kodlu ürüne kaydedildi.", screen);
                Assert.Contains(device.Store.All<eStockBarcode>(), b => b.BARCODE == "8690000000999" && b.STOCKCODE == "ST007" && b.UNITPOINTER == 2);

                screen = device.Run("tap STOK", "tap STOK KART DETAY", "pick SegStkCardControl Barkod", "type txtSearchByBarcode 8690000000999", "tap btnSearchByBarcode");
                Assert.Contains("label: KOD : ST007", screen);

                // Saving the same barcode on ST008 is refused because it already belongs to ST007,
                // and the store still holds one row for it.
                screen = device.Run("back", "back", "tap STOK", "tap BARKOD EKLE", "type txtSearchByCode ST008", "tap btnSearchByCode", "row lstStockCard 0", "type txtBarcode 8690000000999", "tap btnSaveBarcode");
                Assert.Contains("toast: 8690000000999 barkodu ST007 kodlu ürüne tanımlı.", screen);
                Assert.Single(device.Store.All<eStockBarcode>(), b => b.BARCODE == "8690000000999");
            }
        }

        [Fact]
        public void Warehouse_and_count_slips_saved_offline_are_sent_and_move_the_server_balances()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // Balances are read before any slip so each later check is a difference. For
                // example, with 100 in warehouse 0 and 20 in warehouse 1 for ST001, moving 10
                // leaves 90 and 30.
                double st001 = Balance(device, "ST001", 0), st017 = Balance(device, "ST017", 0), van = Balance(device, "ST001", 1), st002 = Balance(device, "ST002", 0);
                var barcode = device.Store.All<eStockBarcode>().First(b => b.STOCKCODE == "ST017").BARCODE;
                var screen = device.Run("tap STOK", "tap DEPO FİŞİ", "pick PickerTargetBranch Merkez", "pick PickerTargetWarehouse Merkez Depo", "tap btnSelect");
                // A source and target warehouse that are the same are refused before any line can
                // be added.
                Assert.Contains("toast: Kaynak ve hedef depo kodu aynı olamaz.", screen);
                screen = device.Run("pick PickerTargetWarehouse Araç Depo 34 ABC 12", "tap btnSelect", "type txtSearchByCode ST001", "tap btnSearchByCode", "row lstStockCard 0");
                Assert.Contains("label: " + st001.ToString(Tr), screen);
                // The second line is found by barcode, and the footer then totals 2 lines and 10 +
                // 4 = 14 units.
                device.Run("type txtLineAmount 10", "tap imgSaveTempLine", "back", "pick SegStkCardControl Barkod", "type txtSearchByBarcode " + barcode, "tap btnSearchByBarcode", "type txtLineAmount 4", "tap imgSaveTempLine");
                Assert.Contains("label: TOPLAM : 2 SATIR.   -   ADET : 14", device.Run("tap Liste"));
                // The server goes down before saving so both slips wait on the phone, which is
                // what GÜNCELLEME(2) counts.
                device.StopServer();
                screen = device.Run("tap Toplam", "tap MENÜ", "tap KAYDET", "answer Kaydet");
                Assert.Contains("toast: Fiş başarıyla kaydedildi", screen);

                screen = device.Run("tap STOK", "tap SAYIM FİŞİ", "tap btnSelect", "type txtSearchByCode ST002", "tap btnSearchByCode", "row lstStockCard 0", "type txtLineAmount 450", "tap imgSaveTempLine",
                    "back", "tap Toplam", "tap MENÜ", "tap KAYDET", "answer Kaydet");
                Assert.Contains("label: GÜNCELLEME(2)", screen);
                device.StartServer();
                screen = device.Run("tap GÜNCELLEME(2)", "tap CİHAZDAKİ VERİLERİ GÖNDER");
                Assert.Contains("label: DEPO FİŞLERİ ( 1 )", screen);
                Assert.Contains("label: SAYIM FİŞLERİ ( 1 )", screen);
                // Each transfer drops its counter to zero once the server accepts the slip.
                screen = device.Run("tap DEPO FİŞLERİ ( 1 )", "answer Transfer Et", "tap SAYIM FİŞLERİ ( 1 )", "answer Transfer Et");
                Assert.Contains("label: DEPO FİŞLERİ ( 0 )", screen);
                Assert.Contains("label: SAYIM FİŞLERİ ( 0 )", screen);

                var slips = device.Store.All<StockFicheRow>();
                // The slips reach the server as document type 25 into warehouse 1 and document
                // type 50 on warehouse 0.
                Assert.Contains(slips, f => f.DOCUMENTTYPE == 25 && f.TARGET_WAREHOUSE_NUMBER == 1);
                Assert.Contains(slips, f => f.DOCUMENTTYPE == 50 && f.MAIN_WAREHOUSE_NUMBER == 0);
                Assert.Equal(st001 - 10, Balance(device, "ST001", 0));
                Assert.Equal(van + 10, Balance(device, "ST001", 1));
                Assert.Equal(st017 - 4, Balance(device, "ST017", 0));
                // The count sets ST002's balance to the counted 450 whatever its old value, and
                // the line keeps the difference; an old balance of 400 gives a COUNT_DIFFERENT of
                // 50.
                Assert.Equal(450, Balance(device, "ST002", 0));
                Assert.Equal(450 - st002, device.Store.All<StockLineRow>().Single(l => l.STOCK_CODE == "ST002").COUNT_DIFFERENT);
            }
        }
    }
}
