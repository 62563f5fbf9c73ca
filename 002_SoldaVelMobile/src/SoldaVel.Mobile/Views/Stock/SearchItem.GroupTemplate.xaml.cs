/*
 * Builds the row template for a selectable item list on the SearchItem page. Each row stacks a
 * code label over a bold name label in a wide left column and puts a switch in a narrow right
 * column, all inside a styled frame. FindStaticStyle looks up styles in the page resources first,
 * then in the application resources.
 */
using SoldaVel.Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using ZXing.Mobile;

namespace SoldaVel.Mobile.Views.Stock
{
    public partial class SearchItem : mCntPage
    {
        private DataTemplate CreateSelectableItemTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets its own
            // labels and switch.
            return new DataTemplate(() =>
            {
                var lblCode = new Label
                {
                    Style = FindStaticStyle("stlLeftLabelMicro"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                lblCode.SetBinding(Label.TextProperty, "CODE");
                // This is a dynamic resource, so the colour follows later changes to that resource
                // entry, unlike the styles, which are looked up once.
                lblCode.SetDynamicResource(Label.TextColorProperty, "MaroonWhiteSmokeColor");

                var lblName = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    Style = FindStaticStyle("stlLeftLabelMicro"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };
                lblName.SetBinding(Label.TextProperty, "NAME");

                var textStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { lblCode, lblName }
                };
                Grid.SetColumn(textStack, 0);

                var rbSelect = new Switch
                {
                    IsToggled = false,
                    StyleId = "rbSelect"
                };
                rbSelect.Toggled += rbSelect_Toggled;
                // Binding the context to "." keeps the switch's BindingContext equal to the row's
                // item, so the Toggled handler can reach that item through the sender.
                rbSelect.SetBinding(BindableObject.BindingContextProperty, ".");
                Grid.SetColumn(rbSelect, 1);

                // Star widths of 8 and 2 split the row 80/20. For example, a 300-point row gives
                // 240 to the text and 60 to the switch.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                    }
                };
                grid.Children.Add(textStack);
                grid.Children.Add(rbSelect);

                var frame = new Frame
                {
                    Style = FindStaticStyle("stlFrame"),
                    Padding = new Thickness(10),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = grid
                };

                var container = new StackLayout
                {
                    Padding = new Thickness(1),
                    Children = { frame }
                };

                return new ViewCell { View = container };
            });
        }

        private Style FindStaticStyle(string key)
        {
            object value;
            // A page-level style overrides an application style with the same key. A non-Style
            // value under that key makes this return null rather than fall through to the
            // application lookup.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            // A null Style leaves the control with its default appearance.
            return null;
        }
    }
}
