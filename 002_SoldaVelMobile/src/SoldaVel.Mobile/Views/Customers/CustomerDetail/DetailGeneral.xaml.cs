/*
 * Builds a customer-detail page in code, made of framed rows that pair a caption with a label
 * bound to a field of the inherited binding context. InitializeComponent creates the name scope
 * and stacks one CreateRow result per field inside a scroll view, then registers the balance row
 * and two value labels by name so later code can find them. Styles come from application resources
 * through GetStyle.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailGeneral : mCntPage
    {
        internal StackLayout stackCustomerBalance;
        internal Label lblBakiye, lblEfatura;

        public DetailGeneral()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The shared valueLabel out variable is overwritten by each row, so only the balance and
        /// e-invoice labels stay reachable, through fields.
        /// </summary>
        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this);
            if (nameScope == null)
            {
                nameScope = new NameScope();
            }
            NameScope.SetNameScope(this, nameScope);

            Resources = new ResourceDictionary();
            Resources.Add("strToUpper", new ConvertStringToUpper());
            Title = "Genel";

            var root = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackColor");
            root.Padding = new Thickness(7, 10, 7, 0);

            var content = new StackLayout();
            Label valueLabel;

            content.Children.Add(CreateRow("CARİ KODU", "CODE", out valueLabel));
            content.Children.Add(CreateRow("CARİ ÜNVANI", "DEFINITION_", out valueLabel));
            content.Children.Add(CreateRow("VERGİ DAİRE", "TAXOFFICE", out valueLabel));
            content.Children.Add(CreateRow("VERGİ/TCK NO", "TAXNR", out valueLabel));

            stackCustomerBalance = CreateRow("BAKİYE", "MAINBALANCE", out lblBakiye);
            content.Children.Add(stackCustomerBalance);

            content.Children.Add(CreateRow("E-FATURA", "CAREFATFLAG", out lblEfatura));
            content.Children.Add(CreateRow("TEMSİLCİ", "DELEGATECODE", out valueLabel));
            content.Children.Add(CreateRow("GRUP", "GROUPCODE", out valueLabel));
            content.Children.Add(CreateRow("SEKTÖR", "SECTORCODE", out valueLabel));
            content.Children.Add(CreateRow("BÖLGE", "AREACODE", out valueLabel));
            content.Children.Add(CreateRow("E-MAİL", "EMAIL", out valueLabel));

            RegisterName(nameScope, "stackCustomerBalance", stackCustomerBalance);
            RegisterName(nameScope, "lblBakiye", lblBakiye);
            RegisterName(nameScope, "lblEfatura", lblEfatura);

            var scroll = new ScrollView
            {
                Content = content
            };
            root.Children.Add(scroll);

            Content = root;
        }

        private StackLayout CreateRow(string title, string bindingPath, out Label valueLabel)
        {
            var grid = new Grid();
            // Star weights 2:1:7 give the caption 20%, the colon 10% and the value 70% of the row
            // width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });

            var titleLabel = new Label { Text = title, Style = GetStyle("stlLeftLabelMicro") };
            Grid.SetColumn(titleLabel, 0);
            grid.Children.Add(titleLabel);

            var separatorLabel = new Label { Text = ":", Style = GetStyle("stlLeftLabelMicro") };
            Grid.SetColumn(separatorLabel, 1);
            grid.Children.Add(separatorLabel);

            valueLabel = new Label();
            // No source is set, so the path resolves against the BindingContext inherited from the
            // page.
            valueLabel.SetBinding(Label.TextProperty, bindingPath);
            valueLabel.Style = GetStyle("stlLeftLabelMicro");
            Grid.SetColumn(valueLabel, 2);
            grid.Children.Add(valueLabel);

            var frame = new Frame
            {
                Style = GetStyle("stlFrame"),
                Padding = new Thickness(15),
                Content = grid
            };

            var row = new StackLayout
            {
                Margin = new Thickness(1)
            };
            row.Children.Add(frame);
            return row;
        }

        private static Style GetStyle(string key)
        {
            object value;
            // Gives null when there is no current application, the key is missing, or the resource
            // is not a Style; the label then keeps its default look.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // A StyleId that is already set is kept.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }
    }
}
