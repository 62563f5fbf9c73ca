// Stand-in for the company's SoldaVel server: Customer/* (list with the app's filters and route, addresses, card detail computed from stored documents, currencies, new cards, GPS).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Stock;
using SQLite;

namespace SoldaVel.Server
{
    public static class CustomerApi
    {
        internal static readonly string[] Months = { "Ocak", "Şubat", "Mart", "Nisan", "Mayıs", "Haziran", "Temmuz", "Ağustos", "Eylül", "Ekim", "Kasım", "Aralık" };

        public static void Map(Dictionary<string, Handler> t)
        {
            t["Customer/CustomerList"] = CustomerList;
            t["Customer/AddressList"] = AddressList;
            t["Customer/CustomerCardDetail"] = CardDetail;
            t["Customer/UpdateCustomerGPSCoordinates"] = UpdateGps;
            t["Customer/SaveCustomerCard"] = SaveCard;
            t["Customer/CustomerCurrencyList"] = CurrencyList;
        }

        static eCustomerCardSP Parameters(JToken body) => Ledger.Part<eCustomerCardSP>(body, "MyParameters") ?? new eCustomerCardSP();

        static Answer CustomerList(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Parameters(body);
            string text = (p.CustomerCode ?? "").Trim();
            var all = store.All<eCustomerCardDefination>().Where(c => p.SalesOrPurchaseProcess switch { 1 => c.CUSTOMERTYPE != 2, 2 => c.CUSTOMERTYPE != 1, _ => true }).ToList();
            foreach (var (value, pick) in new (string, Func<eCustomerCardDefination, string>)[] { (p.DelegateCode, c => c.DELEGATECODE), (p.GroupCode, c => c.GROUPCODE), (p.SectorCode, c => c.SECTORCODE), (p.AreaCode, c => c.AREACODE) })
                if (!string.IsNullOrWhiteSpace(value)) all = all.Where(c => (pick(c) ?? "").Trim() == value.Trim()).ToList();
            if (!string.IsNullOrWhiteSpace(p.SqlQuery))
            {
                var allowed = new HashSet<string>(store.Use(db => db.QueryScalars<string>("SELECT CODE FROM eCustomerCardDefination WHERE (" + p.SqlQuery + ")")));
                all = all.Where(c => allowed.Contains(c.CODE)).ToList();
            }
            if (p.RootEnable && !(p.OffRootProcessEnable && text != ""))
                return Answer.Ok("", Route(store, p, store.All<eCustomerCardDefination>()));
            string key = Ledger.Fold(text);
            var list = all.Where(c => key == "" || Ledger.Fold(c.CODE).Contains(key) || Ledger.Fold(c.DEFINITION_).Contains(key))
                .OrderBy(c => c.DEFINITION_, StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true)).Take(text == "" ? 50 : 100).Select(Ledger.Clean).ToList();
            return Answer.Ok("", list);
        }

        static List<eCustomerCardDefination> Route(ServerStore store, eCustomerCardSP p, List<eCustomerCardDefination> allowed)
        {
            var day = p.RootDate == default ? DateTime.Today : p.RootDate.Date;
            string date = day.ToString("yyyy-MM-dd"), user = (p.RootUserCode ?? "").Trim();
            var plans = store.All<RoutePlan>().Where(r => string.Equals(r.UserCode, user, StringComparison.OrdinalIgnoreCase)
                && (r.Days.Trim() == "*" || TransferContext.Codes(r.Days).Contains(day.DayOfWeek.ToString()))).OrderBy(r => r.OrderNumber).ToList();
            var done = new HashSet<string>(store.All<RouteCompletion>().Where(r => string.Equals(r.UserCode, user, StringComparison.OrdinalIgnoreCase) && r.RootDate == date).Select(r => r.CustomerCode));
            var cards = allowed.GroupBy(c => c.CODE).ToDictionary(g => g.Key, g => g.First());
            var list = new List<eCustomerCardDefination>();
            int visited = plans.Count(r => done.Contains(r.CustomerCode));
            foreach (var r in plans)
            {
                if (!cards.TryGetValue(r.CustomerCode, out var card)) continue;
                var copy = Body.Plain<eCustomerCardDefination>(card);
                copy.ROOT_ORDERNUMBER = r.OrderNumber;
                list.Add(Ledger.Clean(copy));
                if (p.RootOrderEnable && list.Count == visited + 1) break;
            }
            return list;
        }

        static Answer AddressList(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            string code = (Parameters(body).CustomerCode ?? "").Trim();
            return Answer.Ok("", store.All<eCustomerAddress>().Where(a => a.CLIENTCODE == code).OrderBy(a => a.ADDRESSNO).Select(Ledger.Clean).ToList());
        }

        static Answer CardDetail(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            string code = (Parameters(body).CustomerCode ?? "").Trim();
            return store.Use(db =>
            {
                var card = db.Table<eCustomerCardDefination>().Where(c => c.CODE == code).FirstOrDefault();
                if (card == null) return Answer.Fail(code + " koduna sahip cari karta ulaşılamadı");
                var lines = db.Query<FicheLineRow>("SELECT l.* FROM eTempItemLine l JOIN eTempFiche f ON f.ID = l.FICHE_ID WHERE f.CUSTOMERCODE = ? AND f.SOURCE = 1 AND f.PURCHASEORSALES = 1 AND f.DATE >= ?",
                    code, DateTime.Today.AddYears(-1).ToString("yyyy-MM-dd"));
                var dates = db.Query<FicheRow>("SELECT ID, DATE, NORMALRETURN FROM eTempFiche WHERE CUSTOMERCODE = ? AND SOURCE = 1 AND PURCHASEORSALES = 1", code).ToDictionary(f => f.ID);
                double Sign(FicheLineRow l) => dates.TryGetValue(l.FICHE_ID, out var f) && f.NORMALRETURN == 1 ? -1 : 1;
                var names = db.Table<eStockCard>().ToList().GroupBy(s => s.CODE).ToDictionary(g => g.Key, g => g.First().NAME);
                var top = lines.GroupBy(l => l.STOCK_CODE).Select(g => new eCustomerLastPrice
                {
                    STOCK_CODE = g.Key, CUSTOMER_CODE = code, CUSTOMER_NAME = names.TryGetValue(g.Key, out var n) ? n : g.First().STOCK_NAME, UNITNAME = "TL",
                    AMOUNT = Math.Round(g.Sum(l => Sign(l) * l.NET_TOTAL), 2), CURRENCYCODE = "TL", DATE_ = g.Max(l => dates.TryGetValue(l.FICHE_ID, out var f) ? f.DATE : ""),
                }).OrderByDescending(x => x.AMOUNT).Take(5).ToList();
                var months = Enumerable.Range(0, 6).Select(i => DateTime.Today.AddMonths(i - 5)).Select(m => new eCustomerLastPrice
                {
                    CUSTOMER_CODE = code, CUSTOMER_NAME = card.DEFINITION_, UNITNAME = Months[m.Month - 1] + " " + m.Year, CURRENCYCODE = "TL", DATE_ = m.ToString("yyyy-MM"),
                    AMOUNT = Math.Round(lines.Where(l => dates.TryGetValue(l.FICHE_ID, out var f) && f.DATE.StartsWith(m.ToString("yyyy-MM"))).Sum(l => Sign(l) * l.LINE_TOTAL), 2),
                }).ToList();
                return Answer.Ok("", new eCustomerCard
                {
                    CardDefination = Ledger.Clean(card),
                    Address = db.Table<eCustomerAddress>().Where(a => a.CLIENTCODE == code).OrderBy(a => a.ADDRESSNO).ToList().Select(Ledger.Clean).ToList(),
                    Authorized = db.Table<eCustomerAuthorized>().Where(a => a.CUSTOMERCODE == code).ToList().Select(Ledger.Clean).ToList(),
                    Top5Products = top.Select(Ledger.Clean).ToList(),
                    SalesPerMonth = months.Select(Ledger.Clean).ToList(),
                    CustomerAnalyzeList = Analyze(db, card),
                });
            });
        }

        static List<eCustomerAnalyze> Analyze(SQLiteConnection db, eCustomerCardDefination card)
        {
            string today = Ledger.Today;
            double papers = db.ExecuteScalar<double>("SELECT IFNULL(SUM(l.TOTAL), 0) FROM eCollectionFicheLine l JOIN eCollectionFiche f ON f.ID = l.FicheID "
                + "WHERE f.CUSTOMER_CODE = ? AND f.COLLECTIONTYPE = 1 AND l.CHA_CINSI IN (1, 2) AND l.EXPIRY_DATE >= ?", card.CODE, today);
            double orders = db.ExecuteScalar<double>("SELECT IFNULL(SUM(l.REMAINED_AMOUNT * l.NET_PRICE * (1 + l.VAT / 100.0)), 0) FROM eTempItemLine l JOIN eTempFiche f ON f.ID = l.FICHE_ID "
                + "WHERE f.CUSTOMERCODE = ? AND f.SOURCE = 3 AND f.PURCHASEORSALES = 1 AND f.ORDER_STATUS = 1 AND l.isCONFIRMED <> 2", card.CODE);
            double waybills = db.ExecuteScalar<double>("SELECT IFNULL(SUM(GENERAL_TOTAL), 0) FROM eTempFiche WHERE CUSTOMERCODE = ? AND SOURCE = 2 AND PURCHASEORSALES = 1 AND DATE >= ?",
                card.CODE, DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
            return new List<eCustomerAnalyze>
            {
                new eCustomerAnalyze { TYPE_ = 0, EXPLANATION = "Portföydeki vadesi gelmemiş çek/senet (teminat)", OWNER_ = "Portföy", TOTAL = Math.Round(papers, 2) },
                new eCustomerAnalyze { TYPE_ = 1, EXPLANATION = "Cari hesap bakiyesi", OWNER_ = "Cari", TOTAL = Math.Round(card.MAINBALANCE, 2) },
                new eCustomerAnalyze { TYPE_ = 2, EXPLANATION = "Açık sipariş tutarı", OWNER_ = "Sipariş", TOTAL = Math.Round(orders, 2) },
                new eCustomerAnalyze { TYPE_ = 3, EXPLANATION = "Son 30 gün irsaliye tutarı", OWNER_ = "İrsaliye", TOTAL = Math.Round(waybills, 2) },
            };
        }

        static Answer UpdateGps(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Parameters(body);
            string code = (p.CustomerCode ?? "").Trim(), lat = (p.Latitude ?? "").Trim().Replace(',', '.'), lon = (p.Longtitude ?? "").Trim().Replace(',', '.');
            if (!double.TryParse(lat, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _)
                || !double.TryParse(lon, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _))
                return Answer.Fail("Konum bilgisi geçersiz.");
            int n = store.Use(db => db.Execute("UPDATE eCustomerAddress SET LATITUTE = ?, LONGITUDE = ? WHERE CLIENTCODE = ? AND ADDRESSNO = ?", lat, lon, code, p.AddressNo));
            return n == 0 ? Answer.Fail(code + " carisine ait " + p.AddressNo + " numaralı adres bulunamadı.") : Answer.Ok("Adres konumu güncellendi.", true);
        }

        static Answer SaveCard(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var card = Ledger.Part<eCustomerCard>(body, "Customer");
            var def = card?.CardDefination;
            if (def == null) return Answer.Fail("Cari kart bilgisi gönderilmedi.");
            if (string.IsNullOrWhiteSpace(def.DEFINITION_)) return Answer.Fail("Cari ünvan boş bırakılamaz.");
            return store.Use(db =>
            {
                string sent = (def.CODE ?? "").Trim();
                var mapped = sent == "" ? null : db.Find<CustomerCodeMap>(sent);
                if (mapped != null) return Answer.Ok("Cari kart daha önce kaydedilmiş. Kod : " + mapped.Code, mapped.Code + "~0");
                var existing = sent == "" || sent.StartsWith("M-") ? null : db.Table<eCustomerCardDefination>().Where(c => c.CODE == sent).FirstOrDefault();
                string code = null;
                db.RunInTransaction(() => code = existing != null ? Update(db, existing, card) : Insert(db, card, sent));
                return Answer.Ok((existing != null ? "Cari kart güncellendi. Kod : " : "Cari kart kaydedildi. Kod : ") + code, code + "~0");
            });
        }

        static string Insert(SQLiteConnection db, eCustomerCard card, string localCode)
        {
            var def = Ledger.Clean(card.CardDefination);
            var all = db.Table<eCustomerCardDefination>().ToList();
            string prefix = def.CUSTOMERTYPE == 2 ? "320.01." : "120.01.";
            int next = all.Where(c => c.CODE.StartsWith(prefix)).Select(c => int.TryParse(c.CODE.Substring(prefix.Length), out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
            string code = prefix + next.ToString("000");
            var user = Ledger.UserRow(db, def.ROOT_USERCODE, null);
            def.ID = all.Select(c => c.ID).DefaultIfEmpty(0).Max() + 1;
            def.CODE = code;
            def.DEFINITION_ = def.DEFINITION_.Trim();
            if (user != null)
            {
                if (user.isActiveCCriterias)
                {
                    if (def.DELEGATECODE == "") def.DELEGATECODE = user.DelegateCode ?? "";
                    if (def.GROUPCODE == "") def.GROUPCODE = user.GroupCode ?? "";
                    if (def.SECTORCODE == "") def.SECTORCODE = user.SectorCode ?? "";
                    if (def.AREACODE == "") def.AREACODE = user.AreaCode ?? "";
                }
                if (def.DELEGATECODE == "") def.DELEGATECODE = user.SalesmanCode ?? "";
                if (def.PRICELISTNO == 0) def.PRICELISTNO = user.PriceListNo;
            }
            Currencies(db, def);
            def.MAINBALANCE = def.ALTERNATIVEBALANCE = def.CURRENCY1BALANCE = def.CURRENCY2BALANCE = def.CURRENCY3BALANCE = 0;
            TableWriter.Insert(db, typeof(eCustomerCardDefination), new[] { def });
            int addressId = db.ExecuteScalar<int>("SELECT IFNULL(MAX(ID), 0) FROM eCustomerAddress");
            var addresses = (card.Address ?? new List<eCustomerAddress>()).Where(a => a != null).Select(Ledger.Clean).ToList();
            for (int i = 0; i < addresses.Count; i++)
            {
                addresses[i].ID = ++addressId;
                addresses[i].ADDRESSNO = i + 1;
                addresses[i].CLIENTCODE = code;
            }
            TableWriter.Insert(db, typeof(eCustomerAddress), addresses);
            var people = (card.Authorized ?? new List<eCustomerAuthorized>()).Where(a => a != null && !string.IsNullOrWhiteSpace((a.NAME ?? "") + (a.SURNAME ?? ""))).Select(Ledger.Clean).ToList();
            people.ForEach(a => { a.CUSTOMERCODE = code; a.ADDRESSNO = a.ADDRESSNO == 0 ? 1 : a.ADDRESSNO; });
            TableWriter.Insert(db, typeof(eCustomerAuthorized), people);
            if (localCode != "") db.InsertOrReplace(new CustomerCodeMap { LocalCode = localCode, Code = code });
            return code;
        }

        static string Update(SQLiteConnection db, eCustomerCardDefination existing, eCustomerCard card)
        {
            var def = Ledger.Clean(card.CardDefination);
            Currencies(db, def);
            db.Execute("UPDATE eCustomerCardDefination SET DEFINITION_ = ?, DEFINITION2_ = ?, TAXOFFICE = ?, TAXNR = ?, EMAIL = ?, CURRENCY1NO = ?, CURRENCY1CODE = ?, CURRENCY2NO = ?, CURRENCY2CODE = ?, CURRENCY3NO = ?, CURRENCY3CODE = ? WHERE CODE = ?",
                def.DEFINITION_.Trim(), def.DEFINITION2_, def.TAXOFFICE, def.TAXNR, def.EMAIL, def.CURRENCY1NO, def.CURRENCY1CODE, def.CURRENCY2NO, def.CURRENCY2CODE, def.CURRENCY3NO, def.CURRENCY3CODE, existing.CODE);
            foreach (var a in (card.Address ?? new List<eCustomerAddress>()).Where(a => a != null).Select(Ledger.Clean))
                if (db.Execute("UPDATE eCustomerAddress SET ADDR1 = ?, ADDR2 = ?, TOWN = ?, CITY = ?, COUNTRY = ?, COUNTRYCODE = ?, TELNRS1 = ?, TELNRS2 = ?, FAXNR = ?, LATITUTE = ?, LONGITUDE = ? WHERE CLIENTCODE = ? AND ADDRESSNO = ?",
                    a.ADDR1, a.ADDR2, a.TOWN, a.CITY, a.COUNTRY, a.COUNTRYCODE, a.TELNRS1, a.TELNRS2, a.FAXNR, a.LATITUTE, a.LONGITUDE, existing.CODE, a.ADDRESSNO) == 0)
                {
                    a.CLIENTCODE = existing.CODE;
                    a.ID = db.ExecuteScalar<int>("SELECT IFNULL(MAX(ID), 0) FROM eCustomerAddress") + 1;
                    a.ADDRESSNO = db.ExecuteScalar<int>("SELECT IFNULL(MAX(ADDRESSNO), 0) FROM eCustomerAddress WHERE CLIENTCODE = ?", existing.CODE) + 1;
                    TableWriter.Insert(db, typeof(eCustomerAddress), new[] { a });
                }
            return existing.CODE;
        }

        static void Currencies(SQLiteConnection db, eCustomerCardDefination def)
        {
            var codes = db.Table<eCurrencyCode>().ToList().ToDictionary(c => c.CURNUMBER, c => c.CURCODE);
            def.CURRENCY1CODE = codes.TryGetValue(def.CURRENCY1NO, out var c1) ? c1 : "";
            def.CURRENCY2CODE = codes.TryGetValue(def.CURRENCY2NO, out var c2) && def.CURRENCY2NO != def.CURRENCY1NO ? c2 : "";
            def.CURRENCY3CODE = codes.TryGetValue(def.CURRENCY3NO, out var c3) && def.CURRENCY3NO != def.CURRENCY1NO ? c3 : "";
        }

        static Answer CurrencyList(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            string code = (Ledger.Prop(body, "MyCustomerCode")?.ToString() ?? "").Trim();
            var card = store.All<eCustomerCardDefination>().FirstOrDefault(c => c.CODE == code);
            if (card == null) return Answer.Fail(code + " koduna sahip cari karta ulaşılamadı");
            var currencies = store.All<eCurrencyCode>();
            var list = new[] { (card.CURRENCY1CODE, card.CURRENCY1NO), (card.CURRENCY2CODE, card.CURRENCY2NO), (card.CURRENCY3CODE, card.CURRENCY3NO) }
                .Where(x => !string.IsNullOrWhiteSpace(x.Item1)).Select(x => currencies.FirstOrDefault(c => c.CURNUMBER == x.Item2)).Where(c => c != null).Select(Ledger.Clean).ToList();
            return Answer.Ok("", list);
        }
    }
}
