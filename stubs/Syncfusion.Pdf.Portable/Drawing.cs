// Stand-in for Syncfusion.Pdf.Portable (Syncfusion.Drawing, Syncfusion.Compression): the geometry structs its PDF API takes.
namespace Syncfusion.Drawing
{
    public struct PointF
    {
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public static readonly PointF Empty = new PointF();
    }

    public struct SizeF
    {
        public SizeF(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public struct RectangleF
    {
        public RectangleF(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
        public RectangleF(PointF location, SizeF size) : this(location.X, location.Y, size.Width, size.Height) { }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Right => X + Width;
        public float Bottom => Y + Height;
        public PointF Location => new PointF(X, Y);
        public SizeF Size => new SizeF(Width, Height);
    }
}

namespace Syncfusion.Compression
{
    public enum CompressionLevel { NoCompression = 0, BestSpeed = 1, BelowNormal = 3, Normal = 5, AboveNormal = 7, Best = 9 }
}
