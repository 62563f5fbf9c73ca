// Stand-in for Syncfusion.SfBusyIndicator.XForms: SfBusyIndicator keeps its busy state and look settings; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { Ball, Battery, DoubleCircle, ECG, Globe, HorizontalPulsingBox, MovieTimer, Print, Rectangle, RollingBall, SingleCircle, SlicedCircle, ZoomingTarget, Gear, Box }

    public class SfBusyIndicator : View
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicator), false);
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationTypes), typeof(SfBusyIndicator), AnimationTypes.Ball);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfBusyIndicator), 14d);
        public static readonly BindableProperty ViewBoxWidthProperty = BindableProperty.Create(nameof(ViewBoxWidth), typeof(double), typeof(SfBusyIndicator), 0d);
        public static readonly BindableProperty ViewBoxHeightProperty = BindableProperty.Create(nameof(ViewBoxHeight), typeof(double), typeof(SfBusyIndicator), 0d);
        public static readonly BindableProperty DurationProperty = BindableProperty.Create(nameof(Duration), typeof(double), typeof(SfBusyIndicator), 1d);

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public AnimationTypes AnimationType { get => (AnimationTypes)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public double ViewBoxWidth { get => (double)GetValue(ViewBoxWidthProperty); set => SetValue(ViewBoxWidthProperty, value); }
        public double ViewBoxHeight { get => (double)GetValue(ViewBoxHeightProperty); set => SetValue(ViewBoxHeightProperty, value); }
        public double Duration { get => (double)GetValue(DurationProperty); set => SetValue(DurationProperty, value); }
    }
}
