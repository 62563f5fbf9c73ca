/*
 * Loads and saves customer data either from a remote service or from a local SQLite store,
 * depending on the configured local-database usage type (Online, Offline or Automatic). Online
 * reads and writes go through CustomerService, and their JSON payloads are deserialized with
 * Newtonsoft.Json. Offline work goes through CustomerLocalDB and the CustomerCard table. Automatic
 * mode tries the server first and falls back to the local store when no connection is found. Cards
 * saved locally can later be pushed to the server by transferCustomerCard, which also rewrites the
 * customer code on local fiches and collection records so they point at the code the server
 * returned.
 */
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Services.Customer;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Customer;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Worker.Customer
{
    /// <summary>
    /// Worker whose public methods each branch on sData.LocalDb.UsageType. Each method opens its
    /// service or local-database objects in using blocks, so every call creates and disposes its
    /// own connections and keeps no state between calls.
    /// </summary>
    public class wCustomerManager : WorkerBase
    {
        /// <summary>
        /// Returns the card definitions matching Parameters, or null when the server call fails,
        /// the server is unreachable in Online mode, or the usage type matches none of the three
        /// cases. Failures are reported to the user through sData.ShortMessage rather than thrown.
        /// </summary>
        public async Task<IList<eCustomerCardDefination>> customerCardList(eCustomerCardSP Parameters)
        {
            IList<eCustomerCardDefination> RetunrValue = null;

            // The usage type is compared as an int against the enum values, and there is no
            // default case, so any other value skips every branch and returns null without a
            // message.
            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDbUsageType.Online:
                    {
                        // The connection check comes before the service is created, so no service
                        // object is built when the server is unreachable.
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerCardList(Parameters);

                                // ReturnData is turned back into text with ToString and
                                // deserialized, so it must hold a JSON array of card definitions
                                // when IsSucceeded is true.
                                if (Result.IsSucceeded)
                                    RetunrValue = JsonConvert.DeserializeObject<IList<eCustomerCardDefination>>(Result.ReturnData.ToString());
                                else
                                    sData.ShortMessage(Result.Message);
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            // In Online mode there is no local fallback: an unreachable server
                            // only produces a message, and the method returns null.
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Offline:
                    {
                        using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                        {
                            // Offline mode reads only the local store and never checks the
                            // connection.
                            RetunrValue = await CustomerLocalDB.customerCardList(Parameters, false);

                            // A null result and an empty list are treated the same. The message
                            // puts the customer code in front of its text even when that code is
                            // blank.
                            if (RetunrValue == null || RetunrValue.Count <= 0)
                                sData.ShortMessage(Parameters.CustomerCode + "  kodunu içeren kayıt bulunamadı.");
                        }
                    }
                    break;
                // Automatic mode prefers the server. The local store is read only when the
                // connection check fails, not when the server answers with a failure.
                case (int)eLocalDbUsageType.Automatic:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerCardList(Parameters);

                                if (Result.IsSucceeded)
                                    RetunrValue = JsonConvert.DeserializeObject<IList<eCustomerCardDefination>>(Result.ReturnData.ToString());
                                else
                                    sData.ShortMessage(Result.Message);
                            }
                        }
                        else
                        {
                            using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                            {
                                RetunrValue = await CustomerLocalDB.customerCardList(Parameters, false);

                                // Even when the local fallback finds rows, the user is told that
                                // the app is working offline, so they know the data may not come
                                // from the server.
                                if (RetunrValue != null && RetunrValue.Count > 0)
                                    sData.ShortMessage("Offline çalışıyorsunuz.");
                                else
                                {
                                    // The not-found message names the customer code only when one
                                    // was given. A blank code gets the generic message instead.
                                    if (!string.IsNullOrWhiteSpace(Parameters.CustomerCode))
                                        sData.ShortMessage(Parameters.CustomerCode + "  kodunu içeren kayıt bulunamadı.");
                                    else
                                        sData.ShortMessage("Kayıt bulunamadı.");
                                }
                            }
                        }
                    }
                    break;
            }
            // The same variable carries the result of whichever branch ran, and stays null on
            // every failure path.
            return RetunrValue;
        }
        /// <summary>
        /// Returns the addresses of one customer. Unlike the card methods, a failed service result
        /// here shows no message and just leaves the return value null.
        /// </summary>
        public async Task<IList<eCustomerAddress>> customerAddressList(string CustomerCode)
        {
            IList<eCustomerAddress> ReturnValue = null;

            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDbUsageType.Online:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerAddressList(CustomerCode);

                                // A successful result must carry a JSON array of addresses in
                                // ReturnData.
                                if (Result.IsSucceeded)
                                    ReturnValue = JsonConvert.DeserializeObject<IList<eCustomerAddress>>(Result.ReturnData.ToString());
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Offline:
                    {
                        using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                        {
                            // The local address lookup is called without await, so the offline
                            // path finishes synchronously.
                            ReturnValue = CustomerLocalDB.customerAddressList(CustomerCode);
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Automatic:
                    {
                        // In Automatic mode the local addresses are used only when the connection
                        // check fails. A server failure still returns null.
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerAddressList(CustomerCode);

                                if (Result.IsSucceeded)
                                    ReturnValue = JsonConvert.DeserializeObject<IList<eCustomerAddress>>(Result.ReturnData.ToString());
                            }
                        }
                        else
                        {
                            using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                            {
                                ReturnValue = CustomerLocalDB.customerAddressList(CustomerCode);
                            }
                        }
                    }
                    break;
            }
            return ReturnValue;
        }
        /// <summary>
        /// Returns the full card for one customer code, by the same Online, Offline and Automatic
        /// rules as customerCardList. Nothing is shown to the user when the local lookup finds no
        /// card.
        /// </summary>
        public async Task<eCustomerCard> customerCardDetail(string CustomerCode)
        {
            eCustomerCard RetunrValue = null;

            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDbUsageType.Online:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerCardDetail(CustomerCode);

                                if (Result.IsSucceeded)
                                    RetunrValue = JsonConvert.DeserializeObject<eCustomerCard>(Result.ReturnData.ToString());
                                else
                                    sData.ShortMessage(Result.Message);
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Offline:
                    {
                        using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                        {
                            // The local detail call is synchronous, and whatever it returns,
                            // including null, is passed straight back to the caller.
                            RetunrValue = CustomerLocalDB.customerCardDetail(CustomerCode);
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Automatic:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerCardDetail(CustomerCode);

                                if (Result.IsSucceeded)
                                    RetunrValue = JsonConvert.DeserializeObject<eCustomerCard>(Result.ReturnData.ToString());
                                else
                                    sData.ShortMessage(Result.Message);
                            }
                        }
                        else
                        {
                            using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                            {
                                RetunrValue = CustomerLocalDB.customerCardDetail(CustomerCode);
                            }
                        }
                    }
                    break;
            }
            return RetunrValue;
        }
        /// <summary>
        /// Sends new GPS coordinates for a customer address and works only against the server. No
        /// mode writes them to the local store, so the method returns null whenever no server call
        /// is made.
        /// </summary>
        public async Task<eOperationResult<eCustomerAddress>> updateCustomerGPSCoordinates(eCustomerCardSP Parameters)
        {
            eOperationResult<eCustomerAddress> returnData = null;

            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDbUsageType.Online:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                // The service's operation result is passed back to the caller
                                // unchanged, with no deserialization or message here, so the
                                // caller must check IsSucceeded itself.
                                returnData = await CustomerService.updateCustomerGPSCoordinates(Parameters);
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Offline:
                    {
                        // Offline mode never tries the server. It always shows the no-connection
                        // message and returns null.
                        await Task.Delay(50);
                        sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }
                    break;
                case (int)eLocalDbUsageType.Automatic:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                returnData = await CustomerService.updateCustomerGPSCoordinates(Parameters);
                            }
                        }
                        else
                        {
                            // Automatic mode has no local fallback for coordinates either, so it
                            // behaves like Online mode when the server is unreachable.
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
            }

            return returnData;
        }
        /// <summary>
        /// Saves a new or changed customer card on the server or in the local CustomerCard table
        /// and returns the operation result. It returns null only when Online mode finds no
        /// connection or the usage type matches no case.
        /// </summary>
        public async Task<eOperationResult<string>> saveCustomerCard(eCustomerCard Customer)
        {
            eOperationResult<string> opResult = null;

            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDbUsageType.Online:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                // The server result's ReturnData is later read by
                                // transferCustomerCard as text of the form code~serial. Here it is
                                // returned without being parsed.
                                opResult = await CustomerService.saveCustomerCard(Customer);
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Offline:
                    {
                        using (CustomerCard CustomerLocalDB = new CustomerCard())
                        {
                            // Insert reports its outcome through the out parameter, which becomes
                            // the method's result.
                            CustomerLocalDB.Insert(Customer, out opResult);
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Automatic:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                opResult = await CustomerService.saveCustomerCard(Customer);
                            }
                        }
                        else
                        {
                            // Cards inserted through CustomerCard on this fallback path are the
                            // ones transferCustomerCard later reads back with GetAllCustomer and
                            // sends to the server.
                            using (CustomerCard CustomerLocalDB = new CustomerCard())
                            {
                                CustomerLocalDB.Insert(Customer, out opResult);
                            }
                        }
                    }
                    break;
            }
            return opResult;

        }
        /// <summary>
        /// Sends every locally stored customer card to the server, one at a time. After each
        /// successful save, it points local fiches and collection records at the code the server
        /// returned, then deletes the local card. Processing stops at the first card that fails,
        /// and cards handled before it stay transferred.
        /// </summary>
        public async Task<eOperationResult<string>> transferCustomerCard()
        {
            // Starts as a success, so an empty run or a fully successful run reports success
            // unless a later step replaces this value.
            eOperationResult<string> opResult = new eOperationResult<string>(eOperationResultType.Succeeded, "", "");

            ///Sync Bağlantı Kontrolü Yap
            if (await sData.isServerConnected())
            {
                // All four local-database and service objects stay open for the whole loop and are
                // disposed together when it ends or breaks.
                using (CustomerCard fCustomerCard = new CustomerCard())
                {
                    using (CustomerService customerService = new CustomerService())
                    {
                        using (FicheLocalDB fLocalDB = new FicheLocalDB())
                        {
                            using (CollectionLocalDB colLocalDB = new CollectionLocalDB())
                            {
                                ///Offline Kurulan Cari Kartlar yerel veritabanından çekiliyor
                                List<eCustomerCard> OfflineCustomers = fCustomerCard.GetAllCustomer();

                                // A null or empty local list is not an error: the result is a
                                // success carrying a message that no offline cards were found.
                                if (OfflineCustomers != null && OfflineCustomers.Count > 0)
                                {
                                    ///Offline Kartlar Buluttaki Tabloya Kaydediliyor
                                    for (int i = 0; i < OfflineCustomers.Count; i++)
                                    {
                                        eCustomerCard CustomerCard = OfflineCustomers[i];
                                        // Each save is awaited before the next card starts, so
                                        // cards reach the server in the order the local table
                                        // returned them.
                                        eOperationResult<string> dorlariaCustomerResult = await customerService.saveCustomerCard(CustomerCard);

                                        ///Kart Kaydı Başarılı ise
                                        if (dorlariaCustomerResult.IsSucceeded)
                                        {
                                            ///Offline kurulan carilere ait 
                                            ///Aktarılacak Faturalarının Cari Kodları Buluttaki Kodlarla Değiştiriliyor

                                            string Result = dorlariaCustomerResult.ReturnData as string;

                                            string resultCustCode = "";
                                            int resultPointSerial = 0;

                                            if (!string.IsNullOrWhiteSpace(Result))
                                            {
                                                // The reply is split on '~'. For example, "C100~5"
                                                // gives the server code "C100" and the serial 5.
                                                // Only the code is used below.
                                                resultCustCode = Result.Split('~')[0];
                                                resultPointSerial = Convert.ToInt32(Result.Split('~')[1]);
                                            }
                                            else
                                            {
                                                // Breaking here leaves this card and all the cards
                                                // after it in the local table. The cards processed
                                                // before it have already been saved and deleted.
                                                opResult = new eOperationResult<string>(eOperationResultType.Failed, "Save CustomerCard", "Offline cari kartların sisteme kaydı sırasında hata oluştu.");
                                                break;
                                            }

                                            // The search uses the card's local code, before any
                                            // replacement, because that is the code the offline
                                            // fiches still carry.
                                            eTempFicheParameters p = new eTempFicheParameters { CustomerCode = CustomerCard.CardDefination.CODE };

                                            // Each fiche found for the local code gets the server
                                            // code and is written back. The per-fiche update
                                            // result is not checked, so one failed update does not
                                            // stop the transfer.
                                            var fTemp = fLocalDB.GetAllFicheForCustCodeUpdate(p);

                                            if (fTemp != null && fTemp.Count > 0)
                                            {
                                                for (int j = 0; j < fTemp.Count; j++)
                                                {
                                                    eTempFiche Temp = fTemp[j];

                                                    ///Değiştirilir
                                                    Temp.CUSTOMERCODE = resultCustCode;

                                                    eOperationResult<eTempFiche> ReturnData;
                                                    fLocalDB.UpdateFiche(Temp, out ReturnData);
                                                }
                                            }

                                            // Collection records are repointed the same way as the
                                            // fiches, again matched by the card's local code.
                                            eCollectionSP tPara = new eCollectionSP { CustomerCode = CustomerCard.CardDefination.CODE };

                                            var fCol = colLocalDB.GetAllColForCustCodeUpdate(tPara);

                                            if (fCol != null && fCol.Count > 0)
                                            {
                                                for (int c = 0; c < fCol.Count; c++)
                                                {
                                                    eCollectionFiche col = fCol[c];
                                                    col.CUSTOMER_CODE = resultCustCode;

                                                    // Update returns nothing that is checked here, so
                                                    // collection updates cannot stop the loop.
                                                    colLocalDB.Update(col);
                                                }
                                            }

                                            // The local card is deleted only after its fiches and
                                            // collections are repointed. Its out result replaces
                                            // opResult, so after a fully successful run the method
                                            // returns the result of the last delete.
                                            fCustomerCard.Delete(CustomerCard.CardDefination.CODE, out opResult);
                                        }
                                        else
                                        {
                                            // When the server rejects a card, this card is not
                                            // deleted here, and the loop stops before the
                                            // remaining cards.
                                            opResult = new eOperationResult<string>(eOperationResultType.Failed, "Save CustomerCard", "Offline cari kartların sisteme kaydı sırasında hata oluştu.");
                                            break;
                                        }
                                    }
                                }
                                else
                                    opResult = new eOperationResult<string>(eOperationResultType.Succeeded, "", "Offline açılmış kart bulunamadı.");
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a connection, nothing is read or changed locally. The caller gets a
                // failed result, and the user also sees a message.
                opResult = new eOperationResult<string>(eOperationResultType.Failed, "", "Sunucu bağlantısı sağlanamadı.");
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            }

            return opResult;
        }
        /// <summary>
        /// Returns the currency codes available to one customer, using the same server-or-local
        /// rules as the other read methods. A failed server result shows its message and returns
        /// null.
        /// </summary>
        public async Task<List<eCurrencyCode>> customerCurrencyList(string CustomerCode)
        {
            List<eCurrencyCode> ReturnValue = null;

            switch (sData.LocalDb.UsageType)
            {
                case (int)eLocalDbUsageType.Online:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerCurrencyList(CustomerCode);

                                if (Result.IsSucceeded)
                                    ReturnValue = JsonConvert.DeserializeObject<List<eCurrencyCode>>(Result.ReturnData.ToString());
                                else
                                    sData.ShortMessage(Result.Message);
                            }
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Offline:
                    {
                        using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                        {
                            // The local currency lookup is synchronous and is used in Offline mode
                            // without any connection check.
                            ReturnValue = CustomerLocalDB.customerCurrencyList(CustomerCode);
                        }
                    }
                    break;
                case (int)eLocalDbUsageType.Automatic:
                    {
                        if (await sData.isServerConnected())
                        {
                            using (CustomerService CustomerService = new CustomerService())
                            {
                                var Result = await CustomerService.customerCurrencyList(CustomerCode);

                                if (Result.IsSucceeded)
                                    ReturnValue = JsonConvert.DeserializeObject<List<eCurrencyCode>>(Result.ReturnData.ToString());
                                else
                                    sData.ShortMessage(Result.Message);
                            }
                        }
                        else
                        {
                            // As with the other read methods, the local fallback is used only when
                            // the connection check fails, and it shows no message here.
                            using (CustomerLocalDB CustomerLocalDB = new CustomerLocalDB())
                            {
                                ReturnValue = CustomerLocalDB.customerCurrencyList(CustomerCode);
                            }
                        }
                    }
                    break;
            }
            return ReturnValue;
        }
    }
}
