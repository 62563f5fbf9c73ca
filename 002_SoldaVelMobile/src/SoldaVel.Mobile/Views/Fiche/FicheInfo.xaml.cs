/*
 * Builds the customer info page in code rather than XAML: an e-invoice image header, then a
 * scrollable column of rows that each pair a fixed title with a value bound to a property of the
 * page's BindingContext. Each row's frame and labels get their styles through FindStyle, which
 * looks in the page's resources and then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Xml.Serialization;

using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.CustomControls;

namespace SoldaVel.Mobile.Views.Fiche
{
	public partial class FicheInfo : mCntPage
	{
        /// <summary>
        /// Registered in the page's name scope under "imgEInvoice", so it can be found by that
        /// name.
        /// </summary>
        private StackLayout imgEInvoice;

		public FicheInfo()
		{
			InitializeComponent();
        }

        /// <summary>
        /// Page Resources is replaced with a dictionary holding only the converter, so the styles
        /// come from application resources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("strToUpper", new ConvertStringToUpper());
            Resources = resources;

            var pageLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            pageLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackColor");
            pageLayout.Padding = new Thickness(7, 10, 7, 0);

            imgEInvoice = new StackLayout { StyleId = "imgEInvoice" };
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("imgEInvoice", imgEInvoice);

            var invoiceImage = new Image
            {
                Source = ImageSource.FromFile("efatura.png"),
                HeightRequest = 40
            };
            var invoiceImageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            invoiceImageLayout.Children.Add(invoiceImage);

            var invoiceFrame = new Frame
            {
                Style = FindStyle("stlFrame"),
                Padding = new Thickness(12),
                Margin = new Thickness(0, 2, 0, 0),
                Content = invoiceImageLayout
            };
            imgEInvoice.Children.Add(invoiceFrame);
            pageLayout.Children.Add(imgEInvoice);

            var infoLayout = new StackLayout();
            AddInfoRow(infoLayout, "CARİ KODU", "CUSTOMERCODE", new Thickness(1));
            AddInfoRow(infoLayout, "ÜNVAN", "CUSTOMERNAME", new Thickness(1));
            AddInfoRow(infoLayout, "ADRES 1", "ADDRESS1", new Thickness(1));
            AddInfoRow(infoLayout, "ADRES 2", "ADDRESS2", new Thickness(1));
            AddInfoRow(infoLayout, "İLÇE", "TOWN", new Thickness(1));
            AddInfoRow(infoLayout, "İL", "CITY", new Thickness(1));
            AddInfoRow(infoLayout, "ÜLKE", "COUNTRY", new Thickness(1));
            AddInfoRow(infoLayout, "VERGİ DAİRESİ", "TAXOFFICE", new Thickness(1));
            AddInfoRow(infoLayout, "VERGİ / TCK NO", "TAXNUMBER", new Thickness(1));
            AddInfoRow(infoLayout, "E-MAİL", "EMAIL", new Thickness(1, 1, 1, 10));

            var scrollView = new ScrollView { Content = infoLayout };
            pageLayout.Children.Add(scrollView);

            Content = pageLayout;
        }

        private void AddInfoRow(StackLayout container, string title, string bindingPath, Thickness margin)
        {
            var rowLayout = new StackLayout { Margin = margin };

            var frame = new Frame
            {
                Style = FindStyle("stlFrame"),
                Padding = new Thickness(12)
            };

            var grid = new Grid();
            // Star widths 2:1:7 give the title 20%, the colon 10% and the value 70% of the row.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });

            var titleLabel = new Label { Text = title, Style = FindStyle("stlLeftLabelMicro") };
            Grid.SetColumn(titleLabel, 0);
            grid.Children.Add(titleLabel);

            var separatorLabel = new Label { Text = ":", Style = FindStyle("stlLeftLabelMicro") };
            Grid.SetColumn(separatorLabel, 1);
            grid.Children.Add(separatorLabel);

            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, bindingPath);
            valueLabel.Style = FindStyle("stlLeftLabelMicro");
            Grid.SetColumn(valueLabel, 2);
            grid.Children.Add(valueLabel);

            frame.Content = grid;
            rowLayout.Children.Add(frame);
            container.Children.Add(rowLayout);
        }

        private Style FindStyle(string key)
        {
            object value;
            // A key found here whose value isn't a Style returns null without checking the
            // application resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
	}
}
