/*
 * Manages stock fiches on the device: it creates a temporary fiche in the local database, makes it
 * the active fiche and opens its page, then builds, checks and saves the lines entered against it.
 * Fiche lists and single fiches come from the server, the local database or both, depending on
 * sData.LocalDb.UsageType. Everything depends on shared state in sData: the active user's general
 * settings and authorizations, and the active fiche set by SetTempStockFiche. Line preparation
 * reads that state and fails until a fiche is active. Barcode scans go through
 * GetSeriallyItemLine, which feeds PrepareTempLine and PrepareTempLineForSave, and the caller then
 * persists the result with SaveSeriallyRecord.
 */
using SoldaVel.EntityMain.CreateSQLITE;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.TransferManager;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Worker.Stock;
using Newtonsoft.Json;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Worker.Fiche
{
    public class wStockFicheManager : WorkerBase
    {
        /// <summary>
        /// Builds the fiche record through its own StockFicheLocalDB without inserting it. On
        /// failure it shows the result message and still returns what PrepareStockFiche gave back.
        /// SetTempStockFiche treats a null return as the failure signal.
        /// </summary>
        private eTempStockFiche PrepareTempStockFiche(eTempFicheParameters Parameters)
        {
            eTempStockFiche stockFiche = null;
            using (var SFM = new StockFicheLocalDB())
            {
                stockFiche = SFM.PrepareStockFiche(Parameters, out eOperationResult<eTempStockFiche> Result);
                if (!Result.IsSucceeded)
                {
                    sData.ShortMessage(Result.Message);
                }
            }
            return stockFiche;
        }

        /// <summary>
        /// Prepares, inserts and activates a new fiche, then pushes its page. The busy indicator is
        /// hidden only on the failure paths. On success this method leaves it untouched.
        /// </summary>
        public async void SetTempStockFiche(INavigation Navigation, SfBusyIndicator indicator, int _PageSource, eTempFicheParameters _Parameters)
        {
            using (var FicheManager = new StockFicheLocalDB())
            {
                // PrepareTempStockFiche opens a second StockFicheLocalDB of its own, separate from
                // FicheManager, and its message has already been shown when it returns null.
                eTempStockFiche stockFiche = PrepareTempStockFiche(_Parameters);
                if (stockFiche != null)
                {
                    FicheManager.InsertFiche(stockFiche, out eOperationResult<eTempStockFiche> Result);
                    if (Result.IsSucceeded)
                    {
                        // The active fiche must be set before the page opens, because
                        // PrepareTempLine and PrepareTempLineForSave read sData.ActiveFiche and
                        // return Failed while it is null.
                        sData.SetStockActiveFiche(stockFiche, _Parameters);
                        await Navigation.PushAsync(new Views.Stock.StockFiche.pageStockFiche(stockFiche), true);
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        sData.LongMessage(Result.Message);
                    }
                }
                else
                {
                    sData.hideIndicator(indicator);
                }
            }
        }

        /// <summary>
        /// Returns null when nothing could be loaded: the server is unreachable in mode 0, the
        /// service result is not successful in mode 0 or 2, or UsageType is outside 0 to 2.
        /// </summary>
        public async Task<List<eTempStockFiche>> FicheList(eTempFicheParameters Parameters)
        {
            List<eTempStockFiche> ficheList = null;
            eOperationResult<List<eTempStockFiche>> Result;

            switch (sData.LocalDb.UsageType)
            {
                // Sunucu
                case 0:
                    if (await sData.isServerConnected())
                    {
                        using (var FSM = new FicheService())
                        {
                            Result = await FSM.StockFicheList(Parameters);

                            if (Result.IsSucceeded)
                            {
                                // ReturnData arrives as an untyped object, so it is turned back
                                // into JSON text with ToString and deserialized into the list
                                // type.
                                ficheList = JsonConvert.DeserializeObject<List<eTempStockFiche>>(Result.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;

                // Local
                case 1:
                    using (var LFM = new StockFicheLocalDB())
                    {
                        ficheList = LFM.GetStockFicheList(Parameters);
                    }
                    break;

                // Hybrid
                case 2:
                    // Hybrid mode uses the local database only when there is no server connection.
                    // If the server is reachable but the call fails, there is no local fallback
                    // and null is returned.
                    if (await sData.isServerConnected())
                    {
                        using (var FSM = new FicheService())
                        {
                            Result = await FSM.StockFicheList(Parameters);

                            if (Result.IsSucceeded)
                            {
                                ficheList = JsonConvert.DeserializeObject<List<eTempStockFiche>>(Result.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        using (var LFM = new StockFicheLocalDB())
                        {
                            ficheList = LFM.GetStockFicheList(Parameters);

                            sData.ShortMessage("Offline çalışıyorsunuz.");
                        }
                    }
                    break;
            }

            return ficheList;
        }

        /// <summary>
        /// Uses the same three-way dispatch as FicheList but returns a single STOCKFICHE. The
        /// server call receives the whole Parameters object, while the local lookup uses only
        /// Parameters.RefNo.
        /// </summary>
        public async Task<STOCKFICHE> GetStockFiche(eTempFicheParameters Parameters)
        {
            STOCKFICHE fiche = null;
            eOperationResult<STOCKFICHE> siframe = null;

            switch (sData.LocalDb.UsageType)
            {
                // Sunucu
                case 0:
                    if (await sData.isServerConnected())
                    {
                        using (var FSM = new FicheService())
                        {
                            siframe = await FSM.GetStockFICHE(Parameters);

                            if (siframe.IsSucceeded)
                            {
                                fiche = JsonConvert.DeserializeObject<STOCKFICHE>(siframe.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;

                // Local
                case 1:
                    using (var LFM = new StockFicheLocalDB())
                    {
                        fiche = LFM.GetStockFICHE(Parameters.RefNo);
                    }
                    break;

                // Hybrid
                case 2:
                    if (await sData.isServerConnected())
                    {
                        using (var FSM = new FicheService())
                        {
                            siframe = await FSM.GetStockFICHE(Parameters);

                            if (siframe.IsSucceeded)
                            {
                                fiche = JsonConvert.DeserializeObject<STOCKFICHE>(siframe.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        using (var LFM = new StockFicheLocalDB())
                        {
                            fiche = LFM.GetStockFICHE(Parameters.RefNo);

                            sData.ShortMessage("Offline çalışıyorsunuz.");
                        }
                    }
                    break;
            }

            return fiche;
        }

        /// <summary>
        /// Seeds a new line from a stock card. The checks run in order, and the first missing item
        /// (general settings, then active fiche) sets Result to Failed and returns null. Warehouse
        /// and source always come from the active fiche, not the card.
        /// </summary>
        public eTempStockLine PrepareTempLine(eStockCard Card, bool addQuickItem, out eOperationResult<eTempStockLine> Result)
        {
            eTempStockLine tl = new eTempStockLine();
            if (sData.ActiveUser.GeneralSettings == null)
            {
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Genel Ayarlar",
                    "Genel ayarlara ulaşılamadı.");
                return null;
            }
            if (sData.ActiveFiche == null)
            {
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Aktif Fiş",
                    "İşlem yapılacak aktif fiş bilgisi bulunamadı.");
                return null;
            }

            // Takes the first price entry, or 0 when the card has no prices. For example, entries
            // of 12.5 and 10 give a line price of 12.5.
            tl.PRICE = Card.Price == null || Card.Price.Count == 0 ? 0 : Card.Price[0].PRICE;
            tl.STOCK_CODE = Card.CODE;
            tl.STOCK_NAME = Card.NAME;
            // Null unit and barcode become empty strings. PrepareTempLineForSave reads
            // BARCODE.Length, so a line built here always passes that step.
            tl.UNIT_NAME = Card.UNIT1NAME ?? "";
            tl.BARCODE = Card.BARCODE ?? "";
            tl.LINEEXP = "";
            tl.SOURCE_ = sData.ActiveFiche.Source;
            tl.SOURCEWAREHOUSENO = sData.ActiveFiche.WarehouseNR;
            Result = new eOperationResult<eTempStockLine>(eOperationResultType.Succeeded, "", "Hazırlandı.");
            return tl;
        }

        /// <summary>
        /// Validates a line and returns a new copy ready to save. Every failure returns ReturnData
        /// null. A success can still carry IsWarning and WarningMessage when the stock balance is
        /// short but the settings only warn.
        /// </summary>
        public async Task<eOperationResult<eTempStockLine>> PrepareTempLineForSave(eTempStockLine e,
            bool _isUpdate)
        {
            eOperationResult<eTempStockLine> Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "", "");

            double Price = 0;
            double Amount = 0;
            double VATMatrah = 0;

            bool isWarning = false;
            string WarningMessage = "";

            eGeneralSettings general = sData.ActiveUser.GeneralSettings;
            eAuthorization authorizations = sData.ActiveUser.AuthorizationDetail;

            // Settings, authorizations and the active fiche are checked in that order.
            // Authorizations are required here even though nothing below reads them.
            if (general == null)
            {
                return new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Genel Ayarlar", "Genel parametrelere ulaşılamadı.") { ReturnData = null };
            }
            if (authorizations == null)
            {
                return new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Kullanıcı yetkileri", "Kullanıcı yetkilerine ulaşılamadı.") { ReturnData = null };
            }
            eActiveFiche activeFiche = sData.ActiveFiche;
            if (activeFiche == null)
            {
                return new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Aktif Fiş", "İşlem yapılacak fiş bilgisine ulaşılamadı.") { ReturnData = null };
            }
            // Zero or negative quantities are rejected before any balance lookup runs.
            Amount = e.AMOUNT;
            if (Amount <= 0)
            {
                return new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Ürün Miktarı", "Ürün miktarı girilmemiş.") { ReturnData = null };
            }
            Price = e.PRICE;


            int PURCHASEORSALES = activeFiche.PurchaseOrSales;

            double newAmount = Amount;

            // Only fiches whose PurchaseOrSales is 1 get a stock balance check. Every other value
            // skips straight to building the line.
            if (PURCHASEORSALES == 1)
            {
                double listAmount = 0;
                double total = 0;
                using (var ficheManager = new FicheLocalDB())
                {
                    using (var stockManager = new wStockManager())
                    {
                        // For a new line, total adds the quantity of this stock code already in
                        // the list. For example, 3 listed plus 2 new gives 5. For an update, the
                        // line's own amount is the whole total, because that amount already
                        // includes the earlier quantity.
                        if (_isUpdate == false)
                        {
                            listAmount = ficheManager.totalAmountInList(e.STOCK_CODE);
                            total = listAmount + newAmount;
                        }
                        else
                        {
                            listAmount = 0;
                            total = listAmount + newAmount;
                        }

                        eStockBalanceSP sp = new eStockBalanceSP();
                        sp.StockCode = e.STOCK_CODE;
                        sp.WarehouseNumber = e.SOURCEWAREHOUSENO;
                        sp.NegativeBalanceControlType = 0;

                        // The balance is looked up for the line's source warehouse, not the active
                        // fiche's warehouse, although PrepareTempLine fills both with the same
                        // value.
                        eStockBalance stockBalance = await stockManager.GetItemWarehouseBalance(sp);

                        // If no balance record comes back, the check is skipped and the line is
                        // accepted.
                        if (stockBalance != null)
                        {
                            // For example, a balance of 4 with a total of 5 reports an excess of
                            // 1. A NegativeBalCont of 1 rejects the line, 2 records a warning and
                            // continues, and any other value lets the line through silently.
                            if (stockBalance.BALANCE < total)
                            {
                                switch (general.NegativeBalCont)
                                {
                                    case 1:
                                        return new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "Ürün Bakiyesi",
                                           "Ürün bakiyesi yetersiz.\n(Bakiye : " + stockBalance.BALANCE
                                           + ") \n(Fazla Miktar : " + (total - stockBalance.BALANCE) + ")") { ReturnData = null };

                                    case 2:
                                        isWarning = true;
                                        WarningMessage += "Ürün bakiyesi yetersiz.\n(Bakiye : " + stockBalance.BALANCE
                                            + ") \n(Fazla Miktar : " + (total - stockBalance.BALANCE) + ")";
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // The same product feeds both TOTAL and VATMATRAH, with no discount or VAT applied
            // here. For example, a price of 2.5 and an amount of 4 give 10 for both fields.
            VATMatrah = Price * Amount;
            // Builds a new object, so the incoming line e is not changed. LINETYPE is fixed at 0,
            // and FICHE_ID and SOURCE_ come from the active fiche rather than from e.
            eTempStockLine newOrUpdatedLineandTotal = new eTempStockLine()
            {
                ID = e.ID,
                LINETYPE = 0,
                LINE_NUMBER = e.LINE_NUMBER,
                FICHE_ID = activeFiche.FicheID,
                SOURCE_ = activeFiche.Source,
                STOCK_CODE = e.STOCK_CODE,
                STOCK_NAME = e.STOCK_NAME,
                PURCHASEORSALES = PURCHASEORSALES,

                UNIT_NAME = e.UNIT_NAME,
                BARCODE = e.BARCODE.Length >= 17 ? e.BARCODE.Substring(0, 17) : e.BARCODE,

                AMOUNT = Amount,
                PRICE = Price,
                TOTAL = VATMatrah,
                LINEEXP = e.LINEEXP,

                VATMATRAH = VATMatrah,
                SOURCEWAREHOUSENO = e.SOURCEWAREHOUSENO,
                SOURCE_WAREHOUSENAME = e.SOURCE_WAREHOUSENAME,

                TRACKTYPE = e.TRACKTYPE,
                SERIAL_NUMBERS = e.SERIAL_NUMBERS,
                ITEM_SIZE = e.ITEM_SIZE,
                ITEM_SIZE_VALUE = e.ITEM_SIZE_VALUE,
                ITEM_WEIGHT = e.ITEM_WEIGHT,
                ITEM_WEIGHT_VALUE = e.ITEM_WEIGHT_VALUE

            };

            return new eOperationResult<eTempStockLine>(eOperationResultType.Succeeded, "TempLine", "Satır başarıyla hazırlandı")
            {
                ReturnData = newOrUpdatedLineandTotal,
                IsWarning = isWarning,
                WarningMessage = WarningMessage
            };
        }

        /// <summary>
        /// Copies each price field into a new eStockPrice, so the copy can be edited without
        /// touching tPrice.
        /// </summary>
        private eStockPrice StockPrice(eStockPrice tPrice)
        {
            eStockPrice stockPrice = new eStockPrice();
            stockPrice.BEGDATE = tPrice.BEGDATE;
            stockPrice.LISTNO = tPrice.LISTNO;
            stockPrice.LISTNAME = tPrice.LISTNAME;
            stockPrice.CURRENCY = tPrice.CURRENCY;
            stockPrice.CURRENCY_NAME = tPrice.CURRENCY_NAME;
            stockPrice.ENDDATE = tPrice.ENDDATE;
            stockPrice.LISTNAME = tPrice.LISTNAME;
            stockPrice.PRICE = tPrice.PRICE;
            stockPrice.UNIT1NAME = tPrice.UNIT1NAME;
            stockPrice.VAT_INC = tPrice.VAT_INC;
            stockPrice.STOCKCODE = tPrice.STOCKCODE;
            stockPrice.STOCKNAME = tPrice.STOCKNAME;
            stockPrice.NEWPRICE = tPrice.NEWPRICE;
            stockPrice.DISCOUNTCODE = tPrice.DISCOUNTCODE;
            stockPrice.DISCOUNT1RATE = tPrice.DISCOUNT1RATE;
            stockPrice.DISCOUNT2RATE = tPrice.DISCOUNT2RATE;
            stockPrice.DISCOUNT3RATE = tPrice.DISCOUNT3RATE;
            stockPrice.DISCOUNT4RATE = tPrice.DISCOUNT4RATE;
            stockPrice.DISCOUNT5RATE = tPrice.DISCOUNT5RATE;
            stockPrice.DISCOUNT6RATE = tPrice.DISCOUNT6RATE;

            return stockPrice;
        }

        /// <summary>
        /// Sends the company, the module names and the active user to TransferDatabase along with
        /// the value 90. The outcome is shown only when showMessage is true and is otherwise
        /// discarded.
        /// </summary>
        public async Task FileTransfer(List<string> Modules, bool showMessage)
        {
            using (TransferFile fs = new TransferFile())
            {
                eDataTransfer eTransferData = new eDataTransfer();
                eTransferData.Company = sData.Company;
                eTransferData.ModuleName = Modules;
                eTransferData.User = sData.ActiveUser;
                eOperationResult<eDataTransfer> tResult = await fs.TransferDatabase(eTransferData, 90);
                if (showMessage)
                {
                    if (!tResult.IsSucceeded)
                    {
                        sData.ShortMessage("Sunucu iletişim hatası..Bilgiler güncellenemedi.");
                    }
                    else
                    {
                        sData.ShortMessage("Veriler güncellendi..");
                    }
                }
            }
        }

        #region metods

		/// <summary>
		/// Handles one barcode scan on a thread-pool task and expects an active fiche. It finds the
		/// stock card, then either adds DefaultAmount to the fiche's existing line for that stock
		/// code or prepares a new line with DefaultAmount. Finally it runs the result through
		/// PrepareTempLineForSave. Nothing is saved here.
		/// </summary>
		public Task<eOperationResult<eTempStockLine>> GetSeriallyItemLine(string BarcodeCode, double DefaultAmount)
        {
            return Task.Run(async () =>
            {
                eActiveFiche activeFiche = sData.ActiveFiche;
                eTempStockLine tempLine = null;
                bool isUpdate = true;
                using (var stockDB = new StockLocalDB())
                {
                    using (var ficheDB = new StockFicheLocalDB())
                    {
                        eStockCard stockCard = await stockDB.GetStockCardByBarcode(BarcodeCode);

                        // An unknown barcode fails with the scanned code in the message, and no
                        // line is prepared.
                        if (stockCard == null)
                        {
                            return new eOperationResult<eTempStockLine>(
                                eOperationResultType.Failed,
                                "Ürün Bulunamadı. [ " + BarcodeCode +" ]");
                        }

                        // Existing lines are matched by fiche ID and stock code, so repeated scans
                        // of one product add up on a single line instead of creating duplicates.
                        tempLine = ficheDB.GetLine(activeFiche.FicheID, stockCard.CODE);
                        if (tempLine == null)
                        {
                            eOperationResult<eTempStockLine> prepResult;
                            tempLine = PrepareTempLine(stockCard, false, out prepResult);
                            isUpdate = false;
                            if (!prepResult.IsSucceeded)
                            {
                                return new eOperationResult<eTempStockLine>(
                                    eOperationResultType.Failed,
                                    prepResult.Message);
                            }
                        }
                        // For example, an existing line of 3 and a DefaultAmount of 1 give 4.
                        // Because isUpdate is true, the balance check then compares 4 against
                        // stock, without adding the list quantity again.
                        tempLine.AMOUNT = isUpdate ? tempLine.AMOUNT + DefaultAmount : DefaultAmount;

                        return await PrepareTempLineForSave(tempLine, isUpdate);
                    }
                }
                
            });
        }

        /// <summary>
        /// Writes the line through AddOrUpdateStockFicheLine, where isUpdate chooses between
        /// updating and adding. The save result is returned unchanged, so failures show up only in
        /// that result.
        /// </summary>
        public Task<eOperationResult<eTempStockLine>> SaveSeriallyRecord(eTempStockLine TempLine, bool isUpdate)
        {
            return Task.Run(() =>
            {
                using (var ficheDB = new StockFicheLocalDB())
                {
                    ficheDB.AddOrUpdateStockFicheLine(TempLine, isUpdate, out eOperationResult<eTempStockLine> saveResult);
                    return saveResult;
                }
            });
        }
        #endregion
    }
}
