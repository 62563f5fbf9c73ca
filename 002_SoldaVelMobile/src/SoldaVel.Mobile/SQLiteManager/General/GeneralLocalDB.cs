/*
 * Reads reference and stock data for the active company from local SQLite files, General.db3 and,
 * for prices, Stock.db3. Each reader takes the instance-wide lock, runs one query and returns the
 * rows; any exception becomes null, or an empty string for the barcode lookup. The company number
 * in sData filters branches, departments and warehouses. The stock-card search is async and folds
 * Turkish letters so that accented and plain spellings match each other. Some pick lists get an
 * extra entry added at index 0 before they are returned.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Department;
using SoldaVel.EntityMain.Common.Order;
using SoldaVel.EntityMain.Common.PayPlan;
using SoldaVel.EntityMain.Common.ProjectCode;
using SoldaVel.EntityMain.Common.ResponsibilityCenter;
using SoldaVel.EntityMain.Common.TradeType;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Root_VisitEntity.Visit;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using SoldaVel.EntityMain.lorlarixProcess;
using System.Collections.ObjectModel;

namespace SoldaVel.Mobile.SQLiteManager.General
{
    public class GeneralLocalDB : WorkerBase
    {
        /// <summary>
        /// Connection to General.db3 in the company database folder, opened once per instance and
        /// used by every reader except ServicesCardList.
        /// </summary>
        SQLite.SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Serializes access to the connections, but only among calls made through this same
        /// instance.
        /// </summary>
        object locker = new object();
        /// <summary>
        /// Gets the folder from sData.CompanyDBPath, so the active company must be set before the
        /// class is created.
        /// </summary>
        public GeneralLocalDB()
        {
            string paswordFileName = "General.db3";
            string folderNameByDatabase = sData.CompanyDBPath();
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(folderNameByDatabase, paswordFileName);
        }


        #region STOK İŞLEMLERİ
        #region StockCard
        /// <summary>
        /// Searches stock cards by name or code and returns them sorted by NAME, with Price cleared
        /// and PICTURE blanked. Returns null, not an empty list, when nothing matches or the query
        /// fails. Code must not be null, because the case folding runs before the try block.
        /// </summary>
        public Task<IList<eStockCard>> ServicesCardList(string Code)
        {
            return Task.Run(() =>
            {
                IList<eStockCard> list = null;
                eActiveFiche ActiveFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;

                // Builds four spellings under the current culture's case rules. For "sut" they are
                // temp1 "SUT" (Turkish letters mapped to ASCII), temp2 "ŞÜT" (ASCII mapped to
                // Turkish), temp3 "sut" and temp4 "şüt". SQLite LIKE ignores case only for ASCII
                // letters, so these variants let Turkish letters in either case still match.
                var temp1 = Code.ToUpper().Replace('Ü', 'U').Replace('İ', 'I').Replace('Ö', 'O').Replace('Ç', 'C').Replace('Ş', 'S').Replace('Ğ', 'G');
                var temp2 = Code.ToUpper().Replace('U', 'Ü').Replace('I', 'İ').Replace('O', 'Ö').Replace('C', 'Ç').Replace('S', 'Ş').Replace('G', 'Ğ');
                var temp3 = Code.ToLower().Replace('ü', 'u').Replace('i', 'ı').Replace('ö', 'o').Replace('ç', 'c').Replace('ş', 's').Replace('ğ', 'g');
                var temp4 = Code.ToLower().Replace('u', 'ü').Replace('ı', 'i').Replace('o', 'ö').Replace('c', 'ç').Replace('s', 'ş').Replace('g', 'ğ');

                // The parameter order must follow the placeholders in the SQL: Code for NAME, then
                // Code for CODE, then temp1 to temp4 for NAME, then temp1 to temp4 for CODE.
                List<object> prms = new List<object>();
                prms.Add("%" + Code + "%");
                prms.Add("%" + Code + "%");
                prms.Add("%" + temp1 + "%");
                prms.Add("%" + temp2 + "%");
                prms.Add("%" + temp3 + "%");
                prms.Add("%" + temp4 + "%");
                prms.Add("%" + temp1 + "%");
                prms.Add("%" + temp2 + "%");
                prms.Add("%" + temp3 + "%");
                prms.Add("%" + temp4 + "%");

                // A blank or whitespace Code turns every pattern into "%%", which matches all
                // rows, so that case is capped at 50 rows; any real search returns up to 500.
                string sql = "SELECT * FROM eStockCard  WHERE  (NAME LIKE ?  OR  CODE LIKE ? OR NAME LIKE ? OR NAME LIKE ? OR NAME LIKE ? OR NAME LIKE ? OR  CODE LIKE ? OR  CODE LIKE ? OR  CODE LIKE ? OR  CODE LIKE ?  )" + (string.IsNullOrWhiteSpace(Code) ? " LIMIT 50" : " LIMIT 500");

                try
                {
                    // Opens its own General.db3 connection for each call instead of using the
                    // instance field.
                    SQLite.SQLiteConnection _sqLiteConnection_general = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "General.db3");
                    lock (locker)
                    {
                        var result = _sqLiteConnection_general.Query<eStockCard>(sql, prms.ToArray());
                        if (result != null && result.Count > 0)
                        {
                            list = new ObservableCollection<eStockCard>();
                            // Cleared per card so the search results carry no prices or picture
                            // data; GetServiceCard loads prices for a single card.
                            for (int i = 0; i < result.Count; i++)
                            {
                                eStockCard card = result[i];
                                card.Price = null;
                                card.PICTURE = "";
                            }
                            list = result.ToList();
                        }

                    }
                    list = list != null ? list.OrderBy(f => f.NAME).ToList() : null;
                    return list;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Loads one stock card by exact CODE from General.db3 and fills its Price list from the
        /// eStockPrice rows in Stock.db3. Get throws when no row matches, so an unknown code ends
        /// in the catch and yields null.
        /// </summary>
        public Task<eStockCard> GetServiceCard(string ItemCode)
        {
            return Task.Run(() =>
            {
                eStockCard card = null;
                eActiveFiche ActiveFiche = sData.ActiveFiche == null ? null : sData.ActiveFiche;
                eUser ActiveUser = sData.ActiveUser == null ? null : sData.ActiveUser;
                #region StockCard
                try
                {
                    SQLite.SQLiteConnection _sqLiteConnection_stock = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "Stock.db3");
                    SQLite.SQLiteConnection _sqLiteConnection_generall = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "General.db3");
                    lock (locker)
                        card = _sqLiteConnection.Get<eStockCard>(s => s.CODE == ItemCode);

                    if (card != null)
                    {
                        List<eStockPrice> lst = null;
                        // The price query takes the lock separately, so another call may run
                        // between the card read and the price read.
                        lock (locker)
                            lst = _sqLiteConnection_stock.Table<eStockPrice>().Where(v => v.STOCKCODE == ItemCode).ToList();
                        card.Price = lst;
                    }

                    return card;
                    #endregion
                }
                catch (Exception err)
                {
                    return null;
                }
            });
        }
        #endregion
        #region BRANCH
        /// <summary>
        /// Branches whose FIRMNR equals the active company number. A company number that cannot be
        /// converted to an int ends in the catch and returns null.
        /// </summary>
        public List<eBranch> GetBranchList()
        {
            try
            {

                var CompanyNumber = System.Convert.ToInt32(sData.Company.CompanyNumber);
                lock (locker)
                    return _sqLiteConnection.Table<eBranch>().Where(s => s.FIRMNR == CompanyNumber).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region Department
        public List<eDepartment> GetDepartmentList()
        {
            try
            {

                var CompanyNumber = System.Convert.ToInt32(sData.Company.CompanyNumber);
                lock (locker)
                    return _sqLiteConnection.Table<eDepartment>().Where(s => s.FIRMNR == CompanyNumber).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region WAREHOUSE
        /// <summary>
        /// With no BranchNumber, returns every warehouse of the active company. Otherwise it also
        /// requires BRANCHNUMBER to match, for example 2 returns only that branch's warehouses.
        /// </summary>
        public List<eWareHouse> GetWareHouseList(int? BranchNumber = null)
        {
            int CompanyNumber; ;
            try
            {
                CompanyNumber = System.Convert.ToInt32(sData.Company.CompanyNumber);
                lock (locker)
                {
                    List<eWareHouse> list = null;
                    if (BranchNumber == null)
                        list = _sqLiteConnection.Table<eWareHouse>().Where(s => s.FIRMNR == CompanyNumber).ToList();
                    else
                        list = _sqLiteConnection.Table<eWareHouse>().Where(s => s.FIRMNR == CompanyNumber && s.BRANCHNUMBER == BranchNumber).ToList();
                    return list;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region STOCKGRP
        /// <summary>
        /// Top-level groups are the rows whose MAINGROUP is an empty string. Rows with a NULL
        /// MAINGROUP fail the equality test and are left out.
        /// </summary>
        public List<eStockGroup> StockMainGroup()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eStockGroup>().Where(w => w.MAINGROUP == "").ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Child groups are the rows whose MAINGROUP holds the parent's code, so passing "" gives
        /// the same result as StockMainGroup.
        /// </summary>
        public List<eStockGroup> StockSubGroup(string MainGroupCode)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eStockGroup>().Where(w => w.MAINGROUP == MainGroupCode).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region PayPlan
        /// <summary>
        /// Adds a synthetic plan with PAYMENTNO 0 at index 0 only when the table has rows. An empty
        /// table yields an empty list without it. Callers that use the list index are therefore
        /// shifted by one.
        /// </summary>
        public List<ePayPlan> GetPayPlanList()
        {
            try
            {
                lock (locker)
                {
                    var list = _sqLiteConnection.Table<ePayPlan>().ToList();

                    if (list != null && list.Count > 0)
                    {
                        list.Insert(0, new ePayPlan() { PAYMENTNO = 0, CODE = "PEŞİN", DEFINITION_ = "PEŞİN" });
                    }
                    return list;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region Salesman
        public List<eSalesman> GetSalesmanList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eSalesman>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region Salesman
        /// <summary>
        /// Get throws when no salesman has this CODE, so a missing code returns null through the
        /// catch.
        /// </summary>
        public eSalesman GetSalesman(string SalesmanCode)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Get<eSalesman>(s => s.CODE == SalesmanCode);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region VisitType
        public List<eVisitType> VisitTypeList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eVisitType>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region VisitType
        public List<eVisitDepartment> VisitDepartmentList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eVisitDepartment>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region ProjectCode
        /// <summary>
        /// Puts a default-constructed eProjectCode at index 0 when there are rows, so real codes
        /// start at index 1. An empty table stays empty.
        /// </summary>
        public List<eProjectCode> GetProjectCodeList()
        {
            try
            {
                lock (locker)
                {
                    var list = _sqLiteConnection.Table<eProjectCode>().ToList();
                    if (list != null && list.Count > 0)
                    {
                        list.Insert(0, new eProjectCode());
                    }

                    return list;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region RespCenter
        /// <summary>
        /// Same rule as the project list: a blank eResponsibilityCenter is added at index 0 only
        /// when the table is not empty.
        /// </summary>
        public List<eResponsibilityCenter> GetRespCenterList()
        {
            try
            {
                lock (locker)
                {
                    var list = _sqLiteConnection.Table<eResponsibilityCenter>().ToList();

                    if (list != null && list.Count > 0)
                    {
                        list.Insert(0, new eResponsibilityCenter());
                    }
                    return list;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region TradeType
        public List<eTradeType> GetTradeTypeList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eTradeType>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region OrderCloseReasonList
        public List<eOrderCloseReason> GetOrderCloseReasonList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eOrderCloseReason>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads offer close reasons but returns them as eOrderCloseReason, copying only Code and
        /// Name. The ToList before Select makes the mapping run in memory rather than in SQL.
        /// </summary>
        public List<eOrderCloseReason> GetOfferCloseReasonList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<EntityMain.Common.Offer.eOfferCloseReason>().ToList().Select(r => new eOrderCloseReason { Code = r.Code, Name = r.Name }).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region Purchaseman
        public List<ePurchaseman> GetPurchasemanList()
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<ePurchaseman>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Like GetSalesman, a code with no matching row makes Get throw, and the result is null.
        /// </summary>
        public ePurchaseman GetPurchaseman(string PurchasemanCode)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Get<ePurchaseman>(s => s.CODE == PurchasemanCode);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
        #region Stock Functions
        /// <summary>
        /// Returns the BARCODE of the first barcode row for this stock code. When no row exists,
        /// FirstOrDefault yields null, and dereferencing it lands in the catch, so both a missing
        /// barcode and a failed query return an empty string.
        /// </summary>
        public string GetStockBarcode(string StockCode)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eStockBarcode>().FirstOrDefault(x => x.STOCKCODE == StockCode).BARCODE;
            }
            catch (Exception)
            {
                return "";
            }
        }

        #endregion
        #endregion
    }
}
