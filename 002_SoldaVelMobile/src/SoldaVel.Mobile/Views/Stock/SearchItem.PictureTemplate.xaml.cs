/*
 * Builds, in code, the list row for the SearchItem page: a ViewCell whose framed two-column grid
 * shows the bound item's CODE and NAME on the left and a Switch on the right. Each call to
 * LoadDataTemplate returns a new, separate row. The row's styles are looked up by key in the
 * page's resources, falling back to the application's. Each switch's Toggled event goes to the
 * page through the root field, which must be set before the first call.
 */
using SoldaVel.Mobile.CustomControls;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SoldaVel.Mobile.Views.Stock
{
    public partial class SearchItem : mCntPage
    {
        private sealed partial class lg {
            /// <summary>
            /// Page whose resources and Toggled handler each row uses; if it is null,
            /// LoadDataTemplate throws at the first style lookup.
            /// </summary>
            internal SearchItem root;

            internal object LoadDataTemplate() {
                // Page resources win over application ones; a key found in neither, or holding a
                // non-Style value, yields null, which leaves that control with its default style.
                Style FindStyle(string key) {
                    if (root.Resources.TryGetValue(key, out var value)) {
                        return value as Style;
                    }
                    if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                        return value as Style;
                    }
                    return null;
                }

                var lblCode = new Label {
                    Style = FindStyle("stlLeftLabelMicro"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                lblCode.SetBinding(Label.TextProperty, new Binding("CODE"));
                // Set as a dynamic resource so the code text's colour follows later changes to
                // that key.
                lblCode.SetDynamicResource(Label.TextColorProperty, "MaroonWhiteSmokeColor");

                var lblName = new Label {
                    FontAttributes = FontAttributes.Bold,
                    Style = FindStyle("stlLeftLabelMicro"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };
                lblName.SetBinding(Label.TextProperty, new Binding("NAME"));

                var textStack = new StackLayout {
                    Orientation = StackOrientation.Vertical
                };
                Grid.SetColumn(textStack, 0);
                textStack.Children.Add(lblCode);
                textStack.Children.Add(lblName);

                var rbSelectForPicture = new Switch {
                    StyleId = "rbSelectForPicture",
                    IsToggled = false
                };
                rbSelectForPicture.Toggled += root.rbSelectForPicture_Toggled;
                // Binding "." gives the switch the row's own item as its BindingContext, so the
                // handler can reach that item through the sender.
                rbSelectForPicture.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
                Grid.SetColumn(rbSelectForPicture, 1);

                var grid = new Grid();
                // The 8* and 2* widths split the row 80/20: on a 300-unit-wide grid the text gets
                // 240 and the switch 60.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.Children.Add(textStack);
                grid.Children.Add(rbSelectForPicture);

                var frame = new Frame {
                    Style = FindStyle("stlFrame"),
                    Padding = new Thickness(10.0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = grid
                };

                // The 1-unit padding keeps a small gap between adjacent framed rows.
                var cellStack = new StackLayout {
                    Padding = new Thickness(1.0)
                };
                cellStack.Children.Add(frame);

                var viewCell = new ViewCell {
                    View = cellStack
                };
                return viewCell;
            }
        }
    }
}
