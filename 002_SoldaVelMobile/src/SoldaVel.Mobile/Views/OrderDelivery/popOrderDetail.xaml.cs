/*
 * Builds a popup page that stays open when its background is tapped, and provides a list-cell
 * template showing one order line's fields through bindings. CreateOrderLineTemplate assembles
 * each cell from labels made by CreateDetailLabel. Both methods get their styles from GetStyle.
 * Each cell registers stackMain, lblDeliveryAmount and lblRemainingAmount in its own name scope,
 * so code holding a cell can look them up by name.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery
{
	public partial class popOrderDetail : PopupPage
	{
        public popOrderDetail()
        {
            this.InitializeComponent();
            // With this off, tapping outside does not dismiss the popup, so code must close it.
            CloseWhenBackgroundIsClicked = false;
        }

        internal DataTemplate CreateOrderLineTemplate()
        {
            // The factory runs once for each cell created, so every cell gets fresh views rather
            // than shared instances.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                // Attaching a separate scope to each cell keeps the same names from colliding when
                // many cells exist.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var stackMain = new StackLayout { Orientation = StackOrientation.Vertical, StyleId = "stackMain" };
                nameScope.RegisterName("stackMain", stackMain);

                var codeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                codeRow.Children.Add(CreateDetailLabel("STOCK_CODE", "KOD : {0}", Color.Black, false));
                stackMain.Children.Add(codeRow);

                var nameRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                nameRow.Children.Add(CreateDetailLabel("STOCK_NAME", "ADI : {0}", Color.Black, false));
                stackMain.Children.Add(nameRow);

                var amountRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                amountRow.Children.Add(CreateDetailLabel("AMOUNT", "MİKTAR : {0}", Color.Maroon, true));
                // A null format shows the bound value as-is, with no prefix, right after the
                // amount label.
                amountRow.Children.Add(CreateDetailLabel("UNIT_NAME", null, Color.Maroon, false));

                var lblDeliveryAmount = CreateDetailLabel("SHIPPED_AMOUNT", "TESLİM : {0}", Color.Maroon, true);
                lblDeliveryAmount.StyleId = "lblDeliveryAmount";
                nameScope.RegisterName("lblDeliveryAmount", lblDeliveryAmount);
                amountRow.Children.Add(lblDeliveryAmount);

                var lblRemainingAmount = CreateDetailLabel("REMAINED_AMOUNT", "KALAN : {0}", Color.Maroon, true);
                lblRemainingAmount.StyleId = "lblRemainingAmount";
                nameScope.RegisterName("lblRemainingAmount", lblRemainingAmount);
                amountRow.Children.Add(lblRemainingAmount);
                stackMain.Children.Add(amountRow);

                var secondAmountRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                secondAmountRow.Children.Add(CreateDetailLabel("AMOUNT2", "MİKTAR 2 : {0}", Color.Maroon, true));
                secondAmountRow.Children.Add(CreateDetailLabel("UNIT_NAME2", null, Color.Maroon, false));
                stackMain.Children.Add(secondAmountRow);

                // If stlFrame is not found, GetStyle returns null and the frame keeps its default
                // look.
                var frame = new Frame
                {
                    Style = GetStyle("stlFrame"),
                    Padding = new Thickness(5),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = stackMain
                };

                var outer = new StackLayout { Padding = new Thickness(2) };
                outer.Children.Add(frame);

                cell.View = outer;
                return cell;
            });
        }

        private Label CreateDetailLabel(string path, string format, Color textColor, bool bold)
        {
            var label = new Label
            {
                Style = GetStyle("stlLeftLabelMicro"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = textColor
            };
            if (bold)
                label.FontAttributes = FontAttributes.Bold;
            // The path resolves against the cell's binding context. With format "KOD : {0}" and
            // STOCK_CODE "A1", the label shows "KOD : A1".
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
            return label;
        }

        private Style GetStyle(string key)
        {
            object value;
            // Page resources are checked first, so a page key overrides an application key. A key
            // found but not holding a Style returns null without falling back to application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            // A missing key yields null instead of throwing.
            return null;
        }
    }
}
