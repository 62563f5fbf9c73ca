/*
 * Handles the price and amount part of editing one item line. It loads an eTempItemLine into entry
 * fields, keeps the three unit amounts in step as each entry loses focus, and derives a net price
 * from the gross price and up to six discount rates. On save it reads every field back into the
 * bound line, lets wFicheManager validate it, and writes the returned line through FicheLocalDB.
 * The entry texts carry values between these steps, together with the page fields _StockCard,
 * _TempLine, _WarehouseList, _CurrentFiche, _isUpdate and _LineType.
 */
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Views.Customers;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    public partial class ItemLine : mCntPage
    {
        #region Linr Save Process

        /// <summary>
        /// Hiding stackSaveTempLine while the save runs stops another tap from starting a second
        /// save; every failure or cancel path below makes it visible again before returning.
        /// </summary>
        private async void imgSaveTempLine_Tapped(object sender, EventArgs e)
        {
            using (wFicheManager wf = new wFicheManager())
            using (FicheLocalDB fm = new FicheLocalDB())
            {
                using (CurrencyLocalDB cm = new CurrencyLocalDB())
                {
                    stackSaveTempLine.IsVisible = false;

                    eTempItemLine et = this.BindingContext as eTempItemLine;
                    await Task.Delay(50);
                    et.AMOUNT = string.IsNullOrWhiteSpace(txtLineAmount.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount.Text);
                    et.UNIT1WEIGHT = _StockCard.UNIT1WEIGHT;
                    // Bulk is the product of the three stock card dimensions divided by 1e9, e.g.
                    // 1000 × 500 × 200 = 1e8, giving 0.1.
                    et.UNIT1BULK = _StockCard.UNIT1WIDTH * _StockCard.UNIT1HEIGHT * _StockCard.UNIT1ALTITUDE / 1000000000.00;
                    et.UNIT2WEIGHT = _StockCard.UNIT2WEIGHT;
                    et.UNIT2BULK = _StockCard.UNIT2WIDTH * _StockCard.UNIT2HEIGHT * _StockCard.UNIT2ALTITUDE / 1000000000.00;
                    et.AMOUNT2 = string.IsNullOrWhiteSpace(txtLineAmount2.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount2.Text);
                    et.UNIT3WEIGHT = _StockCard.UNIT3WEIGHT;
                    et.UNIT3BULK = _StockCard.UNIT3WIDTH * _StockCard.UNIT3HEIGHT * _StockCard.UNIT3ALTITUDE / 1000000000.00;
                    et.AMOUNT3 = string.IsNullOrWhiteSpace(txtLineAmount3.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount3.Text);
                    et.PRICE = string.IsNullOrWhiteSpace(txtLinePrice.Text) ? 0 : sData.convertDoubleFromString(txtLinePrice.Text);
                    et.VAT = string.IsNullOrWhiteSpace(txtLineVatRate.Text) ? 0 : sData.convertDoubleFromString(txtLineVatRate.Text);
                    et.CURRENCYCURR = string.IsNullOrWhiteSpace(lblCurrencyCurr.Text) ? 1 : sData.convertDoubleFromString(lblCurrencyCurr.Text);
                    et.CURRENCYPRICE = string.IsNullOrWhiteSpace(txtLineCurrencyPrice.Text) ? 0 : sData.convertDoubleFromString(txtLineCurrencyPrice.Text);
                    et.DISC1_RATE = string.IsNullOrWhiteSpace(txtLineDisc1.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc1.Text);
                    et.DISC2_RATE = string.IsNullOrWhiteSpace(txtLineDisc2.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc2.Text);
                    et.DISC3_RATE = string.IsNullOrWhiteSpace(txtLineDisc3.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc3.Text);
                    et.DISC4_RATE = string.IsNullOrWhiteSpace(txtLineDisc4.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc4.Text);
                    et.DISC5_RATE = string.IsNullOrWhiteSpace(txtLineDisc5.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc5.Text);
                    et.DISC6_RATE = string.IsNullOrWhiteSpace(txtLineDisc6.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc6.Text);
                    // The picked date is formatted with the screen format and then converted with
                    // DateStringForDatabase into the stored form.
                    et.DELIVERY_DATE = sData.DateStringForDatabase(dtDeliveryDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                    // Text longer than 150 characters is cut to its first 149, so a 200-character
                    // text keeps 149 and one of exactly 150 is kept whole.
                    et.LINEEXP = et.LINEEXP.Length > 150 ? et.LINEEXP.Substring(0, 149) : et.LINEEXP;

                    // For line type 4 the text is capped at 40 characters; when it is blank, the
                    // fiche's customer name, also capped at 40, is used in its place.
                    if (_LineType == 4)
                        et.LINEEXP = !string.IsNullOrWhiteSpace(et.LINEEXP) ? et.LINEEXP.Length > 40 ? et.LINEEXP.Substring(0, 40) : et.LINEEXP : _CurrentFiche.CUSTOMERNAME.Length > 40 ? _CurrentFiche.CUSTOMERNAME.Substring(0, 40) : _CurrentFiche.CUSTOMERNAME;

                    et.SHELFCODE = _StockCard.SHELFCODE;

                    //depo işlemleri
                    string PickerWarehouseText = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
                    // The warehouse is matched by the picker's selected text against NAME. With no
                    // selection or no match, WAREHOUSENO and WAREHOUSENAME keep the values already
                    // on the line.
                    eWareHouse selectedWarehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(f => f.NAME == PickerWarehouseText);
                    if (selectedWarehouse != null)
                    {
                        et.WAREHOUSENO = selectedWarehouse.NR;
                        et.WAREHOUSENAME = selectedWarehouse.NAME;
                    }


                    // Validation gets the line, the update flag and the line type. A failure shows
                    // its message and stops. A warning lets the user choose to continue ("Devam
                    // Et") or cancel ("Vazgeç").
                    eOperationResult<eTempItemLine> prepareOperationResult = await wf.PrepareTempLineForSave(et, _isUpdate, _LineType);
                    if (!prepareOperationResult.IsSucceeded)
                    {
                        stackSaveTempLine.IsVisible = true;
                        await DisplayAlert("HATA.", prepareOperationResult.Message, "TAMAM");
                        return;
                    }

                    if (prepareOperationResult.IsWarning)
                    {
                        bool devamet = await DisplayAlert("UYARI..", prepareOperationResult.WarningMessage, "Devam Et", "Vazgeç");
                        if (!devamet)
                        {
                            stackSaveTempLine.IsVisible = true;
                            return;
                        }
                    }

                    // The line returned by validation is what gets stored, not the bound object
                    // that was filled above.
                    eTempItemLine savedItemLine = prepareOperationResult.ReturnData as eTempItemLine;


                    // The outcome comes back through the out parameter CryOp rather than a return
                    // value.
                    fm.AddOrUpdateItemLine(savedItemLine, _isUpdate, false, false, false, out eOperationResult<eTempItemLine> CryOp);

                    if (CryOp.IsSucceeded)
                    {
                        // The page is popped before the toast is shown. Line type 0 gets the
                        // product wording, and every other type gets the service-line wording.
                        await Navigation.PopAsync();
                        if (_LineType == 0)
                            sData.ShortMessage(_isUpdate ? "Ürün başarıyla güncellendi." : "Ürün başarıyla eklendi.");
                        else
                            sData.ShortMessage(_isUpdate ? "Hizmet satırı başarıyla güncellendi." : "Hizmet satırı başarıyla eklendi.");

                    }
                    else
                    {
                        stackSaveTempLine.IsVisible = true;
                        await DisplayAlert("HATA.", "İşlem başarısız.Ürün eklenemedi.", "Tamam");
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Formats differ by field: amounts use UnitDecimal, price uses PriceDecimal, rate and
        /// currency price use CurrencyDecimal, VAT is shown as a whole number and discounts with
        /// two decimals.
        /// </summary>
        private void PrepareTempLineForScreen(eTempItemLine et)
        {
            using (CurrencyLocalDB cm = new CurrencyLocalDB())
            {
                txtLineAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(), et.AMOUNT);
                txtLineAmount2.Text = sData.convertStringFromDouble(sData.UnitDecimal(), et.AMOUNT2);
                txtLineAmount3.Text = sData.convertStringFromDouble(sData.UnitDecimal(), et.AMOUNT3);
                lblItemUnit.Text = et.UNIT_NAME;
                lblItemUnit2.Text = et.UNIT_NAME2;
                lblItemUnit3.Text = et.UNIT_NAME3;
                txtLinePrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), et.PRICE);
                txtLineVatRate.Text = sData.convertStringFromDouble("N0", et.VAT);
                lblCurrencyCurr.Text = sData.convertStringFromDouble(sData.CurrencyDecimal(), et.CURRENCYCURR);
                txtLineCurrencyPrice.Text = sData.convertStringFromDouble(sData.CurrencyDecimal(), et.CURRENCYPRICE);
                txtLineDisc1.Text = sData.convertStringFromDouble("N2", et.DISC1_RATE);
                txtLineDisc2.Text = sData.convertStringFromDouble("N2", et.DISC2_RATE);
                txtLineDisc3.Text = sData.convertStringFromDouble("N2", et.DISC3_RATE);
                txtLineDisc4.Text = sData.convertStringFromDouble("N2", et.DISC4_RATE);
                txtLineDisc5.Text = sData.convertStringFromDouble("N2", et.DISC5_RATE);
                txtLineDisc6.Text = sData.convertStringFromDouble("N2", et.DISC6_RATE);
                //depo işlemleri
                eWareHouse selectedWarehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(x => x.NAME == et.WAREHOUSENAME);
                // The picker is set only when a warehouse with the line's name exists; otherwise
                // it keeps its current selection.
                if (selectedWarehouse != null) PickerWarehouse.SelectedItem = selectedWarehouse.NAME;
                //Tarih 
                dtDeliveryDate.Date = sData.DateTimeFromDatabase(et.DELIVERY_DATE);
                txtLineExp1.Text = et.LINEEXP;
                // Both multiples at 0 hide all extra amounts. Only unit 2 set hides unit 3, and
                // only unit 3 set hides unit 2. Both set leaves all visible. This code only hides
                // and never shows them again.
                if (et.UNIT2MULTIPLE == 0 && et.UNIT3MULTIPLE == 0)
                {
                    stackOtherAmounts.IsVisible = false;
                }
                else if (et.UNIT2MULTIPLE != 0 && et.UNIT3MULTIPLE == 0)
                {
                    lblItemUnit3.IsVisible = false;
                    txtLineAmount3.IsVisible = false;
                }
                else if (et.UNIT3MULTIPLE != 0 && et.UNIT2MULTIPLE == 0)
                {
                    lblItemUnit2.IsVisible = false;
                    txtLineAmount2.IsVisible = false;
                }

                // The net price entry is recomputed from the just-loaded price and discounts,
                // without a popup.
                GetNetPrice(false);

            }
        }

        /// <summary>
        /// When last prices exist for the customer, they open in the CustomerLastPrice popup with
        /// mode 2. Otherwise focus moves to an amount entry: the second unit when the user's
        /// SecondUnitFocus flag is set, where a new line is also prefilled with 1.
        /// </summary>
        private async void showCustomerPrice()
        {
            if (_CustomerLastPrice != null && _CustomerLastPrice.Count > 0)
            {
                await Task.Delay(50);
                await Navigation.PushPopupAsync(new CustomerLastPrice(2, _CustomerLastPrice));
            }
            else
            {

                await Task.Delay(50);
                if (sData.ActiveUser.AuthorizationDetail.SecondUnitFocus)
                {
                    txtLineAmount2.Focus();
                    if (!_isUpdate) txtLineAmount2.Text = "1";
                }
                else
                {
                    txtLineAmount.Focus();
                }
            }
        }
        /// <summary>
        /// Same flow for purchase prices, which open the popup with mode 1; without any, focus goes
        /// to the main amount.
        /// </summary>
        private async void showPurchasePrice()
        {
            if (_PurchasePrice != null && _PurchasePrice.Count > 0)
            {
                await Task.Delay(50);
                await Navigation.PushPopupAsync(new CustomerLastPrice(1, _PurchasePrice));
            }
            else
            {
                await Task.Delay(50);
                txtLineAmount.Focus();
            }
        }
        /// <summary>
        /// Applies a picked earlier price only when there is an active user with the ChangePrice
        /// right and a price object. Otherwise nothing changes.
        /// </summary>
        private void selectCustomerPrice(eCustomerLastPrice Price)
        {
            if (sData.ActiveUser != null && sData.ActiveUser.AuthorizationDetail.ChangePrice && Price != null)
            {
                //seçili Para birimine göre fiyatı getirme 
                using (CurrencyLocalDB cym = new CurrencyLocalDB())
                {
                    // The gross price is converted with the rate of the price's own currency.
                    double Rate = cym.GetCurrencyRate(Price.CURRENCYNO);
                    txtLinePrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), (Price.GROSS_PRICE * Rate));
                    // The net price is expressed as a single first discount, computed in the
                    // price's own currency so the rate cancels out: gross 200 and net 150 give 100
                    // × 50 / 200 = 25.
                    double disc1 = ((100 * (Price.GROSS_PRICE - Price.NET_PRICE)) / Price.GROSS_PRICE);
                    txtLineDisc1.Text = sData.convertStringFromDouble("N2", disc1);
                    // Discounts 2 to 6 are reset so the single rate alone reproduces the picked
                    // net price.
                    txtLineDisc2.Text = "0";
                    txtLineDisc3.Text = "0";
                    txtLineDisc4.Text = "0";
                    txtLineDisc5.Text = "0";
                    txtLineDisc6.Text = "0";

                    CalculateFromLocalCurrency();

                }



            }

        }
        private void imgCustomerLastPrice_Tapped(object sender, EventArgs e)
        {
            showCustomerPrice();
        }
        private void imgPurchasePrice_Tapped(object sender, EventArgs e)
        {
            showPurchasePrice();
        }

        /// <summary>
        /// Only positive discount rates are passed to CalculateNetPrice, in order from 1 to 6, so a
        /// blank, zero or negative rate is skipped rather than counted. The result is written to
        /// txtLineNetPrice, and with showPopup it is also shown in popNetPrice.
        /// </summary>
        private void GetNetPrice(bool showPopup)
        {
            using (wStockManager wm = new wStockManager())
            {
                double LinePrice = string.IsNullOrWhiteSpace(txtLinePrice.Text) ? 0 : sData.convertDoubleFromString(txtLinePrice.Text);
                double LineDisc1 = string.IsNullOrWhiteSpace(txtLineDisc1.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc1.Text);
                double LineDisc2 = string.IsNullOrWhiteSpace(txtLineDisc2.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc2.Text);
                double LineDisc3 = string.IsNullOrWhiteSpace(txtLineDisc3.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc3.Text);
                double LineDisc4 = string.IsNullOrWhiteSpace(txtLineDisc4.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc4.Text);
                double LineDisc5 = string.IsNullOrWhiteSpace(txtLineDisc5.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc5.Text);
                double LineDisc6 = string.IsNullOrWhiteSpace(txtLineDisc6.Text) ? 0 : sData.convertDoubleFromString(txtLineDisc6.Text);

                List<double> _disc = new List<double>();

                if (LineDisc1 > 0) _disc.Add(LineDisc1);
                if (LineDisc2 > 0) _disc.Add(LineDisc2);
                if (LineDisc3 > 0) _disc.Add(LineDisc3);
                if (LineDisc4 > 0) _disc.Add(LineDisc4);
                if (LineDisc5 > 0) _disc.Add(LineDisc5);
                if (LineDisc6 > 0) _disc.Add(LineDisc6);

                double returnNetPrice = wm.CalculateNetPrice(LinePrice, _disc);

                txtLineNetPrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), returnNetPrice);

                if (showPopup) Navigation.PushPopupAsync(new popNetPrice(returnNetPrice));

            }
        }
        /// <summary>
        /// The tap shows the net price popup in addition to updating the entry.
        /// </summary>
        private void imgCalculateNetPrice_Tapped(object sender, EventArgs e)
        {
            GetNetPrice(true);
        }

        /// <summary>
        /// The indicator is shown while balances for the stock code are fetched. The popup opens
        /// only for a non-empty list, and the indicator is hidden afterwards in either case.
        /// </summary>
        private async void imgWarehouseBalance_Tapped(object sender, EventArgs e)
        {
            using (wStockManager w = new wStockManager())
            {
                await Task.Delay(50);
                sData.showIndicator(indicator);
                List<eStockBalance> _stockBalance = await w.GetAllWarehouseBalanceForItem(_StockCard.CODE);
                if (_stockBalance != null && _stockBalance.Count > 0)
                {
                    await Task.Delay(50);
                    await Navigation.PushPopupAsync(new popWarehouseBalance(_stockBalance));
                }
                await Task.Delay(50);
                sData.hideIndicator(indicator);
            }
        }


        /// <summary>
        /// The sign of a multiple picks the direction. A positive multiple means the other unit's
        /// amount is the main amount times the multiple: multiple 12 and main 2 give 24. A negative
        /// one means the main amount is divided by its absolute value: multiple -12 and main 24
        /// give 24 / -12 × -1 = 2.
        /// </summary>
        private void txtLineAmount_Unfocused(object sender, FocusEventArgs e)
        {
            // An N0 unit format is widened to N2 here so derived amounts can keep fractions.
            string _decimal = sData.UnitDecimal() == "N0" ? "N2" : sData.UnitDecimal();
            if (_TempLine.UNIT2MULTIPLE != 0)
            {

                double AmountMain = string.IsNullOrWhiteSpace(txtLineAmount.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount.Text);
                double Amount2 = 0;
                if (_TempLine.UNIT2MULTIPLE < 0)
                {
                    Amount2 = (AmountMain / _TempLine.UNIT2MULTIPLE) * -1;
                }
                else
                {
                    Amount2 = (_TempLine.UNIT2MULTIPLE * AmountMain);
                }
                txtLineAmount2.Text = sData.convertStringFromDouble(_decimal, Amount2);

            }
            if (_TempLine.UNIT3MULTIPLE != 0)
            {
                double AmountMain = string.IsNullOrWhiteSpace(txtLineAmount.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount.Text);
                double Amount3 = 0;
                if (_TempLine.UNIT3MULTIPLE < 0)
                {
                    Amount3 = (AmountMain / _TempLine.UNIT3MULTIPLE) * -1;
                }
                else
                {
                    Amount3 = (_TempLine.UNIT3MULTIPLE * AmountMain);
                }
                txtLineAmount3.Text = sData.convertStringFromDouble(_decimal, Amount3);
            }


        }
        /// <summary>
        /// Reverses the rule to get the main amount from unit 2: with a negative multiple, amount ×
        /// |multiple|; with a positive one, amount ÷ multiple. With multiple 12, an entry of 24
        /// gives 2.
        /// </summary>
        private void txtLineAmount2_Unfocused(object sender, FocusEventArgs e)
        {
            double Amount1 = 0;
            string _decimal = sData.UnitDecimal() == "N0" ? "N2" : sData.UnitDecimal();
            if (_TempLine.UNIT2MULTIPLE != 0)
            {
                double Amount2 = string.IsNullOrWhiteSpace(txtLineAmount2.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount2.Text);
                if (_TempLine.UNIT2MULTIPLE < 0)
                {
                    Amount1 = Amount2 * _TempLine.UNIT2MULTIPLE * -1;
                }
                else
                {
                    Amount1 = Amount2 / _TempLine.UNIT2MULTIPLE;
                }
                txtLineAmount.Text = sData.convertStringFromDouble(_decimal, Amount1);
            }
            // Unit 3 is rederived from the computed main amount, not from the unit 3 entry, so all
            // three stay consistent.
            if (_TempLine.UNIT3MULTIPLE != 0)
            {
                double Amount3 = 0;
                if (_TempLine.UNIT3MULTIPLE < 0)
                {
                    Amount3 = (Amount1 / _TempLine.UNIT3MULTIPLE) * -1;
                }
                else
                {
                    Amount3 = (_TempLine.UNIT3MULTIPLE * Amount1);
                }
                txtLineAmount3.Text = sData.convertStringFromDouble(_decimal, Amount3);
            }
        }
        /// <summary>
        /// Mirror of the unit 2 handler: the main amount comes from unit 3, and unit 2 is then
        /// rederived from that main amount.
        /// </summary>
        private void txtLineAmount3_Unfocused(object sender, FocusEventArgs e)
        {
            double Amount1 = 0;
            string _decimal = sData.UnitDecimal() == "N0" ? "N2" : sData.UnitDecimal();
            if (_TempLine.UNIT3MULTIPLE != 0)
            {
                double Amount3 = string.IsNullOrWhiteSpace(txtLineAmount3.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount3.Text);
                if (_TempLine.UNIT3MULTIPLE < 0)
                {
                    Amount1 = Amount3 * _TempLine.UNIT3MULTIPLE * -1;
                }
                else
                {
                    Amount1 = Amount3 / _TempLine.UNIT3MULTIPLE;
                }
                txtLineAmount.Text = sData.convertStringFromDouble(_decimal, Amount1);
            }
            if (_TempLine.UNIT2MULTIPLE != 0)
            {
                double Amount2 = 0;
                if (_TempLine.UNIT2MULTIPLE < 0)
                {
                    Amount2 = (Amount1 / _TempLine.UNIT2MULTIPLE) * -1;
                }
                else
                {
                    Amount2 = (_TempLine.UNIT2MULTIPLE * Amount1);
                }
                txtLineAmount2.Text = sData.convertStringFromDouble(_decimal, Amount2);
            }
        }
        /// <summary>
        /// Leaving any discount entry refreshes the net price without the popup.
        /// </summary>
        private void LineDisc_Unfocused(object sender, FocusEventArgs e)
        {
            GetNetPrice(false);
        }
        /// <summary>
        /// Turns a typed net price back into discounts: with price 200 and net 150 the gap is 50,
        /// so discount 1 becomes 50 × 100 / 200 = 25 and the others are cleared. The net price is
        /// then recomputed from that rate rounded to two decimals.
        /// </summary>
        private void txtLineNetPrice_Unfocused(object sender, FocusEventArgs e)
        {
            double lineprice = string.IsNullOrWhiteSpace(txtLinePrice.Text) ? 0 : sData.convertDoubleFromString(txtLinePrice.Text);
            double linenetprice = string.IsNullOrWhiteSpace(txtLineNetPrice.Text) ? 0 : sData.convertDoubleFromString(txtLineNetPrice.Text);

            double FinalDisc = lineprice - linenetprice;

            // A net price equal to or above the price is replaced by the price text, and the
            // discount entries are left as they were.
            if (FinalDisc <= 0)
            {
                txtLineNetPrice.Text = txtLinePrice.Text;
                return;
            }
            else
            {
                double fd = (FinalDisc * 100) / lineprice;
                txtLineDisc1.Text = sData.convertStringFromDouble("N2", fd);
                txtLineDisc2.Text = "0";
                txtLineDisc3.Text = "0";
                txtLineDisc4.Text = "0";
                txtLineDisc5.Text = "0";
                txtLineDisc6.Text = "0";
                GetNetPrice(false);
            }

        }
        private void TxtLineNetPrice_Focused(object sender, FocusEventArgs e)
        {

        }

        #endregion
    }
}
