// Stand-in for the company's SoldaVel server: Fiche/* for invoices, waybills, orders and offers (new headers, lists, saving and numbering, deliveries, confirmation, deletion).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Common.Offer;
using SoldaVel.EntityMain.Common.Order;
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.lorlarixProcess.Fiche;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public static class FicheApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Fiche/PrepareTempFiche"] = PrepareTempFiche;
            t["Fiche/FicheList"] = FicheList;
            t["Fiche/GetFiche"] = GetFiche;
            t["Fiche/isFicheCancelled"] = IsCancelled;
            t["Fiche/SaveFiche"] = SaveFiche;
            t["Fiche/ChangeFicheStatus"] = ChangeStatus;
            t["Fiche/DeleteOrder"] = (s, b) => Delete(s, b, 3);
            t["Fiche/DeleteOffer"] = (s, b) => Delete(s, b, 5);
        }

        public static eTempFicheParameters Params(JToken body) => Ledger.Part<eTempFicheParameters>(body, "MyFicheParameters") ?? new eTempFicheParameters();

        static Answer PrepareTempFiche(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Params(body);
            string userCode = Ledger.Part<eUser>(body, "activeUser")?.SysUser?.Code;
            var user = string.IsNullOrWhiteSpace(userCode) ? null : UserBuilder.Build(store, userCode);
            if (user == null) return Answer.Fail("Aktif kullanıcı bulunamadı.");
            if (Ledger.Module(p.FicheSource, p.PurchaseOrSales) == null) return Answer.Fail("Geçersiz fiş türü.");
            string code = (p.CustomerCode ?? "").Trim();
            return store.Use(db =>
            {
                var card = db.Table<eCustomerCardDefination>().Where(c => c.CODE == code).FirstOrDefault();
                if (card == null) return Answer.Fail(code + " koduna sahip cari karta ulaşılamadı");
                var addresses = db.Table<eCustomerAddress>().Where(a => a.CLIENTCODE == code).OrderBy(a => a.ADDRESSNO).ToList();
                var addr = addresses.FirstOrDefault(a => a.ADDRESSNO == p.AddressNo) ?? addresses.FirstOrDefault() ?? new eCustomerAddress();
                var d = user.UserDetail;
                var s = user.GeneralSettings ?? new eGeneralSettings();
                string salesman = (p.PurchaseOrSales == 0 ? p.PurchasemanCode : p.SalesmanCode) ?? "";
                if (salesman == "") salesman = p.PurchaseOrSales == 0 ? d.Purchaseman?.CODE : d.Salesman?.CODE;
                var f = new FicheRow
                {
                    GUID = Guid.NewGuid().ToString(), SOURCE = p.FicheSource, DOCUMENTTYPE = p.DOCUMENTTYPE, PURCHASEORSALES = p.PurchaseOrSales, STATUS = 0, DORLARIA_REC_REFNO = "", COMMON_REFNO = 0,
                    SALESMAN_CODE = salesman, SALESMAN_NAME = p.PurchaseOrSales == 0 ? db.Table<ePurchaseman>().Where(x => x.CODE == salesman).FirstOrDefault()?.DEFINITION_ : db.Table<eSalesman>().Where(x => x.CODE == salesman).FirstOrDefault()?.DEFINITION_,
                    ADDRESSNO = addr.ADDRESSNO, ADDRESS1 = addr.ADDR1, ADDRESS2 = addr.ADDR2, CITY = addr.CITY, TOWN = addr.TOWN, COUNTRY = addr.COUNTRY,
                    CUSTOMERCODE = card.CODE, CUSTOMERNAME = card.DEFINITION_, TAXOFFICE = card.TAXOFFICE, TAXNUMBER = card.TAXNR, EMAIL = card.EMAIL, DISCOUNT_CODE = card.DISCOUNTCODE,
                    PAYMENT_NO = card.PAYMENTNO, DOCUMENT_CURRENCY_NO = card.CURRENCY1NO, CUSTOMER_PRICE_LIST_NO = card.PRICELISTNO, IS_EINVOCE_CUSTOMER = 0,
                    BRANCH_NR = d.Branch?.NR ?? 0, WAREHOUSE_NO = d.Warehouse?.NR ?? 0, WAREHOUSE_NAME = d.Warehouse?.NAME, RESP_CENTER = d.ResponsibilityCenterCode, FIRM_NR = company.CompanyNumber,
                    ROOT_ENABLE = p.RootEnabled, ROOT_ORDER_ENABLE = p.RootOrderEnabled, ROOT_ORDER_NUMBER = p.RootOrderNumber, ROOT_USERCODE = user.SysUser.Code,
                    DOCUMENT_SERIAL = d.DocumentSerials?.FirstOrDefault(x => x.Module == Ledger.Module(p.FicheSource, p.PurchaseOrSales))?.Serial,
                    VAT_RATE = s.GeneralVat, MAIN_CURRENCY_NO = s.MainCurrencyNo, ALT_CURRENCY_NO = s.AlternativeCurrencyNo, ALT_CURRENCY_CURR = Ledger.Rate(db, s.AlternativeCurrencyNo),
                    DOCUMENT_CURRENCY_CODE = db.Table<eCurrencyCode>().Where(c => c.CURNUMBER == card.CURRENCY1NO).FirstOrDefault()?.CURCODE, DOCUMENT_CURRENCY_CURR = Ledger.Rate(db, card.CURRENCY1NO),
                    DATE = Ledger.Today, DELIVERYDATE = Ledger.Today, TIME = Ledger.Time, TRADENO = 6, ORDER_STATUS = 1, SHIPPED_TYPE = 0,
                };
                return Answer.Ok("Fiş başarıyla oluşturuldu", Ledger.Clean(f));
            });
        }

        public static List<FicheRow> Query(SQLiteConnection db, eCompanyInfo company, eTempFicheParameters p, string extra = "")
        {
            string sql = "SELECT * FROM eTempFiche WHERE FIRM_NR = ? AND PURCHASEORSALES = ?";
            var args = new List<object> { company.CompanyNumber, p.PurchaseOrSales };
            void And(string clause, object value) { sql += " AND " + clause; args.Add(value); }
            if (p.FicheSource > 0) And("SOURCE = ?", p.FicheSource);
            if (!string.IsNullOrWhiteSpace(p.BeginDate)) And("DATE >= ?", p.BeginDate.Trim());
            if (!string.IsNullOrWhiteSpace(p.EndDate)) And("DATE <= ?", p.EndDate.Trim());
            string c1 = (p.CustomerCode ?? "").Trim(), c2 = (p.CustomerCode2 ?? "").Trim();
            if (p.ForReport && c1 != "" && c2 != "") { And("CUSTOMERCODE >= ?", c1); And("CUSTOMERCODE <= ?", c2); }
            else if (c1 != "") And("CUSTOMERCODE = ?", c1);
            if (p.OnlyOwnFiches) And("SALESMAN_CODE = ?", ((p.PurchaseOrSales == 0 ? p.PurchasemanCode : p.SalesmanCode) ?? "").Trim());
            if (!p.ForReport) And("BRANCH_NR = ?", p.BranchNo);
            return db.Query<FicheRow>(sql + extra + " ORDER BY DATE DESC, TIME DESC, ID DESC", args.ToArray()).Select(Ledger.Clean).ToList();
        }

        static Answer FicheList(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Params(body);
            string extra = "";
            if (!p.ForReport && p.Status == 4)
            {
                if (p.FicheSource != 3 && p.FicheSource != 5) return Answer.Ok("", new List<FicheRow>());
                extra = " AND ORDER_STATUS = 1 AND EXISTS (SELECT 1 FROM eTempItemLine l WHERE l.FICHE_ID = eTempFiche.ID AND l.isCONFIRMED = 0)";
            }
            else if (!p.ForReport && p.Status != 3) return Answer.Ok("", new List<FicheRow>());
            if (p.FicheSource == 3 && p.NotShowInvoicedOrdersInList) extra += " AND NOT EXISTS (SELECT 1 FROM eTempItemLine l WHERE l.FICHE_ID = eTempFiche.ID AND l.SHIPPED_AMOUNT > 0)";
            return Answer.Ok("", store.Use(db => Query(db, company, p, extra)));
        }

        public static FicheRow Find(SQLiteConnection db, eTempFicheParameters p)
        {
            string refNo = (p.DorlariaRecRefNo ?? "").Trim();
            if (refNo != "") return db.Table<FicheRow>().Where(f => f.DORLARIA_REC_REFNO == refNo).FirstOrDefault();
            if (p.DocumentNumber > 0)
            {
                string sql = "SELECT * FROM eTempFiche WHERE DOCUMENT_SERIAL = ? AND DOCUMENT_NUMBER = ? AND PURCHASEORSALES = ?" + (p.FicheSource > 0 ? " AND SOURCE = " + p.FicheSource : "");
                return db.Query<FicheRow>(sql, (p.DocumentSerial ?? "").Trim(), p.DocumentNumber, p.PurchaseOrSales).FirstOrDefault();
            }
            return p.RefNo > 0 ? db.Find<FicheRow>(p.RefNo) : null;
        }

        public static FicheWire Load(SQLiteConnection db, FicheRow h)
        {
            return new FicheWire
            {
                FicheHeader = Ledger.Clean(h),
                FicheLines = db.Table<FicheLineRow>().Where(l => l.FICHE_ID == h.ID).OrderBy(l => l.LINE_NUMBER).ToList().Select(Ledger.Clean).ToList(),
                Discounts = db.Table<FicheDiscountRow>().Where(x => x.FICHE_ID == h.ID).OrderBy(x => x.ID).ToList(),
            };
        }

        static Answer GetFiche(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Params(body);
            return store.Use(db =>
            {
                var h = Find(db, p);
                return h == null ? Answer.Fail("Fiş bulunamadı.") : Answer.Ok("", Load(db, h));
            });
        }

        static Answer IsCancelled(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            string refNo = (Params(body).DorlariaRecRefNo ?? "").Trim();
            if (refNo == "") return Answer.Fail("Fiş referans numarası boş.");
            bool exists = store.Use(db => db.Table<FicheRow>().Where(f => f.DORLARIA_REC_REFNO == refNo).Count() > 0);
            return exists ? Answer.Fail("Dorlaria kayıtlarındaki fiş silinmemiş.") : Answer.Ok("Fiş Dorlaria kayıtlarında yok (iptal edilmiş).", true);
        }

        static Answer SaveFiche(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var fiche = Ledger.Part<FicheWire>(body, "MyFiche");
            if (fiche?.FicheHeader == null) return Answer.Fail("Fiş başlık bilgileri bulunamadı");
            var lines = (fiche.FicheLines ?? new List<FicheLineRow>()).Where(l => l != null).Select(Ledger.Clean).ToList();
            if (lines.Count == 0) return Answer.Fail("Fiş satır bilgileri bulunamadı");
            return store.Use(db =>
            {
                Answer result = null;
                db.RunInTransaction(() => result = Save(db, company, Ledger.Clean(fiche.FicheHeader), lines, fiche.Discounts ?? new List<FicheDiscountRow>()));
                return result;
            });
        }

        static Answer Save(SQLiteConnection db, eCompanyInfo company, FicheRow h, List<FicheLineRow> lines, List<FicheDiscountRow> discounts)
        {
            string module = Ledger.Module(h.SOURCE, h.PURCHASEORSALES);
            if (module == null) return Answer.Fail("Geçersiz fiş türü (" + h.SOURCE + ").");
            bool update = (h.SOURCE == 3 && h.isORDERUPDATE) || (h.SOURCE == 5 && h.isOFFERUPDATE), order = h.SOURCE == 3 || h.SOURCE == 5;
            if (!update && h.GUID.Trim() != "")
            {
                var twice = db.Table<FicheRow>().Where(f => f.GUID == h.GUID).FirstOrDefault();
                if (twice != null) return Answer.Ok("Fiş daha önce kaydedilmiş.", Ledger.Clean(twice));
            }
            var card = db.Table<eCustomerCardDefination>().Where(c => c.CODE == h.CUSTOMERCODE).FirstOrDefault();
            if (card == null) return Answer.Fail(h.CUSTOMERCODE + " koduna sahip cari kart bulunamadı.");
            var cards = db.Table<eStockCard>().ToList().GroupBy(s => s.CODE).ToDictionary(g => g.Key, g => g.First());
            var unknown = lines.FirstOrDefault(l => !cards.ContainsKey(l.STOCK_CODE));
            if (unknown != null) return Answer.Fail(unknown.STOCK_CODE + " kodlu stok kartı bulunamadı.");
            var zero = lines.FirstOrDefault(l => l.AMOUNT <= 0);
            if (zero != null) return Answer.Fail(zero.STOCK_CODE + " kodlu ürünün miktarı sıfır.");
            FicheRow old = null;
            if (update)
            {
                old = db.Table<FicheRow>().Where(f => f.DORLARIA_REC_REFNO == h.DORLARIA_REC_REFNO && f.SOURCE == h.SOURCE).FirstOrDefault();
                if (old == null) return Answer.Fail("Güncellenecek fiş bulunamadı (" + h.DORLARIA_REC_REFNO + ").");
                if (db.Table<FicheLineRow>().Where(l => l.FICHE_ID == old.ID && l.SHIPPED_AMOUNT > 0).Count() > 0) return Answer.Fail("Teslimatı yapılmış sipariş güncellenemez.");
            }
            var orderLines = new Dictionary<FicheLineRow, FicheLineRow>();
            if (!order)
                foreach (var l in lines.Where(l => l.ORDER_LINE_RECNO.Trim() != ""))
                {
                    var ol = int.TryParse(l.ORDER_LINE_RECNO, out int recNo) ? db.Find<FicheLineRow>(recNo) : null;
                    if (ol == null || ol.SOURCE_ != 3) return Answer.Fail(l.STOCK_CODE + " ürününün sipariş satırı bulunamadı (" + l.ORDER_LINE_RECNO + ").");
                    if (ol.isCONFIRMED == 2) return Answer.Fail(l.STOCK_CODE + " ürününün sipariş satırı kapatılmış.");
                    orderLines[l] = ol;
                }
            string serial = h.DOCUMENT_SERIAL.Trim();
            if (serial == "" && !update) serial = Ledger.Serial(Ledger.UserRow(db, h.ROOT_USERCODE, h.SALESMAN_CODE), module);
            int number = update ? old.DOCUMENT_NUMBER : h.DOCUMENT_NUMBER;
            if (update) serial = old.DOCUMENT_SERIAL;
            else if (number > 0)
            {
                if (db.ExecuteScalar<int>("SELECT COUNT(*) FROM eTempFiche WHERE SOURCE = ? AND PURCHASEORSALES = ? AND DOCUMENT_SERIAL = ? AND DOCUMENT_NUMBER = ?", h.SOURCE, h.PURCHASEORSALES, serial, number) > 0)
                    return Answer.Fail(serial + number + " numaralı belge daha önce kaydedilmiş.");
            }
            else number = Ledger.NextNumber(db, "eTempFiche", "SOURCE = ? AND PURCHASEORSALES = ? AND DOCUMENT_SERIAL = ?", h.SOURCE, h.PURCHASEORSALES, serial);

            h.DOCUMENT_SERIAL = serial;
            h.DOCUMENT_NUMBER = number;
            h.STATUS = 3;
            h.TRANSFER_ERROR = "";
            h.FIRM_NR = company.CompanyNumber;
            h.CUSTOMERNAME = h.CUSTOMERNAME.Trim() == "" ? card.DEFINITION_ : h.CUSTOMERNAME;
            if (h.TIME.Trim() == "") h.TIME = Ledger.Time;
            if (h.DATE.Trim() == "") h.DATE = Ledger.Today;
            var touched = lines.Select(l => l.STOCK_CODE).ToList();
            if (order)
            {
                h.ORDER_STATUS = 1;
                h.isORDER_CONFIRMED = false;
            }
            if (update)
            {
                h.ID = old.ID;
                h.DORLARIA_REC_REFNO = old.DORLARIA_REC_REFNO;
                h.isORDERUPDATE = h.isOFFERUPDATE = false;
                touched.AddRange(db.Table<FicheLineRow>().Where(l => l.FICHE_ID == old.ID).ToList().Select(l => l.STOCK_CODE));
                db.Execute("DELETE FROM eTempItemLine WHERE FICHE_ID = ?", old.ID);
                db.Execute("DELETE FROM eDiscount WHERE FICHE_ID = ?", old.ID);
                db.Update(h);
            }
            else
            {
                db.Insert(h);
                h.DORLARIA_REC_REFNO = h.ID.ToString();
                db.Update(h);
            }
            for (int i = 0; i < lines.Count; i++)
            {
                var l = lines[i];
                l.FICHE_ID = h.ID;
                l.SOURCE_ = h.SOURCE;
                l.PURCHASEORSALES = h.PURCHASEORSALES;
                if (l.LINE_NUMBER == 0) l.LINE_NUMBER = i + 1;
                if (order)
                {
                    l.SHIPPED_AMOUNT = 0;
                    l.REMAINED_AMOUNT = l.AMOUNT_TOBE_DELIVERED = l.AMOUNT;
                    l.isCONFIRMED = 0;
                    l.CLOSEREASON = "";
                }
                db.Insert(l);
                if (order)
                {
                    l.ORDER_LINE_RECNO = l.ID.ToString();
                    db.Update(l);
                }
            }
            foreach (var x in discounts.Where(x => x != null))
            {
                x.FICHE_ID = h.ID;
                db.Insert(x);
            }
            double sign = (h.PURCHASEORSALES == 1 ? -1 : 1) * (h.NORMALRETURN == 1 ? -1 : 1);
            if (h.SOURCE == 1 || h.SOURCE == 2)
                foreach (var l in lines.Where(l => cards[l.STOCK_CODE].CARDTYPE != TransferModules.ServiceCardType))
                    Ledger.MoveStock(db, l.STOCK_CODE, l.WAREHOUSENO, sign * l.AMOUNT);
            if (h.SOURCE == 1) Ledger.CustomerBalance(db, h.CUSTOMERCODE, -sign * h.GENERAL_TOTAL);
            if ((h.SOURCE == 1 || h.SOURCE == 2) && h.PURCHASEORSALES == 1 && h.NORMALRETURN == 0)
                TableWriter.Insert(db, typeof(eCustomerLastPrice), lines.Select(l => new eCustomerLastPrice
                {
                    DATE_ = h.DATE, GROSS_PRICE = l.PRICE, NET_PRICE = l.NET_PRICE, AMOUNT = l.AMOUNT, UNITNAME = l.UNIT_NAME, CUSTOMER_NAME = h.CUSTOMERNAME, CUSTOMER_CODE = h.CUSTOMERCODE,
                    STOCK_CODE = l.STOCK_CODE, CURRENCYCODE = l.CURRENCYCODE, CURRENCYNO = l.CURRENCYNO,
                }));
            foreach (var pair in orderLines)
            {
                var ol = pair.Value;
                ol.SHIPPED_AMOUNT += pair.Key.AMOUNT;
                ol.REMAINED_AMOUNT = ol.AMOUNT_TOBE_DELIVERED = Math.Max(0, ol.AMOUNT - ol.SHIPPED_AMOUNT);
                db.Update(ol);
            }
            foreach (int id in orderLines.Values.Select(l => l.FICHE_ID).Distinct()) OrderState(db, id);
            if (order || orderLines.Count > 0) Ledger.RecomputeReserved(db, touched);
            return Answer.Ok(serial + number + " numaralı belge kaydedildi.", Ledger.Clean(h));
        }

        public static void OrderState(SQLiteConnection db, int ficheId)
        {
            var h = db.Find<FicheRow>(ficheId);
            if (h == null) return;
            var lines = db.Table<FicheLineRow>().Where(l => l.FICHE_ID == ficheId).ToList();
            h.ORDER_STATUS = lines.Any(l => l.isCONFIRMED != 2 && l.REMAINED_AMOUNT > 0) ? 1 : 0;
            h.isORDER_CONFIRMED = lines.Count > 0 && lines.All(l => l.isCONFIRMED != 0);
            db.Update(h);
        }

        static Answer ChangeStatus(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var list = (Ledger.Prop(body, "MyList") as JArray)?.ToObject<List<eOrderConfirmOrClose>>() ?? new List<eOrderConfirmOrClose>();
            if (list.Count == 0) return Answer.Fail("İşlem yapılacak satır seçilmedi.");
            return store.Use(db =>
            {
                var orderReasons = new HashSet<string>(db.Table<eOrderCloseReason>().ToList().Select(r => r.Code));
                var offerReasons = new HashSet<string>(db.Table<eOfferCloseReason>().ToList().Select(r => r.Code));
                var work = new List<(FicheLineRow line, eOrderConfirmOrClose change)>();
                foreach (var c in list)
                {
                    var line = int.TryParse(c.RECNO, out int id) ? db.Find<FicheLineRow>(id) : null;
                    if (line == null || (line.SOURCE_ != 3 && line.SOURCE_ != 5)) return Answer.Fail("Sipariş satırı bulunamadı (" + c.RECNO + ").");
                    if (c.STATUS == 2 && !(line.SOURCE_ == 3 ? orderReasons : offerReasons).Contains(c.REJECTCODE.Trim())) return Answer.Fail("Kapatma nedeni geçersiz (" + c.REJECTCODE + ").");
                    work.Add((line, c));
                }
                db.RunInTransaction(() =>
                {
                    foreach (var (line, c) in work)
                    {
                        line.isCONFIRMED = c.STATUS;
                        line.CLOSEREASON = c.STATUS == 2 ? c.REJECTCODE.Trim() : "";
                        line.REMAINED_AMOUNT = line.AMOUNT_TOBE_DELIVERED = c.STATUS == 2 ? 0 : Math.Max(0, line.AMOUNT - line.SHIPPED_AMOUNT);
                        db.Update(line);
                    }
                    foreach (int id in work.Select(w => w.line.FICHE_ID).Distinct()) OrderState(db, id);
                    Ledger.RecomputeReserved(db, work.Select(w => w.line.STOCK_CODE));
                });
                return Answer.Ok(work.Count + " satırın durumu güncellendi.", true);
            });
        }

        static Answer Delete(ServerStore store, JToken body, int source)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            string refNo = (Ledger.Prop(body, "MyRefNo")?.ToString() ?? "").Trim();
            string name = source == 3 ? "Sipariş" : "Teklif";
            return store.Use(db =>
            {
                var h = db.Table<FicheRow>().Where(f => f.DORLARIA_REC_REFNO == refNo && f.SOURCE == source).FirstOrDefault();
                if (h == null) return Answer.Fail(name + " bulunamadı (" + refNo + ").");
                var lines = db.Table<FicheLineRow>().Where(l => l.FICHE_ID == h.ID).ToList();
                if (lines.Any(l => l.SHIPPED_AMOUNT > 0)) return Answer.Fail("Teslimatı yapılmış sipariş silinemez.");
                db.RunInTransaction(() =>
                {
                    db.Execute("DELETE FROM eTempItemLine WHERE FICHE_ID = ?", h.ID);
                    db.Execute("DELETE FROM eDiscount WHERE FICHE_ID = ?", h.ID);
                    db.Delete<FicheRow>(h.ID);
                    Ledger.RecomputeReserved(db, lines.Select(l => l.STOCK_CODE));
                });
                return Answer.Ok(h.DOCUMENT_SERIAL + h.DOCUMENT_NUMBER + " numaralı " + name.ToLowerInvariant() + " silindi.", true);
            });
        }
    }
}
