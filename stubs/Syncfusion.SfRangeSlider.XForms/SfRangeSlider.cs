// Stand-in for Syncfusion.SfRangeSlider.XForms: SfRangeSlider keeps its range and value, moving the thumb snaps and raises ValueChanging; nothing is drawn.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRangeSlider.XForms
{
    public enum Orientation { Horizontal, Vertical }
    public enum SnapsTo { None, Ticks, StepValues }
    public enum LabelPlacement { TopLeft, BottomRight }
    public enum TickPlacement { None, TopLeft, BottomRight, Inline, Outside }
    public enum ToolTipPlacement { None, TopLeft, BottomRight }
    public enum ValuePlacement { TopLeft, BottomRight }

    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(double value) { Value = value; }
        public double Value { get; }
    }

    public class SfRangeSlider : View
    {
        static BindableProperty P<T>(string name, T def) => BindableProperty.Create(name, typeof(T), typeof(SfRangeSlider), def);

        public static readonly BindableProperty MinimumProperty = P(nameof(Minimum), 0d);
        public static readonly BindableProperty MaximumProperty = P(nameof(Maximum), 100d);
        public static readonly BindableProperty ValueProperty = P(nameof(Value), 0d);
        public static readonly BindableProperty StepFrequencyProperty = P(nameof(StepFrequency), 1d);
        public static readonly BindableProperty TickFrequencyProperty = P(nameof(TickFrequency), 1d);
        public static readonly BindableProperty TrackThicknessProperty = P(nameof(TrackThickness), 4d);
        public static readonly BindableProperty OrientationProperty = P(nameof(Orientation), Orientation.Horizontal);
        public static readonly BindableProperty SnapsToProperty = P(nameof(SnapsTo), SnapsTo.None);
        public static readonly BindableProperty LabelPlacementProperty = P(nameof(LabelPlacement), LabelPlacement.TopLeft);
        public static readonly BindableProperty TickPlacementProperty = P(nameof(TickPlacement), TickPlacement.TopLeft);
        public static readonly BindableProperty ToolTipPlacementProperty = P(nameof(ToolTipPlacement), ToolTipPlacement.None);
        public static readonly BindableProperty ValuePlacementProperty = P(nameof(ValuePlacement), ValuePlacement.TopLeft);
        /// <summary>
        /// ShowRange is only stored: this stub has a single Value and no RangeStart or RangeEnd, so
        /// it cannot hold a range, unlike Syncfusion's SfRangeSlider, where those two properties
        /// give the selected range.
        /// </summary>
        public static readonly BindableProperty ShowRangeProperty = P(nameof(ShowRange), true);
        public static readonly BindableProperty ShowValueLabelProperty = P(nameof(ShowValueLabel), true);
        public static readonly BindableProperty ShowCustomLabelProperty = P(nameof(ShowCustomLabel), false);
        public static readonly BindableProperty KnobColorProperty = P(nameof(KnobColor), Color.Default);
        public static readonly BindableProperty LabelColorProperty = P(nameof(LabelColor), Color.Default);
        public static readonly BindableProperty TrackColorProperty = P(nameof(TrackColor), Color.Default);
        public static readonly BindableProperty TrackSelectionColorProperty = P(nameof(TrackSelectionColor), Color.Default);

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double StepFrequency { get => (double)GetValue(StepFrequencyProperty); set => SetValue(StepFrequencyProperty, value); }
        public double TickFrequency { get => (double)GetValue(TickFrequencyProperty); set => SetValue(TickFrequencyProperty, value); }
        public double TrackThickness { get => (double)GetValue(TrackThicknessProperty); set => SetValue(TrackThicknessProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public SnapsTo SnapsTo { get => (SnapsTo)GetValue(SnapsToProperty); set => SetValue(SnapsToProperty, value); }
        public LabelPlacement LabelPlacement { get => (LabelPlacement)GetValue(LabelPlacementProperty); set => SetValue(LabelPlacementProperty, value); }
        public TickPlacement TickPlacement { get => (TickPlacement)GetValue(TickPlacementProperty); set => SetValue(TickPlacementProperty, value); }
        public ToolTipPlacement ToolTipPlacement { get => (ToolTipPlacement)GetValue(ToolTipPlacementProperty); set => SetValue(ToolTipPlacementProperty, value); }
        public ValuePlacement ValuePlacement { get => (ValuePlacement)GetValue(ValuePlacementProperty); set => SetValue(ValuePlacementProperty, value); }
        public bool ShowRange { get => (bool)GetValue(ShowRangeProperty); set => SetValue(ShowRangeProperty, value); }
        public bool ShowValueLabel { get => (bool)GetValue(ShowValueLabelProperty); set => SetValue(ShowValueLabelProperty, value); }
        public bool ShowCustomLabel { get => (bool)GetValue(ShowCustomLabelProperty); set => SetValue(ShowCustomLabelProperty, value); }
        public Color KnobColor { get => (Color)GetValue(KnobColorProperty); set => SetValue(KnobColorProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public Color TrackColor { get => (Color)GetValue(TrackColorProperty); set => SetValue(TrackColorProperty, value); }
        public Color TrackSelectionColor { get => (Color)GetValue(TrackSelectionColorProperty); set => SetValue(TrackSelectionColorProperty, value); }

        public event EventHandler<ValueEventArgs> ValueChanging;

        // What a finger dragging the thumb does: clamp, snap, set, and tell the listeners.
        public void MoveThumb(double value)
        {
            if (!IsEnabled)
                return;
            double min = Math.Min(Minimum, Maximum), max = Math.Max(Minimum, Maximum);
            value = Math.Clamp(value, min, max);
            double step = SnapsTo == SnapsTo.StepValues ? StepFrequency : SnapsTo == SnapsTo.Ticks ? TickFrequency : 0;
            if (step > 0)
                value = Math.Clamp(min + Math.Round((value - min) / step) * step, min, max);
            Value = value;
            ValueChanging?.Invoke(this, new ValueEventArgs(value));
        }
    }
}
