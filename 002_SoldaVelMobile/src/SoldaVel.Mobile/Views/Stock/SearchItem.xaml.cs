/*
 * Builds a stock-item search page entirely in code and handles five ways of finding items: by code
 * or description, by item group, by typed barcode, by camera scan, and from a group list for the
 * picture view. Two segmented controls choose the card type, and their selected index decides
 * whether a search may run. Each search handler shows the busy indicator, empties the shared
 * `listStockItem`, fills it through a search call, hides the indicator and then awaits
 * `GoStockPage`. `itemDefault`, the static `itemDefaultWithBarcode` and the API result read
 * through `ApiManager._ResultModel` are also shared between handlers. Picture-related paths also
 * queue `SearchItemInternal` on the main thread.
 */
using Acr.UserDialogs;
using SoldaVel.EntityMain.EntityModel;
using SoldaVel.Mobile.BusinessLayer;
using SoldaVel.Mobile.Functions;
using SoldaVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchItem : CustomControls.mCntPage
    {
        /// <summary>
        /// Views created in `InitializeComponent` are kept as fields so the event handlers can read
        /// their values and change their visibility. Every search panel except
        /// `stackSearchByGroupForPicture` starts hidden.
        /// </summary>
        StackLayout segMainContainer;
        StackLayout segTypeContainer;
        Syncfusion.XForms.Buttons.SfSegmentedControl SegTypeControl;
        StackLayout segCardContainer;
        Syncfusion.XForms.Buttons.SfSegmentedControl SegStkCardControl;
        StackLayout stackSearchByCode;
        CustomControls.mEntry txtSearchByCode;
        Button btnSearchByCode;
        StackLayout stackSearchByBarcode;
        StackLayout stackQuicklyBarcode;
        CustomControls.mNumericEntry txtQuicklyAmountBarcode;
        Syncfusion.XForms.Buttons.SfCheckBox chkSerialBarcode;
        CustomControls.mEntry txtSearchByBarcode;
        Button btnSearchByBarcode;
        StackLayout stackSearchByCamera;
        StackLayout stackQuicklyCamera;
        CustomControls.mNumericEntry txtQuicklyAmountCamera;
        Syncfusion.XForms.Buttons.SfCheckBox chkSerialCamera;
        Image btnSearchByCamera;
        StackLayout stackSearchByGroup;
        CustomControls.mEntry txtItemGroupSearchBar;
        ListView lstItemGroup;
        StackLayout stackSearchByGroupForPicture;
        CustomControls.mEntry txtSearchPictureByCode;
        Button btnSearchByPicture;
        ListView lstItemGroupForPicture;
        Lottie.Forms.AnimationView anmCheck;
        Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator indicator;

        /// <summary>
        /// `InitializeComponent` must run first, because it builds the views and assigns `Content`.
        /// The two frames that get rounded borders here are not created in the shown builder.
        /// </summary>
        public SearchItem()
        {
            InitializeComponent();
            RoundBorderRadiusControls.consRoundBorderRadius(frmSearchByGroup, Color.White, 10);
            RoundBorderRadiusControls.consRoundBorderRadius(frmSearchPicture, Color.White, 10);
        }

        /// <summary>
        /// Builds the whole visual tree by hand. Each control is created first, then wrapped in its
        /// panel, and `Content` is assigned last. The outer grid holds `stackContent` and
        /// `indicator` in the same default cell, so the busy indicator draws over the page. The
        /// camera image and the frame around it each get their own tap recognizer, both wired to
        /// `btnSearchByCamera_Clicked`, so a tap on either one starts a scan. Both quick-amount
        /// entries start at "1". The group list and the picture list both bind `ItemsSource` to the
        /// binding context itself.
        /// </summary>
        void InitializeComponent()
        {
            SegTypeControl = new Syncfusion.XForms.Buttons.SfSegmentedControl
            {
                Style = (Style)Application.Current.Resources["stlSegmentedButton"],
                SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings { Color = Color.White, StrokeThickness = 5 }
            };
            SegTypeControl.SelectionChanged += SegTypeControl_SelectionChanged;

            segTypeContainer = new StackLayout
            {
                Padding = new Thickness(70, 10, 70, 10),
                VerticalOptions = LayoutOptions.Start,
                Children = { SegTypeControl }
            };

            SegStkCardControl = new Syncfusion.XForms.Buttons.SfSegmentedControl
            {
                Style = (Style)Application.Current.Resources["stlSegmentedButton"],
                SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings { Color = Color.White, StrokeThickness = 5 }
            };
            SegStkCardControl.SelectionChanged += SegStkCardControl_SelectionChanged;

            segCardContainer = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 12),
                VerticalOptions = LayoutOptions.Start,
                Children = { SegStkCardControl }
            };

            segMainContainer = new StackLayout
            {
                Children = { segTypeContainer, segCardContainer }
            };
            segMainContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");

            txtSearchByCode = new CustomControls.mEntry
            {
                Text = "",
                Placeholder = "Kod / Açıklama",
                Style = (Style)Application.Current.Resources["stlEntryMicro"],
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry))
            };
            txtSearchByCode.Behaviors.Add(new CustomControls.EntryUpperCase());

            btnSearchByCode = new Button
            {
                Text = "Ara",
                Style = (Style)Application.Current.Resources["stlButtonMicro"]
            };
            btnSearchByCode.Clicked += btnSearchByCode_Clicked;

            stackSearchByCode = new StackLayout
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false,
                Children = { txtSearchByCode, btnSearchByCode }
            };

            txtQuicklyAmountBarcode = new CustomControls.mNumericEntry
            {
                Text = "1",
                Keyboard = Keyboard.Numeric,
                Style = (Style)Application.Current.Resources["stlNumericEntryMicro"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 100
            };
            txtQuicklyAmountBarcode.Behaviors.Add(new CustomControls.EntryNumericValidation());

            chkSerialBarcode = new Syncfusion.XForms.Buttons.SfCheckBox
            {
                Text = "Hızlı İşlem",
                IsChecked = false,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End
            };

            stackQuicklyBarcode = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { txtQuicklyAmountBarcode, chkSerialBarcode }
            };

            txtSearchByBarcode = new CustomControls.mEntry
            {
                Text = "",
                Placeholder = "Barkod Kodu",
                Style = (Style)Application.Current.Resources["stlEntryMicro"]
            };
            txtSearchByBarcode.Completed += txtSearchByBarcode_Completed;

            btnSearchByBarcode = new Button
            {
                Text = "Ara",
                Style = (Style)Application.Current.Resources["stlButtonMicro"]
            };
            btnSearchByBarcode.Clicked += btnSearchByBarcode_Clicked;

            StackLayout stackBarcodeEntry = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { txtSearchByBarcode, btnSearchByBarcode }
            };

            stackSearchByBarcode = new StackLayout
            {
                Padding = new Thickness(10),
                IsVisible = false,
                Children = { stackQuicklyBarcode, stackBarcodeEntry }
            };

            txtQuicklyAmountCamera = new CustomControls.mNumericEntry
            {
                Text = "1",
                Keyboard = Keyboard.Numeric,
                Style = (Style)Application.Current.Resources["stlNumericEntryMicro"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 100
            };
            txtQuicklyAmountCamera.Behaviors.Add(new CustomControls.EntryNumericValidation());

            chkSerialCamera = new Syncfusion.XForms.Buttons.SfCheckBox
            {
                Text = "Hızlı İşlem",
                IsChecked = false,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End
            };

            stackQuicklyCamera = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { txtQuicklyAmountCamera, chkSerialCamera }
            };

            btnSearchByCamera = new Image
            {
                Source = "Camera.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                WidthRequest = 128
            };
            TapGestureRecognizer tapCameraImage = new TapGestureRecognizer();
            tapCameraImage.Tapped += btnSearchByCamera_Clicked;
            btnSearchByCamera.GestureRecognizers.Add(tapCameraImage);

            Frame frmCamera = new Frame
            {
                Style = (Style)Application.Current.Resources["stlFrame"],
                BorderColor = Color.DarkGray,
                Padding = new Thickness(30),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = btnSearchByCamera
            };
            frmCamera.SetDynamicResource(VisualElement.BackgroundColorProperty, "WhiteBlackColor");
            TapGestureRecognizer tapCameraFrame = new TapGestureRecognizer();
            tapCameraFrame.Tapped += btnSearchByCamera_Clicked;
            frmCamera.GestureRecognizers.Add(tapCameraFrame);

            StackLayout stackCameraFrame = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { frmCamera }
            };

            stackSearchByCamera = new StackLayout
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Children = { stackQuicklyCamera, stackCameraFrame }
            };

            txtItemGroupSearchBar = new CustomControls.mEntry
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                Margin = new Thickness(5, 0, 5, 0),
                Placeholder = "Ara",
                Style = (Style)Application.Current.Resources["stlEntryMicro"]
            };
            txtItemGroupSearchBar.TextChanged += txtItemGroupSearchBar_TextChanged;

            StackLayout stackGroupSearchBar = new StackLayout
            {
                Children = { txtItemGroupSearchBar }
            };

            lstItemGroup = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorColor = Color.Transparent,
                HasUnevenRows = true,
                Margin = new Thickness(7, 0, 7, 0)
            };
            lstItemGroup.SetBinding(ListView.ItemsSourceProperty, new Binding("."));
            lstItemGroup.ItemSelected += lstItemGroup_ItemSelected;

            StackLayout stackGroupList = new StackLayout
            {
                Children = { lstItemGroup }
            };

            stackSearchByGroup = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10, 0, 10, 10),
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false,
                Children = { stackGroupSearchBar, stackGroupList }
            };

            txtSearchPictureByCode = new CustomControls.mEntry
            {
                Text = "",
                Placeholder = " Ara (Kod/Cins)",
                Keyboard = Keyboard.Default,
                Style = (Style)Application.Current.Resources["stlEntryMicro"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            txtSearchPictureByCode.Behaviors.Add(new CustomControls.EntryUpperCase());
            Grid.SetColumn(txtSearchPictureByCode, 0);

            btnSearchByPicture = new Button
            {
                Text = "Ara",
                Style = (Style)Application.Current.Resources["stlButtonMicro"]
            };
            btnSearchByPicture.Clicked += btnSearchByPicture_Clicked;
            Grid.SetColumn(btnSearchByPicture, 1);

            Grid grdPictureSearch = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                Children = { txtSearchPictureByCode, btnSearchByPicture }
            };

            Frame frmPictureSearch = new Frame
            {
                Style = (Style)Application.Current.Resources["stlFrame"],
                Padding = new Thickness(12),
                Content = grdPictureSearch
            };

            StackLayout stackPictureSearch = new StackLayout
            {
                Padding = new Thickness(10),
                Children = { frmPictureSearch }
            };
            Grid.SetRow(stackPictureSearch, 0);

            lstItemGroupForPicture = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorColor = Color.Transparent,
                HasUnevenRows = true
            };
            lstItemGroupForPicture.SetBinding(ListView.ItemsSourceProperty, new Binding("."));
            lstItemGroupForPicture.ItemSelected += lstItemGroupForPicture_ItemSelected;

            StackLayout stackPictureList = new StackLayout
            {
                Padding = new Thickness(5),
                Children = { lstItemGroupForPicture }
            };
            Grid.SetRow(stackPictureList, 1);

            Grid grdPicture = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                Children = { stackPictureSearch, stackPictureList }
            };

            stackSearchByGroupForPicture = new StackLayout
            {
                Padding = new Thickness(10),
                Children = { grdPicture }
            };

            anmCheck = new Lottie.Forms.AnimationView
            {
                Animation = "done.json",
                Loop = true,
                AutoPlay = true,
                HeightRequest = 250,
                WidthRequest = 250,
                IsPlaying = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            Grid.SetRow(anmCheck, 1);

            StackLayout stackContent = new StackLayout
            {
                Children =
                {
                    segMainContainer,
                    stackSearchByCode,
                    stackSearchByBarcode,
                    stackSearchByCamera,
                    stackSearchByGroup,
                    stackSearchByGroupForPicture,
                    anmCheck
                }
            };

            indicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
            {
                Style = (Style)Application.Current.Resources["stlIndicator"]
            };

            Grid grdMain = new Grid
            {
                Children = { stackContent, indicator }
            };

            Content = grdMain;
        }

        /// <summary>
        /// Copies the type tab's index into `SegStkControlByCardType.Position`, so that control's
        /// position follows the tab the user picks.
        /// </summary>
        void SegTypeControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            SegStkControlByCardType.Position = SegTypeControl.SelectedIndex;
        }

        /// <summary>
        /// Switching card type clears the barcode entry so an old barcode is not reused. It also
        /// rebuilds both code placeholders from the selected item's text. For an item text "A", the
        /// code entry shows "A Kodu" and the picture entry shows "AKodu", because the two
        /// concatenations differ.
        /// </summary>
        void SegStkCardControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            int SelectedIndex = SegStkCardControl.SelectedIndex;

            string strPlacehoder = SegStkCardControl.SelectedItem.ToString();

            txtSearchByBarcode.Text = null;
            txtSearchPictureByCode.Placeholder = strPlacehoder + "Kodu";
            txtSearchByCode.Placeholder = strPlacehoder + " Kodu";

            SegStkControlByCardType.Position = SegStkCardControl.SelectedIndex;
        }

        #region SearchByCode
        /// <summary>
        /// Shared result list for every search path. Handlers call `Clear()` on it before
        /// searching. `Clear()` empties the existing instance in place, so any other field holding
        /// the same list, such as `itemDefault.ItemValue_List` after a camera search, is emptied as
        /// well.
        /// </summary>
        List<ItemList> listStockItem = null;
        /// <summary>
        /// Code or description search. The steps are: optionally queue a picture refresh, run the
        /// card-type check, clear old results, search with or without prices, hide the panel, await
        /// `GoStockPage`, and finally toast the number of items found.
        /// </summary>
        async void btnSearchByCode_Clicked(object sender, EventArgs e)
        {
            IsVisibleLoading(true);

            // The refresh is posted to the main thread rather than called directly, so it is
            // queued instead of running inline inside this handler.
            if (frmSearchPicture.IsVisible)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SearchItemInternal();
                });
            }

            // The card-type check runs only when a tab other than index 0 is selected and the
            // barcode entry is empty. It matches `tblCariListTemp` rows on the current user code
            // and on the exact text of the code entry.
            if (SegStkCardControl.SelectedIndex != 0 && txtSearchByBarcode.Text.IsNullOrEmptyOrWhiteSpace()) // Müşteri Ve Tedarikçi Seçilmiş ise
            {
                try
                {
                    // `Task.Run` keeps the table query off the UI thread. `FirstOrDefault` yields
                    // null when no row matches, and in that case the handler goes on to the item
                    // search.
                    CKSCARI itemCari = await Task.Run(() => (from c in DataContext.tblCariListTemp
                                                             where c.UserCode == UserDefaultValues.strValueUserCode
                                                             && c.SAT_Cari_KodTEXT == txtSearchByCode.Text
                                                             select c).FirstOrDefault());
                    if (itemCari != null)
                    {
                        // The matched `Cari_Kodu` is stored in `itemDefault.CodeValue` before the
                        // tab check. So a match on tab 1 or 2 records the code, shows the prompt
                        // and stops without searching.
                        itemDefault.CodeValue = itemCari.Cari_Kodu;
                        int SelectedIndex = SegStkCardControl.SelectedIndex;
                        if (SelectedIndex == 1)
                        {
                            IsVisibleLoading(false);
                            await DisplayAlert("", "Lütfen Müşteri Seçiniz", "Tamam");
                            return;
                        }
                        else if (SelectedIndex == 2)
                        {
                            IsVisibleLoading(false);
                            await DisplayAlert("", "Lütfen Tedarikçi Seçiniz!", "Tamam");
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the lookup hides the indicator, is passed to
                    // `clsException.ExceptionHandler` tagged with this caller, and ends the
                    // handler without searching.
                    IsVisibleLoading(false);
                    clsException.ExceptionHandler("", new CallerPrm() { Caller = "SearchItem.xaml.cs->btnSearchByCode_Clicked" }, ex);
                    return;
                }
            }

            if (listStockItem != null)
            {
                listStockItem.Clear();
            }

            Task.Delay(TimeSpan.FromTicks(1000));

            // `chkPrices` chooses the priced search. Both calls get the trimmed code entry text;
            // the unpriced call also gets an empty first argument.
            if (chkPrices.IsChecked == false)
            {
                await SearchItem("", txtSearchByCode.Text.Trim());
            }
            else
            {
                await SearchItemWithPrices(txtSearchByCode.Text.Trim());
            }

            stackSearchByCode.IsVisible = false;
            IsVisibleLoading(false);
            await GoStockPage();
            UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.ITEM_COUNT + listStockItem.Count.ToString(), "", timeoutMilliseconds: 2000);
            // The search grid height is set only after `GoStockPage` has completed.
            grdSearch.HeightRequest = 80;
        }
        #endregion

        #region SearchByGroup
        /// <summary>
        /// Full list of item groups that the group search box filters. The filter always reads from
        /// this list and never writes to it.
        /// </summary>
        List<ItemGroupList> listItemGroup = null;
        /// <summary>
        /// Filters the groups on every keystroke. The typed text is upper-cased with the current
        /// culture, and then matched with case-sensitive `Contains` against four code and name
        /// fields. For example, "ab" becomes "AB" and matches "XAB1" but not "xab1". An empty box
        /// matches every group, because `Contains("")` is true. Matching rows are copied into new
        /// `ItemGroupList` objects carrying seven fields.
        /// </summary>
        private void txtItemGroupSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string key = txtItemGroupSearchBar.Text.ToUpper();

            lstItemGroup.IsVisible = true;

            GenerateListProductGroupData(listItemGroup.Where(x => x.StockGroupCode.Contains(key) || x.StockGroupName.Contains(key) || x.StockSubGroupCode.Contains(key) || x.StockSubGroupName.Contains(key)).Select(x => new ItemGroupList
            {
                StockGroupCode = x.StockGroupCode,
                StockGroupName = x.StockGroupName,
                StockSubGroupCode = x.StockSubGroupCode,
                StockSubGroupName = x.StockSubGroupName,

                RecordDate = x.RecordDate,
                RecUserCode = x.RecUserCode,
                RecordTime = x.RecordTime
            }).ToList());
        }

        /// <summary>
        /// Rebuilds the row template each time it is called. Each row shows the group code and name
        /// on one line, a 1-unit gray divider, then the subgroup code and name. The new list
        /// replaces the list's items on every call.
        /// </summary>
        void GenerateListProductGroupData(List<ItemGroupList> model_ItemGroupList)
        {
            var template = new DataTemplate(() =>
            {
                Label lblStockGroupCode = new Label() { HorizontalTextAlignment = TextAlignment.Start };
                lblStockGroupCode.SetBinding(Label.TextProperty, new Binding("StockGroupCode", stringFormat: ""));

                Label lblStockGroupName = new Label() { HorizontalTextAlignment = TextAlignment.Start };
                lblStockGroupName.SetBinding(Label.TextProperty, new Binding("StockGroupName", stringFormat: ""));

                StackLayout stack1 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        lblStockGroupCode,
                        lblStockGroupName
                    }
                };

                Label lblStockSubGroupCode = new Label() { HorizontalTextAlignment = TextAlignment.Start };
                lblStockSubGroupCode.SetBinding(Label.TextProperty, new Binding("StockSubGroupCode", stringFormat: ""));

                Label lblStockSubGroupName = new Label() { HorizontalTextAlignment = TextAlignment.Start };
                lblStockSubGroupName.SetBinding(Label.TextProperty, new Binding("StockSubGroupName", stringFormat: ""));

                StackLayout stack2 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        lblStockSubGroupCode,
                        lblStockSubGroupName
                    }
                };

                StackLayout stackMain = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,

                    Children =
                    {
                        stack1,
                        new BoxView(){ BackgroundColor = Color.Gray,HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand },
                        stack2
                    }
                };

                return new ViewCell { View = stackMain };
            });

            lstItemGroup.ItemsSource = model_ItemGroupList;
            lstItemGroup.ItemTemplate = template;
        }

        /// <summary>
        /// Group selection. The selected row is cast to `ItemGroupList` and its items are fetched.
        /// A toast shows either the item count or the no-items message, depending on whether the
        /// result is null or empty. The result then replaces `listStockItem` before `GoStockPage`
        /// runs.
        /// </summary>
        async void lstItemGroup_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            IsVisibleLoading(true);

            if (listStockItem != null)
            {
                listStockItem.Clear();
            }

            if (frmSearchPicture.IsVisible)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SearchItemInternal();
                });
            }

            Task.Delay(TimeSpan.FromTicks(1000));

            ItemGroupList modelSelectedItemGroup = (ItemGroupList)e.SelectedItem;
            var retItemList = await GetItemGroupForSearchItemForGetItemByByGroup(modelSelectedItemGroup);

            if (retItemList != null && retItemList.Count > 0)
            {
                UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.ITEM_COUNT + retItemList.Count.ToString(), "", timeoutMilliseconds: 2000);
            }
            else
            {
                UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.NO_EXIST_ITEMS, "", timeoutMilliseconds: 2000);
            }

            listStockItem = retItemList;

            IsVisibleLoading(false);
            await GoStockPage();
        }
        #endregion

        #region SearchByBarcode
        /// <summary>
        /// Barcode search. It uses the same card-type check as the code search, including matching
        /// on the code entry's text, but with no try/catch around it. The search term comes from
        /// `modelQuicklyBarcode.AuxiliaryBarcode`, not from the entry's text.
        /// </summary>
        async void btnSearchByBarcode_Clicked(object sender, EventArgs e)
        {
            IsVisibleLoading(true);

            if (frmSearchPicture.IsVisible)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SearchItemInternal();
                });
            }

            if (SegStkCardControl.SelectedIndex != 0 && txtSearchByBarcode.Text.IsNullOrEmptyOrWhiteSpace()) // Müşteri Ve Tedarikçi Seçilmiş ise
            {
                CKSCARI itemCari = await Task.Run(() => (from c in DataContext.tblCariListTemp
                                                         where c.UserCode == UserDefaultValues.strValueUserCode
                                                         && c.SAT_Cari_KodTEXT == txtSearchByCode.Text
                                                         select c).FirstOrDefault());
                if (itemCari != null)
                {
                    itemDefault.CodeValue = itemCari.Cari_Kodu;
                    if (SegStkCardControl.SelectedIndex == 1)
                    {
                        IsVisibleLoading(false);
                        await DisplayAlert("", "Lütfen Müşteri Seçiniz", "Tamam");
                        return;
                    }
                    else if (SegStkCardControl.SelectedIndex == 2)
                    {
                        IsVisibleLoading(false);
                        await DisplayAlert("", "Lütfen Tedarikçi Seçiniz!", "Tamam");
                        return;
                    }
                }

            }

            if (listStockItem != null)
            {
                listStockItem.Clear();
            }

            Task.Delay(TimeSpan.FromTicks(1000));

            // `chkPricesBarcode` chooses the priced search. Unlike the code search, this path
            // shows no item-count toast.
            if (chkPricesBarcode.IsChecked == false)
            {
                await SearchItem("", modelQuicklyBarcode.AuxiliaryBarcode);
            }
            else
            {
                await SearchItemWithPrices(modelQuicklyBarcode.AuxiliaryBarcode);
            }
            stackSearchByBarcode.IsVisible = false;

            IsVisibleLoading(false);
            await GoStockPage();
            grdSearch.HeightRequest = 80;
        }
        #endregion

        #region SearchByCamera
        /// <summary>
        /// Static, so all instances of this page share it. Every field starts null, and only the
        /// quick-process camera path sets `ItemValue_List`.
        /// </summary>
        static UpdatedStockAmounts itemDefaultWithBarcode = new UpdatedStockAmounts() { CodeValue = null, CountValue = null, ItemValue_List = null, PriceValue = null, TotalValue = null };
        /// <summary>
        /// Camera search. On tabs 1 and 2 it refuses before opening the scanner. A null scan result
        /// or null scan text shows an alert instead. On a scan, it calls one of two `clsLogo`
        /// lookups, then decodes the response read from `ApiManager._ResultModel`.
        /// </summary>
        async void btnSearchByCamera_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SearchItemInternal();
            });

            if (SegStkCardControl.SelectedIndex == 1)
            {
                await DisplayAlert("", "Tarama işlemini gerçekleştirmek için Müşteri sekmesini seçiniz ve geri dönünüz", "Tamam");
                return;
            }
            else if (SegStkCardControl.SelectedIndex == 2)
            {
                await DisplayAlert("", "Tarama işlemini gerçekleştirmek için Tedarikçi sekmesini seçiniz ve geri dönünüz", "Tamam");
                return;
            }

            var scanner_Item = new ZXing.Mobile.MobileBarcodeScanner();

            ZXing.Result result = await scanner_Item.Scan();
            if (result != null && result.Text != null)
            {
                IsVisibleLoading(true);
                if (listStockItem != null)
                {
                    listStockItem.Clear();
                }

                txtSearchPictureByCode.Text = result.Text;

                ResultModel retServiceModel = new ResultModel();
                clsLogo mylogo = new clsLogo();

                // The `clsLogo` call's return value is not used. The response is read afterwards
                // from `ApiManager._ResultModel`.
                if (chkSerialCamera.IsChecked == false)
                {
                    clsLogo.GetItemStockByAuxiliaryBarcode_WithPrices_ReturnServiceModel(result.Text);
                }
                else
                {
                    clsLogo.GetItemStockByAuxiliaryBarcodeWithSerial_ReturnServiceModel(result.Text);
                }

                // `NullValueHandling.Ignore` leaves properties whose JSON value is null at their
                // defaults. When `ResultData` stays null, the handler toasts "no items" and
                // returns.
                retServiceModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultModel>(ApiManager._ResultModel, new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                });

                List<ItemList> retItemList = new List<ItemList>();
                if (retServiceModel.ResultData != null)
                {
                    if (chkSerialCamera.IsChecked == false)
                    {
                        retItemList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ItemList>>(retServiceModel.ResultData);
                    }
                    else
                    {
                        retItemList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ItemList>>(retServiceModel.ResultData);
                        ItemList itemQuicklyList = new ItemList();
                        var doubleQuicklyAmountCamera = Convert.ToDouble(txtQuicklyAmountCamera.Text);

                        for (var i = 0; i < doubleQuicklyAmountCamera; i++)
                        {
                            itemQuicklyList = new ItemList();
                            itemQuicklyList.ItemCode = retItemList[0].ItemCode;
                            itemQuicklyList.ItemDescription = retItemList[0].ItemDescription;
                            itemQuicklyList.StockGroupCode = retItemList[0].StockGroupCode;
                            itemQuicklyList.StockSubGroupCode = retItemList[0].StockSubGroupCode;
                            itemQuicklyList.StockGroupName = retItemList[0].StockGroupName;
                            itemQuicklyList.StockSubGroupName = retItemList[0].StockSubGroupName;
                            itemQuicklyList.PictureName = retItemList[0].PictureName;
                            itemQuicklyList.MainUnit = retItemList[0].MainUnit;
                            itemQuicklyList.Unit_Code1 = retItemList[0].Unit_Code1;
                            itemQuicklyList.Unit_Code2 = retItemList[0].Unit_Code2;
                            itemQuicklyList.Unit_Code3 = retItemList[0].Unit_Code3;
                            itemQuicklyList.Unit_Code4 = retItemList[0].Unit_Code4;
                            itemQuicklyList.AccOfCountEntered = retItemList[0].AccOfCountEntered;
                            itemQuicklyList.ConvFact1 = retItemList[0].ConvFact1;
                            itemQuicklyList.ConvFact2 = retItemList[0].ConvFact2;
                            itemQuicklyList.ConvFact3 = retItemList[0].ConvFact3;
                            itemQuicklyList.ConvFact4 = retItemList[0].ConvFact4;
                            itemQuicklyList.SalesPrice = retItemList[0].SalesPrice;
                            itemQuicklyList.SalesPrice_2 = retItemList[0].SalesPrice_2;
                            itemQuicklyList.SalesPrice_3 = retItemList[0].SalesPrice_3;
                            itemQuicklyList.SalesPrice_4 = retItemList[0].SalesPrice_4;
                            itemQuicklyList.SalesPrice_5 = retItemList[0].SalesPrice_5;
                            itemQuicklyList.SalesPrice_6 = retItemList[0].SalesPrice_6;
                            itemQuicklyList.SalesPrice_7 = retItemList[0].SalesPrice_7;
                            itemQuicklyList.SalesPrice_8 = retItemList[0].SalesPrice_8;
                            itemQuicklyList.SalesPrice_9 = retItemList[0].SalesPrice_9;
                            itemQuicklyList.BuyingPrice = retItemList[0].BuyingPrice;
                            itemQuicklyList.BarcodeByUnit = retItemList[0].BarcodeByUnit;
                            itemQuicklyList.BarcodeByUnit_1 = retItemList[0].BarcodeByUnit_1;
                            itemQuicklyList.BarcodeByUnit_2 = retItemList[0].BarcodeByUnit_2;
                            itemQuicklyList.BarcodeByUnit_3 = retItemList[0].BarcodeByUnit_3;
                            itemQuicklyList.BarcodeByUnit_4 = retItemList[0].BarcodeByUnit_4;
                            itemQuicklyList.AuxiliaryBarcode = retItemList[0].AuxiliaryBarcode;
                            retItemList.Add(itemQuicklyList);

                            // Both fields are given the same list instance, so the `RemoveAt(0)`
                            // below also changes what they hold.
                            itemDefault.ItemValue_List = retItemList;
                            itemDefaultWithBarcode.ItemValue_List = retItemList;
                        }
                        if (retItemList.Count > 1)
                        {
                            retItemList.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    IsVisibleLoading(false);
                    UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.NO_EXIST_ITEMS, "", timeoutMilliseconds: 1500);
                    return;
                }

                hndSearch.IsPlaying = true;
                Task.Delay(1000);

                // With more than one item, `itemDefault` receives a separate copy made by
                // `ToList()`, so later clears of `listStockItem` do not empty it.
                if (retItemList.Count > 1)
                {
                    itemDefault.ItemValue_List = retItemList.ToList();
                    listStockItem = retItemList;
                }
                else
                {
                    if (!result.Text.IsNullOrEmptyOrWhiteSpace())
                    {
                        // With one item or none, the cached "SearchByBarcode" setting picks what
                        // goes into the code entry. 1 uses the item code, 3 uses `BarcodeByUnit`
                        // and 4 uses `AuxiliaryBarcode`. 2 and any other number use the scanned
                        // text; a null converts to 0 and falls to default. Cases 1, 3 and 4 read
                        // `retItemList[0]`, so an empty list throws `ArgumentOutOfRangeException`
                        // there.
                        switch (Convert.ToInt32(CachingData.GetCachedKey("SearchByBarcode")))
                        {
                            case 1: // 1-ItemCode 
                                {
                                    txtSearchByCode.Text = retItemList[0].ItemCode;
                                    break;
                                }
                            case 2: // 2-SellerCode
                                {
                                    txtSearchByCode.Text = result.Text;
                                    break;
                                }
                            case 3: // 3-BarcodeByUnit
                                {
                                    txtSearchByCode.Text = retItemList[0].BarcodeByUnit;
                                    break;
                                }
                            case 4: // 4-Aft_Code_1
                                {
                                    txtSearchByCode.Text = retItemList[0].AuxiliaryBarcode;
                                    break;
                                }
                            default:
                                {
                                    txtSearchByCode.Text = result.Text;
                                    break;
                                }
                        }
                    }
                }

                hndSearch.IsPlaying = false;
                // Every path that reaches here replaces `listStockItem` with `retItemList`, so the
                // toast counts the final list. The busy indicator is hidden only after
                // `GoStockPage` completes.
                listStockItem = retItemList;

                await GoStockPage();
                UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.ITEM_COUNT + listStockItem.Count.ToString(), "", timeoutMilliseconds: 2000);
                IsVisibleLoading(false);
            }
            else
            {
                await DisplayAlert("", "Bulunan Barkod Verisi Boş Olamaz!", "Tamam");
                return;
            }
        }
        #endregion

        #region SearchByPicture
        /// <summary>
        /// The picture search button only delegates to `SearchWithPictures`.
        /// </summary>
        async void btnSearchByPicture_Clicked(object sender, EventArgs e)
        { await SearchWithPictures(); }

        /// <summary>
        /// Results for the picture view, kept separate from `listStockItem`. Only the two
        /// action-sheet list options fill it.
        /// </summary>
        List<ItemList> listStockItemPicture = null;
        /// <summary>
        /// Selection in the picture group list. An action sheet decides how to load the chosen
        /// group.
        /// </summary>
        async void lstItemGroupForPicture_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            IsVisibleLoading(true);

            if (listStockItemPicture != null)
            {
                listStockItemPicture.Clear();
            }

            // `DisplayActionSheet` takes the cancel button text second and the destruction button
            // text third. So "Tamam" is the cancel button, and choosing it runs the plain group
            // search. "İptal", or any other result, matches no case and only refreshes.
            var ActionSheetResult = await DisplayActionSheet("Seçtiğiniz Ürün Hangi Arama Yöntemi İle Listelensin?", "Tamam", "İptal", "Min Max'lı Listele", "Miktarsız Listele");
            switch (ActionSheetResult)
            {
                // This branch fills `listStockItem` rather than `listStockItemPicture`, and awaits
                // `GoStockPage`. It queues `SearchItemInternal` here and again after the switch,
                // so this path queues it twice.
                case "Tamam":
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SearchItemInternal();
                        });

                        ItemGroupList modelSelectedItemGroup = (ItemGroupList)e.SelectedItem;
                        listStockItem = await GetItemGroupForSearchItemForGetItemByByGroup(modelSelectedItemGroup);

                        Task.Delay(2000);

                        if (listStockItem != null && listStockItem.Count > 0)
                        {
                            UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.ITEM_COUNT + listStockItem.Count.ToString(), "", timeoutMilliseconds: 2000);
                        }
                        else
                        {
                            UserDialogs.Instance.ErrorToast(Uyari_Mesajlari.NO_EXIST_ITEMS, "", timeoutMilliseconds: 2000);
                        }

                        IsVisibleLoading(false);
                        await GoStockPage();
                        break;
                    }
                // The two list options load the group with min/max values or without amounts. They
                // only fill `listStockItemPicture` and do not navigate.
                case "Min Max'lı Listele":
                    {
                        ItemGroupList modelSelectedItemGroup = (ItemGroupList)e.SelectedItem;
                        listStockItemPicture = await GetItemGroupForSearchItemForGetItemByForPictureByGroupWithMinMax(modelSelectedItemGroup);
                        break;
                    }
                case "Miktarsız Listele":
                    {
                        ItemGroupList modelSelectedItemGroup = (ItemGroupList)e.SelectedItem;
                        listStockItemPicture = await GetItemGroupForSearchItemForGetItemByForPictureByGroupWithoutAmounts(modelSelectedItemGroup);
                        break;
                    }
            }

            // Every branch ends by queuing a refresh and hiding the busy indicator.
            Device.BeginInvokeOnMainThread(() =>
            {
                SearchItemInternal();
            });

            IsVisibleLoading(false);
            Task.Delay(1000);
        }
        #endregion

    }
}
