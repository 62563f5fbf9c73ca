// Stand-in for the company's SoldaVel server: what the reports read (stored documents and collections, cards and balances) and the customer and stock moves computed from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Common.PayPlan;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Stock;
using SQLite;

namespace SoldaVel.Server
{
    public class Move
    {
        public DateTime Date;
        public string Time = "", Customer = "", CustomerName = "", Type = "", FicheType = "", Serial = "", No = "", Explain = "";
        public double Debit, Credit;
        public FicheRow Fiche;
        public CollectionRow Collection;
    }

    public class ReportBooks
    {
        public List<FicheRow> Fiches = new List<FicheRow>();
        public ILookup<int, FicheLineRow> Lines;
        public List<CollectionRow> Collections = new List<CollectionRow>();
        public ILookup<int, CollectionLineRow> CollectionLines;
        public List<eCustomerCardDefination> Customers;
        public List<eStockCard> Stocks;
        public List<eStockBalance> Balances;
        public List<eWareHouse> Warehouses;
        public List<eCashCard> CashCards;
        public List<eBankCard> BankCards;
        public List<ePayPlan> PayPlans;
        public List<eStockPrice> Prices;
        List<Move> moves;

        static List<T> Read<T>(SQLiteConnection db) where T : new()
        {
            return db.GetTableInfo(db.GetMapping(typeof(T)).TableName).Count == 0 ? new List<T>() : db.Table<T>().ToList();
        }

        public static ReportBooks Load(ServerStore store)
        {
            return store.Use(db =>
            {
                var b = new ReportBooks
                {
                    Fiches = Read<FicheRow>(db), Collections = Read<CollectionRow>(db), Customers = Read<eCustomerCardDefination>(db), Stocks = Read<eStockCard>(db),
                    Balances = Read<eStockBalance>(db), Warehouses = Read<eWareHouse>(db), CashCards = Read<eCashCard>(db), BankCards = Read<eBankCard>(db),
                    PayPlans = Read<ePayPlan>(db), Prices = Read<eStockPrice>(db),
                };
                b.Lines = Read<FicheLineRow>(db).OrderBy(l => l.LINE_NUMBER).ThenBy(l => l.ID).ToLookup(l => l.FICHE_ID);
                b.CollectionLines = Read<CollectionLineRow>(db).OrderBy(l => l.ID).ToLookup(l => l.FicheID);
                return b;
            });
        }

        public static DateTime Day(string s)
        {
            return DateTime.TryParseExact((s ?? "").Trim(), new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "dd.MM.yyyy", "dd-MM-yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : DateTime.MinValue;
        }

        public static string DocNo(string serial, int no) => string.IsNullOrWhiteSpace(serial) ? no.ToString() : serial.Trim() + "-" + no;

        public string CustomerName(string code) => Customers.FirstOrDefault(c => c.CODE == code)?.DEFINITION_ ?? "";

        public static bool Sales(FicheRow f) => f.PURCHASEORSALES == 1;
        public static bool Return(FicheRow f) => f.NORMALRETURN == 1;

        public static string FicheType(FicheRow f)
        {
            string kind = f.SOURCE switch { 1 => "Fatura", 2 => "İrsaliye", 3 => "Sipariş", 5 => "Teklif", _ => "Fiş" };
            string side = Sales(f) ? "Satış" : "Alış";
            return f.SOURCE <= 2 && Return(f) ? (Sales(f) ? "Satış İade " : "Alış İade ") + (f.SOURCE == 1 ? "Faturası" : "İrsaliyesi") : side + " " + (kind == "Fatura" ? "Faturası" : kind == "İrsaliye" ? "İrsaliyesi" : kind == "Sipariş" ? "Siparişi" : kind == "Teklif" ? "Teklifi" : "Fişi");
        }

        public static string LineKind(int chaCinsi) => chaCinsi switch { 0 => "Nakit", 1 => "Çek", 2 => "Senet", 19 => "Kredi Kartı", _ => "Diğer" };

        public IEnumerable<FicheRow> Invoices(bool? sales = null) => Fiches.Where(f => f.SOURCE == 1 && (sales == null || Sales(f) == sales));

        public List<Move> Moves()
        {
            if (moves != null) return moves;
            var list = new List<Move>();
            foreach (var f in Invoices())
            {
                bool debit = Sales(f) != Return(f);
                list.Add(new Move
                {
                    Date = Day(f.DATE), Time = f.TIME ?? "", Customer = f.CUSTOMERCODE ?? "", CustomerName = string.IsNullOrEmpty(f.CUSTOMERNAME) ? CustomerName(f.CUSTOMERCODE) : f.CUSTOMERNAME,
                    Type = "F", FicheType = FicheType(f), Serial = f.DOCUMENT_SERIAL ?? "", No = f.DOCUMENT_NUMBER.ToString(), Explain = f.GEN_EXPL1 ?? "",
                    Debit = debit ? f.GENERAL_TOTAL : 0, Credit = debit ? 0 : f.GENERAL_TOTAL, Fiche = f,
                });
            }
            foreach (var c in Collections)
            {
                bool collect = c.COLLECTIONTYPE == 1;
                var kinds = string.Join(", ", CollectionLines[c.ID].Select(l => LineKind(l.CHA_CINSI)).Distinct());
                list.Add(new Move
                {
                    Date = Day(c.DATE), Customer = c.CUSTOMER_CODE ?? "", CustomerName = string.IsNullOrEmpty(c.CUSTOMER_NAME) ? CustomerName(c.CUSTOMER_CODE) : c.CUSTOMER_NAME,
                    Type = collect ? "T" : "O", FicheType = collect ? "Tahsilat" : "Ödeme", Serial = c.DOCUMENT_SERIAL ?? "", No = c.DOCUMENT_NUMBER.ToString(),
                    Explain = string.IsNullOrWhiteSpace(c.GEN_EXPL1) ? kinds : c.GEN_EXPL1, Debit = collect ? 0 : c.GENERAL_TOTAL, Credit = collect ? c.GENERAL_TOTAL : 0, Collection = c,
                });
            }
            return moves = list.OrderBy(m => m.Date).ThenBy(m => m.Time).ThenBy(m => m.Type).ThenBy(m => m.No.PadLeft(10, '0')).ToList();
        }

        public double BalanceAt(string customer, DateTime day)
        {
            var card = Customers.FirstOrDefault(c => c.CODE == customer);
            return Math.Round((card?.MAINBALANCE ?? 0) - Moves().Where(m => m.Customer == customer && m.Date > day).Sum(m => m.Debit - m.Credit), 2);
        }

        public IEnumerable<eCustomerCardDefination> CustomersFor(eReportParameter p)
        {
            string c1 = (p.CustomerCode ?? "").Trim(), c2 = (p.CustomerCode2 ?? "").Trim();
            if (c2 == "" && c1 != "") c2 = c1;
            return Customers.Where(c => (c1 == "" || string.CompareOrdinal(c.CODE, c1) >= 0) && (c2 == "" || string.CompareOrdinal(c.CODE, c2) <= 0)
                && Same(p.GroupCode, c.GROUPCODE) && Same(p.AreaCode, c.AREACODE) && Same(p.SectorCode, c.SECTORCODE) && Same(p.DelegateCode, c.DELEGATECODE))
                .OrderBy(c => c.CODE);
        }

        static bool Same(string wanted, string value) => string.IsNullOrWhiteSpace(wanted) || string.Equals(wanted.Trim(), (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase);

        public IEnumerable<eStockCard> StocksFor(eReportParameter p)
        {
            string s1 = (p.StockCode ?? "").Trim(), s2 = (p.StockCode2 ?? "").Trim();
            if (s2 == "" && s1 != "") s2 = s1;
            return Stocks.Where(s => (s1 == "" || string.CompareOrdinal(s.CODE, s1) >= 0) && (s2 == "" || string.CompareOrdinal(s.CODE, s2) <= 0)
                && Same(p.SSpecode1, s.MAINGROUPCODE) && Same(p.SSpecode2, s.SUBGROUPCODE) && Same(p.SSpecode3, s.MARKCODE) && Same(p.SSpecode4, s.MODELCODE) && Same(p.SSpecode5, s.CATEGORYCODE))
                .OrderBy(s => s.CODE);
        }

        public int? Warehouse(eReportParameter p)
        {
            string name = (p.WarehouseCode ?? p.WarehouseName ?? "").Trim();
            if (name == "") return null;
            var w = Warehouses.FirstOrDefault(x => string.Equals(x.NAME, name, StringComparison.OrdinalIgnoreCase) || x.NR.ToString() == name);
            return w?.NR ?? (p.WarehouseNR < 0 ? null : p.WarehouseNR);
        }

        public string WarehouseName(int nr) => Warehouses.FirstOrDefault(w => w.NR == nr)?.NAME ?? nr.ToString();

        public double StockBalance(string code, int? warehouse) => Balances.Where(b => b.STOCKCODE == code && (warehouse == null || b.WAREHOUESE_NR == warehouse)).Sum(b => b.BALANCE);

        public IEnumerable<(FicheRow Fiche, FicheLineRow Line, double Qty)> StockMoves()
        {
            foreach (var f in Fiches.Where(f => f.SOURCE == 1 || f.SOURCE == 2))
                foreach (var l in Lines[f.ID].Where(l => !string.IsNullOrEmpty(l.STOCK_CODE)))
                    yield return (f, l, (Sales(f) != Return(f) ? -1 : 1) * l.AMOUNT);
        }

        public double Cost(string code, DateTime until, DateTime from = default)
        {
            var buys = Invoices(false).Where(f => !Return(f) && Day(f.DATE) >= from && Day(f.DATE) <= until).SelectMany(f => Lines[f.ID]).Where(l => l.STOCK_CODE == code && l.AMOUNT > 0).ToList();
            double qty = buys.Sum(l => l.AMOUNT);
            if (qty > 0) return Math.Round(buys.Sum(l => NetTotal(l)) / qty, 4);
            var list = Prices.Where(p => p.STOCKCODE == code && Ledger.Fold(p.LISTNAME).Contains("ALIS")).OrderBy(p => p.LISTNO).FirstOrDefault();
            return list?.PRICE ?? 0;
        }

        public double Price(string code, DateTime day, string choice)
        {
            if (int.TryParse(choice, out int list)) return Prices.FirstOrDefault(x => x.STOCKCODE == code && x.LISTNO == list)?.PRICE ?? 0;
            var last = Invoices(false).Where(f => !Return(f) && Day(f.DATE) <= day).OrderByDescending(f => f.DATE).ThenByDescending(f => f.TIME).ThenByDescending(f => f.ID)
                .SelectMany(f => Lines[f.ID]).FirstOrDefault(l => l.STOCK_CODE == code && l.AMOUNT > 0);
            if (last != null && choice.StartsWith("SA-")) return choice == "SA-NET" ? Math.Round(NetTotal(last) / last.AMOUNT, 4) : last.PRICE;
            return Cost(code, day, new DateTime(day.Year, 1, 1));
        }

        public static double NetTotal(FicheLineRow l) => l.NET_TOTAL != 0 ? l.NET_TOTAL : l.TOTAL - l.DISC_TOTAL;

        public int PayDays(int paymentNo)
        {
            var plan = PayPlans.FirstOrDefault(p => p.PAYMENTNO == paymentNo);
            if (plan == null) return 0;
            var digits = new string((plan.CODE ?? "").TakeWhile(char.IsDigit).ToArray());
            int n = digits.Length > 0 ? int.Parse(digits) : 0;
            return (plan.CODE ?? "").TrimStart('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').StartsWith("G", StringComparison.OrdinalIgnoreCase) ? n : n * 30;
        }
    }
}
