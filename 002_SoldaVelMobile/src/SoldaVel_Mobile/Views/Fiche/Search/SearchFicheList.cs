/*
 * Handles three row actions for a fiche list on a page derived from mCntPage: deleting a fiche,
 * opening it for update, and opening a cost report for it. Deletion and update choose a path from
 * the fiche's status and source values, test a connectivity result and boolean flags on _Auth, and
 * confirm with the user through DisplayAlert. They then call the wFicheManager worker and mirror
 * the outcome in FicheLocalDB. The methods share page state: the _Parameters object they fill
 * before worker and local database calls, the indicator they show and hide, and lstFicheList,
 * whose selection they clear on most exits. Successful deletes reload the list through
 * GetFicheList, and successful updates make the fetched fiche active through sData.SetActiveFiche
 * before pushing pageFiche.
 */
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.Report.Customer.FicheCost;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Views.Report;
using SoldaVel.Mobile.Worker.Fiche;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche.Search
{
    public partial class SearchFicheList : mCntPage
    {
        /// <summary>
        /// Deletes the given fiche by one of several routes chosen from Fiche.STATUS,
        /// _Parameters.FicheSource and Fiche.ORDER_STATUS. With STATUS 3 and ORDER_STATUS 1,
        /// FicheSource 3 takes the service order deletion and FicheSource 5 takes the service offer
        /// deletion. Any other STATUS 3 combination deletes locally after an isFicheCancelled
        /// check, STATUS 2 deletes locally with no check, and any other STATUS only hides the
        /// indicator. Being async void, it cannot be awaited, so the caller carries on as soon as
        /// the first await yields.
        /// </summary>
        async void DeleteOrder(eTempFiche Fiche)
        {
            // Both disposables span the whole method, so the local database and worker stay open
            // across the awaited service calls and dialogs. The using statements dispose them on
            // every exit, including the early returns.
            using (FicheLocalDB LocalDB = new FicheLocalDB())
            using (wFicheManager Worker = new wFicheManager())
            {
                // Example: STATUS 3, FicheSource 3 and ORDER_STATUS 1 reach the service order
                // branch. STATUS 3, FicheSource 3 and ORDER_STATUS 0 skip both service branches
                // and land in the cancellation-checked local branch further down.
                if (Fiche.STATUS == 3)
                {
                    // FicheSource is read from the shared _Parameters rather than from the fiche,
                    // so the branch depends on what the page last stored there; UpdateOrder tests
                    // Fiche.SOURCE instead.
                    if (_Parameters.FicheSource == 3 && Fiche.ORDER_STATUS == 1)
                    {
                        // Connectivity is tested before the permission flag, so a user without
                        // delete rights who is also offline sees the connection message, not the
                        // rights message.
                        if (await sData.isServerConnected() == false)
                        {
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            lstFicheList.SelectedItem = null;
                            return;
                        }

                        // Order deletion is gated by DeleteOrderFiche, while the offer branch uses
                        // DeleteOfferFiche. When the flag is false the user gets a rights message
                        // and the method returns.
                        if (_Auth.DeleteOrderFiche)
                        {
                            // The remote deletion goes ahead only when SetSearchParameters returns
                            // true; when it returns false, none of the steps below run.
                            if (SetSearchParameters())
                            {
                                // The record reference is written into _Parameters before the
                                // prompt, so it stays set there whether or not the user confirms.
                                _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;

                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                // The indicator is hidden before the confirmation dialog and shown
                                // again only after the user picks the delete button. Picking the
                                // cancel button hides it, clears the selection and returns.
                                if (await DisplayAlert("Uyarı", "Seçili fiş silinecektir.Emin misiniz ?", "Sil", "Vazgeç"))
                                {
                                    await Task.Delay(50);
                                    sData.showIndicator(indicator);
                                    // The server deletion runs first, and the local copy is
                                    // removed only when it reports success. A failed call leaves
                                    // the local row in place and shows an error dialog instead.
                                    eOperationResult<bool> tServiceMsg = await Worker.DeleteOrder(Fiche.DORLARIA_REC_REFNO);

                                    if (tServiceMsg.IsSucceeded)
                                    {
                                        lstFicheList.SelectedItem = null;
                                        // Local removal is keyed by the same DORLARIA_REC_REFNO
                                        // that was sent to the service, so both sides drop the
                                        // same record.
                                        LocalDB.DeleteOrderFicheFromLocalDB(Fiche.DORLARIA_REC_REFNO);
                                        sData.ShortMessage(tServiceMsg.Message);
                                        await Task.Delay(50);
                                        sData.hideIndicator(indicator);
                                        // The list is reloaded only after a successful deletion,
                                        // which makes the removed row disappear from lstFicheList.
                                        GetFicheList();
                                    }
                                    else
                                    {
                                        lstFicheList.SelectedItem = null;
                                        await Task.Delay(50);
                                        sData.hideIndicator(indicator);
                                        await DisplayAlert("Hata !", "Fiş Silinemedi", "Tamam");
                                    }
                                    // Reached after both the success and the failure outcome, so
                                    // the indicator is hidden once more on either path.
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                }
                                else
                                {
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    lstFicheList.SelectedItem = null;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            sData.ShortMessage("Silme yetkisine sahip değilsiniz.");
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            lstFicheList.SelectedItem = null;
                            return;
                        }
                    }
                    else if (_Parameters.FicheSource == 5 && Fiche.ORDER_STATUS == 1)
                    {
                        // The offer branch mirrors the order branch step for step. It differs only
                        // in the permission flag, the worker call DeleteOffer and the local call
                        // DeleteOfferFicheFromLocalDB, so a change to one branch usually belongs
                        // in both.
                        if (await sData.isServerConnected() == false)
                        {
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            lstFicheList.SelectedItem = null;
                            return;
                        }

                        if (_Auth.DeleteOfferFiche)
                        {
                            if (SetSearchParameters())
                            {
                                _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;

                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                if (await DisplayAlert("Uyarı", "Seçili fiş silinecektir.Emin misiniz ?", "Sil", "Vazgeç"))
                                {
                                    await Task.Delay(50);
                                    sData.showIndicator(indicator);
                                    // Offer deletion goes through DeleteOffer, and its result is
                                    // read the same way, through IsSucceeded and Message.
                                    eOperationResult<bool> tServiceMsg = await Worker.DeleteOffer(Fiche.DORLARIA_REC_REFNO);

                                    if (tServiceMsg.IsSucceeded)
                                    {
                                        lstFicheList.SelectedItem = null;
                                        // Local offer removal uses the same reference that was
                                        // sent to DeleteOffer.
                                        LocalDB.DeleteOfferFicheFromLocalDB(Fiche.DORLARIA_REC_REFNO);
                                        sData.ShortMessage(tServiceMsg.Message);
                                        await Task.Delay(50);
                                        sData.hideIndicator(indicator);
                                        GetFicheList();
                                    }
                                    else
                                    {
                                        lstFicheList.SelectedItem = null;
                                        await Task.Delay(50);
                                        sData.hideIndicator(indicator);
                                        await DisplayAlert("Hata !", "Fiş Silinemedi", "Tamam");
                                    }
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                }
                                else
                                {
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    lstFicheList.SelectedItem = null;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            sData.ShortMessage("Silme yetkisine sahip değilsiniz.");
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            lstFicheList.SelectedItem = null;
                            return;
                        }
                    }
                    else
                    {
                        // This fallback covers STATUS 3 fiches outside the two service cases. The
                        // reference goes into _Parameters because isFicheCancelled receives the
                        // whole parameter object rather than the fiche.
                        _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                        // The user is offered local deletion only when the worker reports the
                        // fiche as cancelled. Otherwise the method hides the indicator, clears the
                        // selection and returns without a message.
                        if (await Worker.isFicheCancelled(_Parameters))
                        {
                            sData.hideIndicator(indicator);
                            // The indicator is hidden before this dialog and shown again only when
                            // the user confirms, so the local deletion runs with it visible.
                            if (await DisplayAlert("Uyarı", "Seçili fiş silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
                            {
                                sData.showIndicator(indicator);
                                eOperationResult<eTempFiche> ficheOperationResult;

                                // DeleteFiche reports through an out parameter, and its Message is
                                // shown to the user when IsSucceeded is false.
                                LocalDB.DeleteFiche(Fiche, out ficheOperationResult);

                                if (ficheOperationResult.IsSucceeded)
                                {
                                    // ActiveFiche is cleared after any successful local deletion,
                                    // without checking whether the deleted fiche was the active
                                    // one.
                                    sData.ActiveFiche = null;
                                    sData.ShortMessage("Fiş başarıyla silindi.");
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    lstFicheList.SelectedItem = null;
                                    GetFicheList();
                                }
                                else
                                {
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    sData.ShortMessage(ficheOperationResult.Message);
                                }
                            }
                            else
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                lstFicheList.SelectedItem = null;
                                return;
                            }

                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            lstFicheList.SelectedItem = null;
                            return;
                        }


                    }
                }
                else if (Fiche.STATUS == 2)
                {
                    // STATUS 2 fiches skip the connectivity, permission and cancellation checks
                    // and go straight to confirmation and local deletion.
                    await Task.Delay(50);
                    sData.hideIndicator(indicator);
                    if (await DisplayAlert("Uyarı", "Seçili fiş silinecektir.Emin misiniz ?", "Sil", "Vazgeç"))
                    {
                        sData.showIndicator(indicator);
                        eOperationResult<eTempFiche> ficheOperationResult;

                        // This is the same local deletion as the cancelled STATUS 3 case,
                        // including clearing sData.ActiveFiche and reloading the list on success.
                        LocalDB.DeleteFiche(Fiche, out ficheOperationResult);

                        if (ficheOperationResult.IsSucceeded)
                        {
                            sData.ActiveFiche = null;
                            sData.ShortMessage("Fiş başarıyla silindi.");
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            lstFicheList.SelectedItem = null;
                            GetFicheList();
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            sData.ShortMessage(ficheOperationResult.Message);
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        lstFicheList.SelectedItem = null;
                        return;
                    }
                }
                else
                {
                    // Any STATUS other than 2 or 3, for example 1, deletes nothing and only resets
                    // the indicator and selection.
                    await Task.Delay(50);
                    sData.hideIndicator(indicator);
                    lstFicheList.SelectedItem = null;
                }
            }
        }
        /// <summary>
        /// Opens an order or offer fiche for editing. It fetches the fiche from the service, writes
        /// it locally through CreateOrderFicheForUpdate or CreateOfferFicheForUpdate, makes it
        /// active and pushes pageFiche. Fiche.SOURCE picks the route: 3 takes the order path and 5
        /// the offer path, and any other value does nothing after the connectivity check. If
        /// another fiche is already active locally, the user must agree to set that fiche to STATUS
        /// 1 first. The update is refused when that fiche has a non-blank DORLARIA_REC_REFNO or a
        /// COMMON_REFNO above zero.
        /// </summary>
        async void UpdateOrder(eTempFiche Fiche)
        {
            // Both disposables live for the whole method. The navigation push happens inside the
            // using block, so they are disposed only after the awaited push completes.
            using (wFicheManager Worker = new wFicheManager())
            using (FicheLocalDB LocalDB = new FicheLocalDB())
            {
                // Holds the service copy of the fiche, which is checked for both null and a null
                // FicheHeader before use.
                FICHE tmpFiche = null;

                // Connectivity is tested once for both sources, before any permission flag.
                if (await sData.isServerConnected() == false)
                {
                    sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    await Task.Delay(50);
                    sData.hideIndicator(indicator);
                    lstFicheList.SelectedItem = null;
                    return;
                }

                eTempFiche tFiche;
                eTempFiche Header;

                if (Fiche.SOURCE == 3)
                {
                    // UpdateOrderFiche gates the order path; when it is false the user gets a
                    // rights message and the method returns.
                    if (_Auth.UpdateOrderFiche)
                    {
                        if (SetSearchParameters())
                        {
                            // güncelleme izni varsa
                            _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                            // The user's salesman and purchaseman codes go into _Parameters before
                            // the active-fiche lookup, which receives the whole parameter object.
                            _Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                            // A non-null result means another fiche is already active locally. A
                            // null result goes straight to the fetch in the else branch further
                            // down.
                            tFiche = LocalDB.isExistActiveFiche(_Parameters);
                            if (tFiche != null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                // Accepting the dialog leads to setting the existing fiche's
                                // STATUS to 1, provided it passes the two guards below. Declining
                                // clears the selection and returns with the existing fiche
                                // untouched.
                                if (await DisplayAlert("Uyarı", tFiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(tFiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç") == true)
                                {
                                    // aktif fiş işlem görmüşse
                                    if (!string.IsNullOrWhiteSpace(tFiche.DORLARIA_REC_REFNO))
                                    {
                                        lstFicheList.SelectedItem = null;
                                        await Task.Delay(50);
                                        await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                        return;
                                    }

                                    // aktif fiş ortak alana kaydedilmişse
                                    if (tFiche.COMMON_REFNO > 0)
                                    {
                                        lstFicheList.SelectedItem = null;
                                        await Task.Delay(50);
                                        await DisplayAlert("Uyarı", "Ortak alana kaydedilmiş başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                        return;
                                    }

                                    // Both guards above return before this point, so only a fiche
                                    // with a blank DORLARIA_REC_REFNO and a COMMON_REFNO of zero
                                    // or less is set to STATUS 1 and saved.
                                    tFiche.STATUS = 1;

                                    eOperationResult<eTempFiche> tmpOperationResult;
                                    // The service fetch below runs only when this local save
                                    // reports success.
                                    LocalDB.UpdateFiche(tFiche, out tmpOperationResult);

                                    if (tmpOperationResult.IsSucceeded)
                                    {
                                        // Only RefNo and DorlariaRecRefNo are set on this path, so
                                        // DocumentNumber, DocumentSerial and DorlariaVersion keep
                                        // whatever values _Parameters already holds. The path with
                                        // no active fiche, further down, sets all five.
                                        _Parameters.RefNo = Fiche.ID;
                                        _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                                        tmpFiche = await Worker.GetFicheFromService(_Parameters);
                                        if (tmpFiche != null && tmpFiche.FicheHeader != null)
                                        {
                                            eOperationResult<FICHE> createOperationResult;
                                            // The local record is built from the service copy. Its
                                            // ReturnData is cast with as, so Header is null if the
                                            // returned object is not an eTempFiche.
                                            LocalDB.CreateOrderFicheForUpdate(tmpFiche, out createOperationResult);
                                            if (createOperationResult.IsSucceeded)
                                            {
                                                Header = createOperationResult.ReturnData as eTempFiche;
                                                sData.hideIndicator(indicator);
                                                // pageFiche is pushed only when SetActiveFiche
                                                // returns true; the indicator has already been
                                                // hidden just before this call.
                                                if (await sData.SetActiveFiche(Header, _Parameters))
                                                {
                                                    await Navigation.PushAsync(new pageFiche(Header), true);
                                                }
                                            }
                                            else
                                            {
                                                sData.ShortMessage(createOperationResult.Message);
                                                await Task.Delay(50);
                                                sData.hideIndicator(indicator);
                                                lstFicheList.SelectedItem = null;
                                            }
                                        }
                                        else
                                        {
                                            sData.ShortMessage("Fiş bilgileri alınamadı.");
                                            await Task.Delay(50);
                                            sData.hideIndicator(indicator);
                                            lstFicheList.SelectedItem = null;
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
                                // No other fiche is active, so the fetch goes ahead directly using
                                // the fiche's ID, reference, document number and serial and the
                                // company's DorlariaVersion.
                                _Parameters.RefNo = Fiche.ID;
                                _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                                _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                                _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                                _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;

                                // Example: a fiche with ID 12 is requested with RefNo 12 and its
                                // own DORLARIA_REC_REFNO. A null result, or one without a
                                // FicheHeader, shows a message, hides the indicator and clears the
                                // selection.
                                tmpFiche = await Worker.GetFicheFromService(_Parameters);
                                if (tmpFiche != null && tmpFiche.FicheHeader != null)
                                {
                                    eOperationResult<FICHE> tmpOperationResult;

                                    LocalDB.CreateOrderFicheForUpdate(tmpFiche, out tmpOperationResult);

                                    if (tmpOperationResult.IsSucceeded)
                                    {
                                        Header = tmpOperationResult.ReturnData as eTempFiche;
                                        sData.hideIndicator(indicator);
                                        if (await sData.SetActiveFiche(Header, _Parameters))
                                        {
                                            await Navigation.PushAsync(new pageFiche(Header), true);
                                        }
                                    }
                                    else
                                    {
                                        sData.ShortMessage(tmpOperationResult.Message);
                                        await Task.Delay(50);
                                        sData.hideIndicator(indicator);
                                        lstFicheList.SelectedItem = null;
                                    }
                                }
                                else
                                {
                                    sData.ShortMessage("Fiş bilgileri alınamadı.");
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    lstFicheList.SelectedItem = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        sData.ShortMessage("Değiştirme yetkisine sahip değilsiniz.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        lstFicheList.SelectedItem = null;
                        return;
                    }
                }
                else if (Fiche.SOURCE == 5)
                {
                    // The offer path repeats the order path, except that UpdateOfferFiche gates it
                    // and CreateOfferFicheForUpdate writes the fetched fiche locally.
                    if (_Auth.UpdateOfferFiche)
                    {
                        if (SetSearchParameters())
                        {
                            // güncelleme izni varsa
                            _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                            _Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                            // Same active-fiche lookup as in the order path, using the salesman
                            // and purchaseman codes set just above.
                            tFiche = LocalDB.isExistActiveFiche(_Parameters);
                            if (tFiche != null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                if (await DisplayAlert("Uyarı", tFiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(tFiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç") == true)
                                {
                                    // aktif fiş işlem görmüşse
                                    if (!string.IsNullOrWhiteSpace(tFiche.DORLARIA_REC_REFNO))
                                    {
                                        lstFicheList.SelectedItem = null;
                                        await Task.Delay(50);
                                        await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                        return;
                                    }

                                    // aktif fiş ortak alana kaydedilmişse
                                    if (tFiche.COMMON_REFNO > 0)
                                    {
                                        lstFicheList.SelectedItem = null;
                                        await Task.Delay(50);
                                        await DisplayAlert("Uyarı", "Ortak alana kaydedilmiş başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                        return;
                                    }

                                    tFiche.STATUS = 1;

                                    eOperationResult<eTempFiche> tmpOperationResult;
                                    LocalDB.UpdateFiche(tFiche, out tmpOperationResult);

                                    if (tmpOperationResult.IsSucceeded)
                                    {
                                        _Parameters.RefNo = Fiche.ID;
                                        _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                                        tmpFiche = await Worker.GetFicheFromService(_Parameters);
                                        if (tmpFiche != null && tmpFiche.FicheHeader != null)
                                        {
                                            eOperationResult<FICHE> createOperationResult;
                                            // Offer-specific local creation, whose result drives
                                            // the same SetActiveFiche and navigation steps as in
                                            // the order path.
                                            LocalDB.CreateOfferFicheForUpdate(tmpFiche, out createOperationResult);
                                            if (createOperationResult.IsSucceeded)
                                            {
                                                Header = createOperationResult.ReturnData as eTempFiche;
                                                sData.hideIndicator(indicator);
                                                if (await sData.SetActiveFiche(Header, _Parameters))
                                                {
                                                    await Navigation.PushAsync(new pageFiche(Header), true);
                                                }
                                            }
                                            else
                                            {
                                                sData.ShortMessage(createOperationResult.Message);
                                                await Task.Delay(50);
                                                sData.hideIndicator(indicator);
                                                lstFicheList.SelectedItem = null;
                                            }
                                        }
                                        else
                                        {
                                            sData.ShortMessage("Fiş bilgileri alınamadı.");
                                            await Task.Delay(50);
                                            sData.hideIndicator(indicator);
                                            lstFicheList.SelectedItem = null;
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
                                _Parameters.RefNo = Fiche.ID;
                                _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                                _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                                _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                                _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;

                                tmpFiche = await Worker.GetFicheFromService(_Parameters);
                                if (tmpFiche != null && tmpFiche.FicheHeader != null)
                                {
                                    eOperationResult<FICHE> tmpOperationResult;

                                    // Used when no other fiche is active, after _Parameters has
                                    // received all five fields from the fiche and the company.
                                    LocalDB.CreateOfferFicheForUpdate(tmpFiche, out tmpOperationResult);

                                    if (tmpOperationResult.IsSucceeded)
                                    {
                                        Header = tmpOperationResult.ReturnData as eTempFiche;
                                        sData.hideIndicator(indicator);
                                        if (await sData.SetActiveFiche(Header, _Parameters))
                                        {
                                            await Navigation.PushAsync(new pageFiche(Header), true);
                                        }
                                    }
                                    else
                                    {
                                        sData.ShortMessage(tmpOperationResult.Message);
                                        await Task.Delay(50);
                                        sData.hideIndicator(indicator);
                                        lstFicheList.SelectedItem = null;
                                    }
                                }
                                else
                                {
                                    sData.ShortMessage("Fiş bilgileri alınamadı.");
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    lstFicheList.SelectedItem = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        sData.ShortMessage("Değiştirme yetkisine sahip değilsiniz.");
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        lstFicheList.SelectedItem = null;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Opens the cost report for a fiche with STATUS 3. It fills an eReportParameter from the
        /// fiche's customer and document fields and pushes ReportPage with a new eCFicheCostLines.
        /// Any other status shows a message and clears the selection. It makes no connectivity
        /// check and does not read or write _Parameters.
        /// </summary>
        async void FicheAnalysis(eTempFiche Fiche)
        {
            if (Fiche.STATUS == 3)
            {
                eReportParameter rRerportParameter = new eReportParameter();
                rRerportParameter.CustomerCode = Fiche.CUSTOMERCODE;
                rRerportParameter.CustomerName = Fiche.CUSTOMERNAME;
                rRerportParameter.EmailAddress = "";
                rRerportParameter.ReportName = "FisMaliyet";
                // GeneralCode carries the fiche's SOURCE as text; for example, SOURCE 5 becomes
                // the string 5.
                rRerportParameter.GeneralCode = Fiche.SOURCE.ToString();
                rRerportParameter.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                rRerportParameter.DocumentNumber = Fiche.DOCUMENT_NUMBER;

                // The single-argument PushAsync overload animates by default, so this behaves like
                // the explicit true passed in UpdateOrder.
                await Navigation.PushAsync(new ReportPage(rRerportParameter, new eCFicheCostLines()));
            }
            else
            {
                // Unlike the delete and update paths, this branch does not touch the indicator,
                // only the message and the list selection.
                sData.ShortMessage("Sadece transfer edilmiş fişler analiz edilebilir.");
                lstFicheList.SelectedItem = null;
            }
        }
    }
}
