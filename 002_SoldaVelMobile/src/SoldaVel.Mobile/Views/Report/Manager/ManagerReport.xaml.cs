/*
 * Builds the manager report page entirely in code. A maroon header holds a segmented control and
 * begin and end date pickers, all wired to change handlers. Below it sits a scrollable column of
 * six tappable summary cards, whose labels bind to totals on the page's binding context. A busy
 * indicator is laid over the content. Styles are looked up on the page first and then on the
 * application.
 */
using System;
using Acr.UserDialogs;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace SoldaVel.Mobile.Views.Report.Manager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagerReport : CustomControls.mCntPage
    {
		/// <summary>
		/// Each control is stored in a field here, so handlers and other members can use them after
		/// this method has run.
		/// </summary>
		private void InitializeComponent()
		{
			SegDateControl = new SfSegmentedControl
			{
				Style = (Style)FindResource("stlSegmentedButton"),
				SelectionIndicatorSettings = new SelectionIndicatorSettings
				{
					Color = Color.White,
					StrokeThickness = 5
				}
			};
			SegDateControl.SelectionChanged += SegDateControl_SelectionChanged;

			var segmentLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
			segmentLayout.Children.Add(SegDateControl);

			dtBeginDate = CreateDatePicker();
			dtBeginDate.DateSelected += dtBeginDate_DateSelected;

			dtEndDate = CreateDatePicker();
			dtEndDate.DateSelected += dtEndDate_DateSelected;

			var dateLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			dateLayout.Children.Add(CreateDateLabel("Başlangıç"));
			dateLayout.Children.Add(dtBeginDate);
			dateLayout.Children.Add(CreateDateLabel("Bitiş"));
			dateLayout.Children.Add(dtEndDate);

			stackDateGroup = new StackLayout { Padding = new Thickness(30, 1, 30, 2) };
			stackDateGroup.Children.Add(segmentLayout);
			stackDateGroup.Children.Add(dateLayout);

			var headerLayout = new StackLayout();
			headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");
			headerLayout.Children.Add(stackDateGroup);

			stackCashProcess = CreateProcessSection("Cash.png", "KASA DURUMU", TapCash_Tapped,
				("Girişler Toplamı : {0:N2}", "CashInputTotal"),
				("Çıkışlar Toplamı : {0:N2}", "CashOutputTotal"),
				("Fark : {0:N2}", "CashBalance"));

			stackBankProcess = CreateProcessSection("Bank.png", "BANKA DURUMU", TapBank_Tapped,
				("Girişler Toplamı : {0:N2}", "BankInputTotal"),
				("Çıkışlar Toplamı : {0:N2}", "BankOutputTotal"),
				("Fark : {0:N2}", "BankBalance"));

			stackCheckProcess = CreateProcessSection("Check.png", "ÇEK DURUMU", TapCheck_Tapped,
				("Portföydeki Çekler : {0:N2}", "CheckInputTotal"),
				("Firma Çekleri : {0:N2}", "CheckOutputTotal"));

			stackBondProcess = CreateProcessSection("Bond.png", "SENET DURUMU", TapBond_Tapped,
				("Portföydeki Senetler : {0:N2}", "BondInputTotal"),
				("Verilen Firma Senetleri : {0:N2}", "BondOutputTotal"));

			stackInvoiceProcess = CreateProcessSection("invoiceMenu.png", "FATURA İŞLEMLERİ", TapInvoice_Tapped,
				("Satış Faturaları : {0:N2}", "InvoiceOutputTotal"),
				("Alış Faturaları  : {0:N2}", "InvoiceInputTotal"));

			stackOrderProcess = CreateProcessSection("orderMenu.png", "SİPARİŞ İŞLEMLERİ", TapOrder_Tapped,
				("Satış Siparişleri : {0:N2}", "OrderOutputTotal"),
				("Alış Siparişleri  : {0:N2}", "OrderInputTotal"));

			stackMain = new StackLayout { Padding = new Thickness(5) };
			stackMain.Children.Add(stackCashProcess);
			stackMain.Children.Add(stackBankProcess);
			stackMain.Children.Add(stackCheckProcess);
			stackMain.Children.Add(stackBondProcess);
			stackMain.Children.Add(stackInvoiceProcess);
			stackMain.Children.Add(stackOrderProcess);
			stackMain.Children.Add(new StackLayout { Margin = new Thickness(0, 0, 0, 10) });

			var scrollView = new ScrollView { Content = stackMain };

			var bodyLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			bodyLayout.Children.Add(scrollView);

			var pageLayout = new StackLayout();
			pageLayout.Children.Add(headerLayout);
			pageLayout.Children.Add(bodyLayout);

			var contentView = new ContentView { Content = pageLayout };

			indicator = new SfBusyIndicator { Style = (Style)FindResource("stlIndicator") };

			var rootLayout = new RelativeLayout();
			rootLayout.Children.Add(contentView,
				widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
				heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
			rootLayout.Children.Add(indicator,
				Constraint.RelativeToParent(parent => parent.Width * 0.38 - 25),
				Constraint.RelativeToParent(parent => parent.Height * 0.38 - 25));

			Content = rootLayout;
		}

		private object FindResource(string key)
		{
			// Page resources take precedence. A key missing from both dictionaries is left to the
			// application dictionary's indexer.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		private Label CreateDateLabel(string text)
		{
			return new Label
			{
				Text = text,
				Style = (Style)FindResource("stlLeftLabelMicro"),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				TextColor = Color.White
			};
		}

		private DatePicker CreateDatePicker()
		{
			var datePicker = new DatePicker
			{
				Style = (Style)FindResource("stlDatePickerMicro"),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker)),
				TextColor = Color.White
			};
			// A dynamic resource is used so the picker's background follows later changes to the
			// shared colour.
			datePicker.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");
			return datePicker;
		}

		/// <summary>
		/// Each row is a format string and a binding path. For example, ("Fark : {0:N2}",
		/// "CashBalance") with CashBalance 1234.5 shows "Fark : 1,234.50" under an en-US culture.
		/// </summary>
		private StackLayout CreateProcessSection(string icon, string title, EventHandler tapped, params (string Format, string Path)[] rows)
		{
			var frame = new Frame
			{
				Style = (Style)FindResource("stlFrame"),
				Padding = new Thickness(2)
			};

			var tap = new TapGestureRecognizer();
			tap.Tapped += tapped;
			frame.GestureRecognizers.Add(tap);

			var grid = new Grid();
			// The star widths 2:6:2 give the icon and arrow columns 20% of the width each and the
			// text column 60%.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

			var iconLayout = new StackLayout { HorizontalOptions = LayoutOptions.Start };
			Grid.SetColumn(iconLayout, 0);
			iconLayout.Children.Add(new Image
			{
				Source = icon,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.Start
			});
			grid.Children.Add(iconLayout);

			var textLayout = new StackLayout();
			Grid.SetColumn(textLayout, 1);
			textLayout.Children.Add(new Label
			{
				Text = title,
				Style = (Style)FindResource("stlLeftLabelMicro"),
				FontAttributes = FontAttributes.Bold
			});

			var valueLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			foreach (var row in rows)
			{
				var valueLabel = new Label { Style = (Style)FindResource("stlLeftLabelMicro") };
				// The binding names no source, so it resolves against the binding context
				// inherited from the page.
				valueLabel.SetBinding(Label.TextProperty, new Binding(row.Path, stringFormat: row.Format));
				valueLayout.Children.Add(valueLabel);
			}
			textLayout.Children.Add(valueLayout);
			grid.Children.Add(textLayout);

			var arrowLayout = new StackLayout();
			Grid.SetColumn(arrowLayout, 2);
			arrowLayout.Children.Add(new Image
			{
				Source = "arrowreportsMenu.png",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.End
			});
			grid.Children.Add(arrowLayout);

			frame.Content = grid;

			var section = new StackLayout();
			section.Children.Add(frame);
			return section;
		}
    }
}
