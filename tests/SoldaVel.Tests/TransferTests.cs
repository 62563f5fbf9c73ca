/*
 * Checks the phone's data transfer screens. These cover a full download compared with the server
 * store and a partial download that leaves other files untouched. They also cover the
 * unsent-document prompts before a download and before the wipe, and the product picture
 * maintenance actions. CompanyFile and Count read the phone's per-module SQLite files directly, so
 * the checks look at what was written rather than at the screen. Expected counts use the server's
 * own selection rules from TransferModules.
 */
using System.IO;
using System.Linq;
using SoldaVel.EntityMain.CreateSQLITE;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Server;
using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class TransferTests
    {
        /// <summary>
        /// The company folder path is read inside Phone.Invoke because it comes from the phone's
        /// session state; each module lives in its own .db3 file.
        /// </summary>
        static string CompanyFile(Device device, string module) => device.Phone.Invoke(() => Path.Combine(sData.CompanyDBPath(), module + ".db3"));

        /// <summary>
        /// Opens the module file directly and counts a table, with the table name inserted into the
        /// SQL text as given.
        /// </summary>
        static int Count(Device device, string module, string table)
        {
            using (var db = new SQLite.SQLiteConnection(CompanyFile(device, module)))
                return db.ExecuteScalar<int>("SELECT COUNT(*) FROM " + table);
        }

        [Fact]
        public void Download_fills_the_local_files_from_the_server_and_a_second_replaces_them()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                // A customer added on the server after the session's first download must appear
                // after the second one.
                device.Store.Use(db => db.Insert(new eCustomerCardDefination { CODE = "120.01.009", DEFINITION_ = "Yeni Bakkal" }));

                var screen = device.Run("tap GÜNCELLEME", "tap SUNUCUDAN VERİLERİ GÜNCELLE", "tap Verileri Güncelle", "answer Başlat");
                Assert.Contains("progress: Cari bilgileri transfer ediliyor.", screen);
                Assert.Contains("progress: Ürün resimleri transfer ediliyor.", screen);
                Assert.Contains("toast: Güncelleme işlemi tamamlandı", screen);

                // The context and price lists are built for the demo user, so the expected price
                // count uses the same lists the download does.
                var ctx = TransferContext.Create(device.Store, new eDataTransfer { User = UserBuilder.Build(device.Store, "demo") }, out _);
                var lists = TransferModules.PriceLists(ctx);
                Assert.Equal(device.Store.All<eCustomerCardDefination>().Count, Count(device, "Customer", "eCustomerCardDefination"));
                // Cards of the service card type are not downloaded, so they are left out of the
                // expected count.
                Assert.Equal(device.Store.All<eStockCard>().Count(s => s.CARDTYPE != TransferModules.ServiceCardType), Count(device, "Stock", "eStockCard"));
                Assert.Equal(device.Store.All<eStockPrice>().Count(p => lists.Contains(p.LISTNO)), Count(device, "Stock", "eStockPrice"));
                // Only rates with a value above zero reach the phone.
                Assert.Equal(device.Store.All<CurrencyRateRow>().Count(r => r.CURVALUE > 0), Count(device, "Currency", "eCurrencyRate"));
                Assert.Equal(device.Store.All<eStockPicture>().Count, Count(device, "Picture", "eStockPicture"));

                // TÜMÜNÜ SEÇ off, then only CARİ: the customers are replaced, the other files stay as they were.
                device.Store.Use(db => db.Execute("DELETE FROM eCustomerCardDefination WHERE CODE = '120.01.009'"));
                // The stock file's write time is kept to prove the partial download never rewrites
                // that file.
                var stockWritten = File.GetLastWriteTimeUtc(CompanyFile(device, "Stock"));
                // Turning off select-all clears every module, then only the customer module is
                // turned back on.
                screen = device.Run("toggle rbSelectAll", "toggle rbCustomer");
                Assert.Contains("switch rbStock: off", screen);
                Assert.Contains("switch rbCustomer: on", screen);
                screen = device.Run("tap Verileri Güncelle", "answer Başlat");
                Assert.Contains("progress: Cari bilgileri transfer ediliyor.", screen);
                Assert.DoesNotContain("Stok bilgileri", screen);
                // The customer deleted on the server is gone locally too, so the customer file was
                // replaced rather than added to.
                Assert.Equal(device.Store.All<eCustomerCardDefination>().Count, Count(device, "Customer", "eCustomerCardDefination"));
                Assert.Equal(stockWritten, File.GetLastWriteTimeUtc(CompanyFile(device, "Stock")));
            }
        }

        [Fact]
        public void Unsent_documents_are_counted_offered_before_a_download_and_before_the_wipe()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap GÜNCELLEME", "tap CİHAZDAKİ VERİLERİ GÖNDER");
                Assert.Contains("== Transfer Edilmemiş Fişler (SendData)", screen);
                // Each document type has its own counter row, and all start at zero.
                foreach (var type in new[] { "FATURA", "İRSALİYE", "SİPARİŞ", "SİPARİŞ TESLİMAT", "TEKLİF", "DEPO", "SAYIM", "TAHSİLAT/ÖDEME", "ZİYARET" })
                    Assert.Contains("label: " + type + " FİŞLERİ ( 0 )", screen);
                Assert.Contains("toast: Transfer edilecek fatura fişi bulunamadı.", device.Run("tap FATURA FİŞLERİ ( 0 )"));

                device.Phone.Invoke(() =>
                {
                    // Inserting a fiche with STATUS 2 directly into the local store makes the home
                    // counter show one unsent document.
                    using (var db = new SoldaVel.Mobile.SQLiteManager.Fiche.FicheLocalDB())
                        db.InsertFiche(new SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFiche { SOURCE = 1, STATUS = 2, CUSTOMERCODE = "120.01.001", CUSTOMERNAME = "Yıldız Market Ltd. Şti." }, out _);
                });
                Assert.Contains("label: GÜNCELLEME(1)", device.Run("back", "back"));
                Assert.Contains("label: FATURA FİŞLERİ ( 1 )", device.Run("tap GÜNCELLEME(1)", "tap CİHAZDAKİ VERİLERİ GÖNDER"));

                screen = device.Run("back", "tap SUNUCUDAN VERİLERİ GÜNCELLE", "tap Verileri Güncelle", "answer Başlat");
                // The download is held back while unsent documents remain, and choosing to
                // transfer opens SendData instead.
                Assert.Contains("Transfer edilmemiş fişler mevcut.Fişleri transfer etmek ister misiniz ?.", screen);
                Assert.Contains("(SendData)", device.Run("answer Transfer Et"));

                screen = device.Run("back", "back", "tap imgDelete", "answer Sil");
                Assert.Contains("Transfer edilmemiş fişler mevcut. Fişleri transfer etmek ister misiniz ?", screen);
                // Choosing to transfer opens SendData before any file is deleted, so the customer
                // file is still there.
                Assert.Contains("(SendData)", device.Run("answer Evet"));
                Assert.True(File.Exists(CompanyFile(device, "Customer")));

                // Declining the transfer lets the wipe go ahead.
                screen = device.Run("back", "tap imgDelete", "answer Sil", "answer Vazgeç");
                Assert.Contains("toast: İşlem tamamlandı.", screen);
                // Every listed module file is removed, but the lorlarix file is kept.
                foreach (var module in new[] { "Stock", "Customer", "Bank", "Cash", "Currency", "Rota", "TempFiche", "Collection", "Visit" })
                    Assert.False(File.Exists(CompanyFile(device, module)), module);
                Assert.True(File.Exists(CompanyFile(device, "lorlarix")));
            }
        }

        [Fact]
        public void Product_pictures_are_added_then_the_unused_and_all_deleted()
        {
            using (var device = new Device())
            {
                device.StartSession("demo");
                var screen = device.Run("tap GÜNCELLEME", "tap ÜRÜN RESİMLERİ", "tap RESİM EKLE / GÜNCELLE", "answer Tamam");
                // Six pictures are added in one pass, and the counter shows ( 6 / 6 ).
                Assert.Contains("progress: ( 6 / 6 )", screen);
                Assert.Contains("toast: İşlem tamamlandı.", screen);
                Assert.Equal(device.Store.All<eStockPicture>().Count, Count(device, "Picture", "eStockPicture"));
                // A second run finds nothing new to add.
                Assert.Contains("toast: Yeni resim bulunamadı.", device.Run("tap RESİM EKLE / GÜNCELLE", "answer Tamam"));

                // Removing ST004-1 on the server makes that picture unused, so the cleanup deletes
                // only it and leaves the other five.
                device.Store.Use(db => db.Execute("DELETE FROM eStockPicture WHERE ID = 'ST004-1'"));
                Assert.Contains("progress: İşlem tamamlandı.", device.Run("tap KULLANILMAYAN RESİMLERİ SİL", "answer Devam Et"));
                using (var db = new SQLite.SQLiteConnection(CompanyFile(device, "Picture")))
                    Assert.Equal(new[] { "ST001-1", "ST007-1", "ST015-1", "ST019-1", "ST022-1" }, db.QueryScalars<string>("SELECT ID FROM eStockPicture ORDER BY ID"));

                Assert.Contains("toast: İşlem tamamlandı.", device.Run("tap TÜM RESİMLERİ SİL", "answer Devam Et"));
                // Deleting all pictures removes the Picture file itself.
                Assert.False(File.Exists(CompanyFile(device, "Picture")));
            }
        }
    }
}
