/*
 * Builds a customer's transaction menu page entirely in code rather than from markup. Eleven
 * tappable rows are stacked in a scroll view, covering invoices, orders, offers, waybills, visits,
 * collections and payments. Each row runs the handler it was built with. The list fills an
 * absolute layout, and a busy indicator is centred above it. Styles come from the page's
 * resources, or from the application's when the page lacks the key.
 */
using System;
using Lottie.Forms;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Services;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    public partial class DetailProcess : mCntPage
    {
        StackLayout stackMain, stackSalesInvoice, stackPurchInvoice, stackSalesOrder, stackPurchOrder, stackSalesOffer, stackPurchOffer, stackSalesWaybill, stackPurchWaybill, stackVisit, stackCollection, stackPayment;
        Label lblSalesInvoice, lblPurchInvoice, lblSalesWaybill, lblPurchWaybill;
        SfBusyIndicator indicator;

        /// <summary>
        /// The indicator is added to the root after the list, so it draws on top of it.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "İşlemler";

            lblSalesInvoice = new Label { Text = "SATIŞ FATURASI" };
            stackSalesInvoice = CreateProcessRow("invoiceMenu.png", lblSalesInvoice, SalesInvoice_Tapped);

            lblPurchInvoice = new Label { Text = "ALIŞ FATURASI" };
            stackPurchInvoice = CreateProcessRow("invoiceMenu.png", lblPurchInvoice, PurchInvoice_Tapped);

            stackSalesOrder = CreateProcessRow("orderMenu.png", new Label { Text = "SATIŞ SİPARİŞİ" }, SalesOrder_Tapped);
            stackPurchOrder = CreateProcessRow("orderMenu.png", new Label { Text = "ALIŞ SİPARİŞİ" }, PurchOrder_Tapped);

            stackSalesOffer = CreateProcessRow("OfferMenu.png", new Label { Text = "SATIŞ TEKLİFİ" }, SalesOffer_Tapped);
            stackPurchOffer = CreateProcessRow("OfferMenu.png", new Label { Text = "ALIM TEKLİFİ" }, PurchOffer_Tapped);

            lblSalesWaybill = new Label { Text = "SATIŞ İRSALİYESİ" };
            stackSalesWaybill = CreateProcessRow("stockMenu.png", lblSalesWaybill, SalesWaybill_Tapped);

            lblPurchWaybill = new Label { Text = "ALIŞ İRSALİYESİ" };
            stackPurchWaybill = CreateProcessRow("stockMenu.png", lblPurchWaybill, PurchWaybill_Tapped);

            stackVisit = CreateProcessRow("Visit.png", new Label { Text = "ZİYARET" }, Visit_Tapped);
            stackCollection = CreateProcessRow("collectionMenu.png", new Label { Text = "TAHSİLAT" }, Collection_Tapped);
            stackPayment = CreateProcessRow("collectionMenu.png", new Label { Text = "ÖDEME" }, Payment_Tapped);

            var itemsLayout = new StackLayout();
            itemsLayout.Children.Add(stackSalesInvoice);
            itemsLayout.Children.Add(stackPurchInvoice);
            itemsLayout.Children.Add(stackSalesOrder);
            itemsLayout.Children.Add(stackPurchOrder);
            itemsLayout.Children.Add(stackSalesOffer);
            itemsLayout.Children.Add(stackPurchOffer);
            itemsLayout.Children.Add(stackSalesWaybill);
            itemsLayout.Children.Add(stackPurchWaybill);
            itemsLayout.Children.Add(stackVisit);
            itemsLayout.Children.Add(stackCollection);
            itemsLayout.Children.Add(stackPayment);
            itemsLayout.Children.Add(new StackLayout { Margin = new Thickness(20) });

            stackMain = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(7, 10, 7, 0)
            };
            stackMain.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackColor");
            AbsoluteLayout.SetLayoutFlags(stackMain, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stackMain, new Rectangle(0, 0, 1, 1));
            stackMain.Children.Add(new ScrollView { Content = itemsLayout });

            indicator = new SfBusyIndicator { Style = FindStyle("stlIndicator") };
            AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(indicator, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            var root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(stackMain);
            root.Children.Add(indicator);

            Content = root;
        }

        /// <summary>
        /// The star widths split a row 1.5:7:1.5, so on 300 units icon, label and arrow get about
        /// 45, 210 and 45 before spacing.
        /// </summary>
        private StackLayout CreateProcessRow(string icon, Label label, EventHandler tapped)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });

            var iconImage = new Image
            {
                Source = icon,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(iconImage, 0);
            grid.Children.Add(iconImage);

            // This replaces any style the caller set on the label.
            label.Style = FindStyle("stlLeftLabelMicro");
            Grid.SetColumn(label, 1);
            grid.Children.Add(label);

            var arrowImage = new Image
            {
                Source = "arrowreportsMenu.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(arrowImage, 2);
            grid.Children.Add(arrowImage);

            var frame = new Frame
            {
                Style = FindStyle("stlFrame"),
                Padding = new Thickness(10)
            };
            // The tap is attached to the frame, so a tap anywhere on the card triggers the
            // handler.
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            frame.GestureRecognizers.Add(tap);
            frame.Content = grid;

            var stack = new StackLayout { Margin = new Thickness(1) };
            stack.Children.Add(frame);
            return stack;
        }

        private Style FindStyle(string key)
        {
            object value;
            // Page-level resources take precedence over application ones.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (Style)value;
            // A key missing from both dictionaries makes this indexer throw, and a value that is
            // not a Style fails the cast.
            return (Style)Application.Current.Resources[key];
        }
    }
}
