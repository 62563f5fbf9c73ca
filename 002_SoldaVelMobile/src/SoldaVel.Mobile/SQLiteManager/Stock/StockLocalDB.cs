/*
 * Reads stock data for the mobile client from local SQLite files: card search and group listing,
 * single-card lookup by code or barcode, prices, warehouse balances, sales and purchase
 * conditions, discount rows and pictures. StockLocalDB keeps one connection to the company's
 * Stock.db3 and opens General.db3 or Picture.db3 connections when it needs barcodes, customer last
 * prices or images. The public card methods run on Task.Run and read the active user and active
 * fiche from sData, so those should be set before they are called. GetStockCard builds a card from
 * barcode, price-list and customer-price reads, then asks GetSalesOrPurchasePrice for the price
 * the settings select and puts it first in the card's price list. Most methods catch every
 * exception and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SQLite;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.SalesCondition;
using SoldaVel.EntityMain.PurchaseCondition;
using SoldaVel.EntityMain.Common.Discount;
using SoldaVel.EntityMain.Common;
namespace SoldaVel.Mobile.SQLiteManager.Stock
{
    /// <summary>
    /// Each instance owns its own Stock.db3 connection and its own lock object, so the lock only
    /// coordinates calls made through the same instance.
    /// </summary>
    public class StockLocalDB : WorkerBase
    {
        /// <summary>
        /// Connection to Stock.db3, opened once in the constructor and used by every query on
        /// cards, prices, balances, conditions and discount rows in this class.
        /// </summary>
        SQLiteConnection _sqLiteConnection;


        public StockLocalDB()
        {
            string DBFileName = "Stock.db3";

            string folderPath = sData.CompanyDBPath();

            // The platform-specific ISqLiteConnection implementation registered with Xamarin.Forms
            // DependencyService supplies the connection for the company folder returned by
            // sData.CompanyDBPath().
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(folderPath, DBFileName);
        }

        /// <summary>
        /// Calls wrapped in lock(locker) are serialized across the Task.Run workers that share this
        /// instance. C# locks are reentrant, so the same thread taking locker again does not block.
        /// </summary>
        object locker = new object();


        #region STOCK

        /// <summary>
        /// Güncel Stok Listesi
        /// </summary>
        /// <param name="Code"></param> SearchExpression Stok Kodu, Stok Adı, Barkodu veya Master Barkodu...
        /// <returns></returns>
        public Task<IList<eStockCard>> stockCardList(string Code,bool fromAutoComplete)
        {
            // The whole search runs on a thread-pool thread, so the database work stays off the
            // caller's thread.
            return Task.Run(() =>
            {
                eActiveFiche activeFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;
                eUser activeUser = sData.ActiveUser == null ? null : sData.ActiveUser;
                // The user's price list number decides which eStockPrice rows are attached to the
                // cards when prices are shown in the list.
                int PriceListNo = activeUser.UserDetail.PriceListNo;

                // SQLite's NOCASE collation folds only ASCII letters, so Turkish spellings are
                // searched as separate variants. Code1 uppercases and turns Ü, İ, Ö, Ç, Ş, Ğ into
                // plain letters, and Code2 does the reverse. For "cay", Code1 is "CAY" and Code2
                // is "ÇAY", so a name stored as "ÇAY" is found.
                string Code1 = Code.ToUpper().Replace('Ü', 'U').Replace('İ', 'I').Replace('Ö', 'O').Replace('Ç', 'C').Replace('Ş', 'S').Replace('Ğ', 'G');
                string Code2 = Code.ToUpper().Replace('U', 'Ü').Replace('I', 'İ').Replace('O', 'Ö').Replace('C', 'Ç').Replace('S', 'Ş').Replace('G', 'Ğ');
                // Code3 lowercases, turns ü, ö, ç, ş, ğ into plain letters and i into dotless ı.
                // Code4 lowercases and goes the other way, so "cay" becomes "çay".
                string Code3 = Code.ToLower().Replace('ü', 'u').Replace('i', 'ı').Replace('ö', 'o').Replace('ç', 'c').Replace('ş', 's').Replace('ğ', 'g');
                string Code4 = Code.ToLower().Replace('u', 'ü').Replace('ı', 'i').Replace('o', 'ö').Replace('c', 'ç').Replace('s', 'ş').Replace('g', 'ğ');

                // Plain upper and lower case forms are searched as well, because NOCASE does not
                // match case pairs outside ASCII, such as Ş and ş.
                string Code51 = Code.ToUpper();
                string Code52 = Code.ToLower();


                // The order of these 14 values must match the 14 placeholders in StockQuery: NAME
                // and CODE with the raw text, NAME with Code1 to Code4, CODE with Code1 to Code4,
                // CODE with Code51 and Code52, then NAME with Code51 and Code52. Reordering either
                // side pairs patterns with the wrong columns.
                List<object> cardParameters = new List<object>();


                cardParameters.Add("%" + Code + "%");
                cardParameters.Add("%" + Code + "%");
                cardParameters.Add("%" + Code1 + "%");
                cardParameters.Add("%" + Code2 + "%");
                cardParameters.Add("%" + Code3 + "%");
                cardParameters.Add("%" + Code4 + "%");
                cardParameters.Add("%" + Code1 + "%");
                cardParameters.Add("%" + Code2 + "%");
                cardParameters.Add("%" + Code3 + "%");
                cardParameters.Add("%" + Code4 + "%");
                cardParameters.Add("%" + Code51 + "%");
                cardParameters.Add("%" + Code52 + "%");
                cardParameters.Add("%" + Code51 + "%");
                cardParameters.Add("%" + Code52 + "%");

                // An empty or whitespace Code turns every pattern into "%%", which matches any
                // non-null value, so the limit alone caps the result at 50 cards. Any search text
                // raises the cap to 500.
                string cardLimit = String.IsNullOrWhiteSpace(Code) ? " LIMIT 50" : " LIMIT 500";

                if (fromAutoComplete)
                {
                    // Autocomplete always uses the 500 cap, even when the text is empty.
                    cardLimit = " LIMIT 500 ";
                }

                // The query has no ORDER BY, so the LIMIT keeps rows in SQLite's order and the
                // sort by NAME is done later in memory on the rows that were kept.
                string StockQuery = "SELECT * FROM eStockCard  WHERE NAME LIKE ?  COLLATE NOCASE OR " +
                                    " CODE LIKE ?  COLLATE NOCASE OR NAME LIKE ?  COLLATE NOCASE OR NAME LIKE ?  COLLATE NOCASE OR NAME LIKE ?  COLLATE NOCASE OR NAME LIKE ?  COLLATE NOCASE OR " +
                                    " CODE LIKE ?  COLLATE NOCASE OR  CODE LIKE ?  COLLATE NOCASE OR  CODE LIKE ?  COLLATE NOCASE OR  CODE LIKE ? COLLATE NOCASE " +
                                    " OR  CODE LIKE ?  COLLATE NOCASE OR  CODE LIKE ? COLLATE NOCASE " +
                                    " OR NAME LIKE ?  COLLATE NOCASE OR NAME LIKE ?  COLLATE NOCASE " + cardLimit;

                IList<eStockCard> returnList = null;

                try
                {
                    List<eStockCard> upsertCard = null;



                    lock (locker)
                    {
                        // Only the card query runs under the lock. Query returns the mapped
                        // eStockCard rows as a list.
                        upsertCard = _sqLiteConnection.Query<eStockCard>(StockQuery, cardParameters.ToArray());
                    }
                    if (upsertCard != null)
                    {

                        if (upsertCard != null && upsertCard.Count > 0)
                        {


                            List<eStockPrice> allStockPriceList = null;


                            // The user's authorization setting decides whether prices are loaded.
                            // When they are, all rows of the user's price list are read once
                            // rather than once per card.
                            if (activeUser.AuthorizationDetail.ShowSalesPriceInCardList)
                            {
                                allStockPriceList = _sqLiteConnection.Table<eStockPrice>().Where(v => v.LISTNO == PriceListNo).ToList();
                            }


                            for (int i = 0; i < upsertCard.Count; i++)
                            {
                                var eCard = upsertCard[i];
                                // Price is cleared first, so a card whose code has no row in the
                                // loaded list, or whose user may not see prices, is returned with
                                // a null Price.
                                eCard.Price = null;

                                if (activeUser.AuthorizationDetail.ShowSalesPriceInCardList)
                                {
                                    if (allStockPriceList != null && allStockPriceList.Count > 0)
                                    {
                                        // Each card gets only the price rows whose STOCKCODE
                                        // equals its CODE. A card can get an empty list when its
                                        // code has no price on that list.
                                        eCard.Price = allStockPriceList.Where(z => z.STOCKCODE == eCard.CODE).ToList();
                                    }
                                }

                                
                                // Picture data is cleared from search results.
                                // AddPictureStockCardList is the method that fills PICTURE from
                                // Picture.db3.
                                eCard.PICTURE = "";

                            }
                            returnList = new System.Collections.ObjectModel.ObservableCollection<eStockCard>();

                                returnList = upsertCard.ToList();
                            }



                        }


                        // Results are sorted by NAME. If the query found no cards, returnList is
                        // still null here, so an empty search gives null rather than an empty
                        // list.
                        returnList = returnList != null ? returnList.OrderBy(f => f.NAME).ToList() : null;

                        return returnList;

                    }

                    catch (Exception)
                    {
                        // Any failure, including a failed query, is reported to the caller as
                        // null, the same as an empty result.
                        return null;
                    }
                });
        }
         
        /// <summary>
        /// Stok 
        /// </summary>
        /// <param name="GroupCode"></param>
        /// <returns></returns>
        public Task<IList<eStockCard>> stockCardListByGroup(string GroupCode, string SubGroupCode="")
        {
            // Lists every card in a main group, optionally narrowed to one subgroup, by exact
            // match and with no row limit. Price and picture handling is the same as in
            // stockCardList.
            return Task.Run(() =>
            {
                eActiveFiche activeFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;
                eUser activeUser = sData.ActiveUser == null ? null : sData.ActiveUser;
                int PriceListNo = activeUser.UserDetail.PriceListNo;

                List<object> cardParameters = new List<object>();


                cardParameters.Add(GroupCode);
                // The trailing space after the placeholder lets the subgroup condition be appended
                // directly below.
                string StockQuery = "SELECT * FROM eStockCard WHERE MAINGROUPCODE= ? ";

                // A null, empty or whitespace SubGroupCode leaves the filter on the main group
                // only, so the default "" lists the whole group.
                if (!String.IsNullOrWhiteSpace(SubGroupCode))
                { 
                    cardParameters.Add(SubGroupCode);
                    StockQuery += "AND  SUBGROUPCODE = ?";
                    
                }

                
                IList<eStockCard> returnList = null;

                try
                {
                    List<eStockCard> upsertCard = null;

                    lock (locker)
                    {
                        upsertCard = _sqLiteConnection.Query<eStockCard>(StockQuery, cardParameters.ToArray());
                    }
                    if (upsertCard != null)
                    {

                        if (upsertCard != null && upsertCard.Count > 0)
                        {


                            List<eStockPrice> allStockPriceList = null;


                            // As in stockCardList, one read of the user's price list is shared by
                            // all cards, and prices are attached only when the user may see them
                            // in the card list.
                            if (activeUser.AuthorizationDetail.ShowSalesPriceInCardList)
                            {
                                allStockPriceList = _sqLiteConnection.Table<eStockPrice>().Where(v => v.LISTNO == PriceListNo).ToList();
                            }


                            for (int i = 0; i < upsertCard.Count; i++)
                            {
                                var eCard = upsertCard[i];
                                eCard.Price = null;

                                if (activeUser.AuthorizationDetail.ShowSalesPriceInCardList)
                                {
                                    if (allStockPriceList != null && allStockPriceList.Count > 0)
                                    {
                                        eCard.Price = allStockPriceList.Where(z => z.STOCKCODE == eCard.CODE).ToList();
                                    }
                                }

                                // PICTURE is blanked here as well, leaving image loading to
                                // AddPictureStockCardList.
                                eCard.PICTURE = "";

                            }
                            returnList = new System.Collections.ObjectModel.ObservableCollection<eStockCard>();

                            returnList = upsertCard.ToList();
                        }


                    }


                    // An empty group yields null, not an empty list. Non-empty results are sorted
                    // by NAME.
                    returnList = returnList != null ? returnList.OrderBy(f => f.NAME).ToList() : null;

                    return returnList;

                }

                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Stok Kodu Göre Kart Getir
        /// </summary>
        /// <param name="ItemCode"></param>
        /// <returns></returns>
        public Task<eStockCard> GetStockCard(string ItemCode)
        {
            // Builds the full card for one stock code. Get throws when no card has that CODE, and
            // the catch below turns that into a null result.
            return Task.Run(() =>
            {
                eStockCard stockCard = null;

                eActiveFiche activeFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;
                eUser activeUser = sData.ActiveUser == null ? null : sData.ActiveUser;

                try
                {
                    lock (locker)
                    {
                        stockCard = _sqLiteConnection.Get<eStockCard>(s => s.CODE == ItemCode);
                    }
                    if (stockCard != null)
                    {
                        List<eStockPrice> SPriceList = null;
                        List<eCustomerLastPrice> customerLastPriceList = null;

                        using (GeneralLocalDB generalDB = new GeneralLocalDB())
                        {
                            // The barcode is read from General.db3 through a GeneralLocalDB that
                            // is disposed as soon as the barcode is read.
                            stockCard.BARCODE = generalDB.GetStockBarcode(stockCard.CODE);
                        }


                        // Both branches load every eStockPrice row for the item, across all price
                        // lists, into Price.
                        if (activeFiche != null && activeFiche.PurchaseOrSales == 1)
                        {
                            lock (locker)
                            {
                                SPriceList = _sqLiteConnection.Table<eStockPrice>().Where(v => v.STOCKCODE == ItemCode).ToList();
                            }

                            stockCard.Price = SPriceList;
                        }
                        else
                        {
                            lock (locker)
                            {
                                SPriceList = _sqLiteConnection.Table<eStockPrice>().Where(v => v.STOCKCODE == ItemCode).ToList();
                            }

                            stockCard.Price = SPriceList;

                        }


                        // Customer last prices are loaded only on a fiche whose PurchaseOrSales is
                        // 1, from General.db3, and only when the fiche has a customer code.
                        // Without a customer code CustomerLastPrice is set to null.
                        if(activeFiche != null && activeFiche.PurchaseOrSales == 1)
                        {
                            SQLiteConnection generalSqlConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "General.db3");

                            if (!String.IsNullOrEmpty(activeFiche.CustomerCode))
                            {
                                lock (locker)
                                {
                                    customerLastPriceList = generalSqlConnection.Table<eCustomerLastPrice>().Where(v => v.STOCK_CODE == ItemCode && v.CUSTOMER_CODE == activeFiche.CustomerCode).ToList();
                                }
                            }

                            stockCard.CustomerLastPrice = customerLastPriceList;
                        }


                        // With an active fiche whose PurchaseOrSales is not -1, the price chosen
                        // by the settings is added. It is inserted at index 0 so callers find it
                        // ahead of the raw price-list rows, or it becomes the only entry when
                        // Price is null or empty.
                        if(activeFiche != null && activeFiche.PurchaseOrSales != -1)
                        {
                            eStockPrice salesOrPrice = GetSalesOrPurchasePrice(ItemCode);

                            if(salesOrPrice != null)
                            {
                                if(stockCard.Price != null && stockCard.Price.Count > 0)
                                {
                                    stockCard.Price.Insert(0, salesOrPrice);
                                }
                                else
                                {
                                    stockCard.Price = new List<eStockPrice>();
                                    stockCard.Price.Add(salesOrPrice);
                                }
                            }
                        }

                       
                        // Top10PurchasePrice is always returned as null from this method.
                        stockCard.Top10PurchasePrice = null;

                    }

                    return stockCard;
                }
                catch (Exception)
                {
                    // A missing card makes Get throw, so an unknown code returns null here, as
                    // does any other failure.
                    return null;
                }
            });
        }


        /// <summary>
        /// Satış Şartı ve Genel Fiyat Listesinden Fiyat Getirir.
        /// </summary>
        /// <param name="ItemCode"></param>
        /// <returns></returns>
        eStockPrice GetSalesOrPurchasePrice(string ItemCode)
        {
            // GetSalesOrPurchasePrice walks the price sources in a fixed order and returns the
            // first price it finds, or null. Later steps run only when every earlier step has not
            // returned.
            List<eStockPrice> priceList = null;

            eStockCardSP Parameters = new eStockCardSP();

            eActiveFiche activeFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;
            eGeneralSettings GeneralSettings = sData.ActiveUser.GeneralSettings;

            // Without an active fiche SalesOrPurchase stays -1. That value matches neither branch
            // below, so the method returns null.
            Parameters.SalesOrPurchase = -1;
            Parameters.Code = ItemCode;

            if (activeFiche != null)
            {
                Parameters.SalesOrPurchase = activeFiche.PurchaseOrSales; 
                Parameters.CustomerCode = activeFiche.CustomerCode;
                Parameters.RespCenterPriceListNo = activeFiche.RespCenterPriceListNo; 
                Parameters.CustomerPriceListNo = activeFiche.CustomerPriceListNo; 
                Parameters.CustomerDiscountCode = activeFiche.CustomerDiscountCode; 
            }

            try
            {
                // The purchase path, for SalesOrPurchase 0, first uses a dated purchase condition
                // for the customer, then the general purchase price list when that setting is on.
                if (Parameters.SalesOrPurchase == 0)
                {
                    if (GeneralSettings.UsePurchaseCondition)
                    {
                        ePurchaseConditionSP PurchaseConditionSP = new ePurchaseConditionSP();

                        PurchaseConditionSP.CUSTOMER_CODE = Parameters.CustomerCode;
                        PurchaseConditionSP.ITEM_CODE = Parameters.Code;

                        // Conditions are looked up only when the fiche has a customer code. With
                        // no code the method falls straight to the general purchase list.
                        if (!String.IsNullOrWhiteSpace(Parameters.CustomerCode))
                        {
                            List<ePurchaseCondition> PurchaseConditionList = PurchaseCondition(PurchaseConditionSP);

                            if (PurchaseConditionList != null && PurchaseConditionList.Count > 0)
                            {
                                // When several conditions are active for the item and customer,
                                // the first row returned is used. Its gross price and six discount
                                // rates become a new eStockPrice with a fixed list label.
                                ePurchaseCondition eCondition = PurchaseConditionList[0];

                                eStockPrice SPrice = new eStockPrice()
                                {
                                    CURRENCY = eCondition.CURRENCY,
                                    CURRENCY_NAME = eCondition.CURRENCY_NAME,
                                    LISTNAME = "ÖZEL FİYAT",
                                    PRICE = eCondition.GROSSPRICE,
                                    STOCKCODE = eCondition.STOCKCODE,
                                    DISCOUNT1RATE = eCondition.DISCOUNT1RATE,
                                    DISCOUNT2RATE = eCondition.DISCOUNT2RATE,
                                    DISCOUNT3RATE = eCondition.DISCOUNT3RATE,
                                    DISCOUNT4RATE = eCondition.DISCOUNT4RATE,
                                    DISCOUNT5RATE = eCondition.DISCOUNT5RATE,
                                    DISCOUNT6RATE = eCondition.DISCOUNT6RATE
                                };

                                return SPrice;
                            }
                        }
                    }

                    if (priceList == null || priceList.Count == 0)
                    {
                        if (GeneralSettings.UseGeneralPriceNoForPurchase)
                        {
                            // The general purchase price comes from the list number in the
                            // settings. Discount rates from the discount matrix row whose stock
                            // code matches the price's DISCOUNTCODE and whose customer code
                            // matches the fiche's CustomerDiscountCode replace the price's own
                            // rates.
                            eStockPrice SPrice = GetStockPriceByListNo(Parameters, GeneralSettings.GeneralPriceNoForPurchase);

                            if (SPrice != null)
                            {
                                SPrice.LISTNAME = "GENEL FİYAT NO";

                                List<eDiscountMatris> DiscountList = this.GetStockCustomerDiscountList();

                                if (DiscountList != null && DiscountList.Count > 0)
                                {
                                    eDiscountMatris discount = DiscountList.FirstOrDefault(f => f.DISCSTOCKCODE == SPrice.DISCOUNTCODE && f.DISCCUSTOMERCODE == Parameters.CustomerDiscountCode);

                                    if (discount != null)
                                    {
                                        SPrice.DISCOUNT1RATE = discount.DISCOUNT1RATE;
                                        SPrice.DISCOUNT2RATE = discount.DISCOUNT2RATE;
                                        SPrice.DISCOUNT3RATE = discount.DISCOUNT3RATE;
                                        SPrice.DISCOUNT4RATE = discount.DISCOUNT4RATE;
                                        SPrice.DISCOUNT5RATE = discount.DISCOUNT5RATE;
                                        SPrice.DISCOUNT6RATE = discount.DISCOUNT6RATE;
                                    }
                                }

                                return SPrice;
                            }

                            // When the general purchase list is enabled but has no row for the
                            // item, null is returned at once.
                            return null;
                        }
                    }
                }
                else if (Parameters.SalesOrPurchase == 1)
                {
                    // The sales path, for SalesOrPurchase 1, tries in order: a dated sales
                    // condition for the customer, the fiche's responsibility-centre price list,
                    // the general price list from settings, the customer's own price list, and
                    // finally price list number 1. Each source is used only when its setting is on
                    // and a price row exists.
                    if (GeneralSettings.UseSalesCondition)
                    {
                        eSalesConditionSP SalesConditionSP = new eSalesConditionSP();

                        SalesConditionSP.CUSTOMER_CODE = Parameters.CustomerCode;
                        SalesConditionSP.ITEM_CODE = Parameters.Code;

                        if (!String.IsNullOrWhiteSpace(Parameters.CustomerCode))
                        {
                            List<eSalesCondition> SalesConditionList = SalesCondition(SalesConditionSP);

                            if (SalesConditionList != null && SalesConditionList.Count > 0)
                            {
                                eSalesCondition eCondition = SalesConditionList[0];

                                eStockPrice SPrice = new eStockPrice()
                                {
                                    CURRENCY = eCondition.CURRENCY,
                                    CURRENCY_NAME = eCondition.CURRENCY_NAME,
                                    LISTNAME = "ÖZEL FİYAT",
                                    PRICE = eCondition.GROSSPRICE,
                                    STOCKCODE = eCondition.STOCKCODE,
                                    DISCOUNT1RATE = eCondition.DISCOUNT1RATE,
                                    DISCOUNT2RATE = eCondition.DISCOUNT2RATE,
                                    DISCOUNT3RATE = eCondition.DISCOUNT3RATE,
                                    DISCOUNT4RATE = eCondition.DISCOUNT4RATE,
                                    DISCOUNT5RATE = eCondition.DISCOUNT5RATE,
                                    DISCOUNT6RATE = eCondition.DISCOUNT6RATE
                                };

                                return SPrice;
                            }
                        }
                    }

                    if (priceList == null || priceList.Count == 0)
                    {
                        if (GeneralSettings.UseRespCenterPrice)
                        {
                            // The price list number comes from the active fiche, not from the
                            // settings. A fiche without a matching row falls through to the next
                            // source.
                            eStockPrice SPrice = GetStockPriceByListNo(Parameters, Parameters.RespCenterPriceListNo);

                            if (SPrice != null)
                            {
                                SPrice.LISTNAME = "SRM. MRK. FİYAT";

                                // The whole discount matrix is read and searched in memory.
                                // Without a matching row the rates stored on the price row are
                                // kept.
                                List<eDiscountMatris> DiscountList = this.GetStockCustomerDiscountList();

                                if (DiscountList != null && DiscountList.Count > 0)
                                {
                                    eDiscountMatris discount = DiscountList.FirstOrDefault(f => f.DISCSTOCKCODE == SPrice.DISCOUNTCODE && f.DISCCUSTOMERCODE == Parameters.CustomerDiscountCode);

                                    if (discount != null)
                                    {
                                        SPrice.DISCOUNT1RATE = discount.DISCOUNT1RATE;
                                        SPrice.DISCOUNT2RATE = discount.DISCOUNT2RATE;
                                        SPrice.DISCOUNT3RATE = discount.DISCOUNT3RATE;
                                        SPrice.DISCOUNT4RATE = discount.DISCOUNT4RATE;
                                        SPrice.DISCOUNT5RATE = discount.DISCOUNT5RATE;
                                        SPrice.DISCOUNT6RATE = discount.DISCOUNT6RATE;
                                    }
                                }

                                return SPrice;
                            }
                        }
                    }

                    if (priceList == null || priceList.Count == 0)
                    {
                        if (GeneralSettings.UseGeneralPriceNo)
                        {
                            eStockPrice SPrice = GetStockPriceByListNo(Parameters, GeneralSettings.GeneralPriceNo);

                            if (SPrice != null)
                            {
                                SPrice.LISTNAME = "GENEL FİYAT NO";

                                List<eDiscountMatris> DiscountList = this.GetStockCustomerDiscountList();

                                if (DiscountList != null && DiscountList.Count > 0)
                                {
                                    eDiscountMatris discount = DiscountList.FirstOrDefault(f => f.DISCSTOCKCODE == SPrice.DISCOUNTCODE && f.DISCCUSTOMERCODE == Parameters.CustomerDiscountCode);

                                    if (discount != null)
                                    {
                                        SPrice.DISCOUNT1RATE = discount.DISCOUNT1RATE;
                                        SPrice.DISCOUNT2RATE = discount.DISCOUNT2RATE;
                                        SPrice.DISCOUNT3RATE = discount.DISCOUNT3RATE;
                                        SPrice.DISCOUNT4RATE = discount.DISCOUNT4RATE;
                                        SPrice.DISCOUNT5RATE = discount.DISCOUNT5RATE;
                                        SPrice.DISCOUNT6RATE = discount.DISCOUNT6RATE;
                                    }
                                }

                                return SPrice;
                            }
                        }
                    }

                    if (priceList == null || priceList.Count == 0)
                    {
                        if (GeneralSettings.UseCustomerListPriceNo)
                        {
                            // The customer's own price list number is taken from the active fiche.
                            eStockPrice SPrice = GetStockPriceByListNo(Parameters, Parameters.CustomerPriceListNo);

                            if (SPrice != null)
                            {
                                SPrice.LISTNAME = "CARİ LİSTE FİY.";

                                List<eDiscountMatris> DiscountList = this.GetStockCustomerDiscountList();

                                if (DiscountList != null && DiscountList.Count > 0)
                                {
                                    eDiscountMatris discount = DiscountList.FirstOrDefault(f => f.DISCSTOCKCODE == SPrice.DISCOUNTCODE && f.DISCCUSTOMERCODE == Parameters.CustomerDiscountCode);

                                    if (discount != null)
                                    {
                                        SPrice.DISCOUNT1RATE = discount.DISCOUNT1RATE;
                                        SPrice.DISCOUNT2RATE = discount.DISCOUNT2RATE;
                                        SPrice.DISCOUNT3RATE = discount.DISCOUNT3RATE;
                                        SPrice.DISCOUNT4RATE = discount.DISCOUNT4RATE;
                                        SPrice.DISCOUNT5RATE = discount.DISCOUNT5RATE;
                                        SPrice.DISCOUNT6RATE = discount.DISCOUNT6RATE;
                                    }
                                }

                                return SPrice;
                            }
                        }
                    }

                    if (priceList == null || priceList.Count == 0)
                    {
                        if (GeneralSettings.UseDefinedFirstPriceNo)
                        {
                            // The last fallback always uses price list number 1 when
                            // UseDefinedFirstPriceNo is on.
                            eStockPrice SPrice = GetStockPriceByListNo(Parameters, 1);

                            if (SPrice != null)
                            {
                                SPrice.LISTNAME = "TAN. İLK FİYAT";

                                List<eDiscountMatris> DiscountList = this.GetStockCustomerDiscountList();

                                if (DiscountList != null && DiscountList.Count > 0)
                                {
                                    eDiscountMatris discount = DiscountList.FirstOrDefault(f => f.DISCSTOCKCODE == SPrice.DISCOUNTCODE && f.DISCCUSTOMERCODE == Parameters.CustomerDiscountCode);

                                    if (discount != null)
                                    {
                                        SPrice.DISCOUNT1RATE = discount.DISCOUNT1RATE;
                                        SPrice.DISCOUNT2RATE = discount.DISCOUNT2RATE;
                                        SPrice.DISCOUNT3RATE = discount.DISCOUNT3RATE;
                                        SPrice.DISCOUNT4RATE = discount.DISCOUNT4RATE;
                                        SPrice.DISCOUNT5RATE = discount.DISCOUNT5RATE;
                                        SPrice.DISCOUNT6RATE = discount.DISCOUNT6RATE;
                                    }
                                }

                                return SPrice;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors in any lookup make the whole selection return null, so GetStockCard then
                // adds no chosen price.
                return null;
            }

            // This is reached when the sales or purchase sources have no price, or for any
            // SalesOrPurchase value other than 0 or 1.
            return null;
        }

        /// <summary>
        /// Returns the single price row for the item on one list number. Get throws when no row
        /// matches, and the catch turns that into null, so null means the list has no price for the
        /// item.
        /// </summary>
        eStockPrice GetStockPriceByListNo(eStockCardSP Parameters, int ListNo)
        {
            try
            {
                lock (locker)
                {
                    lock (locker)
                    {
                        return _sqLiteConnection.Get<eStockPrice>(v => v.STOCKCODE == Parameters.Code && v.LISTNO == ListNo);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Stok bilgilerini barkoda göre getirir.
        /// </summary>
        /// <param name="Barcode"></param>
        /// <returns></returns>
        public Task<eStockCard> GetStockCardByBarcode(string Barcode)
        {
            // Resolves a barcode through the eStockBarcode table in General.db3, then builds the
            // card with GetStockCard. The barcode must match exactly.
            return Task.Run(async () =>
            {
                eStockCard stockCard = null;

                eActiveFiche activeFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;
                eUser activeUser = sData.ActiveUser == null ? null : sData.ActiveUser;

                try
                {
                    SQLiteConnection generalSqlConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "General.db3");

                    // Get throws when no barcode row matches. The exception is caught below, so an
                    // unknown barcode returns null.
                    eStockBarcode barcodeModel = generalSqlConnection.Get<eStockBarcode>(s => s.BARCODE == Barcode);

                    if (barcodeModel != null)
                    {
                        stockCard = await GetStockCard(barcodeModel.STOCKCODE);
                    }

                    return stockCard;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Detay Bilgisi İçerir. ( flashpage için)
        /// </summary>
        /// <returns></returns>
        public Task<eStockCard> GetStockCardDetail(string ItemCode)
        {
            // Extends GetStockCard with per-warehouse balances for a detail page. When the card is
            // not found, null is returned without reading balances.
            return Task.Run(async () =>
            {
                eStockCard stockCard = await GetStockCard(ItemCode);

                if (stockCard != null)
                {
                    stockCard.WarehouseBalance = GetAllWarehouseBalanceForItem(ItemCode);
                    // The statistics fields are always returned as null from this method.
                    stockCard.Top10SalesPrice = null;
                    stockCard.Top10PurchasePrice = null;
                    stockCard.PrefferedTop5Customer = null;
                    stockCard.MonthlySalesAmount = null;
                }

                return stockCard;
            });
        }



        /// <summary>
        /// Stok Miktarı
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public Task<eStockBalance> GetItemWarehouseBalance(eStockBalanceSP Parameters)
        {
            // Returns the balance of one item in one warehouse. No matching row makes Get throw,
            // which is returned as null.
            return Task.Run(() =>
            {
                try
                {
                    lock (locker)
                    {
                        eStockBalance balance = _sqLiteConnection.Get<eStockBalance>(s => s.STOCKCODE == Parameters.StockCode && s.WAREHOUESE_NR == Parameters.WarehouseNumber);
                        return balance;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Returns all balance rows of the item, named after their warehouses, with a synthetic
        /// total row at index 0 when any rows exist.
        /// </summary>
        public List<eStockBalance> GetAllWarehouseBalanceForItem(string ItemCode)
        {
            using (GeneralLocalDB generalDB = new GeneralLocalDB())
            {
                try
                {
                    // An item with no balance rows yields an empty list, returned as is without a
                    // total row.
                    List<eStockBalance> StockBalanceList = _sqLiteConnection.Table<eStockBalance>().Where(v => v.STOCKCODE == ItemCode).ToList();

                    if (StockBalanceList != null && StockBalanceList.Count > 0)
                    {
                        List<eWareHouse> allWarehouse = generalDB.GetWareHouseList();

                        if (allWarehouse != null)
                        {
                            for (int i = 0; i < StockBalanceList.Count; i++)
                            {
                                var balance = StockBalanceList[i];

                                // Balances are matched to warehouses by number. A balance with no
                                // matching warehouse keeps whatever WAREHOUSE_NAME it already had.
                                eWareHouse WName = allWarehouse.FirstOrDefault(f => f.NR == balance.WAREHOUESE_NR);

                                if (WName != null)
                                {
                                    balance.WAREHOUSE_NAME = WName.NAME;
                                }
                            }


                            if (StockBalanceList != null)
                            {
                                // The total row uses warehouse number -1 so it can be told apart
                                // from real warehouses. Its quantities are sums over all rows;
                                // balances of 10 and 5 give a total BALANCE of 15.
                                eStockBalance AllWareHouse = new eStockBalance();
                                AllWareHouse.WAREHOUESE_NR = -1;
                                AllWareHouse.WAREHOUSE_NAME = "TÜM DEPOLAR";
                                AllWareHouse.BALANCE = StockBalanceList.Sum(s => s.BALANCE);
                                AllWareHouse.SALESRESERVED = StockBalanceList.Sum(s => s.SALESRESERVED);
                                AllWareHouse.PURCHASERESERVED = StockBalanceList.Sum(S => S.PURCHASERESERVED);

                                // The total row is added only when the warehouse list could be
                                // read, and it is always first so callers can show it at the top.
                                StockBalanceList.Insert(0, AllWareHouse);
                            }
                        }
                    }


                    return StockBalanceList;
                }
                catch (Exception)
                {
                    // Any failure, including reading the warehouse list, returns null instead of a
                    // partial list.
                    return null;
                }
            }
        }

        #endregion

        #region STOCK CONDITION

        /// <summary>
        /// Returns the sales conditions for one item and customer whose date range contains today.
        /// </summary>
        public List<eSalesCondition> SalesCondition(eSalesConditionSP Parameters)
        {
            // Dates are passed as zero-padded year-month-day text, which sorts the same as the
            // dates themselves. The BEGDATE and ENDDATE comparisons are text comparisons against
            // this string.
            string EndDay = DateTime.Now.Date.ToString("yyyy-MM-dd");


            List<object> Parameter = new List<object>();

            // The order must match the placeholders: item code, customer code, then today twice
            // for the start and end bounds.
            Parameter.Add(Parameters.ITEM_CODE);
            Parameter.Add(Parameters.CUSTOMER_CODE);
            Parameter.Add(EndDay);
            Parameter.Add(EndDay);

            string Query = "SELECT * FROM eSalesCondition  WHERE STOCKCODE=? AND CUSTOMERCODE=?  AND " +
                           " BEGDATE<=?  AND ENDDATE>=?  ";

            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Query<eSalesCondition>(Query, Parameter.ToArray());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as SalesCondition but against the ePurchaseCondition table, with the same parameter
        /// order and date rule.
        /// </summary>
        public List<ePurchaseCondition> PurchaseCondition(ePurchaseConditionSP Parameters)
        {
            string EndDay = DateTime.Now.Date.ToString("yyyy-MM-dd");


            List<object> Parameter = new List<object>();

            Parameter.Add(Parameters.ITEM_CODE);
            Parameter.Add(Parameters.CUSTOMER_CODE);
            Parameter.Add(EndDay);
            Parameter.Add(EndDay);

            string Query = "SELECT * FROM ePurchaseCondition  WHERE STOCKCODE=? AND CUSTOMERCODE=?  AND " +
                           " BEGDATE<=?  AND ENDDATE>=?  ";

            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Query<ePurchaseCondition>(Query, Parameter.ToArray());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the whole discount matrix. GetSalesOrPurchasePrice calls this for every price it
        /// returns and searches the rows in memory.
        /// </summary>
        public List<eDiscountMatris> GetStockCustomerDiscountList()
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eDiscountMatris>().ToList();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region SELECT

        /// <summary>
        /// Returns one row per distinct LISTNO, the first row read for each list, which gives one
        /// entry per price list present in the table.
        /// </summary>
        public List<eStockPrice> StockPriceList()
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eStockPrice>()
                                    .GroupBy(x => x.LISTNO)
                                    .Select(s => s.First()).ToList();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region PICTURE

        /// <summary>
        /// SearchType 0 searches pictures by stock name or code text. SearchType 1 filters by exact
        /// main group code, and any other value filters by exact subgroup code.
        /// </summary>
        public List<eStockPicture> GetPictureList(int SearchType, string Code)
        {
            try
            {
                if (SearchType == 1 || SearchType == 2)
                {
                    // The group searches need a code, so an empty one returns null before any
                    // connection is opened.
                    if (String.IsNullOrWhiteSpace(Code))
                        return null;
                }


                List<eStockPicture> returnList = null;

                eUser activeUser = sData.ActiveUser == null ? null : sData.ActiveUser;

                SQLiteConnection pictureSqlConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "Picture.db3");

                if (SearchType == 0)
                {
                    List<object> cardParameters = new List<object>();

                    // These are the same Turkish letter variants as in stockCardList, and they
                    // exist for the same NOCASE reason. A null Code throws here and is returned as
                    // null by the outer catch.
                    string Code1 = Code.ToUpper().Replace('Ü', 'U').Replace('İ', 'I').Replace('Ö', 'O').Replace('Ç', 'C').Replace('Ş', 'S').Replace('Ğ', 'G');
                    string Code2 = Code.ToUpper().Replace('U', 'Ü').Replace('I', 'İ').Replace('O', 'Ö').Replace('C', 'Ç').Replace('S', 'Ş').Replace('G', 'Ğ');
                    string Code3 = Code.ToLower().Replace('ü', 'u').Replace('i', 'ı').Replace('ö', 'o').Replace('ç', 'c').Replace('ş', 's').Replace('ğ', 'g');
                    string Code4 = Code.ToLower().Replace('u', 'ü').Replace('ı', 'i').Replace('o', 'ö').Replace('c', 'ç').Replace('s', 'ş').Replace('g', 'ğ');

                    string Code51 = Code.ToUpper();
                    string Code52 = Code.ToLower();

                    // The parameter order matches the placeholders in the same way as in
                    // stockCardList, with STOCKNAME and STOCKCODE in place of NAME and CODE.
                    cardParameters.Add("%" + Code + "%");
                    cardParameters.Add("%" + Code + "%");
                    cardParameters.Add("%" + Code1 + "%");
                    cardParameters.Add("%" + Code2 + "%");
                    cardParameters.Add("%" + Code3 + "%");
                    cardParameters.Add("%" + Code4 + "%");
                    cardParameters.Add("%" + Code1 + "%");
                    cardParameters.Add("%" + Code2 + "%");
                    cardParameters.Add("%" + Code3 + "%");
                    cardParameters.Add("%" + Code4 + "%");
                    cardParameters.Add("%" + Code51 + "%");
                    cardParameters.Add("%" + Code52 + "%");
                    cardParameters.Add("%" + Code51 + "%");
                    cardParameters.Add("%" + Code52 + "%");

                    // Picture searches use larger caps than card searches: 100 rows for empty
                    // text, 750 otherwise.
                    string cardLimit = String.IsNullOrWhiteSpace(Code) ? " LIMIT 100" : " LIMIT 750";

                    // The OR chain is in parentheses after "1=1 AND", so the LIMIT applies to the
                    // whole match set.
                    string StockQuery = "SELECT * FROM eStockPicture  WHERE 1=1 AND (STOCKNAME LIKE ?  COLLATE NOCASE OR " +
                                        " STOCKCODE LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR " +
                                        " STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ? COLLATE NOCASE " +
                                        " OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ? COLLATE NOCASE " +
                                        " OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE ) " + cardLimit + " ";





                    lock (locker)
                    {
                        returnList = pictureSqlConnection.Query<eStockPicture>(StockQuery, cardParameters.ToArray());
                    }
                }
                else if (SearchType == 1)
                {
                    try
                    {


                        lock (locker)
                        {
                            // Group searches have no row limit.
                            returnList = pictureSqlConnection.Table<eStockPicture>().Where(s => s.MAINGROUPCODE == Code).ToList();
                        }
                    }
                    catch (Exception)
                    {
                        returnList = null;
                    }
                }
                else
                {
                    try
                    {


                        lock (locker)
                        {
                            returnList = pictureSqlConnection.Table<eStockPicture>().Where(s => s.SUBGROUPCODE == Code).ToList();
                        }
                    }
                    catch (Exception)
                    {
                        returnList = null;
                    }
                }






                return returnList;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fills PICTURE on the given cards from Picture.db3 and returns the same list instance.
        /// Null or empty lists are returned unchanged.
        /// </summary>
        public IList<eStockCard> AddPictureStockCardList(IList<eStockCard> list)
        {
            if (list != null && list.Count > 0)
            {
                List<string> asd = new List<string>();

                for (int i = 0; i < list.Count; i++)
                {
                    asd.Add(list[i].CODE);
                }

                // All pictures are fetched in one call for every code in the list, rather than one
                // query per card.
                var t = GetPictureForItem(asd);

                if (t != null && t.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        var Stock = list[i];

                        // When a code has several picture rows, the first one found is used. Cards
                        // without a picture keep their current PICTURE, which the list methods set
                        // to "".
                        var controlPicture = t.FirstOrDefault(z => z.STOCKCODE == Stock.CODE);

                        if (controlPicture != null)
                        {
                            Stock.PICTURE = controlPicture.PICTURE;
                        }
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// Returns picture rows whose STOCKCODE is in the given list, or null on any failure. A new
        /// Picture.db3 connection is requested on each call.
        /// </summary>
        public IList<eStockPicture> GetPictureForItem(List<string> itemsCode)
        {
            SQLiteConnection pictureSqlConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "Picture.db3");


            lock (locker)
            {
                try
                {
                    IList<eStockPicture> pictureList = pictureSqlConnection.Table<eStockPicture>().Where(v => itemsCode.Contains(v.STOCKCODE)).ToList();

                    return pictureList;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }


        #endregion
    }
}
