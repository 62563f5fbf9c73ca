/*
 * Popup for entering or editing one item or service line of the active fiche: its amount, price in
 * the line's currency and six discount rates. The constructor fills the fields from the given
 * line, loads the current fiche from the local database and applies the user's permissions.
 * OnAppearing shows the stock balance and the last sale and purchase prices. It also listens for
 * "popPrice" from popNetPrice, which turns a chosen net price back into a first discount. The add
 * button copies the fields into the line and derives unit amounts, volumes and the local price;
 * for source 0 it then prepares and stores the line before closing all popups. OnDisappearing
 * writes the fields into the same line object, sends "fromAddQuick" and drops the subscription.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddQuickItem : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region *** DEGISKENLER ***

        EntityMain.Stock.eStockCard _StockCard;
        /// <summary>
        /// Line object handed in by the caller; it is a reference type, so every value written back
        /// here is seen by the caller.
        /// </summary>
        eTempItemLine _TempLine;
        List<EntityMain.Stock.eStockPrice> _StockPrice;
        Model.lorlarixProcess.Fiche.eTempFiche _CurrentFiche;
        int _LineType = 1; // 0: Ürün, 1: Hizmet.
        int _Source = -1; // 0:Satış , 1:Alış , 2:Transfer
        /// <summary>
        /// Sets the button text, whether the original ID is restored before saving, and which
        /// success message is shown.
        /// </summary>
        bool _isUpdate;
        /// <summary>
        /// Filled only when updating; it is put back onto the prepared line so the stored row keeps
        /// the edited line's ID.
        /// </summary>
        int _TempLineID;

        #endregion

        #region *** BASLANGIC ***

        public AddQuickItem(EntityMain.Stock.eStockCard StockCard, eTempItemLine TempLine, bool isUpdate, int LineType, int Source)
        {
            InitializeComponent();
            // Fields are made non-editable before their texts are set, and made editable again
            // only as the last step of the constructor, after setAuthorize.
            SetDisabledNumericControl();
            _StockCard = StockCard;
            _TempLine = TempLine;
            _StockPrice = StockCard.Price;
            _Source = Source;
            _LineType = LineType;
            // Each field uses its own decimal format: amount uses unit decimals, price uses price
            // decimals, discounts use total decimals.
            txtAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(), _TempLine.AMOUNT);
            // The field shows CURRENCYPRICE, the price in the line's currency. PRICE is derived
            // from it in btnAddItem_Clicked.
            txtPrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), _TempLine.CURRENCYPRICE);
            lblPriceCurrency.Text = _TempLine.CURRENCYCODE;
            txtIsk1.Text = sData.convertStringFromDouble(sData.TotalDecimal(), _TempLine.DISC1_RATE);
            txtIsk2.Text = sData.convertStringFromDouble(sData.TotalDecimal(), _TempLine.DISC2_RATE);
            txtIsk3.Text = sData.convertStringFromDouble(sData.TotalDecimal(), _TempLine.DISC3_RATE);
            txtIsk4.Text = sData.convertStringFromDouble(sData.TotalDecimal(), _TempLine.DISC4_RATE);
            txtIsk5.Text = sData.convertStringFromDouble(sData.TotalDecimal(), _TempLine.DISC5_RATE);
            txtIsk6.Text = sData.convertStringFromDouble(sData.TotalDecimal(), _TempLine.DISC6_RATE);
            _isUpdate = isUpdate;
            btnAddItem.IsEnabled = true;
            btnAddItem.Text = _isUpdate ? "Güncelle" : "Ekle";
            lblUnitName.Text = _TempLine.UNIT_NAME;

            using (FicheLocalDB db = new FicheLocalDB())
            {
                // With no active fiche, _CurrentFiche stays null.
                if (sData.ActiveFiche != null)
                {
                    _CurrentFiche = db.GetFicheLocalDB(sData.ActiveFiche.Source, sData.ActiveFiche.FicheID);
                }
            }

            if (_isUpdate)
            {
                _TempLineID = TempLine.ID;
            }

            setAuthorize();
            SetEnabledNumericControl();
        }

        #endregion

        #region *** EKRAN AKSİYONLARI ***
        protected override void OnAppearing()
        {
            // The dispatch figure is balance minus sales reserved. For example, balance 10 and
            // reserved 4 show 6; it goes negative when reserved exceeds balance.
            lblItemBalance.Text = "BAKİYE : " + _StockCard.BALANCE.ToString(sData.UnitDecimal()) + " - SİPARİŞ : " + _StockCard.SALESRESERVED.ToString(sData.UnitDecimal()) + " - SEVK B. : " + (_StockCard.BALANCE - _StockCard.SALESRESERVED).ToString(sData.UnitDecimal());
            lblItemName.Text = _StockCard.CODE + " - " + _StockCard.NAME;

            CustomerLastPrice();
            PurchasePrice();
            // Focus is queued on the main thread, so it runs after the current appearing work.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => txtAmount.Focus());

            // Subscribed on every appearing and removed in OnDisappearing, so only one handler is
            // active while the popup is open.
            MessagingCenter.Subscribe<popNetPrice, double>(this, "popPrice", (page, result) =>
            {
                if (result > 0)
                {
                    double price = String.IsNullOrWhiteSpace(txtPrice.Text) ? 0 : sData.convertDoubleFromString(txtPrice.Text);
                    // Works out the single discount that turns the current price into the chosen
                    // net price. For example, price 200 and result 150 give (50 × 100) / 200 = 25.
                    // The other five rates are zeroed so they do not stack on top of it.
                    double calculatedDiscount = (price - result) * 100 / price;
                    txtIsk1.Text = calculatedDiscount.ToString();
                    txtIsk2.Text = "0";
                    txtIsk3.Text = "0";
                    txtIsk4.Text = "0";
                    txtIsk5.Text = "0";
                    txtIsk6.Text = "0";
                }
            });
            base.OnAppearing();
        }

        /// <summary>
        /// Returning false keeps the popup open when the user taps outside it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        void SetDisabledNumericControl()
        {
            txtPrice.IsEditable = false;
            txtAmount.IsEditable = false;
            txtIsk1.IsEditable = false;
            txtIsk2.IsEditable = false;
            txtIsk3.IsEditable = false;
            txtIsk4.IsEditable = false;
            txtIsk5.IsEditable = false;
            txtIsk6.IsEditable = false;
        }

        void SetEnabledNumericControl()
        {
            txtPrice.IsEditable = true;
            txtAmount.IsEditable = true;
            txtIsk1.IsEditable = true;
            txtIsk2.IsEditable = true;
            txtIsk3.IsEditable = true;
            txtIsk4.IsEditable = true;
            txtIsk5.IsEditable = true;
            txtIsk6.IsEditable = true;
        }

        protected override void OnDisappearing()
        {
            // Runs on every close, including the close button, so the caller's line always
            // receives the current field values. Here PRICE comes straight from the price field,
            // with no currency rate applied.
            _TempLine.AMOUNT = sData.convertDoubleFromString(txtAmount.Text);
            _TempLine.PRICE = sData.convertDoubleFromString(txtPrice.Text);
            _TempLine.DISC1_RATE = sData.convertDoubleFromString(txtIsk1.Text);
            _TempLine.DISC2_RATE = sData.convertDoubleFromString(txtIsk2.Text);
            _TempLine.DISC3_RATE = sData.convertDoubleFromString(txtIsk3.Text);
            _TempLine.DISC4_RATE = sData.convertDoubleFromString(txtIsk4.Text);
            _TempLine.DISC5_RATE = sData.convertDoubleFromString(txtIsk5.Text);
            _TempLine.DISC6_RATE = sData.convertDoubleFromString(txtIsk6.Text);
            _TempLine.UNIT_NAME = lblUnitName.Text;

            // Sent whenever the popup disappears, whether or not the line was saved.
            MessagingCenter.Send<AddQuickItem, string>(this, "fromAddQuick", "ok");
            MessagingCenter.Unsubscribe<popNetPrice, double>(this, "popPrice");
            base.OnDisappearing();
        }
        #endregion

        #region *** FORM ÜZERİNDE KONTROLLER & ORTAK METOTLAR ***

        void setAuthorize()
        {
            if (sData.ActiveUser != null)
            {
                eAuthorization authDetail = sData.ActiveUser.AuthorizationDetail;
                _ = sData.ActiveUser.GeneralSettings;

                // Only enabled state changes here. Price depends on ChangePrice, and all six
                // discounts depend on ChangeDiscount.
                txtPrice.IsEnabled = authDetail.ChangePrice;

                txtIsk1.IsEnabled = authDetail.ChangeDiscount;
                txtIsk2.IsEnabled = authDetail.ChangeDiscount;
                txtIsk3.IsEnabled = authDetail.ChangeDiscount;
                txtIsk4.IsEnabled = authDetail.ChangeDiscount;
                txtIsk5.IsEnabled = authDetail.ChangeDiscount;
                txtIsk6.IsEnabled = authDetail.ChangeDiscount;

                // For source 2 the whole discount section is hidden.
                if (_Source == 2)
                {
                    txtPrice.IsEnabled = authDetail.ChangePrice;
                    stackDiscount.IsVisible = false;
                }
            }
            else
            {
                // Without a user the fields keep their default enabled state; only a short message
                // is shown.
                sData.ShortMessage("Kullanıcı bulunamadı");
            }
        }

        void CustomerLastPrice()
        {
            // Shown only for sales (source 0) when the user has the permission. Only the first
            // entry of the list is displayed.
            if (sData.ActiveUser.AuthorizationDetail.CustomerLastPrice && _Source == 0 && _StockCard != null && _StockCard.CustomerLastPrice != null && _StockCard.CustomerLastPrice.Count > 0)
            {
                var cLP = _StockCard.CustomerLastPrice[0];

                lblCustomerLastPrice.IsVisible = true;

                lblCustomerLastPrice.Text = "SON SAT: " + cLP.NET_PRICE.ToString(sData.PriceDecimal()) + " - (" + cLP.AMOUNT.ToString() + "-" + cLP.UNITNAME + ") - " + cLP.DATE_;
            }
        }

        void PurchasePrice()
        {
            // Same rule as CustomerLastPrice: sales source, permission set, and only the first
            // entry of Top10PurchasePrice is displayed.
            if (sData.ActiveUser.AuthorizationDetail.PurchasePrice && _Source == 0 && _StockCard != null && _StockCard.Top10PurchasePrice != null && _StockCard.Top10PurchasePrice.Count > 0)
            {
                var pP = _StockCard.Top10PurchasePrice[0];

                lblPurchasePrice.IsVisible = true;

                lblPurchasePrice.Text = "SON ALIŞ: " + pP.NET_PRICE.ToString(sData.PriceDecimal()) + " - (" + pP.AMOUNT.ToString() + "-" + pP.UNITNAME + ") - " + pP.DATE_;
            }
        }

        #endregion

        #region *** BUTON AKSİYONLARI ***

        private async void btnAddItem_Clicked(object sender, EventArgs e)
        {
            // Blank fields count as 0 here, while OnDisappearing passes the text straight to the
            // converter.
            _TempLine.AMOUNT = String.IsNullOrWhiteSpace(txtAmount.Text) ? 0 : sData.convertDoubleFromString(txtAmount.Text);

            _TempLine.UNIT1WEIGHT = _StockCard.UNIT1WEIGHT;
            // Volume is width × height × altitude divided by 1,000,000,000. For example, 1000, 500
            // and 200 give 0.1.
            _TempLine.UNIT1BULK = _StockCard.UNIT1WIDTH * _StockCard.UNIT1HEIGHT * _StockCard.UNIT1ALTITUDE / 1000000000;
            _TempLine.UNIT2WEIGHT = _StockCard.UNIT2WEIGHT;
            _TempLine.UNIT2BULK = _StockCard.UNIT2WIDTH * _StockCard.UNIT2HEIGHT * _StockCard.UNIT2ALTITUDE / 1000000000;

            _TempLine.DISC1_RATE = String.IsNullOrWhiteSpace(txtIsk1.Text) ? 0 : sData.convertDoubleFromString(txtIsk1.Text);
            _TempLine.DISC2_RATE = String.IsNullOrWhiteSpace(txtIsk2.Text) ? 0 : sData.convertDoubleFromString(txtIsk2.Text);
            _TempLine.DISC3_RATE = String.IsNullOrWhiteSpace(txtIsk3.Text) ? 0 : sData.convertDoubleFromString(txtIsk3.Text);
            _TempLine.DISC4_RATE = String.IsNullOrWhiteSpace(txtIsk4.Text) ? 0 : sData.convertDoubleFromString(txtIsk4.Text);
            _TempLine.DISC5_RATE = String.IsNullOrWhiteSpace(txtIsk5.Text) ? 0 : sData.convertDoubleFromString(txtIsk5.Text);
            _TempLine.DISC6_RATE = String.IsNullOrWhiteSpace(txtIsk6.Text) ? 0 : sData.convertDoubleFromString(txtIsk6.Text);
            _TempLine.CURRENCYPRICE = String.IsNullOrWhiteSpace(txtPrice.Text) ? 0 : sData.convertDoubleFromString(txtPrice.Text);

            _TempLine.SHELFCODE = _StockCard.SHELFCODE;
            _TempLine.UNIT_NAME = lblUnitName.Text;

            //1.Birim girilen miktar, 2.Birime Çevirim, 3.Birime Çevirim
            _TempLine.AMOUNT2 = 1;
            // A negative multiplier means the unit divides the entered amount. For example,
            // multiplier -12 and amount 24 give 24 / -12 × -1 = 2. A positive 12 with amount 2
            // gives 24, and a zero multiplier gives 0. The initial value of 1 is always
            // overwritten.
            if (_StockCard.UNIT2MULTIPLE < 0)
            {
                _TempLine.AMOUNT2 = (_TempLine.AMOUNT / _StockCard.UNIT2MULTIPLE) * -1;
            }
            else
            {
                _TempLine.AMOUNT2 = _StockCard.UNIT2MULTIPLE * _TempLine.AMOUNT;
            }

            _TempLine.AMOUNT3 = 1;
            if (_StockCard.UNIT3MULTIPLE < 0)
            {
                _TempLine.AMOUNT3 = (_TempLine.AMOUNT / _StockCard.UNIT3MULTIPLE) * -1;
            }
            else
            {
                _TempLine.AMOUNT3 = _StockCard.UNIT3MULTIPLE * _TempLine.AMOUNT;
            }
            //Ödeme kurunu hesapla.
            if (_TempLine.CURRENCYCURR != 0)
            {
                _TempLine.PRICE = _TempLine.CURRENCYPRICE * _TempLine.CURRENCYCURR;
            }
            else
            {
                _TempLine.PRICE = _TempLine.CURRENCYPRICE;
            }

            // For any other source the method ends after filling the line, without saving or
            // closing the popup.
            if (_Source == 0)
            {
                // Blocks a second tap while the awaits run. The failure and cancel paths below
                // turn it back on.
                btnAddItem.IsEnabled = false;

                using (wFicheManager wf = new wFicheManager())
                {
                    using (FicheLocalDB fD = new FicheLocalDB())
                    {
                        // The result can fail with a message, carry a warning the user must
                        // confirm, or succeed with the prepared line in ReturnData.
                        var tempResult = await wf.PrepareTempLineForSave(_TempLine, _isUpdate, _LineType);

                        eTempItemLine retVal = null;

                        if (!tempResult.IsSucceeded)
                        {
                            btnAddItem.IsEnabled = true;
                            await DisplayAlert("HATA.", tempResult.Message, "TAMAM");
                            return;
                        }

                        if (tempResult.IsWarning)
                        {
                            if (!await DisplayAlert("UYARI..", tempResult.WarningMessage, "Devam Et", "Vazgeç"))
                            {
                                btnAddItem.IsEnabled = true;
                                return;
                            }
                        }

                        retVal = tempResult.ReturnData as eTempItemLine;
                        if (_isUpdate)
                        {
                            // The prepared line is stored under the original ID, so the update
                            // hits the existing row.
                            retVal.ID = _TempLineID;
                        }

                        // tempResult is reused as the out result of the database write; its
                        // IsSucceeded decides the message below.
                        fD.AddOrUpdateItemLine(retVal, _isUpdate, false, false, false, out tempResult);

                        if (tempResult.IsSucceeded)
                        {
                            // Line type 0 uses the product messages; any other value uses the
                            // service-line messages.
                            if (_LineType == 0)
                            {
                                if (_isUpdate)
                                {
                                    sData.ShortMessage("Ürün başarıyla güncellendi.");
                                }
                                else
                                {
                                    sData.ShortMessage("Ürün başarıyla eklendi.");
                                }
                            }
                            else
                            {
                                if (_isUpdate)
                                {
                                    sData.ShortMessage("Hizmet satırı başarıyla güncellendi.");
                                }
                                else
                                {
                                    sData.ShortMessage("Hizmet satırı başarıyla eklendi.");
                                }
                            }

                            await Task.Delay(50);

                            // Removes every open popup, not only this one. OnDisappearing then
                            // writes the fields back and sends "fromAddQuick".
                            await Navigation.PopAllPopupAsync();
                        }
                        else
                        {
                            await DisplayAlert("HATA.", "İşlem başarısız.Ürün eklenemedi.", "Tamam");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the amount by 1 and clamps at 0. For example, 0.5 becomes -0.5 and is then set to
        /// 0. Whole steps apply even to fractional amounts.
        /// </summary>
        private void btnStepperMinus_Clicked(object sender, EventArgs e)
        {
            var XXButton = sender as Button;
            var item = XXButton.BindingContext;
            double Amount = sData.convertDoubleFromString(txtAmount.Text);
            Amount = Amount - 1;
            if (Amount < 0)
            {
                Amount = 0;
            }
            txtAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(), Amount);
        }

        /// <summary>
        /// Raises the amount by 1 with no upper limit, then reformats it with unit decimals.
        /// </summary>
        private void btnStepperPlus_Clicked(object sender, EventArgs e)
        {
            var XXButton = sender as Button;
            var item = XXButton.BindingContext;
            double Amount = sData.convertDoubleFromString(txtAmount.Text);
            Amount = Amount + 1;
            txtAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(), Amount);
        }

        /// <summary>
        /// Closes every popup without saving. OnDisappearing still copies the field values into the
        /// caller's line.
        /// </summary>
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(50);
            await Navigation.PopAllPopupAsync();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // On tablets each side margin is a sixth of the width, leaving two thirds for content.
            // For example, a width of 1200 gives margins of 200 and 800 for content.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                stackPage.Margin = new Thickness(width / 6, 0 ,width / 6,0);   
            }
            base.OnSizeAllocated(width, height);
        }

        private void btnNetPrice_Clicked(object sender, EventArgs e)
        {
            using (wStockManager wSMan = new wStockManager())
            {
                var price = String.IsNullOrWhiteSpace(txtPrice.Text) ? 0 : sData.convertDoubleFromString(txtPrice.Text);
                var d1 = String.IsNullOrWhiteSpace(txtIsk1.Text) ? 0 : sData.convertDoubleFromString(txtIsk1.Text);
                var d2 = String.IsNullOrWhiteSpace(txtIsk2.Text) ? 0 : sData.convertDoubleFromString(txtIsk2.Text);
                var d3 = String.IsNullOrWhiteSpace(txtIsk3.Text) ? 0 : sData.convertDoubleFromString(txtIsk3.Text);
                var d4 = String.IsNullOrWhiteSpace(txtIsk4.Text) ? 0 : sData.convertDoubleFromString(txtIsk4.Text);
                var d5 = String.IsNullOrWhiteSpace(txtIsk5.Text) ? 0 : sData.convertDoubleFromString(txtIsk5.Text);
                var d6 = String.IsNullOrWhiteSpace(txtIsk6.Text) ? 0 : sData.convertDoubleFromString(txtIsk6.Text);

                var disc = new List<double>();

                // Only positive rates are passed, in field order, so an empty or zero field leaves
                // no gap in the discount chain.
                if (d1 > 0) disc.Add(d1);
                if (d2 > 0) disc.Add(d2);
                if (d3 > 0) disc.Add(d3);
                if (d4 > 0) disc.Add(d4);
                if (d5 > 0) disc.Add(d5);
                if (d6 > 0) disc.Add(d6);

                var netPrice = wSMan.CalculateNetPrice(price, disc);

                // The computed net price is shown in popNetPrice. A price chosen there comes back
                // through the "popPrice" subscription set in OnAppearing.
                Navigation.PushPopupAsync(new popNetPrice(netPrice));
            }

        }
        #endregion
    }
}
