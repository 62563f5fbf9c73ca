// Stand-in for Syncfusion.Buttons.XForms: SfSegmentedControl holds its segments and the selected one, raising SelectionChanged; nothing is drawn.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; internal set; }
        public object Value { get; internal set; }
    }

    public class SfSegmentItem : BindableObject
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfSegmentItem), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public override string ToString() => Text;
    }

    public class SelectionIndicatorSettings : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SelectionIndicatorSettings), 3d);
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    /// <summary>
    /// Draws nothing, so the visual properties below are only stored; Syncfusion's control renders
    /// the segments and selects one when the user taps it, whereas here SelectedIndex moves only
    /// when code sets it.
    /// </summary>
    public class SfSegmentedControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(SfSegmentedControl), null,
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).ItemsChanged());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1,
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).SelectionMoved((int)n));
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfSegmentedControl), null);
        public static readonly BindableProperty VisibleSegmentsCountProperty = BindableProperty.Create(nameof(VisibleSegmentsCount), typeof(int), typeof(SfSegmentedControl), 0);
        public static readonly BindableProperty SegmentHeightProperty = BindableProperty.Create(nameof(SegmentHeight), typeof(double), typeof(SfSegmentedControl), 40d);
        public static readonly BindableProperty SegmentWidthProperty = BindableProperty.Create(nameof(SegmentWidth), typeof(double), typeof(SfSegmentedControl), 0d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfSegmentedControl), 0d);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(SfSegmentedControl), 1d);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);
        public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);
        public static readonly BindableProperty SelectionTextColorProperty = BindableProperty.Create(nameof(SelectionTextColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);
        public static readonly BindableProperty SegmentBackgroundColorProperty = BindableProperty.Create(nameof(SegmentBackgroundColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfSegmentedControl), 14d);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem => ItemAt(SelectedIndex);
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }
        public int VisibleSegmentsCount { get => (int)GetValue(VisibleSegmentsCountProperty); set => SetValue(VisibleSegmentsCountProperty, value); }
        public double SegmentHeight { get => (double)GetValue(SegmentHeightProperty); set => SetValue(SegmentHeightProperty, value); }
        public double SegmentWidth { get => (double)GetValue(SegmentWidthProperty); set => SetValue(SegmentWidthProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
        public Color SelectionTextColor { get => (Color)GetValue(SelectionTextColorProperty); set => SetValue(SelectionTextColorProperty, value); }
        public Color SegmentBackgroundColor { get => (Color)GetValue(SegmentBackgroundColorProperty); set => SetValue(SegmentBackgroundColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        object ItemAt(int index)
        {
            var items = ItemsSource;
            return items != null && index >= 0 && index < items.Count ? items[index] : null;
        }

        void ItemsChanged()
        {
            var items = ItemsSource;
            if (SelectedIndex >= (items?.Count ?? 0))
                SelectedIndex = -1;
            OnPropertyChanged(nameof(SelectedItem));
        }

        void SelectionMoved(int index)
        {
            OnPropertyChanged(nameof(SelectedItem));
            if (index >= 0)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Index = index, Value = ItemAt(index) });
        }
    }
}
