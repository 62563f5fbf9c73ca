// Stand-in for the company's SoldaVel server: print and mail output (PDF through PDFsharp, a plain .xlsx, .eml files with the file attached).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace SoldaVel.Server
{
    public class OutputTable
    {
        public string Title = "";
        public List<KeyValuePair<string, string>> Info = new List<KeyValuePair<string, string>>();
        public List<string> Columns = new List<string>();
        public List<object[]> Rows = new List<object[]>();
        public List<KeyValuePair<string, string>> Totals = new List<KeyValuePair<string, string>>();
        public string Note = "";

        public void Add(string key, object value)
        {
            string s = Output.Text(value);
            if (!string.IsNullOrWhiteSpace(s)) Info.Add(new KeyValuePair<string, string>(key, s));
        }

        public void Total(string key, double value) => Totals.Add(new KeyValuePair<string, string>(key, Output.Text(value)));
    }

    public static class Output
    {
        public static readonly CultureInfo Tr = new CultureInfo("tr-TR");

        public static string Text(object v) => v switch
        {
            null => "",
            double d => d.ToString("N2", Tr),
            decimal m => m.ToString("N2", Tr),
            float f => f.ToString("N2", Tr),
            DateTime t => t.TimeOfDay == TimeSpan.Zero ? t.ToString("dd.MM.yyyy") : t.ToString("dd.MM.yyyy HH:mm"),
            _ => v.ToString(),
        };

        static bool IsNumber(object v) => v is double || v is decimal || v is float || v is int || v is long;

        public static (byte[] Bytes, string Ext, string Mime) Render(OutputTable t, string fileType)
        {
            return string.Equals((fileType ?? "").Trim(), "EXCEL", StringComparison.OrdinalIgnoreCase)
                ? (Xlsx(t), ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                : (Pdf(t), ".pdf", "application/pdf");
        }

        public static byte[] Pdf(params OutputTable[] tables)
        {
            ServerFonts.Install();
            var doc = new PdfDocument();
            doc.Info.Title = tables.FirstOrDefault()?.Title ?? "";
            doc.Info.Creator = "SoldaVel";
            foreach (var t in tables) Draw(doc, t);
            using var ms = new MemoryStream();
            doc.Save(ms, false);
            return ms.ToArray();
        }

        static void Draw(PdfDocument doc, OutputTable t)
        {
            bool wide = t.Columns.Count > 6;
            var font = new XFont("DejaVu Sans", 8, XFontStyleEx.Regular);
            var bold = new XFont("DejaVu Sans", 8, XFontStyleEx.Bold);
            var title = new XFont("DejaVu Sans", 14, XFontStyleEx.Bold);
            const double m = 36, rowH = 13;
            PdfPage page = null;
            XGraphics g = null;
            double y = 0, w = 0, h = 0;
            int pageNo = 0;
            double[] widths = null;
            void NewPage()
            {
                g?.Dispose();
                page = doc.AddPage();
                page.Size = PageSize.A4;
                page.Orientation = wide ? PageOrientation.Landscape : PageOrientation.Portrait;
                g = XGraphics.FromPdfPage(page);
                w = page.Width.Point;
                h = page.Height.Point;
                pageNo++;
                g.DrawString("Sayfa " + pageNo, font, XBrushes.Gray, new XRect(m, h - m + 8, w - 2 * m, 10), XStringFormats.TopRight);
                g.DrawString(DateTime.Now.ToString("dd.MM.yyyy HH:mm"), font, XBrushes.Gray, new XRect(m, h - m + 8, w - 2 * m, 10), XStringFormats.TopLeft);
                y = m;
            }
            void Cell(string s, XFont f, double x, double cw, bool right)
            {
                s = Fit(g, s ?? "", f, cw - 4);
                g.DrawString(s, f, XBrushes.Black, new XRect(x + 2, y + 2, cw - 4, rowH - 2), right ? XStringFormats.TopRight : XStringFormats.TopLeft);
            }
            void HeaderRow()
            {
                double x = m;
                g.DrawRectangle(new XSolidBrush(XColor.FromArgb(225, 225, 225)), m, y, widths.Sum(), rowH);
                for (int i = 0; i < widths.Length; i++) { Cell(t.Columns[i], bold, x, widths[i], false); x += widths[i]; }
                y += rowH;
            }
            NewPage();
            g.DrawString(t.Title ?? "", title, XBrushes.Black, new XRect(m, y, w - 2 * m, 20), XStringFormats.TopLeft);
            y += 24;
            for (int i = 0; i < t.Info.Count; i += 2)
            {
                for (int k = 0; k < 2 && i + k < t.Info.Count; k++)
                {
                    double x = m + k * (w - 2 * m) / 2, cw = (w - 2 * m) / 2;
                    var kv = t.Info[i + k];
                    g.DrawString(kv.Key + ":", bold, XBrushes.Black, new XRect(x, y, 90, rowH), XStringFormats.TopLeft);
                    g.DrawString(Fit(g, kv.Value, font, cw - 96), font, XBrushes.Black, new XRect(x + 92, y, cw - 96, rowH), XStringFormats.TopLeft);
                }
                y += rowH;
            }
            y += 8;
            if (t.Columns.Count > 0)
            {
                var want = t.Columns.Select((c, i) => Math.Max(g.MeasureString(c, bold).Width,
                    t.Rows.Take(300).Select(r => i < r.Length ? g.MeasureString(Text(r[i]), font).Width : 0).DefaultIfEmpty(0).Max()) + 8).ToArray();
                double avail = w - 2 * m, sum = want.Sum();
                widths = want.Select(x => x * avail / sum).ToArray();
                HeaderRow();
                var pen = new XPen(XColor.FromArgb(200, 200, 200), 0.5);
                foreach (var r in t.Rows)
                {
                    if (y + rowH > h - m) { NewPage(); HeaderRow(); }
                    double x = m;
                    for (int i = 0; i < widths.Length; i++) { var v = i < r.Length ? r[i] : null; Cell(Text(v), font, x, widths[i], IsNumber(v)); x += widths[i]; }
                    g.DrawLine(pen, m, y + rowH, m + widths.Sum(), y + rowH);
                    y += rowH;
                }
                if (t.Rows.Count == 0) { g.DrawString("Kayıt bulunamadı.", font, XBrushes.Black, new XRect(m, y + 2, avail, rowH), XStringFormats.TopLeft); y += rowH; }
                y += 8;
            }
            foreach (var kv in t.Totals)
            {
                if (y + rowH > h - m) NewPage();
                g.DrawString(kv.Key + ":", bold, XBrushes.Black, new XRect(w - m - 260, y, 150, rowH), XStringFormats.TopRight);
                g.DrawString(kv.Value, bold, XBrushes.Black, new XRect(w - m - 100, y, 100, rowH), XStringFormats.TopRight);
                y += rowH;
            }
            if (!string.IsNullOrWhiteSpace(t.Note))
            {
                if (y + rowH * 2 > h - m) NewPage();
                g.DrawString(Fit(g, t.Note, font, w - 2 * m), font, XBrushes.Black, new XRect(m, y + 6, w - 2 * m, rowH), XStringFormats.TopLeft);
            }
            g.Dispose();
        }

        static string Fit(XGraphics g, string s, XFont f, double width)
        {
            if (width <= 0 || g.MeasureString(s, f).Width <= width) return s;
            while (s.Length > 1 && g.MeasureString(s + "…", f).Width > width) s = s.Substring(0, s.Length - 1);
            return s + "…";
        }

        public static byte[] Xlsx(OutputTable t)
        {
            string Esc(string s) => SecurityElement.Escape(s ?? "");
            string Col(int i) => i < 26 ? ((char)('A' + i)).ToString() : Col(i / 26 - 1) + (char)('A' + i % 26);
            string CellXml(int c, int r, object v) => v is double || v is int || v is decimal || v is long
                ? "<c r=\"" + Col(c) + r + "\"><v>" + Convert.ToDouble(v).ToString(CultureInfo.InvariantCulture) + "</v></c>"
                : "<c r=\"" + Col(c) + r + "\" t=\"inlineStr\"><is><t>" + Esc(Text(v)) + "</t></is></c>";
            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            int row = 1;
            void Row(IEnumerable<object> cells) { sheet.Append("<row r=\"" + row + "\">"); int c = 0; foreach (var v in cells) sheet.Append(CellXml(c++, row, v)); sheet.Append("</row>"); row++; }
            Row(new object[] { t.Title });
            foreach (var kv in t.Info) Row(new object[] { kv.Key, kv.Value });
            Row(t.Columns);
            foreach (var r in t.Rows) Row(r);
            foreach (var kv in t.Totals) Row(new object[] { kv.Key, kv.Value });
            sheet.Append("</sheetData></worksheet>");
            var files = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Rapor\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = sheet.ToString(),
            };
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var f in files)
                    using (var w = new StreamWriter(zip.CreateEntry(f.Key).Open(), new UTF8Encoding(false))) w.Write(f.Value);
            return ms.ToArray();
        }

        public static string SafeName(string s)
        {
            var map = new Dictionary<char, char> { ['ç'] = 'c', ['Ç'] = 'C', ['ğ'] = 'g', ['Ğ'] = 'G', ['ı'] = 'i', ['İ'] = 'I', ['ö'] = 'o', ['Ö'] = 'O', ['ş'] = 's', ['Ş'] = 'S', ['ü'] = 'u', ['Ü'] = 'U' };
            var chars = (s ?? "").Trim().Select(c => map.TryGetValue(c, out var r) ? r : char.IsLetterOrDigit(c) && c < 128 || c == '-' || c == '.' ? c : '_').ToArray();
            var name = new string(chars).Trim('.', '_');
            return name.Length == 0 ? "belge" : name.Length > 60 ? name.Substring(0, 60) : name;
        }

        public static string Save(ServerStore store, string folder, string name, byte[] bytes)
        {
            var dir = Path.Combine(store.DataFolder, folder);
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + SafeName(name));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        static string Header(string s) => s.All(c => c < 128) ? s : "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(s)) + "?=";

        static string B64(byte[] b) => Convert.ToBase64String(b, Base64FormattingOptions.InsertLineBreaks);

        public static string Eml(ServerStore store, string to, string cc, string subject, string body, string fileName, string mime, byte[] file)
        {
            string boundary = "----=_SoldaVel_" + Guid.NewGuid().ToString("N");
            var sb = new StringBuilder();
            sb.Append("From: SoldaVel <soldavel@localhost>\r\n");
            sb.Append("To: " + to + "\r\n");
            if (!string.IsNullOrWhiteSpace(cc)) sb.Append("Cc: " + cc + "\r\n");
            sb.Append("Subject: " + Header(subject) + "\r\n");
            sb.Append("Date: " + DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture) + DateTimeOffset.Now.ToString("zzz").Replace(":", "") + "\r\n");
            sb.Append("Message-ID: <" + Guid.NewGuid().ToString("N") + "@localhost>\r\n");
            sb.Append("MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"" + boundary + "\"\r\n\r\n");
            sb.Append("--" + boundary + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n");
            sb.Append(B64(Encoding.UTF8.GetBytes(body ?? "")) + "\r\n");
            sb.Append("--" + boundary + "\r\nContent-Type: " + mime + "; name=\"" + fileName + "\"\r\nContent-Transfer-Encoding: base64\r\n");
            sb.Append("Content-Disposition: attachment; filename=\"" + fileName + "\"\r\n\r\n");
            sb.Append(B64(file) + "\r\n--" + boundary + "--\r\n");
            return Save(store, "outbox", Path.GetFileNameWithoutExtension(fileName) + ".eml", Encoding.UTF8.GetBytes(sb.ToString()));
        }

        public static List<string> Addresses(params string[] lists)
        {
            return lists.Where(l => !string.IsNullOrWhiteSpace(l)).SelectMany(l => l.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)).Select(a => a.Trim()).Distinct().ToList();
        }

        public static bool ValidAddress(string a)
        {
            int at = a.IndexOf('@');
            return at > 0 && at == a.LastIndexOf('@') && at < a.Length - 1 && !a.Any(c => char.IsWhiteSpace(c) || c == '<' || c == '>' || c == '"');
        }
    }

    sealed class ServerFonts : IFontResolver
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

        public static void Install()
        {
            lock (gate)
                if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new ServerFonts();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string f = (familyName ?? "").ToLowerInvariant();
            string name = f.Contains("mono") || f.Contains("courier") ? "DejaVuSansMono" : "DejaVuSans";
            return new FontResolverInfo(name + (isBold && isItalic ? "-BoldOblique" : isBold ? "-Bold" : isItalic ? "-Oblique" : ""));
        }

        public byte[] GetFont(string faceName)
        {
            lock (gate)
            {
                if (cache.TryGetValue(faceName, out var bytes)) return bytes;
                foreach (var dir in new[] { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) })
                    if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                        foreach (var file in Directory.EnumerateFiles(dir, faceName + ".ttf", SearchOption.AllDirectories))
                            return cache[faceName] = File.ReadAllBytes(file);
                if (faceName != "DejaVuSans") return cache[faceName] = GetFont("DejaVuSans");
                throw new FileNotFoundException("DejaVuSans.ttf yazı tipi bulunamadı.");
            }
        }
    }
}
