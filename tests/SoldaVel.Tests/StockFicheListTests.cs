/*
 * Saves one warehouse transfer slip and one count slip while the server is down, then checks how
 * the untransferred-slip list shows them. It then sends both and checks the slip list as the
 * server holds it. The string constants are the expected row texts. Rows carry no slip number
 * until the server has assigned one, so the server rows are matched as a constant plus " | Fiş No
 * : 1". Both slip types are read from the same list by switching SegFicheTypeControl.
 */
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class StockFicheListTests
    {
        /// <summary>
        /// Transfer names a target warehouse and totals 65,00, while Count has an empty target and
        /// totals 4.950,00. Both use Turkish number format, with a dot for thousands and a comma
        /// for decimals.
        /// </summary>
        const string Transfer = "Kaynak : Merkez Depo | Hedef  : Araç Depo 34 ABC 12 | Genel Toplam : 65,00", Count = "Kaynak : Merkez Depo | Hedef  : | Genel Toplam : 4.950,00";
        const string TransferLine = "KOD : ST001 | MİKTAR : 10 | ADET | ÜRÜN ADI : Doğal Kaynak Suyu 0,5 L", CountLine = "KOD : ST002 | MİKTAR : 450 | ADET | ÜRÜN ADI : Doğal Kaynak Suyu 1,5 L";

        [Fact]
        public void Stock_slips_are_listed_untransferred_then_from_the_server()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // Stopping the server before saving keeps both slips on the phone as
                // untransferred.
                device.StopServer();
                device.Run("tap STOK", "tap DEPO FİŞİ", "pick PickerTargetBranch Merkez", "pick PickerTargetWarehouse Araç Depo 34 ABC 12", "tap btnSelect", "type txtSearchByCode ST001", "tap btnSearchByCode", "row lstStockCard 0",
                    "type txtLineAmount 10", "tap imgSaveTempLine", "back", "tap Toplam", "tap MENÜ", "tap KAYDET", "answer Kaydet");
                device.Run("tap STOK", "tap SAYIM FİŞİ", "tap btnSelect", "type txtSearchByCode ST002", "tap btnSearchByCode", "row lstStockCard 0", "type txtLineAmount 450", "tap imgSaveTempLine",
                    "back", "tap Toplam", "tap MENÜ", "tap KAYDET", "answer Kaydet");

                var screen = device.Run("tap btnMenu", "tap TRANSFER EDİLMEYEN STOK FİŞLERİ");
                Assert.Contains("list lstFicheList: 1 rows", screen);
                Assert.Contains(Transfer, screen);
                Assert.Contains(TransferLine, device.Run("row lstFicheList 0", "answer İncele"));
                screen = device.Run("tap btnClose", "pick SegFicheTypeControl Sayım Fişi");
                Assert.Contains(Count, screen);
                // Slips not yet sent have no number, so no "Fiş No" text may appear.
                Assert.DoesNotContain("Fiş No", screen);
                Assert.Contains(CountLine, device.Run("row lstFicheList 0", "answer İncele"));

                device.StartServer();
                // Each slip type is sent from its own counter row, and after both transfers the
                // count row must read zero.
                screen = device.Run("tap btnClose", "back", "tap GÜNCELLEME(2)", "tap CİHAZDAKİ VERİLERİ GÖNDER", "tap DEPO FİŞLERİ ( 1 )", "answer Transfer Et", "tap SAYIM FİŞLERİ ( 1 )", "answer Transfer Et");
                Assert.Contains("label: SAYIM FİŞLERİ ( 0 )", screen);
                // Once both slips are sent, the untransferred list is empty.
                Assert.Contains("list lstFicheList: 0 rows", device.Run("back", "back", "tap btnMenu", "tap TRANSFER EDİLMEYEN STOK FİŞLERİ"));

                // STOK FİŞLERİ lists the slips as the server holds them, each now numbered 1
                // within its type.
                screen = device.Run("back", "tap STOK", "tap STOK FİŞLERİ");
                Assert.Contains("== Fiş Listesi (FicheList)", screen);
                Assert.Contains(Transfer + " | Fiş No : 1", screen);
                Assert.Contains(TransferLine, device.Run("row lstFicheList 0", "answer İncele"));
                Assert.Contains(Count + " | Fiş No : 1", device.Run("tap btnClose", "pick SegFicheTypeControl Sayım Fişi"));
                Assert.Contains(CountLine, device.Run("row lstFicheList 0", "answer İncele"));
            }
        }
    }
}
