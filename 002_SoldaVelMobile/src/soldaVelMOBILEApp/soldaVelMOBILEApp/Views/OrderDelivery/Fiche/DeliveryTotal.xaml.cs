/*
 * Finishes an order delivery fiche (slip) from its total page: screen fields are copied into the
 * shared `_Fiche` header and written to the local order delivery database. From there the fiche
 * can be parked as waiting, checked line by line against the user's delivery permissions in
 * `_Auth`, or pushed to the server with the other local fiches ready for transfer.
 * `tempRecordForTotal` relies on `UpdateDateAndTime` to refresh the date and time labels before it
 * reads them. `_Fiche`, `_Auth` and `Helper.sData.ActiveFiche` are the state these handlers share.
 */
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche
{
    public partial class DeliveryTotal : SoldaVel.Mobile.CustomControls.mCntPage
    {
        /// <summary>
        /// Toggles the four action stacks together. Each is first set to opacity 0 at once, then
        /// its visibility is flipped and it fades to full opacity over 50 ms, so one tap shows the
        /// menu and the next hides it.
        /// </summary>
        async void imgGeneralMenu_Tapped(System.Object sender, System.EventArgs e)
        {
            await stackSaveInvoice.FadeTo(0, 0);
            await stackWait.FadeTo(0, 0);
            await stackSaveWaybill.FadeTo(0, 0);
            await stackDelete.FadeTo(0, 0);//Default hepsini kapalı açıyorum önce
            stackSaveInvoice.IsVisible = !stackSaveInvoice.IsVisible;
            await stackSaveInvoice.FadeTo(1, 50); //Fade anamasyonunla açılıp kapanmasını sağlıyorum.
            stackSaveWaybill.IsVisible = !stackSaveWaybill.IsVisible;
            await stackSaveWaybill.FadeTo(1, 50); //Fade anamasyonunla açılıp kapanmasını sağlıyorum.
            stackWait.IsVisible = !stackWait.IsVisible;
            await stackWait.FadeTo(1, 50); //Fade anamasyonunla açılıp kapanmasını sağlıyorum.
            stackDelete.IsVisible = !stackDelete.IsVisible;
            await stackDelete.FadeTo(1, 50); //Fade anamasyonunla açılıp kapanmasını sağlıyorum.
        }
        
        void tempRecordForTotal()
        {
            // The labels are overwritten with the current moment first, so the fiche gets the time
            // of saving, not the time the page opened.
            UpdateDateAndTime();

            _Fiche.DATE = Helper.sData.DateStringForDatabase(lblFicheDate.Text);
            // Each explanation keeps at most its first 100 characters; a 130-character text is cut
            // to characters 0 to 99.
            _Fiche.GEN_EXPL1 = txtExp1.Text.Length > 100 ? txtExp1.Text.Substring(0, 100) : txtExp1.Text;
            _Fiche.GEN_EXPL2 = txtExp2.Text.Length > 100 ? txtExp2.Text.Substring(0, 100) : txtExp2.Text;
            _Fiche.GEN_EXPL3 = txtExp3.Text.Length > 100 ? txtExp3.Text.Substring(0, 100) : txtExp3.Text;
            _Fiche.GEN_EXPL4 = txtExp4.Text.Length > 100 ? txtExp4.Text.Substring(0, 100) : txtExp4.Text;
            _Fiche.GEN_EXPL5 = txtExp5.Text.Length > 100 ? txtExp5.Text.Substring(0, 100) : txtExp5.Text;
            _Fiche.DOCUMENT_SERIAL = txtDocumentSerial.Text;
            // A blank number is stored as 0. Otherwise the parsed double goes through
            // `Convert.ToInt32`, which rounds to the nearest integer with halves going to even, so
            // 12.5 becomes 12 and 13.5 becomes 14.
            _Fiche.DOCUMENT_NUMBER = string.IsNullOrWhiteSpace(txtDocumentNumber.Text) ? 0 : Convert.ToInt32(Helper.sData.convertDoubleFromString(txtDocumentNumber.Text));
            // Special codes are limited to four characters.
            _Fiche.SPECODE1 = txtSpeCode1.Text.Length > 4 ? txtSpeCode1.Text.Substring(0, 4) : txtSpeCode1.Text;
            _Fiche.SPECODE2 = txtSpeCode2.Text.Length > 4 ? txtSpeCode2.Text.Substring(0, 4) : txtSpeCode2.Text;
            _Fiche.TIME = lblFicheTime.Text;

            // The warehouse is found by matching its name to the picker's displayed text. If
            // nothing is selected or no name matches, the fiche keeps whatever warehouse fields it
            // already had.
            string PickerWarehouseText = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
            eWareHouse _Warehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(z => z.NAME == PickerWarehouseText);
            if (_Warehouse != null)
            {
                _Fiche.WAREHOUSE_NAME = _Warehouse.NAME;
                _Fiche.WAREHOUSE_NO = _Warehouse.NR;
            }

            // The salesman label holds the code before the first '~', so "S01~Name" gives "S01".
            // If no salesman matches, the fiche's salesman fields stay unchanged.
            string SalesmanCode = string.IsNullOrWhiteSpace(lblPickerSalesman.Text) ? "" : lblPickerSalesman.Text.Split('~')[0];
            eSalesman _Salesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
            if (_Salesman != null)
            {
                _Fiche.SALESMAN_CODE = _Salesman.CODE;
                _Fiche.SALESMAN_NAME = _Salesman.DEFINITION_;
            }
            using (OrderDeliveryLocalDB fLocalDb = new OrderDeliveryLocalDB())
            {
                eOperationResult<eTempFiche> returnFiche;
                // The out result is not read here. `imgWaitTempFiche_Tapped` saves again after
                // calling this method and checks its own result.
                fLocalDb.UpdateFiche(_Fiche, out returnFiche);
            }
        }
        void UpdateDateAndTime()//Saat ve Tarih güncellemesi yapmak için kullanılır.
        {
            lblFicheDate.Text = DateTime.Now.Date.ToString(Helper.sData.DateStringFormatForScreen());
            // Hour and minute are padded to two digits, so 9:05 is shown as "09:05".
            string hour = DateTime.Now.Hour.ToString().Length <= 1 ? "0" + DateTime.Now.Hour.ToString() : DateTime.Now.Hour.ToString();
            string minute = DateTime.Now.Minute.ToString().Length <= 1 ? "0" + DateTime.Now.Minute.ToString() : DateTime.Now.Minute.ToString();
            lblFicheTime.Text = hour + ":" + minute;
        }
        private async Task FicheTransfer()
        {
            // When the local database setting has `UsageType` 1, no transfer is attempted.
            if (Helper.sData.LocalDb != null && Helper.sData.LocalDb.UsageType == 1)
                return;
            wCustomerManager CustomerManagerWorker;
            using (OrderDeliveryLocalDB fLocalDb = new OrderDeliveryLocalDB())
            {
                using (CustomerManagerWorker = new wCustomerManager())
                {
                    using (FicheService service = new FicheService())
                    {
                        using (wFicheManager fm = new wFicheManager())
                        {
                            // All transfer work, including the customer refresh, runs only while
                            // the server reports connected. Otherwise the method returns without a
                            // message.
                            if (await Helper.sData.isServerConnected())
                            {//Yolda transfer edilenlerin transfer edilmesi
                                Helper.sData.showIndicator(indicator);
                                // Each entry is a `FICHE` whose `FicheHeader` is the local record
                                // that gets updated after sending.
                                var returnList = fLocalDb.FicheListWilBeSavedForTransfer();
                                if (returnList != null && returnList.Count > 0)
                                {
                                    try
                                    {
                                        bool hasError = false;
                                        for (int i = 0; i < returnList.Count; i++)
                                        {
                                            Model.lorlarixProcess.Fiche.FICHE Fiche = returnList[i];
                                            // Fiches are sent one at a time in list order. A
                                            // failed fiche does not stop the loop; it only sets
                                            // `hasError`.
                                            var fResult = await service.SaveFiche(Fiche);
                                            if (fResult.IsSucceeded)
                                            {
                                                eOperationResult<eTempFiche> returnFiche;
                                                eTempFiche header = Fiche.FicheHeader;
                                                // On success the local header is set to `STATUS` 3
                                                // and its earlier error text is cleared.
                                                header.STATUS = 3;
                                                header.TRANSFER_ERROR = "";

                                                // `ReturnData` is read as a JSON `eTempFiche`. The
                                                // server's record reference, document number and
                                                // time replace the local values.
                                                eTempFiche OutFiche = JsonConvert.DeserializeObject<eTempFiche>(fResult.ReturnData.ToString());
                                                header.DORLARIA_REC_REFNO = OutFiche.DORLARIA_REC_REFNO;
                                                header.DOCUMENT_NUMBER = OutFiche.DOCUMENT_NUMBER;
                                                header.TIME = OutFiche.TIME;

                                                fLocalDb.UpdateFiche(header, out returnFiche);

                                            }
                                            else
                                            {
                                                eOperationResult<eTempFiche> returnFiche;
                                                // On failure the status is left as it was, and the
                                                // server message is stored on the header as
                                                // `TRANSFER_ERROR`.
                                                eTempFiche header = Fiche.FicheHeader;
                                                header.TRANSFER_ERROR = fResult.Message;
                                                fLocalDb.UpdateFiche(header, out returnFiche);

                                                hasError = true;
                                                Helper.sData.LongMessage("HATA - CARİ : " + Fiche.FicheHeader.CUSTOMERNAME + "\n" + fResult.Message);
                                            }
                                        }
                                        // The summary depends on the count. With several fiches,
                                        // for example three with one failure, a partial-completion
                                        // message is shown. With one fiche it is a plain success
                                        // or failure message.
                                        if (returnList.Count > 1)
                                        {
                                            if (hasError)
                                                Helper.sData.ShortMessage("Fiş transfer işlemi bazı fişlerin dışında tamamlandı.");
                                            else
                                                Helper.sData.ShortMessage("Tüm fişlerin transfer işlemi başarıyla tamamlandı.");
                                        }
                                        else if (hasError)
                                        {
                                            Helper.sData.ShortMessage("Fiş transferi başarısız.");
                                        }
                                        else
                                        {
                                            Helper.sData.ShortMessage("Fiş transfer işlemi başarıyla tamamlandı.");
                                        }

                                    }
                                    catch (Exception)
                                    {
                                        // An exception ends the loop early. Fiches already handled
                                        // keep their local updates.
                                        Helper.sData.hideIndicator(indicator);
                                        Helper.sData.ShortMessage("Fiş(ler) transfer edilemedi.");
                                    }
                                }

                                // With `UpdateAfterSave`, customer data is refreshed through
                                // `FileTransfer` whenever the server is connected, even if no
                                // fiche was pending.
                                if (_Auth.UpdateAfterSave)
                                {
                                    await fm.FileTransfer(new List<string> { "Customer" }, false);
                                }

                                Helper.sData.hideIndicator(indicator);
                            }
                        }
                    }
                }
            }
        }//fiş transferi
        /// <summary>
        /// Returns false with a message at the first broken rule: no `_Auth`, nothing shipped on
        /// any line, or a line whose shipped quantity differs from its ordered amount without
        /// permission. A null or empty line list passes.
        /// </summary>
        private async Task<bool> OrderControl()
        {
            using (OrderDeliveryLocalDB fLocalDb = new OrderDeliveryLocalDB())
            {
                using (StockLocalDB product = new StockLocalDB())
                {
                    bool valid = true;
                    if (_Auth == null)
                    {
                        await Task.Delay(50);
                        Helper.sData.ShortMessage("Kullanıcı yetki tanımları bulunamadı.");
                        return false;
                    }
                    // Lines are read for the fiche in `Helper.sData.ActiveFiche`, not from
                    // `_Fiche`.
                    List<Model.lorlarixProcess.ItemLine.eTempItemLine> itemslist = fLocalDb.GetLineList(Helper.sData.ActiveFiche.FicheID);
                    if (itemslist != null && itemslist.Count > 0)
                    {
                        double itemAmount = 0;
                        // This is a whole-fiche check first. Lines shipping 0 and 0 sum to 0 and
                        // are rejected. Shipping 0 and 5 passes here, but the first line then
                        // counts as short delivery below.
                        double shippedAmount = itemslist.Sum(z => z.SHIPPED_AMOUNT);
                        if (shippedAmount == 0)
                        {
                            await Task.Delay(50);
                            Helper.sData.ShortMessage("Hiçbir ürünün teslimatı yapılmamış.");
                            return false;
                        }
                        for (int i = 0; i < itemslist.Count; i++)
                        {
                            var item = itemslist[i];
                            itemAmount = item.AMOUNT;
                            shippedAmount = item.SHIPPED_AMOUNT;
                            // Equal quantities always pass. Shipped 12 against 10 needs
                            // `MoreDelivery`, and shipped 8 against 10 needs `LessDelivery`.
                            if (shippedAmount > itemAmount && !_Auth.MoreDelivery)
                            {
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Fazla teslimat yapılamaz.");
                                return false;
                            }
                            else if (shippedAmount < itemAmount && !_Auth.LessDelivery)
                            {
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Eksik teslimat yapılamaz.");
                                return false;
                            }
                        }
                    }
                    return valid;
                }
            }
        }//Fişi işlemez hale getiren bir sürü kuraldan bahsediyor.Sevkiyat uygulamalarında kullanılır.
        /// <summary>
        /// After the user confirms, the button is hidden during the save. The header is first
        /// stored through `tempRecordForTotal`, then saved again with `STATUS` 1 to mark it as
        /// waiting.
        /// </summary>
        async void imgWaitTempFiche_Tapped(System.Object sender, System.EventArgs e)
        {
            if (await DisplayAlert("Uyarı", " Fiş, bekleyen işlemler listesine eklenecektir. Emin misiniz?", "Beklemeye Al", "Vazgeç"))
            {
                stackWait.IsVisible = false;
                using (OrderDeliveryLocalDB fiLocalDb = new OrderDeliveryLocalDB())
                {
                    tempRecordForTotal();

                    _Fiche.STATUS = 1;
                    eOperationResult<eTempFiche> returnResult;
                    fiLocalDb.UpdateFiche(_Fiche, out returnResult);

                    if (returnResult.IsSucceeded)
                    {
                        // The shared active fiche is cleared before the page is popped, so it no
                        // longer points at the parked fiche.
                        Helper.sData.ActiveFiche = null;
                        Helper.sData.ShortMessage("Fiş bekleyen işlemler listesine alındı.");
                        await Navigation.PopAsync(true);
                    }
                    else
                    {
                        // If the save fails, the user stays on the page, the wait button is shown
                        // again and the database message is displayed.
                        stackWait.IsVisible = true;
                        Helper.sData.LongMessage(returnResult.Message);
                    }

                }
            }
        }
    }
}
