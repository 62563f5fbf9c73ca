/*
 * Manages the fiche workflow of the mobile client: preparing and storing a temporary fiche,
 * listing and loading fiches, changing status or deleting orders and offers, and building item
 * lines with currency, discount, balance and VAT data. PrepareTempFiche, FicheList and
 * GetFicheFromService branch on sData.LocalDb.UsageType, going to FicheService, to FicheLocalDB,
 * or choosing between them by whether sData.isServerConnected() reports a connection. The status,
 * delete, cancellation and common-fiche calls go to the server only. Shared state lives in sData:
 * the active user with its settings, authorization, warehouse and salesman, and the active fiche
 * that SetTempFiche stores through sData.SetActiveFiche. Line work needs that active fiche first,
 * then PrepareTempLine, then PrepareTempLineForSave; GetSeriallyItemLine chains those for a
 * scanned barcode, and SaveSeriallyRecord writes the result.
 */
using SoldaVel.EntityMain.Common.Discount;
using SoldaVel.EntityMain.Common.Order;
using SoldaVel.EntityMain.CreateSQLITE;
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.TransferManager;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Worker.Stock;
using Newtonsoft.Json;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace SoldaVel.Mobile.Worker.Fiche
{
    /// <summary>
    /// No fields are declared here; each method opens its own FicheService, FicheLocalDB,
    /// StockLocalDB, CurrencyLocalDB or wStockManager in a using block, so the only state carried
    /// between calls is what sits in sData.
    /// </summary>
    public class wFicheManager : WorkerBase
    {
        #region Fiche Alma Methodları
        /// <summary>
        /// Returns null on every failure path and on an unknown usage type, so callers can read
        /// null as "no fiche could be prepared"; SetTempFiche pops the page in that case.
        /// </summary>
        private async Task<eTempFiche> PrepareTempFiche(eTempFicheParameters Parameters)
        {
            // Stays null unless a service call succeeds with data or the local preparation returns
            // a fiche.
            eTempFiche Fiche = null;
            // Filled only through the out parameter of the local FicheLocalDB.PrepareTempFiche;
            // the server branches use their own serviceResult.
            eOperationResult<eTempFiche> result = null;

            switch (sData.LocalDb.UsageType)
            {
                //Online
                case 0:
                    // In online mode there is no local fallback: without a connection the method
                    // shows a message and returns null.
                    if (await sData.isServerConnected())
                    {
                        using (FicheService service = new FicheService())
                        {
                            eOperationResult<eTempFiche> serviceResult = await service.PrepareTempFiche(Parameters);
                            if (serviceResult.IsSucceeded)
                            {
                                // A successful call that carries no data returns null at once and
                                // shows no message, unlike a failed call.
                                if (serviceResult.ReturnData == null)
                                    return null;
                                // ReturnData is turned into JSON text with ToString and
                                // deserialized into eTempFiche; ROOT_USERCODE is then overwritten
                                // with the signed-in user's code whatever the server sent.
                                Fiche = JsonConvert.DeserializeObject<eTempFiche>(serviceResult.ReturnData.ToString());
                                Fiche.ROOT_USERCODE = sData.ActiveUser.SysUser.Code;
                            }
                            else
                            {
                                // On a failed call the server's own message is shown and Fiche
                                // stays null.
                                sData.ShortMessage(serviceResult.Message);
                            }
                        }
                    }
                    else
                    {
                        // A 50 ms pause comes before the fixed connection-failure message; Fiche
                        // stays null.
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;
                //Local
                case 1:
                    using (FicheLocalDB fiche = new FicheLocalDB())
                    {
                        // The local database builds the fiche and reports through the out result;
                        // its message is shown on failure, and whatever fiche it returned is still
                        // passed back.
                        Fiche = fiche.PrepareTempFiche(Parameters, out result);
                        if (result.IsSucceeded == false)
                        {
                            sData.ShortMessage(result.Message);
                        }
                    }
                    break;
                //Online Local Hibrid
                case 2:
                    //Eğer online ile bağlantı kurulabilirse
                    if (await sData.isServerConnected())
                    {
                        using (FicheService service = new FicheService())
                        {
                            // In hybrid mode only the connection check chooses the source: once
                            // the server is reachable, a failed service call shows its message and
                            // returns null without trying the local database.
                            eOperationResult<eTempFiche> serviceResult = await service.PrepareTempFiche(Parameters);
                            if (serviceResult.IsSucceeded)
                            {
                                if (serviceResult.ReturnData == null)
                                    return null;
                                // Same deserialization and ROOT_USERCODE stamping as the online
                                // branch, so both server paths give the caller the same shape.
                                Fiche = JsonConvert.DeserializeObject<eTempFiche>(serviceResult.ReturnData.ToString());
                                Fiche.ROOT_USERCODE = sData.ActiveUser.SysUser.Code;
                            }
                            else
                            {
                                sData.ShortMessage(serviceResult.Message);
                            }
                        }
                    }
                    else
                    {
                        using (FicheLocalDB fiche = new FicheLocalDB())
                        {
                            // Offline fallback of the hybrid mode; unlike FicheList it shows no
                            // offline notice here, only the local failure message if there is one.
                            Fiche = fiche.PrepareTempFiche(Parameters, out result);
                            if (result.IsSucceeded == false)
                            {
                                sData.ShortMessage(result.Message);
                            }
                        }
                    }
                    break;
                // Any UsageType other than 0, 1 or 2 touches no source and returns null without a
                // message.
                default:
                    break;
            }
            return Fiche;
        }
        /// <summary>
        /// Creates a fiche and opens it: PrepareTempFiche, insert into the local fiche table, six
        /// discount rows (zero or from the customer discount list), SetActiveFiche, then navigation
        /// to pageFiche. Declared async void, so the caller cannot await it or see its exceptions;
        /// it reports only through messages, the indicator and navigation.
        /// </summary>
        public async void SetTempFiche(INavigation Navigation, SfBusyIndicator indicator, eTempFicheParameters _Parameters)
        {
            // fm is opened before the fiche is prepared and kept for the insert, the optional
            // update and the discount insert that follow.
            using (FicheLocalDB fm = new FicheLocalDB())
            {
                //Temp Fiche oluşturuluyor.
                var Fiche = await PrepareTempFiche(_Parameters);
                // A null fiche means preparation failed and a message has already been shown by
                // PrepareTempFiche (or the server returned no data); the page is popped.
                if (Fiche != null)
                {
                    //Localdbde Ficheler tablosuna Eklendi.
                    eOperationResult<eTempFiche> ficheResult = null;
                    // The fiche must be stored locally before anything else, because the discount
                    // rows and the later line work look it up by Fiche.ID.
                    fm.InsertFiche(Fiche, out ficheResult);
                    // Only a successful insert continues; a failed insert hides the indicator and
                    // shows the database message.
                    if (ficheResult.IsSucceeded)
                    {
                        //LocalDBde Discount insert ediliyor.
                        List<eDiscount> listDiscount = new List<eDiscount>()
                        {
                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = 0 },
                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = 0 },
                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = 0 },
                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = 0 },
                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = 0 },
                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = 0 }
                        };

                        // Without a DISCOUNT_CODE the six zero-rate rows built above are kept and
                        // STATICDISCOUNT is left as it came.
                        if (!string.IsNullOrWhiteSpace(Fiche.DISCOUNT_CODE))
                        {
                            using (StockLocalDB sld = new StockLocalDB())
                            {
                                // The whole customer discount list is loaded and searched in
                                // memory; a null or empty list leaves the zero rows.
                                var allListDiscount = sld.GetStockCustomerDiscountList();
                                if (allListDiscount != null && allListDiscount.Count > 0)
                                {
                                    // The first entry whose DISCCUSTOMERCODE equals the fiche's
                                    // DISCOUNT_CODE wins; no match leaves the zero rows and no
                                    // static-discount flag.
                                    var currentDiscount = allListDiscount.FirstOrDefault(x => x.DISCCUSTOMERCODE == Fiche.DISCOUNT_CODE);
                                    if (currentDiscount != null)
                                    {
                                        // The six rows take DISCOUNT1RATE to DISCOUNT6RATE in
                                        // order, one row per DISC slot used on item lines.
                                        listDiscount = new List<eDiscount>()
                                        {
                                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = currentDiscount.DISCOUNT1RATE },
                                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = currentDiscount.DISCOUNT2RATE },
                                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = currentDiscount.DISCOUNT3RATE },
                                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = currentDiscount.DISCOUNT4RATE },
                                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = currentDiscount.DISCOUNT5RATE },
                                            new eDiscount(){ FICHE_ID = Fiche.ID, DISCPER = currentDiscount.DISCOUNT6RATE }
                                        };

                                        // STATICDISCOUNT and the string below are what
                                        // PrepareTempLine reads later to override the price-list
                                        // discounts of every new line on this fiche.
                                        Fiche.STATICDISCOUNT = true;
                                        // The six rates are formatted with N2 by
                                        // convertStringFromDouble and joined with '~' in slot
                                        // order; PrepareTempLine splits on '~' and reads positions
                                        // 0 to 5 back with convertDoubleFromString, so the order
                                        // and count of six must stay in step on both sides.
                                        Fiche.STATICDISCOUNTSTRING = $"{sData.convertStringFromDouble("N2", currentDiscount.DISCOUNT1RATE)}~{sData.convertStringFromDouble("N2", currentDiscount.DISCOUNT2RATE)}~{sData.convertStringFromDouble("N2", currentDiscount.DISCOUNT3RATE)}~{sData.convertStringFromDouble("N2", currentDiscount.DISCOUNT4RATE)}~{sData.convertStringFromDouble("N2", currentDiscount.DISCOUNT5RATE)}~{sData.convertStringFromDouble("N2", currentDiscount.DISCOUNT6RATE)}";

                                        eOperationResult<eTempFiche> ficheUpdateresult = null;
                                        // The fiche row was inserted before the discount lookup,
                                        // so the static-discount fields reach the local table only
                                        // through this update.
                                        fm.UpdateFiche(Fiche, out ficheUpdateresult);
                                    }
                                }
                            }
                        }
                        eOperationResult<eDiscount> discountResult = null;
                        // The discount rows are written after any update, with either the zero
                        // rates or the customer rates.
                        fm.InsertDiscount(listDiscount, out discountResult);

                        //Aktif ficheyi globale alıyoruz.
                        if (await sData.SetActiveFiche(Fiche, _Parameters))
                        {
                            // Navigation happens only if SetActiveFiche succeeds; a false result
                            // ends the method with the page stack unchanged and no message from
                            // here.
                            await Navigation.PushAsync(new Views.Fiche.pageFiche(Fiche), true);
                            // After pageFiche is pushed, the customer card list view is passed by
                            // its full type name to sData.RemoveNavigationPage.
                            sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Customers.CustomerCardList" });
                            return;
                        }
                    }
                    else
                    {
                        // The indicator is hidden only on this failure path within this method;
                        // the success path leaves it to other code.
                        sData.hideIndicator(indicator);
                        sData.LongMessage(ficheResult.Message);
                        return;
                    }
                }
                else
                {
                    // Leaves the current page when no fiche could be prepared.
                    await Navigation.PopAsync(true);
                }
            }
        }
        /// <summary>
        /// Returns the fiche list for the given parameters from the server, the local database, or
        /// either depending on the usage type and connection; null means nothing could be read.
        /// </summary>
        public async Task<List<eTempFiche>> FicheList(eTempFicheParameters Parameters)
        {
            List<eTempFiche> ficheList = null;
            eOperationResult<List<eTempFiche>> result = null;

            switch (sData.LocalDb.UsageType)
            {
                //Canlı
                case 0:
                    if (await sData.isServerConnected())
                    {
                        using (FicheService service = new FicheService())
                        {
                            // In online and hybrid-connected mode a failed service call returns
                            // null without a message, unlike PrepareTempFiche.
                            result = await service.FicheList(Parameters);
                            if (result.IsSucceeded)
                            {
                                // ReturnData is read as JSON text; on success it is expected to be
                                // non-null, since ToString is called on it directly.
                                ficheList = JsonConvert.DeserializeObject<List<eTempFiche>>(result.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;
                //Local
                case 1:
                    using (FicheLocalDB fiche = new FicheLocalDB())
                    {
                        // Local mode reads the list straight from FicheLocalDB with the same
                        // parameter object the service receives.
                        ficheList = fiche.GetFicheList(Parameters);
                    }
                    break;
                //Hibrid
                case 2:
                    if (await sData.isServerConnected())
                    {
                        using (FicheService service = new FicheService())
                        {
                            result = await service.FicheList(Parameters);
                            if (result.IsSucceeded)
                            {
                                ficheList = JsonConvert.DeserializeObject<List<eTempFiche>>(result.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        using (FicheLocalDB fiche = new FicheLocalDB())
                        {
                            ficheList = fiche.GetFicheList(Parameters);
                            // The offline notice is shown only in hybrid mode when the fallback is
                            // used; pure local mode shows nothing.
                            sData.ShortMessage("Offline çalışıyorsunuz.");
                        }
                    }
                    break;
                default:
                    break;
            }
            return ficheList;
        }

        /// <summary>
        /// Loads one fiche as a FICHE object, not the eTempFiche used by the local workflow; the
        /// server gets the whole parameter object while the local lookup uses only FicheSource and
        /// RefNo.
        /// </summary>
        public async Task<FICHE> GetFicheFromService(eTempFicheParameters Parameters)
        {
            FICHE fiche = null;
            eOperationResult<FICHE> result = null;
            switch (sData.LocalDb.UsageType)
            {
                //Canlı
                case 0:
                    if (await sData.isServerConnected())
                    {
                        using (FicheService service = new FicheService())
                        {
                            result = await service.GetFICHE(Parameters);
                            if (result.IsSucceeded)
                            {
                                // On a failed service call fiche stays null and no message is
                                // shown.
                                fiche = JsonConvert.DeserializeObject<FICHE>(result.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;
                //Local
                case 1:
                    using (FicheLocalDB ficheDB = new FicheLocalDB())
                    {
                        // The local record is found by FicheSource and RefNo only; other parameter
                        // fields play no part here.
                        fiche = ficheDB.GetFICHE(Parameters.FicheSource, Parameters.RefNo);
                    }
                    await Task.Delay(50);
                    // Unlike FicheList, pure local mode also shows the offline notice, after the
                    // lookup and whether or not a fiche was found.
                    sData.ShortMessage("Offline çalışıyorsunuz.");
                    break;
                //Hibrid
                case 2:
                    //Bağlantı kuruyorsa
                    if (await sData.isServerConnected())
                    {
                        using (FicheService service = new FicheService())
                        {
                            result = await service.GetFICHE(Parameters);
                            if (result.IsSucceeded)
                            {
                                fiche = JsonConvert.DeserializeObject<FICHE>(result.ReturnData.ToString());
                            }
                        }
                    }
                    else
                    {
                        using (FicheLocalDB ficheDB = new FicheLocalDB())
                        {
                            // Hybrid fallback uses the same FicheSource and RefNo lookup as local
                            // mode and also shows the offline notice.
                            fiche = ficheDB.GetFICHE(Parameters.FicheSource, Parameters.RefNo);
                        }
                        await Task.Delay(50);
                        sData.ShortMessage("Offline çalışıyorsunuz.");
                    }
                    break;
                default:
                    break;
            }
            return fiche;
        }
        #endregion

        #region Fiche Methodları
        /// <summary>
        /// Server only, whatever the usage type. A successful service call returns true; the bool
        /// carried in the result's data is not read. A failed call and a missing connection both
        /// return false with different messages, so false alone does not tell them apart.
        /// </summary>
        public async Task<bool> isFicheCancelled(eTempFicheParameters Parameters)
        {
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    eOperationResult<bool> result = await service.isFicheCancelled(Parameters);
                    if (result.IsSucceeded)
                        return true;
                    else
                    {
                        await Task.Delay(50);
                        // Shown when the server reports failure, then false is returned.
                        sData.ShortMessage("Dorlaria kayıtlarındaki fiş silinmemiş.");
                        return false;
                    }
                }
            }
            else
            {
                await Task.Delay(50);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return false;
            }
        }
        #endregion

        #region İşlem İptal || Kapat
        /// <summary>
        /// Sends the whole list of confirm or close entries in one server call. Every branch
        /// replaces resultInfo with a new result holding a fixed message, so the service's own
        /// message never reaches the caller, and a returned value is non-null unless an exception
        /// escapes.
        /// </summary>
        public async Task<eOperationResult<bool>> ChangeFicheStatus(List<eOrderConfirmOrClose> ProcessList)
        {
            eOperationResult<bool> resultInfo = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    resultInfo = await service.ChangeFicheStatus(ProcessList);
                    if (resultInfo.IsSucceeded)
                    {
                        // The service result is replaced even on success, so the caller sees only
                        // the fixed text and the succeeded or failed type.
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Succeeded, "İşlem başarıyla tamamlandı.");
                    }
                    else
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "İşlem başarısız.");
                    }
                }
            }
            else
            {
                // No connection gives a failed result instead of null, so callers can test
                // IsSucceeded without a null check.
                resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "Sunucu bağlantısı sağlanamadı.");
            }
            return resultInfo;
        }
        #endregion

        #region Siparişleri sil
        /// <summary>
        /// Deletes an order on the server by RefNo only; no local record is touched here. The
        /// service message is replaced by fixed text in both outcomes, and no connection yields a
        /// failed result rather than null.
        /// </summary>
        public async Task<eOperationResult<bool>> DeleteOrder(string RefNo)
        {
            eOperationResult<bool> resultInfo = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    resultInfo = await service.DeleteOrder(RefNo);
                    if (resultInfo.IsSucceeded)
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Succeeded, "İşlem başarıyla tamamlandı.");
                    }
                    else
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "İşlem başarısız.");
                    }
                }
            }
            else
            {
                resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "Sunucu bağlantısı sağlanamadı.");
            }
            return resultInfo;
        }

        /// <summary>
        /// Same pattern as DeleteOrder for offers: one server call by RefNo, fixed success or
        /// failure text, and a failed result when there is no connection.
        /// </summary>
        public async Task<eOperationResult<bool>> DeleteOffer(string RefNo)
        {
            eOperationResult<bool> resultInfo = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    resultInfo = await service.DeleteOffer(RefNo);
                    if (resultInfo.IsSucceeded)
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Succeeded, "İşlem başarıyla tamamlandı.");
                    }
                    else
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "İşlem başarısız.");
                    }
                }
            }
            else
            {
                resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "Sunucu bağlantısı sağlanamadı.");
            }
            return resultInfo;
        }
        #endregion

        #region Satırlar
        /// <summary>
        /// Builds an unsaved item line for a stock card on the active fiche: currency data, price
        /// converted through the rates, discounts from the price list or the fiche's static
        /// discounts, stock data, warehouse, salesman and unit measures. Any missing precondition
        /// or zero rate returns null with a failed Result, so callers must check Result before
        /// using the line. No totals are computed here; PrepareTempLineForSave does that.
        /// </summary>
        public eTempItemLine PrepareTempLine(eStockCard Card, out eOperationResult<eTempItemLine> Result)
        {
            // Created up front and filled step by step; it is returned only if every check passes.
            eTempItemLine tempLineResult = new eTempItemLine();
            using (CurrencyLocalDB currDB = new CurrencyLocalDB())
            {
                using (wStockManager stockManager = new wStockManager())
                {
                    using (FicheLocalDB fiche = new FicheLocalDB())
                    {
                        // General settings are checked first, although the code below does not
                        // read them; a null value still stops line preparation.
                        if (sData.ActiveUser.GeneralSettings == null)
                        {
                            Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Genel Ayarlar", "Genel ayarlara ulaşılamadı.");
                            return null;
                        }
                        // sData.ActiveFiche gives only the source and ID; the full fiche is read
                        // from the local table next, so the fiche must have been stored locally
                        // (SetTempFiche does this).
                        if (sData.ActiveFiche == null)
                        {
                            Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Aktif Fiş", "İşlem yapılacak aktif fiş bilgisi bulunamadı.");
                            return null;
                        }
                        //Fiche bilgisine ulaşıyoruz
                        eTempFiche activeFiche = fiche.GetFicheLocalDB(sData.ActiveFiche.Source, sData.ActiveFiche.FicheID);
                        // A fiche that is active in sData but missing from the local table gives
                        // the same failure as no active fiche.
                        if (activeFiche == null)
                        {
                            Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Aktif Fiş", "İşlem yapılacak aktif fiş bilgisi bulunamadı.");
                            return null;
                        }

                        //Ürünün fiyat bilgisi alınıyor.
                        if (Card.Price != null && Card.Price.Count > 0)
                        {
                            // Only the first entry of Card.Price is used; if it is null the whole
                            // price block is skipped and the line keeps its default price and
                            // currency fields, yet preparation still succeeds.
                            eStockPrice fiyat = Card.Price[0];
                            //Stok fiyatının kuru ve döviz bilgileri alınıyor.
                            if (fiyat != null)
                            {
                                //Stok kuru
                                int curNo = fiyat.CURRENCY;
                                // Three rates are needed: the price's own currency, the fiche's
                                // document currency and its alternative currency; a zero in any of
                                // them stops with a failed Result.
                                double fiyatKuru = 0, ficheKuru = 0, altKur = 0;

                                fiyatKuru = currDB.GetCurrencyRate(curNo);
                                if (fiyatKuru == 0)
                                {
                                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Döviz Kuru", "Stok fiyatının döviz kuru bulunamadı.");
                                    return null;
                                }
                                //Belge Kuru
                                ficheKuru = currDB.GetCurrencyRate(activeFiche.DOCUMENT_CURRENCY_NO);
                                if (ficheKuru == 0)
                                {
                                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Döviz Kuru", "Evrak döviz kuru bulunamadı.");
                                    return null;
                                }

                                //Belge Alt Kuru
                                altKur = currDB.GetCurrencyRate(activeFiche.ALT_CURRENCY_NO);
                                if (altKur == 0)
                                {
                                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Döviz Kuru", "Alternatif dövizin kuru bulunamadı.");
                                    return null;
                                }

                                // VAT_INC of 1 marks a price that includes VAT, so the VAT share
                                // is divided out before conversion; any other value takes the
                                // price as it is.
                                if (fiyat.VAT_INC == 1)
                                {
                                    tempLineResult.PRICE = (fiyat.PRICE / (1 + (Card.tVAT / 100)));
                                    // Multiplying by the price currency's rate turns the list
                                    // price into the local amount, which becomes PRICE.
                                    tempLineResult.PRICE = tempLineResult.PRICE * fiyatKuru;
                                }
                                else
                                {
                                    tempLineResult.PRICE = fiyat.PRICE * fiyatKuru;
                                }
                                // CURRENCYPRICE expresses the same price in the document currency:
                                // a price of 10 in a currency whose rate is 30 gives PRICE 300,
                                // and with a document rate of 30 CURRENCYPRICE is 10 again.
                                tempLineResult.CURRENCYPRICE = tempLineResult.PRICE / ficheKuru;
                                tempLineResult.CURRENCYCURR = ficheKuru;

                                // Document currency number and code are set only when the currency
                                // record is found; a missing record leaves them at their defaults
                                // without failing.
                                eCurrencyCode evrak = currDB.GetCurrency(activeFiche.DOCUMENT_CURRENCY_NO);
                                if (evrak != null)
                                {
                                    tempLineResult.CURRENCYNO = evrak.CURNUMBER;
                                    tempLineResult.CURRENCYCODE = evrak.CURCODE;
                                }

                                // Discount rates start from the price list entry; they are
                                // overwritten below if the fiche carries static discounts.
                                tempLineResult.DISC1_RATE = fiyat.DISCOUNT1RATE;
                                tempLineResult.DISC2_RATE = fiyat.DISCOUNT2RATE;
                                tempLineResult.DISC3_RATE = fiyat.DISCOUNT3RATE;
                                tempLineResult.DISC4_RATE = fiyat.DISCOUNT4RATE;
                                tempLineResult.DISC5_RATE = fiyat.DISCOUNT5RATE;
                                tempLineResult.DISC6_RATE = fiyat.DISCOUNT6RATE;

                                // The alternative currency number and rate are copied together,
                                // only when the currency record exists.
                                evrak = currDB.GetCurrency(activeFiche.ALT_CURRENCY_NO);
                                if (evrak != null)
                                {
                                    tempLineResult.ALTCURRENCYNO = evrak.CURNUMBER;
                                    tempLineResult.ALTCURRENCYCURR = altKur;
                                }
                            }
                        }
                        else
                        {
                            //Belgenin döviz bilgisi alınıyor.
                            eCurrencyCode evrak = currDB.GetCurrency(activeFiche.DOCUMENT_CURRENCY_NO);
                            // No price on the card: the line still gets document and alternative
                            // currency data, but PRICE, CURRENCYPRICE and the discount rates keep
                            // their defaults, and the user is expected to enter a price later.
                            if (evrak != null)
                            {
                                tempLineResult.CURRENCYNO = evrak.CURNUMBER;
                                tempLineResult.CURRENCYCODE = evrak.CURCODE;
                            }
                            // The same zero-rate checks as the price branch apply here, so a line
                            // cannot be built for a fiche whose currencies have no rate.
                            double ficheKuru = currDB.GetCurrencyRate(activeFiche.DOCUMENT_CURRENCY_NO);
                            if (ficheKuru == 0)
                            {
                                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Döviz Kuru", "Evrak döviz kuru bulunamadı.");
                                return null;
                            }
                            tempLineResult.CURRENCYCURR = ficheKuru;
                            double altKur = currDB.GetCurrencyRate(activeFiche.ALT_CURRENCY_NO);
                            if (altKur == 0)
                            {
                                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Döviz Kuru", "Alternatif dövizin kuru bulunamadı.");
                                return null;
                            }
                            evrak = currDB.GetCurrency(activeFiche.ALT_CURRENCY_NO);
                            if (evrak != null)
                            {
                                tempLineResult.ALTCURRENCYNO = evrak.CURNUMBER;
                                tempLineResult.ALTCURRENCYCURR = altKur;
                            }
                        }
                        //Statik iskontolar varsa
                        if (activeFiche.STATICDISCOUNT && !string.IsNullOrWhiteSpace(activeFiche.STATICDISCOUNTSTRING))
                        {
                            // The static-discount string from SetTempFiche overrides the
                            // price-list rates; it is read by position, so it must hold six
                            // '~'-separated values in DISC1 to DISC6 order.
                            string[] discArr = activeFiche.STATICDISCOUNTSTRING.Split('~');
                            if (discArr != null && discArr.Length > 0)
                            {
                                // Each part is parsed back with convertDoubleFromString, the
                                // counterpart of the formatter used when the string was built.
                                tempLineResult.DISC1_RATE = sData.convertDoubleFromString(discArr[0]);
                                tempLineResult.DISC2_RATE = sData.convertDoubleFromString(discArr[1]);
                                tempLineResult.DISC3_RATE = sData.convertDoubleFromString(discArr[2]);
                                tempLineResult.DISC4_RATE = sData.convertDoubleFromString(discArr[3]);
                                tempLineResult.DISC5_RATE = sData.convertDoubleFromString(discArr[4]);
                                tempLineResult.DISC6_RATE = sData.convertDoubleFromString(discArr[5]);
                            }
                        }

                        // Stock identity and the card's own currency are copied whether or not a
                        // price was found.
                        tempLineResult.STOCK_CODE = Card.CODE;
                        tempLineResult.STOCK_NAME = Card.NAME;
                        tempLineResult.STOCK_CURRENCYNUMBER = Card.CURRENCYNUMBER;
                        // The stock card's currency must also have a non-zero rate; this check
                        // runs last, after the price and discount fields are filled, and still
                        // discards the line on failure.
                        double stKur = currDB.GetCurrencyRate(tempLineResult.STOCK_CURRENCYNUMBER);
                        if (stKur == 0)
                        {
                            Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Döviz Kuru", "Stok kartının döviz kuru bulunamadı.");
                            return null;
                        }
                        tempLineResult.STOCK_CURRENCYCURR = stKur;
                        tempLineResult.VAT = Card.tVAT;
                        // Warehouse and salesman come from the signed-in user's details, not from
                        // the fiche or the card.
                        tempLineResult.WAREHOUSENO = sData.ActiveUser.UserDetail.Warehouse.NR;
                        tempLineResult.WAREHOUSENAME = sData.ActiveUser.UserDetail.Warehouse.NAME;
                        tempLineResult.LINEEXP = "";

                        // SOURCE_ takes the source of the active fiche, so the line is tied to
                        // that fiche's type.
                        tempLineResult.SOURCE_ = sData.ActiveFiche.Source;
                        tempLineResult.SALESMAN_CODE = sData.ActiveUser.UserDetail.Salesman.CODE;

                        tempLineResult.SHELFCODE = Card.SHELFCODE;
                        tempLineResult.BARCODE = Card.BARCODE;

                        // Names and multiples of all three units are copied so later amount and
                        // weight work can use the second and third units.
                        tempLineResult.UNIT_NAME = Card.UNIT1NAME;
                        tempLineResult.UNIT_NAME2 = Card.UNIT2NAME;
                        tempLineResult.UNIT_NAME3 = Card.UNIT3NAME;

                        tempLineResult.UNIT2MULTIPLE = Card.UNIT2MULTIPLE;
                        tempLineResult.UNIT3MULTIPLE = Card.UNIT3MULTIPLE;
                        tempLineResult.UNIT1WEIGHT = Card.UNIT1WEIGHT;
                        // Bulk per unit is width times height times altitude divided by
                        // 1000000000; for example 1000 by 1000 by 1000 gives 1.
                        tempLineResult.UNIT1BULK = Card.UNIT1WIDTH * Card.UNIT1HEIGHT * Card.UNIT1ALTITUDE /1000000000;
                        tempLineResult.UNIT2WEIGHT = Card.UNIT2WEIGHT;
                        tempLineResult.UNIT2BULK = Card.UNIT2WIDTH * Card.UNIT2HEIGHT * Card.UNIT2ALTITUDE / 1000000000;
                        tempLineResult.UNIT3WEIGHT = Card.UNIT3WEIGHT;
                        tempLineResult.UNIT3BULK = Card.UNIT3WIDTH * Card.UNIT3HEIGHT * Card.UNIT3ALTITUDE / 1000000000;
                    }
                }
            }

            // Reached only when every check passed; the message is informational and the line is
            // returned with Result marked succeeded.
            Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Hazırlandı.");
            return tempLineResult;
        }
        /// <summary>
        /// Validates an item line and computes its totals on a worker thread through Task.Run,
        /// returning a new eTempItemLine in ReturnData. Checks run in order: settings,
        /// authorization, active fiche, amount, price, then negative balance. Hard failures return
        /// a failed result with null data; soft problems set IsWarning and add to WarningMessage
        /// while still succeeding. _isUpdate changes only how the existing quantity is counted in
        /// the balance check, and lineType is checked there and stored on the line.
        /// </summary>
        public Task<eOperationResult<eTempItemLine>> PrepareTempLineForSave(eTempItemLine e, bool _isUpdate, int lineType)
        {
            return Task.Run(async () =>
            {
                // Used only as an initial value; every path returns a freshly built result
                // instead.
                eOperationResult<eTempItemLine> Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "");
                // All amounts are doubles and start at zero, so an unset discount rate contributes
                // no discount.
                double
                Price = 0,
                Amount = 0,
                TOTAL = 0,
                VATAMOUNT = 0,
                DISC1_RATE = 0,
                DISC2_RATE = 0,
                DISC3_RATE = 0,
                DISC4_RATE = 0,
                DISC5_RATE = 0,
                DISC6_RATE = 0,
                DISC1_TOTAL = 0,
                DISC2_TOTAL = 0,
                DISC3_TOTAL = 0,
                DISC4_TOTAL = 0,
                DISC5_TOTAL = 0,
                DISC6_TOTAL = 0,
                TOPLAMISKONTO = 0,
                NET_PRICE = 0,
                NET_TOTAL = 0,
                VAT = 0;
                // A warning does not stop the line; the caller receives a succeeded result with
                // IsWarning set and decides whether to continue.
                bool isWarning = false;
                string WarningMessage = "";
                // Settings and authorization are read once from the active user; the authorization
                // is only checked for null and not used further here.
                eGeneralSettings General = sData.ActiveUser.GeneralSettings;
                eAuthorization activeAuth = sData.ActiveUser.AuthorizationDetail;

                if (General == null)
                    return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Genel Ayarlar", "Genel parametrelere ulaşılamadı.") { ReturnData = null };

                if (activeAuth == null)
                    return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Kullanıcı yetkileri", "Kullanıcı yetkilerine ulaşılamadı.") { ReturnData = null };

                eActiveFiche ficheLine = sData.ActiveFiche;
                if (ficheLine == null)
                    return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Aktif Fiş", "İşlem yapılacak fiş bilgisine ulaşılamadı.") { ReturnData = null };

                // A zero or negative amount is always rejected, whatever the settings.
                Amount = e.AMOUNT;
                if (Amount <= 0)
                    return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Ürün Miktarı", "Ürün miktarı girilmemiş.") { ReturnData = null };

                // Price handling depends on EmptyPriceControl: 0 lets a zero price through, 1
                // rejects it, 2 accepts it with a warning; other values act like 0.
                Price = e.PRICE;
                if (Price <= 0)
                {
                    switch (General.EmptyPriceControl)
                    {
                        //0:Kontrol Yok
                        case 0:
                            break;
                        //1:Uyarı ver kaydetme.
                        case 1:
                            return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Ürün Fiyatı", "Ürün fiyatı girilmemiş.") { ReturnData = null };
                        //2:Uyarı ver. Devam'a basarsan kaydet.
                        case 2:
                            isWarning = true;
                            // This assignment starts WarningMessage; the balance check below
                            // appends to it, so both warnings can appear together.
                            WarningMessage = "Ürün fiyatı girilmemiş.\n";
                            break;
                        default:
                            break;
                    }
                }
                #region Negative Balance
                // NEGATİF BAKİYE KONTROLÜ
                if (lineType == 0 && ficheLine.PurchaseOrSales == 1 && (ficheLine.Source == 1 || ficheLine.Source == 2 || ficheLine.Source == 3 || ficheLine.Source == 5))
                {
                    // The check runs only for lineType 0, PurchaseOrSales 1 and sources 1, 2, 3 or
                    // 5; every other line skips it. total is the quantity that must be covered by
                    // stock.
                    double total = 0, _oldAmount = 0, queryAmount = e.AMOUNT;
                    using (FicheLocalDB ficheDB = new FicheLocalDB())
                    {
                        using (wStockManager stockManager = new wStockManager())
                        {
                            // Ekleme işlemi ise eski satırın miktarı yok say
                            if (_isUpdate == false)
                            {
                                // For a new line the amounts already in the local list for this
                                // stock code are added: with 4 already listed and 3 entered, total
                                // is 7.
                                _oldAmount = ficheDB.totalAmountInList(e.STOCK_CODE);
                                total = _oldAmount + queryAmount;
                            }
                            else
                            {
                                // For an update only the line's own amount is checked, since the
                                // caller passes the full new amount rather than an increment.
                                _oldAmount = 0;
                                total = _oldAmount + queryAmount;
                            }

                            //Parametreleri olusturuyoruz.
                            eStockBalanceSP parameters = new eStockBalanceSP();
                            // These parameters are filled from the line and settings; the balance
                            // lookup below is called with the stock code alone.
                            parameters.StockCode = e.STOCK_CODE;
                            parameters.WarehouseNumber = e.WAREHOUSENO;
                            parameters.NegativeBalanceControlType = General.NegativeBalanceControlType;
                            parameters.NegativeBalanceControlArea = General.NegativeBalanceControlArea;

                            // Balances for every warehouse of the item come back in one list; a
                            // null or empty list skips the check entirely.
                            var queryResult = await stockManager.GetAllWarehouseBalanceForItem(e.STOCK_CODE);

                            if (queryResult != null && queryResult.Count > 0)
                            {
                                eStockBalance current = null;
                                // Area 0 uses the row with warehouse number -1, area 1 the row for
                                // the line's warehouse; any other area, or no matching row, leaves
                                // current null and skips the check.
                                switch (General.NegativeBalanceControlArea)
                                {
                                    case 0:
                                        current = queryResult.FirstOrDefault(f => f.WAREHOUESE_NR == -1);
                                        break;
                                    case 1:
                                        current = queryResult.FirstOrDefault(f => f.WAREHOUESE_NR == e.WAREHOUSENO);
                                        break;
                                }
                                // balance stays 0 when the control type is neither 0 nor 1, so any
                                // positive total then counts as short.
                                double balance = 0;
                                if (current != null)
                                {
                                    switch (General.NegativeBalanceControlType)
                                    {
                                        case 0:
                                            balance = current.BALANCE;
                                            break;
                                        case 1:
                                            // Type 1 subtracts stock already reserved for sales: a
                                            // BALANCE of 10 with 4 reserved leaves 6.
                                            balance = current.BALANCE - current.SALESRESERVED;
                                            break;
                                        default:
                                            break;
                                    }

                                    // Shortfall is total minus balance: with total 7 and balance 5
                                    // the messages report 2 over.
                                    if (balance < total)
                                    {
                                        // NegativeBalCont chooses the reaction: 0 ignores the
                                        // shortfall, 1 rejects the line, 2 appends a warning;
                                        // other values ignore it.
                                        switch (General.NegativeBalCont)
                                        {
                                            //Kontrol yok
                                            case 0:
                                                break;
                                            //İşleme izin verme.
                                            case 1:
                                                // The rejection message carries the usable balance
                                                // and the excess quantity formatted with default
                                                // ToString.
                                                return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Ürün Bakiyesi", $"Ürün bakiyesi yetersiz.\n(Bakiye : {balance.ToString()}) \n(Fazla Miktar : {(total - balance).ToString()})") { ReturnData = null };
                                            //Devam uyarısı ver.
                                            case 2:
                                                isWarning = true;
                                                // Appended with +=, so a price warning set earlier
                                                // stays in front of it.
                                                WarningMessage += ($"Ürün bakiyesi yetersiz.\n(Bakiye : {balance.ToString()}) \n(Fazla Miktar : {(total - balance).ToString()})");
                                                break;
                                            default:
                                                break;
                                        }

                                    }
                                }
                            }

                        }
                    }
                }
                #endregion

                // KDV HESAPLANIYOR
                e.WEIGHT = e.AMOUNT * e.UNIT1WEIGHT;
                // Weight and bulk are the unit measures from PrepareTempLine times the amount of
                // each unit; these are written back onto the incoming line as well as copied to
                // the result.
                e.BULK = e.AMOUNT * e.UNIT1BULK;
                e.WEIGHT2 = e.AMOUNT2 * e.UNIT2WEIGHT;
                e.BULK2 = e.AMOUNT2 * e.UNIT2BULK;
                e.WEIGHT3 = e.AMOUNT3 * e.UNIT3WEIGHT;
                e.BULK3 = e.AMOUNT3 * e.UNIT3BULK;

                // VAT and discount rates are taken as they stand on the incoming line, which may
                // hold price-list rates, static discounts or user edits.
                VAT = e.VAT;
                DISC1_RATE = e.DISC1_RATE;
                DISC2_RATE = e.DISC2_RATE;
                DISC3_RATE = e.DISC3_RATE;
                DISC4_RATE = e.DISC4_RATE;
                DISC5_RATE = e.DISC5_RATE;
                DISC6_RATE = e.DISC6_RATE;

                // TOTAL is gross price times amount, before any discount or VAT.
                TOTAL = Price * Amount;
                double __price = Price;
                // Discounts cascade per unit: each rate applies to the price left after the
                // previous ones. Price 100 with 10 and 5 gives 10 then 4.5 off, leaving 85.5.
                DISC1_TOTAL = __price * DISC1_RATE / 100;
                double price1 = (__price - DISC1_TOTAL);
                DISC2_TOTAL = price1 * DISC2_RATE / 100;
                double price2 = (price1 - DISC2_TOTAL);
                DISC3_TOTAL = price2 * DISC3_RATE / 100;
                double price3 = (price2 - DISC3_TOTAL);
                DISC4_TOTAL = price3 * DISC4_RATE / 100;
                double price4 = (price3 - DISC4_TOTAL);
                DISC5_TOTAL = price4 * DISC5_RATE / 100;
                // The sixth discount works on the price left after the fifth, closing the same
                // cascade without a named intermediate.
                DISC6_TOTAL = ((price4 - DISC5_TOTAL) * DISC6_RATE / 100);
                TOPLAMISKONTO = DISC1_TOTAL + DISC2_TOTAL + DISC3_TOTAL + DISC4_TOTAL + DISC5_TOTAL + DISC6_TOTAL;
                // NET_PRICE is the unit price after all six discounts; in the example, 100 minus
                // 14.5 gives 85.5.
                NET_PRICE = __price - TOPLAMISKONTO;
                // Discount totals are scaled from per-unit to whole-line only after NET_PRICE is
                // taken: with amount 3, the total discount becomes 43.5 and TOTAL is 300.
                TOPLAMISKONTO *= Amount;
                DISC1_TOTAL *= Amount;
                DISC2_TOTAL *= Amount;
                DISC3_TOTAL *= Amount;
                DISC4_TOTAL *= Amount;
                DISC5_TOTAL *= Amount;
                DISC6_TOTAL *= Amount;
                // NET_TOTAL is the discounted line value and also becomes the VAT base
                // (VATMATRAH): 85.5 times 3 gives 256.5.
                NET_TOTAL = NET_PRICE * Amount;
                // VAT applies to the discounted total; at 20 percent the example gives 51.3 VAT
                // and a LINE_TOTAL of 307.8.
                VATAMOUNT = (NET_TOTAL * VAT) / 100;

                // Gelen Tip ile satırın tipi belirleniyor.
                eTempItemLine result = new eTempItemLine()
                {
                    ID = e.ID,
                    FICHE_ID = ficheLine.FicheID,
                    PURCHASEORSALES = ficheLine.PurchaseOrSales,
                    SOURCE_ = ficheLine.Source,
                    STOCK_CODE = e.STOCK_CODE,
                    STOCK_NAME = e.STOCK_NAME,
                    UNIT_NAME = e.UNIT_NAME,
                    UNIT_NAME2 = e.UNIT_NAME2,
                    UNIT_NAME3 = e.UNIT_NAME3,
                    BARCODE = e.BARCODE.Length >= 17 ? e.BARCODE.Substring(0, 17) : e.BARCODE,
                    AMOUNT = Amount,
                    PRICE = Price,
                    TOTAL = TOTAL,
                    DISC1_RATE = DISC1_RATE,
                    DISC2_RATE = DISC2_RATE,
                    DISC3_RATE = DISC3_RATE,
                    DISC4_RATE = DISC4_RATE,
                    DISC5_RATE = DISC5_RATE,
                    DISC6_RATE = DISC6_RATE,
                    DISC1_TOTAL = DISC1_TOTAL,
                    DISC2_TOTAL = DISC2_TOTAL,
                    DISC3_TOTAL = DISC3_TOTAL,
                    DISC4_TOTAL = DISC4_TOTAL,
                    DISC5_TOTAL = DISC5_TOTAL,
                    DISC6_TOTAL = DISC6_TOTAL,
                    DISC_TOTAL = TOPLAMISKONTO,
                    LINE_TOTAL = VATAMOUNT + NET_TOTAL,
                    LINE_NUMBER = e.LINE_NUMBER,
                    NET_TOTAL = NET_TOTAL,
                    NET_PRICE = NET_PRICE,
                    DELIVERY_DATE = e.DELIVERY_DATE,
                    LINETYPE = lineType,
                    WAREHOUSENO = e.WAREHOUSENO,
                    WAREHOUSENAME = e.WAREHOUSENAME,
                    AMOUNT2 = e.AMOUNT2,
                    AMOUNT3 = e.AMOUNT3,
                    LINEEXP = e.LINEEXP,
                    UNIT2MULTIPLE = e.UNIT2MULTIPLE,
                    UNIT3MULTIPLE = e.UNIT3MULTIPLE,
                    VAT = VAT,
                    VATAMNT = VATAMOUNT,
                    VATMATRAH = NET_TOTAL,
                    CURRENCYPRICE = e.CURRENCYPRICE,
                    CURRENCYCURR = e.CURRENCYCURR,
                    CURRENCYNO = e.CURRENCYNO,
                    CURRENCYCODE = e.CURRENCYCODE,
                    CURRENCYTOTAL = e.CURRENCYPRICE * e.AMOUNT,
                    ALTCURRENCYCURR = e.ALTCURRENCYCURR,
                    ALTCURRENCYNO = e.ALTCURRENCYNO,
                    SHELFCODE = e.SHELFCODE,
                    SALESMAN_CODE = e.SALESMAN_CODE,
                    STOCK_CURRENCYNUMBER = e.STOCK_CURRENCYNUMBER,
                    STOCK_CURRENCYCURR = e.STOCK_CURRENCYCURR,
                    WEIGHT = e.WEIGHT,
                    BULK = e.BULK,
                    WEIGHT2 = e.WEIGHT2,
                    BULK2 = e.BULK2,
                    WEIGHT3 = e.WEIGHT3,
                    BULK3 = e.BULK3
                };
                // The computed line is returned rather than saved; the warning flag and text
                // travel in the same result so the caller can ask the user before writing it.
                return new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "TempLine", "Satır başarıyla hazırlandı") { ReturnData = result, IsWarning = isWarning, WarningMessage = WarningMessage };
            });
        }
        /// <summary>
        /// Builds a new eStockPrice from the given one, copying only the dates, list number and
        /// name, currency, price, first unit name and VAT_INC flag; every other field, such as the
        /// discount rates, keeps its default in the copy.
        /// </summary>
        private eStockPrice SetStockPrice(eStockPrice tPrice)
        {
            return new eStockPrice()
            {
                BEGDATE = tPrice.BEGDATE,
                LISTNO = tPrice.LISTNO,
                CURRENCY = tPrice.CURRENCY,
                CURRENCY_NAME = tPrice.CURRENCY_NAME,
                ENDDATE = tPrice.ENDDATE,
                LISTNAME = tPrice.LISTNAME,
                PRICE = tPrice.PRICE,
                UNIT1NAME = tPrice.UNIT1NAME,
                VAT_INC = tPrice.VAT_INC
            };
        }
        #endregion

        #region Download Tables
        /// <summary>
        /// Asks TransferFile to download the tables of the named modules for the current company
        /// and user, passing 200 as the second argument. Messages appear only when showMessage is
        /// true; otherwise the outcome is not reported and the method returns the same way on
        /// success and failure.
        /// </summary>
        public async Task FileTransfer(List<string> Modules, bool showMessage)
        {
            using (TransferFile fileTransfer = new TransferFile())
            {
                eDataTransfer dataTransfer = new eDataTransfer();
                dataTransfer.Company = sData.Company;
                dataTransfer.ModuleName = Modules;
                dataTransfer.User = sData.ActiveUser;
                // The transfer is always awaited fully, even when no message will be shown.
                eOperationResult<eDataTransfer> returnResult = await fileTransfer.TransferDatabase(dataTransfer, 200);
                if (showMessage)
                {
                    if (!returnResult.IsSucceeded)
                    {
                        sData.ShortMessage("Sunucu iletişim hatası..Bilgiler güncellenemedi.");
                        return;
                    }
                    sData.ShortMessage("Veriler güncellendi..");
                }
                return;
            }
        }
        #endregion

        #region Common Fiche Processes
        /// <summary>
        /// Server-only list of common fiches; returns null when there is no connection, with a
        /// message, or when the service call fails, without one.
        /// </summary>
        public async Task<List<eTempFiche>> CommonFicheList(eTempFicheParameters Parameters)
        {
            List<eTempFiche> ficheList = null;
            eOperationResult<List<eTempFiche>> result = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    result = await service.CommonFicheList(Parameters);
                    if (result.IsSucceeded)
                    {
                        // ReturnData is read as JSON text and deserialized to a list; on success
                        // it is expected to be non-null.
                        ficheList = JsonConvert.DeserializeObject<List<eTempFiche>>(result.ReturnData.ToString());
                    }
                }
            }
            else
            {
                await Task.Delay(50);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            }
            return ficheList;
        }
        /// <summary>
        /// Loads one common fiche by its ID from the server; null means no connection (with a
        /// message) or a failed call (without one).
        /// </summary>
        public async Task<FICHE> GetCommonFiche(int ID)
        {
            FICHE fiche = null;
            eOperationResult<FICHE> result = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    result = await service.GetCommonFiche(ID);
                    if (result.IsSucceeded)
                    {
                        fiche = JsonConvert.DeserializeObject<FICHE>(result.ReturnData.ToString());
                    }
                }
            }
            else
            {
                await Task.Delay(50);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            }
            return fiche;
        }
        /// <summary>
        /// Sends a whole FICHE to the server for saving; the service message is replaced with fixed
        /// text, and no connection gives a failed result rather than null.
        /// </summary>
        public async Task<eOperationResult<bool>> SaveCommonFiche(FICHE Fiche)
        {
            eOperationResult<bool> resultInfo = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    resultInfo = await service.SaveCommonFiche(Fiche);
                    if (resultInfo.IsSucceeded)
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Succeeded, "Kayıt başarıyla tamamlandı.");
                    }
                    else
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "İşlem başarısız.");
                    }
                }
            }
            else
            {
                resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "Sunucu bağlantısı sağlanamadı.");
            }
            return resultInfo;
        }
        /// <summary>
        /// Deletes a common fiche on the server by ID with the same fixed-message result pattern as
        /// SaveCommonFiche.
        /// </summary>
        public async Task<eOperationResult<bool>> DeleteCommonFiche(int ID)
        {
            eOperationResult<bool> resultInfo = null;
            if (await sData.isServerConnected())
            {
                using (FicheService service = new FicheService())
                {
                    resultInfo = await service.DeleteCommonFiche(ID);
                    if (resultInfo.IsSucceeded)
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Succeeded, "Silme işlemi başarıyla tamamlandı.");
                    }
                    else
                    {
                        resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "İşlem başarısız.");
                    }
                }
            }
            else
            {
                resultInfo = new eOperationResult<bool>(eOperationResultType.Failed, "Sunucu bağlantısı sağlanamadı.");
            }
            return resultInfo;
        }
        #endregion

        #region Seriler
        /// <summary>
        /// Handles one barcode scan on the active fiche: finds the stock card, reuses the fiche's
        /// existing line for that stock code or prepares a new one, sets the amount and runs
        /// PrepareTempLineForSave. Nothing is written here; the prepared line in ReturnData is what
        /// SaveSeriallyRecord stores. Runs through Task.Run, so the work leaves the calling thread.
        /// </summary>
        public Task<eOperationResult<eTempItemLine>> GetSeriallyItemLine(string BarcodeCode, double DefaultAmount)
        {
            return Task.Run(async () =>
            {
                eActiveFiche ficheLine = sData.ActiveFiche;
                eTempItemLine currentLine = null;
                // Starts true and switches to false only when a new line has to be prepared; the
                // same flag goes to PrepareTempLineForSave and decides how the balance check
                // counts existing stock.
                bool isUpdate = true;
                using (StockLocalDB sld = new StockLocalDB())
                {
                    using (FicheLocalDB fm = new FicheLocalDB())
                    {
                        eStockCard stockCard = await sld.GetStockCardByBarcode(BarcodeCode);
                        if (stockCard == null)
                        {
                            // An unknown barcode fails with the barcode shown in brackets in the
                            // message.
                            return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, $"Ürün Bulunamadı. [ {BarcodeCode} ]");
                        }
                        // Existing lines are matched by fiche ID and stock code, so repeated scans
                        // of the same item add to one line.
                        currentLine = fm.GetLine(ficheLine.FicheID, stockCard.CODE);

                        if (currentLine == null)
                        {
                            eOperationResult<eTempItemLine> tmpResult;
                            // A new line comes from PrepareTempLine; its failure is checked right
                            // after, before the line is used.
                            currentLine = PrepareTempLine(stockCard, out tmpResult);
                            isUpdate = false;
                            if (!tmpResult.IsSucceeded)
                            {
                                // Only the message of the preparation failure is passed on, with a
                                // failed result type.
                                return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, tmpResult.Message);
                            }
                        }
                        // Each scan adds DefaultAmount to an existing line: with 2 on the line and
                        // a default of 1, the line becomes 3; a new line starts at DefaultAmount.
                        currentLine.AMOUNT = isUpdate ? currentLine.AMOUNT + DefaultAmount : DefaultAmount;
                        // Line type 0 is passed, so scanned lines on matching sales fiches go
                        // through the negative balance check.
                        var response = await PrepareTempLineForSave(currentLine, isUpdate, 0);
                        return response;
                    }
                }
            });
        }
        /// <summary>
        /// Writes a prepared line to the local database on a worker thread; isUpdate chooses
        /// between updating and adding, and the three false flags go to AddOrUpdateItemLine as they
        /// stand.
        /// </summary>
        public Task<eOperationResult<eTempItemLine>> SaveSeriallyRecord(eTempItemLine TempLine, bool isUpdate)
        {
            return Task.Run(() =>
            {
                using (FicheLocalDB fm = new FicheLocalDB())
                {
                    eOperationResult<eTempItemLine> updateResult;
                    fm.AddOrUpdateItemLine(TempLine, isUpdate, false, false, false, out updateResult);
                    // The result comes straight from the local database, so its message and status
                    // are what the caller sees.
                    return updateResult;
                }
            });
        }
        #endregion

        #region CARD DETAIL OPERATIONS
        /// <summary>
        /// Loads the full stock card for Code and opens its detail page, or shows a message when no
        /// card comes back. Declared async void, so the caller cannot await it. The indicator is
        /// optional: a null indicator skips both showing and hiding.
        /// </summary>
        public async void cardDetailInfo(SfBusyIndicator indicator, INavigation Navigation, string Code)
        {

            using (wStockManager sm = new wStockManager())
            {
                if (indicator != null)
                {
                    sData.showIndicator(indicator);
                }

                // The indicator is shown before this lookup and hidden after the navigation or
                // message, so it covers the whole wait.
                eStockCard stockCard = await sm.StockCardDetail(Code);
                if (stockCard != null)
                {
                    // The detail page gets the loaded card object.
                    await Navigation.PushAsync(new Views.Stock.StockDetail.pageStockDetail(stockCard));
                }
                else
                {
                    sData.ShortMessage("Ürün detay bilgisine ulaşılamadı.");
                }
                if (indicator != null)
                {
                    sData.hideIndicator(indicator);
                }
            }
        }
        #endregion
    }
}
