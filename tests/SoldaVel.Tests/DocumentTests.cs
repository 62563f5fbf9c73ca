/*
 * Drives the document entry screens end to end: sales invoices, held invoices, orders from a
 * customer's detail page, purchase waybills, offers and line popups. Add finds a stock by code,
 * sets an amount, adds it and returns to the document. Save opens the menu and confirms. After the
 * UI steps, Stored reads back the newest fiche for a source and customer, and Balance checks stock
 * movement. Each test starts its own Device and session before any Run call.
 */
using System.Linq;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// Returns the screen shown right after btnAddItem, before navigating back, so callers can
        /// assert on the add result.
        /// </summary>
        static string Add(Device device, string code, string amount)
        {
            device.Run("tap Ürün Ara", "tap Kod/Ad", "type txtSearchByCode " + code, "tap btnSearchByCode", "row lstStockCard " + code, "type txtAmount " + amount);
            var screen = device.Run("tap btnAddItem");
            device.Run("back");
            return screen;
        }

        static string Save(Device device)
        {
            device.Run("tap Toplam", "tap MENÜ", "tap stackSave");
            return device.Run("answer Kaydet");
        }

        static FicheRow Stored(Device device, int source, string customer) =>
            device.Store.All<FicheRow>().Where(f => f.SOURCE == source && f.CUSTOMERCODE == customer).OrderByDescending(f => f.ID).First();

        /// <summary>
        /// Reads a stock's balance through Ledger.Balance; tests compare values taken before and
        /// after a save.
        /// </summary>
        static double Balance(Device device, string code) => device.Store.Use(db => Ledger.Balance(db, code, 0));

        [Fact]
        public void Sales_invoice_with_a_typed_and_a_scanned_item_and_discounts_is_saved_and_numbered_by_the_server()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // Taken before the invoice so the final check measures only this document's effect
                // on ST002.
                double before = Balance(device, "ST002");
                device.Run("tap FATURA", "tap SATIŞ FATURASI", "row lstCustomerCard 120.01.001");
                Add(device, "ST001", "3");
                device.Run("tap Kamera", "tap btnSearchByCamera");
                Assert.Contains("ST002 - Doğal Kaynak Suyu 1,5 L", device.Run("scan 8691234500026"));
                // The amount is typed with a comma decimal and ends up stored as 12.5.
                device.Run("type txtAmount 12,5", "tap btnAddItem");
                // Adds a 10 percent third discount to the ST001 line.
                device.Run("tap Liste", "row lstSelectedItems ST001", "answer Güncelle", "type txtLineDisc3 10");
                var list = device.Run("tap Güncelle");
                // For 3 units the net amount 16.34 gives a unit price near 5.447, shown as 5.45.
                Assert.Contains("NET FİYAT : 5.45   NET TUTAR : 16.34", list);
                // Applies a 5 percent fourth general discount to the whole document.
                device.Run("tap Toplam", "tap MENÜ", "tap stackGeneralDiscount", "type txtDiscrate4 5");
                var total = device.Run("tap btnCalculateDiscount");
                // Checks the chained totals: 157.00 minus 19.86 discount gives 137.14, and adding
                // 13.71 VAT gives 150.85.
                Assert.Contains("label: ÜRÜN TOPLAMI\nlabel: 157.00\nlabel: İNDİRİM TOPLAMI\nlabel: 19.86\nlabel: ARA TOPLAM\nlabel: 137.14\nlabel: KDV TOPLAMI\nlabel: 13.71\nlabel: GENEL TOPLAM\nlabel: 150.85", total);
                var saved = device.Run("tap stackSave", "answer Kaydet");
                Assert.Contains("toast: Fiş başarıyla kaydedildi", saved);
                Assert.Contains("(PrintFiche)", saved);

                // Sorts by stock code so the typed and the scanned line compare in a fixed order.
                var fiche = Stored(device, 1, "120.01.001");
                var lines = device.Store.All<FicheLineRow>().Where(l => l.FICHE_ID == fiche.ID).OrderBy(l => l.STOCK_CODE).ToList();
                Assert.Equal(new[] { ("ST001", 3.0), ("ST002", 12.5) }, lines.Select(l => (l.STOCK_CODE, l.AMOUNT)));
                Assert.Equal(150.85, fiche.GENERAL_TOTAL, 2);
                Assert.Equal(13.71, fiche.VAT_TOTAL, 2);
                // A positive document number shows one was assigned on save.
                Assert.True(fiche.DOCUMENT_NUMBER > 0);
                // The sales invoice lowers ST002's balance by the invoiced 12.5.
                Assert.Equal(before - 12.5, Balance(device, "ST002"), 3);
            }
        }

        [Fact]
        public void Held_invoice_is_listed_as_waiting_and_activated_again()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.Run("tap FATURA", "tap SATIŞ FATURASI", "row lstCustomerCard 120.01.002");
                Add(device, "ST003", "2");
                device.Run("tap Toplam", "tap MENÜ", "tap stackWait");
                Assert.Contains("toast: Fiş bekleyen işlemler listesine alındı.", device.Run("answer Beklemeye Al"));
                var waiting = device.Run("tap FATURA", "tap BEKLEYEN / FATURALAR");
                // The held invoice is the only row in the waiting list, and activating it reopens
                // the document with its line.
                Assert.Contains("list lstFicheList: 1 rows", waiting);
                Assert.Contains("Güneş Bakkaliyesi | 120.01.002", waiting);
                device.Run("row lstFicheList 0");
                Assert.Contains("(FicheInfo)", device.Run("answer Aktif Et"));
                Assert.Contains("ST003 | Maden Suyu 200 ml | MİKTAR : 2.00 ADET", device.Run("tap Liste"));
                Assert.Contains("toast: Fiş başarıyla kaydedildi", Save(device));
                // The saved invoice has exactly one line, and it is ST003.
                Assert.Equal("ST003", device.Store.All<FicheLineRow>().Single(l => l.FICHE_ID == Stored(device, 1, "120.01.002").ID).STOCK_CODE);
            }
        }

        [Fact]
        public void Order_from_the_customer_detail_takes_the_chosen_address()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.Run("tap CARİ HESAP", "row lstCustomerCard 120.01.003", "answer Detaylı Bilgi", "tap İşlemler");
                // The customer has two addresses, so starting the order shows the address list.
                Assert.Contains("list lstCustomerAddress: 2 rows", device.Run("tap SATIŞ SİPARİŞİ"));
                // The chosen address text appears on the document header.
                var info = device.Run("row lstCustomerAddress Şube Mağaza", "tap btnSelect");
                Assert.Contains("== SATIŞ SİPARİŞİ (pageFiche)", info);
                Assert.Contains("label: Levent Mah. Çarşı Cad. No:15", info);
                Add(device, "ST005", "4");
                Assert.Contains("toast: Fiş başarıyla kaydedildi", Save(device));
                var order = Stored(device, 3, "120.01.003");
                // The order is stored as source 3 with PURCHASEORSALES 1 and the typed amount of
                // 4.
                Assert.Equal(1, order.PURCHASEORSALES);
                Assert.Equal(4, device.Store.All<FicheLineRow>().Single(l => l.FICHE_ID == order.ID).AMOUNT);
            }
        }

        [Fact]
        public void Purchase_waybill_stays_active_until_saved_and_a_sales_offer_is_saved()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                double before = Balance(device, "ST004");
                device.Run("tap İRSALİYE", "tap ALIŞ İRSALİYESİ", "row lstCustomerCard 320.01.001");
                Add(device, "ST004", "10");
                // Leaving with back and reopening the purchase waybill resumes the unsaved
                // document instead of starting from the customer list.
                device.Run("back");
                var again = device.Run("tap İRSALİYE", "tap ALIŞ İRSALİYESİ");
                Assert.Contains("(pageFiche)", again);
                Assert.Contains("ST004", device.Run("tap Liste"));
                Assert.Contains("toast: Fiş başarıyla kaydedildi", Save(device));
                var waybill = Stored(device, 2, "320.01.001");
                // The purchase waybill is stored with PURCHASEORSALES 0 and raises ST004's balance
                // by 10.
                Assert.Equal(0, waybill.PURCHASEORSALES);
                Assert.Equal(before + 10, Balance(device, "ST004"), 3);

                // Saves a sales offer for another customer, read back as source 5.
                device.Run("back", "tap TEKLİF", "tap SATIŞ / TEKLİFİ", "row lstCustomerCard 120.01.004");
                Add(device, "ST006", "5");
                Assert.Contains("toast: Fiş başarıyla kaydedildi", Save(device));
                Assert.Equal(5, device.Store.All<FicheLineRow>().Single(l => l.FICHE_ID == Stored(device, 5, "120.01.004").ID).AMOUNT);
            }
        }

        [Fact]
        public void Line_popups_show_group_items_net_price_warehouses_and_salesmen()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                device.Run("tap FATURA", "tap SATIŞ FATURASI", "row lstCustomerCard 120.01.001", "tap Ürün Ara", "tap Grup", "row lstItemGroup ICECEK");
                var items = device.Run("row lstItemSubGroup SU", "tap btnSelect");
                // The chosen group and subgroup list three stocks.
                Assert.Contains("list lstStockCard: 3 rows", items);
                device.Run("row lstStockCard ST001");
                // The net price popup prints with a comma decimal and four places.
                Assert.Contains("label: 6,0515", device.Run("tap btnNetPrice"));
                device.Run("back", "tap btnAddItem", "back", "tap Liste", "row lstSelectedItems ST001", "answer Güncelle");
                // The warehouse popup's first row totals all warehouses under number -1.
                Assert.Contains("[0] NO : -1 | DEPO ADI : TÜM DEPOLAR | MİKTAR : 967,00", device.Run("tap DEPOLAR"));
                device.Run("back", "back", "tap Toplam");
                Assert.Contains("popup popSalesmanCard", device.Run("tap lblPickerSalesman"));
            }
        }

        [Fact]
        public void Salesman_sees_customer_last_prices_and_a_line_without_amount_is_refused()
        {
            using (var device = new Device())
            {
                device.StartSession("ahmet");
                // A different user's session shows the customer's last-price popup when the stock
                // is selected.
                device.Run("tap FATURA", "tap SATIŞ FATURASI", "type txtSearchBar 120.01.001", "tap btnSearch", "row lstCustomerCard 120.01.001", "tap Ürün Ara", "type txtSearchByCode ST001", "tap btnSearchByCode");
                var last = device.Run("row lstStockCard ST001");
                Assert.Contains("popup CustomerLastPrice", last);
                Assert.Contains("Yıldız Market Ltd. Şti. | Tarih : ", last);
                Assert.Contains("Net Fiyat : 6.18", last);
                Assert.Contains("(ItemLine)", device.Run("tap btnClose"));
                // A line amount of 0 is refused when the temporary line is saved.
                device.Run("type txtLineAmount 0");
                Assert.Contains("Ürün miktarı girilmemiş.", device.Run("tap stackSaveTempLine"));
            }
        }

        [Fact]
        public void Serial_barcode_reading_adds_each_scan_to_the_line()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // With serial barcode on, each read adds one unit to the same line, so two reads
                // give 2.00.
                device.Run("tap FATURA", "tap SATIŞ FATURASI", "row lstCustomerCard 120.01.002", "tap Ürün Ara", "tap Barkod", "toggle chkSerialBarcode");
                device.Run("type txtSearchByBarcode 8691234500026", "tap btnSearchByBarcode", "type txtSearchByBarcode 8691234500026", "tap btnSearchByBarcode");
                Assert.Contains("ST002 | Doğal Kaynak Suyu 1,5 L | MİKTAR : 2.00 ADET", device.Run("tap Liste"));
            }
        }

        [Fact]
        public void A_bank_in_another_currency_sets_the_document_currency_and_a_general_discount_goes_back_to_zero()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // Closing by bank with a USD account sets the document currency.
                device.Run("tap FATURA", "tap SATIŞ FATURASI", "row lstCustomerCard 120.01.002", "tap Toplam", "pick PickerOpenOrClose 2-Bankadan Kapanacak", "pick PickerCashBank Garanti BBVA Levent USD Hesabı");
                Add(device, "ST001", "3");
                device.Run("tap Toplam", "tap MENÜ", "tap stackGeneralDiscount", "type txtDiscrate1 5", "tap btnCalculateDiscount");
                // Setting the first general discount rate back to 0 returns the discount total to
                // 0.00, and the field then shows 0.00.
                Assert.Contains("label: İNDİRİM TOPLAMI\nlabel: 0.00", device.Run("tap stackGeneralDiscount", "type txtDiscrate1 0", "tap btnCalculateDiscount"));
                Assert.Contains("entry txtDiscrate1: 0.00", device.Run("tap stackGeneralDiscount"));
                Assert.Contains("toast: Fiş başarıyla kaydedildi", device.Run("tap btnClose", "tap stackSave", "answer Kaydet"));
                var fiche = Stored(device, 1, "120.01.002");
                // The saved fiche keeps the currency number and code taken from the chosen bank
                // account.
                Assert.Equal((1, "USD"), (fiche.DOCUMENT_CURRENCY_NO, fiche.DOCUMENT_CURRENCY_CODE));
            }
        }
    }
}
