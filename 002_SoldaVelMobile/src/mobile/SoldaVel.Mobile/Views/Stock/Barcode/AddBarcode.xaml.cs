/*
 * Lets a user attach a new barcode to one stock card and choose which of the card's two units it
 * belongs to. When the page appears with a card, it reloads the card and its existing barcodes
 * through wStockManager, then fills the unit picker and the labels. Without a card, only the
 * search-by-code path is shown; it pushes a StockCardList and removes this page from the
 * navigation stack. Scanned codes arrive as a MessagingCenter message from CameraPage, subscribed
 * in OnAppearing and unsubscribed in OnDisappearing. Saving checks the barcode text and unit,
 * sends an eStockBarcode, and on success hides the inputs and removes the page.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.Views.Camera;
using SoldaVel.Mobile.Worker.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.Barcode
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddBarcode : CustomControls.mCntPage
    {
        /// <summary>
        /// OnAppearing replaces this with a freshly loaded card, and OnDisappearing clears it. The
        /// save handler reads its CODE and unit names, so saving relies on OnAppearing having run
        /// with a card.
        /// </summary>
        eStockCard _Card = null;
        IList<eStockBarcode> _BarcodeList;
        public AddBarcode(eStockCard Card = null)
        {
            _Card = Card;
            InitializeComponent();
            // With no card there is nothing to attach a barcode to, so only the search area stays
            // visible.
            if (_Card == null)
            {
                stackBarcode.IsVisible = false;
                stackSave.IsVisible = false;
            }
            indicator.IsBusy = false;
            indicator.IsVisible = false;
        }
        protected override async void OnAppearing()
        {
            if (_Card != null)
            {
                using (wStockManager sm = new wStockManager())
                {
                    sData.showIndicator(indicator);
                    // The passed card is used only for its CODE; every field shown or saved
                    // afterwards comes from this reloaded copy.
                    _Card = await sm.GetCard(_Card.CODE, 0);
                    _BarcodeList = await GetBarcodes(_Card.CODE);
                    if (!string.IsNullOrWhiteSpace(_Card.UNIT1NAME))
                    {
                        PickerUnit.Items.Add(_Card.UNIT1NAME);
                    }
                    // Unit 1 is preselected, so a save without touching the picker gets unit
                    // pointer 1.
                    PickerUnit.SelectedItem = _Card.UNIT1NAME;
                    if (!string.IsNullOrWhiteSpace(_Card.UNIT2NAME))
                    {
                        PickerUnit.Items.Add(_Card.UNIT2NAME);
                    }
                    lblStockCode.Text = _Card.CODE;
                    lblStockName.Text = _Card.NAME;
                    if (_BarcodeList != null && _BarcodeList.Count > 0)
                    {
                        for (int i = 0; i < _BarcodeList.Count; i++)
                        {
                            // Each barcode is appended followed by " - ". For example, barcodes A
                            // and B give "A - B - ".
                            lblBarcodes.Text = $"{lblBarcodes.Text}" + $"{_BarcodeList[i].BARCODE} - ";
                        }
                    }
                    else
                    {
                        lblBarcodes.Text = "Ürüne ait tanımlı barkod bulunamadı.";
                    }
                    sData.hideIndicator(indicator);
                }
            }
            // The lambda fills the barcode entry with whatever string the camera page sends under
            // this message key.
            MessagingCenter.Subscribe<CameraPage, string>(this, "scannerSerialKey",
                (page, barcode) =>
                {
                    txtBarcode.Text = barcode;
                });
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Once this is null, a later OnAppearing skips reloading the card and the labels.
            _Card = null;
            // Unsubscribing here pairs with the subscription in OnAppearing, so only one handler
            // is active while the page is shown.
            MessagingCenter.Unsubscribe<CameraPage, string>(this, "scannerSerialKey");
            base.OnDisappearing();
        }
        private async void btnSearchByCode_Clicked(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            btnSearchByCode.IsEnabled = false;
            IList<eStockCard> aList;
            using (wStockManager ws = new wStockManager())
            {
                aList = await ws.stockCardListByCode(txtSearchByCode.Text, 0);
                // A null result re-enables the button, clears the search text and stays on this
                // page.
                if (aList == null)
                {
                    btnSearchByCode.IsEnabled = true;
                    txtSearchByCode.Text = "";
                    sData.hideIndicator(indicator);
                    return;
                }
            }
            await Task.Delay(50);
            await Navigation.PushAsync(new StockCardList(5, aList, 5), true);
            btnSearchByCode.IsEnabled = true;
            await Task.Delay(50);
            // After the list page is pushed, this page is removed by its full type name, so going
            // back from the list skips it.
            sData.RemoveNavigationPage(Navigation, new List<string> { "SoldaVel.Mobile.Views.Stock.Barcode.AddBarcode" });
            sData.hideIndicator(indicator);
        }
        private async Task<IList<eStockBarcode>> GetBarcodes(string ItemCode)
        {
            // The busy indicator is turned on here but not off; the caller hides it once the
            // labels are filled.
            indicator.IsBusy = true;
            indicator.IsVisible = true;
            IList<eStockBarcode> BarcodeList = null;
            using (wStockManager ws = new wStockManager())
            {
                BarcodeList = await ws.BarcodeList(ItemCode);
            }
            return BarcodeList;
        }
        private async void TapCamera_Tapped(object sender, EventArgs e)
        {
            await Task.Delay(10);
            sData.showIndicator(indicator);
            imgCamera.IsEnabled = false;
            // Without a granted camera permission, the handler undoes its busy state and returns
            // without a message.
            PermissionStatus cameraStatus = await CheckPermission.Check<Xamarin.Essentials.Permissions.Camera>(new Xamarin.Essentials.Permissions.Camera());
            if (cameraStatus != PermissionStatus.Granted)
            {
                sData.hideIndicator(indicator);
                imgCamera.IsEnabled = true;
                return;
            }
            PrinterSettings pSettings;
            using (PrinterManager pm = new PrinterManager())
            {
                // The stored settings decide which scanner popup opens. If no settings exist, an
                // alert is shown instead.
                pSettings = pm.Get();
                if (pSettings == null)
                {
                    sData.hideIndicator(indicator);
                    imgCamera.IsEnabled = true;
                    await DisplayAlert("Hata !", "Kamera ayarları bulunamadı.", "Tamam");
                    return;
                }
                // UseOtherCamera opens the ZXingCamera popup. Otherwise CameraPage opens, and it
                // reports its result through the message subscribed in OnAppearing.
                if (pSettings.UseOtherCamera == true)
                {
                    await Task.Delay(50);
                    await Navigation.PushPopupAsync(new ZXingCamera());
                }
                else
                {
                    await Task.Delay(50);
                    await Navigation.PushPopupAsync(new CameraPage(false, -1, 1d));
                }
            }
            imgCamera.IsEnabled = true;
            sData.hideIndicator(indicator);
        }
        private async void btnSaveBarcode_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtBarcode.Text))
            {
                sData.ShortMessage("Barkod kodu boş bırakılamaz.");
                return;
            }
            string aUnit = PickerUnit.SelectedItem == null ? "" : PickerUnit.SelectedItem.ToString();
            if (string.IsNullOrWhiteSpace(aUnit))
            {
                sData.ShortMessage("Birim kodu boş bırakılamaz.");
                return;
            }
            // The unit must match one of the card's two unit names exactly.
            if (aUnit != _Card.UNIT1NAME && aUnit != _Card.UNIT2NAME)
            {
                sData.ShortMessage("Seçili birim karta tanımlı değildir.");
                return;
            }
            using (wStockManager w = new wStockManager())
            {
                sData.showIndicator(indicator);
                eStockBarcode aBarcodeEntity = new eStockBarcode();
                aBarcodeEntity.BARCODE = txtBarcode.Text;
                aBarcodeEntity.STOCKCODE = _Card.CODE;
                // Unit 1 gives pointer 1, and any other accepted unit gives 2. For example, with
                // units "PCS" and "BOX", choosing "BOX" gives 2. If both names are equal, the
                // result is 1.
                aBarcodeEntity.UNITPOINTER = aUnit == _Card.UNIT1NAME ? 1 : 2;
                Model.eOperationResult<string> Result = await w.SaveBarcode(aBarcodeEntity);
                // On success the inputs are hidden and the page is removed. On failure the server
                // message is shown longer and the entered barcode stays for another try.
                if (Result.IsSucceeded)
                {
                    stackBarcode.IsVisible = false;
                    stackSave.IsVisible = false;
                    await Task.Delay(50);
                    sData.ShortMessage(Result.Message);
                    sData.RemoveNavigationPage(Navigation, new List<string> { "SoldaVel.Mobile.Views.Stock.Barcode.AddBarcode" });
                }
                else
                {
                    sData.LongMessage(Result.Message);
                }
                sData.hideIndicator(indicator);
            }
        }
    }
}
