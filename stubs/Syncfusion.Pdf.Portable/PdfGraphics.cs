// Stand-in for Syncfusion.Pdf.Portable (Syncfusion.Pdf.Graphics): fonts, brushes, pens, images and layout elements, drawn on the page through PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily { Helvetica, Courier, TimesRoman, Symbol, ZapfDingbats }
    [Flags] public enum PdfFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }
    public enum PdfTextAlignment { Left, Center, Right, Justify }

    public struct PdfColor
    {
        public PdfColor(byte red, byte green, byte blue) { R = red; G = green; B = blue; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        internal XColor X => XColor.FromArgb(R, G, B);
    }

    public abstract class PdfBrush { internal abstract XBrush X { get; } }

    public class PdfSolidBrush : PdfBrush
    {
        public PdfSolidBrush(PdfColor color) { Color = color; }
        public PdfColor Color { get; set; }
        internal override XBrush X => new XSolidBrush(Color.X);
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black => new PdfSolidBrush(new PdfColor(0, 0, 0));
        public static PdfBrush White => new PdfSolidBrush(new PdfColor(255, 255, 255));
        public static PdfBrush Gray => new PdfSolidBrush(new PdfColor(128, 128, 128));
        public static PdfBrush LightGray => new PdfSolidBrush(new PdfColor(211, 211, 211));
        public static PdfBrush Red => new PdfSolidBrush(new PdfColor(255, 0, 0));
        public static PdfBrush Blue => new PdfSolidBrush(new PdfColor(0, 0, 255));
    }

    public class PdfPen
    {
        public PdfPen(PdfColor color, float width = 1) { Color = color; Width = width; }
        public PdfPen(PdfBrush brush, float width = 1) : this(brush is PdfSolidBrush s ? s.Color : new PdfColor(0, 0, 0), width) { }
        public PdfColor Color { get; set; }
        public float Width { get; set; }
        internal XPen X => new XPen(Color.X, Width);
    }

    public static class PdfPens
    {
        public static PdfPen Black => new PdfPen(new PdfColor(0, 0, 0));
        public static PdfPen Gray => new PdfPen(new PdfColor(128, 128, 128));
    }

    public class PdfStringFormat
    {
        public PdfStringFormat() { }
        public PdfStringFormat(PdfTextAlignment alignment) { Alignment = alignment; }
        public PdfTextAlignment Alignment { get; set; }
    }

    public abstract class PdfFont
    {
        protected PdfFont(string family, float size, PdfFontStyle style)
        {
            Size = size;
            Style = style;
            var xs = XFontStyleEx.Regular;
            if (style.HasFlag(PdfFontStyle.Bold)) xs |= XFontStyleEx.Bold;
            if (style.HasFlag(PdfFontStyle.Italic)) xs |= XFontStyleEx.Italic;
            if (style.HasFlag(PdfFontStyle.Underline)) xs |= XFontStyleEx.Underline;
            if (style.HasFlag(PdfFontStyle.Strikeout)) xs |= XFontStyleEx.Strikeout;
            FontResolver.Install();
            X = new XFont(family, size, xs);
        }

        internal XFont X { get; }
        public float Size { get; }
        public PdfFontStyle Style { get; }
        /// <summary>
        /// Height and MeasureString come from the DejaVu face PDFsharp uses, so they differ from
        /// Syncfusion's standard-font metrics.
        /// </summary>
        public float Height => (float)X.GetHeight();

        public SizeF MeasureString(string text)
        {
            using var g = XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
            var s = g.MeasureString(text ?? "", X);
            return new SizeF((float)s.Width, (float)s.Height);
        }
    }

    /// <summary>
    /// Syncfusion writes the PDF standard fonts without embedding them; here Courier becomes
    /// DejaVuSansMono, TimesRoman becomes DejaVuSerif, and every other family, Symbol and
    /// ZapfDingbats included, becomes DejaVuSans, drawn through PDFsharp, so glyphs and metrics
    /// differ.
    /// </summary>
    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily fontFamily, float size, PdfFontStyle style = PdfFontStyle.Regular)
            : base(fontFamily == PdfFontFamily.Courier ? "Courier" : fontFamily == PdfFontFamily.TimesRoman ? "Times" : "Helvetica", size, style)
        {
            FontFamily = fontFamily;
        }

        public PdfFontFamily FontFamily { get; }
    }

    public abstract class PdfImage
    {
        internal XImage X { get; set; }
        public float Width => (float)X.PointWidth;
        public float Height => (float)X.PointHeight;
    }

    public class PdfBitmap : PdfImage
    {
        public PdfBitmap(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            X = XImage.FromStream(copy);
        }
    }

    public class PdfLayoutResult
    {
        public PdfLayoutResult(PdfPage page, RectangleF bounds) { Page = page; Bounds = bounds; }
        public PdfPage Page { get; }
        public RectangleF Bounds { get; }
    }

    public abstract class PdfLayoutElement
    {
        public PdfLayoutResult Draw(PdfPage page, PointF location) => Draw(page, location.X, location.Y);
        public PdfLayoutResult Draw(PdfPage page, float x, float y) => Layout(page, new RectangleF(x, y, page.Graphics.ClientSize.Width - x, page.Graphics.ClientSize.Height - y));
        public PdfLayoutResult Draw(PdfPage page, RectangleF layoutRectangle) => Layout(page, layoutRectangle);
        protected abstract PdfLayoutResult Layout(PdfPage page, RectangleF bounds);
    }

    public class PdfTextElement : PdfLayoutElement
    {
        public PdfTextElement() { }
        public PdfTextElement(string text, PdfFont font, PdfBrush brush = null) { Text = text; Font = font; Brush = brush; }
        public string Text { get; set; }
        public PdfFont Font { get; set; }
        public PdfBrush Brush { get; set; }
        public PdfStringFormat StringFormat { get; set; }

        /// <summary>
        /// Syncfusion can continue overflowing text on following pages; here the text is drawn on
        /// the given page only, and the result always names that page, with a height estimated from
        /// Lines.
        /// </summary>
        protected override PdfLayoutResult Layout(PdfPage page, RectangleF bounds)
        {
            var font = Font ?? new PdfStandardFont(PdfFontFamily.Helvetica, 12);
            float height = page.Graphics.DrawWrapped(Text, font, Brush ?? PdfBrushes.Black, bounds, StringFormat);
            return new PdfLayoutResult(page, new RectangleF(bounds.X, bounds.Y, bounds.Width, height));
        }
    }

    public class PdfGraphics
    {
        readonly PdfPageBase page;

        internal PdfGraphics(PdfPageBase page) { this.page = page; }

        public SizeF ClientSize => new SizeF(page.Size.Width - page.Margins.Left - page.Margins.Right, page.Size.Height - page.Margins.Top - page.Margins.Bottom);

        void Paint(Action<XGraphics> draw)
        {
            using var g = XGraphics.FromPdfPage(page.Page, XGraphicsPdfPageOptions.Append);
            g.TranslateTransform(page.Margins.Left, page.Margins.Top);
            draw(g);
        }

        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point) => DrawString(s, font, brush, point.X, point.Y);

        public void DrawString(string s, PdfFont font, PdfBrush brush, float x, float y)
            => Paint(g => g.DrawString(s ?? "", font.X, (brush ?? PdfBrushes.Black).X, x, y, XStringFormats.TopLeft));

        public void DrawString(string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format = null)
            => DrawWrapped(s, font, brush, layoutRectangle, format);

        internal float DrawWrapped(string s, PdfFont font, PdfBrush brush, RectangleF r, PdfStringFormat format)
        {
            s ??= "";
            float height = r.Height;
            if (height <= 0)
            {
                float width = r.Width > 0 ? r.Width : ClientSize.Width - r.X;
                height = Lines(s, font, width) * font.Height;
                r = new RectangleF(r.X, r.Y, width, height);
            }
            Paint(g => new XTextFormatter(g) { Alignment = Align(format) }.DrawString(s, font.X, (brush ?? PdfBrushes.Black).X, new XRect(r.X, r.Y, r.Width, r.Height), XStringFormats.TopLeft));
            return Math.Min(height, Lines(s, font, r.Width) * font.Height);
        }

        static XParagraphAlignment Align(PdfStringFormat f)
        {
            switch (f?.Alignment)
            {
                case PdfTextAlignment.Center: return XParagraphAlignment.Center;
                case PdfTextAlignment.Right: return XParagraphAlignment.Right;
                case PdfTextAlignment.Justify: return XParagraphAlignment.Justify;
                default: return XParagraphAlignment.Left;
            }
        }

        static int Lines(string s, PdfFont font, float width)
        {
            int lines = 0;
            foreach (var paragraph in s.Replace("\r", "").Split('\n'))
            {
                lines++;
                float used = 0;
                foreach (var word in paragraph.Split(' '))
                {
                    float w = font.MeasureString(used == 0 ? word : " " + word).Width;
                    if (used > 0 && used + w > width)
                    {
                        lines++;
                        used = font.MeasureString(word).Width;
                    }
                    else
                        used += w;
                }
            }
            return lines;
        }

        public void DrawLine(PdfPen pen, PointF point1, PointF point2) => DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
        public void DrawLine(PdfPen pen, float x1, float y1, float x2, float y2) => Paint(g => g.DrawLine(pen.X, x1, y1, x2, y2));

        public void DrawRectangle(PdfPen pen, RectangleF rectangle) => DrawRectangle(pen, null, rectangle);
        public void DrawRectangle(PdfBrush brush, RectangleF rectangle) => DrawRectangle(null, brush, rectangle);
        public void DrawRectangle(PdfPen pen, PdfBrush brush, RectangleF r)
            => Paint(g =>
            {
                if (brush != null && pen != null) g.DrawRectangle(pen.X, brush.X, r.X, r.Y, r.Width, r.Height);
                else if (brush != null) g.DrawRectangle(brush.X, r.X, r.Y, r.Width, r.Height);
                else g.DrawRectangle(pen.X, r.X, r.Y, r.Width, r.Height);
            });

        public void DrawImage(PdfImage image, PointF point) => DrawImage(image, new RectangleF(point.X, point.Y, image.Width, image.Height));
        public void DrawImage(PdfImage image, RectangleF r) => Paint(g => g.DrawImage(image.X, r.X, r.Y, r.Width, r.Height));
    }

    // PDFsharp finds no system fonts on Linux by itself: every family goes to the DejaVu faces (full Turkish glyphs), looked up in the usual font folders.
    sealed class FontResolver : IFontResolver
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

        internal static void Install()
        {
            lock (gate)
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new FontResolver();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string f = (familyName ?? "").ToLowerInvariant();
            string name = f.Contains("courier") || f.Contains("mono") ? "DejaVuSansMono" : f.Contains("times") || f.Contains("serif") && !f.Contains("sans") ? "DejaVuSerif" : "DejaVuSans";
            string suffix = isBold && isItalic ? "-BoldOblique" : isBold ? "-Bold" : isItalic ? "-Oblique" : "";
            if (name == "DejaVuSerif" && isItalic)
                suffix = suffix.Replace("Oblique", "Italic");
            return new FontResolverInfo(name + suffix);
        }

        /// <summary>
        /// Syncfusion's standard fonts need no font files, but here any text needs DejaVu .ttf
        /// files in these folders; a missing face is served with the DejaVuSans bytes, and only a
        /// missing DejaVuSans throws.
        /// </summary>
        public byte[] GetFont(string faceName)
        {
            lock (gate)
            {
                if (cache.TryGetValue(faceName, out var bytes))
                    return bytes;
                foreach (var dir in new[] { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) })
                {
                    if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                        continue;
                    foreach (var file in Directory.EnumerateFiles(dir, faceName + ".ttf", SearchOption.AllDirectories))
                        return cache[faceName] = File.ReadAllBytes(file);
                }
                if (faceName != "DejaVuSans")
                    return cache[faceName] = GetFont("DejaVuSans");
                throw new FileNotFoundException("No DejaVuSans.ttf font was found (install fonts-dejavu-core).");
            }
        }
    }
}
