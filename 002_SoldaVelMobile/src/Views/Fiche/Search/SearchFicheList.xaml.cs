/*
 * Builds, in code, the row template for a list of fiches. Each row is a ViewCell whose framed
 * three-column grid shows an icon, labels bound to the customer, date, totals and currency, and a
 * saved-state image, with a full-width error row beneath. Six elements are registered in a name
 * scope owned by that cell, so they can be found by name inside it. The cell's Appearing event
 * goes to viewFicheList_Appearing. Styles and converters are read through GetStaticResource, which
 * checks the page's resources before the application's.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using SoldaVel.EntityMain;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace SoldaVel.Mobile.Views.Fiche.Search{public partial class SearchFicheList:mCntPage{
    /// <summary>
    /// Each call creates a new cell with its own NameScope, so the same six names can be registered
    /// in every row without clashing between rows.
    /// </summary>
    private ViewCell CreateFicheListCell()
    {
        var nameScope = new NameScope();
        var viewFicheList = new ViewCell();
        NameScope.SetNameScope(viewFicheList, nameScope);

        // Registers the element under the name in this cell's scope. It copies the name into
        // StyleId only when StyleId is null, so a StyleId that is already set is kept.
        void Register(string name, Element element)
        {
            ((INameScope)nameScope).RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        var stackDocumentNumber = new StackLayout();
        var lblDocumentNumber = new Label();
        var stackTransferred = new StackLayout();
        var stackTransferError = new StackLayout();
        var lblTransferError = new Label();

        // Only these six elements get names. The remaining labels, stacks and images can be
        // reached only by walking the layout tree.
        Register("viewFicheList", viewFicheList);
        Register("stackDocumentNumber", stackDocumentNumber);
        Register("lblDocumentNumber", lblDocumentNumber);
        Register("stackTransferred", stackTransferred);
        Register("stackTransferError", stackTransferError);
        Register("lblTransferError", lblTransferError);

        // The handler is attached once per created cell and runs each time that cell appears.
        viewFicheList.Appearing += viewFicheList_Appearing;

        var rootStack = new StackLayout { Padding = new Thickness(1) };

        var frame = new Frame
        {
            Padding = new Thickness(15),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Style = (Style)GetStaticResource("stlFrame")
        };

        // The star widths split the grid 1.5 : 7.5 : 1. A grid 200 units wide gives 30 to the
        // icon, 150 to the info column and 20 to the saved image. Row 0 takes the height of its
        // content, and row 1 takes whatever height is left.
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7.5, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        var stackIcon = new StackLayout();
        Grid.SetColumn(stackIcon, 0);
        Grid.SetRow(stackIcon, 0);
        stackIcon.Children.Add(new Image
        {
            Source = "ListItem.png",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Center
        });
        grid.Children.Add(stackIcon);

        var stackInfo = new StackLayout();
        Grid.SetColumn(stackInfo, 1);
        Grid.SetRow(stackInfo, 0);

        var lblCustomerName = new Label
        {
            Style = (Style)GetStaticResource("stlLeftLabelMicro"),
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Start
        };
        // The text binds to the CUSTOMERNAME property of the row's binding context, and the colour
        // follows the dynamic resource, so it changes if that resource is replaced.
        lblCustomerName.SetBinding(Label.TextProperty, new Binding("CUSTOMERNAME"));
        lblCustomerName.SetDynamicResource(Label.TextColorProperty, "MaroonWhiteSmokeColor");
        stackInfo.Children.Add(lblCustomerName);

        var stackDetails = new StackLayout { Orientation = StackOrientation.Vertical };

        var stackDate = new StackLayout();
        var lblDate = new Label
        {
            Style = (Style)GetStaticResource("stlLeftLabelMicro"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Start
        };
        // The date passes through the strFormat converter with "Tarih" as its parameter. Both
        // totals below use strFormatForTotal, each with its own parameter string.
        lblDate.SetBinding(Label.TextProperty, new Binding("DATE", converter: (IValueConverter)GetStaticResource("strFormat"), converterParameter: "Tarih"));
        stackDate.Children.Add(lblDate);
        stackDetails.Children.Add(stackDate);

        var stackGeneralTotal = new StackLayout();
        var lblGeneralTotal = new Label
        {
            Style = (Style)GetStaticResource("stlLeftLabelMicro"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Start
        };
        lblGeneralTotal.SetBinding(Label.TextProperty, new Binding("GENERAL_TOTAL", converter: (IValueConverter)GetStaticResource("strFormatForTotal"), converterParameter: "Genel Toplam"));
        stackGeneralTotal.Children.Add(lblGeneralTotal);
        stackDetails.Children.Add(stackGeneralTotal);

        var stackCurrencyTotal = new StackLayout { Orientation = StackOrientation.Horizontal };
        var lblCurrencyTotal = new Label
        {
            Style = (Style)GetStaticResource("stlLeftLabelMicro"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Start
        };
        lblCurrencyTotal.SetBinding(Label.TextProperty, new Binding("DOCUMENT_CURRENCY_TOTAL", converter: (IValueConverter)GetStaticResource("strFormatForTotal"), converterParameter: "Döviz Toplam"));
        stackCurrencyTotal.Children.Add(lblCurrencyTotal);
        var lblCurrencyCode = new Label
        {
            Style = (Style)GetStaticResource("stlLeftLabelMicro"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Start
        };
        lblCurrencyCode.SetBinding(Label.TextProperty, new Binding("DOCUMENT_CURRENCY_CODE"));
        stackCurrencyTotal.Children.Add(lblCurrencyCode);
        stackDetails.Children.Add(stackCurrencyTotal);

        // The document-number line starts hidden with empty text, and nothing in this method shows
        // it or fills it in.
        stackDocumentNumber.Orientation = StackOrientation.Horizontal;
        stackDocumentNumber.IsVisible = false;
        lblDocumentNumber.Text = "";
        lblDocumentNumber.Style = (Style)GetStaticResource("stlLeftLabelMicro");
        lblDocumentNumber.VerticalOptions = LayoutOptions.CenterAndExpand;
        lblDocumentNumber.HorizontalOptions = LayoutOptions.Start;
        stackDocumentNumber.Children.Add(lblDocumentNumber);
        stackDetails.Children.Add(stackDocumentNumber);

        stackInfo.Children.Add(stackDetails);
        grid.Children.Add(stackInfo);

        // The saved image sits in column 2 of the first row. This method never hides it.
        Grid.SetColumn(stackTransferred, 2);
        Grid.SetRow(stackTransferred, 0);
        stackTransferred.Children.Add(new Image
        {
            Source = "Save.png",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.End
        });
        grid.Children.Add(stackTransferred);

        // The error line spans all three columns of the second row. It starts hidden with empty
        // text, so the row takes no visible space until it is shown.
        Grid.SetColumn(stackTransferError, 0);
        Grid.SetColumnSpan(stackTransferError, 3);
        Grid.SetRow(stackTransferError, 1);
        stackTransferError.IsVisible = false;
        lblTransferError.Text = "";
        lblTransferError.Style = (Style)GetStaticResource("stlLeftLabelMicro");
        lblTransferError.VerticalOptions = LayoutOptions.CenterAndExpand;
        lblTransferError.HorizontalOptions = LayoutOptions.Start;
        stackTransferError.Children.Add(lblTransferError);
        grid.Children.Add(stackTransferError);

        // The frame wraps the grid, and the padded root stack wraps the frame. The whole tree
        // becomes the cell's View only after every child is attached.
        frame.Content = grid;
        rootStack.Children.Add(frame);
        viewFicheList.View = rootStack;
        return viewFicheList;
    }

    /// <summary>
    /// Returns the entry from this page's Resources when Resources is not null and contains the
    /// key. Otherwise it falls back to the application's dictionary indexer, which throws if the
    /// key is missing there too. Callers cast the result directly, so an entry of the wrong type
    /// fails with an InvalidCastException.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out object value))
        {
            return value;
        }
        return Application.Current.Resources[key];
    }
}}
