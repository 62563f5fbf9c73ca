// Stand-in for the company's SoldaVel server: six months of past documents, collections, open and pending orders, offers, stock fiches and a shared draft, generated at first start (fixed random seed, dates relative to that day).
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public class DocumentSeed
    {
        readonly SQLiteConnection db;
        readonly Random rnd = new Random(1907);
        readonly DateTime today = DateTime.Today;
        eCompanyInfo company;
        eGeneralSettings settings;
        List<UserDetailRow> users;
        List<eWareHouse> warehouses;
        List<eStockCard> items;
        List<eStockPrice> prices;
        List<eCustomerAddress> addresses;

        DocumentSeed(SQLiteConnection db) => this.db = db;

        public static void Generate(SQLiteConnection db) => new DocumentSeed(db).Run();

        static int DocumentType(int source, int pos) => (source, pos) switch { (1, 1) => 63, (1, 0) => 0, (2, 1) => 1, (2, 0) => 13, (3, 1) => 0, (3, 0) => 1, (5, 1) => 1, _ => 0 };

        string Guid() { var b = new byte[16]; rnd.NextBytes(b); return new System.Guid(b).ToString(); }

        void Run()
        {
            company = db.Table<eCompanyInfo>().OrderBy(c => c.ID).FirstOrDefault();
            if (company == null) return;
            settings = db.Table<eGeneralSettings>().FirstOrDefault() ?? new eGeneralSettings();
            users = db.Table<UserDetailRow>().ToList();
            warehouses = db.Table<eWareHouse>().ToList();
            items = db.Table<eStockCard>().ToList().Where(s => s.CARDTYPE != TransferModules.ServiceCardType).OrderBy(s => s.CODE).ToList();
            prices = db.Table<eStockPrice>().ToList();
            addresses = db.Table<eCustomerAddress>().ToList();
            if (users.Count == 0 || items.Count == 0) return;
            var customers = db.Table<eCustomerCardDefination>().ToList().OrderBy(c => c.CODE).ToList();
            foreach (var c in customers)
            {
                bool sales = c.CUSTOMERTYPE != 2;
                int pos = sales ? 1 : 0;
                for (int m = 5; m >= 0; m--)
                {
                    double monthTotal = 0;
                    for (int k = 0; k < (sales ? 2 : 1); k++)
                    {
                        var day = today.AddDays(-(m * 30 + rnd.Next(1, 29)));
                        if (day >= today) day = today.AddDays(-1);
                        monthTotal += Fiche(c, 1, pos, day, rnd.Next(2, 6)).GENERAL_TOTAL;
                    }
                    if (sales && m % 2 == 0) Fiche(c, 2, pos, today.AddDays(-(m * 30 + rnd.Next(1, 25))), rnd.Next(2, 4));
                    if (m > 0 || rnd.Next(2) == 0) Collection(c, sales ? 1 : 0, today.AddDays(-(m * 30 + rnd.Next(0, 10))), Math.Round(monthTotal * (0.5 + rnd.NextDouble() * 0.4) / 10) * 10, 5 - m);
                }
                if (sales)
                {
                    var done = Fiche(c, 3, pos, today.AddDays(-20 - rnd.Next(5)), 3);
                    Deliver(done, 1, 1.0);
                    var open = Fiche(c, 3, pos, today.AddDays(-3 - rnd.Next(5)), 3);
                    Deliver(open, 1, 0.5);
                    Fiche(c, 3, pos, today.AddDays(-rnd.Next(0, 3)), 2);
                    if (c.CUSTOMERTYPE == 1 && rnd.Next(2) == 0) Fiche(c, 5, pos, today.AddDays(-rnd.Next(1, 6)), 3);
                }
                else Fiche(c, 3, pos, today.AddDays(-rnd.Next(1, 8)), 3);
            }
            StockFiche(StockFicheApi.Transfer, today.AddDays(-10), 0, 1);
            StockFiche(StockFicheApi.Transfer, today.AddDays(-3), 0, 1);
            StockFiche(StockFicheApi.Count, today.AddDays(-15), 0, 0);
            Common(customers.First(c => c.CUSTOMERTYPE != 2));
            Ledger.RecomputeReserved(db, null);
        }

        UserDetailRow User(eCustomerCardDefination c) => users.FirstOrDefault(u => c.CUSTOMERTYPE != 2 && u.SalesmanCode == c.DELEGATECODE) ?? users.FirstOrDefault(u => u.UserCode == "demo") ?? users[0];

        FicheRow Header(eCustomerCardDefination c, int source, int pos, DateTime day)
        {
            var u = User(c);
            string man = pos == 1 ? u.SalesmanCode : u.PurchasemanCode;
            var wh = warehouses.FirstOrDefault(w => w.NR == u.WarehouseNr) ?? new eWareHouse { NAME = "" };
            var a = addresses.Where(x => x.CLIENTCODE == c.CODE).OrderBy(x => x.ADDRESSNO).FirstOrDefault() ?? new eCustomerAddress();
            return Ledger.Clean(new FicheRow
            {
                GUID = Guid(), STATUS = 3, SOURCE = source, DOCUMENTTYPE = DocumentType(source, pos), PURCHASEORSALES = pos, DATE = day.ToString("yyyy-MM-dd"), DELIVERYDATE = day.AddDays(2).ToString("yyyy-MM-dd"),
                TIME = $"{rnd.Next(8, 18):00}:{rnd.Next(0, 60):00}", BRANCH_NR = u.BranchNr, FIRM_NR = company.CompanyNumber, WAREHOUSE_NO = wh.NR, WAREHOUSE_NAME = wh.NAME,
                SALESMAN_CODE = man, SALESMAN_NAME = db.ExecuteScalar<string>("SELECT DEFINITION_ FROM " + (pos == 1 ? "eSalesman" : "ePurchaseman") + " WHERE CODE = ?", man),
                CUSTOMERCODE = c.CODE, CUSTOMERNAME = c.DEFINITION_, ADDRESSNO = a.ADDRESSNO, ADDRESS1 = a.ADDR1, ADDRESS2 = a.ADDR2,
                COUNTRY = a.COUNTRY, CITY = a.CITY, TOWN = a.TOWN, TAXOFFICE = c.TAXOFFICE, TAXNUMBER = c.TAXNR, PAYMENT_NO = c.PAYMENTNO, EMAIL = c.EMAIL, VAT_RATE = settings.GeneralVat,
                DOCUMENT_SERIAL = Ledger.Serial(u, Ledger.Module(source, pos)), ROOT_USERCODE = u.UserCode, ORDER_STATUS = 1, DOCUMENT_CURRENCY_NO = settings.MainCurrencyNo, DOCUMENT_CURRENCY_CURR = 1,
                DOCUMENT_CURRENCY_CODE = "TL", MAIN_CURRENCY_NO = settings.MainCurrencyNo, ALT_CURRENCY_NO = settings.AlternativeCurrencyNo, ALT_CURRENCY_CURR = Ledger.Rate(db, settings.AlternativeCurrencyNo),
                RESP_CENTER = u.ResponsibilityCenterCode, TRADENO = 6, DISCOUNT_CODE = c.DISCOUNTCODE, CUSTOMER_PRICE_LIST_NO = c.PRICELISTNO, GEN_EXPL1 = "Aktarılmış belge",
            });
        }

        FicheRow Fiche(eCustomerCardDefination c, int source, int pos, DateTime day, int lineCount)
        {
            var h = Header(c, source, pos, day);
            int list = pos == 1 ? (c.PRICELISTNO > 0 ? c.PRICELISTNO : 1) : settings.GeneralPriceNoForPurchase;
            var picked = items.OrderBy(_ => rnd.Next()).Take(lineCount).ToList();
            var lines = new List<FicheLineRow>();
            foreach (var item in picked)
            {
                double price = prices.FirstOrDefault(p => p.STOCKCODE == item.CODE && p.LISTNO == list)?.PRICE ?? prices.FirstOrDefault(p => p.STOCKCODE == item.CODE)?.PRICE ?? 10;
                double amount = item.UNIT2MULTIPLE > 1 && rnd.Next(2) == 0 ? item.UNIT2MULTIPLE * rnd.Next(1, 4) : rnd.Next(2, 25);
                double disc = rnd.Next(4) == 0 ? 5 : 0, total = Math.Round(price * amount, 2), discTotal = Math.Round(total * disc / 100, 2), net = total - discTotal;
                double vatRate = pos == 1 ? item.tVAT : item.pVAT, vat = Math.Round(net * vatRate / 100, 2);
                lines.Add(Ledger.Clean(new FicheLineRow
                {
                    LINE_NUMBER = lines.Count + 1, SOURCE_ = source, PURCHASEORSALES = pos, STOCK_CODE = item.CODE, STOCK_NAME = item.NAME, AMOUNT = amount, PRICE = price, TOTAL = total,
                    UNIT_NAME = item.UNIT1NAME, UNIT_NAME2 = item.UNIT2NAME, UNIT2MULTIPLE = item.UNIT2MULTIPLE, UNIT_NAME3 = item.UNIT3NAME, UNIT3MULTIPLE = item.UNIT3MULTIPLE,
                    DISC1_RATE = disc, DISC1_TOTAL = discTotal, DISC_TOTAL = discTotal, VAT = vatRate, VATAMNT = vat, VATMATRAH = net, NET_PRICE = Math.Round(net / amount, 4), NET_TOTAL = net,
                    LINE_TOTAL = net + vat, WAREHOUSENO = h.WAREHOUSE_NO, WAREHOUSENAME = h.WAREHOUSE_NAME, DELIVERY_DATE = h.DELIVERYDATE, CURRENCYNO = 0, CURRENCYCODE = "TL", CURRENCYCURR = 1,
                    CURRENCYPRICE = price, CURRENCYTOTAL = total, SHELFCODE = item.SHELFCODE, SALESMAN_CODE = h.SALESMAN_CODE, UNIT1WEIGHT = item.UNIT1WEIGHT, WEIGHT = amount * item.UNIT1WEIGHT,
                    SHIPPED_AMOUNT = 0, REMAINED_AMOUNT = source == 3 || source == 5 ? amount : 0, AMOUNT_TOBE_DELIVERED = source == 3 || source == 5 ? amount : 0,
                }));
            }
            h.PRODUCT_TOTAL = Math.Round(lines.Sum(l => l.TOTAL), 2);
            h.LINE_DISCOUNTS = Math.Round(lines.Sum(l => l.DISC_TOTAL), 2);
            h.SUBTOTAL = Math.Round(lines.Sum(l => l.NET_TOTAL), 2);
            h.VAT_TOTAL = Math.Round(lines.Sum(l => l.VATAMNT), 2);
            h.GENERAL_TOTAL = h.DOCUMENT_CURRENCY_TOTAL = Math.Round(h.SUBTOTAL + h.VAT_TOTAL, 2);
            h.DOCUMENT_NUMBER = Ledger.NextNumber(db, "eTempFiche", "SOURCE = ? AND PURCHASEORSALES = ? AND DOCUMENT_SERIAL = ?", source, pos, h.DOCUMENT_SERIAL);
            db.Insert(h);
            h.DORLARIA_REC_REFNO = h.ID.ToString();
            db.Update(h);
            foreach (var l in lines)
            {
                l.FICHE_ID = h.ID;
                db.Insert(l);
                if (source == 3 || source == 5)
                {
                    l.ORDER_LINE_RECNO = l.ID.ToString();
                    db.Update(l);
                }
            }
            return h;
        }

        void Deliver(FicheRow order, int confirm, double share)
        {
            var lines = db.Table<FicheLineRow>().Where(l => l.FICHE_ID == order.ID).ToList();
            for (int i = 0; i < lines.Count; i++)
            {
                var l = lines[i];
                l.isCONFIRMED = confirm;
                if (share >= 1 || i == 0) l.SHIPPED_AMOUNT = share >= 1 ? l.AMOUNT : Math.Ceiling(l.AMOUNT * share);
                l.REMAINED_AMOUNT = l.AMOUNT_TOBE_DELIVERED = l.AMOUNT - l.SHIPPED_AMOUNT;
                db.Update(l);
            }
            FicheApi.OrderState(db, order.ID);
        }

        void Collection(eCustomerCardDefination c, int type, DateTime day, double total, int turn)
        {
            if (total <= 0) return;
            var u = User(c);
            int kind = type == 0 ? (turn % 2 == 0 ? 0 : 19) : new[] { 0, 19, 1, 0, 2, 0 }[turn % 6];
            string card = kind == 19 ? "B01" : kind == 1 ? "K04" : kind == 2 ? "K05" : (string.IsNullOrWhiteSpace(u.DefaultPaymentCash) ? "K01" : u.DefaultPaymentCash);
            string name = kind switch { 0 => "Nakit", 19 => "Kredi Kartı", 1 => "Çek", _ => "Senet" };
            var h = Ledger.Clean(new CollectionRow
            {
                GUID = Guid(), STATUS = 2, CUSTOMER_CODE = c.CODE, CUSTOMER_NAME = c.DEFINITION_, DATE = day.ToString("yyyy-MM-dd"), DOCUMENT_CURRENCY_NO = 0, DOCUMENT_CURRENCY_CURR = 1,
                DOCUMENT_CURRENCY_CODE = "TL", DOCUMENT_ALT_CURRENCY_NO = settings.AlternativeCurrencyNo, DOCUMENT_ALT_CURRENCY_CURR = Ledger.Rate(db, settings.AlternativeCurrencyNo), EMAIL = c.EMAIL,
                BRANCH_NR = u.BranchNr, FIRM_NR = company.CompanyNumber, SALESMAN_CODE = type == 1 ? u.SalesmanCode : u.PurchasemanCode, COLLECTION_HEADER = type == 1 ? "TAHSİLAT" : "ÖDEME",
                RootUserCode = u.UserCode, RESP_CENTER = u.ResponsibilityCenterCode, COLLECTIONTYPE = type, GENERAL_TOTAL = total,
                DOCUMENT_SERIAL = Ledger.Serial(u, type == 1 ? "CollectionFiche" : "PaymentFiche"),
            });
            h.DOCUMENT_NUMBER = Ledger.NextNumber(db, "eCollectionFiche", "COLLECTIONTYPE = ? AND DOCUMENT_SERIAL = ?", type, h.DOCUMENT_SERIAL);
            db.Insert(h);
            h.MIKROREC_REFNO = h.ID.ToString();
            db.Update(h);
            var l = Ledger.Clean(new CollectionLineRow
            {
                FicheID = h.ID, CARD_CODE = card, CARD_NAME = db.ExecuteScalar<string>("SELECT NAME FROM eCashCard WHERE CODE = ? UNION ALL SELECT NAME FROM eBankCard WHERE CODE = ?", card, card),
                CARD_CURRENCY_NO = 0, CARD_CURRENCY_CURR = 1, TOTAL = total, CHA_CINSI = kind, PROCESSTYPENAME = name, EXPLAIN = name + " " + h.COLLECTION_HEADER.ToLower(Output.Tr),
                EXPIRY_DATE = kind == 1 || kind == 2 ? day.AddDays(30 * rnd.Next(1, 5)).ToString("yyyy-MM-dd") : h.DATE, ORIGINAL_PAYER = kind == 1 ? c.DEFINITION_ : "",
                BANK_CODE = kind == 1 ? "0046" : "", BANK_BRANCH_CODE = kind == 1 ? "1234" : "", CHECK_BOND_NUMBER = kind == 1 || kind == 2 ? rnd.Next(100000, 999999).ToString() : "",
            });
            db.Insert(l);
            l.REFNO = l.ID.ToString();
            db.Update(l);
        }

        void StockFiche(int kind, DateTime day, int from, int to)
        {
            var u = users.FirstOrDefault(x => x.UserCode == "demo") ?? users[0];
            var source = warehouses.FirstOrDefault(w => w.NR == from) ?? new eWareHouse { NAME = "" };
            var target = warehouses.FirstOrDefault(w => w.NR == to) ?? source;
            var h = Ledger.Clean(new StockFicheRow
            {
                GUID = Guid(), STATUS = 3, DATE = day.ToString("yyyy-MM-dd"), TIME = $"{rnd.Next(8, 18):00}:{rnd.Next(0, 60):00}", DOCUMENTTYPE = kind, MAIN_BRANCH_NR = source.BRANCHNUMBER,
                TARGET_BRANCH_NR = target.BRANCHNUMBER, MAIN_WAREHOUSE_NUMBER = source.NR, MAIN_WAREHOUSE_NAME = source.NAME, TARGET_WAREHOUSE_NUMBER = kind == StockFicheApi.Count ? 0 : target.NR,
                TARGET_WAREHOUSE_NAME = kind == StockFicheApi.Count ? "" : target.NAME, SALESMAN_CODE = u.SalesmanCode, DOCUMENT_SERIAL = kind == StockFicheApi.Count ? "SAY" : "DTR", FIRM_NR = company.CompanyNumber,
                EXPL1 = kind == StockFicheApi.Count ? "Dönem içi sayım" : "Araç yüklemesi",
            });
            h.DOCUMENT_NUMBER = Ledger.NextNumber(db, "eTempStockFiche", "DOCUMENTTYPE = ? AND DOCUMENT_SERIAL = ?", kind, h.DOCUMENT_SERIAL);
            db.Insert(h);
            h.DORLARIA_REC_REFNO = h.ID.ToString();
            db.Update(h);
            int n = 0;
            foreach (var item in items.OrderBy(_ => rnd.Next()).Take(4))
            {
                double amount = rnd.Next(5, 40), onHand = Ledger.Balance(db, item.CODE, from);
                db.Insert(Ledger.Clean(new StockLineRow
                {
                    FICHE_ID = h.ID, LINE_NUMBER = ++n, STOCK_CODE = item.CODE, STOCK_NAME = item.NAME, AMOUNT = amount, UNIT_NAME = item.UNIT1NAME, SOURCEWAREHOUSENO = from,
                    SOURCE_WAREHOUSENAME = source.NAME, DESTWAREHOUSENO = kind == StockFicheApi.Count ? 0 : to, DEST_WAREHOUSENAME = kind == StockFicheApi.Count ? "" : target.NAME,
                    ONHAND = kind == StockFicheApi.Count ? onHand : 0, COUNT_DIFFERENT = kind == StockFicheApi.Count ? amount - onHand : 0, ITEM_FOUNDED_IN_ERP = true,
                }));
            }
        }

        void Common(eCustomerCardDefination c)
        {
            var f = Fiche(c, 3, 1, today, 2);
            var h = Body.Plain<CommonFicheRow>(f);
            var lines = db.Table<FicheLineRow>().Where(l => l.FICHE_ID == f.ID).ToList();
            db.Execute("DELETE FROM eTempItemLine WHERE FICHE_ID = ?", f.ID);
            db.Delete<FicheRow>(f.ID);
            h.STATUS = 4;
            h.DORLARIA_REC_REFNO = "";
            h.DOCUMENT_NUMBER = 0;
            h.GEN_EXPL1 = "Ortak taslak sipariş";
            db.Insert(h);
            h.COMMON_REFNO = h.ID;
            db.Update(h);
            foreach (var l in lines.Select(Body.Plain<CommonLineRow>))
            {
                l.FICHE_ID = h.ID;
                l.ORDER_LINE_RECNO = "";
                db.Insert(l);
            }
        }
    }
}
