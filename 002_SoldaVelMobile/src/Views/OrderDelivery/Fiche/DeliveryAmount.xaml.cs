/*
 * Records deliveries against the lines of the active order fiche. A code typed into the search
 * box, or received from a camera page through MessagingCenter, is resolved to a stock card by
 * barcode and then by stock code. It is then matched to the fiche's lines. A single match is
 * loaded into the amount panel; several matches are listed for the user to choose. The chosen line
 * is held in the static _TempLine and the matching stock card in _stockCard, while _TempFiche
 * supplies the warehouse when btnSave_Clicked writes the line through OrderDeliveryLocalDB. When
 * the serial-barcode box is checked, each recognised scan adds one to the shipped amount and saves
 * at once, with sounds and an animation instead of the manual panel.
 */
using Lottie.Forms;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Views.Camera;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DeliveryAmount : CustomControls.mCntPage
    {
        /// <summary>
        /// The line being delivered. It is public and static, so it can be set before the page
        /// appears; OnAppearing calls SetElementValue, which then shows that line straight away.
        /// ClearElementValue sets it back to null.
        /// </summary>
        public static Model.lorlarixProcess.ItemLine.eTempItemLine _TempLine;
        /// <summary>
        /// Only read in serial-barcode mode: when true, the amount panel is shown for manual entry
        /// instead of auto-saving. ClearElementValue resets it to false, so it affects only the
        /// next line that is loaded.
        /// </summary>
        public static bool _FromManualDelivery = false;
        /// <summary>
        /// Loaded in OnAppearing from the active fiche; btnSave_Clicked copies its warehouse number
        /// and name onto the saved line.
        /// </summary>
        eTempFiche _TempFiche;
        /// <summary>
        /// Stock card of _TempLine, fetched in SetElementValue. It supplies UNIT2MULTIPLE for
        /// converting between the first and second unit in both directions.
        /// </summary>
        eStockCard _stockCard;

        /// <summary>
        /// Both players are created and loaded once per page instance in the constructor. They are
        /// only played when the serial-barcode box is checked.
        /// </summary>
        Plugin.SimpleAudioPlayer.ISimpleAudioPlayer successSound;
        Plugin.SimpleAudioPlayer.ISimpleAudioPlayer errorSound;
        public DeliveryAmount()
        {
            InitializeComponent();

            IconImageSource = "searchFiche.png";
            Title = "Ürün Ara";

            successSound = Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            successSound.Load(GetStreamFromFile("success.wav"));
            errorSound = Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            errorSound.Load(GetStreamFromFile("error.mp3"));
        }

        /// <summary>
        /// Builds the embedded resource name by prefixing the file name with the sounds namespace
        /// path. GetManifestResourceStream returns null when no resource has that exact name.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("SoldaVel.Mobile.sounds." + filename);
            return stream;
        }

        /// <summary>
        /// Keeps the delivery amount field read-only while the fiche and any preset line load, and
        /// re-enables it afterwards.
        /// </summary>
        protected override void OnAppearing()
        {
            txtDeliveryAmount.IsEditable = false;
            SetElementValue();
            using (OrderDeliveryLocalDB context = new OrderDeliveryLocalDB())
            {

                // With no active fiche, _TempFiche keeps whatever value it already had.
                if (sData.ActiveFiche != null)
                {
                    _TempFiche = context.GetFicheLocalDB(sData.ActiveFiche.FicheID);
                }
                // Scanner pages report a code through these messages; the handler puts it in the
                // search box and runs the same search as typing. The subscriptions are removed in
                // OnDisappearing, so a page that is shown again does not subscribe twice.
                MessagingCenter.Subscribe<CameraPage, string>(this, "scannerSerialKey", (page, barcode) =>
                {
                    txtSearchItem.Text = barcode;
                    SearchItemFromList();
                });


                MessagingCenter.Subscribe<ZXingCamera, string>(this, "scannerSerialKeyZXing", (page, barcode) =>
                {
                    txtSearchItem.Text = barcode;
                    SearchItemFromList();
                });
            }

            txtDeliveryAmount.IsEditable = true;
            base.OnAppearing();
        }

        /// <summary>
        /// Unsubscribing here ensures scans made while another page is in front do not reach this
        /// one. Clearing also resets the static line and manual flag for the next visit.
        /// </summary>
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<CameraPage, string>(this, "scannerSerialKey");
            MessagingCenter.Unsubscribe<ZXingCamera, string>(this, "scannerSerialKeyZXing");
            ClearElementValue();
            base.OnDisappearing();
        }

        private void imgDeleteText_Tapped(object sender, EventArgs e)
        {
            txtSearchItem.Text = "";
        }

        /// <summary>
        /// The text is read before ClearElementValue, because clearing empties the search box. Any
        /// previously loaded line is dropped before the new lookup starts.
        /// </summary>
        private async void SearchItemFromList()
        {
            string Code = txtSearchItem.Text;
            ClearElementValue();
            if (!string.IsNullOrWhiteSpace(Code))
            {
                using (StockLocalDB _stockDB = new StockLocalDB())
                {
                    // Barcode lookup runs first and stock code lookup second. Both successful
                    // paths pass the card's CODE to SetItem, so a barcode ends up matched against
                    // order lines by stock code.
                    var result = await _stockDB.GetStockCardByBarcode(Code);
                    if (result == null)
                    {
                        result = await _stockDB.GetStockCard(Code);
                        if (result == null)
                        {
                            // The short delays before the alert and before focusing give the UI
                            // time to settle between the scan, the sound and the dialog.
                            await Task.Delay(50);
                            if (chkSerialBarcode.IsChecked.Value)
                            {
                                errorSound.Play();
                            }
                            await DisplayAlert("Hata !", " [ " + Code + " ] kodlu ürün bulunamadı.", "Tamam");
                            await Task.Delay(50);
                            txtSearchItem.Text = "";
                            txtSearchItem.Focus();
                            return;

                        }
                        SetItem(result.CODE);
                        return;
                    }
                    SetItem(result.CODE);
                }


            }
            else
            {
                // An empty search only returns focus to the box, so the next scan or typed code
                // lands there.
                await Task.Delay(50);
                txtSearchItem.Focus();
            }
        }

        /// <summary>
        /// Matches the stock code against all lines of the active fiche. Exactly one match loads it
        /// directly. Two or more (for example, the same item on several order lines) are bound to
        /// lstItemList, and lstItemList_ItemSelected completes the choice. No match shows an error.
        /// When the fiche has no lines at all, nothing is shown.
        /// </summary>
        private async void SetItem(string StockCode)
        {
            using (OrderDeliveryLocalDB _ficheDB = new OrderDeliveryLocalDB())
            {
                var tempLines = _ficheDB.GetLineList(SoldaVel.Mobile.Helper.sData.ActiveFiche.FicheID);
                if (tempLines != null && tempLines.Count > 0)
                {
                    List<Model.lorlarixProcess.ItemLine.eTempItemLine> result = tempLines.Where(d => d.STOCK_CODE == StockCode).ToList();
                    if (result != null && result.Count > 0)
                    {
                        if (result.Count == 1)
                        {
                            lstItemList.IsVisible = false;
                            _TempLine = result[0];
                            SetElementValue();
                            return;
                        }
                        lstItemList.IsVisible = true;
                        lstItemList.BindingContext = result;
                    }
                    else
                    {
                        await Task.Delay(50);
                        if (chkSerialBarcode.IsChecked.Value)
                        {
                            errorSound.Play();
                        }
                        await DisplayAlert("Hata !", " [ " + StockCode + " ] kodlu ürün sipariş listesinde bulunamadı.", "Tamam");
                        txtSearchItem.Text = "";
                        txtSearchItem.Focus();
                    }
                }


            }
        }

        /// <summary>
        /// Fills the amount panel from _TempLine and decides what happens next. Without a line,
        /// only the search panel is shown. In serial-barcode mode it auto-saves unless
        /// _FromManualDelivery is set; otherwise it shows the amount panel for manual entry.
        /// </summary>
        private async void SetElementValue()
        {
            if (_TempLine != null)
            {
                using (StockLocalDB _stockDB = new StockLocalDB())
                {
                    using (OrderDeliveryLocalDB _ficheDB = new OrderDeliveryLocalDB())
                    {
                        _stockCard = await _stockDB.GetStockCard(_TempLine.STOCK_CODE);

                        // Second-unit amount from the shipped amount. A positive multiple
                        // multiplies: 2 shipped with multiple 12 gives 24. A negative multiple
                        // divides and flips the sign: 6 shipped with multiple -3 gives 6 / -3 * -1
                        // = 2. A zero multiple shows 0. TxtDeliveryAmount2_Unfocused applies the
                        // inverse.
                        if (_stockCard.UNIT2MULTIPLE != 0)
                        {
                            double multiple = 1;
                            if (_stockCard.UNIT2MULTIPLE > 0)
                            {
                                multiple = _TempLine.SHIPPED_AMOUNT * _stockCard.UNIT2MULTIPLE;
                            }
                            else
                            {
                                multiple = _TempLine.SHIPPED_AMOUNT / _stockCard.UNIT2MULTIPLE * -1;
                            }
                            txtDeliveryAmount2.Text = sData.convertStringFromDouble(sData.UnitDecimal(), multiple);
                        }
                        else
                        {
                            txtDeliveryAmount2.Text = sData.convertStringFromDouble(sData.UnitDecimal(), 0);
                        }
                        lblItemCode.Text = _TempLine.STOCK_CODE;
                        lblItemName.Text = _TempLine.STOCK_NAME;
                        lblItemAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(),_TempLine.AMOUNT);
                        // A line with nothing shipped yet starts the input at 1, so a first
                        // delivery needs no typing. The second-unit field above is still computed
                        // from the stored shipped amount.
                        txtDeliveryAmount.Text = _TempLine.SHIPPED_AMOUNT == 0 ? "1" : sData.convertStringFromDouble(sData.UnitDecimal(),_TempLine.SHIPPED_AMOUNT);
                        lblOrderUnit.Text = _TempLine.UNIT_NAME;
                        if (chkSerialBarcode.IsChecked.Value)
                        {

                            if (_FromManualDelivery)
                            {
                                
                                stackDeliveryAmount.IsVisible = true;
                                stackSearchItem.IsVisible = false;
                                return;
                            }
                            // Auto-delivery: the field is set to the stored shipped amount, the
                            // stepper adds one and the line is saved. For example, 3 already
                            // shipped becomes "3", then "4", then saved, so each scan delivers one
                            // more unit.
                            txtDeliveryAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(), _TempLine.SHIPPED_AMOUNT);
                            btnStepperPlus_Clicked(null, null);
                            btnSave_Clicked(null, null);
                            return;
                        }
                        stackDeliveryAmount.IsVisible = true;
                        stackSearchItem.IsVisible = false;
                        return;
                    }
                }
            }
            stackSearchItem.IsVisible = true;
        }

        /// <summary>
        /// Fire-and-forget success feedback: plays the check animation and sound, then hides the
        /// animation again after 750 ms. It runs alongside whatever follows it in btnSave_Clicked.
        /// </summary>
        private async void OperationSuccess()
        {
            anmCheck.IsPlaying = true;
            anmCheck.IsVisible = true;
            anmCheck.Play();
            successSound.Play();
            await Task.Delay(750);
            anmCheck.Pause();
            anmCheck.IsVisible = false;
            anmCheck.IsPlaying = false;
        }

        /// <summary>
        /// Returns the page to its search state: drops the selected line and card, empties and
        /// hides the candidate list, hides the amount panel and clears the manual-delivery flag.
        /// </summary>
        private void ClearElementValue()
        {
            _stockCard = null;
            _TempLine = null;
            txtSearchItem.Text = "";
            lstItemList.BindingContext = null;
            lstItemList.IsVisible = false;
            stackDeliveryAmount.IsVisible = false;
            stackSearchItem.IsVisible = true;
            _FromManualDelivery = false;
        }

        private void txtSearchItem_Completed(object sender, EventArgs e)
        {
            SearchItemFromList();
        }

        /// <summary>
        /// Confirms the choice with a one-option action sheet. Any result other than null or the
        /// cancel text loads the tapped line and hides the list.
        /// </summary>
        private async void lstItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is Model.lorlarixProcess.ItemLine.eTempItemLine line)
            {
                var action = await DisplayActionSheet("Seçim.", "Vazgeç", null, new string[] { "Ürünü Teslim Et" });
                if (action != null && action != "Vazgeç")
                {
                    _TempLine = line;
                    SetElementValue();
                    lstItemList.BindingContext = null;
                    lstItemList.IsVisible = false;
                }
                else
                {
                    // Clearing the selection lets the same row be tapped again, since ItemSelected
                    // only fires when the selection changes.
                    lstItemList.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// The camera icon is disabled until the handler finishes, so repeated taps cannot open
        /// several scanners. Every exit path enables it again.
        /// </summary>
        private async void TapCamera_Tapped(object sender, EventArgs e)
        {
            imgCamera.IsEnabled = false;
            if (await CheckPermission.Check(new Permissions.Camera()) != PermissionStatus.Granted)
            {
                imgCamera.IsEnabled = true;
                return;
            }
            using (PrinterManager pm = new PrinterManager())
            {
                
                // The camera choice is stored in the printer settings record. UseOtherCamera
                // selects the ZXing popup, otherwise CameraPage is used. Either one returns its
                // code through the MessagingCenter subscriptions made in OnAppearing.
                PrinterSettings result = pm.Get();
                if (result == null)
                {
                    imgCamera.IsEnabled = true;
                    await DisplayAlert("Hata !", "Kamera ayarları bulunamadı.", "Tamam");
                    return;
                }
                if (result.UseOtherCamera)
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
        }

        private async void imgClear_Tapped(object sender, EventArgs e)
        {
            ClearElementValue();
            await Task.Delay(50);
            txtSearchItem.Focus();
        }

        private void imgSearch_Tapped(object sender, EventArgs e)
        {
            SearchItemFromList();
        }

        /// <summary>
        /// Parses the current text, treating empty or unparsable text as 0, adds one and writes it
        /// back with plain ToString. For example, "3" becomes "4" and "abc" becomes "1".
        /// SetElementValue also calls this with null arguments during auto-delivery.
        /// </summary>
        private void btnStepperPlus_Clicked(object sender, EventArgs e)
        {

            double _defaultValue = 0;
            if (!string.IsNullOrWhiteSpace(txtDeliveryAmount.Text))
            {
                try
                {
                    _defaultValue = Convert.ToDouble(txtDeliveryAmount.Text);
                }
                catch (Exception)
                {
                    _defaultValue = 0;
                }
            }

            _defaultValue += 1;
            txtDeliveryAmount.Text = _defaultValue.ToString();
        }

        private void btnStepperMinus_Clicked(object sender, EventArgs e)
        {
            double _defaultValue = 0;
            if (!string.IsNullOrWhiteSpace(txtDeliveryAmount.Text))
            {
                try
                {
                    _defaultValue = Convert.ToDouble(txtDeliveryAmount.Text);
                }
                catch (Exception)
                {
                    _defaultValue = 0;
                }
            }

            // The amount never goes below zero: "0" would become -1 and is clamped back to 0.
            _defaultValue -= 1;
            if (_defaultValue < 0)
            {
                _defaultValue = 0;
            }
            txtDeliveryAmount.Text = _defaultValue.ToString();
        }
        
        /// <summary>
        /// Colours each candidate row by delivery state: equal amounts are dark green,
        /// over-delivery is blue and under-delivery is maroon. For example, amount 10 with 4
        /// shipped is maroon with 6 remaining. A row with nothing shipped is overridden to white
        /// with black text, even when its amount is also 0.
        /// </summary>
        private void viewItemList_Appearing(object sender, EventArgs e)
        {
            using (StockLocalDB _stockDB = new StockLocalDB())
            {
                double Amount = 0, deliveryAmount = 0, dif = 0;
                ViewCell viewCell = (ViewCell)sender;
                if (viewCell != null)
                {
                    var tempLine = viewCell.BindingContext as Model.lorlarixProcess.ItemLine.eTempItemLine;
                    if (tempLine != null)
                    {
                        var frmMain = viewCell.FindByName<Frame>("frmMain");
                        if (frmMain != null)
                        {
                            var grdMain = frmMain.FindByName<Grid>("grdMain");
                            StackLayout stack = null;
                            if (grdMain != null)
                            {
                                stack = frmMain.FindByName<StackLayout>("stackLabels");
                                if (stack != null)
                                {
                                    var lblDelivery = stack.FindByName<Label>("lblDeliveryAmount");
                                    var lblDifference = stack.FindByName<Label>("lblRemainingAmount");
                                    var lblAmount = stack.FindByName<Label>("lblAmount");
                                    var lblName = stack.FindByName<Label>("lblName");
                                    var lblWarehouse = stack.FindByName<Label>("lblWarehouse");
                                    var lblCode = stack.FindByName<Label>("lblCode");
                                    var lblExplain = stack.FindByName<Label>("lblExplain");

                                    // Remaining is the ordered amount minus the shipped amount, so
                                    // over-delivery shows as a negative remaining value.
                                    Amount = tempLine.AMOUNT;
                                    deliveryAmount = tempLine.SHIPPED_AMOUNT;
                                    dif = Amount - deliveryAmount;

                                    if (deliveryAmount == Amount)
                                    {
                                        frmMain.BackgroundColor = Color.DarkGreen;

                                    }
                                    else if (deliveryAmount > Amount)
                                    {
                                        frmMain.BackgroundColor = Color.FromHex("#2E5AA6");
                                    }
                                    else if (deliveryAmount < Amount)
                                    {
                                        frmMain.BackgroundColor = Color.Maroon;
                                    }

                                    lblDelivery.TextColor = Color.White;
                                    lblDelivery.Text = "Teslim : " + deliveryAmount.ToString();



                                    lblDifference.TextColor = Color.White;
                                    lblDifference.Text = "Kalan : " + dif.ToString();

                                    lblAmount.TextColor = Color.White;
                                    lblAmount.Text = "Miktar : " + Amount.ToString();

                                    lblName.TextColor = Color.White;
                                    lblWarehouse.TextColor = Color.White;
                                    lblCode.TextColor = Color.White;
                                    lblExplain.TextColor = Color.White;

                                    if (tempLine.SHIPPED_AMOUNT == 0)
                                    {
                                        frmMain.BackgroundColor = Color.White;

                                        lblDelivery.TextColor = Color.Black;
                                        lblDifference.TextColor = Color.Black;
                                        lblAmount.TextColor = Color.Black;
                                        lblName.TextColor = Color.Black;
                                        lblWarehouse.TextColor = Color.Black;
                                        lblCode.TextColor = Color.Black;
                                        lblExplain.TextColor = Color.Black;
                                    }


                                }
                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// The button is disabled for the whole save and re-enabled on every exit path, so a second
        /// tap cannot save the same line twice.
        /// </summary>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            using (OrderDeliveryLocalDB _orderDeliveryDB = new OrderDeliveryLocalDB())
            {
                btnSave.IsEnabled = false;
                // line and _TempLine are the same object, so once SHIPPED_AMOUNT is assigned, the
                // remaining amount below is computed from the new shipped value. For example,
                // amount 10 and input "4" give a remaining amount of 6.
                var line = _TempLine;
                line.UNIT_NAME = lblOrderUnit.Text;
                line.WAREHOUSENO = _TempFiche.WAREHOUSE_NO;
                line.WAREHOUSENAME = _TempFiche.WAREHOUSE_NAME;
                line.SHIPPED_AMOUNT = sData.convertDoubleFromString(txtDeliveryAmount.Text);
                line.REMAINED_AMOUNT = _TempLine.AMOUNT- _TempLine.SHIPPED_AMOUNT;
                line.AMOUNT2 = sData.convertDoubleFromString(txtDeliveryAmount2.Text);
                // The preparation step can reject the line with a message, or accept it with a
                // warning that the user must confirm. Its ReturnData is the line that is actually
                // stored.
                var prepareResult = await _orderDeliveryDB.PrepareTempLineForSave(line, true, line.LINETYPE);
                if (!prepareResult.IsSucceeded)
                {
                    if (chkSerialBarcode.IsChecked.Value)
                    {
                        errorSound.Play();
                    }
                    btnSave.IsEnabled = true;
                    await DisplayAlert("Hata !", prepareResult.Message, "Tamam");
                    txtSearchItem.Text = "";
                    txtSearchItem.Focus();
                    return;
                }


                if (prepareResult.IsWarning)
                {
                    if (!await DisplayAlert("UYARI..", prepareResult.WarningMessage, "Devam Et", "Vazgeç"))
                    {
                        btnSave.IsEnabled = true;
                        txtSearchItem.Text = "";
                        txtSearchItem.Focus();
                        return;
                    }
                }
                var savedLine = prepareResult.ReturnData as Model.lorlarixProcess.ItemLine.eTempItemLine;
                // The out parameter reuses prepareResult, so from here on it reports the outcome
                // of the store call rather than the preparation.
                _orderDeliveryDB.AddOrUpdateItemLine(savedLine, true, out prepareResult);
                if (prepareResult.IsSucceeded)
                {
                    // Clearing nulls _TempLine, but the local line still refers to the saved
                    // object, so its LINETYPE can still choose the message. A LINETYPE of 0 is a
                    // stock line; any other value is reported as a service line.
                    ClearElementValue();
                    btnSave.IsEnabled = true;
                    if (line.LINETYPE == 0)//Stok
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Ürün teslimatı tamamlandı.");
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Hizmet teslimatı tamamlandı.");
                    }
                    if (chkSerialBarcode.IsChecked.Value)
                    {
                        OperationSuccess();
                    }
                    await Task.Delay(50);
                    txtSearchItem.Text = "";
                    txtSearchItem.Focus();
                    return;
                }
                if (chkSerialBarcode.IsChecked.Value)
                {
                    errorSound.Play();
                }
                btnSave.IsEnabled = true;
                await DisplayAlert("Hata !", "İşlem başarısız. Ürün teslim edilemedi.", "Tamam");
                txtSearchItem.Text = "";
                txtSearchItem.Focus();
            }
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            ClearElementValue();
            await Task.Delay(50);
            txtSearchItem.Focus();
        }

        /// <summary>
        /// Sets the horizontal padding of the image row by device and orientation. On a tablet
        /// wider than 500, the padding is (width - 500) / 2 on each side, which centres a 500-wide
        /// area; for example, width 800 gives 150. Narrower tablets and portrait phones use 5% of
        /// the width, and landscape phones use 10%.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                double valuePad = 0, valuePadcheck = 0;
                if (Device.Idiom == TargetIdiom.Tablet)
                {

                    if (width > 500d)
                    {
                        valuePadcheck = (width - 350d) / 2;
                        valuePad = (width - 500d) / 2;
                        stackImages.Padding = new Thickness(valuePad, 10, valuePad, 15);
                    }
                    else
                    {
                        valuePad = (width * 5) / 100;
                        valuePadcheck = (width * 15) / 100;
                        stackImages.Padding = new Thickness(valuePad, 10, valuePad, 15);
                    }
                }
                else if (Device.Idiom == TargetIdiom.Phone)
                {

                    if (width < height)
                    {
                        valuePad = (width * 5) / 100;
                        valuePadcheck = (width * 15) / 100;
                        stackImages.Padding = new Thickness(valuePad, 10, valuePad, 15);
                    }
                    else
                    {
                        valuePad = (width * 10) / 100;
                        valuePadcheck = (width * 30) / 100;
                        stackImages.Padding = new Thickness(valuePad, 10, valuePad, 15);
                    }
                }
                // The base call sits inside the try, so any exception from the layout code or the
                // base call is discarded.
                base.OnSizeAllocated(width, height);
            }
            catch (Exception)
            {

                
            }
        }

        /// <summary>
        /// Converts a second-unit entry back to the main unit, the inverse of SetElementValue. A
        /// positive multiple divides: 24 with multiple 12 gives 2. A negative multiple multiplies
        /// and flips the sign: 2 with multiple -3 gives 2 * -3 * -1 = 6. With a zero multiple, the
        /// main amount is left unchanged.
        /// </summary>
        private void TxtDeliveryAmount2_Unfocused(object sender, FocusEventArgs e)
        {
            double amount = string.IsNullOrWhiteSpace(txtDeliveryAmount2.Text) ? 0 : sData.convertDoubleFromString(txtDeliveryAmount2.Text);

            if (_stockCard.UNIT2MULTIPLE != 0)
            {
                double multiple = 1;
                if (_stockCard.UNIT2MULTIPLE > 0)
                {
                    multiple = amount / _stockCard.UNIT2MULTIPLE;
                }
                else
                {
                    multiple = amount * _stockCard.UNIT2MULTIPLE * -1;
                }
                txtDeliveryAmount.Text = sData.convertStringFromDouble( sData.UnitDecimal(),multiple);
            }
        }
    }
}
