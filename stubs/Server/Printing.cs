// Stand-in for the company's SoldaVel server: Printer/* (documents rendered as PDF into printed/) and SendEmail/* (.eml with the file attached into outbox/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Printer.Objects.Local;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Report.Collection;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.Report.Order.TempFichePrint;

namespace SoldaVel.Server
{
    public static class PrinterApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Printer/PrintFiche"] = (store, body) => Print(store, body, false);
            t["Printer/PrintCollection"] = (store, body) => Print(store, body, true);
        }

        public static List<OutputTable> Tables(JToken body, bool collection, out eReportParameter p)
        {
            var tables = new List<OutputTable>();
            if (collection)
            {
                var data = Body.As<eCollectionPrint>(ReportApi.PhoneDates(body), "Params");
                p = data?.Parameters ?? new eReportParameter();
                foreach (var c in data?.Collection ?? new List<eCollectionPrintReport>())
                    if (c?.FisBaslik != null) tables.Add(Collection(c, p));
            }
            else
            {
                var data = Body.As<eFichePrint>(ReportApi.PhoneDates(body), "Params");
                p = data?.Parameters ?? new eReportParameter();
                foreach (var f in data?.Fiche ?? new List<eTempFichePrintReport>())
                    if (f?.FisBaslik != null) tables.Add(Fiche(f, p));
            }
            return tables;
        }

        static string Join(params string[] parts) => string.Join(" ", parts.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));

        static OutputTable Fiche(eTempFichePrintReport f, eReportParameter p)
        {
            var h = f.FisBaslik;
            var t = new OutputTable { Title = string.IsNullOrWhiteSpace(p.DesignName) ? "Fiş" : p.DesignName, Note = h.GenelToplamYazi ?? "" };
            t.Add("Cari", Join(h.CariKodu, "-", h.CariUnvan));
            t.Add("Evrak No", ReportBooks.DocNo(h.EvrakSeri, h.EvrakNo));
            t.Add("Adres", Join(h.Adres1, h.Adres2, h.Ilce, h.IL, h.Ulke));
            t.Add("Tarih", h.FisTarihi.ToString("dd.MM.yyyy") + " " + h.FisSaati);
            t.Add("Vergi Dairesi/No", Join(h.VergiDairesi, h.VergiNo));
            t.Add("Vade", h.VadeTarihi);
            t.Add("Telefon", Join(h.Telefon1, h.Telefon2));
            t.Add("Satıcı", Join(h.SaticiKodu, h.SaticiAdi));
            t.Add("Depo", h.DepoKodu);
            t.Add("Açıklama", Join(h.Aciklama1, h.Aciklama2, h.Aciklama3, h.Aciklama4, h.Aciklama5));
            t.Columns.AddRange(new[] { "Sıra", "Stok Kodu", "Stok Cinsi", "Miktar", "Birim", "Fiyat", "İskonto", "KDV %", "Tutar" });
            int i = 0;
            foreach (var l in f.Hareketler ?? new List<eTempFicheLines>())
                t.Rows.Add(new object[] { l.SiraNo > 0 ? l.SiraNo : ++i, l.StokKodu, l.StokCinsi, l.Miktar, l.Birim, l.Fiyat, l.IskontoToplam, l.KdvOran, l.Tutar });
            t.Total("Mal Toplamı", h.MalToplam);
            foreach (var d in f.Indirimler ?? new List<eTempFicheDiscounts>()) t.Total(string.IsNullOrWhiteSpace(d.Aciklama) ? "İndirim %" + d.Oran : d.Aciklama, d.Tutar);
            if (h.IskontoToplam != 0) t.Total("İskonto Toplamı", h.IskontoToplam);
            t.Total("Ara Toplam", h.AraToplam);
            var vats = f.KdvToplam ?? new List<eTempFicheVatTotals>();
            if (vats.Count > 0) foreach (var v in vats) t.Total(string.IsNullOrWhiteSpace(v.Aciklama) ? "KDV %" + v.KdvOran : v.Aciklama, v.Tutar);
            else t.Total("KDV", h.KdvTutar);
            t.Total("Genel Toplam", h.GenelToplam);
            if (!string.IsNullOrWhiteSpace(h.DovizKodu) && h.DovizTutar != 0) t.Total("Döviz Toplam (" + h.DovizKodu.Trim() + ")", h.DovizTutar);
            return t;
        }

        static OutputTable Collection(eCollectionPrintReport c, eReportParameter p)
        {
            var h = c.FisBaslik;
            var t = new OutputTable { Title = string.IsNullOrWhiteSpace(p.DesignName) ? "Tahsilat Makbuzu" : p.DesignName };
            t.Add("Cari", Join(h.CariKodu, "-", h.CariUnvan));
            t.Add("Evrak No", ReportBooks.DocNo(h.EvrakSeri, h.EvrakNo));
            t.Add("Adres", Join(h.Adres1, h.Adres2, h.Adres3, h.Ilce, h.IL, h.Ulke));
            t.Add("Tarih", h.FisTarihi);
            t.Add("Vergi Dairesi/No", Join(h.VergiDairesi, h.VergiNo));
            t.Add("Satıcı", Join(h.SaticiKodu, h.SaticiAdi));
            t.Add("Açıklama", Join(h.Aciklama1, h.Aciklama2, h.Aciklama3, h.Aciklama4, h.Aciklama5));
            t.Columns.AddRange(new[] { "Açıklama", "Banka", "Şube", "Hesap No", "Çek/Senet No", "Vade", "Tutar", "Döviz" });
            var lines = c.Hareketler ?? new List<eCollectionLine>();
            foreach (var l in lines)
                t.Rows.Add(new object[] { l.Aciklama, l.BankaAd, l.BankaSube, l.HesapNo, l.CekNo, l.VadeTarihi == default ? null : l.VadeTarihi, l.Tutar, l.DovizKodu });
            t.Total("Toplam", lines.Sum(l => l.Tutar));
            t.Note = string.Join(" ", lines.Select(l => l.TutarYAZI).Where(s => !string.IsNullOrWhiteSpace(s)));
            return t;
        }

        static Answer Print(ServerStore store, JToken body, bool collection)
        {
            var tables = Tables(body, collection, out var p);
            if (tables.Count == 0) return Answer.Fail(collection ? "Yazdırılacak tahsilat bilgisine ulaşılamadı." : "Yazdırılacak fiş bilgisine ulaşılamadı.");
            string name = (p.PrinterName ?? "").Trim();
            if (name == "") return Answer.Fail("Yazıcı seçimi yapınız.");
            var printer = store.All<ePrinter>().FirstOrDefault(x => string.Equals(x.PrinterPath, name, StringComparison.OrdinalIgnoreCase) || string.Equals(x.PrinterName, name, StringComparison.OrdinalIgnoreCase));
            if (printer == null) return Answer.Fail("Yazıcı bulunamadı: " + name);
            int copies = Math.Max(1, Math.Min(p.PrinterCount, 20));
            var pdf = Output.Pdf(Enumerable.Repeat(tables, copies).SelectMany(x => x).ToArray());
            var first = tables[0].Info.FirstOrDefault(kv => kv.Key == "Evrak No").Value ?? "";
            var path = Output.Save(store, "printed", Output.SafeName(printer.PrinterPath) + "-" + Output.SafeName(tables[0].Title) + "-" + Output.SafeName(first) + ".pdf", pdf);
            string message = (collection ? "Tahsilat makbuzu " : "Fiş ") + printer.PrinterName + " yazıcısına gönderildi (" + copies + " kopya).";
            bool wantsFile = !string.IsNullOrWhiteSpace(p.FileType);
            return Answer.Ok(message, wantsFile ? Convert.ToBase64String(pdf) : Path.GetFileName(path));
        }
    }

    public static class SendEmailApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["SendEmail/Email"] = Report;
            t["SendEmail/SendFicheEmail"] = (store, body) => Document(store, body, false);
            t["SendEmail/SendCollectionEmail"] = (store, body) => Document(store, body, true);
        }

        static Answer Send(ServerStore store, JToken body, eReportParameter p, List<OutputTable> tables, string subject, string text)
        {
            var (bytes, ext, mime) = tables.Count == 1 ? Output.Render(tables[0], p.FileType) : (Output.Pdf(tables.ToArray()), ".pdf", "application/pdf");
            string file = Output.SafeName(string.IsNullOrWhiteSpace(p.DesignName) ? p.ReportName : p.DesignName) + ext;
            if (!p.SendEmail) return Answer.Ok("Dosya hazırlandı.", Convert.ToBase64String(bytes));
            var to = Output.Addresses(p.EmailAddress);
            var cc = Output.Addresses(p.InfoEmailAddress).Except(to).ToList();
            if (to.Count == 0 && cc.Count == 0) return Answer.Fail("Mail adresi boş bırakılamaz.");
            var bad = to.Concat(cc).FirstOrDefault(a => !Output.ValidAddress(a));
            if (bad != null) return Answer.Fail("Geçersiz e-posta adresi: " + bad);
            if (to.Count == 0) { to = cc; cc = new List<string>(); }
            var company = Ledger.Part<eCompanyInfo>(body, "Company") ?? store.All<eCompanyInfo>().FirstOrDefault();
            string note = string.IsNullOrWhiteSpace(p.EmailNote) ? "" : p.EmailNote.Trim() + "\r\n\r\n";
            Output.Eml(store, string.Join(", ", to), string.Join(", ", cc), subject, text + "\r\n\r\n" + note + (company?.CompanyName ?? ""), file, mime, bytes);
            return Answer.Ok("E-posta gönderildi: " + string.Join(", ", to.Concat(cc)), Convert.ToBase64String(bytes));
        }

        static Answer Document(ServerStore store, JToken body, bool collection)
        {
            var tables = PrinterApi.Tables(body, collection, out var p);
            if (tables.Count == 0) return Answer.Fail(collection ? "Gönderilecek tahsilat bilgisine ulaşılamadı." : "Gönderilecek fiş bilgisine ulaşılamadı.");
            if (string.IsNullOrWhiteSpace(p.DesignName) && string.IsNullOrWhiteSpace(p.ReportName)) p.DesignName = tables[0].Title;
            string cari = (tables[0].Info.FirstOrDefault(kv => kv.Key == "Cari").Value ?? "").Split(" - ").Last(), no = tables[0].Info.FirstOrDefault(kv => kv.Key == "Evrak No").Value ?? "";
            return Send(store, body, p, tables, tables[0].Title + " " + no, "Sayın " + cari + ",\r\n\r\n" + no + " numaralı " + tables[0].Title.ToLower(Output.Tr) + " ekte bilgilerinize sunulmuştur.");
        }

        static Answer Report(ServerStore store, JToken body)
        {
            var p = ReportApi.Params(body);
            if (p == null || string.IsNullOrWhiteSpace(p.ReportName)) return Answer.Fail("Rapor adı boş.");
            var paths = ServerHost.Paths();
            if (!paths.TryGetValue("Report/" + p.ReportName.Trim(), out var handler)) return Answer.Fail("Rapor bulunamadı: " + p.ReportName);
            var result = handler(store, body);
            if (!result.IsSucceeded) return result;
            var t = Table(JToken.FromObject(result.ReturnData), string.IsNullOrWhiteSpace(p.ReportHeader) ? p.ReportName : p.ReportHeader);
            if (p.Date1 != default) t.Add("Tarih Aralığı", p.Date1.ToString("dd.MM.yyyy") + " - " + (p.Date2 == default ? "" : p.Date2.ToString("dd.MM.yyyy")));
            return Send(store, body, p, new List<OutputTable> { t }, t.Title, "Ekte " + t.Title + " raporu bulunmaktadır.");
        }

        static object Value(JToken v) => v.Type switch
        {
            JTokenType.Float => v.Value<double>(),
            JTokenType.Integer => v.Value<long>(),
            JTokenType.Date => v.Value<DateTime>(),
            JTokenType.Boolean => v.Value<bool>() ? "Evet" : "Hayır",
            JTokenType.Null => null,
            _ => ReportBooks.Day(v.ToString()) is var d && d != DateTime.MinValue && v.ToString().Length >= 10 && v.ToString()[4] == '-' ? d : v.ToString(),
        };

        public static OutputTable Table(JToken data, string title)
        {
            var t = new OutputTable { Title = title };
            JToken rows = data;
            if (data is JArray a && a.Count == 1 && a[0] is JObject one && one["Hareketler"] != null)
            {
                if (one["FisBaslik"] is JObject head)
                    foreach (var pr in head.Properties()) t.Add(pr.Name, Value(pr.Value));
                rows = one["Hareketler"];
            }
            if (rows is JObject single)
            {
                t.Columns.AddRange(new[] { "Alan", "Değer" });
                foreach (var pr in single.Properties()) t.Rows.Add(new[] { pr.Name, Value(pr.Value) });
                return t;
            }
            var list = (rows as JArray ?? new JArray()).OfType<JObject>().ToList();
            var cols = list.SelectMany(o => o.Properties().Select(x => x.Name)).Distinct().Where(c => c != "IslemTipi" && c != "ID").ToList();
            t.Columns.AddRange(cols);
            foreach (var o in list) t.Rows.Add(cols.Select(c => o[c] == null ? null : Value(o[c])).ToArray());
            foreach (var c in cols.Where(c => list.Count > 0 && list.All(o => o[c] == null || o[c].Type == JTokenType.Float) && list.Any(o => o[c]?.Type == JTokenType.Float)))
                if (c != "Bakiye" && !c.Contains("Fiyat") && c != "KarYuzde") t.Total(c, list.Sum(o => o[c]?.Value<double>() ?? 0));
            return t;
        }
    }
}
