// Stand-in for the company's SoldaVel server: Report/* (customer, collection, stock and order reports, the daily summary and the users' report templates).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Report.DailySummary;

namespace SoldaVel.Server
{
    public static class ReportApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            void R(string name, Func<ReportBooks, eReportParameter, Answer> run) => t["Report/" + name] = (store, body) =>
            {
                var p = Params(body);
                return p == null ? Answer.Fail("Rapor parametreleri okunamadı.") : run(ReportBooks.Load(store), p);
            };
            R("CariExtre", (b, p) => Extre(b, p, false));
            R("StokluCariExtre", (b, p) => Extre(b, p, true));
            R("CariBakiyeListe", Balances);
            R("HareketGormeyenCariler", IdleCustomers);
            R("EncokSatisYapilanCari", (b, p) => TopCustomers(b, p, true));
            R("EncokAlimYapilanCari", (b, p) => TopCustomers(b, p, false));
            R("CariStokTercihSatis", (b, p) => CustomerItems(b, p, true));
            R("CariStokTercihAlim", (b, p) => CustomerItems(b, p, false));
            R("CariHareketListe", DailyTransactions);
            R("MusteriCekSenetListe", CustomerChecks);
            R("YapilacakTahsilatlar", (b, p) => OpenInvoices(b, p, true));
            R("YapilacakOdemeler", (b, p) => OpenInvoices(b, p, false));
            R("TahsilatDetayListe", CollectionDetail);
            R("TahsilatOzetListe", CollectionSummary);
            R("FisMaliyet", FicheCost);
            R("StokBakiye", StockBalance);
            R("DepodakiUrunler", WarehouseItems);
            R("UrunHangiDepolarda", ItemWarehouses);
            R("HareketGormeyenStoklar", IdleStocks);
            R("EncokSatilanStok", (b, p) => TopStocks(b, p, true));
            R("EncokAlinanStok", (b, p) => TopStocks(b, p, false));
            R("StokEnvanter", Inventory);
            R("BekleyenSiparisler", PendingOrders);
            t["Report/DailySummary"] = DailySummary;
            t["Report/SaveReportTemplate"] = SaveTemplate;
            t["Report/LoadReportTemplate"] = LoadTemplate;
        }

        public static eReportParameter Params(JToken body) => Body.As<eReportParameter>(PhoneDates(body), "Parameters", "MyParameters", "Params");

        public static JToken PhoneDates(JToken body)
        {
            if (body == null) return null;
            var copy = body.DeepClone();
            foreach (var v in copy.SelectTokens("$..*").OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var s = (string)v.Value;
                if (s.Length > 19 && s[4] == '-' && s[10] == 'T' && char.IsDigit(s[0])) v.Value = s.Substring(0, 19);
            }
            return copy;
        }

        public static DateTime From(eReportParameter p) => p.Date1 == default ? DateTime.MinValue : p.Date1.Date;
        public static DateTime To(eReportParameter p) => p.Date2 == default ? DateTime.MaxValue.Date : p.Date2.Date;
        static DateTime RefDate(eReportParameter p) => p.ReferenceDate == default ? DateTime.Today : p.ReferenceDate.Date;
        static bool In(DateTime d, eReportParameter p) => d >= From(p) && d <= To(p);

        public static Answer One(object header, System.Collections.IList lines)
        {
            return Answer.Ok(lines.Count == 0 ? "Kriterlere uygun kayıt bulunamadı." : lines.Count + " kayıt listelendi.", new[] { new { FisBaslik = header, Hareketler = lines } });
        }

        static Answer Extre(ReportBooks b, eReportParameter p, bool withItems)
        {
            string code = (p.CustomerCode ?? "").Trim();
            if (code == "") return Answer.Fail("Cari seçiniz.");
            var card = b.Customers.FirstOrDefault(c => c.CODE == code);
            if (card == null) return Answer.Fail("Cari bulunamadı: " + code);
            double balance = b.BalanceAt(code, From(p).AddDays(-1));
            var header = new { BaslangicTarihi = From(p), BitisTarihi = To(p), CariKodu = code, CariUnvan = card.DEFINITION_, DevirBakiye = balance };
            var lines = new List<object>();
            object Row(DateTime date, string type, string ficheType, string serial, string no, string explain, double debit, double credit, double bal,
                string stock = "", string stockName = "", double qty = 0, string unit = "", double price = 0, double total = 0)
            {
                return withItems
                    ? new { Tarih = date, IslemTipi = type, FisTipi = ficheType, EvrakSeri = serial, EvrakNo = no, Aciklama = explain, Borc = debit, Alacak = credit, Bakiye = bal,
                        StokKodu = stock, StokCinsi = stockName, Miktar = qty, Birim = unit, Fiyat = price, Tutar = total }
                    : new { Tarih = date, IslemTipi = type, FisTipi = ficheType, EvrakSeri = serial, EvrakNo = no, Aciklama = explain, Borc = debit, Alacak = credit, Bakiye = bal };
            }
            lines.Add(Row(From(p) == DateTime.MinValue ? DateTime.Today : From(p), "D", "Devir", "", "", "Önceki dönemden devreden bakiye", Math.Max(balance, 0), Math.Max(-balance, 0), balance));
            foreach (var m in b.Moves().Where(m => m.Customer == code && In(m.Date, p)))
            {
                balance = Math.Round(balance + m.Debit - m.Credit, 2);
                var items = withItems && m.Fiche != null ? b.Lines[m.Fiche.ID].ToList() : new List<FicheLineRow>();
                if (items.Count == 0) { lines.Add(Row(m.Date, m.Type, m.FicheType, m.Serial, m.No, m.Explain, m.Debit, m.Credit, balance)); continue; }
                for (int i = 0; i < items.Count; i++)
                {
                    var l = items[i];
                    lines.Add(Row(m.Date, m.Type, m.FicheType, m.Serial, m.No, i == 0 ? m.Explain : l.LINEEXP ?? "", i == 0 ? m.Debit : 0, i == 0 ? m.Credit : 0, balance,
                        l.STOCK_CODE, l.STOCK_NAME, l.AMOUNT, l.UNIT_NAME, l.PRICE, ReportBooks.NetTotal(l)));
                }
            }
            return One(header, lines);
        }

        static Answer Balances(ReportBooks b, eReportParameter p)
        {
            var day = RefDate(p);
            bool any = p.DebitBalance || p.CreditBalance || p.NoBalance;
            var lines = new List<object>();
            foreach (var c in b.CustomersFor(p))
            {
                double bal = b.BalanceAt(c.CODE, day);
                var moves = b.Moves().Where(m => m.Customer == c.CODE && m.Date <= day).ToList();
                double opening = Math.Round(bal - moves.Sum(m => m.Debit - m.Credit), 2);
                double debit = Math.Round(moves.Sum(m => m.Debit) + Math.Max(opening, 0), 2), credit = Math.Round(moves.Sum(m => m.Credit) + Math.Max(-opening, 0), 2);
                string kind = bal > 0.005 ? "B" : bal < -0.005 ? "A" : "";
                if (any && !(p.DebitBalance && kind == "B" || p.CreditBalance && kind == "A" || p.NoBalance && kind == "")) continue;
                lines.Add(new { CariKodu = c.CODE, CariUnvan = c.DEFINITION_, Borc = debit, Alacak = credit, Bakiye = bal, BakiyeTipi = kind });
            }
            return One(new { ReferansTarihi = day }, lines);
        }

        static Answer IdleCustomers(ReportBooks b, eReportParameter p)
        {
            var lines = new List<object>();
            foreach (var c in b.CustomersFor(p))
            {
                var sales = b.Invoices(true).Where(f => f.CUSTOMERCODE == c.CODE && !ReportBooks.Return(f)).Select(f => ReportBooks.Day(f.DATE)).ToList();
                if (sales.Any(d => In(d, p))) continue;
                lines.Add(new { CariKodu = c.CODE, CariUnvan = c.DEFINITION_, SonIslemTarihi = sales.Where(d => d < From(p)).DefaultIfEmpty(default).Max(), Bakiye = b.BalanceAt(c.CODE, DateTime.MaxValue.Date) });
            }
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p), CariKodu = p.CustomerCode ?? "", CariUnvan = p.CustomerName ?? "" }, lines);
        }

        static Answer TopCustomers(ReportBooks b, eReportParameter p, bool sales)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            var lines = b.Invoices(sales).Where(f => In(ReportBooks.Day(f.DATE), p) && codes.Contains(f.CUSTOMERCODE)).GroupBy(f => f.CUSTOMERCODE)
                .Select(g => new { CariKodu = g.Key, CariUnvan = b.CustomerName(g.Key), Tutar = Math.Round(g.Sum(f => ReportBooks.Return(f) ? -f.GENERAL_TOTAL : f.GENERAL_TOTAL), 2), HareketAdet = g.Count() })
                .OrderByDescending(x => x.Tutar).ThenBy(x => x.CariKodu).Cast<object>().ToList();
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p) }, lines);
        }

        static Answer CustomerItems(ReportBooks b, eReportParameter p, bool sales)
        {
            string code = (p.CustomerCode ?? "").Trim();
            if (code == "") return Answer.Fail("Cari seçiniz.");
            var lines = b.Invoices(sales).Where(f => f.CUSTOMERCODE == code && In(ReportBooks.Day(f.DATE), p))
                .SelectMany(f => b.Lines[f.ID].Select(l => (l, sign: ReportBooks.Return(f) ? -1 : 1))).Where(x => !string.IsNullOrEmpty(x.l.STOCK_CODE)).GroupBy(x => x.l.STOCK_CODE)
                .Select(g =>
                {
                    double qty = g.Sum(x => x.sign * x.l.AMOUNT), total = Math.Round(g.Sum(x => x.sign * ReportBooks.NetTotal(x.l)), 2);
                    return new { StokKodu = g.Key, StokCinsi = g.First().l.STOCK_NAME, Miktar = qty, Bakiye = b.StockBalance(g.Key, null), Fiyat = qty == 0 ? 0 : Math.Round(total / qty, 2), Tutar = total };
                }).OrderByDescending(x => x.Miktar).ThenByDescending(x => x.Tutar).Cast<object>().ToList();
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p) }, lines);
        }

        static Answer DailyTransactions(ReportBooks b, eReportParameter p)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            var lines = b.Moves().Where(m => In(m.Date, p) && codes.Contains(m.Customer))
                .Select(m => new { Tarih = m.Date, CariKodu = m.Customer, CariUnvan = m.CustomerName, IslemTipi = m.Type, FisTipi = m.FicheType, EvrakSeri = m.Serial, EvrakNo = m.No, Aciklama = m.Explain, Borc = m.Debit, Alacak = m.Credit })
                .Cast<object>().ToList();
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p) }, lines);
        }

        public static IEnumerable<(CollectionRow Fiche, CollectionLineRow Line)> CollectionLines(ReportBooks b, eReportParameter p, HashSet<string> customers = null)
        {
            return b.Collections.Where(c => In(ReportBooks.Day(c.DATE), p) && (customers == null || customers.Contains(c.CUSTOMER_CODE)))
                .OrderBy(c => c.DATE).ThenBy(c => c.DOCUMENT_NUMBER).SelectMany(c => b.CollectionLines[c.ID].Select(l => (c, l)));
        }

        public static object CheckLine(ReportBooks b, CollectionRow c, CollectionLineRow l)
        {
            var due = ReportBooks.Day(l.EXPIRY_DATE);
            return new
            {
                VadeTarihi = due == DateTime.MinValue ? ReportBooks.Day(c.DATE) : due, PortfoyNo = string.IsNullOrWhiteSpace(l.REFNO) ? ReportBooks.DocNo(c.DOCUMENT_SERIAL, c.DOCUMENT_NUMBER) + "/" + l.ID : l.REFNO,
                Tur = (c.COLLECTIONTYPE == 1 ? "Müşteri " : "Firma ") + ReportBooks.LineKind(l.CHA_CINSI), CariKodu = c.CUSTOMER_CODE, CariUnvan = string.IsNullOrEmpty(c.CUSTOMER_NAME) ? b.CustomerName(c.CUSTOMER_CODE) : c.CUSTOMER_NAME,
                SeriNo = l.CHECK_BOND_NUMBER ?? "", Borclu = string.IsNullOrWhiteSpace(l.ORIGINAL_PAYER) ? (c.COLLECTIONTYPE == 1 ? c.CUSTOMER_NAME : "") : l.ORIGINAL_PAYER,
                Durum = (due == DateTime.MinValue || due >= DateTime.Today ? (c.COLLECTIONTYPE == 1 ? "Portföyde" : "Verildi") : "Vadesi Geçti"), Tutar = l.TOTAL,
            };
        }

        static Answer CustomerChecks(ReportBooks b, eReportParameter p)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            var lines = CollectionLines(b, p, codes).Where(x => p.GeneralCode == "2" ? x.Line.CHA_CINSI == 2 : p.GeneralCode == "1" ? x.Line.CHA_CINSI == 1 : x.Line.CHA_CINSI == 1 || x.Line.CHA_CINSI == 2).Select(x => CheckLine(b, x.Fiche, x.Line)).ToList();
            var one = b.Customers.FirstOrDefault(c => c.CODE == (p.CustomerCode ?? "").Trim());
            return One(new { CariKodu = one?.CODE ?? "", CariUnvan = one?.DEFINITION_ ?? "" }, lines);
        }

        static Answer OpenInvoices(ReportBooks b, eReportParameter p, bool sales)
        {
            var day = RefDate(p);
            var lines = new List<(DateTime Due, object Row)>();
            foreach (var c in b.CustomersFor(p))
            {
                double open = b.BalanceAt(c.CODE, DateTime.MaxValue.Date) * (sales ? 1 : -1);
                foreach (var f in b.Invoices(sales).Where(f => f.CUSTOMERCODE == c.CODE && !ReportBooks.Return(f)).OrderByDescending(f => f.DATE).ThenByDescending(f => f.DOCUMENT_NUMBER))
                {
                    if (open <= 0.005) break;
                    double amount = Math.Round(Math.Min(open, f.GENERAL_TOTAL), 2);
                    open -= amount;
                    var date = ReportBooks.Day(f.DATE);
                    var due = date.AddDays(b.PayDays(f.PAYMENT_NO));
                    if (p.TerminDate != default && due > p.TerminDate.Date || !In(date, p)) continue;
                    lines.Add((due, new { VadeTarihi = due, CariKodu = c.CODE, CariUnvan = c.DEFINITION_, Tarih = date, EvrakSeri = f.DOCUMENT_SERIAL ?? "", EvrakNo = f.DOCUMENT_NUMBER.ToString(),
                        GecikmeGun = Math.Max(0, (day - due).Days), Tutar = amount }));
                }
            }
            return One(new { ReferansTarihi = day }, lines.OrderBy(x => x.Due).Select(x => x.Row).ToList());
        }

        static Answer CollectionDetail(ReportBooks b, eReportParameter p)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            var lines = CollectionLines(b, p, codes).Where(x => x.Fiche.COLLECTIONTYPE == 1)
                .Select(x => new { Tarih = ReportBooks.Day(x.Fiche.DATE), FisNo = ReportBooks.DocNo(x.Fiche.DOCUMENT_SERIAL, x.Fiche.DOCUMENT_NUMBER), TahsilatTipi = ReportBooks.LineKind(x.Line.CHA_CINSI),
                    Aciklama = (x.Fiche.CUSTOMER_NAME + " " + (x.Line.EXPLAIN ?? "")).Trim(), Tutar = x.Line.TOTAL }).Cast<object>().ToList();
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p) }, lines);
        }

        static Answer CollectionSummary(ReportBooks b, eReportParameter p)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            var lines = CollectionLines(b, p, codes).Where(x => x.Fiche.COLLECTIONTYPE == 1).GroupBy(x => x.Fiche.CUSTOMER_CODE).OrderBy(g => g.Key)
                .Select(g => new
                {
                    CariKodu = g.Key, CariUnvan = b.CustomerName(g.Key), Nakit = g.Where(x => x.Line.CHA_CINSI == 0).Sum(x => x.Line.TOTAL), Cek = g.Where(x => x.Line.CHA_CINSI == 1).Sum(x => x.Line.TOTAL),
                    Senet = g.Where(x => x.Line.CHA_CINSI == 2).Sum(x => x.Line.TOTAL), KrediKarti = g.Where(x => x.Line.CHA_CINSI == 19).Sum(x => x.Line.TOTAL), Toplam = g.Sum(x => x.Line.TOTAL),
                }).Cast<object>().ToList();
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p) }, lines);
        }

        static Answer FicheCost(ReportBooks b, eReportParameter p)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            int kind = int.TryParse(p.GeneralCode, out var k) ? k : 1;
            var fiches = b.Fiches.Where(f => f.SOURCE == kind && (p.DocumentNumber > 0 || ReportBooks.Sales(f) && !ReportBooks.Return(f) && In(ReportBooks.Day(f.DATE), p)) && codes.Contains(f.CUSTOMERCODE)).ToList();
            if (p.DocumentNumber > 0) fiches = fiches.Where(f => f.DOCUMENT_NUMBER == p.DocumentNumber && (string.IsNullOrWhiteSpace(p.DocumentSerial) || f.DOCUMENT_SERIAL == p.DocumentSerial)).ToList();
            var lines = fiches.SelectMany(f => b.Lines[f.ID].Select(l => (f, l))).Where(x => !string.IsNullOrEmpty(x.l.STOCK_CODE)).GroupBy(x => x.l.STOCK_CODE).OrderBy(g => g.Key)
                .Select(g =>
                {
                    double qty = g.Sum(x => x.l.AMOUNT), sale = Math.Round(g.Sum(x => ReportBooks.NetTotal(x.l)), 2), unitCost = b.Cost(g.Key, To(p)), cost = Math.Round(qty * unitCost, 2);
                    return new { StokKodu = g.Key, StokCinsi = g.First().l.STOCK_NAME, Miktar = qty, SatisFiyati = qty == 0 ? 0 : Math.Round(sale / qty, 2), SatisTutari = sale,
                        MaliyetFiyati = Math.Round(unitCost, 2), MaliyetTutari = cost, Kar = Math.Round(sale - cost, 2), KarYuzde = cost == 0 ? 0 : Math.Round((sale - cost) * 100 / cost, 2) };
                }).Cast<object>().ToList();
            var first = fiches.Count == 1 ? fiches[0] : null;
            return One(new { Tarih = first == null ? From(p) : ReportBooks.Day(first.DATE), EvrakSeri = first?.DOCUMENT_SERIAL ?? "", EvrakNo = first?.DOCUMENT_NUMBER.ToString() ?? "",
                CariKodu = first?.CUSTOMERCODE ?? p.CustomerCode ?? "", CariUnvan = first?.CUSTOMERNAME ?? "" }, lines);
        }

        static Answer StockBalance(ReportBooks b, eReportParameter p)
        {
            var wh = b.Warehouse(p);
            bool any = p.DebitBalance || p.CreditBalance || p.NoBalance;
            var lines = b.StocksFor(p).Select(s => new { StokKodu = s.CODE, StokCinsi = s.NAME, Bakiye = b.StockBalance(s.CODE, wh) })
                .Where(x => !any || p.DebitBalance && x.Bakiye > 0.0001 || p.CreditBalance && x.Bakiye < -0.0001 || p.NoBalance && Math.Abs(x.Bakiye) <= 0.0001).Cast<object>().ToList();
            return One(new { StokKodu = p.StockCode ?? "", StokCinsi = p.StockName ?? "" }, lines);
        }

        static Answer WarehouseItems(ReportBooks b, eReportParameter p)
        {
            int wh = b.Warehouse(p) ?? p.WarehouseNR;
            var lines = b.StocksFor(p).Select(s => new { StokKodu = s.CODE, StokCinsi = s.NAME, Bakiye = b.StockBalance(s.CODE, wh) }).Where(x => Math.Abs(x.Bakiye) > 0.0001).Cast<object>().ToList();
            return One(new { DepoKod = wh.ToString(), DepoAd = b.WarehouseName(wh) }, lines);
        }

        static Answer ItemWarehouses(ReportBooks b, eReportParameter p)
        {
            string code = (p.StockCode ?? "").Trim();
            var card = b.Stocks.FirstOrDefault(s => s.CODE == code);
            if (card == null) return Answer.Fail(code == "" ? "Stok seçiniz." : "Stok bulunamadı: " + code);
            var lines = b.Warehouses.OrderBy(w => w.NR).Select(w => new { StokKodu = code, StokCinsi = card.NAME, DepoKodu = w.NR.ToString(), DepoAdi = w.NAME, Bakiye = b.StockBalance(code, w.NR) })
                .Where(x => Math.Abs(x.Bakiye) > 0.0001).Cast<object>().ToList();
            return One(new { StokKodu = code, StokCinsi = card.NAME }, lines);
        }

        static Answer IdleStocks(ReportBooks b, eReportParameter p)
        {
            var moved = new HashSet<string>(b.StockMoves().Where(x => In(ReportBooks.Day(x.Fiche.DATE), p)).Select(x => x.Line.STOCK_CODE));
            var wh = b.Warehouse(p);
            var lines = b.StocksFor(p).Where(s => !moved.Contains(s.CODE)).Select(s => new { StokKodu = s.CODE, StokCinsi = s.NAME, Bakiye = b.StockBalance(s.CODE, wh) }).Cast<object>().ToList();
            return One(new { StokKodu = p.StockCode ?? "", StokCinsi = p.StockName ?? "" }, lines);
        }

        static Answer TopStocks(ReportBooks b, eReportParameter p, bool sales)
        {
            var codes = new HashSet<string>(b.StocksFor(p).Select(s => s.CODE));
            var lines = b.Invoices(sales).Where(f => !ReportBooks.Return(f) && In(ReportBooks.Day(f.DATE), p)).SelectMany(f => b.Lines[f.ID]).Where(l => codes.Contains(l.STOCK_CODE ?? ""))
                .GroupBy(l => l.STOCK_CODE).Select(g => new { StokKodu = g.Key, StokCinsi = g.First().STOCK_NAME, MiktarToplam = g.Sum(l => l.AMOUNT), NetTutar = Math.Round(g.Sum(ReportBooks.NetTotal), 2), HareketAdet = g.Count() })
                .OrderByDescending(x => x.MiktarToplam).ThenByDescending(x => x.NetTutar).ThenBy(x => x.StokKodu).Cast<object>().ToList();
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p) }, lines);
        }

        static Answer Inventory(ReportBooks b, eReportParameter p)
        {
            var day = RefDate(p);
            var wh = b.Warehouse(p);
            var later = b.StockMoves().Where(x => ReportBooks.Day(x.Fiche.DATE) > day && (wh == null || x.Line.WAREHOUSENO == wh)).GroupBy(x => x.Line.STOCK_CODE).ToDictionary(g => g.Key, g => g.Sum(x => x.Qty));
            var lines = b.StocksFor(p).Select(s =>
            {
                double qty = Math.Round(b.StockBalance(s.CODE, wh) - (later.TryGetValue(s.CODE, out var d) ? d : 0), 4), cost = Math.Round(b.Price(s.CODE, day, p.CostPrice ?? ""), 2);
                return new { StokKodu = s.CODE, StokCinsi = s.NAME, Bakiye = qty, Fiyat = cost, Tutar = Math.Round(qty * cost, 2) };
            }).Where(x => Math.Abs(x.Bakiye) > 0.0001).Cast<object>().ToList();
            return One(new { StokKodu = p.StockCode ?? "", StokCinsi = p.StockName ?? "" }, lines);
        }

        static Answer PendingOrders(ReportBooks b, eReportParameter p)
        {
            var codes = new HashSet<string>(b.CustomersFor(p).Select(c => c.CODE));
            var lines = new List<object>();
            foreach (var f in b.Fiches.Where(f => f.SOURCE == 3 && f.PURCHASEORSALES == p.PurchaseOrSales && f.ORDER_STATUS == 1 && In(ReportBooks.Day(f.DATE), p) && codes.Contains(f.CUSTOMERCODE)).OrderBy(f => f.DATE).ThenBy(f => f.DOCUMENT_NUMBER))
                foreach (var l in b.Lines[f.ID].Where(l => l.isCONFIRMED != 2))
                {
                    double left = Math.Round(l.AMOUNT - l.SHIPPED_AMOUNT, 4);
                    if (left <= 0.0001) continue;
                    double share = l.AMOUNT == 0 ? 0 : left / l.AMOUNT;
                    var delivery = ReportBooks.Day(string.IsNullOrWhiteSpace(l.DELIVERY_DATE) ? f.DELIVERYDATE : l.DELIVERY_DATE);
                    lines.Add(new
                    {
                        Tarih = ReportBooks.Day(f.DATE), TeslimTarih = delivery == DateTime.MinValue ? ReportBooks.Day(f.DATE) : delivery, CariKodu = f.CUSTOMERCODE, CariUnvan = f.CUSTOMERNAME,
                        EvrakSeri = f.DOCUMENT_SERIAL ?? "", EvrakNo = f.DOCUMENT_NUMBER.ToString(), StokKodu = l.STOCK_CODE, StokCins = l.STOCK_NAME, TeslimAmbar = b.WarehouseName(l.WAREHOUSENO),
                        Birim = l.UNIT_NAME, Miktar = l.AMOUNT, TeslimMiktar = l.SHIPPED_AMOUNT, KalanMiktar = left, Tutar = Math.Round(ReportBooks.NetTotal(l) * share, 2),
                        KdvTutar = Math.Round(l.VATAMNT * share, 2), NetTutar = Math.Round((ReportBooks.NetTotal(l) + l.VATAMNT) * share, 2), PlasiyerKodu = f.SALESMAN_CODE, Aciklama = l.LINEEXP ?? "",
                    });
                }
            var one = b.Customers.FirstOrDefault(c => c.CODE == (p.CustomerCode ?? "").Trim());
            return One(new { BaslangicTarihi = From(p), BitisTarihi = To(p), CariKodu = one?.CODE ?? "", CariUnvan = one?.DEFINITION_ ?? "" }, lines);
        }

        static Answer DailySummary(ServerStore store, JToken body)
        {
            var sp = Body.As<eDailySummarySP>(PhoneDates(body), "MyParameters", "Parameters");
            if (sp == null) return Answer.Fail("Rapor parametreleri okunamadı.");
            var b = ReportBooks.Load(store);
            var day = sp.Date == default ? DateTime.Today : sp.Date.Date;
            var list = new List<eDailySummary>();
            foreach (var f in b.Invoices().Where(f => ReportBooks.Day(f.DATE) == day && f.BRANCH_NR == sp.BranchNr && f.WAREHOUSE_NO == sp.WarehouseNr).OrderBy(f => f.TIME).ThenBy(f => f.DOCUMENT_NUMBER))
            {
                bool sales = ReportBooks.Sales(f), ret = ReportBooks.Return(f);
                list.Add(new eDailySummary
                {
                    IOCODE = sales && !ret ? 1 : 2, PROCESS = sales ? (ret ? "F3" : "F") : (ret ? "FI" : "F2"), CUSTOMERNAME = f.CUSTOMERNAME ?? "",
                    DOCODE = ReportBooks.DocNo(f.DOCUMENT_SERIAL, f.DOCUMENT_NUMBER), EXPLAIN = ReportBooks.FicheType(f), LINEEXP = f.GEN_EXPL1 ?? "", TOTAL = f.GENERAL_TOTAL,
                });
            }
            foreach (var c in b.Collections.Where(c => ReportBooks.Day(c.DATE) == day && c.BRANCH_NR == sp.BranchNr).OrderBy(c => c.DOCUMENT_NUMBER))
                foreach (var l in b.CollectionLines[c.ID])
                {
                    bool collect = c.COLLECTIONTYPE == 1;
                    string process = l.CHA_CINSI switch { 0 => "N", 19 => "KK", 1 => collect ? "FTR" : "C", 2 => collect ? "FTR" : "S", _ => "D" };
                    list.Add(new eDailySummary
                    {
                        IOCODE = collect ? 1 : 2, PROCESS = process, CUSTOMERNAME = c.CUSTOMER_NAME ?? "", DOCODE = ReportBooks.DocNo(c.DOCUMENT_SERIAL, c.DOCUMENT_NUMBER),
                        EXPLAIN = ReportBooks.LineKind(l.CHA_CINSI) + (collect ? " Tahsilat" : " Ödeme"), LINEEXP = l.EXPLAIN ?? "", TOTAL = l.TOTAL,
                    });
                }
            return Answer.Ok(list.Count == 0 ? "Seçilen gün için kayıt bulunamadı." : list.Count + " kayıt.", list);
        }

        static string TemplateFile(ServerStore store, string company, string user)
        {
            if (string.IsNullOrWhiteSpace(company) || string.IsNullOrWhiteSpace(user)) return null;
            return Path.Combine(store.DataFolder, "templates", Output.SafeName(company), Output.SafeName(user.Trim().ToLowerInvariant()) + ".zip");
        }

        static Answer SaveTemplate(ServerStore store, JToken body)
        {
            var path = TemplateFile(store, Ledger.Prop(body, "ActCompany")?.ToString(), Ledger.Prop(body, "CurrentUser")?.ToString());
            if (path == null) return Answer.Fail("Firma veya kullanıcı bilgisi eksik.");
            byte[] zip;
            try
            {
                zip = Convert.FromBase64String(Ledger.Prop(body, "ReportFileData")?.ToString() ?? "");
                using var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read);
                if (archive.Entries.Count(e => e.Length > 0) == 0) return Answer.Fail("Kaydedilecek rapor ayarı bulunamadı.");
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidDataException)
            {
                return Answer.Fail("Rapor şablon dosyası okunamadı.");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, zip);
            return Answer.Ok("Rapor şablonları sunucuya kaydedildi.", true);
        }

        static Answer LoadTemplate(ServerStore store, JToken body)
        {
            var path = TemplateFile(store, Ledger.Prop(body, "RemoteRestoreCompany")?.ToString(), Ledger.Prop(body, "SourceUser")?.ToString());
            if (path == null) return Answer.Fail("Firma veya kullanıcı bilgisi eksik.");
            if (!File.Exists(path)) return Answer.Fail("Seçilen firma ve kullanıcı için kayıtlı rapor şablonu bulunamadı.");
            using var ms = new MemoryStream();
            using (var source = ZipFile.OpenRead(path))
            using (var target = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var e in source.Entries.Where(e => e.Length > 0))
                {
                    string name = e.FullName.Replace('\\', '/').TrimStart('/');
                    if (name.Split('/').Any(s => s == "..")) continue;
                    using var from = e.Open();
                    using var to = target.CreateEntry(name).Open();
                    from.CopyTo(to);
                }
            return Answer.Ok("Rapor şablonları yüklendi.", Convert.ToBase64String(ms.ToArray()));
        }
    }
}
