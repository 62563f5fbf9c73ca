/*
 * Fills the fiche totals page from an eTempFiche and responds to the pickers on that page.
 * showTotals copies the fiche's amounts, dates, texts and codes into labels and pickers. While it
 * does this, _AllowPickerEvent is false so the normal/return and closing-type handlers skip their
 * work, and the flag is restored at the end. Afterwards, those handlers rewrite the salesman
 * label, refill the cash/bank picker from _BankCardList or _CashCardList, and may reset the
 * document currency and payment plan in _Fiche. Picker items are strings whose leading number
 * before '-' or '~' is parsed back into a code, so item texts and the parsing must stay in step.
 * Tapping the salesman frame opens popSalesmanCard with a type derived from purchase/sales and
 * normal/return.
 */
using DevExpress.Mobile.DataGrid;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.PayPlan;
using SoldaVel.EntityMain.Common.ProjectCode;
using SoldaVel.EntityMain.Common.ResponsibilityCenter;
using SoldaVel.EntityMain.Common.TradeType;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Currency;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    /// <summary>
    /// Fiş Toplamları Sayfası.
    /// </summary>
    public partial class FicheTotal : mCntPage
    {
        /// <summary>
        /// Reads most values from the Fiche argument, but the currency filter for cases 2 and 4
        /// uses the page field _Fiche.DOCUMENT_CURRENCY_NO. The picker source lists (_BankCardList,
        /// _TradeTypeList and so on) must already be loaded, because selections are chosen by
        /// matching against them. A fiche with no match in a list leaves that picker's previous
        /// selection in place.
        /// </summary>
        public void showTotals(eTempFiche Fiche)
        {
            using (FicheLocalDB oFicheLocalDB = new FicheLocalDB())
            {
                if (Fiche != null)
                {
                    // Suppresses the guarded picker handlers while selections are set. Without it,
                    // setting PickerNormalReturn would overwrite the salesman label with the
                    // active user's code. Setting PickerOpenOrClose would refill the cash/bank
                    // picker, pick its first card and force the payment plan to "0~PEŞİN". The
                    // flag is set back to true only at the end of this branch.
                    _AllowPickerEvent = false;

                    // SOURCE 1 shows the normal/return, closing-type and cash/bank sections and
                    // hides the delivery date. Any other value shows only the delivery date.
                    if (Fiche.SOURCE == 1)
                    {
                        stackNormalReturn.IsVisible = true;
                        stackOpenOrClose.IsVisible = true;
                        stackCashBank.IsVisible = true;
                        stackDeliveryDate.IsVisible = false;
                    }
                    else
                    {
                        stackNormalReturn.IsVisible = false;
                        stackOpenOrClose.IsVisible = false;
                        stackCashBank.IsVisible = false;
                        stackDeliveryDate.IsVisible = true;
                    }

                    // Every amount is formatted with the decimal count from sData.TotalDecimal(),
                    // so all totals on the page share one precision.
                    this.lblProductTotal.Text = sData.convertStringFromDouble(sData.TotalDecimal(), Fiche.PRODUCT_TOTAL);
                    this.lblDiscountTotal.Text = sData.convertStringFromDouble(sData.TotalDecimal(), Fiche.LINE_DISCOUNTS);
                    this.lblSubTotal.Text = sData.convertStringFromDouble(sData.TotalDecimal(), Fiche.SUBTOTAL);
                    this.lblVatTotal.Text = sData.convertStringFromDouble(sData.TotalDecimal(), Fiche.VAT_TOTAL);
                    this.lblGeneralTotal.Text = sData.convertStringFromDouble(sData.TotalDecimal(), Fiche.GENERAL_TOTAL);
                    // The currency total is the general total divided by the document currency
                    // rate, e.g. 1000 / 25 = 40. Being double division, a rate of 0 yields
                    // infinity (or NaN when the total is also 0) rather than throwing.
                    this.lblCurrencyTotal.Text = sData.convertStringFromDouble(sData.TotalDecimal(), Fiche.GENERAL_TOTAL / Fiche.DOCUMENT_CURRENCY_CURR);

                    // An empty or whitespace DATE shows an empty label. DELIVERYDATE is passed to
                    // the parser without that check.
                    this.lblFicheDate.Text = string.IsNullOrWhiteSpace(Fiche.DATE) ? "" : sData.DateStringFromDatabase(Fiche.DATE);
                    this.dtDeliveryDate.Date = sData.DateTimeFromDatabase(Fiche.DELIVERYDATE);
                    this.txtDocumentSerial.Text = Fiche.DOCUMENT_SERIAL;
                    this.txtDocumentNumber.Text = Fiche.DOCUMENT_NUMBER.ToString();
                    this.txtExp1.Text = Fiche.GEN_EXPL1;
                    this.txtExp2.Text = Fiche.GEN_EXPL2;
                    this.txtExp3.Text = Fiche.GEN_EXPL3;
                    this.txtExp4.Text = Fiche.GEN_EXPL4;
                    this.txtExp5.Text = Fiche.GEN_EXPL5;
                    this.txtSpeCode1.Text = Fiche.SPECODE1;
                    this.txtSpeCode2.Text = Fiche.SPECODE2;
                    // "N0" drops the decimals, so a rate of 18 shows as "18".
                    this.txtVatRate.Text = Fiche.VAT_RATE.ToString("N0");
                    this.lblFicheTime.Text = Fiche.TIME;

                    using (CurrencyLocalDB oCurrencyLocalDB = new CurrencyLocalDB())
                    {
                        // The currency is looked up by its number, and the picker is then selected
                        // by CURCODE. If the number is unknown, the currency picker keeps whatever
                        // it showed before.
                        var selectedCurrency = oCurrencyLocalDB.GetCurrency(Fiche.DOCUMENT_CURRENCY_NO);
                        if (selectedCurrency != null)
                        {
                            this.PickerCurrencyCode.SelectedItem = selectedCurrency.CURCODE;
                        }
                    }

                    //Normal-Return
                    this.PickerNormalReturn.SelectedItem = Fiche.NORMALRETURN == 0 ? "0-Normal" : "1-İade";

                    //Closing-Type
                    this.PickerCashBank.Items.Clear();

                    // Only closing types 0 (open account), 2 (bank) and 4 (cash) are handled. For
                    // any other value PickerOpenOrClose is left as is, and the cash/bank picker
                    // stays empty because it was cleared just above.
                    switch (Fiche.CLOSINGTYPE)
                    {
                        case 0:
                            this.PickerOpenOrClose.SelectedItem = "0-Açık Hesap";
                            // An open account has no closing cash or bank card, so the selection
                            // is cleared and the picker is locked.
                            this.PickerCashBank.SelectedIndex = -1;
                            this.PickerCashBank.IsEnabled = false;
                            break;
                        case 2:
                            // Once the fiche has lines, only bank cards in the document currency
                            // are offered, so the closing account matches the lines' currency.
                            // With no lines, every bank card is listed.
                            if (isAnyLineExist())
                            {
                                var bankCards = _BankCardList.Where(w => w.CURRENCY == _Fiche.DOCUMENT_CURRENCY_NO).ToList();
                                // When no card matches the currency, the picker stays empty, and
                                // the stored CLOSING_CASHBANK_CODE below finds nothing to select.
                                if (bankCards != null && bankCards.Count > 0)
                                {
                                    this.PickerCashBank.Items.Clear();
                                    foreach (var item in bankCards)
                                    {
                                        this.PickerCashBank.Items.Add(item.NAME);
                                    }
                                }

                                this.PickerOpenOrClose.SelectedItem = "2-Bankadan Kapanacak";

                                // The stored closing code is matched on CODE, but the picker is
                                // selected by NAME, because NAME is what the picker items hold.
                                var selectedBankCard = bankCards?.FirstOrDefault(z => z.CODE == Fiche.CLOSING_CASHBANK_CODE);
                                if (selectedBankCard != null)
                                {
                                    this.PickerCashBank.SelectedItem = selectedBankCard.NAME;
                                }
                            }
                            else
                            {
                                // With no lines, the full bank list is offered. The stored card is
                                // still looked up by CLOSING_CASHBANK_CODE, with no currency
                                // filter.
                                if (_BankCardList != null && _BankCardList.Count > 0)
                                {
                                    this.PickerCashBank.Items.Clear();
                                    foreach (var item in _BankCardList)
                                    {
                                        this.PickerCashBank.Items.Add(item.NAME);
                                    }
                                }

                                this.PickerOpenOrClose.SelectedItem = "2-Bankadan Kapanacak";
                                var selectedBankCard = _BankCardList?.FirstOrDefault(z => z.CODE == Fiche.CLOSING_CASHBANK_CODE);
                                if (selectedBankCard != null)
                                {
                                    this.PickerCashBank.SelectedItem = selectedBankCard.NAME;
                                }
                            }
                            break;
                        // Same as case 2 but for cash cards: filtered by document currency when
                        // lines exist, otherwise the full cash list.
                        case 4:
                            if (isAnyLineExist())
                            {
                                var cashCards = _CashCardList.Where(w => w.CURRENCY == _Fiche.DOCUMENT_CURRENCY_NO).ToList();
                                if (cashCards != null && cashCards.Count > 0)
                                {
                                    this.PickerCashBank.Items.Clear();
                                    foreach (var item in cashCards)
                                    {
                                        this.PickerCashBank.Items.Add(item.NAME);
                                    }
                                }

                                this.PickerOpenOrClose.SelectedItem = "4-Kasadan Kapanacak";

                                // Matches the stored closing code against the currency-filtered
                                // cash cards, so a stored card in another currency is not
                                // selected.
                                var selectedCashCard = cashCards?.FirstOrDefault(z => z.CODE == Fiche.CLOSING_CASHBANK_CODE);
                                if (selectedCashCard != null)
                                {
                                    this.PickerCashBank.SelectedItem = selectedCashCard.NAME;
                                }
                            }
                            else
                            {
                                if (_CashCardList != null && _CashCardList.Count > 0)
                                {
                                    this.PickerCashBank.Items.Clear();
                                    foreach (var item in _CashCardList)
                                    {
                                        this.PickerCashBank.Items.Add(item.NAME);
                                    }
                                }

                                this.PickerOpenOrClose.SelectedItem = "4-Kasadan Kapanacak";
                                // Without lines, any cash card with the stored code is selected,
                                // whatever its currency.
                                var selectedCashCard = _CashCardList?.FirstOrDefault(z => z.CODE == Fiche.CLOSING_CASHBANK_CODE);
                                if (selectedCashCard != null)
                                {
                                    this.PickerCashBank.SelectedItem = selectedCashCard.NAME;
                                }
                            }
                            break;
                    }

                    // Trade type is matched by NO and shown by NAME.
                    var selectedTradeType = _TradeTypeList?.FirstOrDefault(z => z.NO == Fiche.TRADETYPE);

                    if (selectedTradeType != null)
                    {
                        this.PickerTradeType.SelectedItem = selectedTradeType.NAME;
                    }

                    //Payment-Plan
                    var selectedPaymentPlan = _PayPlanList?.FirstOrDefault(z => z.PAYMENTNO == Fiche.PAYMENT_NO);

                    if (selectedPaymentPlan != null)
                    {
                        // Payment-plan items have the form "PAYMENTNO~DEFINITION_", e.g. plan 0
                        // with definition PEŞİN gives "0~PEŞİN". This is the exact text the
                        // closing-type handler assigns.
                        this.PickerPaymentPlan.SelectedItem = selectedPaymentPlan.PAYMENTNO + "~" + selectedPaymentPlan.DEFINITION_;
                    }

                    //Branch
                    var selectedBranch = _BranchList?.FirstOrDefault(z => z.NR == Fiche.BRANCH_NR);

                    if (selectedBranch != null)
                    {
                        // Branch, warehouse (NR), project and responsibility center (Code) each
                        // match a fiche field and select by display name. A missing match leaves
                        // the picker unchanged.
                        this.PickerBranch.SelectedItem = selectedBranch.NAME;
                    }

                    //ProjectCode
                    var selectedProjectCode = _ProjectCodeList?.FirstOrDefault(z => z.Code == Fiche.PROJECT_CODE);

                    if (selectedProjectCode != null)
                    {
                        this.PickerProject.SelectedItem = selectedProjectCode.Name;
                    }

                    //RespCenter
                    var selectedRespCenter = _RespCenterList?.FirstOrDefault(z => z.Code == Fiche.RESP_CENTER);

                    if (selectedRespCenter != null)
                    {
                        // Setting this selection raises PickerRespCenter_SelectedIndexChanged even
                        // while _AllowPickerEvent is false, because that handler does not check
                        // the flag. As a result, it copies the center's price list number into
                        // sData.ActiveFiche.
                        this.PickerRespCenter.SelectedItem = selectedRespCenter.Name;
                    }

                    //Warehouse
                    var selectedWarehouse = _WarehouseList?.FirstOrDefault(z => z.NR == Fiche.WAREHOUSE_NO);

                    if (selectedWarehouse != null)
                    {
                        this.PickerWarehouse.SelectedItem = selectedWarehouse.NAME;
                    }

                    //Salesman
                    if (Fiche.PURCHASEORSALES == 1)
                    {
                        if (Fiche.NORMALRETURN == 0)
                        {
                            var selectedSalesman = _SalesmanList?.FirstOrDefault(z => z.CODE == Fiche.SALESMAN_CODE);
                            if (selectedSalesman != null)
                            {
                                // The label text is "CODE~DEFINITION_", the same shape the
                                // normal/return handler writes.
                                lblPickerSalesman.Text = selectedSalesman.CODE + "~" + selectedSalesman.DEFINITION_;
                            }
                        }
                        else
                        {
                            var selectedPurchaseman = _PurchasemanList?.FirstOrDefault(z => z.CODE == Fiche.SALESMAN_CODE);
                            if (selectedPurchaseman != null)
                            {
                                this.lblPickerSalesman.Text = selectedPurchaseman.CODE + "~" + selectedPurchaseman.DEFINITION_;
                            }
                        }
                    }
                    else
                    {
                        if (Fiche.NORMALRETURN == 0)
                        {
                            var selectedPurchaseman = _PurchasemanList?.FirstOrDefault(z => z.CODE == Fiche.SALESMAN_CODE);
                            if (selectedPurchaseman != null)
                            {
                                this.lblPickerSalesman.Text = selectedPurchaseman.CODE + "~" + selectedPurchaseman.DEFINITION_;
                            }
                        }
                        else
                        {
                            var selectedSalesman = _SalesmanList?.FirstOrDefault(z => z.CODE == Fiche.SALESMAN_CODE);
                            if (selectedSalesman != null)
                            {
                                lblPickerSalesman.Text = selectedSalesman.CODE + "~" + selectedSalesman.DEFINITION_;
                            }
                        }
                    }

                    // Re-enables the guarded handlers, so user changes from here on update _Fiche.
                    _AllowPickerEvent = true;
                }
                else
                {
                    // With a null fiche, no control is touched; only a short message is shown.
                    sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                }
            }
        }

        #region Events

        /// <summary>
        /// Does nothing unless _Auth.ChangeSalesmanCode is true. When
        /// _General.DifferentSalesmanCode is true, a message is shown instead of the popup.
        /// </summary>
        private void framePickerSalesman_Tapped(object sender, EventArgs e)
        {
            if (_Auth.ChangeSalesmanCode)
            {
                if (_General.DifferentSalesmanCode == false)
                {
                    // The popup is pushed from a main-thread callback after a 50 ms delay, not
                    // directly from the tap handler.
                    Device.BeginInvokeOnMainThread(new Action(async () =>
                    {
                        await Task.Delay(50);

                        // Purchase/sales comes from sData.ActiveFiche, while normal/return comes
                        // from the picker's current text. This reflects a change the user has made
                        // but not yet saved.
                        int purchaseOrSales = sData.ActiveFiche.PurchaseOrSales;
                        // Parses the digits before the first '-', e.g. "1-İade" gives 1. This
                        // requires PickerNormalReturn to have a selected item.
                        int nReturn = Convert.ToInt32(this.PickerNormalReturn.SelectedItem.ToString().Split('-')[0]);

                        // returnType is 1 when purchase/sales is 1 on a normal fiche, or not 1 on
                        // a return. It is 0 otherwise. These are the same cases in which
                        // showTotals reads from _SalesmanList, with 0 matching the
                        // _PurchasemanList cases.
                        int returnType = 1;

                        if (purchaseOrSales == 1)
                        {
                            if (nReturn == 0)
                            {
                                returnType = 1;
                            }
                            else
                            {
                                returnType = 0;
                            }
                        }
                        else
                        {
                            if (nReturn == 0)
                            {
                                returnType = 0;
                            }
                            else
                            {
                                returnType = 1;
                            }
                        }

                        // The chosen type is passed to popSalesmanCard, which is opened as an
                        // animated popup.
                        await this.Navigation.PushPopupAsync(new popSalesmanCard(returnType), true);
                    }));
                }
                else
                {
                    sData.ShortMessage("Satırlarda satıcı kodları değiştirilemez.");
                }
            }
        }

        /// <summary>
        /// Uses the picker's SelectedIndex directly as an index into _RespCenterList, so the picker
        /// items must be in the same order as that list. This handler ignores _AllowPickerEvent and
        /// also runs while showTotals fills the page.
        /// </summary>
        private void PickerRespCenter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.PickerRespCenter.SelectedIndex != -1)
            {
                var selectedRespCenter = _RespCenterList?[this.PickerRespCenter.SelectedIndex];

                if (selectedRespCenter != null)
                {
                    // Only the price list number is carried over to the active fiche here. The
                    // center code itself is not written by this handler.
                    sData.ActiveFiche.RespCenterPriceListNo = selectedRespCenter.PriceListNo;
                }
            }
        }

        /// <summary>
        /// Resets the salesman label to the active user's own salesman or purchaseman code,
        /// replacing any code picked through the salesman popup. The choice follows the same
        /// purchase/sales and normal/return rule as showTotals.
        /// </summary>
        private void PickerNormalReturn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.PickerNormalReturn.SelectedIndex != -1 && _AllowPickerEvent)
            {
                // A null item is read as "0-Normal", so it counts as a normal fiche. Otherwise the
                // number before the first '-' is used.
                int selectedNormalReturn = Convert.ToInt32((this.PickerNormalReturn.SelectedItem == null ? "0-Normal" : this.PickerNormalReturn.SelectedItem.ToString()).Split('-')[0]);

                if (selectedNormalReturn == 0)
                {
                    if (_Fiche.PURCHASEORSALES == 1)
                    {
                        lblPickerSalesman.Text = sData.ActiveUser.UserDetail.Salesman.CODE + "~" + sData.ActiveUser.UserDetail.Salesman.DEFINITION_;
                    }
                    else
                    {
                        lblPickerSalesman.Text = sData.ActiveUser.UserDetail.Purchaseman.CODE + "~" + sData.ActiveUser.UserDetail.Purchaseman.DEFINITION_;
                    }
                }
                else
                {
                    if (_Fiche.PURCHASEORSALES == 1)
                    {
                        lblPickerSalesman.Text = sData.ActiveUser.UserDetail.Purchaseman.CODE + "~" + sData.ActiveUser.UserDetail.Purchaseman.DEFINITION_;
                    }
                    else
                    {
                        lblPickerSalesman.Text = sData.ActiveUser.UserDetail.Salesman.CODE + "~" + sData.ActiveUser.UserDetail.Salesman.DEFINITION_;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a user change of closing type, rebuilding the cash/bank picker and, for a fiche
        /// without lines, realigning the document currency. When the new type cannot be applied,
        /// the picker is put back to the fiche's stored type.
        /// </summary>
        private void PickerOpenOrClose_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.PickerOpenOrClose.SelectedIndex != -1 && _AllowPickerEvent)
            {
                // The fallback text comes from _Fiche.CLOSINGTYPE, the type stored on the fiche,
                // not the previous picker selection. Types other than 0, 2 and 4 fall back to
                // "0-Açık Hesap".
                string eOldOpenOrClose = "0-Açık Hesap";

                switch (_Fiche.CLOSINGTYPE)
                {
                    case 0:
                        eOldOpenOrClose = "0-Açık Hesap";
                        break;
                    case 2:
                        eOldOpenOrClose = "2-Bankadan Kapanacak";
                        break;
                    case 4:
                        eOldOpenOrClose = "4-Kasadan Kapanacak";
                        break;
                }

                // The leading number is the closing type, e.g. "4-Kasadan Kapanacak" gives 4.
                int iPickerOpenOrClose = Convert.ToInt32(this.PickerOpenOrClose.SelectedItem.ToString().Split('-')[0]);

                // Enabled up front because both card cases need it. Case 0 disables it again.
                this.PickerCashBank.IsEnabled = true;

                switch (iPickerOpenOrClose)
                {
                    case 0: //Open-Account closing type. Closing type selecting
                        // With lines, switching to open account only clears and locks the
                        // cash/bank picker; its items and the document currency stay. With no
                        // lines, the items are also removed and the currency follows the customer.
                        if (isAnyLineExist())
                        {
                            this.PickerCashBank.SelectedIndex = -1;
                            this.PickerCashBank.IsEnabled = false;
                        }
                        else
                        {
                            #region Remove Cash and Bank Card Picker
                            // Items are removed as well, so a later switch to bank or cash
                            // rebuilds the list from scratch.
                            this.PickerCashBank.Items.Clear();
                            this.PickerCashBank.SelectedIndex = -1;
                            this.PickerCashBank.IsEnabled = false;

                            #region Doviz atamaları (Müşterininden muhabirden)
                            //Müşterinin ilk dövizinin seçilmesi varsa.
                            if (sData.ActiveFiche.CustomerCurrencyList != null && sData.ActiveFiche.CustomerCurrencyList.Count > 0)
                            {
                                // Only the first entry of the customer's currency list is used. If
                                // the list is null or empty, the document currency is left
                                // unchanged.
                                var _Currency = sData.ActiveFiche.CustomerCurrencyList[0];
                                if (_Currency != null)
                                {
                                    using (CurrencyLocalDB oCurrencyLocalDB = new CurrencyLocalDB())
                                    {
                                        var selectedCurrency = oCurrencyLocalDB.GetCurrency(_Currency.CURNUMBER);
                                        if (selectedCurrency != null)
                                        {
                                            // The guard is off only while the currency picker is
                                            // set. The currency number and its rate, looked up by
                                            // code, are then written straight into _Fiche.
                                            _AllowPickerEvent = false;
                                            PickerCurrencyCode.SelectedItem = selectedCurrency.CURCODE;
                                            _AllowPickerEvent = true;

                                            double dCurrencyRate = oCurrencyLocalDB.GetCurrencyRate(selectedCurrency.CURCODE);
                                            _Fiche.DOCUMENT_CURRENCY_NO = selectedCurrency.CURNUMBER;
                                            _Fiche.DOCUMENT_CURRENCY_CURR = dCurrencyRate;
                                        }
                                    }
                                }
                            }
                            #endregion
                            #endregion
                        }
                        break;
                    case 2: //Bank Card closing type. Closing type selecting
                        if (isAnyLineExist())
                        {
                            // Only cards in the document currency qualify, so adding a bank
                            // closing cannot mix currencies with the existing lines.
                            var bankCards = _BankCardList.Where(w => w.CURRENCY == _Fiche.DOCUMENT_CURRENCY_NO).ToList();
                            if (bankCards != null && bankCards.Count > 0)
                            {
                                this.PickerCashBank.Items.Clear();

                                foreach (var item in bankCards)
                                {
                                    this.PickerCashBank.Items.Add(item.NAME);
                                }

                                // The first matching card becomes the default and the payment plan
                                // is forced to "0~PEŞİN", both with the guard off. PAYMENT_NO is
                                // then set to 0 to match, so a bank-closed fiche is always
                                // cash-in-advance.
                                this._AllowPickerEvent = false;
                                this.PickerCashBank.SelectedItem = bankCards[0].NAME;
                                this.PickerPaymentPlan.SelectedItem = "0~PEŞİN";
                                this._AllowPickerEvent = true;
                                this._Fiche.PAYMENT_NO = 0;
                            }
                            else
                            {
                                //Eski seçim geri yüklenecek.
                                this._AllowPickerEvent = false;
                                this.PickerOpenOrClose.SelectedItem = eOldOpenOrClose;
                                this._AllowPickerEvent = true;

                                sData.ShortMessage("Evrak dövizine uygun bir banka bulunamadı.");
                            }
                        }
                        else
                        {
                            // With no lines, the document currency is free to change. All bank
                            // cards are listed, and the currency is switched to the first card's
                            // currency below.
                            this.PickerCashBank.Items.Clear();
                            if (_BankCardList != null && _BankCardList.Count > 0)
                            {
                                this.PickerCashBank.Items.Clear();
                                foreach (var item in _BankCardList)
                                {
                                    this.PickerCashBank.Items.Add(item.NAME);
                                }

                                this._AllowPickerEvent = false;
                                this.PickerCashBank.SelectedItem = _BankCardList[0].NAME;
                                this.PickerPaymentPlan.SelectedItem = "0~PEŞİN";
                                this._AllowPickerEvent = true;
                                this._Fiche.PAYMENT_NO = 0;

                                #region Doviz atamaları (Bankadan)
                                using (CurrencyLocalDB oCurrencyLocalDB = new CurrencyLocalDB())
                                {
                                    // The card's CURRENCY number is resolved to a currency record.
                                    // Its CURCODE drives both the picker selection and the rate
                                    // lookup.
                                    var selectedCurrency = oCurrencyLocalDB.GetCurrency(_BankCardList[0].CURRENCY);
                                    if (selectedCurrency != null)
                                    {
                                        _AllowPickerEvent = false;
                                        PickerCurrencyCode.SelectedItem = selectedCurrency.CURCODE;
                                        _AllowPickerEvent = true;

                                        double dCurrencyRate = oCurrencyLocalDB.GetCurrencyRate(selectedCurrency.CURCODE);
                                        _Fiche.DOCUMENT_CURRENCY_NO = selectedCurrency.CURNUMBER;
                                        _Fiche.DOCUMENT_CURRENCY_CURR = dCurrencyRate;
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                //Eski seçim geri yüklenecek.
                                this._AllowPickerEvent = false;
                                // An empty bank list cannot support a bank closing, so the stored
                                // type is restored and a message is shown.
                                this.PickerOpenOrClose.SelectedItem = eOldOpenOrClose;
                                this._AllowPickerEvent = true;

                                sData.ShortMessage("Banka listesi boş olduğu için bu işlem yapılamaz.");
                            }
                        }
                        break;
                    // Mirrors case 2 with cash cards: currency-filtered with lines, full list plus
                    // a currency switch without lines, and "0~PEŞİN" with PAYMENT_NO 0 in both.
                    case 4: //Cash Card closing type. Closing type selecting
                        if (isAnyLineExist())
                        {
                            var cashCards = _CashCardList.Where(w => w.CURRENCY == _Fiche.DOCUMENT_CURRENCY_NO).ToList();
                            if (cashCards != null && cashCards.Count > 0)
                            {
                                this.PickerCashBank.Items.Clear();

                                foreach (var item in cashCards)
                                {
                                    this.PickerCashBank.Items.Add(item.NAME);
                                }

                                this._AllowPickerEvent = false;
                                // With the guard off, the default cash card and payment plan do
                                // not trigger the guarded handlers.
                                this.PickerCashBank.SelectedItem = cashCards[0].NAME;
                                this.PickerPaymentPlan.SelectedItem = "0~PEŞİN";
                                this._AllowPickerEvent = true;
                                this._Fiche.PAYMENT_NO = 0;
                            }
                            else
                            {
                                //Eski seçim geri yüklenecek.
                                this._AllowPickerEvent = false;
                                // No cash card in the document currency, so the stored closing
                                // type is put back.
                                this.PickerOpenOrClose.SelectedItem = eOldOpenOrClose;
                                this._AllowPickerEvent = true;

                                sData.ShortMessage("Evrak dövizine uygun bir banka bulunamadı.");
                            }
                        }
                        else
                        {
                            // Without lines, every cash card is listed and the document currency
                            // follows the first card.
                            this.PickerCashBank.Items.Clear();
                            if (_CashCardList != null && _CashCardList.Count > 0)
                            {
                                this.PickerCashBank.Items.Clear();
                                foreach (var item in _CashCardList)
                                {
                                    this.PickerCashBank.Items.Add(item.NAME);
                                }

                                this._AllowPickerEvent = false;
                                this.PickerCashBank.SelectedItem = _CashCardList[0].NAME;
                                this.PickerPaymentPlan.SelectedItem = "0~PEŞİN";
                                this._AllowPickerEvent = true;
                                this._Fiche.PAYMENT_NO = 0;

                                #region Doviz atamaları (Kasadan)
                                using (CurrencyLocalDB oCurrencyLocalDB = new CurrencyLocalDB())
                                {
                                    // Uses the first cash card's currency, matching the default
                                    // selection made just above.
                                    var selectedCurrency = oCurrencyLocalDB.GetCurrency(_CashCardList[0].CURRENCY);
                                    if (selectedCurrency != null)
                                    {
                                        _AllowPickerEvent = false;
                                        PickerCurrencyCode.SelectedItem = selectedCurrency.CURCODE;
                                        _AllowPickerEvent = true;

                                        double dCurrencyRate = oCurrencyLocalDB.GetCurrencyRate(selectedCurrency.CURCODE);
                                        _Fiche.DOCUMENT_CURRENCY_NO = selectedCurrency.CURNUMBER;
                                        _Fiche.DOCUMENT_CURRENCY_CURR = dCurrencyRate;
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                //Eski seçim geri yüklenecek.
                                this._AllowPickerEvent = false;
                                // An empty cash list cannot support a cash closing, so the stored
                                // type is restored and a message is shown.
                                this.PickerOpenOrClose.SelectedItem = eOldOpenOrClose;
                                this._AllowPickerEvent = true;

                                sData.ShortMessage("Kasa listesi boş olduğu için bu işlem yapılamaz.");
                            }
                        }
                        break;
                }
            }
        }
        #endregion
    }
}
