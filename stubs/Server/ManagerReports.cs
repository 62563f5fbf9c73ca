// Stand-in for the company's SoldaVel server: Report/* of the manager dashboard (cash, bank, cheque, bond, invoice and order figures and their drill-downs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.User;

namespace SoldaVel.Server
{
    public static class ManagerReportApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            void R(string name, Func<ReportBooks, eReportParameter, JToken, Answer> run) => t["Report/" + name] = (store, body) =>
            {
                var p = ReportApi.Params(body);
                return p == null ? Answer.Fail("Rapor parametreleri okunamadı.") : run(ReportBooks.Load(store), p, body);
            };
            R("ManagerMainReport", (b, p, _) => Dashboard(b, p));
            R("CashCardList", (b, p, body) => Cards(b, body, true));
            R("BankCardList", (b, p, body) => Cards(b, body, false));
            R("CashLineDetail", (b, p, _) => Lines(b, p, true));
            R("BankLineDetail", (b, p, _) => Lines(b, p, false));
            R("CheckSummary", (b, p, _) => Summary(b, p, 1));
            R("BondSummary", (b, p, _) => Summary(b, p, 2));
            R("CheckBondDetail", (b, p, _) => Detail(b, p));
        }

        static bool IsCash(ReportBooks b, string code) => b.CashCards.Any(c => c.CODE == code && c.TYPE_ == 0);

        static IEnumerable<(CollectionRow Fiche, CollectionLineRow Line)> MoneyLines(ReportBooks b, eReportParameter p, bool cash)
        {
            return ReportApi.CollectionLines(b, p).Where(x => cash ? x.Line.CHA_CINSI == 0 && IsCash(b, x.Line.CARD_CODE) : x.Line.CHA_CINSI == 19 || x.Line.CHA_CINSI == 0 && b.BankCards.Any(c => c.CODE == x.Line.CARD_CODE));
        }

        static Answer Dashboard(ReportBooks b, eReportParameter p)
        {
            var cols = ReportApi.CollectionLines(b, p).ToList();
            double Sum(Func<(CollectionRow Fiche, CollectionLineRow Line), bool> f) => Math.Round(cols.Where(f).Sum(x => x.Line.TOTAL), 2);
            var cash = MoneyLines(b, p, true).ToList();
            var bank = MoneyLines(b, p, false).ToList();
            double cashIn = Math.Round(cash.Where(x => x.Fiche.COLLECTIONTYPE == 1).Sum(x => x.Line.TOTAL), 2), cashOut = Math.Round(cash.Where(x => x.Fiche.COLLECTIONTYPE != 1).Sum(x => x.Line.TOTAL), 2);
            double bankIn = Math.Round(bank.Where(x => x.Fiche.COLLECTIONTYPE == 1).Sum(x => x.Line.TOTAL), 2), bankOut = Math.Round(bank.Where(x => x.Fiche.COLLECTIONTYPE != 1).Sum(x => x.Line.TOTAL), 2);
            double Docs(int source, bool sales) => Math.Round(b.Fiches.Where(f => f.SOURCE == source && ReportBooks.Sales(f) == sales && f.DATE != null && ReportBooks.Day(f.DATE) >= ReportApi.From(p) && ReportBooks.Day(f.DATE) <= ReportApi.To(p))
                .Sum(f => ReportBooks.Return(f) ? -f.GENERAL_TOTAL : f.GENERAL_TOTAL), 2);
            var r = new
            {
                BankInputTotal = bankIn, BankOutputTotal = bankOut, BankBalance = Math.Round(bankIn - bankOut, 2),
                CashInputTotal = cashIn, CashOutputTotal = cashOut, CashBalance = Math.Round(cashIn - cashOut, 2),
                CheckInputTotal = Sum(x => x.Line.CHA_CINSI == 1 && x.Fiche.COLLECTIONTYPE == 1), CheckOutputTotal = Sum(x => x.Line.CHA_CINSI == 1 && x.Fiche.COLLECTIONTYPE != 1),
                BondInputTotal = Sum(x => x.Line.CHA_CINSI == 2 && x.Fiche.COLLECTIONTYPE == 1), BondOutputTotal = Sum(x => x.Line.CHA_CINSI == 2 && x.Fiche.COLLECTIONTYPE != 1),
                InvoiceInputTotal = Docs(1, false), InvoiceOutputTotal = Docs(1, true), OrderInputTotal = Docs(3, false), OrderOutputTotal = Docs(3, true),
            };
            return Answer.Ok("", r);
        }

        static Answer Cards(ReportBooks b, JToken body, bool cash)
        {
            var user = Ledger.Part<eUser>(body, "ActiveUser");
            var allowed = (cash ? user?.UserDetail?.CashCodes : user?.UserDetail?.BankCodes ?? "") ?? "";
            var codes = allowed.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet();
            if (cash)
            {
                var list = b.CashCards.Where(c => c.TYPE_ == 0 && (codes.Count == 0 || codes.Contains(c.CODE))).OrderBy(c => c.CODE).ToList();
                return list.Count == 0 ? Answer.Fail("Yetkili olduğunuz kasa bulunamadı.") : Answer.Ok("", list);
            }
            var banks = b.BankCards.Where(c => codes.Count == 0 || codes.Contains(c.CODE)).OrderBy(c => c.CODE).ToList();
            return banks.Count == 0 ? Answer.Fail("Yetkili olduğunuz banka hesabı bulunamadı.") : Answer.Ok("", banks);
        }

        static Answer Lines(ReportBooks b, eReportParameter p, bool cash)
        {
            string code = (p.GeneralCode ?? "").Trim();
            if (code == "") return Answer.Fail(cash ? "Kasa seçiniz." : "Banka seçiniz.");
            string name = cash ? b.CashCards.FirstOrDefault(c => c.CODE == code)?.NAME : b.BankCards.FirstOrDefault(c => c.CODE == code)?.NAME;
            if (name == null) return Answer.Fail((cash ? "Kasa" : "Banka") + " bulunamadı: " + code);
            var list = MoneyLines(b, p, cash).Where(x => x.Line.CARD_CODE == code).Select(x => new
            {
                CASHCODE = code, CASHNAME = name, DATE_ = ReportBooks.Day(x.Fiche.DATE), PROCESSTYPE = ReportBooks.LineKind(x.Line.CHA_CINSI) + (x.Fiche.COLLECTIONTYPE == 1 ? " Tahsilat" : " Ödeme"),
                FICHENO = ReportBooks.DocNo(x.Fiche.DOCUMENT_SERIAL, x.Fiche.DOCUMENT_NUMBER), GEN_EXPLAIN = x.Fiche.CUSTOMER_NAME ?? "",
                INPUT = x.Fiche.COLLECTIONTYPE == 1 ? x.Line.TOTAL : 0, OUTPUT = x.Fiche.COLLECTIONTYPE == 1 ? 0 : x.Line.TOTAL, LINE_EXP = x.Line.EXPLAIN ?? "",
            }).ToList();
            return Answer.Ok(list.Count == 0 ? "Seçilen tarihlerde hareket bulunamadı." : list.Count + " hareket.", list);
        }

        static IEnumerable<(CollectionRow Fiche, CollectionLineRow Line)> Papers(ReportBooks b, eReportParameter p, int kind, int module, int status)
        {
            return ReportApi.CollectionLines(b, p).Where(x => x.Line.CHA_CINSI == kind && (x.Fiche.COLLECTIONTYPE == 1 ? 1 : 2) == module && Status(x.Fiche, x.Line) == status);
        }

        static int Status(CollectionRow c, CollectionLineRow l)
        {
            var due = ReportBooks.Day(l.EXPIRY_DATE);
            return due == DateTime.MinValue || due >= DateTime.Today ? 0 : 1;
        }

        static Answer Summary(ReportBooks b, eReportParameter p, int kind)
        {
            string paper = kind == 1 ? "Çek" : "Senet";
            var list = new List<object>();
            foreach (int module in new[] { 1, 2 })
                foreach (int status in new[] { 0, 1 })
                {
                    var lines = Papers(b, p, kind, module, status).ToList();
                    if (lines.Count == 0) continue;
                    string owner = module == 1 ? "Müşteri " + paper + "leri" : "Firma " + paper + "leri";
                    string state = status == 0 ? (module == 1 ? "Portföyde" : "Verilen") : "Vadesi Geçmiş";
                    list.Add(new { Module = module, Status = status, ShortName = (module == 1 ? "M" : "F") + paper.Substring(0, 1) + "-" + (status == 0 ? "P" : "V"),
                        Name = owner + " (" + state + ")", Total = Math.Round(lines.Sum(x => x.Line.TOTAL), 2), Amonut = lines.Count });
                }
            return Answer.Ok(list.Count == 0 ? "Seçilen tarihlerde " + paper.ToLowerInvariant() + " bulunamadı." : "", list);
        }

        static Answer Detail(ReportBooks b, eReportParameter p)
        {
            int kind = string.Equals(p.ReportName, "BondDetail", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
            var lines = Papers(b, p, kind, p.FicheRefNo == 0 ? 1 : p.FicheRefNo, p.CollectionRefNo).Select(x => ReportApi.CheckLine(b, x.Fiche, x.Line)).ToList();
            return ReportApi.One(new { CariKodu = "", CariUnvan = "" }, lines);
        }
    }
}
