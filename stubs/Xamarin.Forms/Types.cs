// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): value types, enums, event args, image sources, keyboard, easing.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum TextAlignment { Start, Center, End }
    public enum LayoutAlignment { Start, Center, End, Fill }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    public enum TextType { Text, Html }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum GridUnitType { Absolute, Star, Auto }
    [Flags] public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = 15 }
    public enum ConstraintType { RelativeToParent, RelativeToView, Constant }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum ListViewSelectionMode { None, Single }
    public enum SeparatorVisibility { Default, None }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
    public enum OSAppTheme { Unspecified, Light, Dark }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum DependencyFetchTarget { GlobalInstance, NewInstance }
    public enum MasterBehavior { Default, Popover, Split, SplitOnLandscape, SplitOnPortrait }
    public enum FlyoutLayoutBehavior { Default, Popover, Split, SplitOnLandscape, SplitOnPortrait }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }
    public enum ClearButtonVisibility { Never, WhileEditing }
    [Flags] public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = -1 }

    public struct Color : IEquatable<Color>
    {
        /// <summary>
        /// Default is marked by a false _set flag on an all-zero color. As a result, R, G, B and A
        /// of Color.Default read 0 here, whereas Xamarin.Forms reports -1 in every channel for
        /// Default.
        /// </summary>
        readonly bool _set;
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public Color(double r, double g, double b, double a) { R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a); _set = true; }
        public Color(double r, double g, double b) : this(r, g, b, 1) { }
        public Color(double value) : this(value, value, value, 1) { }
        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public bool IsDefault => !_set;
        public static Color Default => default(Color);
        /// <summary>
        /// Accent is a fixed, publicly settable color in this stub. Xamarin.Forms leaves it at
        /// Default until the platform supplies the system accent.
        /// </summary>
        public static Color Accent { get; set; } = FromRgb(0x33, 0x99, 0xFF);
        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);
        public static Color FromUint(uint argb) => FromRgba((int)((argb >> 16) & 0xff), (int)((argb >> 8) & 0xff), (int)(argb & 0xff), (int)(argb >> 24));
        public static Color FromHex(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex)) return Default;
            var h = hex.Trim().TrimStart('#');
            if (h.Length == 3 || h.Length == 4) { var s = ""; foreach (var c in h) s += new string(c, 2); h = s; }
            if (h.Length == 6) h = "FF" + h;
            if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return Default;
            return FromUint(v);
        }
        public Color WithAlpha(double alpha) => new Color(R, G, B, alpha);
        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);
        public string ToHex() => IsDefault ? "" : $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";
        public bool Equals(Color o) => _set == o._set && R == o.R && G == o.G && B == o.B && A == o.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(_set, R, G, B, A);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        /// <summary>
        /// This returns a named field when the color matches one, or else the hex string.
        /// Xamarin.Forms instead prints a bracketed list of A, R, G, B, hue, saturation and
        /// luminosity.
        /// </summary>
        public override string ToString()
        {
            if (IsDefault) return "Default";
            foreach (var f in typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.FieldType == typeof(Color) && Equals((Color)f.GetValue(null))) return f.Name;
            return ToHex();
        }
        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color WhiteSmoke = FromRgb(245, 245, 245);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color DarkRed = FromRgb(139, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color DarkGreen = FromRgb(0, 100, 0);
        public static readonly Color LightGreen = FromRgb(144, 238, 144);
        public static readonly Color Lime = FromRgb(0, 255, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color DarkBlue = FromRgb(0, 0, 139);
        public static readonly Color LightBlue = FromRgb(173, 216, 230);
        public static readonly Color Navy = FromRgb(0, 0, 128);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Silver = FromRgb(192, 192, 192);
        public static readonly Color Gainsboro = FromRgb(220, 220, 220);
        public static readonly Color Maroon = FromRgb(128, 0, 0);
        public static readonly Color Pink = FromRgb(255, 192, 203);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color OrangeRed = FromRgb(255, 69, 0);
        public static readonly Color Yellow = FromRgb(255, 255, 0);
        public static readonly Color Purple = FromRgb(128, 0, 128);
        public static readonly Color Lavender = FromRgb(230, 230, 250);
        public static readonly Color Aqua = FromRgb(0, 255, 255);
        public static readonly Color Teal = FromRgb(0, 128, 128);
        public static readonly Color Olive = FromRgb(128, 128, 0);
        public static readonly Color Brown = FromRgb(165, 42, 42);
        public static readonly Color Gold = FromRgb(255, 215, 0);
        public static readonly Color AliceBlue = FromRgb(240, 248, 255);
        public static readonly Color SteelBlue = FromRgb(70, 130, 180);
        public static readonly Color DimGray = FromRgb(105, 105, 105);
        public static readonly Color Beige = FromRgb(245, 245, 220);
        public static readonly Color Firebrick = FromRgb(178, 34, 34);
        public static readonly Color Crimson = FromRgb(220, 20, 60);
    }

    public struct Thickness : IEquatable<Thickness>
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public bool IsDefault => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
        public static implicit operator Thickness(Size size) => new Thickness(size.Width, size.Height);
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{Left},{Top},{Right},{Bottom}");
    }

    public struct GridLength : IEquatable<GridLength>
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type) { if (value < 0 || double.IsNaN(value)) throw new ArgumentException("value is less than 0 or is not a number", nameof(value)); Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public override string ToString() => IsAuto ? "Auto" : IsStar ? Value.ToString(CultureInfo.InvariantCulture) + "*" : Value.ToString(CultureInfo.InvariantCulture);
    }

    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public static Point Zero => new Point();
        public bool IsEmpty => X == 0 && Y == 0;
        public Point Offset(double dx, double dy) => new Point(X + dx, Y + dy);
        public double Distance(Point o) => Math.Sqrt(Math.Pow(X - o.X, 2) + Math.Pow(Y - o.Y, 2));
        public bool Equals(Point o) => X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is Point p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Point a, Point b) => a.Equals(b);
        public static bool operator !=(Point a, Point b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{{X={X} Y={Y}}}");
    }

    public struct Size : IEquatable<Size>
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public static readonly Size Zero = new Size();
        public bool IsZero => Width == 0 && Height == 0;
        public bool Equals(Size o) => Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Size s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public static bool operator ==(Size a, Size b) => a.Equals(b);
        public static bool operator !=(Size a, Size b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{{Width={Width} Height={Height}}}");
    }

    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public Rectangle(Point loc, Size sz) : this(loc.X, loc.Y, sz.Width, sz.Height) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public static readonly Rectangle Zero = new Rectangle();
        public static Rectangle FromLTRB(double left, double top, double right, double bottom) => new Rectangle(left, top, right - left, bottom - top);
        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;
        public Point Location => new Point(X, Y);
        public Size Size => new Size(Width, Height);
        public Point Center => new Point(X + Width / 2, Y + Height / 2);
        public bool IsEmpty => Width <= 0 || Height <= 0;
        public bool Contains(Point p) => p.X >= X && p.X <= Right && p.Y >= Y && p.Y <= Bottom;
        public bool Contains(double x, double y) => Contains(new Point(x, y));
        public bool Equals(Rectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);
        public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{{X={X} Y={Y} Width={Width} Height={Height}}}");
    }

    public struct Font
    {
        public string FontFamily { get; private set; }
        public double FontSize { get; private set; }
        public NamedSize NamedSize { get; private set; }
        public FontAttributes FontAttributes { get; private set; }
        public bool IsDefault => FontFamily == null && FontSize == 0 && NamedSize == NamedSize.Default && FontAttributes == FontAttributes.None;
        public static Font Default => default(Font);
        public static Font SystemFontOfSize(double size, FontAttributes attributes = FontAttributes.None) => new Font { FontSize = size, FontAttributes = attributes };
        public static Font SystemFontOfSize(NamedSize size, FontAttributes attributes = FontAttributes.None) => new Font { NamedSize = size, FontSize = Device.GetNamedSize(size, typeof(Label)), FontAttributes = attributes };
        public static Font OfSize(string name, double size) => new Font { FontFamily = name, FontSize = size };
        public Font WithSize(double size) { var f = this; f.FontSize = size; return f; }
        public Font WithAttributes(FontAttributes a) { var f = this; f.FontAttributes = a; return f; }
    }

    public class Keyboard
    {
        readonly string _name;
        internal Keyboard(string name) { _name = name; }
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Plain { get; } = new Keyboard("Plain");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Url { get; } = new Keyboard("Url");
        /// <summary>
        /// This returns a plain Keyboard whose only trace of the flags is its name. Xamarin.Forms
        /// returns a CustomKeyboard that exposes the flags.
        /// </summary>
        public static Keyboard Create(KeyboardFlags flags) => new Keyboard("Custom:" + flags);
        public override string ToString() => _name;
    }

    public class Easing
    {
        readonly Func<double, double> _f;
        public Easing(Func<double, double> easingFunc) { _f = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc)); }
        public double Ease(double v) => _f(v);
        public static implicit operator Easing(Func<double, double> func) => new Easing(func);
        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
        public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0, 3.0) + 1.0);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2.0, 3.0) / 2.0 : (Math.Pow((x - 1) * 2.0, 3.0) + 2.0) / 2.0);
        public static readonly Easing BounceOut = new Easing(x => x < 0.36 ? 7.5625 * x * x : x < 0.73 ? 7.5625 * (x -= 0.545) * x + 0.75 : x < 0.9 ? 7.5625 * (x -= 0.818) * x + 0.9375 : 7.5625 * (x -= 0.955) * x + 0.984375);
        public static readonly Easing BounceIn = new Easing(x => 1.0 - BounceOut.Ease(1 - x));
        public static readonly Easing SpringIn = new Easing(x => x * x * ((1.70158 + 1) * x - 1.70158));
        public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);
    }

    public class ElementEventArgs : EventArgs { public ElementEventArgs(Element element) { Element = element; } public Element Element { get; } }
    public class FocusEventArgs : EventArgs { public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; } public bool IsFocused { get; } public VisualElement VisualElement { get; } }
    public class TextChangedEventArgs : EventArgs { public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; } public string NewTextValue { get; } public string OldTextValue { get; } }
    public class ToggledEventArgs : EventArgs { public ToggledEventArgs(bool value) { Value = value; } public bool Value { get; } }
    public class CheckedChangedEventArgs : EventArgs { public CheckedChangedEventArgs(bool value) { Value = value; } public bool Value { get; } }
    public class DateChangedEventArgs : EventArgs { public DateChangedEventArgs(DateTime oldDate, DateTime newDate) { OldDate = oldDate; NewDate = newDate; } public DateTime NewDate { get; } public DateTime OldDate { get; } }
    public class ValueChangedEventArgs : EventArgs { public ValueChangedEventArgs(double oldValue, double newValue) { OldValue = oldValue; NewValue = newValue; } public double NewValue { get; } public double OldValue { get; } }
    public class TappedEventArgs : EventArgs { public TappedEventArgs(object parameter) { Parameter = parameter; } public object Parameter { get; } }
    public class SelectedItemChangedEventArgs : EventArgs { public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; } public object SelectedItem { get; } public int SelectedItemIndex { get; } }
    public class ItemTappedEventArgs : EventArgs { public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; } public object Group { get; } public object Item { get; } public int ItemIndex { get; } }
    public class ItemVisibilityEventArgs : EventArgs { public ItemVisibilityEventArgs(object item, int itemIndex) { Item = item; ItemIndex = itemIndex; } public object Item { get; } public int ItemIndex { get; } }
    public class ScrolledEventArgs : EventArgs { public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; } public double ScrollX { get; } public double ScrollY { get; } }
    public class NavigationEventArgs : EventArgs { public NavigationEventArgs(Page page) { Page = page; } public Page Page { get; } }
    public class ModalEventArgs : EventArgs { public ModalEventArgs(Page modal) { Modal = modal; } public Page Modal { get; } }
    public class ModalPushedEventArgs : ModalEventArgs { public ModalPushedEventArgs(Page modal) : base(modal) { } }
    public class ModalPoppedEventArgs : ModalEventArgs { public ModalPoppedEventArgs(Page modal) : base(modal) { } }
    public class AppThemeChangedEventArgs : EventArgs { public AppThemeChangedEventArgs(OSAppTheme appTheme) { RequestedTheme = appTheme; } public OSAppTheme RequestedTheme { get; } }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromResource(string resource, Assembly sourceAssembly = null)
        {
            sourceAssembly ??= Assembly.GetCallingAssembly();
            return new StreamImageSource { ResourceId = resource, Stream = _ => Task.FromResult(sourceAssembly.GetManifestResourceStream(resource)) };
        }
        public static ImageSource FromResource(string resource, Type resolvingType) => FromResource(resource, resolvingType.Assembly);
        public static implicit operator ImageSource(string source) => source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var u) && (u.Scheme == "http" || u.Scheme == "https") ? FromUri(u) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
        public virtual Task<bool> Cancel() => Task.FromResult(false);
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource));
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
        public override string ToString() => "File: " + File;
    }

    public class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        internal string ResourceId;
        public override bool IsEmpty => Stream == null;
        public override string ToString() => ResourceId != null ? "Resource: " + ResourceId : "Stream";
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }
        public bool CachingEnabled { get; set; } = true;
        public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
        public override bool IsEmpty => Uri == null;
        public override string ToString() => "Uri: " + Uri;
    }

    public abstract class TypeConverter
    {
        public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);
        public virtual object ConvertFromInvariantString(string value) => throw new NotImplementedException();
        public virtual string ConvertToInvariantString(object value) => value?.ToString();
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) { ConverterTypeName = type.AssemblyQualifiedName; }
        public TypeConverterAttribute(string typeName) { ConverterTypeName = typeName; }
        public string ConverterTypeName { get; }
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => (ImageSource)value;
    }
}
