/*
 * Handles taps on the fiche search list. An action sheet, whose options depend on _PageSource and
 * on the _Auth permission flags, sends the selected eTempFiche to one of several action methods.
 * Those methods work on three stores: FicheLocalDB for the on-device fiches, FicheService for
 * common fiches on the server, and wFicheManager for reading full fiches from the service. They
 * share page state: the _Parameters field (overwritten before each lookup), the busy indicator,
 * and lstFicheList.SelectedItem (cleared on most exits). Each activation path checks for another
 * active fiche, can demote it to STATUS 1, marks the chosen fiche Active, registers it with
 * sData.SetActiveFiche and only then pushes pageFiche.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Views.Collection;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche.Search
{
    public partial class SearchFicheList : CustomControls.mCntPage
    {
        /// <summary>
        /// Runs on every selection change, including the one raised when code sets SelectedItem to
        /// null. The action methods called from the switch cases are async void and are not
        /// awaited. So this handler resumes at their first await and reaches the final selection
        /// reset while they are still running.
        /// </summary>
        private async void lstFicheList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Stops the re-entry caused by the many SelectedItem = null assignments below. Without
            // it, each reset would run the whole handler again with no item.
            if (lstFicheList.SelectedItem != null)
            {
                eTempFiche Fiche = null;
                // _PageSource decides which action set is offered: 1 (activate or delete a local
                // fiche), 4 (edit or delete a common fiche), 2 or 3 (the full set), or 5 (open the
                // detail popup straight away with no sheet). Any other value only hides the
                // indicator.
                if (_PageSource == 1)
                {
                    // DisplayActionSheet returns the tapped label, or "Vazgeç" as the cancel text.
                    // The switch below compares against these exact strings, so changing a label
                    // here means changing its case as well.
                    string ret = await DisplayActionSheet("Seçim", "Vazgeç", null, "Aktif Et", "Sil");
                    if (ret != "Vazgeç")
                    {

                        Fiche = lstFicheList.SelectedItem as eTempFiche;
                        if (Fiche != null)
                        {
                            // Rewrites DATE on the list item itself into the database format
                            // before either action uses it. ActivateWaitingFiche then saves the
                            // fiche with this converted value through UpdateFiche.
                            Fiche.DATE = sData.DateStringForDatabase(Fiche.DATE);
                            switch (ret)
                            {
                                case "Aktif Et":
                                    {
                                        // Not awaited. The method later opens its own alerts and
                                        // can navigate after this handler has already cleared the
                                        // selection.
                                        ActivateWaitingFiche(Fiche);
                                    }
                                    break;
                                case "Sil":
                                    {
                                        DeleteWaitingFiche(Fiche);
                                    }
                                    break;
                                default:
                                    {
                                        lstFicheList.SelectedItem = null;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Reached when SelectedItem is not an eTempFiche. The user gets a
                            // short message and nothing else happens.
                            lstFicheList.SelectedItem = null;
                            sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                        }
                    }
                    else
                    {
                        lstFicheList.SelectedItem = null;
                    }
                }
                else if (_PageSource == 4)
                {
                    // Common fiches live on the server, so both actions here need a connection.
                    // The connectivity check comes after the choice, so cancelling never pings the
                    // server.
                    string ret = await DisplayActionSheet("Seçim", "Vazgeç", null, "Düzenle", "Sil");
                    if (ret != "Vazgeç")
                    {

                        // Without a connection, the page clears the selection and shows a message,
                        // then returns before the indicator is shown.
                        if (!await sData.isServerConnected())
                        {
                            lstFicheList.SelectedItem = null;
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                            return;
                        }

                        // From here on the indicator stays visible until a failure branch, the
                        // default case or the called edit or delete method hides it.
                        sData.showIndicator(indicator);
                        Fiche = lstFicheList.SelectedItem as eTempFiche;
                        if (Fiche != null)
                        {
                            FICHE Common = null;
                            using (FicheService service = new FicheService())
                            {
                                // Looks up the common fiche by COMMON_REFNO. On failure the user
                                // is told, the indicator is hidden and the list is reloaded with
                                // GetFicheList, so a record that vanished on the server drops off
                                // the list.
                                eOperationResult<FICHE> result = await service.GetCommonFiche(Fiche.COMMON_REFNO);
                                if (!result.IsSucceeded)
                                {
                                    lstFicheList.SelectedItem = null;
                                    await Task.Delay(50);
                                    sData.ShortMessage("Ortak fiş bilgisine ulaşılamadı.");
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    GetFicheList();
                                    return;
                                }

                                // Goes through the string form of ReturnData and Json.NET.
                                // DeserializeObject yields null for the JSON text "null", and that
                                // case is handled the same way as a failed call.
                                Common = JsonConvert.DeserializeObject<FICHE>(result.ReturnData.ToString());
                                if (Common == null)
                                {
                                    lstFicheList.SelectedItem = null;
                                    await Task.Delay(50);
                                    GetFicheList();
                                    sData.ShortMessage("Ortak fiş bilgisine ulaşılamadı.");
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    return;
                                }

                                // Both cases hand control to a method that hides the indicator on
                                // its own paths. Only the default case hides it here.
                                switch (ret)
                                {
                                    case "Düzenle":
                                        {
                                            // Receives both the server copy and the list entry.
                                            // The list entry supplies the date and COMMON_REFNO
                                            // written onto the server copy's header.
                                            EditCommonFiche(Common, Fiche);
                                        }
                                        break;
                                    case "Sil":
                                        {
                                            // Only COMMON_REFNO is needed for the delete, so the
                                            // fetched common fiche is not passed on.
                                            DeleteCommonFiche(Fiche);
                                        }
                                        break;
                                    default:
                                        {
                                            lstFicheList.SelectedItem = null;
                                            await Task.Delay(50);
                                            sData.hideIndicator(indicator);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        lstFicheList.SelectedItem = null;
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                    }

                }
                else if (_PageSource == 2 || _PageSource == 3)
                {
                    // The sheet is built at run time. For example, with CollectionModule false and
                    // SeeFicheCost true it shows five options (Düzenle, İncele, Yazdır, Sil, Fiş
                    // Analizi). With both flags true it shows six, and with both false it shows
                    // four.
                    List<string> Actions = new List<string>();

                    if (_Auth.CollectionModule) Actions.Add("Tahsilat");
                    Actions.Add("Düzenle");
                    Actions.Add("İncele");
                    Actions.Add("Yazdır");
                    Actions.Add("Sil");
                    if (_Auth.SeeFicheCost) Actions.Add("Fiş Analizi");

                    // The options list is passed as the params array of DisplayActionSheet, so its
                    // order is the order on screen.
                    string ret = await DisplayActionSheet("Seçim", "Vazgeç", null, Actions.ToArray());
                    if (ret != "Vazgeç")
                    {
                        Fiche = lstFicheList.SelectedItem as eTempFiche;
                        if (Fiche != null)
                        {
                            sData.showIndicator(indicator);
                            // The customer manager is created for every choice but used only by
                            // the "Tahsilat" case. It is disposed when the switch ends, even
                            // though the action methods it starts may still be running.
                            using (wCustomerManager cm = new wCustomerManager())
                            {
                                // As on page source 1, the list item's DATE is converted in place
                                // before any action reads it.
                                Fiche.DATE = sData.DateStringForDatabase(Fiche.DATE); ;
                                switch (ret)
                                {
                                    case "Tahsilat":
                                        {
                                            // Loads the customer card by CUSTOMERCODE and opens
                                            // the collection page with its CardDefination and mode
                                            // 1. Navigation and hiding the indicator happen only
                                            // when a card is found.
                                            eCustomerCard CustomerDetail = await cm.customerCardDetail(Fiche.CUSTOMERCODE);
                                            if (CustomerDetail != null)
                                            {

                                                await Navigation.PushAsync(new pageCollection(CustomerDetail.CardDefination, 1));
                                                sData.hideIndicator(indicator);

                                            }
                                        }
                                        break;
                                    case "Düzenle":
                                        {
                                            // A fiche with STATUS 3 can be edited only when
                                            // _Parameters.FicheSource is 3 or 5 and ORDER_STATUS
                                            // is 1. Every other STATUS value goes straight to
                                            // UpdateFiche.
                                            if (Fiche.STATUS == 3)
                                            {
                                                // Any other FicheSource with STATUS 3 is refused
                                                // with a message, and the handler returns before the
                                                // final selection reset. For that reason the
                                                // selection is cleared here.
                                                if (_Parameters.FicheSource != 3 && _Parameters.FicheSource != 5)
                                                {
                                                    sData.ShortMessage("Transfer edilmiş fişler düzenlenemez.");
                                                    await Task.Delay(50);
                                                    sData.hideIndicator(indicator);
                                                    lstFicheList.SelectedItem = null;
                                                    return;
                                                }

                                                // ORDER_STATUS 1 sends the fiche to UpdateOrder. Any
                                                // other value is refused, because the message
                                                // reports lines that have already been processed.
                                                if (Fiche.ORDER_STATUS == 1)
                                                {

                                                    UpdateOrder(Fiche);
                                                    // Leaves the switch so the UpdateFiche call after
                                                    // the inner if is skipped for fiches routed to
                                                    // UpdateOrder.
                                                    break;
                                                }
                                                else
                                                {
                                                    sData.ShortMessage("İşlem görmüş satırlar vardır. Fiş düzenlenemez.");
                                                    await Task.Delay(50);
                                                    sData.hideIndicator(indicator);
                                                    lstFicheList.SelectedItem = null;
                                                    return;

                                                }
                                            }

                                            // Reached for fiches whose STATUS is not 3.
                                            UpdateFiche(Fiche);
                                        }
                                        break;
                                    case "İncele":
                                        {
                                            ViewFiche(Fiche);
                                        }
                                        break;
                                    case "Yazdır":
                                        {
                                            PrintFiche(Fiche);
                                        }
                                        break;
                                    case "Sil":
                                        {
                                            // On page sources 2 and 3, delete goes through
                                            // DeleteOrder rather than the local DeleteWaitingFiche
                                            // used on page source 1.
                                            DeleteOrder(Fiche);
                                        }
                                        break;
                                    case "Fiş Analizi":
                                        {
                                            FicheAnalysis(Fiche);
                                        }
                                        break;
                                    default:
                                        {
                                            sData.hideIndicator(indicator);
                                            lstFicheList.SelectedItem = null;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            lstFicheList.SelectedItem = null;
                            sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                        }
                    }
                    else
                    {
                        lstFicheList.SelectedItem = null;
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                    }
                }

                else if (_PageSource == 5)
                {
                    // Page source 5 shows no sheet; a tap opens order tracking at once.
                    Fiche = lstFicheList.SelectedItem as eTempFiche;

                    if (Fiche != null)
                    {
                        await Task.Delay(50);
                        sData.showIndicator(indicator);
                        // Converts the date in place here as well, matching the other page
                        // sources, before ViewOrderTracking copies the fiche's fields into
                        // _Parameters.
                        Fiche.DATE = sData.DateStringForDatabase(Fiche.DATE);
                        // Not awaited. So the indicator is hidden and the selection cleared right
                        // after ViewOrderTracking reaches its first await, and that method hides
                        // the indicator again on its own paths.
                        ViewOrderTracking(Fiche);
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        lstFicheList.SelectedItem = null;
                    }
                }
                else
                {
                    sData.hideIndicator(indicator);
                }
                // Final reset for every path that did not return early. Its setter raises this
                // handler again, which then stops at the null check.
                lstFicheList.SelectedItem = null;
            }
        }

        /// <summary>
        /// Makes a local waiting fiche the active one and opens it in pageFiche. Only one active
        /// fiche is allowed for the same document type, purchase/sales side and user codes.
        /// </summary>
        private async void ActivateWaitingFiche(eTempFiche Fiche)
        {
            using (FicheLocalDB FicheDB = new FicheLocalDB())
            {
                using (SQLiteManager.General.GeneralLocalDB GeneralDB = new SQLiteManager.General.GeneralLocalDB())
                {
                    // isExistActiveFiche reads _Parameters, so these four fields must be set from
                    // the selected fiche and the current user before the lookup.
                    _Parameters.DOCUMENTTYPE = Fiche.DOCUMENTTYPE;
                    _Parameters.PurchaseOrSales = Fiche.PURCHASEORSALES;
                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                    _Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                    eTempFiche tFiche = FicheDB.isExistActiveFiche(_Parameters);

                    if (tFiche != null)
                    {
                        // When another fiche is already active, the user must confirm demoting it.
                        // Declining only clears the selection and changes no records.
                        if (await DisplayAlert("Uyarı", tFiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(tFiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                        {
                            // An active fiche that carries a DORLARIA_REC_REFNO is never demoted
                            // here. The user is told to finish it first, and the method returns
                            // with both records unchanged.
                            if (!string.IsNullOrWhiteSpace(tFiche.DORLARIA_REC_REFNO))
                            {
                                lstFicheList.SelectedItem = null;
                                await Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }

                            // The steps are chained: the old active fiche is saved with STATUS 1
                            // first, and only if that save succeeds is the selected fiche marked
                            // Active and saved. A failed step ends the method with no message.
                            tFiche.STATUS = 1;
                            FicheDB.UpdateFiche(tFiche, out eOperationResult<eTempFiche> row);
                            if (row.IsSucceeded)
                            {
                                Fiche.STATUS = (int)FicheStatus.Active;
                                FicheDB.UpdateFiche(Fiche, out row);
                                if (row.IsSucceeded)
                                {
                                    // Navigation happens only when SetActiveFiche reports success,
                                    // so pageFiche always opens on the fiche that sData now holds
                                    // as active.
                                    if (await sData.SetActiveFiche(Fiche, _Parameters))
                                    {
                                        await Navigation.PushAsync(new pageFiche(Fiche));
                                    }
                                }
                            }
                        }
                        else
                        {
                            lstFicheList.SelectedItem = null;
                        }
                    }
                    else
                    {
                        // No other active fiche exists, so the selected one is marked Active
                        // directly with no prompt.
                        Fiche.STATUS = (int)FicheStatus.Active;
                        FicheDB.UpdateFiche(Fiche, out eOperationResult<eTempFiche> row);
                        if (row.IsSucceeded)
                        {
                            if (await sData.SetActiveFiche(Fiche, _Parameters))
                            {
                                await Navigation.PushAsync(new pageFiche(Fiche));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a local waiting fiche after confirmation. On success it reloads the list. On
        /// failure it shows the Message from the operation result, and the list is left as it was.
        /// </summary>
        private async void DeleteWaitingFiche(eTempFiche Fiche)
        {
            if (await DisplayAlert("Uyarı", "Seçili fiş silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
            {
                using (FicheLocalDB FicheDB = new FicheLocalDB())
                {
                    FicheDB.DeleteFiche(Fiche, out eOperationResult<eTempFiche> eOther);
                    if (eOther.IsSucceeded)
                    {
                        // sData.ActiveFiche is cleared after every successful delete, whether or
                        // not the deleted fiche was the active one.
                        sData.ActiveFiche = null;
                        sData.ShortMessage("Fiş başarıyla silindi.");
                        GetFicheList();
                    }
                    else
                    {
                        sData.ShortMessage(eOther.Message);
                    }
                }
            }
            else
            {
                lstFicheList.SelectedItem = null;
            }
        }

        /// <summary>
        /// Copies a server common fiche into the local database as a new fiche, sets its server
        /// status to 1 and opens it as the active fiche. The caller has already shown the
        /// indicator, and each exit path here hides it.
        /// </summary>
        private async void EditCommonFiche(FICHE Common, eTempFiche Fiche)
        {
            FICHE CommonFiche = Common;


            // Users without the CreateUpdateCommonFiche permission are stopped before any local or
            // server change.
            if (!_Auth.CreateUpdateCommonFiche)
            {
                lstFicheList.SelectedItem = null;
                sData.ShortMessage("Ortak fiş düzenleme yetkisine sahip değilsiniz.");
                await Task.Delay(50);
                sData.hideIndicator(indicator);
                return;
            }

            // Work continues only when SetSearchParameters returns true. It fills the _Parameters
            // fields that isExistActiveFiche reads below.
            if (SetSearchParameters())
            {
                using (FicheLocalDB FicheDB = new FicheLocalDB())
                {
                    using (FicheService service = new FicheService())
                    {
                        // The server copy's header takes the list entry's date, converted to
                        // database format, and its COMMON_REFNO. That keeps the local record tied
                        // to the server common fiche for the later status update.
                        CommonFiche.FicheHeader.DATE = sData.DateStringForDatabase(Fiche.DATE);
                        CommonFiche.FicheHeader.COMMON_REFNO = Fiche.COMMON_REFNO;
                        // This uses the same one-active-fiche rule as ActivateWaitingFiche. The
                        // indicator is hidden before the alert so the dialog can be answered.
                        eTempFiche tFiche = FicheDB.isExistActiveFiche(_Parameters);
                        if (tFiche != null)
                        {
                            sData.hideIndicator(indicator);
                            if (await DisplayAlert("Uyarı", tFiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(tFiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                            {
                                if (!string.IsNullOrWhiteSpace(tFiche.DORLARIA_REC_REFNO))
                                {
                                    lstFicheList.SelectedItem = null;
                                    await Task.Delay(50);
                                    await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                    return;
                                }

                                // A positive COMMON_REFNO means the current active fiche is itself
                                // a common fiche. It is not demoted, so only one common fiche is
                                // ever open locally through this path.
                                if (tFiche.COMMON_REFNO > 0)
                                {
                                    lstFicheList.SelectedItem = null;
                                    sData.hideIndicator(indicator);
                                    await Task.Delay(50);
                                    sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu.Önce bu fişin işlemini tamamlayın.");
                                    return;
                                }

                                tFiche.STATUS = 1;
                                FicheDB.UpdateFiche(tFiche, out eOperationResult<eTempFiche> row);
                                if (row.IsSucceeded)
                                {
                                    // CreateFICHE writes the whole common fiche (the two flags are
                                    // passed as true and false). Its ReturnData is then read as
                                    // the eTempFiche header of the new local record.
                                    FicheDB.CreateFICHE(CommonFiche, true, false, out eOperationResult<FICHE> ret);
                                    if (ret.IsSucceeded)
                                    {
                                        // The server status of the common fiche is set to 1 only
                                        // after the local copy exists. If this call fails, the
                                        // method stops with a message before activating anything.
                                        var result = await service.UpdateCommonStatus(Fiche.COMMON_REFNO, 1);
                                        if (!result.IsSucceeded)
                                        {
                                            lstFicheList.SelectedItem = null;
                                            sData.ShortMessage("Ortak fiş statüsü değiştirilemedi.");
                                            await Task.Delay(50);
                                            sData.hideIndicator(indicator);
                                            return;
                                        }
                                        // The "as" cast gives null if ReturnData is not an
                                        // eTempFiche. SetActiveFiche then decides whether
                                        // navigation happens.
                                        eTempFiche Header = ret.ReturnData as eTempFiche;
                                        sData.hideIndicator(indicator);
                                        if (await sData.SetActiveFiche(Header, _Parameters))
                                        {
                                            await Navigation.PushAsync(new pageFiche(Header));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                lstFicheList.SelectedItem = null;
                                return;
                            }
                        }
                        else
                        {

                            // No other active fiche exists, so the copy, the server status change
                            // and the activation run with no prompt, in the same order as above.
                            FicheDB.CreateFICHE(CommonFiche, true, false, out eOperationResult<FICHE> ret);
                            if (ret.IsSucceeded)
                            {
                                var result = await service.UpdateCommonStatus(Fiche.COMMON_REFNO, 1);
                                if (!result.IsSucceeded)
                                {
                                    lstFicheList.SelectedItem = null;
                                    sData.ShortMessage("Ortak fiş statüsü değiştirilemedi.");
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    return;
                                }
                                eTempFiche Header = ret.ReturnData as eTempFiche;
                                sData.hideIndicator(indicator);
                                if (await sData.SetActiveFiche(Header, _Parameters))
                                {
                                    await Navigation.PushAsync(new pageFiche(Header));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a server common fiche by COMMON_REFNO after a permission check and a
        /// confirmation. Whether the delete succeeds or fails, the list is reloaded so it matches
        /// the server.
        /// </summary>
        private async void DeleteCommonFiche(eTempFiche Fiche)
        {
            using (FicheService service = new FicheService())
            {

                if (!_Auth.DeleteCommonFiche)
                {
                    lstFicheList.SelectedItem = null;
                    sData.ShortMessage("Ortak fiş silme yetkisine sahip değilsiniz.");
                    await Task.Delay(50);
                    sData.hideIndicator(indicator);
                    return;
                }
                // Hides the indicator shown by the caller before the confirmation dialog, so the
                // dialog is not covered during the wait for the user.
                sData.hideIndicator(indicator);
                if (await DisplayAlert("Uyarı", "Seçili ortak fiş silenecektir. Emin misiniz ?", "Sil", "Vazgeç"))
                {
                    // The server result decides only which message is shown. A failure uses
                    // LongMessage instead of ShortMessage.
                    var result = await service.DeleteCommonFiche(Fiche.COMMON_REFNO);
                    if (result.IsSucceeded)
                    {
                        sData.ShortMessage("Ortak fiş silindi.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                    }
                    else
                    {
                        sData.LongMessage("Ortak fiş silinemedi.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                    }
                    // Runs after both outcomes, so a deleted entry disappears and a failed one
                    // stays in the list.
                    await Task.Delay(50);
                    GetFicheList();
                    return;
                }
                else
                {
                    lstFicheList.SelectedItem = null;
                    await Task.Delay(50);
                    sData.hideIndicator(indicator);
                }
            }
        }
        /// <summary>
        /// Opens a fiche from page source 2 or 3 in pageFiche for editing. It marks the fiche
        /// Active locally, demoting any other active fiche after the user confirms, as in
        /// ActivateWaitingFiche.
        /// </summary>
        private async void UpdateFiche(eTempFiche Fiche)
        {
            using (FicheLocalDB FicheDB = new FicheLocalDB())
            {
                // Unlike ActivateWaitingFiche, this path takes its document type and side from
                // SetSearchParameters rather than from the selected fiche. Only the user codes are
                // added here.
                if (SetSearchParameters())
                {
                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                    _Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                    // If an active fiche already exists, the indicator is hidden before the demote
                    // prompt. The user's answer then follows the same checks and chained saves as
                    // ActivateWaitingFiche.
                    eTempFiche tFiche = FicheDB.isExistActiveFiche(_Parameters);
                    if (tFiche != null)
                    {
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        if (await DisplayAlert("Uyarı", tFiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(tFiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                        {
                            if (!string.IsNullOrWhiteSpace(tFiche.DORLARIA_REC_REFNO))
                            {
                                lstFicheList.SelectedItem = null;
                                await Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }

                            tFiche.STATUS = 1;
                            FicheDB.UpdateFiche(tFiche, out eOperationResult<eTempFiche> row);
                            if (row.IsSucceeded)
                            {
                                Fiche.STATUS = (int)FicheStatus.Active;
                                FicheDB.UpdateFiche(Fiche, out row);
                                if (row.IsSucceeded)
                                {
                                    if (await sData.SetActiveFiche(Fiche, _Parameters))
                                    {
                                        await Navigation.PushAsync(new pageFiche(Fiche));
                                    }
                                }
                            }
                        }
                        else
                        {
                            lstFicheList.SelectedItem = null;
                            return;
                        }
                    }
                    else
                    {
                        // With no competing fiche, the selected one is saved as Active. The
                        // indicator is hidden only when that save succeeds.
                        Fiche.STATUS = (int)FicheStatus.Active;
                        FicheDB.UpdateFiche(Fiche, out eOperationResult<eTempFiche> row);
                        if (row.IsSucceeded)
                        {
                            sData.hideIndicator(indicator);
                            if (await sData.SetActiveFiche(Fiche, _Parameters))
                            {
                                await Navigation.PushAsync(new pageFiche(Fiche));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the complete fiche (header and lines) and pushes the PrintFiche page with it.
        /// Completed fiches come from the local database and all others from the service.
        /// </summary>
        private async void PrintFiche(eTempFiche Fiche)
        {
            using (FicheLocalDB FicheDB = new FicheLocalDB())
            {
                using (wFicheManager FicheService = new wFicheManager())
                {
                    if (SetSearchParameters())
                    {
                        FICHE vFiche = null;
                        // These fields of the shared _Parameters are how GetFICHE and
                        // GetFicheFromService find the fiche. They must be set before the load and
                        // stay in _Parameters afterwards.
                        _Parameters.RefNo = Fiche.ID;
                        _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                        _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                        _Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                        _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                        _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                        _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;

                        // A fiche with STATUS Completed is read from FicheLocalDB by FicheSource
                        // and the ID stored as RefNo. Any other status needs a server call.
                        if (Fiche.STATUS == (int)FicheStatus.Completed)
                        {
                            vFiche = FicheDB.GetFICHE(_Parameters.FicheSource, _Parameters.RefNo);
                        }
                        else
                        {


                            vFiche = await FicheService.GetFicheFromService(_Parameters);
                        }
                        if (vFiche != null)
                        {
                            // Printing needs both header and lines. If either is missing, the list
                            // is reloaded and the method returns without clearing the selection.
                            if (vFiche.FicheHeader == null || vFiche.FicheLines == null)
                            {
                                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                GetFicheList();
                                return;
                            }
                            sData.hideIndicator(indicator);
                            // The indicator is hidden before the push and again after it. A null
                            // vFiche skips the push and reaches only the hide and selection reset
                            // below.
                            await Navigation.PushAsync(new PrintFiche(vFiche));
                        }
                        sData.hideIndicator(indicator);
                        lstFicheList.SelectedItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the full fiche in a popFicheDetail popup, passing false for both flags. It loads
        /// the fiche from the local database or the service the same way PrintFiche does.
        /// </summary>
        private async void ViewFiche(eTempFiche Fiche)
        {
            using (FicheLocalDB FicheDB = new FicheLocalDB())
            {
                using (wFicheManager FicheService = new wFicheManager())
                {

                    // SetSearchParameters is not called here, so the FicheSource used by GetFICHE
                    // is whatever value _Parameters already holds from the page.
                    _Parameters.RefNo = Fiche.ID;
                    _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                    _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                    _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                    _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                    FICHE completedFiche;
                    // STATUS Completed means a local read. Every other status means a service
                    // read, which can return null when nothing is found.
                    if (Fiche.STATUS == (int)FicheStatus.Completed)
                    {
                        completedFiche = FicheDB.GetFICHE(_Parameters.FicheSource, _Parameters.RefNo);
                    }
                    else
                    {
                        completedFiche = await FicheService.GetFicheFromService(_Parameters);
                    }
                    // A null result gets a message and a list reload, and the method returns
                    // without clearing the selection.
                    if (completedFiche == null)
                    {
                        sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        GetFicheList();
                        return;
                    }
                    sData.hideIndicator(indicator);

                    // A header with no lines still counts as a failure. The message names the
                    // missing lines, and the list is reloaded.
                    if (completedFiche.FicheLines != null)
                    {
                        await Task.Delay(50);
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, new popFicheDetail(completedFiche, false, false));
                    }
                    else
                    {
                        sData.ShortMessage("Fiş hareketlerine ulaşılamadı.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        GetFicheList();
                    }
                    lstFicheList.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Always fetches the fiche from the service, never locally, after checking the server
        /// connection. It opens popFicheDetail with true as its second flag, unlike ViewFiche.
        /// </summary>
        private async void ViewOrderTracking(Model.lorlarixProcess.Fiche.eTempFiche Fiche)
        {
            using (FicheLocalDB FicheDB = new FicheLocalDB())
            {
                using (wFicheManager FicheService = new wFicheManager())
                {
                    _Parameters.RefNo = Fiche.ID;
                    _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                    _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                    _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                    _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                    // The connectivity check comes after _Parameters is filled. Even when the
                    // method stops here, those fields already hold this fiche's values.
                    if (!await sData.isServerConnected())
                    {
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        lstFicheList.SelectedItem = null;
                        return;
                    }

                    // A null result is handled as in ViewFiche: message, indicator hidden, list
                    // reloaded.
                    FICHE completedFiche = await FicheService.GetFicheFromService(_Parameters);
                    if (completedFiche == null)
                    {
                        sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        GetFicheList();
                        return;
                    }
                    sData.hideIndicator(indicator);
                    if (completedFiche.FicheLines != null)
                    {
                        await Task.Delay(50);
                        // Same popup type as ViewFiche. The only difference in the call is true
                        // for the second constructor argument.
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, new popFicheDetail(completedFiche, true, false));
                    }
                    else
                    {
                        sData.ShortMessage("Fiş hareketlerine ulaşılamadı.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        GetFicheList();
                    }
                    lstFicheList.SelectedItem = null;
                }
            }
        }
    }
}
