/*
 * Lists the lines of the active collection fiche from the local database, with their sum, line
 * count and a weighted average day and date. The user can delete a line, delete the whole fiche,
 * or save it. LoadList and ShowAverageValues each open CollectionLocalDB again and reread the
 * lines; both run on appearing and after a row is chosen. _Fiche is read in the constructor and
 * refreshed by LoadList, and the save and delete handlers act on whatever it holds. Saving sets
 * status 1, may update the route entry and opens the print page. FicheTransfer then, when a server
 * is reachable, uploads every status-1 fiche of the salesman and marks each success with status 2.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.GPS;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Model.Rota;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Rota;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.GPS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Threading.Tasks;

namespace SoldaVel.Mobile.Views.Collection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollectionTotal : mCntPage
    {
        /// <summary>
        /// Active fiche whose ID selects the lines to list and total. LoadList replaces it on each
        /// call, so ShowAverageValues is called after LoadList to work on the same fiche.
        /// </summary>
        eCollectionFiche _Fiche;

        public CollectionTotal()
        {
            InitializeComponent();
            Icon = "totalFiche.png";
            Title = "Toplam";

            using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
            {
                // Read here so _Fiche is set before any handler can run; OnAppearing reads it
                // again through LoadList.
                _Fiche = CollectionLDB.GetActiveFiche();
            }
        }

        /// <summary>
        /// ItemSelected also fires when SelectedItem is set back to null, so the null check makes
        /// those resets end the handler at once instead of reopening the action sheet.
        /// </summary>
        private async void lstSelectedItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstSelectedItems.SelectedItem != null)
            {
                string Secim = await DisplayActionSheet("Seçim.", "Vazgeç", null, "Sil");

                if (Secim != "Vazgeç")
                {
                    var item = lstSelectedItems.SelectedItem as eCollectionFicheLine;
                    if (item != null)
                    {
                        // "Sil" is the only action offered; any other non-cancel answer just
                        // clears the selection.
                        if (Secim == "Sil")
                        {
                            if (await DisplayAlert("UYARI.", "Seçili satır silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
                            {
                                using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
                                {
                                    eOperationResult<eCollectionFicheLine> Result;
                                    // Delete fills Result through the out parameter, and
                                    // IsSucceeded decides between a short toast and a blocking
                                    // error alert.
                                    CollectionLDB.Delete(item, out Result);

                                    if (Result.IsSucceeded)
                                    {
                                        await Task.Delay(50);
                                        sData.ShortMessage(Result.Message);
                                    }
                                    else
                                    {
                                        lstSelectedItems.SelectedItem = null;
                                        await DisplayAlert("HATA.", Result.Message, "TAMAM");
                                    }
                                }
                            }
                        }
                        else
                        {
                            lstSelectedItems.SelectedItem = null;
                        }
                    }
                }

                // Cleared on every path so the same row can be tapped again, then the list and
                // summary are rebuilt from the database so a deleted line disappears.
                lstSelectedItems.SelectedItem = null;

                LoadList();
                ShowAverageValues();
            }
        }

        protected override void OnAppearing()
        {
            // LoadList must come first because it refreshes _Fiche, whose ID ShowAverageValues
            // then uses.
            LoadList();
            ShowAverageValues();
            base.OnAppearing();
        }

        void LoadList()
        {
            using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
            {
                _Fiche = CollectionLDB.GetActiveFiche();
                var Lines = CollectionLDB.GetAllLines(_Fiche.ID);
                // Hidden first and shown only when lines exist, so an empty fiche shows no summary
                // block; ShowAverageValues repeats the same toggle.
                stackTotal.IsVisible = false;


                if (Lines != null && Lines.Count > 0)
                {
                    stackTotal.IsVisible = true;
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        eCollectionFicheLine x = Lines[i];
                        // Rewrites the display text on the loaded objects only, nothing here
                        // writes it back. For example type X, card C, bank B, branch 12 becomes
                        // "İşlem Cinsi: X (C B 12)".
                        x.PROCESSTYPENAME = "İşlem Cinsi: " + x.PROCESSTYPENAME + " (" + x.CARD_NAME + " " + x.BANK_CODE + " " + x.BANK_BRANCH_CODE + ")";
                    }
                }

                lstSelectedItems.BindingContext = Lines;
            }
        }

        /// <summary>
        /// Toggles the save and delete panels together. Each is made transparent instantly, its
        /// visibility flipped, then faded to full opacity over 50 ms.
        /// </summary>
        private async void imgGeneralMenu_Tapped(object sender, EventArgs e)
        {
            await stackSave.FadeTo(0, 0);
            await stackDelete.FadeTo(0, 0);
            stackSave.IsVisible = !stackSave.IsVisible;
            await stackSave.FadeTo(1, 50);
            stackDelete.IsVisible = !stackDelete.IsVisible;
            await stackDelete.FadeTo(1, 50);
        }

        private async void imgSaveCollectionFiche_Tapped(object sender, EventArgs e)
        {
            if (await DisplayAlert("BİLGİ.", "Fiş kayıt edilecektir.\nKayıt sonrası fiş ile ilgili herhangi bir düzenleme yapamayacaksınız. Devam edilsin mi?", "Kaydet", "Vazgeç"))
            {
                using (CollectionLocalDB ColLDB = new CollectionLocalDB())
                using (wGpsTracking gps = new wGpsTracking())
                {
                    // Lines are reread from the database rather than taken from the list, and an
                    // empty fiche is refused before its status or total is touched.
                    var FicheLines = ColLDB.GetAllLines(_Fiche.ID);

                    if (FicheLines == null || FicheLines.Count == 0)
                    {
                        sData.ShortMessage("Fiş listesi boş.");
                        return;
                    }

                    // GENERAL_TOTAL is the sum of line TOTAL values; STATUS 1 marks the fiche
                    // saved and is the status FicheTransfer selects.
                    _Fiche.GENERAL_TOTAL = FicheLines.Sum(s => s.TOTAL);
                    _Fiche.STATUS = 1;

                    ColLDB.Update(_Fiche);

                    await Task.Delay(50);
                    sData.ShortMessage("Fiş başarıyla kaydedildi");

                    // The route entry is updated only for fiches with RootEnable set and a
                    // positive order number; the eRoot sent carries just user code, date, order
                    // number and customer code.
                    if (_Fiche.RootEnable && _Fiche.RootOrderNumber > 0)
                    {
                        using (RotaLocalDB RLDB = new RotaLocalDB())
                        {
                            eRoot RootikiUpdate = new eRoot();
                            RootikiUpdate.UserCode = sData.ActiveUser.SysUser.Code;
                            RootikiUpdate.RootDate = _Fiche.DATE;
                            RootikiUpdate.OrderNumber = _Fiche.RootOrderNumber;
                            RootikiUpdate.CustomerCode = _Fiche.CUSTOMER_CODE;
                            RLDB.Update(RootikiUpdate);
                        }
                    }

                    // The print page receives the saved fiche; the listed collection page type
                    // names are then passed to RemoveNavigationPage with the current Navigation.
                    await Navigation.PushAsync(new PrintCollection(_Fiche));
                    await Task.Delay(50);

                    sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Collection.pageCollection", "SoldaVel.Mobile.Views.Collection.CollectionList" });

                    // Transfer is awaited after the print page is pushed, so its messages appear
                    // while that page is open.
                    await FicheTransfer();

                    // GPS logging runs only for users with TrackGpsLocation, and any exception
                    // from it is caught so the save flow continues quietly.
                    if (sData.ActiveUser.AuthorizationDetail.TrackGpsLocation)
                    {
                        try
                        {
                            eGpsTrack GPSTrack = new eGpsTrack()
                            {
                                CustomerName = _Fiche.CUSTOMER_NAME,
                                ModuleName = "Tahsilat",
                                RefNo = 0
                            };

                            await Task.Delay(50);
                            await gps.SaveGPSLocation(GPSTrack);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        private async void imgDeleteCollectionFiche_Tapped(object sender, EventArgs e)
        {
            if (await DisplayAlert("Uyarı", " Fiş silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
            {
                using (CollectionLocalDB ColLDB = new CollectionLocalDB())
                {
                    eOperationResult<eCollectionFiche> Result;
                    // On success the page is popped; on failure the message is shown and the page
                    // stays open with the fiche intact.
                    ColLDB.Delete(_Fiche, out Result);

                    if (Result.IsSucceeded)
                    {
                        sData.ShortMessage("Fiş başarıyla silindi.");
                        await Navigation.PopAsync(true);
                    }
                    else
                    {
                        sData.LongMessage(Result.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Weighted average due days: each line adds its share of the total times its days from
        /// today to expiry, rounded per line. Example: 100 due in 10 days and 300 due in 30 days
        /// give a total of 400; 0.25*10 = 2.5 rounds to 2 and 0.75*30 = 22.5 rounds to 22
        /// (Convert.ToInt32 rounds halves to even), so Ortalama Gün is 24 and the date is today
        /// plus 24.
        /// </summary>
        void ShowAverageValues()
        {
            using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
            {
                var Lines = CollectionLDB.GetAllLines(_Fiche.ID);
                stackTotal.IsVisible = false;

                if (Lines != null && Lines.Count > 0)
                {
                    stackTotal.IsVisible = true;
                    int AverageDayTotal = 0;
                    DateTime AverageDate = DateTime.Now.Date;
                    double Total = Lines.Sum(s => s.TOTAL);

                    //Ortalama Günler = (İşlem Tutarı / Toplam Tutar ) * İşlem Valör Tarihi
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        double multiplyValue = Lines[i].TOTAL / Total;
                        DateTime ExpiryDate = sData.DateTimeFromDatabase(Lines[i].EXPIRY_DATE);
                        // Past expiry dates give negative days and pull the average earlier.
                        System.TimeSpan dayDifference = ExpiryDate - DateTime.Now.Date;
                        AverageDayTotal += Convert.ToInt32(multiplyValue * dayDifference.TotalDays);
                    }

                    // AverageDate starts as today and is replaced here by today plus the summed
                    // days, shown as dd-MM-yyyy.
                    AverageDate = DateTime.Now.Date.AddDays(AverageDayTotal);

                    lblTotal.Text = "Toplam Tutar: " + sData.convertStringFromDouble("N2", Total);
                    lblLineCount.Text = "Toplam Satır: " + Lines.Count.ToString();
                    lblAvgDay.Text = "Ortalama Gün: " + AverageDayTotal.ToString();
                    lblAvgDate.Text = "Ortalama Tarih: " + AverageDate.ToString("dd-MM-yyyy");
                }
            }
        }

        /// <summary>
        /// Uploads every saved (status 1) collection fiche of the active salesman, not only the
        /// current one. It runs only when a local database is set, its UsageType is not 1 and the
        /// server check passes; otherwise it does nothing and shows no message.
        /// </summary>
        async Task FicheTransfer()
        {
            using (wCustomerManager cCard = new wCustomerManager())
            using (CollectionLocalDB CLDB = new CollectionLocalDB())
            using (FicheService FicheSRV = new FicheService())
            {
                if (sData.LocalDb != null && sData.LocalDb.UsageType != 1)
                {
                    if (await sData.isServerConnected())
                    {
                        // Customer cards go first; a failure only shows its message and the fiche
                        // upload still proceeds.
                        var cCardTransfer = await cCard.transferCustomerCard();

                        if (!cCardTransfer.IsSucceeded)
                        {
                            sData.ShortMessage(cCardTransfer.Message);
                        }

                        var searchFiche = new eCollectionSP
                        {
                            Status = 1,
                            SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE
                        };

                        var returnList = CLDB.GetCollectionList(searchFiche);

                        if (returnList != null && returnList.Count > 0)
                        {
                            try
                            {
                                bool HasError = false;

                                for (int i = 0; i < returnList.Count; i++)
                                {
                                    eCollectionFiche tempCollection;
                                    COLLECTION Fiche = returnList[i];
                                    tempCollection = Fiche.FicheHeader;

                                    // Each fiche is sent on its own. Success sets STATUS 2 and
                                    // clears TRANSFER_ERROR; failure keeps status 1 so the next
                                    // transfer picks it up again, stores the error text and sets
                                    // HasError.
                                    var SaveResult = await FicheSRV.SaveCollection(Fiche);

                                    if (SaveResult.IsSucceeded)
                                    {
                                        tempCollection.STATUS = 2;
                                        tempCollection.TRANSFER_ERROR = "";
                                        // ReturnData is turned into a string and parsed as an
                                        // eCollectionFiche to copy the server's reference and
                                        // document numbers. Any exception here or in the loop
                                        // jumps to the catch below, so later fiches wait for the
                                        // next run.
                                        eCollectionFiche _Result = JsonConvert.DeserializeObject<eCollectionFiche>(SaveResult.ReturnData.ToString());
                                        tempCollection.MIKROREC_REFNO = _Result.MIKROREC_REFNO;
                                        tempCollection.DOCUMENT_NUMBER = _Result.DOCUMENT_NUMBER;
                                        CLDB.Update(tempCollection);
                                    }
                                    else
                                    {
                                        tempCollection.TRANSFER_ERROR = SaveResult.Message;
                                        CLDB.Update(tempCollection);
                                        HasError = true;

                                        sData.LongMessage("HATA !." + "CARİ : " + Fiche.FicheHeader.CUSTOMER_NAME + "\n" + SaveResult.Message);
                                    }

                                    // With UpdateAfterSave, customer and route data are refreshed
                                    // after each fiche, whether or not that fiche succeeded.
                                    if (sData.ActiveUser.AuthorizationDetail.UpdateAfterSave)
                                    {
                                        using (wFicheManager fm = new wFicheManager())
                                        {
                                            await fm.FileTransfer(new List<string>() { "Customer" }, false);
                                            await fm.FileTransfer(new List<string>() { "Rota" }, false);
                                        }
                                    }
                                }

                                // With several fiches HasError means at least one failed; with a
                                // single fiche it means that fiche failed, hence the two message
                                // pairs.
                                if (returnList.Count > 1)
                                {
                                    if (HasError)
                                    {
                                        sData.ShortMessage("Tahsilat transfer işlemi bazı fişlerin dışında tamamlandı.");
                                    }
                                    else
                                    {
                                        sData.ShortMessage("Tüm tahsilatların transfer işlemi başarıyla tamamlandı.");
                                    }
                                }
                                else
                                {
                                    if (HasError)
                                    {
                                        sData.ShortMessage("Tahsilat transferi başarısız.");
                                    }
                                    else
                                    {
                                        sData.ShortMessage("Tahsilat transfer işlemi başarıyla tamamlandı.");
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                sData.ShortMessage("Tahsilat transfer edilemedi.");
                            }
                        }
                    }
                }
            }
        }
    }
}
