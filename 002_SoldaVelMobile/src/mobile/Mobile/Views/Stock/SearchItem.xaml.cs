/*
 * Lets the user find a stock or service card by code/name, barcode, camera scan, group or picture.
 * Two segmented controls choose the mode. The constructor sets the starting segments from the
 * `_Source` value, the active fiche and the user's authorization.
 * `SegStkCardControl_SelectionChanged` then shows one input panel at a time, clears the inputs and
 * moves focus. Typed barcodes, the barcode button and camera messages all go through
 * `getItemFromBarcode`. The shared `FromCamera` flag, set before each of those calls, decides
 * whether that method refocuses and clears the barcode entry. Message subscriptions are added in
 * `OnAppearing` and removed in `OnDisappearing`.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Views.Camera;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using Plugin.SimpleAudioPlayer;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchItem : CustomControls.mCntPage
    {
        /// <summary>
        /// `Source` is kept in `_Source`, which later picks the save path in `getItemFromBarcode`.
        /// Values 1 and 2 hide the stock/service choice, and only 1 also hides the quick camera and
        /// quick barcode panels.
        /// </summary>
        public SearchItem(int Source)
        {
            this._Source = Source;
            Auth = sData.ActiveUser.AuthorizationDetail;
            InitializeComponent();
            this.Icon = "searchFiche.png";
            this.Title = "Ürün Ara";


            // Segment index 0 is stock card and 1 is service card. `btnSearchByCode_Clicked` turns
            // this index into line type 0 or 4.
            List<string> SegTypes = new List<string> { "Stok Kartı", "Hizmet Kartı" };
            SegTypeControl.ItemsSource = SegTypes;
            SegTypeControl.VisibleSegmentsCount = SegTypes.Count;
            SegTypeControl.SelectedIndex = 0;

            #region Kart Tipi
            // Index order matters: 0 code/name, 1 barcode, 2 camera, 3 group, 4 picture. The
            // `switch` in `SegStkCardControl_SelectionChanged` and the authorization mapping below
            // both rely on these positions.
            List<string> list = new List<string>() { "Kod/Ad", "Barkod", "Kamera", "Grup", "Resim" };
            SegStkCardControl.ItemsSource = list;
            SegStkCardControl.VisibleSegmentsCount = list.Count;
            // Going through 1 before 0 makes the control register a change to 0. The selection
            // handler therefore runs for the code/name panel, and loads the group list, even if 0
            // was already the control's index.
            SegStkCardControl.SelectedIndex = 1;
            SegStkCardControl.SelectedIndex = 0;

            // Sources 1 and 2 always search stock cards, so the type choice is fixed at 0 and
            // hidden. Otherwise, an active fiche whose own `Source` is 2 or 3 gets the same
            // treatment, and the card-type panel is forced visible.
            if (_Source == 1 || _Source == 2)
            {
                SegTypeControl.SelectedIndex = 0;
                this.segTypeContainer.IsVisible = false;
            }
            else if (sData.ActiveFiche != null)
            {
                if (sData.ActiveFiche.Source == 2 || sData.ActiveFiche.Source == 3)
                {
                    SegTypeControl.SelectedIndex = 0;
                    this.SegTypeControl.IsVisible = false;
                    this.segTypeContainer.IsVisible = false;
                    this.segCardContainer.IsVisible = true;
                    this.SegStkCardControl.IsVisible = true;

                    txtSearchByBarcode.Text = "";
                    txtSearchByCode.Text = "";
                }
            }
            if (sData.ActiveUser != null)
            {
                // Maps the user's `StockSearchType` to a segment index, overriding the 0 chosen
                // above. For example, type 0 opens the barcode panel (index 1) and type 3 opens
                // code/name (index 0). Unknown values fall back to code/name.
                switch (Auth.StockSearchType)
                {
                    case 0:
                        SegStkCardControl.SelectedIndex = 1;
                        break;
                    case 1:
                        SegStkCardControl.SelectedIndex = 2;
                        break;
                    case 2:
                        SegStkCardControl.SelectedIndex = 3;
                        break;
                    case 3:
                        SegStkCardControl.SelectedIndex = 0;
                        break;
                    case 4:
                        SegStkCardControl.SelectedIndex = 4;
                        break;
                    default:
                        SegStkCardControl.SelectedIndex = 0;
                        break;
                }
            }
            #endregion
            // The quick-entry panels for camera and barcode are shown for every source except 1.
            this.stackQuicklyCamera.IsVisible = _Source != 1 ? true : false;
            this.stackQuicklyBarcode.IsVisible = _Source != 1 ? true : false;



            txtSearchByBarcode.Text = "";
            txtSearchByCode.Text = "";
            txtSearchPictureByCode.Text = "";

            // Both players are created and loaded once per page, so each scan can replay them
            // without reloading the files. `errorSound` is played whenever a serial get or save
            // step fails.
            successSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            successSound.Load(GetStreamFromFile("success.wav"));

            errorSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            errorSound.Load(GetStreamFromFile("error.mp3"));
        }

        /// <summary>
        /// `FromCamera` is true only while a camera-message scan is handled. `itemGroupList` is
        /// filled on the first card-type change and reused after that. `isPageLoaded` stays false
        /// until the first `OnAppearing`.
        /// </summary>
        bool FromCamera; IList<eStockGroup> itemGroupList; bool isPageLoaded = false;
        eAuthorization Auth;
        int _Source = -1;

        private ISimpleAudioPlayer successSound;
        private ISimpleAudioPlayer errorSound;

        /// <summary>
        /// Only stock cards (index 0) offer the card-type modes. Choosing service hides that panel
        /// and resets the mode to code/name. If the mode was not already 0, this also triggers
        /// `SegStkCardControl_SelectionChanged`.
        /// </summary>
        private void SegTypeControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            if (e.Index == 0)
            {
                this.segCardContainer.IsVisible = true;
            }
            else
            {
                this.segCardContainer.IsVisible = false;
                SegStkCardControl.SelectedIndex = 0;
                txtSearchByBarcode.Text = "";
                txtSearchByCode.Text = "";
                txtSearchPictureByCode.Text = "";
            }
        }

        /// <summary>
        /// On each mode change, the group list is loaded only while `itemGroupList` is still null.
        /// A null reply leaves it null, so the load is retried on the next change. Both group lists
        /// share the same bound data.
        /// </summary>
        private void SegStkCardControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            if (itemGroupList == null)
            {
                using (wStockManager client = new wStockManager())
                {
                    itemGroupList = client.stockCardMainGroupList();
                    lstItemGroup.BindingContext = itemGroupList;
                    lstItemGroupForPicture.BindingContext = itemGroupList;
                }
            }
            switch (SegStkCardControl.SelectedIndex)
            {
                case 0:
                    this.stackSearchByBarcode.IsVisible = false;
                    this.stackSearchByCamera.IsVisible = false;
                    this.stackSearchByGroup.IsVisible = false;
                    this.stackSearchByCode.IsVisible = true;
                    this.stackSearchByGroupForPicture.IsVisible = false;
                    txtSearchByBarcode.Text = "";
                    txtSearchByCode.Text = "";
                    txtSearchPictureByCode.Text = "";
                    // Code/name mode focuses its entry only after the page has appeared. The
                    // selection made in the constructor runs before that, so it does not try to
                    // focus the entry early.
                    if (isPageLoaded)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.txtSearchByCode.Focus();
                        });
                    }
                    break;
                case 1:
                    this.stackSearchByBarcode.IsVisible = true;
                    this.stackSearchByCode.IsVisible = false;
                    this.stackSearchByCamera.IsVisible = false;
                    this.stackSearchByGroup.IsVisible = false;
                    this.stackSearchByGroupForPicture.IsVisible = false;
                    txtSearchByBarcode.Text = "";
                    txtSearchByCode.Text = "";
                    txtSearchPictureByCode.Text = "";
                    // Barcode mode always queues focus on its entry, so a scanner or keyboard can
                    // type into it at once.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.txtSearchByBarcode.Focus();
                    });
                    break;

                case 2:
                    this.stackSearchByBarcode.IsVisible = false;
                    this.stackSearchByCode.IsVisible = false;
                    this.stackSearchByGroup.IsVisible = false;
                    this.stackSearchByCamera.IsVisible = true;
                    this.stackSearchByGroupForPicture.IsVisible = false;
                    txtSearchByBarcode.Text = "";
                    txtSearchByCode.Text = "";
                    txtSearchPictureByCode.Text = "";

                    // Camera, group and picture modes clear both entries and move focus to
                    // `chkSerialCamera`, so neither text entry keeps focus.
                    this.txtSearchByCode.Unfocus();
                    this.txtSearchByBarcode.Unfocus();
                    this.chkSerialCamera.Focus();
                    break;

                case 3:
                    this.stackSearchByBarcode.IsVisible = false;
                    this.stackSearchByCode.IsVisible = false;
                    this.stackSearchByCamera.IsVisible = false;
                    this.stackSearchByGroup.IsVisible = true;
                    this.stackSearchByGroupForPicture.IsVisible = false;
                    txtSearchByBarcode.Text = "";
                    txtSearchByCode.Text = "";
                    // Group and picture modes also clear the group search bar, so a filter from an
                    // earlier visit is not kept.
                    txtItemGroupSearchBar.Text = "";
                    txtSearchPictureByCode.Text = "";
                    this.txtSearchByCode.Unfocus();
                    this.txtSearchByBarcode.Unfocus();
                    this.chkSerialCamera.Focus();
                    break;

                case 4:
                    this.stackSearchByBarcode.IsVisible = false;
                    this.stackSearchByCode.IsVisible = false;
                    this.stackSearchByCamera.IsVisible = false;
                    this.stackSearchByGroup.IsVisible = false;
                    this.stackSearchByGroupForPicture.IsVisible = true;
                    txtSearchByBarcode.Text = "";
                    txtSearchByCode.Text = "";
                    txtItemGroupSearchBar.Text = "";
                    txtSearchPictureByCode.Text = "";
                    this.txtSearchByCode.Unfocus();
                    this.txtSearchByBarcode.Unfocus();
                    this.chkSerialCamera.Focus();
                    break;
            }
        }

        /// <summary>
        /// Each time the page shows, it hides the loading indicator, empties the search boxes and
        /// refocuses the entry for the code or barcode mode. Other modes get no focus change.
        /// </summary>
        protected override void OnAppearing()
        {
            sData.hideIndicator(indicator);
            this.txtSearchByCode.Text = "";
            this.txtSearchByBarcode.Text = "";
            txtSearchPictureByCode.Text = "";

            if (SegStkCardControl.SelectedIndex == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.txtSearchByCode.Focus();
                });
            }
            else if (SegStkCardControl.SelectedIndex == 1)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.txtSearchByBarcode.Focus();
                });
            }

            // A barcode from `CameraPage` sets `FromCamera` before the lookup. This makes
            // `getItemFromBarcode` skip the serial-save branch and leave the barcode entry alone.
            MessagingCenter.Subscribe<CameraPage, string>(this, "scannerSerialKey", async (page, barcode) =>
            {
                FromCamera = true;
                await getItemFromBarcode(barcode);
            });

            // After `AddQuickItem` returns a non-blank result, focus goes back to the entry of the
            // current code or barcode mode. Other modes, or a blank result, change nothing.
            MessagingCenter.Subscribe<AddQuickItem, string>(this, "fromAddQuick", (page, result) =>
            {
                if (SegStkCardControl.SelectedIndex == 0)
                {
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.txtSearchByCode.Focus();
                        });
                    }
                }
                else if (SegStkCardControl.SelectedIndex == 1)
                {
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.txtSearchByBarcode.Focus();
                        });
                    }
                }
            });




            // From here on, code/name selection changes may move focus.
            isPageLoaded = true;
            base.OnAppearing();
        }

        /// <summary>
        /// Removes the two subscriptions added in `OnAppearing`, so messages reach this page only
        /// while it is on screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<CameraPage, string>(this, "scannerSerialKey");
            MessagingCenter.Unsubscribe<AddQuickItem, string>(this, "fromAddQuick");
            base.OnDisappearing();
        }
        private async void btnSearchByCode_Clicked(object sender, EventArgs e)
        {
            // Line type 0 searches stock cards and 4 searches service cards, following the type
            // segment.
            int LineType = SegTypeControl.SelectedIndex == 0 ? 0 : 4;
            {
                sData.showIndicator(indicator);
                btnSearchByCode.IsEnabled = false;
                IList<SoldaVel.EntityMain.Stock.eStockCard> myresult = null;
                using (wStockManager ws = new wStockManager())
                {
                    myresult = await ws.stockCardListByCode(txtSearchByCode.Text, LineType);
                    // Only a null reply stops here, which restores the button and clears the
                    // boxes. An empty list still opens `StockCardList`.
                    if (myresult == null)
                    {
                        btnSearchByCode.IsEnabled = true;
                        sData.hideIndicator(indicator);
                        this.txtSearchByCode.Text = "";
                        txtSearchPictureByCode.Text = "";
                        return;
                    }
                }
                btnSearchByCode.IsEnabled = true;
                sData.hideIndicator(indicator);
                // The list page receives `_Source` and the line type, so it works in the same
                // context as this search.
                await Navigation.PushAsync(new StockCardList(_Source, myresult, LineType), true);
            }
        }

        private async void btnSearchByBarcode_Clicked(object sender, EventArgs e)
        {
            // Typed searches clear `FromCamera`, so an empty or unknown barcode refocuses and
            // clears the entry.
            FromCamera = false;
            btnSearchByBarcode.IsEnabled = false;
            await getItemFromBarcode(this.txtSearchByBarcode.Text);
            btnSearchByBarcode.IsEnabled = true;
        }

        /// <summary>
        /// Pressing Enter in the barcode entry starts the same lookup as the button.
        /// </summary>
        private async void txtSearchByBarcode_Completed(object sender, EventArgs e)
        {
            FromCamera = false;
            await getItemFromBarcode(this.txtSearchByBarcode.Text);
        }

        /// <summary>
        /// Handles one barcode. With the serial checkbox on and typed input, it saves a line right
        /// away, using a helper chosen by `_Source`. In all other cases it looks the card up
        /// remotely and passes the first match to `SetItemFromBarcode`.
        /// </summary>
        private async Task getItemFromBarcode(string Barcode)
        {
            eActiveFiche activeFiche = sData.ActiveFiche;
            string BarcodeCode = Barcode;

            // A blank barcode does nothing but wait 50 ms and, for typed input, refocus and clear
            // the entry.
            if (string.IsNullOrWhiteSpace(BarcodeCode))
            {
                await Task.Delay(50);
                if (!FromCamera)
                {
                    this.txtSearchByBarcode.Focus();
                    this.txtSearchByBarcode.Text = "";
                }
                return;
            }

            // Camera scans never take the serial path, even with `chkSerialBarcode` checked.
            if (chkSerialBarcode.IsChecked.Value && !FromCamera)
            {
                if (_Source == 0)
                {
                    using (wFicheManager fiche = new wFicheManager())
                    {
                        // A blank quantity box counts as 1. Any parsed value of zero or less is
                        // also raised to 1, so "0" or "-3" becomes 1.
                        double ItemQuickAmount = string.IsNullOrWhiteSpace(txtQuicklyAmountBarcode.Text) ? 1.0 : sData.convertDoubleFromString(txtQuicklyAmountBarcode.Text);
                        if (ItemQuickAmount <= 0)
                            ItemQuickAmount = 1.0;

                        // Serial entry takes two server steps: build a temporary line, then save
                        // it. A failure at either step plays the error sound, clears the entry and
                        // shows the server message.
                        eOperationResult<eTempItemLine> ItemResult = await fiche.GetSeriallyItemLine(BarcodeCode, ItemQuickAmount);
                        if (!ItemResult.IsSucceeded)
                        {
                            errorSound.Play();
                            this.txtSearchByBarcode.Focus();
                            this.txtSearchByBarcode.Text = "";
                            await DisplayAlert("Hata !", "İşlem başarısız.\n" + ItemResult.Message, "Tamam");
                            return;
                        }
                        if (ItemResult.IsWarning)
                        {
                            // A warning needs confirmation. "Vazgeç" drops the scan and clears the
                            // entry before anything is saved.
                            if (!await DisplayAlert("Uyarı", ItemResult.WarningMessage, "Devam Et", "Vazgeç"))
                            {
                                this.txtSearchByBarcode.Focus();
                                this.txtSearchByBarcode.Text = "";
                                return;
                            }
                        }
                        eTempItemLine tempItemLine = ItemResult.ReturnData as eTempItemLine;
                        // A non-zero ID means the line already exists, so the save updates it
                        // instead of inserting a new one.
                        bool isUpdate = tempItemLine.ID == 0 ? false : true;
                        ItemResult = await fiche.SaveSeriallyRecord(tempItemLine, isUpdate);
                        if (!ItemResult.IsSucceeded)
                        {
                            errorSound.Play();
                            this.txtSearchByBarcode.Focus();
                            this.txtSearchByBarcode.Text = "";
                            await DisplayAlert("Hata !", "İşlem başarısız.\n" + ItemResult.Message, "Tamam");
                            return;
                        }

                        OperationSuccess();
                    }
                }
                else if (_Source == 2)
                {
                    // Source 2 repeats the same get, confirm and save flow with the stock fiche
                    // helper and stock line types.
                    using (wStockFicheManager fiche = new wStockFicheManager())
                    {
                        double ItemQuickAmount = string.IsNullOrWhiteSpace(txtQuicklyAmountBarcode.Text) ? 1.0 : sData.convertDoubleFromString(txtQuicklyAmountBarcode.Text);
                        if (ItemQuickAmount <= 0)
                            ItemQuickAmount = 1.0;

                        eOperationResult<eTempStockLine> ItemResult = await fiche.GetSeriallyItemLine(BarcodeCode, ItemQuickAmount);
                        if (!ItemResult.IsSucceeded)
                        {
                            errorSound.Play();
                            this.txtSearchByBarcode.Focus();
                            this.txtSearchByBarcode.Text = "";
                            await DisplayAlert("Hata !", "İşlem başarısız.\n" + ItemResult.Message, "Tamam");
                            return;
                        }
                        if (ItemResult.IsWarning)
                        {
                            if (!await DisplayAlert("Uyarı", ItemResult.WarningMessage, "Devam Et", "Vazgeç"))
                            {
                                this.txtSearchByBarcode.Focus();
                                this.txtSearchByBarcode.Text = "";
                                return;
                            }
                        }
                        eTempStockLine tempItemLine = ItemResult.ReturnData as eTempStockLine;
                        bool isUpdate = tempItemLine.ID == 0 ? false : true;
                        ItemResult = await fiche.SaveSeriallyRecord(tempItemLine, isUpdate);
                        if (!ItemResult.IsSucceeded)
                        {
                            errorSound.Play();
                            this.txtSearchByBarcode.Focus();
                            this.txtSearchByBarcode.Text = "";
                            await DisplayAlert("Hata !", "İşlem başarısız.\n" + ItemResult.Message, "Tamam");
                            return;
                        }

                        OperationSuccess();
                    }
                }
                else
                {
                    // For any other source, serial mode only looks the barcode up in the local
                    // SQLite store and opens that card's detail by `CODE`. A miss does nothing and
                    // shows no message.
                    using (wFicheManager fiche = new wFicheManager())
                    {
                        using (StockLocalDB sld = new StockLocalDB())
                        {
                            var result = await sld.GetStockCardByBarcode(BarcodeCode);
                            if (result != null)
                            {
                                fiche.cardDetailInfo(indicator, Navigation, result.CODE);
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-serial path: the barcode is looked up on the server, and both a null and an
                // empty reply count as not found.
                using (wStockManager ws = new wStockManager())
                {
                    sData.showIndicator(indicator);
                    var result = await ws.GetStockCardByBarcode(BarcodeCode);
                    if (result == null || result.Count == 0)
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("HATA !.", BarcodeCode + " koduna sahip ürün bilgisine ulaşılamadı.", "Tamam");
                        // After the not-found alert, a 50 ms pause comes before typed input is
                        // refocused and cleared. A camera scan leaves the entry as it was.
                        await Task.Delay(50);
                        if (!FromCamera)
                        {
                            this.txtSearchByBarcode.Focus();
                            this.txtSearchByBarcode.Text = "";
                        }
                        return;
                    }

                    // Sources 0 and 2 apply the match only while a fiche is active, and otherwise
                    // skip it silently. Other sources always apply it. Only the first returned
                    // card is used.
                    if (_Source == 0 || _Source == 2)
                    {
                        if (activeFiche != null)
                        {
                            SetItemFromBarcode(result[0]);
                        }
                    }
                    else
                    {
                        SetItemFromBarcode(result[0]);
                    }


                    sData.hideIndicator(indicator);
                }
            }
        }
    }
}
