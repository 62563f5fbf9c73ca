// Stand-in for the company's SoldaVel server: Stock/* (cards by text, group and barcode with balances and prices, one card with its resolved price, warehouse balances, the detail's last prices and charts, barcodes).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Common.Discount;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.PurchaseCondition;
using SoldaVel.EntityMain.SalesCondition;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public static class StockApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Stock/StockCardList"] = (s, b) => Run(s, b, (db, c, p) => List(db, p, Search(db, p.Code, false)));
            t["Stock/ServiceCardList"] = (s, b) => Run(s, b, (db, c, p) => List(db, p, Search(db, p.Code, true)));
            t["Stock/StockCardListByGroup"] = (s, b) => Run(s, b, (db, c, p) => List(db, p, Goods(db, false).Where(x => x.MAINGROUPCODE == p.MainGroup && (p.SubGroup == "" || x.SUBGROUPCODE == p.SubGroup))));
            t["Stock/GetStockCard"] = (s, b) => Run(s, b, (db, c, p) => One(Card(db, p, p.Code, false), p.Code));
            t["Stock/GetServiceCard"] = (s, b) => Run(s, b, (db, c, p) => One(Card(db, p, p.Code, true), p.Code));
            t["Stock/GetStockCardByBarcode"] = (s, b) => Run(s, b, (db, c, p) => ByBarcode(db, p));
            t["Stock/GetItemWarehouseBalance"] = ItemBalance;
            t["Stock/GetAllWarehouseBalanceForItem"] = (s, b) => Run(s, b, (db, c, p) => Answer.Ok("", Balances(db, c, p.Code)));
            t["Stock/StockCardDetail"] = (s, b) => Run(s, b, Detail);
            t["Stock/BarcodeList"] = (s, b) => Run(s, b, (db, c, p) => Answer.Ok("", db.Table<eStockBarcode>().Where(x => x.STOCKCODE == p.Code).OrderBy(x => x.UNITPOINTER).ToList()));
            t["Stock/SaveBarcode"] = SaveBarcode;
        }

        static Answer Run(ServerStore store, JToken body, Func<SQLiteConnection, eCompanyInfo, eStockCardSP, Answer> work)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Ledger.Part<eStockCardSP>(body, "MyParameters") ?? new eStockCardSP();
            (p.Code, p.BarcodeCode, p.MainGroup, p.SubGroup, p.CustomerCode) = (p.Code.Trim(), p.BarcodeCode.Trim(), p.MainGroup.Trim(), p.SubGroup.Trim(), p.CustomerCode.Trim());
            return store.Use(db => work(db, company, p));
        }

        static IEnumerable<eStockCard> Goods(SQLiteConnection db, bool service) =>
            db.Table<eStockCard>().ToList().Where(x => (x.CARDTYPE == TransferModules.ServiceCardType) == service);

        static IEnumerable<eStockCard> Search(SQLiteConnection db, string text, bool service)
        {
            string key = Ledger.Fold(text);
            var barcoded = new HashSet<string>(key == "" ? new string[0] : db.Table<eStockBarcode>().Where(b => b.BARCODE == text).ToList().Select(b => b.STOCKCODE));
            return Goods(db, service).Where(x => key == "" || Ledger.Fold(x.CODE).Contains(key) || Ledger.Fold(x.NAME).Contains(key) || barcoded.Contains(x.CODE))
                .OrderBy(x => x.NAME, StringComparer.InvariantCultureIgnoreCase).Take(key == "" ? 50 : 500);
        }

        static Answer List(SQLiteConnection db, eStockCardSP p, IEnumerable<eStockCard> cards)
        {
            var list = cards.Select(x => Fill(db, p, x)).ToList();
            if (p.ShowSalesPriceInCardList)
                foreach (var x in list) x.Price = db.Table<eStockPrice>().Where(r => r.STOCKCODE == x.CODE && r.LISTNO == p.PriceListNo).ToList().Select(Ledger.Clean).ToList();
            return Answer.Ok("", list);
        }

        static eStockCard Fill(SQLiteConnection db, eStockCardSP p, eStockCard x)
        {
            var own = db.Table<eStockBalance>().Where(b => b.STOCKCODE == x.CODE && b.WAREHOUESE_NR == p.WarehouseNumber).FirstOrDefault() ?? new eStockBalance();
            x.BALANCE = own.BALANCE;
            x.SALESRESERVED = own.SALESRESERVED;
            x.PURCHRESERVED = own.PURCHASERESERVED;
            x.AVAILABLE_BALANCE = own.BALANCE - own.SALESRESERVED;
            x.BARCODE = db.Table<eStockBarcode>().Where(b => b.STOCKCODE == x.CODE).OrderBy(b => b.UNITPOINTER).FirstOrDefault()?.BARCODE ?? "";
            return Ledger.Clean(x);
        }

        static Answer One(eStockCard card, string code) => card == null ? Answer.Fail(code + " kodlu kart bulunamadı.") : Answer.Ok("", card);

        static eStockCard Card(SQLiteConnection db, eStockCardSP p, string code, bool service)
        {
            var card = Goods(db, service).FirstOrDefault(x => x.CODE == code);
            if (card == null) return null;
            Fill(db, p, card);
            card.Price = db.Table<eStockPrice>().Where(r => r.STOCKCODE == code).OrderBy(r => r.LISTNO).ToList().Select(r => { r.STOCKNAME = card.NAME; return Ledger.Clean(r); }).ToList();
            if (p.CustomerCode != "")
            {
                var resolved = Resolve(db, p, code);
                if (resolved != null) card.Price.Insert(0, Ledger.Clean(resolved));
                if (p.SalesOrPurchase == 1)
                    card.CustomerLastPrice = db.Table<eCustomerLastPrice>().Where(r => r.STOCK_CODE == code && r.CUSTOMER_CODE == p.CustomerCode).ToList().OrderByDescending(r => r.DATE_).ToList();
            }
            return card;
        }

        static eStockPrice Resolve(SQLiteConnection db, eStockCardSP p, string code)
        {
            var s = db.Table<eGeneralSettings>().FirstOrDefault() ?? new eGeneralSettings();
            string today = Ledger.Today;
            bool sales = p.SalesOrPurchase == 1;
            IEnumerable<eSalesCondition> conditions = !(sales ? s.UseSalesCondition : s.UsePurchaseCondition) ? new List<eSalesCondition>()
                : sales ? db.Table<eSalesCondition>().Where(c => c.STOCKCODE == code && c.CUSTOMERCODE == p.CustomerCode).ToList()
                : db.Table<ePurchaseCondition>().Where(c => c.STOCKCODE == code && c.CUSTOMERCODE == p.CustomerCode).ToList();
            var special = conditions.Where(c => string.Compare(c.BEGDATE, today) <= 0 && string.Compare(c.ENDDATE, today) >= 0).Select(c => new eStockPrice { CURRENCY = c.CURRENCY, CURRENCY_NAME = c.CURRENCY_NAME, PRICE = c.GROSSPRICE,
                DISCOUNT1RATE = c.DISCOUNT1RATE, DISCOUNT2RATE = c.DISCOUNT2RATE, DISCOUNT3RATE = c.DISCOUNT3RATE, DISCOUNT4RATE = c.DISCOUNT4RATE, DISCOUNT5RATE = c.DISCOUNT5RATE, DISCOUNT6RATE = c.DISCOUNT6RATE }).FirstOrDefault();
            if (special != null)
            {
                special.LISTNAME = "ÖZEL FİYAT";
                special.STOCKCODE = code;
                return special;
            }
            var steps = sales
                ? new[] { (s.UseRespCenterPrice, p.RespCenterPriceListNo, "SRM. MRK. FİYAT"), (s.UseGeneralPriceNo, s.GeneralPriceNo, "GENEL FİYAT NO"), (s.UseCustomerListPriceNo, p.CustomerPriceListNo, "CARİ LİSTE FİY."), (s.UseDefinedFirstPriceNo, 1, "TAN. İLK FİYAT") }
                : new[] { (s.UseGeneralPriceNoForPurchase, s.GeneralPriceNoForPurchase, "GENEL FİYAT NO") };
            foreach (var (use, list, name) in steps)
            {
                var price = use ? db.Table<eStockPrice>().Where(r => r.STOCKCODE == code && r.LISTNO == list).FirstOrDefault() : null;
                if (price == null) continue;
                price.LISTNAME = name;
                var d = db.Table<eDiscountMatris>().Where(m => m.DISCSTOCKCODE == price.DISCOUNTCODE && m.DISCCUSTOMERCODE == p.CustomerDiscountCode).FirstOrDefault();
                if (d != null)
                    (price.DISCOUNT1RATE, price.DISCOUNT2RATE, price.DISCOUNT3RATE, price.DISCOUNT4RATE, price.DISCOUNT5RATE, price.DISCOUNT6RATE) = (d.DISCOUNT1RATE, d.DISCOUNT2RATE, d.DISCOUNT3RATE, d.DISCOUNT4RATE, d.DISCOUNT5RATE, d.DISCOUNT6RATE);
                return price;
            }
            return null;
        }

        static Answer ByBarcode(SQLiteConnection db, eStockCardSP p)
        {
            string barcode = p.BarcodeCode;
            var cards = db.Table<eStockBarcode>().Where(b => b.BARCODE == barcode).ToList().Select(b => b.STOCKCODE).Distinct().Select(c => Card(db, p, c, false)).Where(c => c != null).ToList();
            return cards.Count == 0 ? Answer.Fail(barcode + " barkodlu ürün bulunamadı.") : Answer.Ok("", cards);
        }

        static Answer ItemBalance(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Ledger.Part<eStockBalanceSP>(body, "MyParameters") ?? new eStockBalanceSP();
            var all = store.Use(db => Balances(db, company, (p.StockCode ?? "").Trim()));
            var row = all.FirstOrDefault(b => b.WAREHOUESE_NR == p.WarehouseNumber);
            return row == null ? Answer.Fail(p.WarehouseNumber + " numaralı depo bulunamadı.") : Answer.Ok("", row);
        }

        static List<eStockBalance> Balances(SQLiteConnection db, eCompanyInfo company, string code)
        {
            var rows = db.Table<eStockBalance>().Where(b => b.STOCKCODE == code).ToList();
            var list = db.Table<eWareHouse>().Where(w => w.FIRMNR == company.CompanyNumber).OrderBy(w => w.NR).ToList().Select(w =>
            {
                var b = rows.FirstOrDefault(r => r.WAREHOUESE_NR == w.NR) ?? new eStockBalance { STOCKCODE = code, WAREHOUESE_NR = w.NR };
                b.WAREHOUSE_NAME = w.NAME;
                return b;
            }).ToList();
            list.Insert(0, new eStockBalance { STOCKCODE = code, WAREHOUESE_NR = -1, WAREHOUSE_NAME = "TÜM DEPOLAR", BALANCE = list.Sum(b => b.BALANCE), SALESRESERVED = list.Sum(b => b.SALESRESERVED), PURCHASERESERVED = list.Sum(b => b.PURCHASERESERVED) });
            return list;
        }

        static Answer Detail(SQLiteConnection db, eCompanyInfo company, eStockCardSP p)
        {
            var card = Card(db, p, p.Code, false);
            if (card == null) return Answer.Fail(p.Code + " kodlu kartın detay bilgisine ulaşılamadı.");
            card.WarehouseBalance = Balances(db, company, card.CODE);
            var lines = db.Query<FicheLineRow>("SELECT l.* FROM eTempItemLine l JOIN eTempFiche f ON f.ID = l.FICHE_ID WHERE l.STOCK_CODE = ? AND f.SOURCE = 1 AND f.NORMALRETURN = 0", card.CODE);
            var heads = db.Query<FicheRow>("SELECT ID, DATE, CUSTOMERCODE, CUSTOMERNAME, PURCHASEORSALES FROM eTempFiche WHERE SOURCE = 1 AND NORMALRETURN = 0").ToDictionary(f => f.ID);
            var priced = lines.Where(l => heads.ContainsKey(l.FICHE_ID)).Select(l => (l, f: heads[l.FICHE_ID])).OrderByDescending(x => x.f.DATE).ThenByDescending(x => x.l.ID).ToList();
            List<eCustomerLastPrice> Last(int side) => priced.Where(x => x.f.PURCHASEORSALES == side).Take(10).Select(x => Ledger.Clean(new eCustomerLastPrice
            {
                DATE_ = x.f.DATE, CUSTOMER_CODE = x.f.CUSTOMERCODE, CUSTOMER_NAME = x.f.CUSTOMERNAME, STOCK_CODE = card.CODE, AMOUNT = x.l.AMOUNT, GROSS_PRICE = x.l.PRICE, NET_PRICE = x.l.NET_PRICE,
                UNITNAME = x.l.UNIT_NAME, CURRENCYCODE = x.l.CURRENCYCODE, CURRENCYNO = x.l.CURRENCYNO,
            })).ToList();
            card.Top10SalesPrice = Last(1);
            card.Top10PurchasePrice = Last(0);
            var sales = priced.Where(x => x.f.PURCHASEORSALES == 1).ToList();
            card.PrefferedTop5Customer = sales.GroupBy(x => x.f.CUSTOMERCODE).Select(g => new eCustomerLastPrice { CUSTOMER_CODE = g.Key, CUSTOMER_NAME = g.First().f.CUSTOMERNAME, STOCK_CODE = card.CODE, AMOUNT = g.Sum(x => x.l.AMOUNT), UNITNAME = card.UNIT1NAME })
                .OrderByDescending(x => x.AMOUNT).Take(5).Select(Ledger.Clean).ToList();
            card.MonthlySalesAmount = Enumerable.Range(0, 6).Select(i => DateTime.Today.AddMonths(i - 5)).Select(m => Ledger.Clean(new eCustomerLastPrice
            {
                STOCK_CODE = card.CODE, DATE_ = m.ToString("yyyy-MM"), UNITNAME = CustomerApi.Months[m.Month - 1] + " " + m.Year, AMOUNT = sales.Where(x => x.f.DATE.StartsWith(m.ToString("yyyy-MM"))).Sum(x => x.l.AMOUNT),
            })).ToList();
            return Answer.Ok("", card);
        }

        static Answer SaveBarcode(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var b = Ledger.Part<eStockBarcode>(body, "MyParameters");
            string barcode = (b?.BARCODE ?? "").Trim();
            if (barcode == "") return Answer.Fail("Barkod kodu boş bırakılamaz.");
            return store.Use(db =>
            {
                var card = Goods(db, false).FirstOrDefault(x => x.CODE == (b.STOCKCODE ?? "").Trim());
                if (card == null) return Answer.Fail(b.STOCKCODE + " kodlu stok kartı bulunamadı.");
                if (b.UNITPOINTER != 1 && !(b.UNITPOINTER == 2 && card.UNIT2NAME.Trim() != "")) return Answer.Fail("Seçili birim karta tanımlı değildir.");
                var taken = db.Table<eStockBarcode>().Where(x => x.BARCODE == barcode).FirstOrDefault();
                if (taken != null) return Answer.Fail(barcode + " barkodu " + taken.STOCKCODE + " kodlu ürüne tanımlı.");
                TableWriter.Insert(db, typeof(eStockBarcode), new[] { new eStockBarcode { BARCODE = barcode, STOCKCODE = card.CODE, UNITPOINTER = b.UNITPOINTER } });
                return Answer.Ok(barcode + " barkodu " + card.CODE + " kodlu ürüne kaydedildi.", barcode);
            });
        }
    }
}
