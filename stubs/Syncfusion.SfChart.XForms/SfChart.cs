// Stand-in for Syncfusion.SfChart.XForms: SfChart holds its title, axes, series and their data points; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum ChartColorPalette { Metro, Custom, Natural, Pineapple, TomatoSpectrum, Brights, None }
    public enum ZoomMode { X, Y, XY }

    public class ChartTitle : BindableObject
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartTitle), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ChartTitle), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ChartTitle), 14d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(ChartTitle), FontAttributes.None);
        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(ChartTitle), TextAlignment.Center);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }
    }

    public class ChartAxisTitle : ChartTitle { }

    /// <summary>
    /// ChartLegend has no members in this stub, unlike Syncfusion's, which holds legend settings
    /// such as IsVisible; a legend set on the chart here only receives the chart's BindingContext.
    /// </summary>
    public class ChartLegend : BindableObject { }

    public abstract class ChartAxis : BindableObject
    {
        public static readonly BindableProperty LabelRotationAngleProperty = BindableProperty.Create(nameof(LabelRotationAngle), typeof(double), typeof(ChartAxis), 0d);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartAxisTitle), typeof(ChartAxis), null);
        public double LabelRotationAngle { get => (double)GetValue(LabelRotationAngleProperty); set => SetValue(LabelRotationAngleProperty, value); }
        public ChartAxisTitle Title { get => (ChartAxisTitle)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    }

    /// <summary>
    /// Both axis types are empty in this stub, unlike Syncfusion's, where for example NumericalAxis
    /// has Minimum, Maximum and Interval; only the label rotation angle and title from ChartAxis
    /// are kept.
    /// </summary>
    public class CategoryAxis : ChartAxis { }
    public class NumericalAxis : ChartAxis { }

    public abstract class ChartBehavior : BindableObject { }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public static readonly BindableProperty EnableSelectionZoomingProperty = BindableProperty.Create(nameof(EnableSelectionZooming), typeof(bool), typeof(ChartZoomPanBehavior), false);
        public static readonly BindableProperty ZoomModeProperty = BindableProperty.Create(nameof(ZoomMode), typeof(ZoomMode), typeof(ChartZoomPanBehavior), ZoomMode.XY);
        public bool EnableSelectionZooming { get => (bool)GetValue(EnableSelectionZoomingProperty); set => SetValue(EnableSelectionZoomingProperty, value); }
        public ZoomMode ZoomMode { get => (ZoomMode)GetValue(ZoomModeProperty); set => SetValue(ZoomModeProperty, value); }
    }

    public class ChartColorCollection : List<Color> { }

    public class ChartColorModel : BindableObject
    {
        public static readonly BindableProperty PaletteProperty = BindableProperty.Create(nameof(Palette), typeof(ChartColorPalette), typeof(ChartColorModel), ChartColorPalette.Metro);
        public static readonly BindableProperty CustomBrushesProperty = BindableProperty.Create(nameof(CustomBrushes), typeof(ChartColorCollection), typeof(ChartColorModel), null);
        public ChartColorPalette Palette { get => (ChartColorPalette)GetValue(PaletteProperty); set => SetValue(PaletteProperty, value); }
        public ChartColorCollection CustomBrushes { get => (ChartColorCollection)GetValue(CustomBrushesProperty); set => SetValue(CustomBrushesProperty, value); }
    }

    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, double yValue) { XValue = xValue; YValue = yValue; }
        public object XValue { get; set; }
        public double YValue { get; set; }
        public override string ToString() => XValue + ": " + YValue;
    }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(ChartSeries), null);
        public static readonly BindableProperty EnableTooltipProperty = BindableProperty.Create(nameof(EnableTooltip), typeof(bool), typeof(ChartSeries), false);
        public static readonly BindableProperty EnableAnimationProperty = BindableProperty.Create(nameof(EnableAnimation), typeof(bool), typeof(ChartSeries), false);
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(ChartSeries), 1d);
        public static readonly BindableProperty TooltipTemplateProperty = BindableProperty.Create(nameof(TooltipTemplate), typeof(DataTemplate), typeof(ChartSeries), null);
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public bool EnableTooltip { get => (bool)GetValue(EnableTooltipProperty); set => SetValue(EnableTooltipProperty, value); }
        public bool EnableAnimation { get => (bool)GetValue(EnableAnimationProperty); set => SetValue(EnableAnimationProperty, value); }
        public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
        public DataTemplate TooltipTemplate { get => (DataTemplate)GetValue(TooltipTemplateProperty); set => SetValue(TooltipTemplateProperty, value); }
    }

    public abstract class XyDataSeries : ChartSeries
    {
        public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(XyDataSeries), null);
        public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(XyDataSeries), null);
        public string XBindingPath { get => (string)GetValue(XBindingPathProperty); set => SetValue(XBindingPathProperty, value); }
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }

        // The points the chart would plot: each item's XBindingPath value against its YBindingPath value.
        public IList<ChartDataPoint> Points
        {
            get
            {
                var points = new List<ChartDataPoint>();
                if (ItemsSource == null)
                    return points;
                foreach (var item in ItemsSource)
                {
                    if (item is ChartDataPoint p)
                    {
                        points.Add(p);
                        continue;
                    }
                    var y = Read(item, YBindingPath);
                    points.Add(new ChartDataPoint(Read(item, XBindingPath), y == null ? double.NaN : Convert.ToDouble(y)));
                }
                return points;
            }
        }

        static object Read(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
                return null;
            foreach (var part in path.Split('.'))
            {
                if (item == null)
                    return null;
                if (item is IDictionary d)
                {
                    item = d.Contains(part) ? d[part] : null;
                    continue;
                }
                var t = item.GetType();
                var prop = t.GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                item = prop != null ? prop.GetValue(item) : t.GetField(part, BindingFlags.Public | BindingFlags.Instance)?.GetValue(item);
            }
            return item;
        }
    }

    public class ColumnSeries : XyDataSeries { }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }
    public class ChartBehaviorCollection : ObservableCollection<ChartBehavior> { }

    public class SfChart : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartTitle), typeof(SfChart), null,
            defaultValueCreator: b => new ChartTitle(), propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty LegendProperty = BindableProperty.Create(nameof(Legend), typeof(ChartLegend), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty PrimaryAxisProperty = BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty SecondaryAxisProperty = BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart), null,
            propertyChanged: (b, o, n) => ((SfChart)b).Adopt(n as BindableObject));
        public static readonly BindableProperty ColorModelProperty = BindableProperty.Create(nameof(ColorModel), typeof(ChartColorModel), typeof(SfChart), null);

        ChartSeriesCollection series;
        ChartBehaviorCollection behaviors;

        public SfChart()
        {
            Series = new ChartSeriesCollection();
            ChartBehaviors = new ChartBehaviorCollection();
        }

        public ChartTitle Title { get => (ChartTitle)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ChartLegend Legend { get => (ChartLegend)GetValue(LegendProperty); set => SetValue(LegendProperty, value); }
        public ChartAxis PrimaryAxis { get => (ChartAxis)GetValue(PrimaryAxisProperty); set => SetValue(PrimaryAxisProperty, value); }
        public ChartAxis SecondaryAxis { get => (ChartAxis)GetValue(SecondaryAxisProperty); set => SetValue(SecondaryAxisProperty, value); }
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }

        public ChartSeriesCollection Series
        {
            get => series;
            set => series = Watch(series, value);
        }

        public ChartBehaviorCollection ChartBehaviors
        {
            get => behaviors;
            set => behaviors = Watch(behaviors, value);
        }

        T Watch<T>(T old, T value) where T : IList, INotifyCollectionChanged
        {
            if (old != null)
                old.CollectionChanged -= ChildrenChanged;
            if (value != null)
            {
                value.CollectionChanged += ChildrenChanged;
                foreach (var item in value)
                    Adopt(item as BindableObject);
            }
            return value;
        }

        void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (var item in e.NewItems)
                    Adopt(item as BindableObject);
        }

        // Series, axes and titles are not elements, so they take the chart's BindingContext from it.
        void Adopt(BindableObject child)
        {
            if (child != null)
                SetInheritedBindingContext(child, BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Adopt(Title);
            Adopt(Legend);
            Adopt(PrimaryAxis);
            Adopt(SecondaryAxis);
            foreach (var s in Series ?? new ChartSeriesCollection())
                Adopt(s);
            foreach (var b in ChartBehaviors ?? new ChartBehaviorCollection())
                Adopt(b);
        }
    }
}
