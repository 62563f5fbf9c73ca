// Stand-in for the company's SoldaVel server: Fiche/SaveCollection (collections and payments: numbered, posted to the customer and to the cash/bank cards) and Fiche/CollectionList.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.lorlarixProcess.Collection;

namespace SoldaVel.Server
{
    public static class CollectionApi
    {
        public static readonly int[] Kinds = { 0, 1, 2, 19 };

        public static void Map(Dictionary<string, Handler> t)
        {
            t["Fiche/SaveCollection"] = SaveCollection;
            t["Fiche/CollectionList"] = CollectionList;
        }

        static Answer SaveCollection(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var c = Ledger.Part<CollectionWire>(body, "MyCollection");
            var h = Ledger.Clean(c?.FicheHeader);
            if (h == null) return Answer.Fail("Tahsilat başlık bilgileri bulunamadı");
            var lines = (c.FicheLines ?? new List<CollectionLineRow>()).Where(l => l != null).Select(Ledger.Clean).ToList();
            if (lines.Count == 0) return Answer.Fail("Tahsilat satır bilgileri bulunamadı");
            return store.Use(db =>
            {
                if (h.GUID.Trim() != "")
                {
                    var twice = db.Table<CollectionRow>().Where(f => f.GUID == h.GUID).FirstOrDefault();
                    if (twice != null) return Answer.Ok("Tahsilat daha önce kaydedilmiş.", Ledger.Clean(twice));
                }
                var card = db.Table<eCustomerCardDefination>().Where(x => x.CODE == h.CUSTOMER_CODE).FirstOrDefault();
                if (card == null) return Answer.Fail(h.CUSTOMER_CODE + " koduna sahip cari kart bulunamadı.");
                var cards = new HashSet<string>(db.Table<eCashCard>().ToList().Select(x => x.CODE).Concat(db.Table<eBankCard>().ToList().Select(x => x.CODE)));
                foreach (var l in lines)
                {
                    if (l.TOTAL <= 0) return Answer.Fail("Tutarı sıfır olan satır var.");
                    if (!Kinds.Contains(l.CHA_CINSI)) return Answer.Fail("Geçersiz ödeme türü (" + l.CHA_CINSI + ").");
                    if (!cards.Contains(l.CARD_CODE)) return Answer.Fail(l.CARD_CODE + " kodlu kasa/banka kartı bulunamadı.");
                    if ((l.CHA_CINSI == 1 || l.CHA_CINSI == 2) && l.EXPIRY_DATE.Trim() == "") return Answer.Fail("Çek/senet vadesi boş olamaz.");
                }
                string name = h.COLLECTIONTYPE == 0 ? "Ödeme" : "Tahsilat";
                string serial = h.DOCUMENT_SERIAL.Trim();
                if (serial == "") serial = Ledger.Serial(Ledger.UserRow(db, h.RootUserCode, h.SALESMAN_CODE), h.COLLECTIONTYPE == 0 ? "PaymentFiche" : "CollectionFiche");
                int number = h.DOCUMENT_NUMBER;
                if (number > 0 && db.ExecuteScalar<int>("SELECT COUNT(*) FROM eCollectionFiche WHERE COLLECTIONTYPE = ? AND DOCUMENT_SERIAL = ? AND DOCUMENT_NUMBER = ?", h.COLLECTIONTYPE, serial, number) > 0)
                    return Answer.Fail(serial + number + " numaralı " + name.ToLowerInvariant() + " daha önce kaydedilmiş.");
                if (number <= 0) number = Ledger.NextNumber(db, "eCollectionFiche", "COLLECTIONTYPE = ? AND DOCUMENT_SERIAL = ?", h.COLLECTIONTYPE, serial);
                db.RunInTransaction(() =>
                {
                    h.DOCUMENT_SERIAL = serial;
                    h.DOCUMENT_NUMBER = number;
                    h.STATUS = 2;
                    h.TRANSFER_ERROR = "";
                    h.FIRM_NR = company.CompanyNumber;
                    h.CUSTOMER_NAME = h.CUSTOMER_NAME.Trim() == "" ? card.DEFINITION_ : h.CUSTOMER_NAME;
                    h.COLLECTION_HEADER = h.COLLECTION_HEADER.Trim() == "" ? name.ToUpperInvariant() : h.COLLECTION_HEADER;
                    h.GENERAL_TOTAL = lines.Sum(l => l.TOTAL);
                    if (h.DATE.Trim() == "") h.DATE = Ledger.Today;
                    db.Insert(h);
                    h.MIKROREC_REFNO = h.ID.ToString();
                    db.Update(h);
                    double sign = h.COLLECTIONTYPE == 0 ? -1 : 1;
                    foreach (var l in lines)
                    {
                        l.FicheID = h.ID;
                        db.Insert(l);
                        l.REFNO = l.ID.ToString();
                        db.Update(l);
                        Ledger.CardBalance(db, l.CARD_CODE, sign * l.TOTAL);
                    }
                    Ledger.CustomerBalance(db, h.CUSTOMER_CODE, -sign * h.GENERAL_TOTAL);
                    if (h.RootEnable && h.RootOrderNumber > 0 && db.Table<RouteCompletion>().Where(r => r.UserCode == h.RootUserCode && r.RootDate == h.DATE && r.CustomerCode == h.CUSTOMER_CODE).Count() == 0)
                        db.Insert(new RouteCompletion { UserCode = h.RootUserCode, RootDate = h.DATE, CustomerCode = h.CUSTOMER_CODE });
                });
                return Answer.Ok(serial + number + " numaralı " + name.ToLowerInvariant() + " kaydedildi.", Ledger.Clean(h));
            });
        }

        static Answer CollectionList(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Ledger.Part<eCollectionSP>(body, "MyCollectionParameters") ?? new eCollectionSP();
            return store.Use(db =>
            {
                var user = string.IsNullOrWhiteSpace(p.SalesmanCode) ? null : Ledger.UserRow(db, null, p.SalesmanCode);
                var codes = user == null ? new[] { (p.SalesmanCode ?? "").Trim() } : new[] { user.SalesmanCode, user.PurchasemanCode };
                var list = db.Table<CollectionRow>().Where(h => h.FIRM_NR == company.CompanyNumber).ToList()
                    .Where(h => string.CompareOrdinal(h.DATE, p.BeginDate ?? "") >= 0 && string.CompareOrdinal(h.DATE, p.EndDate ?? "9999") <= 0
                        && (codes[0] == "" || codes.Contains(h.SALESMAN_CODE)) && ((p.CustomerCode ?? "").Trim() == "" || h.CUSTOMER_CODE == p.CustomerCode.Trim())
                        && (p.CollectionType < 0 || h.COLLECTIONTYPE == p.CollectionType))
                    .OrderByDescending(h => h.DATE).ThenByDescending(h => h.ID)
                    .Select(h => new CollectionWire { FicheHeader = Ledger.Clean(h), FicheLines = db.Table<CollectionLineRow>().Where(l => l.FicheID == h.ID).ToList() }).ToList();
                return Answer.Ok(list.Count + " kayıt bulundu.", list);
            });
        }
    }
}
