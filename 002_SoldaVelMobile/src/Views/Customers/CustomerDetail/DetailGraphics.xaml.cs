/*
 * Builds a customer-detail page of two Syncfusion charts from one eCustomerCard. The constructor
 * gives both charts the same title style and colour set, then binds each to a ChartConverter over
 * one of the card's lists. On each layout pass the page sizes the charts' two containers to seven
 * eighths of its height.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DetailGraphics : mCntPage
    {
        public DetailGraphics(eCustomerCard Detail)
        {
            InitializeComponent();
            Title = "Grafikler";
            Icon = "graphicsCard.png";

            // The title style and colour model below are repeated for ChartTop10Customers, so a
            // change to one chart's look needs the same edit in both blocks.
            ChartSalesPerMonth.Title.TextColor = Color.Maroon;
            ChartSalesPerMonth.Title.FontSize = 12;
            ChartSalesPerMonth.Title.FontAttributes = FontAttributes.Bold;
            ChartSalesPerMonth.Title.TextAlignment = TextAlignment.Center;
            ChartSalesPerMonth.ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel(){ Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Brights, CustomBrushes = new Syncfusion.SfChart.XForms.ChartColorCollection ()
            {     Color.Green, Color.FromRgb ( 255 , 55 , 00 ) , Color.Blue, Color.Gray,Color.Pink  } };

            ChartTop10Customers.Title.TextColor = Color.Maroon;
            ChartTop10Customers.Title.FontSize = 12;
            ChartTop10Customers.Title.FontAttributes = FontAttributes.Bold;
            ChartTop10Customers.Title.TextAlignment = TextAlignment.Center;
            ChartTop10Customers.ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel(){ Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Brights , CustomBrushes = new Syncfusion.SfChart.XForms.ChartColorCollection ()
            {     Color.Green, Color.FromRgb ( 255 , 55 , 00 ) , Color.Blue , Color.Gray,Color.Pink    } };

            // ChartTop10Customers gets the card's Top5Products list and ChartSalesPerMonth its
            // SalesPerMonth list, each wrapped in a ChartConverter of eCustomerLastPrice as the
            // binding context.
            ChartTop10Customers.BindingContext = new ChartConverter<eCustomerLastPrice>(Detail.Top5Products);
            ChartSalesPerMonth.BindingContext = new ChartConverter<eCustomerLastPrice>(Detail.SalesPerMonth);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                double d7 = height;
                // Each container gets the same share of the full page height, so a height of 800
                // gives each a request of 700.
                stackChartSalesPerMonth.HeightRequest = d7 * 7f / 8f;
                stackChartTop10Items.HeightRequest = d7 * 7f / 8f;

                base.OnSizeAllocated(width, height);
            }
            catch (Exception)
            {
            }
        }
    }
}
