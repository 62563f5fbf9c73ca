/*
 * Shows how many locally saved records of each kind are still waiting to be sent, and sends one
 * kind at a time to the server when its row is tapped. GetUntransfrerredFiche reads the pending
 * lists from the local databases into the page's fields and writes their counts into the labels.
 * Each tap handler checks its cached list, asks for confirmation, awaits one transfer method and
 * then reloads the counts. The transfer methods share one pattern: check the server connection,
 * open a progress dialog, post each record in turn, write the server's answer or error text back
 * into the local record, and show a summary message. Several also call the customer card transfer
 * before the record loop and a file transfer after it, so the order of those calls around the loop
 * matters.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.Services.Visit;
using SoldaVel.Mobile.SQLiteManager;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Visit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Transfer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendData : CustomControls.mCntPage
    {
        /// <summary>
        /// Type code passed to StockFicheDB.FicheListWilBeSaved to load the depot list, and
        /// compared against in StockFicheTransfer to pick that list, its title and the closing
        /// Stock file transfer; changing it changes both the query and the branch.
        /// </summary>
        private int WarehouseType = 25;
        /// <summary>
        /// Type code for the count list, used the same way as WarehouseType; the two must differ,
        /// because StockFicheTransfer tests CountType first and would otherwise always take the
        /// count list.
        /// </summary>
        private int CountType = 50;

        /// <summary>
        /// Pending fiches per kind, filled by GetUntransfrerredFiche; the tap handlers read them to
        /// decide whether there is anything to send, and FicheTransfer picks one of them by Source
        /// after refreshing.
        /// </summary>
        List<FICHE> _OfferList, _OrderList, _InvoiceList, _WaybillList;
        /// <summary>
        /// Pending stock fiches for the two type codes; StockFicheTransfer reads these cached lists
        /// as they were at the last refresh and does not reload them itself.
        /// </summary>
        List<Model.lorlarixProcess.Stock.STOCKFICHE> _WarehouseList, _CountList;
        /// <summary>
        /// Pending collections; CollectionTransfer reloads this field from CollectionDB before
        /// sending, so the list it posts can differ from the one checked at tap time.
        /// </summary>
        List<Model.lorlarixProcess.Collection.COLLECTION> _CollectionList;
        /// <summary>
        /// Order delivery fiches come from OrderDeliveryLocalDB rather than FicheLocalDB but share
        /// the FICHE shape, so DeliveryFicheTransfer can post them with the same SaveFiche call.
        /// </summary>
        List<FICHE> _OrderDeliveryList;
        /// <summary>
        /// Pending visits; VisitTransfer reloads this field from VisitDB before sending.
        /// </summary>
        List<Model.Visit.eVisit> _VisitList;

        public SendData()
        {
            // InitializeComponent must run first because GetUntransfrerredFiche writes into the
            // lbl labels it creates; calling the loader earlier would reach null controls.
            InitializeComponent();

            Title = "Transfer Edilmemiş Fişler";
            // Fills the cached lists and count labels once when the page is built; after that the
            // tap handlers, FicheTransfer and DeliveryFicheTransfer call it again.
            GetUntransfrerredFiche();
        }
        /// <summary>
        /// Reloads every pending list and rewrites every count label in one pass, so a single call
        /// after a transfer brings the whole page up to date. Each block treats a null result like
        /// an empty one and shows ( 0 ), so no Count is read from null.
        /// </summary>
        void GetUntransfrerredFiche()
        {
            // The five local database handles are opened together and disposed when the block
            // ends; the lists they returned stay referenced from the page's fields afterwards.
            using (var FicheDB = new FicheLocalDB())
            using (var StockFicheDB = new StockFicheLocalDB())
            using (var CollectionDB = new CollectionLocalDB())
            using (var VisitDB = new VisitLocalDB())
            using (var DeliveryDB = new OrderDeliveryLocalDB())
            {
                // Fiche kinds are told apart by casting a FICHE_TYPE member to int and passing it
                // to the same query; the same cast value is what FicheTransfer later compares
                // Source against.
                _InvoiceList = FicheDB.FicheListWilBeSaved((int)FICHE_TYPE.INVOICE_ENTRY);
                if (_InvoiceList != null && _InvoiceList.Count > 0)
                {
                    lblInvoice.Text = $"FATURA FİŞLERİ ( " + _InvoiceList.Count.ToString() + " )";
                }
                else
                {
                    lblInvoice.Text = $"FATURA FİŞLERİ ( 0 )";
                }
                //irsaliye
                _WaybillList = FicheDB.FicheListWilBeSaved((int)FICHE_TYPE.WAYBILL_ENTRY);
                if (_WaybillList != null && _WaybillList.Count > 0)
                {
                    lblWaybill.Text = $"İRSALİYE FİŞLERİ ( " + _WaybillList.Count.ToString() + " )";
                }
                else
                {
                    lblWaybill.Text = $"İRSALİYE FİŞLERİ ( 0 )";
                }
                //siparişler
                _OrderList = FicheDB.FicheListWilBeSaved((int)FICHE_TYPE.ORDER_ENTRY);
                if (_OrderList != null && _OrderList.Count > 0)
                {
                    lblOrder.Text = $"SİPARİŞ FİŞLERİ ( " + _OrderList.Count.ToString() + " )";
                }
                else
                {
                    lblOrder.Text = $"SİPARİŞ FİŞLERİ ( 0 )";
                }
                //siparişler-teslimat
                _OrderDeliveryList = DeliveryDB.FicheListWilBeSavedForTransfer();
                if (_OrderDeliveryList != null && _OrderDeliveryList.Count > 0)
                {
                    lblOrderDelivery.Text = $"SİPARİŞ TESLİMAT FİŞLERİ ( " + _OrderDeliveryList.Count.ToString() + " )";
                }
                else
                {
                    lblOrderDelivery.Text = $"SİPARİŞ TESLİMAT FİŞLERİ ( 0 )";
                }
                _OfferList = FicheDB.FicheListWilBeSaved((int)FICHE_TYPE.OFFER_ENTRY);
                if (_OfferList != null && _OfferList.Count > 0)
                {
                    lblOffer.Text = $"TEKLİF FİŞLERİ ( " + _OfferList.Count.ToString() + " )";
                }
                else
                {
                    lblOffer.Text = $"TEKLİF FİŞLERİ ( 0 )";
                }
                // Stock fiches are queried by the page's own type codes rather than FICHE_TYPE, so
                // the depot and count rows depend on WarehouseType and CountType.
                _WarehouseList = StockFicheDB.FicheListWilBeSaved(WarehouseType);
                if (_WarehouseList != null && _WarehouseList.Count > 0)
                {
                    lblWarehouse.Text = $"DEPO FİŞLERİ ( " + _WarehouseList.Count.ToString() + " )";
                }
                else
                {
                    lblWarehouse.Text = $"DEPO FİŞLERİ ( 0 )";
                }
                _CountList = StockFicheDB.FicheListWilBeSaved(CountType);
                if (_CountList != null && _CountList.Count > 0)
                {
                    lblCount.Text = $"SAYIM FİŞLERİ ( " + _CountList.Count.ToString() + " )";
                }
                else
                {
                    lblCount.Text = $"SAYIM FİŞLERİ ( 0 )";
                }
                // Collections and visits have no type filter; each table's own pending query
                // returns the whole set.
                _CollectionList = CollectionDB.CollectionListWilBeSaved();
                if (_CollectionList != null && _CollectionList.Count > 0)
                {
                    lblCollection.Text = $"TAHSİLAT/ÖDEME FİŞLERİ ( " + _CollectionList.Count.ToString() + " )";
                }
                else
                {
                    lblCollection.Text = $"TAHSİLAT/ÖDEME FİŞLERİ ( 0 )";
                }
                _VisitList = VisitDB.VisitListWilBeSaved();
                if (_VisitList != null && _VisitList.Count > 0)
                {
                    lblVisit.Text = $"ZİYARET FİŞLERİ ( " + _VisitList.Count.ToString() + " )";
                }
                else
                {
                    lblVisit.Text = $"ZİYARET FİŞLERİ ( 0 )";
                }
            }
        }
        /// <summary>
        /// Each tap handler follows the same steps: reject an empty cached list with a short
        /// message, ask for confirmation, await the matching transfer, then reload the page so the
        /// counts reflect what the transfer wrote back to the local tables.
        /// </summary>
        private async void TapInvoice_Tapped(object sender, EventArgs e)
        {
            // The check uses the list from the last refresh, not a fresh read, so the decision
            // matches what the labels currently show.
            if (_InvoiceList != null && _InvoiceList.Count > 0)
            {
                // DisplayAlert returns true only for the first button (Transfer Et); choosing
                // Vazgeç leaves the local data and the labels as they are.
                var answer = await DisplayAlert("UYARI.", "Fatura fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    await FicheTransfer((int)FICHE_TYPE.INVOICE_ENTRY);
                    // Runs after the transfer returns, whether it succeeded, partly failed or
                    // stopped at the connection check, so the labels show what is still pending in
                    // the local tables.
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek fatura fişi bulunamadı.");
            }
        }
        private async void TapWaybill_Tapped(object sender, EventArgs e)
        {
            if (_WaybillList != null && _WaybillList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "İrsaliye fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    await FicheTransfer((int)FICHE_TYPE.WAYBILL_ENTRY);
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek irsaliye fişi bulunamadı.");
            }
        }
        private async void TapOrder_Tapped(object sender, EventArgs e)
        {
            if (_OrderList != null && _OrderList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Sipariş fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    await FicheTransfer((int)FICHE_TYPE.ORDER_ENTRY);
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek sipariş fişi bulunamadı.");
            }
        }
        private async void TapOrderDelivery_Tapped(object sender, EventArgs e)
        {
            if (_OrderDeliveryList != null && _OrderDeliveryList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Teslimat fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    // Delivery fiches go through DeliveryFicheTransfer, which takes no type
                    // argument because it reads only _OrderDeliveryList.
                    await DeliveryFicheTransfer();
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek teslimat fişi bulunamadı.");
            }
        }
        private async void TapOffer_Tapped(object sender, EventArgs e)
        {
            if (_OfferList != null && _OfferList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Teklif fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    await FicheTransfer((int)FICHE_TYPE.OFFER_ENTRY);
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek teklif fişi bulunamadı.");
            }
        }
        private async void TapWarehouse_Tapped(object sender, EventArgs e)
        {
            if (_WarehouseList != null && _WarehouseList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Depo fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    // Depot and count rows share StockFicheTransfer; the type code passed here
                    // selects the list, the dialog title and whether a Stock file transfer
                    // follows.
                    await StockFicheTransfer(WarehouseType);
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek depo fişi bulunamadı.");
            }
        }
        private async void TapCount_Tapped(object sender, EventArgs e)
        {
            if (_CountList != null && _CountList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Sayım fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    await StockFicheTransfer(CountType);
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek sayım fişi bulunamadı.");
            }
        }
        private async void TapCollection_Tapped(object sender, EventArgs e)
        {
            if (_CollectionList != null && _CollectionList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Tahsilat fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    // CollectionTransfer reloads its own list before sending, so the count checked
                    // above only decides whether the dialog is offered.
                    await CollectionTransfer();
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek tahsilat fişi bulunamadı.");
            }
        }
        private async void TapVisit_Tapped(object sender, EventArgs e)
        {
            if (_VisitList != null && _VisitList.Count > 0)
            {
                var answer = await DisplayAlert("UYARI.", "Ziyaret fişleri transfer edilecektir.Emin misiniz ?.", "Transfer Et", "Vazgeç");
                if (answer)
                {
                    // VisitTransfer likewise reloads _VisitList itself before posting.
                    await VisitTransfer();
                    GetUntransfrerredFiche();
                }
            }
            else
            {
                sData.ShortMessage("Transfer edilecek ziyaret fişi bulunamadı.");
            }
        }

        /// <summary>
        /// Sends every pending fiche of one FICHE_TYPE, passed as Source, to the server and records
        /// each result in the local fiche table. The steps run in a fixed order: connection check,
        /// customer card transfer, list refresh, posting each fiche, then a Customer file transfer.
        /// The refresh comes after the card step, so the list that is posted is read from the
        /// database at that point, not taken from the tap-time cache.
        /// </summary>
        async Task FicheTransfer(int Source)
        {
            using (var FicheDB = new FicheLocalDB())
            using (var cCard = new wCustomerManager())
            using (var service = new FicheService())
            using (var fm = new wFicheManager())
            {
                // Without a server connection the method returns before opening the progress
                // dialog, so nothing is posted and no local record changes.
                if (!await sData.isServerConnected())
                {
                    sData.ShortMessage("Sunucu bağlatısı sağlanamadı.");
                    return;
                }
                // isCompleted ends the loop; every path through the body that does not throw sets
                // it to true, so the body runs at most once per call.
                bool isCompleted = false;
                // The progress dialog is disposed when this using block ends, whether the loop
                // finishes normally or an exception leaves the method.
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Progress("Transfer"))
                {
                    while (!isCompleted && dlg.PercentComplete < 100)
                    {
                        dlg.PercentComplete = 0;
                        dlg.Title = "Cari kartlar kontrol ediliyor.";
                        // A failed card transfer is only reported; once the user closes the alert
                        // the method goes on to post the fiches anyway.
                        var customerTransferResult = await cCard.transferCustomerCard();
                        if (!customerTransferResult.IsSucceeded)
                        {
                            await DisplayAlert("HATA !.", customerTransferResult.Message, "Tamam");
                        }
                        // Reloads all pending lists and labels after the card step, so returnList
                        // below is picked from fresh data rather than from the list checked in the
                        // tap handler.
                        GetUntransfrerredFiche();

                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        // Maps Source to the matching cached list; a value that is none of the
                        // four fiche kinds gives null, which falls to the else branch and ends the
                        // loop without posting anything.
                        var returnList = Source == (int)FICHE_TYPE.INVOICE_ENTRY ? _InvoiceList : Source == (int)FICHE_TYPE.WAYBILL_ENTRY ? _WaybillList : Source == (int)FICHE_TYPE.ORDER_ENTRY ? _OrderList : Source == (int)FICHE_TYPE.OFFER_ENTRY ? _OfferList : null;
                        dlg.PercentComplete = 10;
                        if (returnList != null && returnList.Count > 0)
                        {
                            // The empty title at the end is reachable only for an unknown Source,
                            // which already gave a null list, so one of the four titles is the one
                            // shown here.
                            dlg.Title = Source == (int)FICHE_TYPE.INVOICE_ENTRY ? "Fatura fişleri transfer ediliyor." : Source == (int)FICHE_TYPE.WAYBILL_ENTRY ? "İrsaliye fişleri transfer ediliyor." : Source == (int)FICHE_TYPE.ORDER_ENTRY ? "Sipariş fişleri transfer ediliyor." : Source == (int)FICHE_TYPE.OFFER_ENTRY ? "Teklif fişleri transfer ediliyor." : "";

                            // Integer share of 80 percent per fiche. With 3 fiches Carpan is 26
                            // and progress goes 26, 52, 78, then 90; with more than 80 fiches it
                            // is 0 and the bar stays at 0 until it jumps to 90. Count is above
                            // zero here, so the division cannot fail.
                            int Carpan = 80 / returnList.Count;

                            try
                            {
                                bool hasError = false;
                                // Fiches are posted one at a time in list order; a failed fiche
                                // does not stop the loop, it only sets hasError and moves on to
                                // the next.
                                for (int i = 0; i < returnList.Count; i++)
                                {
                                    var Fiche = returnList[i];
                                    var saveResult = await service.SaveFiche(Fiche);
                                    if (saveResult.IsSucceeded)
                                    {
                                        var ficheTemp = Fiche.FicheHeader;
                                        // On success the header gets STATUS 3 and an empty
                                        // TRANSFER_ERROR, overwriting any message stored by an
                                        // earlier failed attempt.
                                        ficheTemp.STATUS = 3;
                                        ficheTemp.TRANSFER_ERROR = "";
                                        // The server's ReturnData is turned into text and parsed
                                        // as an eTempFiche; only its reference number, document
                                        // number and time are copied to the local header.
                                        var deserializeTempFiche = JsonConvert.DeserializeObject<eTempFiche>(saveResult.ReturnData.ToString());
                                        ficheTemp.DORLARIA_REC_REFNO = deserializeTempFiche.DORLARIA_REC_REFNO;
                                        ficheTemp.DOCUMENT_NUMBER = deserializeTempFiche.DOCUMENT_NUMBER;
                                        ficheTemp.TIME = deserializeTempFiche.TIME;
                                        // The outcome of the local write goes into updateResult
                                        // and is not read afterwards; hasError tracks only the
                                        // server response.
                                        FicheDB.UpdateFiche(ficheTemp, out eOperationResult<eTempFiche> updateResult);
                                    }
                                    else
                                    {
                                        var ficheTemp = Fiche.FicheHeader;
                                        // On failure the server's message is stored on the header
                                        // so the reason is kept in the local table; STATUS is left
                                        // as it was.
                                        ficheTemp.TRANSFER_ERROR = saveResult.Message;
                                        FicheDB.UpdateFiche(ficheTemp, out eOperationResult<eTempFiche> updateResult);

                                        hasError = true;
                                        // The alert is awaited, so posting pauses on each failing
                                        // fiche until the user closes it, and the message names
                                        // the customer so the fiche can be identified.
                                        await DisplayAlert("HATA !.", $"CARİ : {Fiche.FicheHeader.CUSTOMERNAME}" + "\nHATA : " + saveResult.Message, "Tamam");
                                    }
                                    // Progress follows the loop index, for example after the
                                    // second of 3 fiches it is 2 × 26 = 52.
                                    dlg.PercentComplete = (i + 1) * Carpan;
                                }

                                // Once every fiche has been tried, progress jumps to 90 before the
                                // closing Customer file transfer, which runs whether or not any
                                // fiche failed.
                                dlg.PercentComplete = 90;
                                await fm.FileTransfer(new List<string>() { "Customer" }, false);
                                dlg.PercentComplete = 100;
                                isCompleted = true;
                                // The summary depends on list size and failures: with several
                                // fiches a failure reads as partly completed, with a single fiche
                                // it reads as failed.
                                if (returnList.Count > 1)
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Fiş transfer işlemi bazı fişlerin dışında tamamlandı.");
                                    else
                                        sData.ShortMessage($"Tüm fişlerin transfer işlemi başarıyla tamamlandı.");
                                }
                                else
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Fiş transferi başarısız.");
                                    else
                                        sData.ShortMessage($"Fiş transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception inside the loop or the file transfer stops the
                                // rest of the list; fiches already processed keep the local
                                // updates made for them, and only a generic message is shown.
                                isCompleted = true;
                                sData.ShortMessage("Fiş(ler) transfer edilemedi.");
                            }
                        }
                        else
                        {
                            // Nothing pending for this kind after the refresh, so the loop ends
                            // with neither posting nor the file transfer.
                            isCompleted = true;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Same flow as FicheTransfer for order delivery fiches, but with no customer card step: it
        /// refreshes, posts each fiche with SaveFiche, writes the result back through
        /// OrderDeliveryLocalDB and ends with a Customer file transfer.
        /// </summary>
        async Task DeliveryFicheTransfer()
        {
            using (var DeliveryDB = new OrderDeliveryLocalDB())
            using (var cCard = new wCustomerManager())
            using (var service = new FicheService())
            using (var fm = new wFicheManager())
            {
                if (!await sData.isServerConnected())
                {
                    sData.ShortMessage("Sunucu bağlatısı sağlanamadı.");
                    return;
                }
                bool isCompleted = false;
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Progress("Transfer"))
                {
                    while (!isCompleted && dlg.PercentComplete < 100)
                    {
                        dlg.PercentComplete = 0;
                        dlg.Title = "Hazırlanıyor.";
                        // Reloads every list so _OrderDeliveryList reflects the delivery table at
                        // this moment rather than at tap time.
                        GetUntransfrerredFiche();

                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        // There is only one list for this method, so no type selection is needed
                        // and an empty list ends the loop through the else branch.
                        var returnList = _OrderDeliveryList;
                        dlg.PercentComplete = 10;
                        if (returnList != null && returnList.Count > 0)
                        {
                            dlg.Title = "Sipariş teslimat fişleri transfer ediliyor.";
                            // Same 80 percent split as FicheTransfer: 4 fiches give 20 each, so
                            // progress reads 20, 40, 60, 80 and then 90.
                            int Carpan = 80 / returnList.Count;

                            try
                            {
                                bool hasError = false;
                                for (int i = 0; i < returnList.Count; i++)
                                {
                                    var Fiche = returnList[i];
                                    var saveResult = await service.SaveFiche(Fiche);
                                    if (saveResult.IsSucceeded)
                                    {
                                        var ficheTemp = Fiche.FicheHeader;
                                        ficheTemp.STATUS = 3;
                                        ficheTemp.TRANSFER_ERROR = "";
                                        var deserializeTempFiche = JsonConvert.DeserializeObject<eTempFiche>(saveResult.ReturnData.ToString());
                                        ficheTemp.DORLARIA_REC_REFNO = deserializeTempFiche.DORLARIA_REC_REFNO;
                                        ficheTemp.DOCUMENT_NUMBER = deserializeTempFiche.DOCUMENT_NUMBER;
                                        ficheTemp.TIME = deserializeTempFiche.TIME;
                                        DeliveryDB.UpdateFiche(ficheTemp, out eOperationResult<eTempFiche> updateResult);
                                    }
                                    else
                                    {
                                        // On failure the header is updated in place through
                                        // Fiche.FicheHeader; the error text is saved and STATUS is
                                        // left unchanged.
                                        Fiche.FicheHeader.TRANSFER_ERROR = saveResult.Message;
                                        DeliveryDB.UpdateFiche(Fiche.FicheHeader, out eOperationResult<eTempFiche> updateResult);
                                        hasError = true;
                                        await DisplayAlert("HATA !.", $"CARİ : {Fiche.FicheHeader.CUSTOMERNAME}" + "\nHATA : " + saveResult.Message, "Tamam");
                                    }
                                    dlg.PercentComplete = (i + 1) * Carpan;
                                }

                                dlg.PercentComplete = 90;
                                // The Customer file transfer runs after the loop even when some
                                // delivery fiches were refused.
                                await fm.FileTransfer(new List<string>() { "Customer" }, false);
                                dlg.PercentComplete = 100;
                                isCompleted = true;
                                if (returnList.Count > 1)
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Fiş transfer işlemi bazı fişlerin dışında tamamlandı.");
                                    else
                                        sData.ShortMessage($"Tüm fişlerin transfer işlemi başarıyla tamamlandı.");
                                }
                                else
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Fiş transferi başarısız.");
                                    else
                                        sData.ShortMessage($"Fiş transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                            catch (Exception ex)
                            {
                                isCompleted = true;
                                sData.ShortMessage("Fiş(ler) transfer edilemedi.");
                            }
                        }
                        else
                        {
                            isCompleted = true;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Posts the pending stock fiches of one type code and writes each server result back to
        /// the stock fiche table. Unlike FicheTransfer it has no customer card step and does not
        /// reload the lists; it uses _CountList or _WarehouseList as loaded by the last
        /// GetUntransfrerredFiche call.
        /// </summary>
        async Task StockFicheTransfer(int Type)
        {
            using (var StockFicheDB = new StockFicheLocalDB())
            using (var service = new FicheService())
            using (var fm = new wFicheManager())
            {
                if (!await sData.isServerConnected())
                {
                    sData.ShortMessage("Sunucu bağlatısı sağlanamadı.");
                    return;
                }
                bool isCompleted = false;
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Progress("Transfer"))
                {
                    while (!isCompleted && dlg.PercentComplete < 100)
                    {
                        dlg.PercentComplete = 0;
                        dlg.Title = "Fişler transfer için hazırlanıyor.";

                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        // CountType is tested first; any type code other than the two fields gives
                        // null.
                        var returnList = Type == CountType ? _CountList : Type == WarehouseType ? _WarehouseList : null;
                        dlg.PercentComplete = 10;

                        if (returnList != null && returnList.Count > 0)
                        {
                            dlg.Title = Type == CountType ? "Sayım fişleri transfer ediliyor." : Type == WarehouseType ? "Depo fişleri transfer ediliyor." : "";

                            // Same split as the other methods: 8 stock fiches give 10 each, so
                            // progress reads 10, 20 and so on up to 80 before 90.
                            int Carpan = 80 / returnList.Count;

                            try
                            {
                                bool hasError = false;
                                for (int i = 0; i < returnList.Count; i++)
                                {
                                    var Fiche = returnList[i];
                                    // Stock fiches use SaveStockFiche and the StockFiche part of
                                    // the record instead of FicheHeader.
                                    var saveResult = await service.SaveStockFiche(Fiche);
                                    if (saveResult.IsSucceeded)
                                    {
                                        var ficheTemp = Fiche.StockFiche;
                                        ficheTemp.STATUS = 3;
                                        ficheTemp.TRANSFER_ERROR = "";
                                        // The reply is parsed as eTempStockFiche; only the
                                        // reference number and document number are copied, with no
                                        // TIME step here.
                                        var deserializeTempFiche = JsonConvert.DeserializeObject<Model.lorlarixProcess.Stock.eTempStockFiche>(saveResult.ReturnData.ToString());
                                        ficheTemp.DORLARIA_REC_REFNO = deserializeTempFiche.DORLARIA_REC_REFNO;
                                        ficheTemp.DOCUMENT_NUMBER = deserializeTempFiche.DOCUMENT_NUMBER;
                                        StockFicheDB.UpdateFiche(ficheTemp, out eOperationResult<Model.lorlarixProcess.Stock.eTempStockFiche> updateResult);
                                    }
                                    else
                                    {
                                        var ficheTemp = Fiche.StockFiche;
                                        ficheTemp.TRANSFER_ERROR = saveResult.Message;
                                        StockFicheDB.UpdateFiche(ficheTemp, out eOperationResult<Model.lorlarixProcess.Stock.eTempStockFiche> updateResult);

                                        hasError = true;
                                        // The alert labels the failing fiche with its customer
                                        // code instead of a customer name.
                                        await DisplayAlert("HATA !.", $"FİŞ : {Fiche.StockFiche.CUSTOMERCODE}" + "\nHATA : " + saveResult.Message, "Tamam");
                                    }
                                    dlg.PercentComplete = (i + 1) * Carpan;
                                }

                                dlg.PercentComplete = 90;
                                // For the count type no file transfer follows, so progress goes
                                // straight from 90 to 100.
                                if (Type == WarehouseType)//DEPO TRANSFERİ SONUNDA İSE STOK GELSİN 
                                    await fm.FileTransfer(new List<string>() { "Stock" }, false);
                                dlg.PercentComplete = 100;
                                isCompleted = true;
                                if (returnList.Count > 1)
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Fiş transfer işlemi bazı fişlerin dışında tamamlandı.");
                                    else
                                        sData.ShortMessage($"Tüm fişlerin transfer işlemi başarıyla tamamlandı.");
                                }
                                else
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Fiş transferi başarısız.");
                                    else
                                        sData.ShortMessage($"Fiş transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                            catch (Exception ex)
                            {
                                isCompleted = true;
                                sData.ShortMessage("Fiş(ler) transfer edilemedi.");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends pending collections and records each result in the collection table. After the
        /// customer card step it reloads only _CollectionList, not the whole page, so the other
        /// labels are refreshed by the tap handler after this method returns.
        /// </summary>
        async Task CollectionTransfer()
        {
            using (var FicheDB = new FicheLocalDB())
            using (var cCard = new wCustomerManager())
            using (var service = new FicheService())
            using (var fm = new wFicheManager())
            using (var CollectionDB = new CollectionLocalDB())
            {
                if (!await sData.isServerConnected())
                {
                    sData.ShortMessage("Sunucu bağlatısı sağlanamadı.");
                    return;
                }
                bool isCompleted = false;
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Progress("Transfer"))
                {
                    while (!isCompleted && dlg.PercentComplete < 100)
                    {
                        dlg.PercentComplete = 0;
                        dlg.Title = "Cari kartlar kontrol ediliyor.";
                        // As in FicheTransfer, a failed card transfer is shown and the collections
                        // are still posted.
                        var customerTransferResult = await cCard.transferCustomerCard();
                        if (!customerTransferResult.IsSucceeded)
                        {
                            await DisplayAlert("HATA !.", customerTransferResult.Message, "Tamam");
                        }
                        // The loop below iterates this reloaded list; the field is overwritten, so
                        // the tap-time list is no longer used.
                        _CollectionList = CollectionDB.CollectionListWilBeSaved();

                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        dlg.PercentComplete = 10;
                        if (_CollectionList != null && _CollectionList.Count > 0)
                        {
                            dlg.Title = "Tahsilat fişleri transfer ediliyor.";
                            // 2 collections give Carpan 40, so progress goes 40, 80 and then 90.
                            int Carpan = 80 / _CollectionList.Count;

                            try
                            {
                                bool hasError = false;
                                for (int i = 0; i < _CollectionList.Count; i++)
                                {
                                    var Fiche = _CollectionList[i];
                                    var saveResult = await service.SaveCollection(Fiche);
                                    if (saveResult.IsSucceeded)
                                    {
                                        var ficheTemp = Fiche.FicheHeader;
                                        // Collections are marked STATUS 2 on success, not 3 as
                                        // fiches are, and take MIKROREC_REFNO instead of
                                        // DORLARIA_REC_REFNO from the reply.
                                        ficheTemp.STATUS = 2;
                                        ficheTemp.TRANSFER_ERROR = "";
                                        var deserializeTempFiche = JsonConvert.DeserializeObject<Model.lorlarixProcess.Collection.eCollectionFiche>(saveResult.ReturnData.ToString());
                                        ficheTemp.MIKROREC_REFNO = deserializeTempFiche.MIKROREC_REFNO;
                                        ficheTemp.DOCUMENT_NUMBER = deserializeTempFiche.DOCUMENT_NUMBER;
                                        // The outcome of CollectionDB.Update is not checked, so
                                        // hasError reflects only the server response.
                                        CollectionDB.Update(ficheTemp);
                                    }
                                    else
                                    {
                                        var ficheTemp = Fiche.FicheHeader;
                                        ficheTemp.TRANSFER_ERROR = saveResult.Message;
                                        // A refused collection keeps its STATUS and gets the
                                        // server's message as TRANSFER_ERROR.
                                        CollectionDB.Update(ficheTemp);

                                        hasError = true;
                                        // The customer name comes from CUSTOMER_NAME, the
                                        // collection header's own field.
                                        await DisplayAlert("HATA !.", $"CARİ : {Fiche.FicheHeader.CUSTOMER_NAME}" + "\nHATA : " + saveResult.Message, "Tamam");
                                    }
                                    dlg.PercentComplete = (i + 1) * Carpan;
                                }

                                dlg.PercentComplete = 90;
                                await fm.FileTransfer(new List<string>() { "Customer" }, false);
                                dlg.PercentComplete = 100;
                                isCompleted = true;
                                if (_CollectionList.Count > 1)
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Tahsilat transfer işlemi bazı fişlerin dışında tamamlandı.");
                                    else
                                        sData.ShortMessage($"Tüm tahsilatların transfer işlemi başarıyla tamamlandı.");
                                }
                                else
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Tahsilat transferi başarısız.");
                                    else
                                        sData.ShortMessage($"Tahsilat transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                            catch (Exception ex)
                            {
                                isCompleted = true;
                                // The message names collections specifically, unlike the generic
                                // text of the fiche methods.
                                sData.ShortMessage("Tahsilat fişleri transfer edilemedi.");
                            }
                        }
                        else
                        {
                            isCompleted = true;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Sends pending visits after the customer card step and marks each accepted visit with
        /// Status 2 in the visit table. A refused visit only sets hasError, with no stored error
        /// text and no alert, and no file transfer follows the loop.
        /// </summary>
        async Task VisitTransfer()
        {
            using (var VisitDB = new VisitLocalDB())
            using (var cCard = new wCustomerManager())
            using (var service = new VisitService())
            using (var fm = new wVisitManager())
            {
                if (!await sData.isServerConnected())
                {
                    sData.ShortMessage("Sunucu bağlatısı sağlanamadı.");
                    return;
                }
                bool isCompleted = false;
                using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Progress("Transfer"))
                {
                    while (!isCompleted && dlg.PercentComplete < 100)
                    {
                        dlg.PercentComplete = 0;
                        dlg.Title = "Cari kartlar kontrol ediliyor.";
                        var customerTransferResult = await cCard.transferCustomerCard();
                        if (!customerTransferResult.IsSucceeded)
                        {
                            await DisplayAlert("HATA !.", customerTransferResult.Message, "Tamam");
                        }
                        // Reloads only _VisitList after the card step; the loop below iterates
                        // this fresh list.
                        _VisitList = VisitDB.VisitListWilBeSaved();

                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        dlg.PercentComplete = 10;
                        if (_VisitList != null && _VisitList.Count > 0)
                        {
                            dlg.Title = "Ziyaret fişleri transfer ediliyor.";
                            // Same split as the others: 5 visits give 16 each, so the last step
                            // reads 80 before the jump to 100.
                            int Carpan = 80 / _VisitList.Count;

                            try
                            {
                                bool hasError = false;
                                for (int i = 0; i < _VisitList.Count; i++)
                                {
                                    var visitFiche = _VisitList[i];
                                    var saveResult = await service.SaveVisit(visitFiche);
                                    if (saveResult.IsSucceeded)
                                    {
                                        eVisit temp = visitFiche;
                                        // Accepted visits get Status 2 and are written back; the
                                        // outcome in result is not read.
                                        temp.Status = 2;
                                        VisitDB.Update(temp, out eOperationResult<eVisit> result);
                                    }
                                    else
                                    {
                                        // A refused visit is not written back, so its local record
                                        // is left untouched and only the summary message reflects
                                        // the failure.
                                        hasError = true;
                                    }
                                    dlg.PercentComplete = (i + 1) * Carpan;
                                }

                                // With no file transfer after the loop, progress goes from the
                                // last loop value straight to 100.
                                dlg.PercentComplete = 100;
                                isCompleted = true;
                                if (_VisitList.Count > 1)
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Ziyaret transfer işlemi bazı fişlerin dışında tamamlandı.");
                                    else
                                        sData.ShortMessage($"Tüm ziyaretlerin transfer işlemi başarıyla tamamlandı.");
                                }
                                else
                                {
                                    if (hasError)
                                        sData.ShortMessage($"Ziyaret transferi başarısız.");
                                    else
                                        sData.ShortMessage($"Ziyaret transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                            catch (Exception ex)
                            {
                                isCompleted = true;
                                sData.ShortMessage("Ziyaret fişleri transfer edilemedi.");
                            }
                        }
                        else
                        {
                            isCompleted = true;
                        }
                    }
                }

            }
        }
    }
}
