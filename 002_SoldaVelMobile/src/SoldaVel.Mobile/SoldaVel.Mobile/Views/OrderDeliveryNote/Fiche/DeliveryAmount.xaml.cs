/*
 * Builds in code the row template for a list of delivery lines: each row is a framed grid of
 * labels bound to stock code, warehouse, name, explanation and three amounts. CreateItemTemplate
 * assembles the view tree, CreateTemplateLabel makes each bound label, RegisterTemplateName
 * records every element in the row's name scope, and FindTemplateStyle resolves styles from the
 * page's resources and then the application's.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using SoldaVel.Mobile.CustomControls;
using Rg.Plugins.Popup.Services;

namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche
{
    public partial class DeliveryAmount : mCntPage
    {
        /// <summary>
        /// Each call returns a separate cell with its own NameScope, so names such as lblCode are
        /// registered once per cell and never clash across rows; registering a name twice in one
        /// scope would fail.
        /// </summary>
        private ViewCell CreateItemTemplate()
        {
            ViewCell viewItemList = new ViewCell();
            NameScope nameScope = new NameScope();
            NameScope.SetNameScope(viewItemList, nameScope);
            RegisterTemplateName(nameScope, "viewItemList", viewItemList);
            viewItemList.Appearing += viewItemList_Appearing;

            StackLayout stackMain = new StackLayout { Padding = new Thickness(1) };
            RegisterTemplateName(nameScope, "stackMain", stackMain);

            Frame frmMain = new Frame
            {
                Style = FindTemplateStyle("stlFrame"),
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            RegisterTemplateName(nameScope, "frmMain", frmMain);

            Grid grdMain = new Grid();
            RegisterTemplateName(nameScope, "grdMain", grdMain);
            // A single star column gives stackLabels the full width; with one column the weight 10
            // has no effect on layout.
            grdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

            StackLayout stackLabels = new StackLayout();
            RegisterTemplateName(nameScope, "stackLabels", stackLabels);
            Grid.SetColumn(stackLabels, 0);

            StackLayout stackLines = new StackLayout { Orientation = StackOrientation.Vertical };

            StackLayout stackCodes = new StackLayout { Orientation = StackOrientation.Horizontal };
            stackCodes.Children.Add(CreateTemplateLabel(nameScope, "lblCode", "STOCK_CODE", "Stok Kodu : {0}"));
            stackCodes.Children.Add(CreateTemplateLabel(nameScope, "lblWarehouse", "SOURCE_NAME", "Depo Kodu : {0}"));
            stackLines.Children.Add(stackCodes);

            stackLines.Children.Add(CreateTemplateLabel(nameScope, "lblName", "STOCK_NAME", "Stok Adı  : {0}"));
            stackLines.Children.Add(CreateTemplateLabel(nameScope, "lblExplain", "LINEEXP", "Açıklama : {0}"));

            StackLayout stackAmounts = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The N2 format shows two decimals with group separators, for example 1234.5 becomes
            // 1,234.50 under an en-US culture.
            stackAmounts.Children.Add(CreateTemplateLabel(nameScope, "lblAmount", "AMOUNT", "Miktar : {0:N2}"));
            stackAmounts.Children.Add(CreateTemplateLabel(nameScope, "lblDeliveryAmount", "SHIPPED_AMOUNT", "Teslim : {0:N2}"));
            // Kept in a variable so its text colour can be set to maroon, setting the remaining
            // amount apart from the other two.
            Label lblRemainingAmount = CreateTemplateLabel(nameScope, "lblRemainingAmount", "REMAINED_AMOUNT", "Kalan : {0:N2}");
            lblRemainingAmount.TextColor = Color.Maroon;
            stackAmounts.Children.Add(lblRemainingAmount);
            stackLines.Children.Add(stackAmounts);

            stackLabels.Children.Add(stackLines);
            grdMain.Children.Add(stackLabels);
            frmMain.Content = grdMain;
            stackMain.Children.Add(frmMain);
            viewItemList.View = stackMain;

            return viewItemList;
        }

        private Label CreateTemplateLabel(INameScope nameScope, string name, string path, string stringFormat)
        {
            Label label = new Label
            {
                Style = FindTemplateStyle("stlLeftLabelMicro"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            // The path resolves against the cell's BindingContext, the list item, and the value
            // fills the {0} slot of stringFormat.
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            RegisterTemplateName(nameScope, name, label);
            return label;
        }

        private static void RegisterTemplateName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // An existing StyleId is left alone; only an unset one takes the registered name.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private Style FindTemplateStyle(string key)
        {
            // Page resources take precedence; if the key is in neither dictionary, the application
            // indexer throws, and a non-Style value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return (Style)value;
            }
            return (Style)Application.Current.Resources[key];
        }
    }
}
