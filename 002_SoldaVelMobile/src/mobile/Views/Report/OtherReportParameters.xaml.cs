using Mobile.Utility.Resource;
using SoldaVel.Mobile.DataLogicLayer;
using SoldaVel.Mobile.Repo.Catalog;
using SoldaVel.Mobile.Services.Catalog;
using SoldaVel.Mobile.Views.Catalog;
using SoldaVel.Mobile.Views.Sales.Invoice;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherReportParameters : CustomControls.mCntPage
    {
        public OtherReportParameters()
        {
            InitializeComponent();

            dtDate1.MinimumDate = DateTime.Now.AddYears(-1);
            dtDate1.MaximumDate = DateTime.Now.AddDays(-1);

            dtDate2.MinimumDate = DateTime.Now.AddYears(-1);
            dtDate2.MaximumDate = DateTime.Now;

            dtDate1.Date = DateTime.Now;
            dtDate2.Date = DateTime.Now;

            PickerBranch.ItemsSource = DataCommon.CommonPickerData(DataRepository.GetBranchList(), true);
            PickerBranch.SelectedIndex = 0;

            PickerWarehouse.ItemsSource = DataCommon.CommonPickerData(DataRepository.GetWarehouseList(PickerBranch.SelectedIndex), true);
            PickerWarehouse.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            #region Date Selection
            SegDateControl = new SfSegmentedControl { Style = FindStyle("stlSegmentedButton") };
            SegDateControl.SelectionChanged += SegDateControl_SelectionChanged;
            SegDateControl.SelectionIndicatorSettings = new SelectionIndicatorSettings { Color = Color.White, StrokeThickness = 5 };

            var segmentHolder = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            segmentHolder.Children.Add(SegDateControl);

            stackDateGroup = new StackLayout { Padding = new Thickness(30, 10, 30, 2) };
            stackDateGroup.Children.Add(segmentHolder);

            stackMainDate = new StackLayout();
            stackMainDate.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");
            stackMainDate.Children.Add(stackDateGroup);
            #endregion

            #region Start Date
            dtDate1 = new DatePicker { Style = FindStyle("stlDatePickerMicro") };
            Grid.SetColumn(dtDate1, 2);

            var startDateGrid = CreateFormGrid(3, 0.5, 6.2);
            startDateGrid.Children.Add(CreateMicroLabel("RAPOR TARİHİ", 0));
            startDateGrid.Children.Add(CreateMicroLabel(":", 1));
            startDateGrid.Children.Add(dtDate1);

            stackBaslangicTarih = new StackLayout { Padding = new Thickness(10, 0, 10, 0), Margin = new Thickness(0, 10, 0, 0) };
            stackBaslangicTarih.Children.Add(CreateFormFrame(new Thickness(10, 5, 10, 5), startDateGrid));
            #endregion

            #region End Date
            dtDate2 = new DatePicker { Style = FindStyle("stlDatePickerMicro") };
            Grid.SetColumn(dtDate2, 2);

            var endDateGrid = CreateFormGrid(3, 0.5, 6.2);
            endDateGrid.Children.Add(CreateMicroLabel("BİTİŞ TARİHİ", 0));
            endDateGrid.Children.Add(CreateMicroLabel(":", 1));
            endDateGrid.Children.Add(dtDate2);

            stackBitisTarih = new StackLayout { Padding = new Thickness(10, 0, 10, 0) };
            stackBitisTarih.Children.Add(CreateFormFrame(new Thickness(10, 5, 10, 5), endDateGrid));
            #endregion

            #region Salesman
            txtSalesmanCode = new CustomControls.mEntry { Text = "" };
            Grid.SetRow(txtSalesmanCode, 0);
            Grid.SetColumn(txtSalesmanCode, 2);
            txtSalesmanCode.Style = FindStyle("stlEntryMicro");
            txtSalesmanCode.Focused += txtSalesmanCode_Focused;

            lblSalesmanName = new Label { Text = "" };
            Grid.SetRow(lblSalesmanName, 1);
            Grid.SetColumn(lblSalesmanName, 2);
            lblSalesmanName.Style = FindStyle("stlLeftLabelMicro");
            lblSalesmanName.VerticalOptions = LayoutOptions.CenterAndExpand;
            lblSalesmanName.HorizontalOptions = LayoutOptions.FillAndExpand;
            lblSalesmanName.HorizontalTextAlignment = TextAlignment.Start;
            lblSalesmanName.VerticalTextAlignment = TextAlignment.Center;

            var salesmanGrid = CreateFormGrid(3, 0.5, 6.2);
            salesmanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            salesmanGrid.Children.Add(CreateMicroLabel("PLASİYER KODU", 0, 0));
            salesmanGrid.Children.Add(CreateMicroLabel(":", 1, 0));
            salesmanGrid.Children.Add(txtSalesmanCode);
            salesmanGrid.Children.Add(CreateMicroLabel("PLASİYER ADI", 0, 1));
            salesmanGrid.Children.Add(CreateMicroLabel(":", 1, 1));
            salesmanGrid.Children.Add(lblSalesmanName);

            stackSalesmanCode = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 0, 0, 2),
                Orientation = StackOrientation.Vertical
            };
            stackSalesmanCode.Children.Add(CreateFormFrame(new Thickness(10, 12, 10, 12), salesmanGrid));
            #endregion

            #region Branch
            PickerBranch = new Picker { Title = "İŞYERİ", Style = FindStyle("stlPickerMicro") };
            PickerBranch.SelectedIndexChanged += PickerBranch_SelectedIndexChanged;
            Grid.SetColumn(PickerBranch, 2);

            var branchGrid = CreateFormGrid(3, 0.2, 6.8);
            branchGrid.Children.Add(CreateMicroLabel("İŞYERİ", 0));
            branchGrid.Children.Add(CreateMicroLabel(":", 1));
            branchGrid.Children.Add(PickerBranch);

            stackBranch = new StackLayout { Padding = new Thickness(10, 0, 10, 0) };
            stackBranch.Children.Add(CreateFormFrame(new Thickness(12, 5, 12, 5), branchGrid));
            #endregion

            #region Warehouse
            PickerWarehouse = new Picker { Title = "DEPO", Style = FindStyle("stlPickerMicro") };
            Grid.SetColumn(PickerWarehouse, 2);

            var warehouseGrid = CreateFormGrid(3, 0.2, 6.8);
            warehouseGrid.Children.Add(CreateMicroLabel("DEPO", 0));
            warehouseGrid.Children.Add(CreateMicroLabel(":", 1));
            warehouseGrid.Children.Add(PickerWarehouse);

            stackWarehouse = new StackLayout { Padding = new Thickness(10, 0, 10, 0), Margin = new Thickness(0, 0, 0, 5) };
            stackWarehouse.Children.Add(CreateFormFrame(new Thickness(12, 5, 12, 5), warehouseGrid));
            #endregion

            var formStack = new StackLayout { Orientation = StackOrientation.Vertical };
            formStack.Children.Add(stackMainDate);
            formStack.Children.Add(stackBaslangicTarih);
            formStack.Children.Add(stackBitisTarih);
            formStack.Children.Add(stackSalesmanCode);
            formStack.Children.Add(stackBranch);
            formStack.Children.Add(stackWarehouse);
            formStack.Children.Add(new StackLayout { Margin = new Thickness(0, 0, 0, 80) });

            var scrollHolder = new StackLayout();
            scrollHolder.Children.Add(new ScrollView { Content = formStack });

            var formContent = new ContentView { Content = scrollHolder };

            #region Buttons
            imgShowReport = new Image
            {
                Source = "ShowReport.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var showReportTap = new TapGestureRecognizer();
            showReportTap.Tapped += imgShowReport_Tapped;
            imgShowReport.GestureRecognizers.Add(showReportTap);

            var showReportStack = new StackLayout();
            showReportStack.Children.Add(imgShowReport);
            showReportStack.Children.Add(CreateButtonLabel("Görüntüle"));

            imgSendEmail = new Image
            {
                Source = "EMail.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var sendEmailTap = new TapGestureRecognizer();
            sendEmailTap.Tapped += imgSendEmail_Tapped;
            imgSendEmail.GestureRecognizers.Add(sendEmailTap);

            stackSendEmail = new StackLayout();
            stackSendEmail.Children.Add(imgSendEmail);
            stackSendEmail.Children.Add(CreateButtonLabel("E-mail"));
            #endregion

            indicator = new SfBusyIndicator { Style = FindStyle("stlIndicator") };

            var rootLayout = new RelativeLayout();
            rootLayout.Children.Add(formContent,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            rootLayout.Children.Add(showReportStack,
                Constraint.RelativeToParent(parent => parent.Width - 60),
                Constraint.RelativeToParent(parent => parent.Height - 85));
            rootLayout.Children.Add(stackSendEmail,
                Constraint.RelativeToParent(parent => parent.Width - 130),
                Constraint.RelativeToParent(parent => parent.Height - 85));
            rootLayout.Children.Add(indicator,
                Constraint.RelativeToParent(parent => parent.Width * 0.38 - 25),
                Constraint.RelativeToParent(parent => parent.Height * 0.38 - 25));

            Content = rootLayout;
        }

        private static Style FindStyle(string key)
        {
            return Application.Current.Resources.TryGetValue(key, out object value) ? value as Style : null;
        }

        private static Label CreateMicroLabel(string text, int column, int row = 0)
        {
            var label = new Label { Text = text, Style = FindStyle("stlLeftLabelMicro") };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        private static Label CreateButtonLabel(string text)
        {
            var label = new Label
            {
                Text = text,
                Style = FindStyle("stlLeftLabelMicro"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            label.SetDynamicResource(Label.TextColorProperty, "MaroonWhiteSmokeColor");
            return label;
        }

        private static Grid CreateFormGrid(double labelWidth, double separatorWidth, double valueWidth)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidth, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(separatorWidth, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valueWidth, GridUnitType.Star) });
            return grid;
        }

        private static Frame CreateFormFrame(Thickness padding, View content)
        {
            var frame = new Frame { Style = FindStyle("stlFrame") };
            frame.Padding = padding;
            frame.Content = content;
            return frame;
        }

        private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            if (e.Index == 0)
            {
                stackBaslangicTarih.IsVisible = true;
                stackBitisTarih.IsVisible = true;
            }
            else if (e.Index == 1)
            {
                stackBaslangicTarih.IsVisible = false;
                stackBitisTarih.IsVisible = false;
            }
            else if (e.Index == 2)
            {
                stackBaslangicTarih.IsVisible = true;
                stackBitisTarih.IsVisible = false;
            }
            else if (e.Index == 3)
            {
                stackBaslangicTarih.IsVisible = false;
                stackBitisTarih.IsVisible = true;
            }
        }

        private void PickerBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var name = ((Picker)sender).SelectedItem;
                var warehouseList = DataRepository.GetWarehouseList(PickerBranch.SelectedIndex);
                if (name == null || warehouseList == null) return;

                PickerWarehouse.ItemsSource = DataCommon.CommonPickerData(warehouseList, true);
                PickerWarehouse.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                DisplayAlert("Hata", ex.Message, "Tamam");
            }
        }

        private async void imgShowReport_Tapped(object sender, EventArgs e)
        {
            PermissionStatus releaseBuildStatus = PermissionStatus.Granted;
#if RELEASE
            releaseBuildStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
            if (releaseBuildStatus == PermissionStatus.Denied)
            {
                Toast.Show("Yazma izni olmadan raporunuz cihazınıza indirilemez. " +
                    "Raporu önizleme ile görüntüleyebilirsiniz.", DialogErrorType.Warning,
                    TimeSpan.FromSeconds(6));

                releaseBuildStatus = PermissionStatus.Granted;
            }
#endif

            if (releaseBuildStatus == PermissionStatus.Granted)
                await Navigation.PushAsync(new ReportView(new MicroStadReport("/api/ExecuteReportSql"),
                    GetParameters(PickerWarehouse.SelectedIndex == 0)), true);
        }

        private void txtSalesmanCode_Focused(object sender, global::Xamarin.Forms.FocusEventArgs e)
        {
            Navigation.PushAsync(new TypeToSearchSalesman(txtSalesmanCode), true);
        }

        void imgSendEmail_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ReportMailSender(GetParameters(PickerWarehouse.SelectedIndex == 0)));
        }

        private List<ReportParameter> GetParameters(bool isSelect = false)
        {
            string warehouseName = PickerWarehouse.SelectedItem.ToString();

            #region Report Parameters
            List<ReportParameter> reportParameters = new List<ReportParameter>();

            if (!string.IsNullOrEmpty(txtSalesmanCode.Text))
                reportParameters.Add(new ReportParameter { Name = "PLASİYER KODU", Values = new List<object> { txtSalesmanCode.Text } });

            if (isSelect)
                reportParameters.Add(new ReportParameter { Name = PickerWarehouse.Title, Values = new List<object> { "" } });
            else
                reportParameters.Add(new ReportParameter { Name = PickerWarehouse.Title, Values = new List<object> { warehouseName } });

            if (stackBaslangicTarih.IsVisible)
                reportParameters.Add(new ReportParameter { Name = "RAPOR TARİHİ", Values = new List<object> { dtDate1.Date } });

            if (stackBitisTarih.IsVisible)
                reportParameters.Add(new ReportParameter { Name = "BİTİŞ TARİHİ", Values = new List<object> { dtDate2.Date } });
            #endregion

            return reportParameters;
        }

        private void txtSalesmanCode_Unfocused(object sender, global::Xamarin.Forms.FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtSalesmanCode.Text))
            {
                var data = DataRepository.PrecisionQuerySalesmanCode(txtSalesmanCode.Text);
                lblSalesmanName.Text = data != null ? data.PLSNAME : "";
            }
            else
                lblSalesmanName.Text = "";
        }
    }
}
