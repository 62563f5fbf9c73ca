/*
 * Runs the totals page of a fiche (a sales or purchase document), which handles the currency and
 * cash/bank pickers, the bottom action menu, and the final save, park, delete and common-save
 * actions. Changing the currency rewrites the currency fields on the shared _Fiche, then calls
 * tempRecordForTotal and showTotals. The save handlers share a set of checks: the server must be
 * reachable where needed, a warehouse must be chosen, and the salesman code must be valid. Only
 * after these pass do they hide the menu and persist through FicheLocalDB or FicheService. The
 * _AllowPickerEvent flag lets one picker set another without running the second picker's handler.
 */
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.GPS;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Model.Rota;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Bank;
using SoldaVel.Mobile.SQLiteManager.Cash;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Rota;
using SoldaVel.Mobile.Worker.GPS;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using eGpsTrack = SoldaVel.Mobile.Model.GPS.eGpsTrack;

namespace SoldaVel.Mobile.Views.Fiche
{
    public partial class FicheTotal : CustomControls.mCntPage
    {
        /// <summary>
        /// When a bank or cash card is picked, the fiche's currency is set to that card's currency.
        /// Nothing happens while the picker is cleared (index -1) or while _AllowPickerEvent is
        /// false.
        /// </summary>
        private void PickerCashBank_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerCashBank.SelectedIndex != -1 && _AllowPickerEvent)
            {
                // A null selection becomes an empty string, so the name lookups below find no card
                // instead of throwing.
                string PickerCashBankText = PickerCashBank.SelectedItem == null ? "" : PickerCashBank.SelectedItem.ToString();
                // The case is read from PickerOpenOrClose, not from PickerCashBank. It takes the
                // text before the first '-' of that picker's selected item, so an item such as
                // "2-..." goes to case 2. Convert.ToInt32 throws a FormatException if that prefix
                // is not numeric.
                int selectedPickerCashBank = Convert.ToInt32(PickerOpenOrClose.SelectedItem.ToString().Split('-')[0]);
                switch (selectedPickerCashBank)
                {
                    // Cases 0, 1, 3 and the default leave the currency unchanged. Only case 2
                    // (bank cards) and case 4 (cash cards) act.
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        // The bank card is matched by its display NAME against the picker text,
                        // and the first match wins. A null _BankCardList or an unmatched name
                        // skips the currency change.
                        eBankCard _SelectedBank = _BankCardList == null ? null : _BankCardList.FirstOrDefault(f => f.NAME == PickerCashBankText);
                        if (_SelectedBank != null)
                        {
                            using (CurrencyLocalDB curLocal = new CurrencyLocalDB())
                            {
                                // The card's CURRENCY value is resolved to a currency record. If
                                // no record is found, the fiche keeps its current currency and
                                // nothing is reported.
                                eCurrencyCode bankCurrency = curLocal.GetCurrency(_SelectedBank.CURRENCY);
                                if (bankCurrency != null)
                                {
                                    // The flag is turned off while the currency picker is set in
                                    // code, so PickerCurrencyCode_SelectedIndexChanged returns at
                                    // once. That skips its check for existing lines, and the
                                    // fields are filled here instead. The flag must be turned back
                                    // on afterwards, or later user changes to either picker are
                                    // ignored.
                                    _AllowPickerEvent = false;
                                    PickerCurrencyCode.SelectedItem = bankCurrency.CURCODE;
                                    _AllowPickerEvent = true;
                                    // The rate is looked up by the resolved CURCODE, not by the
                                    // card's raw CURRENCY value.
                                    double curRate = curLocal.GetCurrencyRate(bankCurrency.CURCODE);

                                    // The currency number, rate and code are written together, so
                                    // all three always describe the same currency.
                                    _Fiche.DOCUMENT_CURRENCY_NO = bankCurrency.CURNUMBER;
                                    _Fiche.DOCUMENT_CURRENCY_CURR = curRate;
                                    _Fiche.DOCUMENT_CURRENCY_CODE = bankCurrency.CURCODE;

                                    // tempRecordForTotal runs before showTotals(_Fiche), so the
                                    // recorded totals are refreshed before they are shown.
                                    tempRecordForTotal();
                                    showTotals(_Fiche);
                                }
                            }
                        }
                        break;
                    case 3:
                        break;
                    case 4:
                        // Same flow as the bank case, but the card is looked up in _CashCardList.
                        eCashCard _SelectedCash = _CashCardList == null ? null : _CashCardList.FirstOrDefault(f => f.NAME == PickerCashBankText);
                        if (_SelectedCash != null)
                        {
                            using (CurrencyLocalDB curLocal = new CurrencyLocalDB())
                            {
                                eCurrencyCode cashCurrency = curLocal.GetCurrency(_SelectedCash.CURRENCY);
                                if (cashCurrency != null)
                                {
                                    _AllowPickerEvent = false;
                                    PickerCurrencyCode.SelectedItem = cashCurrency.CURCODE;
                                    _AllowPickerEvent = true;
                                    // As in the bank case, the rate is fetched only after the
                                    // picker has been set and the flag turned back on.
                                    double curRate = curLocal.GetCurrencyRate(cashCurrency.CURCODE);

                                    _Fiche.DOCUMENT_CURRENCY_NO = cashCurrency.CURNUMBER;
                                    _Fiche.DOCUMENT_CURRENCY_CURR = curRate;
                                    _Fiche.DOCUMENT_CURRENCY_CODE = cashCurrency.CURCODE;

                                    tempRecordForTotal();
                                    showTotals(_Fiche);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Lets the user change the document currency only while the active fiche has no lines. It
        /// then updates the currency fields on _Fiche and refreshes the totals.
        /// </summary>
        private async void PickerCurrencyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerCurrencyCode.SelectedIndex != -1 && _AllowPickerEvent)
            {
                using (FicheLocalDB transLocal = new FicheLocalDB())
                {
                    // Lines are loaded by Helper.sData.ActiveFiche.FicheID, not from _Fiche, so
                    // this handler depends on the global active fiche being set.
                    IList<eTempItemLine> ToplamFisSatirlari = transLocal.GetLineList(Helper.sData.ActiveFiche.FicheID);
                    // A null line list counts as no lines, so the change is allowed.
                    if (ToplamFisSatirlari != null)
                    {
                        if (ToplamFisSatirlari.Count > 0)
                        {
                            // Any existing line blocks the change, and the picker keeps the value
                            // the user chose even though _Fiche does not change.
                            Helper.sData.ShortMessage("Hareket gören ürün vardır. Döviz değiştirilemez.");
                            return;
                        }
                    }
                }

                using (CurrencyLocalDB curLocal = new CurrencyLocalDB())
                {
                    // The picker items are currency codes, and the same code is used to look up
                    // the currency record and its rate.
                    string CurSelected = PickerCurrencyCode.SelectedItem.ToString();
                    eCurrencyCode _ActiveCurrency = curLocal.GetCurrency(CurSelected);
                    if (_ActiveCurrency != null)
                    {
                        double curRate = curLocal.GetCurrencyRate(_ActiveCurrency.CURCODE);

                        _Fiche.DOCUMENT_CURRENCY_NO = _ActiveCurrency.CURNUMBER;
                        _Fiche.DOCUMENT_CURRENCY_CURR = curRate;
                        _Fiche.DOCUMENT_CURRENCY_CODE = _ActiveCurrency.CURCODE;

                        tempRecordForTotal();
                        showTotals(_Fiche);
                    }
                    else
                    {
                        // The short delay comes before the toast, as it does throughout this page.
                        await Task.Delay(50);
                        Helper.sData.ShortMessage("Döviz koduna ulaşılamadı.");
                    }
                }
            }
        }

        /// <summary>
        /// Finalizes the fiche after the user confirms. It checks the input, saves locally, updates
        /// the route entry, opens the print page, trims the navigation stack, transfers fiches and
        /// can log a GPS point.
        /// </summary>
        private async void imgSaveTempFiche_Tapped(object sender, EventArgs e)
        {
            var response = await DisplayAlert("BİLGİ.", "Fiş kayıt edilecektir.\nKayıt sonrası fiş ile ilgili herhangi bir düzenleme yapamayacaksınız.Devam edilsin mi?", "Kaydet", "Vazgeç");
            if (response)
            {
                using (FicheLocalDB fLocal = new FicheLocalDB())
                {
                    // The wGpsTracking instance is created up front and disposed with the handler,
                    // even when GPS tracking is off.
                    using (wGpsTracking gps = new wGpsTracking())
                    {
                        //eğer serverdan bir fiş createlenmiş ise serverin açık olması lazım. Yoksa servera senkronizasyon yapılamıyor.
                        if (_Fiche.COMMON_REFNO > 0)
                        {
                            // A fiche that came from the server (COMMON_REFNO > 0) can only be
                            // saved while the server is reachable. Local-only fiches skip this
                            // check.
                            bool isServerConnected = await sData.isServerConnected();
                            if (isServerConnected == false)
                            {
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Sunucu bağlantısı sağlanamadı");
                                return;
                            }
                        }

                        // All checks run before HideAllMenuItem, so the early returns below do not
                        // need to restore the menu.
                        string WarehouseText = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
                        // The warehouse is matched by NAME against the picker text. A missing
                        // selection or a null list both stop the save.
                        eWareHouse ActiveWarehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(z => z.NAME == WarehouseText);
                        if (ActiveWarehouse == null)
                        {
                            sData.hideIndicator(indicator);
                            await Task.Delay(50);
                            Helper.sData.LongMessage("Depo boş bırakılamaz.");
                            return;
                        }

                        // The code is the text before the first '~' of the salesman label. For
                        // example, "S01~Name" gives "S01", and a blank label gives "".
                        string SalesmanCode = !string.IsNullOrWhiteSpace(lblPickerSalesman.Text) ? lblPickerSalesman.Text.Split('~')[0] : "";
                        bool isValidSalesman = false;
                        // Which list validates the code depends on two flags. Normal sales and
                        // purchase returns check _SalesmanList. Sales returns and normal purchases
                        // check _PurchasemanList. Any PURCHASEORSALES other than 1 counts as
                        // purchase, and any NORMALRETURN other than 0 counts as a return.
                        if (_Fiche.PURCHASEORSALES == 1 /*Satış*/)
                        {
                            if (_Fiche.NORMALRETURN == 0 /*Normal Fatura*/)
                            {
                                eSalesman ActiveSalesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActiveSalesman != null) { isValidSalesman = true; }
                            }
                            else
                            {
                                // A sales return validates the code against the purchaseman list.
                                ePurchaseman ActivePurchaseman = _PurchasemanList == null ? null : _PurchasemanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActivePurchaseman != null) { isValidSalesman = true; };
                            }
                        }
                        else //Satın Alma
                        {
                            if (_Fiche.NORMALRETURN == 0)
                            {
                                ePurchaseman ActivePurchaseman = _PurchasemanList == null ? null : _PurchasemanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActivePurchaseman != null) { isValidSalesman = true; };
                            }
                            else
                            {
                                // A purchase return validates the code against the salesman list.
                                eSalesman ActiveSalesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActiveSalesman != null) { isValidSalesman = true; }
                            }
                        }

                        // The same message is shown whether the label is blank or the code is not
                        // in the required list.
                        if (isValidSalesman == false)
                        {
                            sData.hideIndicator(indicator);
                            await Task.Delay(50);
                            Helper.sData.LongMessage("Satıcı kodu boş bırakılamaz.");
                            return;
                        }

                        // SHIPPED_TYPE is reset and the date and time are refreshed just before
                        // saving, so the stored fiche carries the moment of the save.
                        _Fiche.SHIPPED_TYPE = 0;
                        UpdateDateAndTime();
                        sData.showIndicator(indicator);
                        HideAllMenuItem();

                        // Totals are recorded right before SaveFiche, so the saved fiche includes
                        // the latest totals.
                        tempRecordForTotal();
                        eOperationResult<eTempFiche> ficheOperationResult;
                        fLocal.SaveFiche(_Fiche, out ficheOperationResult);
                        if (ficheOperationResult.IsSucceeded)
                        {
                            // Only fiches opened from a route with a positive order number update
                            // the route entry. The entry is identified by the current user, the
                            // fiche date, the order number and the customer code.
                            if (_Fiche.ROOT_ENABLE && _Fiche.ROOT_ORDER_NUMBER > 0)
                            {
                                using (RotaLocalDB rotLocal = new RotaLocalDB())
                                {
                                    eRoot rootActive = new eRoot();
                                    rootActive.UserCode = sData.ActiveUser.SysUser.Code;
                                    rootActive.RootDate = _Fiche.DATE;
                                    rootActive.OrderNumber = _Fiche.ROOT_ORDER_NUMBER;
                                    rootActive.CustomerCode = _Fiche.CUSTOMERCODE;
                                    rotLocal.Update(rootActive);
                                }
                            }

                            sData.hideIndicator(indicator);
                            // The global active fiche is cleared once the save succeeds, so other
                            // pages no longer treat it as open.
                            Helper.sData.ActiveFiche = null;
                            await Task.Delay(50);
                            Helper.sData.ShortMessage("Fiş başarıyla kaydedildi");

                            // The saved fiche is read back by SOURCE and ID, so the print page and
                            // the GPS record use the stored data and not the in-memory _Fiche.
                            FICHE printingFiche = fLocal.GetFICHE(_Fiche.SOURCE, _Fiche.ID);
                            // The indicator is hidden again before navigation, in case anything
                            // since the first hide showed it again.
                            sData.hideIndicator(indicator);
                            await Navigation.PushAsync(new PrintFiche(printingFiche), true);
                            await Task.Delay(50);
                            // After the print page is pushed, the fiche editor and the fiche
                            // search list are removed from the stack beneath it, so going back
                            // does not reopen the saved fiche.
                            Helper.sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Fiche.pageFiche", "SoldaVel.Mobile.Views.Fiche.Search.SearchFicheList" });
                            // FicheTransfer runs only after the print page is shown and the stack
                            // is trimmed.
                            await FicheTransfer();

                            // The GPS point is recorded only if the user's authorization asks for
                            // location tracking.
                            if (_Auth.TrackGpsLocation == true)
                            {
                                try
                                {
                                    eGpsTrack gpsTrack = new eGpsTrack();
                                    gpsTrack.CustomerName = printingFiche.FicheHeader.CUSTOMERNAME;
                                    // The module name is mapped from SOURCE: 1 is Fatura, 2 is
                                    // İrsaliye, 3 is Sipariş and 5 is Teklif. Any other value,
                                    // including 4, gives an empty name.
                                    gpsTrack.ModuleName = printingFiche.FicheHeader.SOURCE == 1 ? "Fatura"
                                                            : printingFiche.FicheHeader.SOURCE == 2 ? "İrsaliye"
                                                            : printingFiche.FicheHeader.SOURCE == 3 ? "Sipariş"
                                                            : printingFiche.FicheHeader.SOURCE == 5 ? "Teklif"
                                                            : "";
                                    // RefNo is stored as 0 and is not linked to the saved fiche's
                                    // ID.
                                    gpsTrack.RefNo = 0;

                                    await Task.Delay(50);
                                    // Any exception in building or saving the GPS record is
                                    // swallowed, because the fiche is already saved and printed at
                                    // this point.
                                    await gps.SaveGPSLocation(gpsTrack);
                                }
                                catch (Exception)
                                { }
                            }
                        }
                        else
                        {
                            // On a failed save the menu is restored, so the user can retry, park
                            // or delete the fiche, and the result message is shown.
                            sData.hideIndicator(indicator);
                            ShowAllmenuItem();
                            await Task.Delay(50);
                            Helper.sData.LongMessage(ficheOperationResult.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parks the fiche in the waiting list by setting its status to WAITING and updating the
        /// local record, then leaves the page.
        /// </summary>
        private async void imgWaitTempFiche_Tapped(object sender, EventArgs e)
        {
            // Fiches linked to a common record (COMMON_REFNO > 0) are refused before the
            // confirmation dialog appears.
            if (_Fiche.COMMON_REFNO > 0)
            {
                await Task.Delay(50);
                Helper.sData.ShortMessage("Ortak fişler beklemeye alınamaz.");
                return;
            }

            // Any non-blank DORLARIA_REC_REFNO marks a fiche opened for update, and such fiches
            // cannot be parked either.
            if (!string.IsNullOrWhiteSpace(_Fiche.DORLARIA_REC_REFNO))
            {
                await Task.Delay(50);
                Helper.sData.ShortMessage("Güncelleme için açılan fişler beklemeye alınamaz.");
                return;
            }

            var response = await DisplayAlert("Uyarı", " Fiş, bekleyen işlemler listesine eklenecektir. Emin misiniz?", "Beklemeye Al", "Vazgeç");
            if (response)
            {
                // The menu is hidden before the database call and is shown again only on failure.
                HideAllMenuItem();
                using (FicheLocalDB fLocal = new FicheLocalDB())
                {
                    // Totals are recorded before the status change and the update, so the parked
                    // fiche keeps its current totals.
                    tempRecordForTotal();
                    // The status is set on the shared _Fiche before UpdateFiche runs. UpdateFiche
                    // is used rather than SaveFiche, so the fiche stays an editable temporary
                    // record.
                    _Fiche.STATUS = (int)eFiche.eStatus.WAITING;
                    eOperationResult<eTempFiche> fResult;
                    fLocal.UpdateFiche(_Fiche, out fResult);
                    if (fResult.IsSucceeded)
                    {
                        // Clearing the active fiche before popping the page means the previous
                        // page no longer sees it as open.
                        Helper.sData.ActiveFiche = null;

                        Helper.sData.ShortMessage("Fiş bekleyen işlemler listesine alındı.");
                        await Navigation.PopAsync(true);
                    }
                    else
                    {
                        ShowAllmenuItem();
                        Helper.sData.LongMessage(fResult.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the fiche from the device after confirmation. For a fiche linked to a common
        /// record, the common record's status is first reset on the server.
        /// </summary>
        private async void imgDeleteTempFiche_Tapped(object sender, EventArgs e)
        {
            var response = await DisplayAlert("Uyarı", "Fiş silinecektir. Emin misiniz?", "Sil", "Vazgeç");
            if (response)
            {

                using (FicheLocalDB fLocal = new FicheLocalDB())
                {
                    using (FicheService service = new FicheService())
                    {
                        await Task.Delay(50);
                        // The indicator and menu are hidden before the checks, so every early
                        // return below must hide the indicator and call ShowAllmenuItem.
                        sData.showIndicator(indicator);
                        HideAllMenuItem();
                        if (_Fiche.COMMON_REFNO > 0)
                        {
                            // Deleting a common-linked fiche needs the CreateUpdateCommonFiche
                            // permission as well as a server connection.
                            if (_Auth.CreateUpdateCommonFiche == false)
                            {
                                sData.hideIndicator(indicator);
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Ortak fiş değiştirme yetkisine sahip değilsiniz.");
                                ShowAllmenuItem();
                                return;
                            }
                            //eğer serverdan bir fiş createlenmiş ise serverin açık olması lazım. Yoksa servera senkronizasyon yapılamıyor.
                            bool isServerConnected = await sData.isServerConnected();
                            if (isServerConnected == false)
                            {
                                sData.hideIndicator(indicator);
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Sunucu bağlantısı sağlanamadı");
                                ShowAllmenuItem();
                                return;
                            }
                            // The common record's status is set to 0 on the server before the
                            // local delete. If this fails, the local fiche is kept and the server
                            // status is unchanged.
                            eOperationResult<bool> commonChangeStatusResult = await service.UpdateCommonStatus(_Fiche.COMMON_REFNO, 0);
                            if (commonChangeStatusResult.IsSucceeded == false)
                            {
                                ShowAllmenuItem();
                                sData.hideIndicator(indicator);
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Ortak fiş statüsü değiştirilemedi.");
                                return;
                            }
                        }

                        await Task.Delay(50);
                        // The indicator and menu are hidden a second time, after the common
                        // branch's awaits, before the local delete.
                        sData.showIndicator(indicator);
                        HideAllMenuItem();
                        int fID = Helper.sData.ActiveFiche.FicheID;
                        eOperationResult<eTempFiche> fResult;
                        // The local delete runs for every fiche that passes the checks, whether or
                        // not it is linked to a common record.
                        fLocal.DeleteFiche(_Fiche,
                            out fResult);
                        if (fResult.IsSucceeded)
                        {
                            // _Fiche is set to null after a successful delete, so no handler on
                            // this page may use it before the page is popped.
                            _Fiche = null;

                            Helper.sData.hideIndicator(indicator);
                            Helper.sData.ActiveFiche = null;
                            Helper.sData.ShortMessage("Fiş başarıyla silindi.");
                            await Navigation.PopAsync(true);
                        }
                        else
                        {
                            Helper.sData.hideIndicator(indicator);
                            ShowAllmenuItem();
                            // On failure the menu returns and the fiche stays on the page.
                            Helper.sData.LongMessage(fResult.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the general discount popup on the current fiche, if the user has the
        /// ChangeDiscount permission.
        /// </summary>
        private async void imgGeneralDiscount_Tapped(object sender, EventArgs e)
        {
            // Totals are recorded before the permission check, so they are refreshed even when the
            // popup is refused.
            tempRecordForTotal();
            if (_Auth.ChangeDiscount)
            {
                await Task.Delay(50);
                await Navigation.PushPopupAsync(new GeneralDiscount(_Fiche), true);
            }
            else
            {
                Helper.sData.ShortMessage("Bu işlem için yetkiniz yok.");
            }
        }

        /// <summary>
        /// Toggles the visibility of the action items and fades each one in. A second tap hides the
        /// ones that are showing.
        /// </summary>
        private async void imgGeneralMenu_Tapped(object sender, EventArgs e)
        {
            // Every item is first set to opacity 0 with no animation, so the 50 ms fades below
            // always start from transparent.
            await stackSave.FadeTo(0, 0);
            await stackGeneralDiscount.FadeTo(0, 0);
            await stackWait.FadeTo(0, 0);
            await stackDelete.FadeTo(0, 0);
            await stackCommonFiche.FadeTo(0, 0);

            // Each item's visibility is flipped rather than set, so the menu keeps its state
            // across taps. The fades run one after another, about 50 ms each.
            stackSave.IsVisible = !stackSave.IsVisible;
            await stackSave.FadeTo(1, 50);

            stackGeneralDiscount.IsVisible = !stackGeneralDiscount.IsVisible;
            await stackGeneralDiscount.FadeTo(1, 50);

            // The common-fiche item only toggles when the CommonFicheModule permission is on.
            // Otherwise it is forced hidden on every tap.
            if (_Auth.CommonFicheModule == true)
            {
                stackCommonFiche.IsVisible = !stackCommonFiche.IsVisible;
                await stackCommonFiche.FadeTo(1, 50);
            }
            else
            {
                stackCommonFiche.IsVisible = false;
            }

            stackWait.IsVisible = !stackWait.IsVisible;
            await stackWait.FadeTo(1, 50);

            stackDelete.IsVisible = !stackDelete.IsVisible;
            await stackDelete.FadeTo(1, 50);
        }

        /// <summary>
        /// Restores the action items after a failed or cancelled operation. The common-fiche item
        /// is shown only when the CommonFicheModule permission allows it.
        /// </summary>
        private void ShowAllmenuItem()
        {
            stackSave.IsVisible = true;
            stackGeneralDiscount.IsVisible = true;
            stackWait.IsVisible = true;
            stackDelete.IsVisible = true;

            if (_Auth.CommonFicheModule == true)
            {
                stackCommonFiche.IsVisible = true;
            }
            else
            {
                stackCommonFiche.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides all five action items while an operation runs, so none can be tapped twice.
        /// </summary>
        private void HideAllMenuItem()
        {
            stackSave.IsVisible = false;
            stackGeneralDiscount.IsVisible = false;
            stackCommonFiche.IsVisible = false;
            stackWait.IsVisible = false;
            stackDelete.IsVisible = false;
        }

        /// <summary>
        /// Uploads the fiche to the common database, clears its common status if it came from
        /// there, and removes the local copy.
        /// </summary>
        private async void imgSaveCommonFiche_Tapped(object sender, EventArgs e)
        {
            // Permission and update-fiche checks run before the confirmation dialog, so the user
            // is not asked first and refused afterwards.
            if (_Auth.CreateUpdateCommonFiche == false)
            {
                await Task.Delay(50);
                Helper.sData.ShortMessage("Bu işlem için yetkili değilsiniz.");
                return;
            }

            // A fiche opened for update (non-blank DORLARIA_REC_REFNO) cannot be saved as a common
            // fiche.
            if (!string.IsNullOrWhiteSpace(_Fiche.DORLARIA_REC_REFNO))
            {
                await Task.Delay(50);
                Helper.sData.ShortMessage("Güncellenen sipariş fişi ortak fiş olarak kaydedilemez.");
                return;
            }

            var response = await DisplayAlert("Bilgi", "Fiş ortak vertibanına kayıt edilecektir. Devam edilsin mi?", "Kaydet", "Vazgeç");
            if (response)
            {
                using (FicheService service = new FicheService())
                {
                    using (FicheLocalDB fLocal = new FicheLocalDB())
                    {
                        //eğer serverdan bir fiş createlenmiş ise serverin açık olması lazım. Yoksa servera senkronizasyon yapılamıyor.
                        bool isServerConnected = await sData.isServerConnected();
                        if (isServerConnected == false)
                        {
                            await Task.Delay(50);
                            Helper.sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                            return;
                        }

                        string WarehouseText = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
                        eWareHouse ActiveWarehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(z => z.NAME == WarehouseText);
                        if (ActiveWarehouse == null)
                        {
                            sData.hideIndicator(indicator);
                            await Task.Delay(50);
                            Helper.sData.LongMessage("Depo boş bırakılamaz.");
                            return;
                        }

                        // The salesman is checked exactly as in imgSaveTempFiche_Tapped: the list
                        // depends on the sales/purchase flag and the normal/return flag.
                        string SalesmanCode = !string.IsNullOrWhiteSpace(lblPickerSalesman.Text) ? lblPickerSalesman.Text.Split('~')[0] : "";
                        bool isValidSalesman = false;
                        if (_Fiche.PURCHASEORSALES == 1 /*Satış*/)
                        {
                            if (_Fiche.NORMALRETURN == 0 /*Normal Fatura*/)
                            {
                                eSalesman ActiveSalesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActiveSalesman != null) { isValidSalesman = true; }
                            }
                            else
                            {
                                ePurchaseman ActivePurchaseman = _PurchasemanList == null ? null : _PurchasemanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActivePurchaseman != null) { isValidSalesman = true; }
                            }
                        }
                        else //Satın Alma
                        {
                            if (_Fiche.NORMALRETURN == 0)
                            {
                                ePurchaseman ActivePurchaseman = _PurchasemanList == null ? null : _PurchasemanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActivePurchaseman != null) { isValidSalesman = true; }
                            }
                            else
                            {
                                eSalesman ActiveSalesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                                if (ActiveSalesman != null) { isValidSalesman = true; }
                            }
                        }

                        if (isValidSalesman == false)
                        {
                            sData.hideIndicator(indicator);
                            await Task.Delay(50);
                            Helper.sData.LongMessage("Satıcı kodu boş bırakılamaz.");
                            return;
                        }

                        _Fiche.SHIPPED_TYPE = 0;
                        UpdateDateAndTime();
                        sData.showIndicator(indicator);
                        HideAllMenuItem();

                        // Totals are recorded first, because the fiche is then read back from the
                        // local database and not taken from _Fiche.
                        tempRecordForTotal();

                        // The upload uses the stored copy, which has the header and lines, looked
                        // up by SOURCE and ID. If the fiche was never written locally, the lookup
                        // returns null and the save stops.
                        FICHE ficheToSave = fLocal.GetFICHE(_Fiche.SOURCE, _Fiche.ID);
                        if (ficheToSave == null)
                        {
                            await Task.Delay(50);
                            ShowAllmenuItem();
                            Helper.sData.ShortMessage("Ortak fiş bilgisine ulaşılamadı.");
                            return;
                        }

                        // A fiche with a null or empty line list is not uploaded, and the menu is
                        // restored so the user can add items.
                        if (ficheToSave.FicheLines == null || ficheToSave.FicheLines.Count == 0)
                        {
                            sData.hideIndicator(indicator);
                            ShowAllmenuItem();
                            await Task.Delay(50);
                            Helper.sData.ShortMessage("Ürün listesi boş. Fiş kaydı yapılamaz.");
                            return;
                        }
                        // If the upload fails, nothing local is changed, and the failure message
                        // from the result is shown.
                        eOperationResult<bool> ficheOperationResult = await service.SaveCommonFiche(ficheToSave);
                        if (ficheOperationResult.IsSucceeded)
                        {
                            sData.hideIndicator(indicator);
                            // The active fiche is cleared as soon as the upload succeeds, even if
                            // the cleanup steps below fail.
                            sData.ActiveFiche = null;
                            await Task.Delay(50);
                            Helper.sData.ShortMessage("Ortak fiş başarıyla kaydedildi");

                            // A fiche that came from a common record has that record's status
                            // reset to 0 after the upload. A failure here only shows a message,
                            // and the local delete still runs.
                            if (_Fiche.COMMON_REFNO > 0)
                            {
                                eOperationResult<bool> commonChangeStatusResult = await service.UpdateCommonStatus(_Fiche.COMMON_REFNO, 0);
                                if (commonChangeStatusResult.IsSucceeded == false)
                                {
                                    await Task.Delay(50);
                                    ShowAllmenuItem();
                                    Helper.sData.ShortMessage("Ortak fiş statüsü değiştirilemedi.");
                                }
                            }
                            eOperationResult<eTempFiche> DeleteOperationResult;
                            // The local copy is deleted once it exists on the server. If the
                            // delete fails, the user is told and the record stays on the device.
                            fLocal.DeleteFiche(_Fiche, out DeleteOperationResult);
                            if (DeleteOperationResult.IsSucceeded == false)
                            {
                                await Task.Delay(50);
                                ShowAllmenuItem();
                                Helper.sData.ShortMessage("Ortak fiş cihaz veritabanından silinemedi.");
                            }

                            sData.hideIndicator(indicator);
                            ShowAllmenuItem();
                            await Task.Delay(50);
                            // The fiche editor and search list are removed from the navigation
                            // stack, whatever the result of the cleanup steps.
                            Helper.sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Fiche.pageFiche", "SoldaVel.Mobile.Views.Fiche.Search.SearchFicheList" });
                        }
                        else
                        {
                            // On upload failure the indicator is hidden and the menu restored, so
                            // the user can retry or use another action.
                            sData.hideIndicator(indicator);
                            ShowAllmenuItem();
                            await Task.Delay(50);
                            Helper.sData.LongMessage(ficheOperationResult.Message);
                        }
                    }
                }
            }
        }
    }
}
