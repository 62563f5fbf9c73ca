// Stand-in for Syncfusion.Pdf.Portable (Syncfusion.Pdf): PdfDocument, its page settings and pages, written out through PDFsharp.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Sharp = PdfSharp.Pdf;

namespace Syncfusion.Pdf
{
    public enum PdfPageOrientation { Portrait, Landscape }

    public static class PdfPageSize
    {
        public static readonly SizeF A4 = new SizeF(595, 842);
        public static readonly SizeF A5 = new SizeF(421, 595);
        public static readonly SizeF Letter = new SizeF(612, 792);
    }

    public class PdfMargins
    {
        public PdfMargins() { All = 40; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float All { set { Left = Top = Right = Bottom = value; } }
    }

    public class PdfPageSettings
    {
        public PdfPageOrientation Orientation { get; set; }
        public SizeF Size { get; set; } = PdfPageSize.A4;
        public PdfMargins Margins { get; set; } = new PdfMargins();

        internal SizeF OrientedSize
        {
            get
            {
                float a = Math.Min(Size.Width, Size.Height), b = Math.Max(Size.Width, Size.Height);
                return Orientation == PdfPageOrientation.Landscape ? new SizeF(b, a) : new SizeF(a, b);
            }
        }
    }

    public abstract class PdfPageBase
    {
        internal PdfPageBase(Sharp.PdfPage page, PdfMargins margins)
        {
            Page = page;
            Margins = margins;
            Graphics = new PdfGraphics(this);
        }

        internal Sharp.PdfPage Page { get; }
        internal PdfMargins Margins { get; }
        public PdfGraphics Graphics { get; }
        public SizeF Size => new SizeF((float)Page.Width.Point, (float)Page.Height.Point);
    }

    public class PdfPage : PdfPageBase
    {
        internal PdfPage(Sharp.PdfPage page, PdfMargins margins) : base(page, margins) { }
        public PdfDocument Document { get; internal set; }
    }

    public class PdfDocumentPageCollection : IEnumerable<PdfPage>
    {
        readonly PdfDocument document;
        readonly List<PdfPage> pages = new List<PdfPage>();

        internal PdfDocumentPageCollection(PdfDocument document) { this.document = document; }

        public int Count => pages.Count;
        public PdfPage this[int index] => pages[index];

        public PdfPage Add()
        {
            var settings = document.PageSettings;
            var size = settings.OrientedSize;
            var sharpPage = document.Sharp.AddPage();
            sharpPage.Width = PdfSharp.Drawing.XUnit.FromPoint(size.Width);
            sharpPage.Height = PdfSharp.Drawing.XUnit.FromPoint(size.Height);
            var m = settings.Margins;
            var page = new PdfPage(sharpPage, new PdfMargins { Left = m.Left, Top = m.Top, Right = m.Right, Bottom = m.Bottom }) { Document = document };
            pages.Add(page);
            return page;
        }

        public IEnumerator<PdfPage> GetEnumerator() => pages.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PdfDocument : IDisposable
    {
        internal Sharp.PdfDocument Sharp { get; private set; } = new Sharp.PdfDocument();

        public PdfDocument()
        {
            FontResolver.Install();
            Pages = new PdfDocumentPageCollection(this);
        }

        public PdfPageSettings PageSettings { get; set; } = new PdfPageSettings();
        public PdfDocumentPageCollection Pages { get; }

        public void Save(Stream stream)
        {
            if (Sharp == null)
                throw new ObjectDisposedException(nameof(PdfDocument));
            if (Pages.Count == 0)
                Pages.Add();
            Sharp.Save(stream, false);
        }

        /// <summary>
        /// The completely argument is ignored here: Close(), Close(false) and Close(true) all
        /// dispose the PDFsharp document and set it to null, so a Save after any of them throws
        /// ObjectDisposedException, whereas Syncfusion uses completely to decide whether the
        /// document is disposed completely.
        /// </summary>
        public void Close(bool completely)
        {
            Sharp?.Dispose();
            Sharp = null;
        }

        public void Close() => Close(false);
        public void Dispose() => Close(true);
    }
}
