/*
 * Reads customer cards, addresses, contacts, special codes and currencies from a per-company
 * SQLite file, and writes back a customer's main balance. Customer search takes one of two paths:
 * a free-text search over code and name, or, when the user's authorization enables route tracking,
 * the cards of customers on today's route in route order. When the local table has no matching
 * rows, several lookups fall back to a CustomerCard object and merge in or substitute its results.
 * Every use of the shared connection runs inside the same per-instance lock, because the search
 * methods run on thread-pool tasks. Many methods swallow exceptions and return null, so callers
 * must treat null as both "nothing found" and "failed".
 */
using SoldaVel.EntityMain.Common.Specodes;
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.Rota;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Rota;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Customer
{
    public class CustomerLocalDB : WorkerBase
    {
        /// <summary>
        /// Opened once in the constructor and shared by every method, including those whose bodies
        /// run on Task.Run threads.
        /// </summary>
        private SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Guards each use of _sqLiteConnection so that background tasks and the caller's thread do
        /// not overlap on it; the lock is per instance, so two CustomerLocalDB objects on the same
        /// file are not serialized against each other.
        /// </summary>
        object locker = new object();

        /// <summary>
        /// Resolves the platform's ISqLiteConnection through the Xamarin.Forms DependencyService
        /// and gets a connection to Customer.db3 in the folder returned by sData.CompanyDBPath(),
        /// so each company has its own customer file.
        /// </summary>
        public CustomerLocalDB()
        {
            string dbName = "Customer.db3";
            this._sqLiteConnection =
                DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), dbName);
        }

        /// <summary>
        /// Chooses the search path from the active user's authorization. With route tracking on, a
        /// free-text search is allowed only when OffRootProcess is set and the search text is not
        /// blank; otherwise the list is limited to today's route. Without route tracking the
        /// free-text search always runs.
        /// </summary>
        public Task<IList<eCustomerCardDefination>> customerCardList(eCustomerCardSP Parameters, Boolean fromAutoComplete)
        {
            Task<IList<eCustomerCardDefination>> customerList = null;
            if (sData.ActiveUser.AuthorizationDetail.RootTracking)
            {
                //rota takibi var
                if (sData.ActiveUser.AuthorizationDetail.OffRootProcess &&
                    !string.IsNullOrWhiteSpace(Parameters.CustomerCode))
                {
                    //rota takibi var ancak cari arama yaparken rotayı out edilebilir
                    customerList = this.customerCardListNoRoot(Parameters, fromAutoComplete);
                }

                // customerCardListNoRoot returns a task object, never null, so this branch runs
                // only when the off-route search was not chosen above.
                if (customerList == null)
                {
                    customerList = this.customerCardListWithRoot();
                }
            }
            else
            {
                customerList = this.customerCardListNoRoot(Parameters, fromAutoComplete);
            }

            return customerList;
        }

        /// <summary>
        /// Searches cards by code or name with a LIKE query, appends matches found in memory
        /// through CustomerCard, sorts the result by name and returns it. A search that finds
        /// nothing returns an empty list, and any exception returns null.
        /// </summary>
        Task<IList<eCustomerCardDefination>> customerCardListNoRoot(eCustomerCardSP CustomerParameters, Boolean fromAutoComplete)
        {
            return Task.Run(() =>
            {
                // When the user has customer criteria enabled, the user's delegate, group, sector
                // and area codes and SQL query overwrite whatever the caller passed, which narrows
                // the filters added below.
                if (sData.ActiveUser.UserDetail.isActiveCCriterias)
                {
                    CustomerParameters.DelegateCode = sData.ActiveUser.UserDetail.DelegateCode;
                    CustomerParameters.GroupCode = sData.ActiveUser.UserDetail.GroupCode;
                    CustomerParameters.SectorCode = sData.ActiveUser.UserDetail.SectorCode;
                    CustomerParameters.AreaCode = sData.ActiveUser.UserDetail.AreaCode;
                    CustomerParameters.SqlQuery = sData.ActiveUser.UserDetail.CSqlQuery;
                }

                // Builds case variants and Turkish-letter variants of the search text, because
                // SQLite's NOCASE collation folds only ASCII letters. For "cag" the variants are
                // "CAG", "ÇAĞ", "cag" and "çağ", so names stored with or without Turkish letters
                // can match. ToUpper and ToLower use the current culture.
                string searchString = CustomerParameters.CustomerCode;
                string sCustomerCodeCapital = searchString.ToUpper().Replace('Ü', 'U').Replace('İ', 'I').Replace('Ö', 'O').Replace('Ç', 'C').Replace('Ş', 'S').Replace('Ğ', 'G');
                string sCustomerCodeCapital2 = searchString.ToUpper().Replace('U', 'Ü').Replace('I', 'İ').Replace('O', 'Ö').Replace('C', 'Ç').Replace('G', 'Ğ').Replace('S', 'Ş');
                string sCustomerCodeSmall = searchString.ToLower().Replace('ü', 'u').Replace('i', 'ı').Replace('ö', 'o').Replace('ç', 'c').Replace('ş', 's').Replace('ğ', 'g');
                string sCustomerCodeSmall2 = searchString.ToLower().Replace('u', 'ü').Replace('ı', 'i').Replace('o', 'ö').Replace('c', 'ç').Replace('s', 'ş').Replace('g', 'ğ');
                string sCustomerCodeNormalCapital = searchString.ToUpper();
                string sCustomerCodeNormalSmall = searchString.ToLower();

                // The order of these values must match the order of the ? placeholders in the
                // query. The first fourteen fill the LIKE tests, and each filter value is then
                // appended in the same order as its AND clause. Moving an entry on only one side
                // shifts every later binding.
                List<Object> customerparams = new List<object>();
                customerparams.Add("'%" + searchString + "%'");
                customerparams.Add("%" + searchString + "%");
                customerparams.Add("%" + sCustomerCodeCapital + "%");
                customerparams.Add("%" + sCustomerCodeCapital2 + "%");
                customerparams.Add("%" + sCustomerCodeSmall + "%");
                customerparams.Add("%" + sCustomerCodeSmall2 + "%");
                customerparams.Add("%" + sCustomerCodeCapital + "%");
                customerparams.Add("%" + sCustomerCodeCapital2 + "%");
                customerparams.Add("%" + sCustomerCodeSmall + "%");
                customerparams.Add("%" + sCustomerCodeSmall2 + "%");
                customerparams.Add("%" + sCustomerCodeNormalCapital + "%");
                customerparams.Add("%" + sCustomerCodeNormalSmall + "%");
                customerparams.Add("%" + sCustomerCodeNormalCapital + "%");
                customerparams.Add("%" + sCustomerCodeNormalSmall + "%");
                // A blank search returns at most 50 SQL rows and a non-blank one returns at most
                // 100; autocomplete always uses 100.
                var limit = string.IsNullOrWhiteSpace(CustomerParameters.CustomerCode) ? " LIMIT 50" : " LIMIT 100";
                if (fromAutoComplete)
                {
                    limit = " LIMIT 100 ";
                }

                // Each non-blank filter adds its equality clause and its bound value together,
                // which keeps clause order and parameter order aligned.
                string addParams = "";
                if (!string.IsNullOrWhiteSpace(CustomerParameters.DelegateCode))
                {
                    addParams = addParams + " AND DELEGATECODE= ?";
                    customerparams.Add(CustomerParameters.DelegateCode);
                }

                if (!string.IsNullOrWhiteSpace(CustomerParameters.GroupCode))
                {
                    addParams = addParams + " AND GROUPCODE= ?";
                    customerparams.Add(CustomerParameters.GroupCode);
                }

                if (!string.IsNullOrWhiteSpace(CustomerParameters.SectorCode))
                {
                    addParams = addParams + " AND SECTORCODE= ?";
                    customerparams.Add(CustomerParameters.SectorCode);
                }

                if (!string.IsNullOrWhiteSpace(CustomerParameters.AreaCode))
                {
                    addParams = addParams + " AND AREACODE= ?";
                    customerparams.Add(CustomerParameters.AreaCode);
                }

                // A value of 1 keeps customer types 0 and 1, and 2 keeps types 0 and 2; any other
                // value adds no type filter.
                switch (CustomerParameters.SalesOrPurchaseProcess)
                {
                    case 1: //sales
                        addParams = addParams + " AND CUSTOMERTYPE IN (0,1)";
                        break;
                    case 2: //purchase
                        addParams = addParams + " AND CUSTOMERTYPE IN (0,2)";
                        break;
                    default:
                        break;
                }

                // The LIMIT, the filters and the type clause apply only to the SQL rows. Matches
                // added later from CustomerCard are neither capped nor filtered by delegate,
                // group, sector, area or type.
                var query = "SELECT * FROM eCustomerCardDefination " +
                            " WHERE (DEFINITION_ "
                            + " LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR DEFINITION_  LIKE ? COLLATE NOCASE "
                            + " OR DEFINITION_  LIKE ? COLLATE NOCASE "
                            + " OR DEFINITION_  LIKE ? COLLATE NOCASE "
                            + " OR DEFINITION_  LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR  CODE LIKE ? COLLATE NOCASE "
                            + " OR DEFINITION_  LIKE ? COLLATE NOCASE "
                            + " OR DEFINITION_  LIKE ? COLLATE NOCASE ) " + addParams + " " + limit;

                IList<eCustomerCardDefination> unitCardnames = null;
                try
                {
                    List<eCustomerCardDefination> customerList = null;
                    lock (locker)
                    {
                        // sqlite-net binds the array to the ? markers by position.
                        customerList = this._sqLiteConnection.Query<eCustomerCardDefination>(query, customerparams.ToArray());
                    }

                    // When SQL found rows, the in-memory matches are appended to them. Otherwise
                    // the in-memory matches alone become the result.
                    if (customerList != null && customerList.Count > 0)
                    {
                        unitCardnames = new ObservableCollection<eCustomerCardDefination>();
                        List<eCustomerCardDefination> filterList = null;
                        using (CustomerCard customerCard = new CustomerCard())
                        {
                            try
                            {
                                // Compares the search text with code and name in lower case, in
                                // upper case and as typed. An exception in this filter discards
                                // only the in-memory matches, not the SQL rows.
                                filterList = (customerCard.GetAllCustomerCardDefination()).Where(f => f.DEFINITION_.ToLower().Contains(CustomerParameters.CustomerCode.ToLower()) || //-aşağısı ı ve i harfi için..
                                                f.CODE.ToLower().Contains(CustomerParameters.CustomerCode.ToLower()) ||
                                                f.DEFINITION_.ToUpper().Contains(CustomerParameters.CustomerCode.ToUpper()) || //-aşağısı ı ve i harfi için..
                                                f.CODE.ToUpper().Contains(CustomerParameters.CustomerCode.ToUpper()) ||
                                                f.CODE.Contains(CustomerParameters.CustomerCode) ||
                                                f.DEFINITION_.Contains(CustomerParameters.CustomerCode)).ToList();

                            }
                            catch (Exception)
                            {
                                filterList = null;
                            }
                            if (filterList != null && filterList.Count > 0)
                            {
                                for (int i = 0; i < filterList.Count; i++)
                                {
                                    eCustomerCardDefination cCard = filterList[i];
                                    customerList.Add(cCard);
                                }
                            }
                        }
                        // customerList holds the query result here and is not null, so the
                        // combined list is copied.
                        unitCardnames = customerList != null ? customerList.ToList() : null;
                    }
                    else
                    {
                        // When SQL found nothing, customerList still holds the empty query result.
                        // It is replaced only if the in-memory filter finds something; otherwise
                        // the empty list is returned.
                        List<eCustomerCardDefination> filterList = null;
                        using (CustomerCard customerCard = new CustomerCard())
                        {
                            try
                            {
                                filterList = (customerCard.GetAllCustomerCardDefination()).Where(f => f.DEFINITION_.ToLower().Contains(CustomerParameters.CustomerCode.ToLower()) || //-aşağısı ı ve i harfi için..
                                                f.CODE.ToLower().Contains(CustomerParameters.CustomerCode.ToLower()) ||
                                                f.DEFINITION_.ToUpper().Contains(CustomerParameters.CustomerCode.ToUpper()) || //-aşağısı ı ve i harfi için..
                                                f.CODE.ToUpper().Contains(CustomerParameters.CustomerCode.ToUpper()) ||
                                                f.CODE.Contains(CustomerParameters.CustomerCode) ||
                                                f.DEFINITION_.Contains(CustomerParameters.CustomerCode)).ToList();

                            }
                            catch (Exception)
                            {
                                filterList = null;
                            }
                            if (filterList != null && filterList.Count > 0)
                            {
                                customerList = new List<eCustomerCardDefination>();
                                for (int i = 0; i < filterList.Count; i++)
                                {
                                    eCustomerCardDefination cCard = filterList[i];
                                    customerList.Add(cCard);
                                }
                            }
                        }

                        unitCardnames = customerList != null ? customerList.ToList() : null;
                    }

                    // Both branches end here. The combined list is sorted by name, so SQL rows and
                    // in-memory rows are interleaved alphabetically.
                    unitCardnames = unitCardnames != null ? unitCardnames.OrderBy(f => f.DEFINITION_).ToList() : null;
                    return unitCardnames;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Lists the customers on today's route taken from RotaLocalDB. Returns null when there is
        /// no route, no starting stop or no code to look up. Exceptions are not caught here, so
        /// they fault the returned task.
        /// </summary>
        Task<IList<eCustomerCardDefination>> customerCardListWithRoot()
        {
            return Task.Run(() =>
            {
                IList<eCustomerCardDefination> unitCardnames = null;
                List<eRoot> rootList;
                using (var rota = new RotaLocalDB())
                {
                    rootList = rota.GetRootList(DateTime.Now.Date);
                }
                if (rootList == null || rootList.Count == 0)
                {
                    return unitCardnames;
                }

                // Sorting by OrderNumber makes route order the basis both for choosing stops and
                // for ReOrderRootList.
                rootList = rootList.OrderBy(f => f.OrderNumber).ToList();
                List<string> customerCodes = new List<string>();
                // With ordered route tracking, only the visited stops plus the next one are
                // offered. Example: if stops 1 and 2 are completed, the codes of stops 1 and 2 and
                // of stop 3 are used; if nothing is completed, only stop 1 is used.
                if (sData.ActiveUser.AuthorizationDetail.OrderRootTracking)
                {
                    var visitedCustomers = rootList.Where(c => c.isCompleted).OrderBy(c => c.OrderNumber).ToList();
                    if (visitedCustomers == null || visitedCustomers.Count == 0)
                    {
                        Model.Rota.eRoot startPos = rootList.FirstOrDefault(z => z.OrderNumber == 1);
                        if (startPos == null)
                        {
                            return unitCardnames;
                        }

                        customerCodes.Add(startPos.CustomerCode);
                    }
                    else
                    {
                        for (int i = 0; i < visitedCustomers.Count; i++)
                        {
                            eRoot customer = visitedCustomers[i];
                            customerCodes.Add(customer.CustomerCode);
                        }

                        Model.Rota.eRoot nextVisitCustomer =
                            rootList.FirstOrDefault(z => z.OrderNumber == visitedCustomers.Count + 1);
                        if (nextVisitCustomer != null)
                        {
                            customerCodes.Add(nextVisitCustomer.CustomerCode);
                        }
                    }
                }
                else
                {
                    // Without ordered tracking, every distinct customer on the route is offered
                    // once, and grouping after the sort keeps the order in which each code first
                    // appears.
                    IGrouping<string, Model.Rota.eRoot>[] customers = rootList.GroupBy(f => f.CustomerCode).ToArray();
                    if (customers != null && customers.Length != 0)
                    {
                        for (int i = 0; i < customers.Length; i++)
                        {
                            customerCodes.Add(customers[i].Key);
                        }
                    }
                }

                if (customerCodes == null || customerCodes.Count == 0)
                {
                    return unitCardnames;
                }

                // Builds one ? per code for the IN list. For three codes the loop yields "?,?,?,"
                // and the Substring trims it to "?,?,?"; the empty check above guarantees at least
                // one marker, so the trim length never goes negative.
                string itemList = "";
                for (int i = 0; i < customerCodes.Count; i++)
                {
                    itemList = itemList + "?,";
                }

                itemList = itemList.Substring(0, itemList.Length - 1);

                var query = "SELECT * FROM eCustomerCardDefination " +
                            " WHERE CODE IN(" + itemList + ")";

                lock (locker)
                {
                    unitCardnames = this._sqLiteConnection.Query<eCustomerCardDefination>(query, customerCodes.Cast<object>().ToArray());
                }

                // The query returns cards in table order, so they are rebuilt in route order. In
                // ordered mode the rebuild stops after the visited stops plus one.
                if (unitCardnames != null && unitCardnames.Count > 0)
                {
                    if (sData.ActiveUser.AuthorizationDetail.OrderRootTracking)
                    {
                        unitCardnames = this.ReOrderRootList(rootList, unitCardnames.ToList(), true);
                    }
                    else
                    {
                        unitCardnames = this.ReOrderRootList(rootList, unitCardnames.ToList(), false);
                    }
                }

                return unitCardnames;
            });
        }

        /// <summary>
        /// Walks the sorted route and, for each stop, finds the card whose trimmed CODE equals the
        /// stop's trimmed customer code, then gives it the route's customer name and the stop
        /// number. Stops without a matching card are skipped. The result follows route order and
        /// can hold the same customer more than once.
        /// </summary>
        private List<eCustomerCardDefination> ReOrderRootList(List<eRoot> rootList, List<eCustomerCardDefination> customerList, Boolean orderRoot)
        {
            List<eCustomerCardDefination> customerCardList = new List<eCustomerCardDefination>();
            if (rootList != null && rootList.Count > 0)
            {
                eRoot root = null;
                eCustomerCardDefination customer = null;
                // Used only in ordered mode: the list stops growing once it holds one more card
                // than there are completed stops.
                int totalCustomerVisitedCount = rootList.Count(z => z.isCompleted);
                for (int i = 0; i < rootList.Count; i++)
                {
                    root = rootList[i];
                    customer = customerList.FirstOrDefault(z => z.CODE.Trim() == root.CustomerCode.Trim());
                    if (customer != null)
                    {
                        // Placing a card sets ROOT_ORDERNUMBER to its stop number, so a nonzero
                        // value at a later stop for the same customer leads to a copy instead.
                        // Changing the shared object again would also change the entry already in
                        // the list. The copy carries code, names, balances and currency codes
                        // only. Example: a customer at stops 2 and 5 appears twice, numbered 2 and
                        // 5.
                        if (customer.ROOT_ORDERNUMBER != 0)
                        {
                            //aynı cariyi birden fazla kez rotaya eklendi ise, eCustomerCardDefination nesnesini yeni bir örnekleme alıyoruz..
                            //böyle yapmaz isek aynı cariyi birden fazla rotaya eklediğimizde..
                            //entitydeki ana cari bilgisi her zaman değişiyor..
                            eCustomerCardDefination newCustomer = new eCustomerCardDefination();
                            newCustomer.CODE = customer.CODE;
                            newCustomer.DEFINITION_ = root.CustomerName;
                            newCustomer.DEFINITION2_ = customer.DEFINITION2_;
                            newCustomer.MAINBALANCE = customer.MAINBALANCE;
                            newCustomer.ALTERNATIVEBALANCE = customer.ALTERNATIVEBALANCE;
                            newCustomer.CURRENCY1BALANCE = customer.CURRENCY1BALANCE;
                            newCustomer.CURRENCY1CODE = customer.CURRENCY1CODE;
                            newCustomer.CURRENCY2BALANCE = customer.CURRENCY2BALANCE;
                            newCustomer.CURRENCY2CODE = customer.CURRENCY2CODE;
                            newCustomer.CURRENCY3BALANCE = customer.CURRENCY3BALANCE;
                            newCustomer.CURRENCY3CODE = customer.CURRENCY3CODE;
                            newCustomer.ROOT_ORDERNUMBER = root.OrderNumber;
                            customerCardList.Add(newCustomer);
                        }
                        else
                        {
                            //ekleme yaptık..
                            customer.DEFINITION_ = root.CustomerName;
                            customer.ROOT_ORDERNUMBER = root.OrderNumber;
                            customerCardList.Add(customer);
                        }
                    }

                    // The count is of cards added, so a stop without a matching card does not
                    // count toward the limit. Example: with 2 completed stops the loop ends once 3
                    // cards are collected, even if later stops remain.
                    if (orderRoot && customerCardList.Count == totalCustomerVisitedCount + 1)
                    {
                        break;
                    }
                }
            }
            return customerCardList;
        }

        /// <summary>
        /// Reads addresses from the local table and falls back to CustomerCard only when none are
        /// stored locally. Returns null when neither source has any and on any error.
        /// </summary>
        public IList<eCustomerAddress> customerAddressList(string CustomerCode)
        {
            IList<eCustomerAddress> unitCardnames = null;
            try
            {
                List<eCustomerAddress> addressList = null;
                lock (locker)
                {
                    // CLIENTCODE must equal the given code exactly; the code is not trimmed or
                    // case-folded.
                    addressList = this._sqLiteConnection.Table<eCustomerAddress>().Where(v => v.CLIENTCODE == CustomerCode).ToList();
                }

                if ((addressList == null || addressList.Count == 0))
                {
                    using (CustomerCard customerCard = new CustomerCard())
                    {
                        var tempAddressList = customerCard.GetCustomerCardAddress(CustomerCode);
                        if (tempAddressList != null)
                        {
                            addressList = new List<eCustomerAddress>();
                            for (int i = 0; i < tempAddressList.Count; i++)
                            {
                                eCustomerAddress cAddress = tempAddressList[i];
                                addressList.Add(cAddress);
                            }
                        }
                    }
                }

                if (addressList != null && addressList.Count > 0)
                {
                    unitCardnames = new ObservableCollection<eCustomerAddress>();
                    unitCardnames = addressList.ToList();
                }

                return unitCardnames;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks the card up locally first and falls back to CustomerCard.GetCustomer when the row
        /// is missing or the local query throws. The inner catch is what lets a failed local query
        /// still reach the fallback.
        /// </summary>
        public eCustomerCardDefination GetCustomerCard(string CustomerCode)
        {
            try
            {
                var query = "SELECT * FROM eCustomerCardDefination WHERE CODE= ?";
                eCustomerCardDefination CardDefination = null;
                try
                {
                    lock (locker)
                    {
                        // FirstOrDefault takes the first row when several rows share the code.
                        CardDefination = this._sqLiteConnection.Query<eCustomerCardDefination>(query, CustomerCode).FirstOrDefault();

                    }
                }
                catch (Exception)
                {
                    CardDefination = null;
                }

                if (CardDefination == null)
                {
                    using (CustomerCard customerCard = new CustomerCard())
                    {
                        CardDefination = customerCard.GetCustomer(CustomerCode);
                    }
                }

                return CardDefination;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a full customer card. The definition is found the same way as in GetCustomerCard,
        /// and then addresses and authorized contacts are attached. Returns null when no definition
        /// is found or when the outer block throws.
        /// </summary>
        public eCustomerCard customerCardDetail(string CustomerCode)
        {
            eCustomerCard card = null;
            try
            {
                var query = "SELECT * FROM eCustomerCardDefination WHERE CODE= ?";
                eCustomerCardDefination CardDefination = null;
                try
                {
                    lock (locker)
                    {
                        CardDefination = this._sqLiteConnection.Query<eCustomerCardDefination>(query, CustomerCode).FirstOrDefault();

                    }
                }
                catch (Exception)
                {
                    CardDefination = null;
                }

                if (CardDefination == null)
                {
                    using (CustomerCard customerCard = new CustomerCard())
                    {
                        CardDefination = customerCard.GetCustomer(CustomerCode);
                    }
                }

                if (CardDefination != null)
                {
                    card = new eCustomerCard();

                    List<eCustomerAddress> AddressList = null;
                    List<eCustomerAuthorized> Authorizeds = null;
                    try
                    {
                        // Unlike customerAddressList, this always appends the addresses from
                        // CustomerCard to the local ones instead of using them only as a fallback.
                        // If the second source throws, the outer catch keeps whatever local
                        // addresses were already read.
                        try
                        {
                            lock (locker)
                            {
                                AddressList =
                                    this._sqLiteConnection.Table<eCustomerAddress>().Where(v => v.CLIENTCODE == CustomerCode).ToList();
                            }
                        }
                        catch (Exception) { }
                        using (CustomerCard customerCard = new CustomerCard())
                        {
                            if (AddressList == null)
                            {
                                AddressList = new List<eCustomerAddress>();
                            }
                            var sAddress = customerCard.GetCustomerCardAddress(CustomerCode);
                            AddressList.AddRange(sAddress);
                        }
                    }
                    catch (Exception) { }

                    // A failed contact read leaves Authorized null, and the card is still
                    // returned.
                    try
                    {
                        lock (locker)
                        {
                            Authorizeds = this._sqLiteConnection.Table<eCustomerAuthorized>().Where(v => v.CUSTOMERCODE == CustomerCode).ToList();
                        }
                    }
                    catch (Exception) { }

                    card.CardDefination = CardDefination;
                    card.Address = AddressList;
                    card.Authorized = Authorizeds;
                    // Product, monthly sales and analysis data are not filled from this store and
                    // are left null.
                    card.Top5Products = null;
                    card.SalesPerMonth = null;
                    card.CustomerAnalyzeList = null;
                }

                return card;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the special codes of the requested type. Only an autocomplete call with
        /// non-blank text also filters by code or definition containing the text in upper case,
        /// lower case or as typed. No match gives null rather than an empty list.
        /// </summary>
        public Task<IList<eSpecodes>> SpecodeList(eSpecodeSP Parameters, Boolean fromAutoComplete)
        {
            return Task.Run(() =>
            {
                IList<eSpecodes> unitCardnames = null;
                try
                {
                    List<eSpecodes> specodeList = null;
                    lock (locker)
                    {
                        if (fromAutoComplete)
                        {
                            if (string.IsNullOrWhiteSpace(Parameters.Specode))
                            {
                                specodeList =
                                    this._sqLiteConnection.Table<eSpecodes>().Where(v => v.CODETYPE == Parameters.SpecodeType)
                                        .ToList();
                            }
                            else
                            {
                                specodeList =
                                    this._sqLiteConnection.Table<eSpecodes>().Where(
                                        v => v.CODETYPE == Parameters.SpecodeType && (v.SPECODE.ToUpper().Contains(Parameters.Specode.ToUpper())
                                        || v.DEFINITION_.ToUpper().Contains(Parameters.Specode.ToUpper())
                                        || v.SPECODE.ToLower().Contains(Parameters.Specode.ToLower())
                                        || v.DEFINITION_.ToLower().Contains(Parameters.Specode.ToLower())
                                        || v.SPECODE.Contains(Parameters.Specode) || v.DEFINITION_.Contains(Parameters.Specode))).ToList();
                            }
                        }
                        else
                        {
                            specodeList =
                                this._sqLiteConnection.Table<eSpecodes>().Where(v => v.CODETYPE == Parameters.SpecodeType).ToList();
                        }
                    }

                    if (specodeList != null && specodeList.Count > 0)
                    {
                        unitCardnames = new ObservableCollection<eSpecodes>();
                        unitCardnames = specodeList.ToList();
                    }

                    return unitCardnames;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// The value order matches the statement: the balance binds to SET and the code binds to
        /// WHERE. An unknown code updates no row, and any error is swallowed, so the caller gets no
        /// signal of failure.
        /// </summary>
        public void UpdateCustomerCardBalance(string CustomerCode, double NewBalance)
        {
            List<object> objects = new List<object>();
            objects.Add(NewBalance);
            objects.Add(CustomerCode);
            try
            {
                lock (locker)
                {
                    this._sqLiteConnection.Execute("UPDATE eCustomerCardDefination SET MAINBALANCE=? WHERE CODE= ? ", objects.ToArray());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the currencies attached to a customer's card, up to three, resolved against the
        /// currency codes from CurrencyLocalDB. Returns null when the currency list is missing,
        /// when Get throws, or on any other error. A card with no currency codes gives an empty
        /// list.
        /// </summary>
        public List<eCurrencyCode> customerCurrencyList(string CustomerCode)
        {
            List<eCurrencyCode> my = null;
            List<eCurrencyCode> currencies = null;
            using (CurrencyLocalDB currencyLocalDb = new CurrencyLocalDB())
            {
                currencies = currencyLocalDb.GetCurrencyCodes();
            }

            if (currencies == null)
            {
                return null;
            }

            try
            {
                lock (locker)
                {
                    eCustomerCardDefination CardDefination = this._sqLiteConnection.Get<eCustomerCardDefination>(v => v.CODE == CustomerCode);

                    if (CardDefination != null)
                    {
                        my = new List<eCurrencyCode>();
                        // A slot is included only when its code is non-blank, but the currency is
                        // matched on the slot's number field against CURNUMBER. A slot whose
                        // number has no match is skipped, so the list keeps slot order 1 to 3 with
                        // no empty entries.
                        if (!string.IsNullOrWhiteSpace(CardDefination.CURRENCY1CODE))
                        {
                            var c1 =
                                currencies.FirstOrDefault(f => f.CURNUMBER == CardDefination.CURRENCY1NO);
                            if (c1 != null)
                            {
                                my.Add(c1);
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(CardDefination.CURRENCY2CODE))
                        {
                            var c2 =
                                currencies.FirstOrDefault(
                                    f => f.CURNUMBER == CardDefination.CURRENCY2NO);
                            if (c2 != null)
                            {
                                my.Add(c2);
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(CardDefination.CURRENCY3CODE))
                        {
                            var c3 =
                                currencies.FirstOrDefault(
                                    f => f.CURNUMBER == CardDefination.CURRENCY3NO);
                            if (c3 != null)
                            {
                                my.Add(c3);
                            }
                        }
                    }
                }

                return my;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
