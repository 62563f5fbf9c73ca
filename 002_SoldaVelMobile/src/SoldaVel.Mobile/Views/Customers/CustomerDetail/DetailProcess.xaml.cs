/*
 * Handles the taps on a customer's detail screen that start a new document: sales and purchase
 * offers, sales and purchase waybills, collections, payments and visits. Every handler first
 * checks the working date through sData and stops with a short message when that check fails. The
 * four fiche handlers fill the shared _Parameters field and set _Source to 0. They then hand
 * control to GetCustomerAddress when no other fiche is active or the active one could be put on
 * hold. Collection and payment open the collection page unless a collection fiche is active, and
 * the visit handler either resumes an unfinished visit or calls GetCustomerAddress with _Source
 * set to 3.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    public partial class DetailProcess
    {
        /// <summary>
        /// Starts a sales offer for the shown card. The other three fiche handlers repeat these
        /// steps and differ only in FicheSource, DOCUMENTTYPE, where SalesmanCode comes from, and
        /// PurchaseOrSales.
        /// </summary>
        async void SalesOffer_Tapped(object sender, EventArgs e)
        {
            // Both local database handles are disposed when the handler leaves, including on every
            // early return inside the using blocks.
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB g = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult;

                    // The date check runs before anything on screen changes, so on failure
                    // stackMain stays visible and the previous _Parameters and _Source values are
                    // left as they were.
                    if (!sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        // Awaiting the 50 ms delay yields to the UI loop before the short message
                        // is shown; the refusal branches below use the same pause.
                        await System.Threading.Tasks.Task.Delay(50);
                        sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    // stackMain stays hidden through the lookup and the address step; every path
                    // after this point shows it again, either before an early return or at the
                    // end.
                    stackMain.IsVisible = false;
                    // _Source is 0 in all four fiche handlers and 3 in Visit_Tapped; as a class
                    // field it keeps the value of the last flow that set it.
                    _Source = 0;

                    // A fresh object replaces any request from an earlier tap, so no field carries
                    // over from a previous document type; it is kept in a field because
                    // GetCustomerAddress is given only the customer code.
                    _Parameters = new eTempFicheParameters();
                    _Parameters.FicheSource = (int)ProcessSource.CARD;
                    _Parameters.DOCUMENTTYPE = 1;
                    // The code comes from the signed-in user's Salesman entry; both purchase
                    // handlers read Purchaseman instead.
                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                    _Parameters.CustomerCode = _CardDetail.CardDefination.CODE;
                    // The two Root flags come from the user's authorization details and the Root
                    // order number from the customer card, so the fiche lookup sees all three
                    // together.
                    _Parameters.RootEnabled = sData.ActiveUser.AuthorizationDetail.RootTracking;
                    _Parameters.RootOrderEnabled = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                    _Parameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;
                    // PurchaseOrSales is 1 in both sales handlers and 0 in both purchase handlers.
                    _Parameters.PurchaseOrSales = 1;

                    // isExistActiveFiche returns an active fiche found for these parameters, or
                    // null when there is none; the alert below names the customer and date read
                    // from the returned record.
                    var Fiche = f.isExistActiveFiche(_Parameters);
                    if (Fiche != null)
                    {
                        // With accept and cancel buttons, DisplayAlert yields true only for the
                        // accept (hold) button. On cancel, every branch is skipped, no new fiche
                        // starts, and stackMain is simply shown again.
                        if (await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                        {
                            // A fiche with a non-blank DORLARIA_REC_REFNO, or else a COMMON_REFNO
                            // above zero, is never put on hold; the user is told to finish it
                            // first. Example: a blank DORLARIA_REC_REFNO and COMMON_REFNO 0 fall
                            // through to the hold branch.
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }
                            else if (Fiche.COMMON_REFNO > 0)//COMMON FİSİ
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");
                                return;
                            }
                            else
                            {
                                // Setting STATUS to 1 and saving it through UpdateFiche is what
                                // frees the way; GetCustomerAddress runs only when the save
                                // reports IsSucceeded.
                                Fiche.STATUS = 1;
                                eOperationResult<eTempFiche> c;
                                f.UpdateFiche(Fiche, out c);

                                // On a failed save no message is shown; the handler just shows
                                // stackMain again and does not start the new document.
                                if (c.IsSucceeded)
                                {
                                    await GetCustomerAddress(_Parameters.CustomerCode);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no active fiche, the flow goes straight to GetCustomerAddress for
                        // this card's customer code.
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }

                    // Reached after GetCustomerAddress completes, after the hold alert is
                    // declined, or after a failed save.
                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Purchase offer: same flow as SalesOffer_Tapped, with DOCUMENTTYPE 0, PurchaseOrSales 0
        /// and the user's Purchaseman code in place of the Salesman code.
        /// </summary>
        async void PurchOffer_Tapped(object sender, EventArgs e)
        {
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB g = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult;

                    if (!sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await System.Threading.Tasks.Task.Delay(50);
                        sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    stackMain.IsVisible = false;
                    _Source = 0;

                    _Parameters = new eTempFicheParameters();
                    _Parameters.FicheSource = (int)ProcessSource.CARD;
                    _Parameters.DOCUMENTTYPE = 0;
                    // Although the field is named SalesmanCode, purchase flows fill it from
                    // Purchaseman.
                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                    _Parameters.CustomerCode = _CardDetail.CardDefination.CODE;
                    _Parameters.RootEnabled = sData.ActiveUser.AuthorizationDetail.RootTracking;
                    _Parameters.RootOrderEnabled = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                    _Parameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;
                    _Parameters.PurchaseOrSales = 0;

                    // Same active-fiche lookup, and the same hold rules for a fiche it returns, as
                    // in the sales offer.
                    var Fiche = f.isExistActiveFiche(_Parameters);
                    if (Fiche != null)
                    {
                        if (await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                        {
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }
                            else if (Fiche.COMMON_REFNO > 0)//COMMON FİSİ
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");
                                return;
                            }
                            else
                            {
                                Fiche.STATUS = 1;
                                eOperationResult<eTempFiche> c;
                                f.UpdateFiche(Fiche, out c);

                                if (c.IsSucceeded)
                                {
                                    await GetCustomerAddress(_Parameters.CustomerCode);
                                }
                            }
                        }
                    }
                    else
                    {
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }
                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Sales waybill: it shares DOCUMENTTYPE 1, PurchaseOrSales 1 and the Salesman code with
        /// the sales offer and differs only in FicheSource WAYBILL.
        /// </summary>
        async void SalesWaybill_Tapped(object sender, EventArgs e)
        {
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB g = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult;

                    if (!sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await System.Threading.Tasks.Task.Delay(50);
                        sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    stackMain.IsVisible = false;
                    _Source = 0;

                    _Parameters = new eTempFicheParameters();
                    _Parameters.FicheSource = (int)ProcessSource.WAYBILL;
                    _Parameters.DOCUMENTTYPE = 1;
                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                    _Parameters.CustomerCode = _CardDetail.CardDefination.CODE;
                    _Parameters.RootEnabled = sData.ActiveUser.AuthorizationDetail.RootTracking;
                    _Parameters.RootOrderEnabled = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                    _Parameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;
                    _Parameters.PurchaseOrSales = 1;

                    // The lookup now carries FicheSource WAYBILL, so the parameters it sends
                    // differ from the sales offer's only in that one value.
                    var Fiche = f.isExistActiveFiche(_Parameters);
                    if (Fiche != null)
                    {
                        if (await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                        {
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }
                            else if (Fiche.COMMON_REFNO > 0)//COMMON FİSİ
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");
                                return;
                            }
                            else
                            {
                                Fiche.STATUS = 1;
                                eOperationResult<eTempFiche> c;
                                f.UpdateFiche(Fiche, out c);

                                if (c.IsSucceeded)
                                {
                                    await GetCustomerAddress(_Parameters.CustomerCode);
                                }
                            }
                        }
                    }
                    else
                    {
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }
                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Purchase waybill: FicheSource WAYBILL, DOCUMENTTYPE 13, PurchaseOrSales 0 and the
        /// Purchaseman code; the rest matches the other fiche handlers.
        /// </summary>
        async void PurchWaybill_Tapped(object sender, EventArgs e)
        {
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB g = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult;

                    if (!sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await System.Threading.Tasks.Task.Delay(50);
                        sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    stackMain.IsVisible = false;
                    _Source = 0;

                    _Parameters = new eTempFicheParameters();
                    _Parameters.FicheSource = (int)ProcessSource.WAYBILL;
                    // 13 is the only DOCUMENTTYPE here other than 0 and 1; it is passed to the
                    // lookup unchanged.
                    _Parameters.DOCUMENTTYPE = 13;
                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                    _Parameters.CustomerCode = _CardDetail.CardDefination.CODE;
                    _Parameters.RootEnabled = sData.ActiveUser.AuthorizationDetail.RootTracking;
                    _Parameters.RootOrderEnabled = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                    _Parameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;
                    _Parameters.PurchaseOrSales = 0;

                    var Fiche = f.isExistActiveFiche(_Parameters);
                    if (Fiche != null)
                    {
                        if (await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç"))
                        {
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }
                            else if (Fiche.COMMON_REFNO > 0)//COMMON FİSİ
                            {
                                stackMain.IsVisible = true;
                                await System.Threading.Tasks.Task.Delay(50);
                                sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu.Önce bu fişin işlemini tamamlayın.");
                                return;
                            }
                            else
                            {
                                Fiche.STATUS = 1;
                                eOperationResult<eTempFiche> c;
                                f.UpdateFiche(Fiche, out c);

                                if (c.IsSucceeded)
                                {
                                    await GetCustomerAddress(_Parameters.CustomerCode);
                                }
                            }
                        }
                    }
                    else
                    {
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }
                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Opens a TAHSILAT collection page for this card, but only when no collection fiche is
        /// active. Unlike the fiche handlers, it offers no hold option and never touches
        /// _Parameters or _Source.
        /// </summary>
        async void Collection_Tapped(object sender, EventArgs e)
        {
            using (CollectionLocalDB CLDB = new CollectionLocalDB())
            {
                eOperationResult<bool> dateOperationResult;

                if (!sData.isWorkingDateCorrect(out dateOperationResult))
                {
                    await System.Threading.Tasks.Task.Delay(50);
                    sData.ShortMessage(dateOperationResult.Message);
                    return;
                }

                stackMain.IsVisible = false;
                // GetActiveFiche is called without this customer's code. When it returns a fiche,
                // the alert names that fiche's own customer and header, and no page opens.
                eCollectionFiche cfh = CLDB.GetActiveFiche();
                if (cfh == null)
                {
                    // pageCollection receives the card definition and the collection type cast to
                    // int; it is pushed on the navigation stack, so this handler resumes after the
                    // push finishes.
                    await Navigation.PushAsync(new Collection.pageCollection(_CardDetail.CardDefination, (int)CollectionType.TAHSILAT));
                }
                else
                {
                    await DisplayAlert("Uyarı", cfh.CUSTOMER_NAME + " isimli müşteriye ait " + cfh.COLLECTION_HEADER + " fişi bulundu. Öncelikle bu fişi tamamlayın.", "Tamam");
                }
                // Shown again after PushAsync completes or after the alert is closed.
                stackMain.IsVisible = true;
            }
        }

        /// <summary>
        /// Same as Collection_Tapped except that the page opens with CollectionType.ODEME; both
        /// types are blocked by the same active collection fiche check.
        /// </summary>
        async void Payment_Tapped(object sender, EventArgs e)
        {
            using (CollectionLocalDB CLDB = new CollectionLocalDB())
            {
                eOperationResult<bool> dateOperationResult;
                if (!sData.isWorkingDateCorrect(out dateOperationResult))
                {
                    await System.Threading.Tasks.Task.Delay(50);
                    sData.ShortMessage(dateOperationResult.Message);
                    return;
                }

                stackMain.IsVisible = false;
                eCollectionFiche cfh = CLDB.GetActiveFiche();
                if (cfh == null)
                {
                    // ODEME is the only value that differs from Collection_Tapped.
                    await Navigation.PushAsync(new Collection.pageCollection(_CardDetail.CardDefination, (int)CollectionType.ODEME));
                }
                else
                {
                    await DisplayAlert("Uyarı", cfh.CUSTOMER_NAME + " isimli müşteriye ait " + cfh.COLLECTION_HEADER + " fişi bulundu. Öncelikle bu fişi tamamlayın.", "Tamam");
                }
                stackMain.IsVisible = true;
            }
        }

        /// <summary>
        /// Resumes an unfinished visit when one exists; otherwise it starts the visit flow through
        /// GetCustomerAddress. Unlike the other handlers, it never hides stackMain.
        /// </summary>
        async void Visit_Tapped(object sender, EventArgs e)
        {
            using (SQLiteManager.Visit.VisitLocalDB v = new SQLiteManager.Visit.VisitLocalDB())
            {
                eOperationResult<bool> dateOperationResult;
                if (!sData.isWorkingDateCorrect(out dateOperationResult))
                {
                    await System.Threading.Tasks.Task.Delay(50);
                    sData.ShortMessage(dateOperationResult.Message);
                    return;
                }

                Model.Visit.eVisit visit = null;//zaten bir ziyaret devam ediyorsa onun detayına gidilecek
                // isExistActiveVisit is called without this card's code. A non-null result is
                // opened in VisitPage after the alert, instead of a new visit being started for
                // this customer.
                Model.Visit.eVisit Kontrol = v.isExistActiveVisit();
                if (Kontrol != null)
                {
                    visit = Kontrol;
                    await DisplayAlert("Uyarı", "Tamamlanmamış bir ziyaret kaydı bulundu", "Tamam");
                    await Navigation.PushAsync(new Visit.VisitPage(visit));
                }
                else
                {
                    // A blank _Parameters replaces any earlier fiche request, so values from a
                    // previous fiche tap are not left set while _Source is 3.
                    _Parameters = new eTempFicheParameters();
                    _Source = 3;
                    // The customer code is read straight from the card here, because the blank
                    // _Parameters holds no CustomerCode.
                    await GetCustomerAddress(_CardDetail.CardDefination.CODE);
                }
            }
        }
    }
}
