/*
 * Fetches stock and service cards, barcodes, warehouse balances and stock group lists, choosing
 * per call between a remote StockService and local stores according to sData.LocalDb.UsageType.
 * Each lookup switches on three modes: server only, local only, and server first with a local
 * fallback that is used only when isServerConnected reports no connection. Server replies come
 * back as eOperationResult objects whose ReturnData is turned into a string and deserialized from
 * JSON with Newtonsoft. Failures and empty results are reported to the user through
 * sData.ShortMessage and come back as null rather than as exceptions. Group lists are read only
 * from local storage, and a last helper applies chained percentage discounts to a price.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Services.Stock;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.SQLiteManager.Stock;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Worker.Stock
{
    /// <summary>
    /// Declares no fields of its own, so each method creates and disposes its own service and local
    /// database objects inside using blocks for the length of one call.
    /// </summary>
    public class wStockManager : WorkerBase
    {
        #region GetProductDetail
        /// <summary>
        /// Returns stock cards (lineType 0) or service cards (any other lineType) matching Code, or
        /// null when nothing was found, the server reply failed or UsageType matches none of the
        /// three modes.
        /// </summary>
        public async Task<IList<eStockCard>> stockCardListByCode(string Code, int lineType)
        {
            // Opened for the whole method, not just the local branches, because the picture step
            // after the switch also uses it, whichever mode produced the list.
            using (StockLocalDB localStock = new StockLocalDB())
            {
                IList<eStockCard> CardList = null;
                // UsageType is compared as an int against the enum values cast to int; a value
                // matching no case leaves CardList null, which also skips the picture step.
                switch (sData.LocalDb.UsageType)
                {
                    case (int)eLocalDBUsageType.OnlyServer:


                        // Server-only mode never reads local data: without a connection the method
                        // just shows the connection message and returns null.
                        if (await sData.isServerConnected() == true)
                        {
                            using (StockService stockService = new StockService())
                            {
                                eOperationResult<eStockCard> queryData = null;
                                // Only 0 selects the stock query; every other value, negative ones
                                // included, goes to the service-card query.
                                if (lineType == 0)
                                    queryData = await stockService.stockCardList(Code);
                                else
                                    queryData = await stockService.serviceCardList(Code);

                                // ReturnData is rendered with ToString and parsed as a JSON array
                                // of eStockCard, so the service must put the serialized list text
                                // there for this to work.
                                if (queryData.IsSucceeded == true)
                                    CardList = JsonConvert.DeserializeObject<IList<eStockCard>>(queryData.ReturnData.ToString());
                                else
                                {

                                    // On a failed reply the server's own message is shown and
                                    // CardList stays null.
                                    await Task.Delay(80);
                                    sData.ShortMessage(queryData.Message);
                                }

                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            // Shown when isServerConnected returns false; the caller gets null
                            // with no distinction from an empty result.
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }

                        break;
                    case (int)eLocalDBUsageType.OnlyLocal:


                        using (GeneralLocalDB localGeneral = new GeneralLocalDB())
                        {
                            // Local stock cards come from StockLocalDB (with its second argument
                            // set to false) while local service cards come from GeneralLocalDB.
                            if (lineType == 0)
                                CardList = await localStock.stockCardList(Code, false);
                            else
                                CardList = await localGeneral.ServicesCardList(Code);

                            // Null and empty lists are treated the same; the message names Code
                            // only when it has visible characters, so a null or blank code gets
                            // the generic not-found text.
                            if (CardList == null || CardList.Count <= 0)
                            {
                                if (!string.IsNullOrWhiteSpace(Code))
                                    sData.ShortMessage(Code + "  kodunu içeren ürün bulunamadı.");
                                else
                                    sData.ShortMessage("Ürün bulunamadı.");

                            }
                        }
                        break;
                    case (int)eLocalDBUsageType.First_Server:

                        // Server-first mode: with a connection it behaves exactly like
                        // server-only, and a failed server reply is only reported, with no retry
                        // against local data.
                        if (await sData.isServerConnected() == true)
                        {
                            using (StockService stockService = new StockService())
                            {
                                eOperationResult<eStockCard> queryData = null;
                                if (lineType == 0)
                                    queryData = await stockService.stockCardList(Code);
                                else
                                    queryData = await stockService.serviceCardList(Code);

                                if (queryData.IsSucceeded == true)
                                    CardList = JsonConvert.DeserializeObject<IList<eStockCard>>(queryData.ReturnData.ToString());
                                else
                                {
                                    await Task.Delay(80);
                                    sData.ShortMessage(queryData.Message);
                                }
                            }
                        }
                        else
                        {
                            // The local fallback runs only when there is no connection at all.
                            using (GeneralLocalDB localGeneral = new GeneralLocalDB())
                            {
                                if (lineType == 0)
                                    CardList = await localStock.stockCardList(Code, false);
                                else
                                    CardList = await localGeneral.ServicesCardList(Code);

                                // A non-empty local result still shows the offline notice, so the
                                // user learns the list came from the local store rather than the
                                // server.
                                if (CardList != null && CardList.Count > 0)
                                {
                                    await Task.Delay(80);
                                    sData.ShortMessage("Offline çalışıyorsunuz.");
                                }

                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(Code))
                                    {
                                        await Task.Delay(80);
                                        sData.ShortMessage(Code + "  kodunu içeren ürün bulunamadı.");

                                    }
                                    else
                                    {
                                        await Task.Delay(80);
                                        sData.ShortMessage("Ürün bulunamadı.");
                                    }
                                }
                            }
                        }
                        break;
                }
                // Pictures are attached only to a non-empty list and only when the active user's
                // GetStockPictures setting is true; the returned list replaces CardList.
                if (CardList != null && CardList.Count > 0 && sData.ActiveUser.GeneralSettings.GetStockPictures == true)
                    CardList = localStock.AddPictureStockCardList(CardList);

                return CardList;
            }
        }

        /// <summary>
        /// Same three-mode flow as the code lookup, but filtered by stock group; MainGroupCode and
        /// SubGroupCode are handed unchanged to both the service and the local query, with no split
        /// between stock and service cards.
        /// </summary>
        public async Task<IList<eStockCard>> stockCardListByGroupCode(string MainGroupCode, string SubGroupCode = "")
        {
            using (StockLocalDB localStock = new StockLocalDB())
            {
                IList<eStockCard> CardList = null;
                switch (sData.LocalDb.UsageType)
                {
                    case (int)eLocalDBUsageType.OnlyServer:


                        if (await sData.isServerConnected() == true)
                        {
                            using (StockService stockService = new StockService())
                            {
                                // A single service call covers both group levels; its reply is
                                // unpacked the same way as the code lookup.
                                eOperationResult<eStockCard> queryData = await stockService.stockCardListByGroup(MainGroupCode, SubGroupCode);
                                if (queryData.IsSucceeded == true)
                                    CardList = JsonConvert.DeserializeObject<IList<eStockCard>>(queryData.ReturnData.ToString());
                                else
                                {
                                    await Task.Delay(80);
                                    sData.ShortMessage(queryData.Message);
                                }
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }

                        break;
                    case (int)eLocalDBUsageType.OnlyLocal:


                        using (GeneralLocalDB Local = new GeneralLocalDB())
                        {
                            // Local group lookups come from StockLocalDB only.
                            CardList = await localStock.stockCardListByGroup(MainGroupCode, SubGroupCode);

                            // The not-found message names only MainGroupCode, even when a
                            // sub-group code was also passed.
                            if (CardList == null || CardList.Count <= 0)
                            {
                                if (!string.IsNullOrWhiteSpace(MainGroupCode))
                                    sData.ShortMessage(MainGroupCode + "  grup kodunu içeren ürün bulunamadı.");
                                else
                                    sData.ShortMessage("Ürün bulunamadı.");

                            }
                        }
                        break;
                    case (int)eLocalDBUsageType.First_Server:

                        // With a connection, a failed server reply is reported and no local query
                        // follows.
                        if (await sData.isServerConnected() == true)
                        {
                            using (StockService stockService = new StockService())
                            {
                                eOperationResult<eStockCard> queryData = await stockService.stockCardListByGroup(MainGroupCode, SubGroupCode);
                                if (queryData.IsSucceeded == true)
                                    CardList = JsonConvert.DeserializeObject<IList<eStockCard>>(queryData.ReturnData.ToString());
                                else
                                {
                                    await Task.Delay(80);
                                    sData.ShortMessage(queryData.Message);
                                }
                            }
                        }
                        else
                        {
                            using (GeneralLocalDB Local = new GeneralLocalDB())
                            {
                                // Reached only when isServerConnected returns false.
                                CardList = await localStock.stockCardListByGroup(MainGroupCode, SubGroupCode);

                                if (CardList != null && CardList.Count > 0)
                                {
                                    await Task.Delay(80);
                                    sData.ShortMessage("Offline çalışıyorsunuz.");
                                }


                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(MainGroupCode))
                                    {
                                        await Task.Delay(80);
                                        sData.ShortMessage(MainGroupCode + "  grup kodunu içeren ürün bulunamadı.");

                                    }
                                    else
                                    {
                                        await Task.Delay(80);
                                        sData.ShortMessage("Ürün bulunamadı.");
                                    }
                                }
                            }
                        }
                        break;
                }

                // Same picture rule as the code lookup: non-empty list and the user's
                // GetStockPictures setting on.
                if (CardList != null && CardList.Count > 0 && sData.ActiveUser.GeneralSettings.GetStockPictures == true)
                    CardList = localStock.AddPictureStockCardList(CardList);

                return CardList;
            }
        }

        /// <summary>
        /// Returns one stock card (lineType 0) or service card (other lineType) for ItemCode, or
        /// null; unlike the list lookups, no pictures are added.
        /// </summary>
        public async Task<eStockCard> GetCard(string ItemCode, int lineType)
        {
            eStockCard Card = null;
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockCard> queryData = null;
                            if (lineType == 0)
                                queryData = await stockService.GetStockCard(ItemCode);
                            else
                                queryData = await stockService.GetServiceCard(ItemCode);
                            // ReturnData is parsed as a single eStockCard object, not a list.
                            if (queryData.IsSucceeded == true)
                                Card = JsonConvert.DeserializeObject<eStockCard>(queryData.ReturnData.ToString());
                            else
                            {
                                await Task.Delay(80);
                                sData.ShortMessage(queryData.Message);
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }


                    break;
                case (int)eLocalDBUsageType.OnlyLocal:


                    using (StockLocalDB Local = new StockLocalDB())
                    using (GeneralLocalDB localGeneral = new GeneralLocalDB())
                    {
                        // Stock cards are read from StockLocalDB and service cards from
                        // GeneralLocalDB, mirroring the server-side split.
                        if (lineType == 0)
                            Card = await Local.GetStockCard(ItemCode);
                        else
                            Card = await localGeneral.GetServiceCard(ItemCode);

                        // A null card is the only not-found signal; the message does not include
                        // ItemCode.
                        if (Card == null)
                        {
                            await Task.Delay(80);
                            sData.ShortMessage("Ürün bulunamadı.");
                        }
                    }
                    break;
                case (int)eLocalDBUsageType.First_Server:

                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockCard> queryData = null;
                            if (lineType == 0)
                                queryData = await stockService.GetStockCard(ItemCode);
                            else
                                queryData = await stockService.GetServiceCard(ItemCode);
                            // A failed reply shows the server message and leaves Card null,
                            // without falling back to local data.
                            if (queryData.IsSucceeded == true)
                                Card = JsonConvert.DeserializeObject<eStockCard>(queryData.ReturnData.ToString());
                            else
                            {
                                await Task.Delay(80);
                                sData.ShortMessage(queryData.Message);
                            }
                        }
                    }
                    else
                    {
                        using (StockLocalDB Local = new StockLocalDB())
                        using (GeneralLocalDB localGeneral = new GeneralLocalDB())
                        {
                            if (lineType == 0)
                                Card = await Local.GetStockCard(ItemCode);
                            else
                                Card = await localGeneral.GetServiceCard(ItemCode);

                            // The offline notice appears only when the local card exists;
                            // otherwise the not-found message is shown instead.
                            if (Card != null)
                            {
                                await Task.Delay(80);
                                sData.ShortMessage("Offline çalışıyorsunuz.");
                            }

                            else
                            {
                                await Task.Delay(80);
                                sData.ShortMessage("Ürün bulunamadı.");
                            }

                        }
                    }
                    break;
            }
            return Card;
        }

        /// <summary>
        /// Returns the cards for a barcode; the server path yields whatever list the service
        /// returns, while the local path yields at most one card.
        /// </summary>
        public async Task<List<eStockCard>> GetStockCardByBarcode(string Barcode)
        {
            List<eStockCard> CardList = null;

            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockCard> queryData = null;
                            queryData = await stockService.GetStockCardByBarcode(Barcode);
                            // A failed server reply is silent here: no message is shown and null
                            // is returned.
                            if (queryData.IsSucceeded == true)
                                CardList = JsonConvert.DeserializeObject<List<eStockCard>>(queryData.ReturnData.ToString());
                        }
                    }
                    else
                    {
                        // Without a connection in server-only mode the caller gets null after the
                        // connection message.
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }

                    break;
                case (int)eLocalDBUsageType.OnlyLocal:


                    using (StockLocalDB Local = new StockLocalDB())
                    using (GeneralLocalDB localGeneral = new GeneralLocalDB())
                    {
                        // The local store returns a single card, which is wrapped in a one-element
                        // list so both paths return the same List type.
                        eStockCard Card = await Local.GetStockCardByBarcode(Barcode);
                        // No local match leaves CardList null and shows no message, so the caller
                        // must handle null itself.
                        if (Card != null)
                        {
                            CardList = new List<eStockCard>();
                            CardList.Add(Card);
                            await Task.Delay(50);
                        }
                    }

                    break;
                case (int)eLocalDBUsageType.First_Server:

                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockCard> queryData = null;
                            queryData = await stockService.GetStockCardByBarcode(Barcode);
                            // As in server-only mode, a failed reply gives null with no message
                            // and no local fallback.
                            if (queryData.IsSucceeded == true)
                                CardList = JsonConvert.DeserializeObject<List<eStockCard>>(queryData.ReturnData.ToString());

                        }
                    }
                    else
                    {
                        using (StockLocalDB Local = new StockLocalDB())
                        using (GeneralLocalDB localGeneral = new GeneralLocalDB())
                        {

                            // Reached only when there is no connection.
                            eStockCard Card = await Local.GetStockCardByBarcode(Barcode);
                            // The offline notice is shown only when a card was found; a miss
                            // returns null silently.
                            if (Card != null)
                            {
                                CardList = new List<eStockCard>();
                                CardList.Add(Card);
                                await Task.Delay(50);
                                sData.ShortMessage("Offline çalışıyorsunuz.");
                            }

                        }
                    }
                    break;
            }
            return CardList;
        }

        /// <summary>
        /// Always reads from local storage regardless of UsageType and runs synchronously; a
        /// non-empty result is sorted ascending by NAME, while null or an empty list is returned
        /// unchanged.
        /// </summary>
        public List<eStockGroup> stockCardMainGroupList()
        {
            using (GeneralLocalDB localGeneral = new GeneralLocalDB())
            {
                List<eStockGroup> localData = localGeneral.StockMainGroup();
                if (localData != null && localData.Count > 0)
                    localData = localData.OrderBy(c => c.NAME).ToList();

                return localData;
            }
        } 

        /// <summary>
        /// Local-only like the main-group list; returns the sub-groups under MainGroupCode sorted
        /// by NAME, or the null or empty result untouched.
        /// </summary>
        public List<eStockGroup> stockCardSubGroupList(string MainGroupCode)
        {
            using (GeneralLocalDB localGeneral = new GeneralLocalDB())
            {
                List<eStockGroup> localData = localGeneral.StockSubGroup(MainGroupCode);
                if (localData != null && localData.Count > 0)
                    localData = localData.OrderBy(c => c.NAME).ToList();

                return localData;
            }
        }

        /// <summary>
        /// Unlike the other lookups, the service result is returned directly with no
        /// eOperationResult unpacking or JSON step, and no message is shown for a null balance.
        /// </summary>
        public async Task<eStockBalance> GetItemWarehouseBalance(eStockBalanceSP Parameters)
        {
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            // Returning inside the using still disposes the service once the
                            // awaited call completes.
                            return await stockService.GetItemWarehouseBalance(Parameters);
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        // A missing connection in server-only mode yields null after the
                        // connection message.
                        return null;
                    }


                case (int)eLocalDBUsageType.OnlyLocal:



                    using (StockLocalDB Local = new StockLocalDB())
                    {
                        // Local-only mode returns whatever StockLocalDB gives, null included,
                        // without a message.
                        return await Local.GetItemWarehouseBalance(Parameters);
                    }
                case (int)eLocalDBUsageType.First_Server:
                    // Server first; the local store is used only when isServerConnected reports no
                    // connection.
                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            return await stockService.GetItemWarehouseBalance(Parameters);
                        }
                    }
                    else
                    {
                        using (StockLocalDB Local = new StockLocalDB())
                        {
                            return await Local.GetItemWarehouseBalance(Parameters);
                        }
                    }
                // The only lookup here with a default branch; an unknown UsageType returns null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the balance of ItemCode across all warehouses, or null when the server reply
        /// fails, there is no connection in server-only mode, or the local store returns nothing.
        /// </summary>
        public async Task<List<eStockBalance>> GetAllWarehouseBalanceForItem(string ItemCode)
        {
            List<eStockBalance> queryData = null;
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:
                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            // The reply's ReturnData is parsed as a JSON array of eStockBalance; a
                            // failure shows the server message and leaves the list null.
                            eOperationResult<eStockBalance> reponse = await stockService.GetAllWarehouseBalanceForItem(ItemCode);
                            if (reponse.IsSucceeded == true)
                                queryData = JsonConvert.DeserializeObject<List<eStockBalance>>(reponse.ReturnData.ToString());
                            else
                            {
                                await Task.Delay(50);
                                sData.ShortMessage(reponse.Message);
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı");
                    }
                    break;
                case (int)eLocalDBUsageType.OnlyLocal:

                    using (StockLocalDB Local = new StockLocalDB())
                    {
                        // The local balance query is synchronous, unlike the other local reads in
                        // this class.
                        queryData = Local.GetAllWarehouseBalanceForItem(ItemCode);
                        // Only null triggers the message; an empty list is returned as is.
                        if (queryData == null)
                            sData.ShortMessage("Depo bakiyelerine ulaşılamadı.");
                    }
                    break;
                case (int)eLocalDBUsageType.First_Server:
                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockBalance> reponse = await stockService.GetAllWarehouseBalanceForItem(ItemCode);
                            if (reponse.IsSucceeded == true)
                                queryData = JsonConvert.DeserializeObject<List<eStockBalance>>(reponse.ReturnData.ToString());
                            else
                            {
                                await Task.Delay(50);
                                sData.ShortMessage(reponse.Message);
                            }
                        }
                    }
                    else
                    {
                        using (StockLocalDB Local = new StockLocalDB())
                        {
                            // Reached only when isServerConnected returns false in server-first
                            // mode.
                            queryData = Local.GetAllWarehouseBalanceForItem(ItemCode);
                            if (queryData == null)
                                sData.ShortMessage("Depo bakiyelerine ulaşılamadı.");

                            // The offline notice runs unconditionally, so a null local result
                            // produces the failure message followed by this notice.
                            sData.ShortMessage("Offline çalışıyorsunuz");
                        }
                    }
                    break;
            }
            return queryData;
        }

        /// <summary>
        /// Returns detailed data for one stock card by Code, or null; server failures are silent
        /// while local misses show a message.
        /// </summary>
        public async Task<eStockCard> StockCardDetail(string Code)
        {
            eStockCard detail = null;
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockCard> queryData = null;
                            queryData = await stockService.StockCardDetail(Code);
                            // A failed reply leaves detail null with no message, in both
                            // server-only and server-first modes.
                            if (queryData.IsSucceeded == true)
                                detail = JsonConvert.DeserializeObject<eStockCard>(queryData.ReturnData.ToString());
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }

                    break;
                case (int)eLocalDBUsageType.OnlyLocal:


                    using (StockLocalDB Local = new StockLocalDB())
                    {
                        // Local detail comes from GetStockCardDetail rather than the GetStockCard
                        // used by GetCard.
                        detail = await Local.GetStockCardDetail(Code);
                        if (detail == null)
                            sData.ShortMessage("Ürün detay bilgisine ulaşılamadı.");
                    }


                    break;
                case (int)eLocalDBUsageType.First_Server:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockCard> queryData = null;
                            queryData = await stockService.StockCardDetail(Code);
                            // A connected server-first call never reaches the local store, even
                            // when the reply fails.
                            if (queryData.IsSucceeded == true)
                                detail = JsonConvert.DeserializeObject<eStockCard>(queryData.ReturnData.ToString());
                        }
                    }
                    else
                    {
                        using (StockLocalDB Local = new StockLocalDB())
                        {
                            detail = await Local.GetStockCardDetail(Code);
                            // Exactly one message is shown: the offline notice when a detail was
                            // found, otherwise the not-found text.
                            if (detail != null)
                                sData.ShortMessage("Offline çalışıyorsunuz.");
                            else
                                sData.ShortMessage("Ürün detay bilgisine ulaşılamadı.");
                        }
                    }
                    break;
            }
            return detail;
        }

        /// <summary>
        /// Barcode lists come only from the server; no mode reads them from local storage, so
        /// without a connection the result is always null.
        /// </summary>
        public async Task<IList<eStockBarcode>> BarcodeList(string ItemCode)
        {
            IList<eStockBarcode> BarcodeList = null;
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockBarcode> queryData = null;
                            queryData = await stockService.BarcodeList(ItemCode);
                            // A failed reply returns null with no message.
                            if (queryData.IsSucceeded == true)
                                BarcodeList = JsonConvert.DeserializeObject<IList<eStockBarcode>>(queryData.ReturnData.ToString());
                        }
                    }
                    else
                    {
                        await Task.Delay(50);
                        // Server-only mode words its no-connection message differently from the
                        // other branches.
                        sData.ShortMessage("Sunucu bağlantısı gerekli.");
                    }
                    break;
                case (int)eLocalDBUsageType.OnlyLocal:


                    // Local-only mode does not attempt any lookup; it shows the connection message
                    // and returns null.
                    await Task.Delay(50);
                    sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");

                    break;
                case (int)eLocalDBUsageType.First_Server:

                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                        {
                            eOperationResult<eStockBarcode> queryData = null;
                            queryData = await stockService.BarcodeList(ItemCode);
                            if (queryData.IsSucceeded == true)
                                BarcodeList = JsonConvert.DeserializeObject<IList<eStockBarcode>>(queryData.ReturnData.ToString());
                        }
                    }
                    else
                    {
                        // Without a connection, server-first mode has no local fallback for
                        // barcodes and returns null.
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;
            }
            return BarcodeList;
        }

        /// <summary>
        /// Saves a barcode through the server only; for the three known modes the caller always
        /// gets an eOperationResult, either the service's reply or a Failed result built here, and
        /// null only for an unknown UsageType.
        /// </summary>
        public async Task<eOperationResult<string>> SaveBarcode(eStockBarcode BarCode)
        {
            eOperationResult<string> response = null;
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDBUsageType.OnlyServer:


                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                            response = await stockService.SaveBarcode(BarCode);
                    }
                    else
                        response = new eOperationResult<string>(eOperationResultType.Failed, "", "Sunucu bağlantısı sağlanamadı.");

                    break;
                case (int)eLocalDBUsageType.OnlyLocal:


                    // Local-only mode never saves anything and always reports the connection
                    // failure.
                    response = new eOperationResult<string>(eOperationResultType.Failed, "", "Sunucu bağlantısı sağlanamadı.");

                    break;
                case (int)eLocalDBUsageType.First_Server:

                    // Server-first mode behaves like server-only here because there is no local
                    // save path to fall back to.
                    if (await sData.isServerConnected() == true)
                    {
                        using (StockService stockService = new StockService())
                            response = await stockService.SaveBarcode(BarCode);
                    }
                    else
                        response = new eOperationResult<string>(eOperationResultType.Failed, "", "Sunucu bağlantısı sağlanamadı.");

                    break;
            }
            return response;
        }

        /// <summary>
        /// Applies each discount percentage in order to the already-discounted amount, so discounts
        /// compound rather than add; for example Total 200 with Discounts [10, 5] gives 200 − 20 =
        /// 180, then 180 − 9 = 171, not 200 − 30 = 170.
        /// </summary>
        public double CalculateNetPrice(double Total, List<double> Discounts)
        {
            using (FicheLocalDB localFiche = new FicheLocalDB())
            {
                double Net = Total;
                double disPrice = 0;
                // A null or empty discount list returns Total unchanged.
                if (Discounts != null && Discounts.Count > 0)
                {
                    for (int i = 0; i < Discounts.Count; i++)
                    {
                        double disRatio = Discounts[i];
                        // Zero and negative ratios are skipped, leaving Net as it was for that
                        // step.
                        if (disRatio > 0)
                        {
                            // Each step takes its percentage of the current Net, not of the
                            // original Total.
                            disPrice = Net * disRatio / 100;
                            Net = Net - disPrice;
                        }
                    }
                }

                return Net;
            }
        }
        #endregion
    }
}
