/*
 * Shows two Syncfusion charts for one stock card: monthly sales and preferred customers. The
 * constructor gives both chart titles the same style and a five-colour custom palette, then binds
 * each chart to a ChartConverter over one list from the card. On every size change, each chart's
 * container is resized to a share of the page height.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockDetail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class sDetailGraphics : mCntPage
	{
		public sDetailGraphics(eStockCard Detail)
		{
            InitializeComponent ();

            this.Title = "Grafikler";
            this.Icon = (FileImageSource)"graphicsCard.png";

            ChartSalesPerMonth.Title.TextColor = Color.Maroon;
            ChartSalesPerMonth.Title.FontSize = 12;
            ChartSalesPerMonth.Title.FontAttributes = FontAttributes.Bold;
            ChartSalesPerMonth.Title.TextAlignment = TextAlignment.Center;
            // The same five brushes are repeated for the customers chart so both charts colour
            // their series alike.
            ChartSalesPerMonth.ColorModel = new ChartColorModel { Palette = ChartColorPalette.Custom, CustomBrushes = new ChartColorCollection() { Color.Green, Color.FromRgb(255,55,0), Color.Blue, Color.Red, Color.Gray } };

            ChartTop10Customers.Title.TextColor = Color.Maroon;
            ChartTop10Customers.Title.FontSize = 12;
            ChartTop10Customers.Title.FontAttributes = FontAttributes.Bold;
            ChartTop10Customers.Title.TextAlignment = TextAlignment.Center;
            ChartTop10Customers.ColorModel = new ChartColorModel { Palette = ChartColorPalette.Custom, CustomBrushes = new ChartColorCollection() { Color.Green, Color.FromRgb(255, 55, 0), Color.Blue, Color.Red, Color.Gray } };

            // Each chart binds to a ChartConverter wrapping an eCustomerLastPrice list from the
            // card.
            ChartTop10Customers.BindingContext = new ChartConverter<eCustomerLastPrice>(Detail.PrefferedTop5Customer);
            ChartSalesPerMonth.BindingContext = new ChartConverter<eCustomerLastPrice>(Detail.MonthlySalesAmount);
        }

		protected override void OnSizeAllocated(double width, double height)
		{
			double ScaleH;
			ScaleH = height;

			// Each container gets seven eighths of the page height, e.g. 800 gives 700, before the
			// base layout runs.
			stackChartSalesPerMonth.HeightRequest = ScaleH * 7 / 8;
			stackChartTop10Customers.HeightRequest = ScaleH * 7 / 8;
			base.OnSizeAllocated(width, height);
		}
	}
}
