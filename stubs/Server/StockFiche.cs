// Stand-in for the company's SoldaVel server: Fiche/*StockFiche* (warehouse transfers 25 and counts 50: numbered, moving the warehouse balances).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Stock;
using SQLite;

namespace SoldaVel.Server
{
    public static class StockFicheApi
    {
        public const int Transfer = 25, Count = 50;

        public static void Map(Dictionary<string, Handler> t)
        {
            t["Fiche/SaveStockFiche"] = (s, b) => Save(s, b, Transfer);
            t["Fiche/SaveCountFicheToSoldaVel"] = (s, b) => Save(s, b, Count);
            t["Fiche/StockFicheList"] = List;
            t["Fiche/GetStockFiche"] = Get;
        }

        static Answer List(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = FicheApi.Params(body);
            if (p.Status != 3 && p.Status != 0) return Answer.Ok("", new List<StockFicheRow>());
            string sql = "SELECT * FROM eTempStockFiche WHERE FIRM_NR = ? AND DOCUMENTTYPE = ? AND MAIN_BRANCH_NR = ?";
            var args = new List<object> { company.CompanyNumber, p.DOCUMENTTYPE, p.BranchNo };
            if (!string.IsNullOrWhiteSpace(p.BeginDate)) { sql += " AND DATE >= ?"; args.Add(p.BeginDate.Trim()); }
            if (!string.IsNullOrWhiteSpace(p.EndDate)) { sql += " AND DATE <= ?"; args.Add(p.EndDate.Trim()); }
            if (!string.IsNullOrWhiteSpace(p.SalesmanCode)) { sql += " AND SALESMAN_CODE = ?"; args.Add(p.SalesmanCode.Trim()); }
            return Answer.Ok("", store.Use(db => db.Query<StockFicheRow>(sql + " ORDER BY DATE DESC, ID DESC", args.ToArray())).Select(Ledger.Clean).ToList());
        }

        static Answer Get(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = FicheApi.Params(body);
            string refNo = (p.DorlariaRecRefNo ?? "").Trim();
            return store.Use(db =>
            {
                var h = p.DocumentNumber > 0
                    ? db.Query<StockFicheRow>("SELECT * FROM eTempStockFiche WHERE DOCUMENT_SERIAL = ? AND DOCUMENT_NUMBER = ?" + (p.DOCUMENTTYPE > 0 ? " AND DOCUMENTTYPE = " + p.DOCUMENTTYPE : ""),
                        (p.DocumentSerial ?? "").Trim(), p.DocumentNumber).FirstOrDefault()
                    : refNo != "" ? db.Table<StockFicheRow>().Where(f => f.DORLARIA_REC_REFNO == refNo).FirstOrDefault()
                    : db.Find<StockFicheRow>(p.RefNo);
                if (h == null) return Answer.Fail("Depo fişi bulunamadı.");
                return Answer.Ok("", new StockFicheWire
                {
                    StockFiche = Ledger.Clean(h),
                    StockLine = db.Table<StockLineRow>().Where(l => l.FICHE_ID == h.ID).OrderBy(l => l.LINE_NUMBER).ToList().Select(Ledger.Clean).ToList(),
                });
            });
        }

        static Answer Save(ServerStore store, JToken body, int kind)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var f = Ledger.Part<StockFicheWire>(body, "MyFiche");
            var h = Ledger.Clean(f?.StockFiche);
            if (h == null) return Answer.Fail("Fiş başlık bilgileri bulunamadı");
            var lines = (f.StockLine ?? new List<StockLineRow>()).Where(l => l != null).Select(Ledger.Clean).ToList();
            if (lines.Count == 0) return Answer.Fail("Fiş satır bilgileri bulunamadı");
            if (h.DOCUMENTTYPE != kind) return Answer.Fail(kind == Transfer ? "Depo transfer fişi bekleniyordu (25)." : "Sayım fişi bekleniyordu (50).");
            return store.Use(db =>
            {
                if (h.GUID.Trim() != "")
                {
                    var twice = db.Table<StockFicheRow>().Where(x => x.GUID == h.GUID).FirstOrDefault();
                    if (twice != null) return Answer.Ok("Fiş daha önce kaydedilmiş.", Ledger.Clean(twice));
                }
                var warehouses = db.Table<eWareHouse>().ToList().Where(w => w.FIRMNR == company.CompanyNumber).ToDictionary(w => w.NR);
                if (!warehouses.ContainsKey(h.MAIN_WAREHOUSE_NUMBER)) return Answer.Fail(h.MAIN_WAREHOUSE_NUMBER + " numaralı depo bulunamadı.");
                if (kind == Transfer)
                {
                    if (!warehouses.ContainsKey(h.TARGET_WAREHOUSE_NUMBER)) return Answer.Fail(h.TARGET_WAREHOUSE_NUMBER + " numaralı hedef depo bulunamadı.");
                    if (h.TARGET_WAREHOUSE_NUMBER == h.MAIN_WAREHOUSE_NUMBER) return Answer.Fail("Çıkış ve giriş deposu aynı olamaz.");
                }
                var items = Ledger.Items(db);
                var unknown = lines.FirstOrDefault(l => !items.Contains(l.STOCK_CODE));
                if (unknown != null) return Answer.Fail(unknown.STOCK_CODE + " kodlu stok kartı bulunamadı.");
                if (lines.Any(l => l.AMOUNT < 0 || (kind == Transfer && l.AMOUNT == 0))) return Answer.Fail("Miktarı geçersiz satır var.");
                string serial = h.DOCUMENT_SERIAL.Trim();
                int number = h.DOCUMENT_NUMBER;
                if (number > 0 && db.ExecuteScalar<int>("SELECT COUNT(*) FROM eTempStockFiche WHERE DOCUMENTTYPE = ? AND DOCUMENT_SERIAL = ? AND DOCUMENT_NUMBER = ?", kind, serial, number) > 0)
                    return Answer.Fail(serial + number + " numaralı fiş daha önce kaydedilmiş.");
                if (number <= 0) number = Ledger.NextNumber(db, "eTempStockFiche", "DOCUMENTTYPE = ? AND DOCUMENT_SERIAL = ?", kind, serial);
                db.RunInTransaction(() =>
                {
                    h.DOCUMENT_SERIAL = serial;
                    h.DOCUMENT_NUMBER = number;
                    h.STATUS = 3;
                    h.TRANSFER_ERROR = "";
                    h.FIRM_NR = company.CompanyNumber;
                    h.MAIN_WAREHOUSE_NAME = warehouses[h.MAIN_WAREHOUSE_NUMBER].NAME;
                    if (kind == Transfer) h.TARGET_WAREHOUSE_NAME = warehouses[h.TARGET_WAREHOUSE_NUMBER].NAME;
                    if (h.DATE.Trim() == "") h.DATE = Ledger.Today;
                    if (h.TIME.Trim() == "") h.TIME = Ledger.Time;
                    db.Insert(h);
                    h.DORLARIA_REC_REFNO = h.ID.ToString();
                    db.Update(h);
                    var counted = lines.GroupBy(l => l.STOCK_CODE).ToDictionary(g => g.Key, g => g.Sum(l => l.AMOUNT));
                    var onHand = counted.Keys.ToDictionary(c => c, c => Ledger.Balance(db, c, h.MAIN_WAREHOUSE_NUMBER));
                    for (int i = 0; i < lines.Count; i++)
                    {
                        var l = lines[i];
                        l.FICHE_ID = h.ID;
                        if (l.LINE_NUMBER == 0) l.LINE_NUMBER = i + 1;
                        if (kind == Count)
                        {
                            l.ONHAND = onHand[l.STOCK_CODE];
                            l.COUNT_DIFFERENT = counted[l.STOCK_CODE] - l.ONHAND;
                            l.SOURCEWAREHOUSENO = h.MAIN_WAREHOUSE_NUMBER;
                            l.ITEM_FOUNDED_IN_ERP = true;
                        }
                        else
                        {
                            l.SOURCEWAREHOUSENO = h.MAIN_WAREHOUSE_NUMBER;
                            l.DESTWAREHOUSENO = h.TARGET_WAREHOUSE_NUMBER;
                            Ledger.MoveStock(db, l.STOCK_CODE, h.MAIN_WAREHOUSE_NUMBER, -l.AMOUNT);
                            Ledger.MoveStock(db, l.STOCK_CODE, h.TARGET_WAREHOUSE_NUMBER, l.AMOUNT);
                        }
                        db.Insert(l);
                    }
                    if (kind == Count)
                        foreach (var c in counted) Ledger.MoveStock(db, c.Key, h.MAIN_WAREHOUSE_NUMBER, c.Value - onHand[c.Key]);
                });
                return Answer.Ok(serial + number + " numaralı fiş kaydedildi.", Ledger.Clean(h));
            });
        }
    }
}
