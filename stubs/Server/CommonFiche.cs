// Stand-in for the company's SoldaVel server: Fiche/*Common* (draft documents shared between devices, with a lock while one device edits them).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SQLite;

namespace SoldaVel.Server
{
    public static class CommonFicheApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Fiche/CommonFicheList"] = List;
            t["Fiche/GetCommonFiche"] = Get;
            t["Fiche/SaveCommonFiche"] = Save;
            t["Fiche/DeleteCommonFiche"] = Delete;
            t["Fiche/UpdateCommonStatus"] = UpdateStatus;
        }

        static int Id(JToken body) => Ledger.Prop(body, "ID") is JValue v && int.TryParse(v.ToString(), out int id) ? id : 0;

        static Answer List(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = FicheApi.Params(body);
            string sql = "SELECT * FROM CommonFiche WHERE LOCKSTATUS = 0 AND FIRM_NR = ? AND PURCHASEORSALES = ?";
            var args = new List<object> { company.CompanyNumber, p.PurchaseOrSales };
            if (p.FicheSource > 0) { sql += " AND SOURCE = ?"; args.Add(p.FicheSource); }
            if (!string.IsNullOrWhiteSpace(p.BeginDate)) { sql += " AND DATE >= ?"; args.Add(p.BeginDate.Trim()); }
            if (!string.IsNullOrWhiteSpace(p.EndDate)) { sql += " AND DATE <= ?"; args.Add(p.EndDate.Trim()); }
            if (!string.IsNullOrWhiteSpace(p.CustomerCode)) { sql += " AND CUSTOMERCODE = ?"; args.Add(p.CustomerCode.Trim()); }
            var list = store.Use(db => db.Query<CommonFicheRow>(sql + " ORDER BY DATE DESC, ID DESC", args.ToArray()));
            list.ForEach(f => f.COMMON_REFNO = f.ID);
            return Answer.Ok("", list.Select(Ledger.Clean).ToList());
        }

        static object Load(SQLiteConnection db, CommonFicheRow h)
        {
            h.COMMON_REFNO = h.ID;
            return new
            {
                FicheHeader = Ledger.Clean(h),
                FicheLines = db.Table<CommonLineRow>().Where(l => l.FICHE_ID == h.ID).OrderBy(l => l.LINE_NUMBER).ToList().Select(Ledger.Clean).ToList(),
                Discounts = db.Table<CommonDiscountRow>().Where(x => x.FICHE_ID == h.ID).OrderBy(x => x.ID).ToList(),
            };
        }

        static Answer Get(ServerStore store, JToken body)
        {
            int id = Id(body);
            return store.Use(db =>
            {
                var h = db.Find<CommonFicheRow>(id);
                return h == null ? Answer.Fail("Ortak fiş bulunamadı (" + id + ").") : Answer.Ok("", Load(db, h));
            });
        }

        static Answer Save(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var fiche = Ledger.Part<FicheWire>(body, "MyFiche");
            if (fiche?.FicheHeader == null) return Answer.Fail("Fiş başlık bilgileri bulunamadı");
            var h = Ledger.Clean(Body.Plain<CommonFicheRow>(fiche.FicheHeader));
            return store.Use(db =>
            {
                var existing = h.COMMON_REFNO > 0 ? db.Find<CommonFicheRow>(h.COMMON_REFNO)
                    : h.GUID.Trim() == "" ? null : db.Table<CommonFicheRow>().Where(f => f.GUID == h.GUID).FirstOrDefault();
                if (h.COMMON_REFNO > 0 && existing == null) return Answer.Fail("Ortak fiş bulunamadı (" + h.COMMON_REFNO + ").");
                db.RunInTransaction(() =>
                {
                    h.STATUS = 4;
                    h.FIRM_NR = company.CompanyNumber;
                    if (existing != null)
                    {
                        h.ID = existing.ID;
                        h.LOCKSTATUS = existing.LOCKSTATUS;
                        db.Execute("DELETE FROM CommonItemLine WHERE FICHE_ID = ?", h.ID);
                        db.Execute("DELETE FROM CommonDiscount WHERE FICHE_ID = ?", h.ID);
                    }
                    else
                    {
                        h.LOCKSTATUS = 0;
                        db.Insert(h);
                    }
                    h.COMMON_REFNO = h.ID;
                    db.Update(h);
                    int n = 0;
                    foreach (var l in (fiche.FicheLines ?? new List<FicheLineRow>()).Where(l => l != null).Select(l => Ledger.Clean(Body.Plain<CommonLineRow>(l))))
                    {
                        l.FICHE_ID = h.ID;
                        if (l.LINE_NUMBER == 0) l.LINE_NUMBER = ++n;
                        db.Insert(l);
                    }
                    foreach (var x in (fiche.Discounts ?? new List<FicheDiscountRow>()).Where(x => x != null).Select(x => Body.Plain<CommonDiscountRow>(x)))
                    {
                        x.FICHE_ID = h.ID;
                        db.Insert(x);
                    }
                });
                return Answer.Ok("Ortak fiş kaydedildi (" + h.ID + ").", h.ID);
            });
        }

        static Answer Delete(ServerStore store, JToken body)
        {
            int id = Id(body);
            int n = store.Use(db =>
            {
                int count = 0;
                db.RunInTransaction(() =>
                {
                    db.Execute("DELETE FROM CommonItemLine WHERE FICHE_ID = ?", id);
                    db.Execute("DELETE FROM CommonDiscount WHERE FICHE_ID = ?", id);
                    count = db.Execute("DELETE FROM CommonFiche WHERE ID = ?", id);
                });
                return count;
            });
            return n == 0 ? Answer.Fail("Ortak fiş bulunamadı (" + id + ").") : Answer.Ok("Ortak fiş silindi.", true);
        }

        static Answer UpdateStatus(ServerStore store, JToken body)
        {
            int id = Id(body);
            int status = Ledger.Prop(body, "Status") is JValue v && int.TryParse(v.ToString(), out int s) ? s : 0;
            return store.Use(db =>
            {
                var h = db.Find<CommonFicheRow>(id);
                if (h == null) return Answer.Fail("Ortak fiş bulunamadı (" + id + ").");
                if (status == 1 && h.LOCKSTATUS == 1) return Answer.Fail("Ortak fiş başka bir cihazda düzenleniyor.");
                db.Execute("UPDATE CommonFiche SET LOCKSTATUS = ? WHERE ID = ?", status, id);
                return Answer.Ok(status == 1 ? "Ortak fiş kilitlendi." : "Ortak fiş serbest bırakıldı.", true);
            });
        }
    }
}
