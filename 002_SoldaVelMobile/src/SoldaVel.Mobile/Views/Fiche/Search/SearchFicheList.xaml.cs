/*
 * Builds the fiche search page in code: a header with segmented type and date filters and begin
 * and end date pickers, then a search entry, a refreshable list and a count label.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.MasterDataEntity.Fiche;
using SoldaVel.Mobile.ModuleLib.Class.Fiche;
using SoldaVel.Mobile.MyClient.Fiche;
using SoldaVel.Mobile.MyClients;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche.Search
{
    public partial class SearchFicheList : CustomControls.mCntPage
    {
        /// <summary>
        /// The list binds ItemsSource to "." (the page's BindingContext), so that context must be a
        /// collection; the busy indicator shares the list's grid cell and draws over it.
        /// </summary>
        private void InitializeComponent()
        {
            Style FindStyle(string key) => (Style)Application.Current.Resources[key];

            Resources = new ResourceDictionary
            {
                { "strFormat", new ConvertStringFormat() },
                { "strFormatForTotal", new ConvertStringFormatForTotal() }
            };

            var rootStack = new StackLayout
            {
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 20) : default(Thickness)
            };

            var headerStack = new StackLayout();
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");

            var filterStack = new StackLayout();

            stackFicheType = new StackLayout
            {
                Padding = new Thickness(70, 0, 70, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SegFicheTypeControl = new SfSegmentedControl
            {
                Style = FindStyle("stlSegmentedButton"),
                SelectionIndicatorSettings = new SelectionIndicatorSettings
                {
                    Color = Color.White,
                    StrokeThickness = 5
                }
            };
            SegFicheTypeControl.SelectionChanged += SegFicheTypeControl_SelectionChanged;
            stackFicheType.Children.Add(SegFicheTypeControl);
            filterStack.Children.Add(stackFicheType);

            stackDateGroup = new StackLayout
            {
                Padding = new Thickness(30, 0, 30, 0)
            };
            var dateSegmentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SegDateControl = new SfSegmentedControl
            {
                Style = FindStyle("stlSegmentedButton"),
                SelectionIndicatorSettings = new SelectionIndicatorSettings
                {
                    Color = Color.White,
                    StrokeThickness = 5
                }
            };
            SegDateControl.SelectionChanged += SegDateControl_SelectionChanged;
            dateSegmentStack.Children.Add(SegDateControl);
            stackDateGroup.Children.Add(dateSegmentStack);

            var dateRangeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            lblBeginDate = new Label
            {
                Text = "Başlangıç",
                Style = FindStyle("stlLeftLabelMicro"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            dateRangeStack.Children.Add(lblBeginDate);

            dtBeginDate = new DatePicker
            {
                Style = FindStyle("stlDatePickerMicro"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker)),
                TextColor = Color.White
            };
            dtBeginDate.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");
            dtBeginDate.DateSelected += dtBeginDate_DateSelected;
            dateRangeStack.Children.Add(dtBeginDate);

            lblEndDate = new Label
            {
                Text = "Bitiş",
                Style = FindStyle("stlLeftLabelMicro"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            dateRangeStack.Children.Add(lblEndDate);

            dtEndDate = new DatePicker
            {
                Style = FindStyle("stlDatePickerMicro"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker)),
                TextColor = Color.White
            };
            dtEndDate.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");
            dtEndDate.DateSelected += dtEndDate_DateSelected;
            dateRangeStack.Children.Add(dtEndDate);

            stackDateGroup.Children.Add(dateRangeStack);
            filterStack.Children.Add(stackDateGroup);
            headerStack.Children.Add(filterStack);
            rootStack.Children.Add(headerStack);

            var bodyStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            var listStack = new StackLayout();

            txtSearchBar = new CustomControls.mEntry
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                Margin = new Thickness(15, 0, 15, 0),
                Placeholder = "Ara"
            };
            txtSearchBar.TextChanged += SearchBar_TextChanged;
            txtSearchBar.Style = FindStyle("stlEntryMicro");
            listStack.Children.Add(txtSearchBar);

            var listGrid = new Grid();

            lstFicheList = new ListView(ListViewCachingStrategy.RecycleElement);
            lstFicheList.SetBinding(ListView.ItemsSourceProperty, ".");
            lstFicheList.ItemSelected += lstFicheList_ItemSelected;
            lstFicheList.SeparatorColor = Color.Transparent;
            lstFicheList.HasUnevenRows = true;
            lstFicheList.Margin = new Thickness(7, 0, 7, 0);
            lstFicheList.IsPullToRefreshEnabled = true;
            lstFicheList.Refreshing += lstFicheList_Refreshing;
            var ficheItemTemplate = new FicheListItemTemplate { root = this };
            lstFicheList.ItemTemplate = new DataTemplate(ficheItemTemplate.LoadDataTemplate);
            listGrid.Children.Add(lstFicheList);

            indicator = new SfBusyIndicator
            {
                Style = FindStyle("stlIndicator")
            };
            listGrid.Children.Add(indicator);

            listStack.Children.Add(listGrid);
            bodyStack.Children.Add(listStack);

            var countStack = new StackLayout();
            lblItemCount = new Label
            {
                Style = FindStyle("stlLeftLabelMicro"),
                Text = "",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            countStack.Children.Add(lblItemCount);
            bodyStack.Children.Add(countStack);

            rootStack.Children.Add(bodyStack);

            Content = rootStack;
        }
    }
}
