// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): layouts as plain containers (Stack, Grid, Absolute, Relative, Scroll, ContentView, Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Gives the layout types their bindable properties and child lists but arranges nothing.
    /// Unlike Xamarin.Forms, no layout pass runs here, so StackLayout, Grid and AbsoluteLayout
    /// never position their children, and only RelativeLayout places them, in OnSizeAllocated.
    /// </summary>
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BP.Make<Layout>(nameof(Padding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BP.Make<Layout>(nameof(IsClippedToBounds), typeof(bool), false);
        public static readonly BindableProperty CascadeInputTransparentProperty = BP.Make<Layout>(nameof(CascadeInputTransparent), typeof(bool), true);
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }
        public IReadOnlyList<Element> Children => LogicalChildren;
        public event EventHandler LayoutChanged;
        /// <summary>
        /// This only raises LayoutChanged, while Xamarin.Forms runs a layout pass over the children
        /// here.
        /// </summary>
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
        /// <summary>
        /// This passes the full bounds from the origin and ignores Padding, which Xamarin.Forms
        /// subtracts before it calls LayoutChildren.
        /// </summary>
        protected void UpdateChildrenLayout() => LayoutChildren(0, 0, Width, Height);
        protected virtual void InvalidateLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// RaiseChild and LowerChild do nothing in this stub, while Xamarin.Forms moves the child
        /// to the top or bottom of the z-order.
        /// </summary>
        public void RaiseChild(View view) { }
        public void LowerChild(View view) { }
        /// <summary>
        /// This hands the region straight to Layout, without the margin and alignment options that
        /// Xamarin.Forms applies first.
        /// </summary>
        public static void LayoutChildIntoBoundingRegion(VisualElement child, Rectangle region) => child.Layout(region);
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementCollection<T> _children;
        protected Layout() { _children = new ElementCollection<T>(this, OnAdded, OnRemoved); }
        public new IList<T> Children => _children;
        protected virtual void OnAdded(T view) { }
        protected virtual void OnRemoved(T view) { }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BP.Make<StackLayout>(nameof(Orientation), typeof(StackOrientation), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BP.Make<StackLayout>(nameof(Spacing), typeof(double), 6d);
        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public abstract class DefinitionBase : BindableObject { }

    public sealed class ColumnDefinition : DefinitionBase
    {
        public static readonly BindableProperty WidthProperty = BP.Make<ColumnDefinition>(nameof(Width), typeof(GridLength), GridLength.Star);
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        /// <summary>
        /// No layout pass runs in this stub, so ActualWidth here and ActualHeight below keep their
        /// default of zero, unlike Xamarin.Forms, where layout sets them.
        /// </summary>
        public double ActualWidth { get; internal set; }
    }

    public sealed class RowDefinition : DefinitionBase
    {
        public static readonly BindableProperty HeightProperty = BP.Make<RowDefinition>(nameof(Height), typeof(GridLength), GridLength.Star);
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
        public double ActualHeight { get; internal set; }
    }

    public class DefinitionCollection<T> : ObservableCollection<T> where T : BindableObject { }
    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition> { }
    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BP.Make<Grid>(nameof(RowSpacing), typeof(double), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BP.Make<Grid>(nameof(ColumnSpacing), typeof(double), 6d);
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null, defaultValueCreator: b => new ColumnDefinitionCollection());
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null, defaultValueCreator: b => new RowDefinitionCollection());
        readonly GridList _list;
        public Grid() { _list = new GridList(this); }

        public new IGridList<View> Children => _list;
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
            void Add(View view, int left, int right, int top, int bottom);
            void AddHorizontal(IEnumerable<View> views);
            void AddHorizontal(View view);
            void AddVertical(IEnumerable<View> views);
            void AddVertical(View view);
        }

        sealed class GridList : IGridList<View>
        {
            readonly Grid _g;
            public GridList(Grid g) { _g = g; }
            IList<View> L => ((Layout<View>)_g).Children;
            public View this[int index] { get => L[index]; set => L[index] = value; }
            public int Count => L.Count;
            public bool IsReadOnly => false;
            public void Add(View item) => L.Add(item);
            public void Add(View view, int left, int top) { SetColumn(view, left); SetRow(view, top); L.Add(view); }
            /// <summary>
            /// This stub has no range checks. Xamarin.Forms throws when left or top is negative, or
            /// when right is not past left or bottom is not past top, but here such input just
            /// stores a zero or negative span.
            /// </summary>
            public void Add(View view, int left, int right, int top, int bottom) { SetColumn(view, left); SetRow(view, top); SetColumnSpan(view, right - left); SetRowSpan(view, bottom - top); L.Add(view); }
            public void AddHorizontal(IEnumerable<View> views) { foreach (var v in views) AddHorizontal(v); }
            public void AddHorizontal(View view) { int c = L.Count == 0 ? 0 : L.Max(v => GetColumn(v) + GetColumnSpan(v)); Add(view, c, 0); }
            public void AddVertical(IEnumerable<View> views) { foreach (var v in views) AddVertical(v); }
            public void AddVertical(View view) { int r = L.Count == 0 ? 0 : L.Max(v => GetRow(v) + GetRowSpan(v)); Add(view, 0, r); }
            public void Clear() => L.Clear();
            public bool Contains(View item) => L.Contains(item);
            public void CopyTo(View[] array, int arrayIndex) => L.CopyTo(array, arrayIndex);
            public IEnumerator<View> GetEnumerator() => L.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
            public int IndexOf(View item) => L.IndexOf(item);
            public void Insert(int index, View item) => L.Insert(index, item);
            public bool Remove(View item) => L.Remove(item);
            public void RemoveAt(int index) => L.RemoveAt(index);
        }
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static double AutoSize => -1;
        readonly AbsList _list;
        public AbsoluteLayout() { _list = new AbsList(this); }
        public new IAbsoluteList<View> Children => _list;
        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);

        public interface IAbsoluteList<T> : IList<T> where T : View
        {
            void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
            void Add(View view, Point position);
        }

        sealed class AbsList : Collection<View>, IAbsoluteList<View>
        {
            public AbsList(AbsoluteLayout owner) : base(((Layout<View>)owner).Children) { }
            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None) { SetLayoutBounds(view, bounds); SetLayoutFlags(view, flags); Add(view); }
            public void Add(View view, Point position) { SetLayoutBounds(view, new Rectangle(position.X, position.Y, AutoSize, AutoSize)); Add(view); }
        }
    }

    public sealed class Constraint
    {
        internal Func<RelativeLayout, double> Measure;
        internal IEnumerable<View> RelativeTo = Enumerable.Empty<View>();
        public static Constraint Constant(double size) => new Constraint { Measure = p => size };
        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Constraint { Measure = measure };
        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure) => new Constraint { Measure = p => measure(p, view), RelativeTo = new[] { view } };
        /// <summary>
        /// RelativeTo stays empty here, whereas Xamarin.Forms fills it with the views the
        /// expression refers to.
        /// </summary>
        public static Constraint FromExpression(System.Linq.Expressions.Expression<Func<double>> expression) { var f = expression.Compile(); return new Constraint { Measure = p => f() }; }
        internal double Compute(RelativeLayout parent) => Measure(parent);
    }

    [ContentProperty("Children")]
    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        readonly RelList _list;
        public RelativeLayout() { _list = new RelList(this); }
        public new IRelativeList<View> Children => _list;
        public static Constraint GetXConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(XConstraintProperty);
        public static Constraint GetYConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(YConstraintProperty);
        public static Constraint GetWidthConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(WidthConstraintProperty);
        public static Constraint GetHeightConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(HeightConstraintProperty);
        public static void SetXConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(XConstraintProperty, value);
        public static void SetYConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(YConstraintProperty, value);
        public static void SetWidthConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(WidthConstraintProperty, value);
        public static void SetHeightConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(HeightConstraintProperty, value);

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            foreach (var v in ((Layout<View>)this).Children)
            {
                // A constraint that throws falls back to the default here instead of propagating.
                // Children are also taken in list order, with no ordering by the views their
                // constraints depend on, as Xamarin.Forms does.
                double C(Constraint c, double def) { try { return c == null ? def : c.Compute(this); } catch (Exception) { return def; } }
                v.Layout(new Rectangle(C(GetXConstraint(v), 0), C(GetYConstraint(v), 0), C(GetWidthConstraint(v), v.WidthRequest < 0 ? width : v.WidthRequest), C(GetHeightConstraint(v), v.HeightRequest < 0 ? height : v.HeightRequest)));
            }
        }

        public interface IRelativeList<T> : IList<T> where T : View
        {
            void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null);
        }

        sealed class RelList : Collection<View>, IRelativeList<View>
        {
            public RelList(RelativeLayout owner) : base(((Layout<View>)owner).Children) { }
            public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
            {
                SetXConstraint(view, xConstraint); SetYConstraint(view, yConstraint); SetWidthConstraint(view, widthConstraint); SetHeightConstraint(view, heightConstraint);
                base.Add(view);
            }
        }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BP.Make<ScrollView>(nameof(Content), typeof(View), null, (b, o, n) => ((ScrollView)b).SwapChild((View)o, (View)n));
        public static readonly BindableProperty OrientationProperty = BP.Make<ScrollView>(nameof(Orientation), typeof(ScrollOrientation), ScrollOrientation.Vertical);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BP.Make<ScrollView>(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BP.Make<ScrollView>(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), ScrollBarVisibility.Default);
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
        public event EventHandler<ScrolledEventArgs> Scrolled;
        internal void SwapChild(View o, View n) { RemoveLogicalChild(o); AddLogicalChild(n); }
        /// <summary>
        /// This sets the offsets and raises Scrolled at once, ignores animated and returns a
        /// finished task. Xamarin.Forms has the platform scroll and completes the task when
        /// scrolling ends.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated) { ScrollX = x; ScrollY = y; Scrolled?.Invoke(this, new ScrolledEventArgs(x, y)); return Task.CompletedTask; }
        /// <summary>
        /// This scrolls to the element's own Y, with X at zero, whatever position is given.
        /// Xamarin.Forms uses position to put the element at the start, center or end.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => ScrollToAsync(0, element is VisualElement v ? v.Y : 0, animated);
    }

    public class TemplatedView : Layout { }

    [ContentProperty("Content")]
    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BP.Make<ContentView>(nameof(Content), typeof(View), null, (b, o, n) => { var c = (ContentView)b; c.RemoveLogicalChild((View)o); c.AddLogicalChild((View)n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BP.Make<Frame>(nameof(BorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty HasShadowProperty = BP.Make<Frame>(nameof(HasShadow), typeof(bool), true);
        public static readonly BindableProperty CornerRadiusProperty = BP.Make<Frame>(nameof(CornerRadius), typeof(float), -1f);
        public Frame() { SetValueCore(PaddingProperty, new Thickness(20), Src.Default); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color OutlineColor { get => BorderColor; set => BorderColor = value; }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }
}
