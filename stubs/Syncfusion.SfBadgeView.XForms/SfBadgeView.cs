// Stand-in for Syncfusion.SfBadgeView.XForms: SfBadgeView wraps content and keeps a badge text; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView), null);
        public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
    }
}
