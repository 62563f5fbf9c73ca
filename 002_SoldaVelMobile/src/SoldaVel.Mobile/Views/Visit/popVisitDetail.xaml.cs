/*
 * Builds a popup page in code that shows one visit's customer, address, visit reason, department,
 * contact and notes as read-only labels bound to the binding context, plus a close button.
 * InitializeComponent assembles the layout, and the static helpers build the styled
 * caption-and-value rows.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Visit
{
    public partial class popVisitDetail : PopupPage
    {
        private void InitializeComponent()
        {
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Center,
                DurationIn = 250,
                EasingIn = Easing.CubicIn
            };

            Thickness pagePadding = default(Thickness);
            if (Device.RuntimePlatform == Device.iOS)
            {
                pagePadding = new Thickness(10, 25, 10, 10);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                pagePadding = new Thickness(10);
            }

            stackPage = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = pagePadding
            };

            frmItemList = new Frame
            {
                Style = GetStyle("stlFrame"),
                Padding = new Thickness(8)
            };

            var itemListStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var contentStack = new StackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(contentStack, 0);

            var detailStack = new StackLayout();

            // Customer code and title
            var customerSection = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 10, 0, 1),
                Orientation = StackOrientation.Vertical
            };
            frmCustomerInfo = new Frame
            {
                Style = GetStyle("stlFrame"),
                Padding = new Thickness(10, 10, 10, 10)
            };
            var customerGrid = CreateDetailGrid();
            customerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            AddCaption(customerGrid, "KOD", 0);
            lblCustomerCode = CreateValueLabel("CustomerCode");
            Grid.SetRow(lblCustomerCode, 0);
            customerGrid.Children.Add(lblCustomerCode);
            AddCaption(customerGrid, "ÜNVAN", 1);
            txtCustomerName = CreateValueLabel("CustomerName");
            Grid.SetRow(txtCustomerName, 1);
            customerGrid.Children.Add(txtCustomerName);
            frmCustomerInfo.Content = customerGrid;
            customerSection.Children.Add(frmCustomerInfo);
            detailStack.Children.Add(customerSection);

            // Address
            var addressGrid = CreateDetailGrid();
            AddCaption(addressGrid, "ADRES", 0);
            txtAddress = CreateValueLabel("Address");
            txtAddress.HeightRequest = 75;
            addressGrid.Children.Add(txtAddress);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), addressGrid));

            // City
            var cityGrid = CreateDetailGrid();
            AddCaption(cityGrid, "İL", 0);
            txtCity = CreateValueLabel("City");
            cityGrid.Children.Add(txtCity);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), cityGrid));

            // District
            var townGrid = CreateDetailGrid();
            AddCaption(townGrid, "İLÇE", 0);
            txtTown = CreateValueLabel("Town");
            townGrid.Children.Add(txtTown);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), townGrid));

            // Country
            var countryGrid = CreateDetailGrid();
            AddCaption(countryGrid, "ÜLKE", 0);
            txtCountry = CreateValueLabel("Country");
            countryGrid.Children.Add(txtCountry);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), countryGrid));

            // Visit reason
            var visitTypeGrid = CreateDetailGrid();
            AddCaption(visitTypeGrid, "ZİYARET SEBEBİ", 0);
            PickerVisitTypeLabel = CreateValueLabel("VisitType");
            visitTypeGrid.Children.Add(PickerVisitTypeLabel);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), visitTypeGrid));

            // Department
            var departmentGrid = CreateDetailGrid();
            AddCaption(departmentGrid, "DEPARTMAN", 0);
            PickerDepartmentLabel = CreateValueLabel("Department");
            departmentGrid.Children.Add(PickerDepartmentLabel);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), departmentGrid));

            // Contact person
            var personGrid = CreateDetailGrid();
            AddCaption(personGrid, "İLGİLİ KİŞİ", 0);
            txtVisitAuthorizedPerson = CreateValueLabel("AuthorizedPerson");
            txtVisitAuthorizedPerson.VerticalOptions = LayoutOptions.CenterAndExpand;
            txtVisitAuthorizedPerson.HorizontalOptions = LayoutOptions.FillAndExpand;
            txtVisitAuthorizedPerson.HorizontalTextAlignment = TextAlignment.Start;
            personGrid.Children.Add(txtVisitAuthorizedPerson);
            detailStack.Children.Add(CreateSection(CreateSectionFrame(), personGrid));

            // Notes
            var notesFrame = CreateSectionFrame();
            notesFrame.Margin = new Thickness(2);
            var notesGrid = CreateDetailGrid();
            AddCaption(notesGrid, "NOTLAR", 0);
            txtNotes = CreateValueLabel("Notes");
            txtNotes.HeightRequest = 75;
            notesGrid.Children.Add(txtNotes);
            detailStack.Children.Add(CreateSection(notesFrame, notesGrid));

            var scrollView = new ScrollView { Content = detailStack };
            contentStack.Children.Add(scrollView);
            pageGrid.Children.Add(contentStack);

            var buttonStack = new StackLayout { Padding = new Thickness(10) };
            Grid.SetRow(buttonStack, 1);
            btnClose = new Button { Text = "Kapat" };
            btnClose.Clicked += btnClose_Clicked;
            btnClose.Style = GetStyle("stlButtonCloseMicro");
            buttonStack.Children.Add(btnClose);
            pageGrid.Children.Add(buttonStack);

            itemListStack.Children.Add(pageGrid);
            frmItemList.Content = itemListStack;
            stackPage.Children.Add(frmItemList);
            Content = stackPage;
        }

        private static Style GetStyle(string key)
        {
            return (Style)Application.Current.Resources[key];
        }

        private static Grid CreateDetailGrid()
        {
            var grid = new Grid();
            // The widths split 2.5:0.5:7 of 10 stars, so the caption gets 25%, the colon 5% and
            // the value 70%.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            return grid;
        }

        private static void AddCaption(Grid grid, string caption, int row)
        {
            var captionLabel = new Label { Text = caption, Style = GetStyle("stlLeftLabelMicro") };
            Grid.SetColumn(captionLabel, 0);
            Grid.SetRow(captionLabel, row);
            grid.Children.Add(captionLabel);

            var separatorLabel = new Label { Text = ":", Style = GetStyle("stlLeftLabelMicro") };
            Grid.SetColumn(separatorLabel, 1);
            Grid.SetRow(separatorLabel, row);
            grid.Children.Add(separatorLabel);
        }

        /// <summary>
        /// Only the column is set, so the value goes in row 0 unless the caller sets another row,
        /// as the customer name does.
        /// </summary>
        private static Label CreateValueLabel(string bindingPath)
        {
            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, bindingPath);
            valueLabel.Style = GetStyle("stlLeftLabelMicro");
            Grid.SetColumn(valueLabel, 2);
            return valueLabel;
        }

        private static Frame CreateSectionFrame()
        {
            return new Frame
            {
                Style = GetStyle("stlFrame"),
                Padding = new Thickness(10, 5, 10, 5)
            };
        }

        private static StackLayout CreateSection(Frame frame, Grid grid)
        {
            frame.Content = grid;
            var section = new StackLayout { Padding = new Thickness(10, 0, 10, 0) };
            section.Children.Add(frame);
            return section;
        }
    }
}
