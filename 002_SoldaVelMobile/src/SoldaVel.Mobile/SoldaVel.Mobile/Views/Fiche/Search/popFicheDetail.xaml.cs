/*
 * Builds, in code, the repeating row for a popup page: a ViewCell whose framed vertical stack
 * shows one line's stock code, quantities, name, prices, discount rates, net and currency values,
 * a note and order quantities. Every data label comes from CreateDetailLabel with one shared
 * style. That style and three value converters are fetched through GetResource, which checks the
 * page's own resources before the application's. Bindings name only a property path, so they
 * resolve against whatever BindingContext the cell receives. Each cell gets a private name scope
 * holding the cell and nine of its elements by name, and its Appearing event is wired to
 * viewDetail_Appearing.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche.Search
{
    public partial class popFicheDetail : PopupPage
    {
        /// <summary>
        /// Resource key for the text colour of "colored" labels; it is applied as a dynamic
        /// resource, so a later change to the resource under this key recolours those labels.
        /// </summary>
        private const string LineColorKey = "MaroonWhiteSmokeColor";

        /// <summary>
        /// Looks in the page's dictionary first, so a page-level entry overrides an
        /// application-level one with the same key. If neither has the key, the Application.Current
        /// indexer throws KeyNotFoundException instead of returning null.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Adds the element to the cell's own scope rather than the page's. StyleId is filled only
        /// when it is null, so a StyleId set earlier is kept.
        /// </summary>
        private static void RegisterDetailName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
                element.StyleId = name;
        }

        /// <summary>
        /// Every detail label shares the style, centred vertical expansion and start alignment.
        /// Bold and the dynamic line colour are opt-in, e.g. bold: true, colored: true for the
        /// stock code and quantity figures.
        /// </summary>
        private static Label CreateDetailLabel(Style style, bool bold = false, bool colored = false)
        {
            var label = new Label
            {
                Style = style,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            if (bold)
                label.FontAttributes = FontAttributes.Bold;
            if (colored)
                label.SetDynamicResource(Label.TextColorProperty, LineColorKey);
            return label;
        }

        /// <summary>
        /// Makes a fresh cell on each call with no shared state between cells. Resources are
        /// resolved here, so every key below must exist in the page or application dictionaries
        /// before the first cell is built.
        /// </summary>
        private ViewCell CreateDetailCell()
        {
            // The casts throw InvalidCastException if a resource under these keys holds a
            // different type. The lookups run once per cell, not once per label.
            var labelStyle = (Style)GetResource("stlLeftLabelMicro");
            var strFormat = (IValueConverter)GetResource("strFormat");
            var strFormatForUnit = (IValueConverter)GetResource("strFormatForUnit");
            var strFormatForTotal = (IValueConverter)GetResource("strFormatForTotal");

            var cell = new ViewCell();
            // A new scope per cell lets every row register the same names ("viewDetail",
            // "frameLine" and so on) without colliding, which one shared scope would not allow.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            // The handler is attached before any content exists and runs each time the cell
            // appears.
            cell.Appearing += viewDetail_Appearing;

            var content = new StackLayout { Orientation = StackOrientation.Vertical };

            var frameLine = new Frame
            {
                Style = (Style)GetResource("stlFrame"),
                Padding = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // code and quantities
            var stackCodeAmount = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblStockCode = CreateDetailLabel(labelStyle, bold: true, colored: true);
            // No Source is given, so STOCK_CODE is read from the cell's BindingContext. The text
            // after converterParameter is passed to the converter along with the value.
            lblStockCode.SetBinding(Label.TextProperty, new Binding("STOCK_CODE", converter: strFormat, converterParameter: "Kod"));
            stackCodeAmount.Children.Add(lblStockCode);
            // Plain labels holding only spaces act as spacers between the horizontal items and
            // take the default style.
            stackCodeAmount.Children.Add(new Label { Text = "  " });
            var lblAmount = CreateDetailLabel(labelStyle, bold: true, colored: true);
            lblAmount.SetBinding(Label.TextProperty, new Binding("AMOUNT", converter: strFormatForUnit, converterParameter: "Miktar"));
            stackCodeAmount.Children.Add(lblAmount);
            var lblUnitName = CreateDetailLabel(labelStyle, colored: true);
            lblUnitName.SetBinding(Label.TextProperty, new Binding("UNIT_NAME"));
            stackCodeAmount.Children.Add(lblUnitName);
            stackCodeAmount.Children.Add(new Label { Text = "  " });
            var lblAmount2 = CreateDetailLabel(labelStyle, bold: true, colored: true);
            // Second quantity and unit follow the same pattern as the first pair, using the same
            // unit converter with a different parameter.
            lblAmount2.SetBinding(Label.TextProperty, new Binding("AMOUNT2", converter: strFormatForUnit, converterParameter: "Miktar 2"));
            stackCodeAmount.Children.Add(lblAmount2);
            var lblUnitName2 = CreateDetailLabel(labelStyle, colored: true);
            lblUnitName2.SetBinding(Label.TextProperty, new Binding("UNIT_NAME2"));
            stackCodeAmount.Children.Add(lblUnitName2);
            content.Children.Add(stackCodeAmount);

            // name
            var stackName = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblStockName = CreateDetailLabel(labelStyle, bold: true);
            lblStockName.SetBinding(Label.TextProperty, new Binding("STOCK_NAME", converter: strFormat, converterParameter: "Adı"));
            stackName.Children.Add(lblStockName);
            stackName.Children.Add(new Label { Text = " " });
            content.Children.Add(stackName);

            // price and total
            var stackPrice = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblPrice = CreateDetailLabel(labelStyle);
            lblPrice.SetBinding(Label.TextProperty, new Binding("PRICE", converter: strFormatForTotal, converterParameter: "Fiyat"));
            stackPrice.Children.Add(lblPrice);
            var lblTotal = CreateDetailLabel(labelStyle);
            lblTotal.SetBinding(Label.TextProperty, new Binding("TOTAL", converter: strFormatForTotal, converterParameter: "Tutar"));
            stackPrice.Children.Add(lblTotal);
            content.Children.Add(stackPrice);

            // discount rates
            var stackDiscounts = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblDiscountTitle = CreateDetailLabel(labelStyle);
            // Fixed heading with no binding, so it reads the same on every row.
            lblDiscountTitle.Text = "İsk. 1 / 2 / 3 : ";
            stackDiscounts.Children.Add(lblDiscountTitle);
            var lblDisc1 = CreateDetailLabel(labelStyle);
            // Formatted by the binding's stringFormat, not a converter. A rate of 12.5 shows as
            // "%12.50" under a culture with a dot decimal separator, or "%12,50" where the
            // separator is a comma.
            lblDisc1.SetBinding(Label.TextProperty, new Binding("DISC1_RATE", stringFormat: "%{0:N2}"));
            stackDiscounts.Children.Add(lblDisc1);
            var lblSeparator1 = CreateDetailLabel(labelStyle);
            lblSeparator1.Text = " - ";
            stackDiscounts.Children.Add(lblSeparator1);
            var lblDisc2 = CreateDetailLabel(labelStyle);
            lblDisc2.SetBinding(Label.TextProperty, new Binding("DISC2_RATE", stringFormat: "%{0:N2}"));
            stackDiscounts.Children.Add(lblDisc2);
            var lblSeparator2 = CreateDetailLabel(labelStyle);
            lblSeparator2.Text = " - ";
            stackDiscounts.Children.Add(lblSeparator2);
            var lblDisc3 = CreateDetailLabel(labelStyle);
            lblDisc3.SetBinding(Label.TextProperty, new Binding("DISC3_RATE", stringFormat: "%{0:N2}"));
            stackDiscounts.Children.Add(lblDisc3);
            content.Children.Add(stackDiscounts);

            // total discount
            var stackTotalDiscount = new StackLayout();
            var lblDiscTotal = CreateDetailLabel(labelStyle);
            lblDiscTotal.SetBinding(Label.TextProperty, new Binding("DISC_TOTAL", converter: strFormatForTotal, converterParameter: "Toplam İskonto"));
            stackTotalDiscount.Children.Add(lblDiscTotal);
            content.Children.Add(stackTotalDiscount);

            // net price and net total
            var stackNetPrice = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblNetPrice = CreateDetailLabel(labelStyle);
            lblNetPrice.SetBinding(Label.TextProperty, new Binding("NET_PRICE", converter: strFormatForTotal, converterParameter: "Net Fiyat"));
            stackNetPrice.Children.Add(lblNetPrice);
            stackNetPrice.Children.Add(new Label { Text = "  " });
            var lblNetTotal = CreateDetailLabel(labelStyle);
            lblNetTotal.SetBinding(Label.TextProperty, new Binding("NET_TOTAL", converter: strFormatForTotal, converterParameter: "Net Tutar"));
            stackNetPrice.Children.Add(lblNetTotal);
            content.Children.Add(stackNetPrice);

            // currency price
            var stackCurrencyPrice = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblCurrencyPrice = CreateDetailLabel(labelStyle);
            lblCurrencyPrice.SetBinding(Label.TextProperty, new Binding("CURRENCYPRICE", converter: strFormatForTotal, converterParameter: "Döviz Fiyat"));
            stackCurrencyPrice.Children.Add(lblCurrencyPrice);
            var lblCurrencyCode = CreateDetailLabel(labelStyle);
            lblCurrencyCode.SetBinding(Label.TextProperty, new Binding("CURRENCYCODE"));
            stackCurrencyPrice.Children.Add(lblCurrencyCode);
            content.Children.Add(stackCurrencyPrice);

            // line note
            var stackLineExp = new StackLayout { IsVisible = false };
            var lblLineExp = CreateDetailLabel(labelStyle);
            lblLineExp.SetBinding(Label.TextProperty, new Binding("LINEEXP"));
            stackLineExp.Children.Add(lblLineExp);
            content.Children.Add(stackLineExp);

            // order quantities
            var stackOrderAmount = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
            var lblOrderAmount = CreateDetailLabel(labelStyle, bold: true, colored: true);
            lblOrderAmount.SetBinding(Label.TextProperty, new Binding("AMOUNT", converter: strFormatForUnit, converterParameter: "Miktar"));
            stackOrderAmount.Children.Add(lblOrderAmount);
            var lblOrderUnitName = CreateDetailLabel(labelStyle, colored: true);
            lblOrderUnitName.SetBinding(Label.TextProperty, new Binding("UNIT_NAME"));
            stackOrderAmount.Children.Add(lblOrderUnitName);
            var lblDeliveryAmount = CreateDetailLabel(labelStyle, bold: true, colored: true);
            lblDeliveryAmount.SetBinding(Label.TextProperty, new Binding("SHIPPED_AMOUNT", converter: strFormatForUnit, converterParameter: "Teslim"));
            stackOrderAmount.Children.Add(lblDeliveryAmount);
            stackOrderAmount.Children.Add(new Label { Text = "  " });
            var lblRemainingAmount = CreateDetailLabel(labelStyle, bold: true, colored: true);
            lblRemainingAmount.SetBinding(Label.TextProperty, new Binding("REMAINED_AMOUNT", converter: strFormatForUnit, converterParameter: "Kalan"));
            stackOrderAmount.Children.Add(lblRemainingAmount);
            content.Children.Add(stackOrderAmount);

            // The vertical stack goes into the frame only after every row has been added, so the
            // frame's single Content holds all rows.
            frameLine.Content = content;

            // The outer one-unit padding separates neighbouring rows' frames; the frame's own
            // padding of 5 sits inside it.
            var cellLayout = new StackLayout { Padding = 1 };
            cellLayout.Children.Add(frameLine);
            cell.View = cellLayout;

            // Registration runs after the tree is complete, and each name may appear only once per
            // scope because RegisterName rejects duplicates. The cell itself is registered as
            // "viewDetail".
            RegisterDetailName(nameScope, "viewDetail", cell);
            RegisterDetailName(nameScope, "frameLine", frameLine);
            RegisterDetailName(nameScope, "stackPrice", stackPrice);
            RegisterDetailName(nameScope, "stackTotalDiscount", stackTotalDiscount);
            RegisterDetailName(nameScope, "stackNetPrice", stackNetPrice);
            RegisterDetailName(nameScope, "stackCurrencyPrice", stackCurrencyPrice);
            RegisterDetailName(nameScope, "stackLineExp", stackLineExp);
            RegisterDetailName(nameScope, "stackOrderAmount", stackOrderAmount);
            RegisterDetailName(nameScope, "lblDeliveryAmount", lblDeliveryAmount);
            RegisterDetailName(nameScope, "lblRemainingAmount", lblRemainingAmount);

            // The caller receives the cell with its name scope attached, its Appearing handler
            // wired and no BindingContext yet.
            return cell;
        }
    }
}
