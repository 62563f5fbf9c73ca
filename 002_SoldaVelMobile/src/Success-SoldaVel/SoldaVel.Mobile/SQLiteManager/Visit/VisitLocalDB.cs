/*
 * Keeps customer visits in the per-company Visit.db3 SQLite file and builds new visits from
 * customer and salesman data. PrepareVisit reads the customer card and address from Customer.db3,
 * falling back to the CustomerCard service when they are missing there. It then fills the visit
 * from the active user and company in sData, stores it with Insert and returns it. A new visit is
 * written with Status 0, the value isExistActiveVisit searches for, while VisitListWilBeSaved
 * picks rows with Status 1. All database calls share one static lock, and the methods report
 * failures as Failed results or null rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Helper;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.SQLiteManager.Customer;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.EntityMain.User;
namespace SoldaVel.Mobile.SQLiteManager.Visit
{
    public class VisitLocalDB :WorkerBase
    {
        
        SQLite.SQLiteConnection _sqLiteConnection;
     
        /// <summary>
        /// The lock is static, so every VisitLocalDB instance serializes on the same object.
        /// PrepareVisit also takes it around its reads from Customer.db3.
        /// </summary>
        static object locker = new object();
        public VisitLocalDB()
        {

            string DBName = "Visit.db3";
            _sqLiteConnection = Xamarin.Forms.DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), DBName);
            lock (locker)
            {
                // Makes sure the eVisit table exists before any method queries it.
                _sqLiteConnection.CreateTable<eVisit>();



            }
        }

        
        public eOperationResult<eVisit> PrepareVisit(eVisitSP Parameters)
        {
            // The CustomerCard helper is disposed when PrepareVisit leaves, on every path
            // including the early failure return.
            using (CustomerCard _CustomerCard = new CustomerCard())
            {
                eVisit Visit = null;
                eCustomerCardDefination _eCustomerCardDefination = null;
                eCustomerAddress _eCustomerAddres = null;

                try
                {
                    
                    // A blank CustomerCode skips the customer lookup entirely. The visit is then
                    // built with its customer, address and location fields left unset.
                    if (!string.IsNullOrWhiteSpace(Parameters.CustomerCode))
                    {
                        // A second connection, to Customer.db3 in the same company path, is used
                        // only to read the card and the address.
                        SQLite.SQLiteConnection _CustomerCardReadConnection = Xamarin.Forms.DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "Customer.db3");

                        string cardCustomerDefQuery = "SELECT * FROM eCustomerCardDefination WHERE CODE= ?";

                        lock (locker)
                        {
                            _eCustomerCardDefination = _CustomerCardReadConnection.Query<eCustomerCardDefination>(cardCustomerDefQuery,
                                                            Parameters.CustomerCode).FirstOrDefault();
                        }
                        // When the local table has no card with this CODE, the CustomerCard
                        // service is asked instead. PrepareVisit fails with a message naming the
                        // code only if both give nothing.
                        if (_eCustomerCardDefination == null) //---Cari Controller ı ile arama---
                        {
                            _eCustomerCardDefination = _CustomerCard.GetCustomer(Parameters.CustomerCode);
                        }

                        if (_eCustomerCardDefination != null)
                        {
                            try
                            {
                                lock (locker)
                                {
                                    // Get throws when no address has both this CLIENTCODE and this
                                    // ADDRESSNO. The catch turns that into null so that the
                                    // fallback below runs.
                                    _eCustomerAddres = _CustomerCardReadConnection.Get<eCustomerAddress>(f => f.CLIENTCODE == Parameters.CustomerCode && f.ADDRESSNO == Parameters.AddressID);


                                }
                            }
                            catch (Exception)
                            {
                                _eCustomerAddres = null;
                            }
                            if (_eCustomerAddres == null)
                            {
                                // The fallback takes the first address the CustomerCard service
                                // returns. With a null or empty list, the visit is built without
                                // address data.
                                List<eCustomerAddress> AddressList = _CustomerCard.GetCustomerCardAddress(Parameters.CustomerCode);
                                if (AddressList != null && AddressList.Count > 0)
                                    _eCustomerAddres = AddressList[0];

                            }
                        }
                        else
                        {
                            return new eOperationResult<eVisit>(eOperationResultType.Failed, "", Parameters.CustomerCode + " koduna sahip cari karta ulaşılamadı")
                            {
                                ReturnData = null
                            };
                        }
                    }
                    using (GeneralLocalDB _GeneralLocalDB = new GeneralLocalDB())
                    {
                        Visit = new eVisit();
                        if (!string.IsNullOrWhiteSpace(Parameters.CustomerCode))
                        {
                            // _eCustomerCardDefination is non-null here, because a non-blank code
                            // without a card already returned a Failed result above.
                            Visit.CustomerCode = _eCustomerCardDefination.CODE;
                            Visit.CustomerName = _eCustomerCardDefination.DEFINITION_;

                            Visit.Town = _eCustomerAddres == null ? "" : _eCustomerAddres == null ? "" : _eCustomerAddres.TOWN;
                            Visit.City = _eCustomerAddres == null ? "" : _eCustomerAddres.CITY;
                            Visit.Country = _eCustomerAddres == null ? "" : _eCustomerAddres.COUNTRY;
                            // Address joins ADDR1 and ADDR2 with a space, so when there is no
                            // address record it is a single space.
                            Visit.Address = (_eCustomerAddres == null ? "" : _eCustomerAddres.ADDR1) + " " +
                                            (_eCustomerAddres == null ? "" : _eCustomerAddres.ADDR2);
                        }
                        Visit.Notes = "";
                        Visit.VisitType = "";
                        Visit.Department = "";
                        Visit.CompanyID = sData.Company.ID;
                        // Requires sData.ActiveUser with UserDetail.Salesman set. A null anywhere
                        // in that chain raises an exception, which the catch below returns as a
                        // Failed result.
                        Visit.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                        eSalesman _eSalesman = _GeneralLocalDB.GetSalesman(Visit.SalesmanCode);
                        // SalesmanName stays unset when GeneralLocalDB has no salesman for the
                        // code.
                        if (_eSalesman != null)
                        {
                            Visit.SalesmanName = _eSalesman.DEFINITION_;
                        }
                            // StartDate holds only today's date, written in the same database
                            // format that GetList uses for its range bounds.
                            Visit.StartDate = (DateTime.Now.Date).ToString(sData.DateStringFormatForDatabase());
                        // Hour and minute are zero-padded to two digits by hand: 9:05 becomes
                        // "09:05" and 14:30 stays "14:30".
                        Visit.StartTime = (DateTime.Now.Hour.ToString().Length <= 1 ?"0"+DateTime.Now.Hour : DateTime.Now.Hour.ToString()) + ":" + (DateTime.Now.Minute.ToString().Length <=1?"0"+DateTime.Now.Minute:DateTime.Now.Minute.ToString());
                        Visit.Status = 0;
                        Visit.RootEnable = sData.ActiveUser.AuthorizationDetail.RootTracking;
                        Visit.RootOrderEnable = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                        Visit.RootOrderNumber = Parameters.RootOrderNumber;
                        Visit.RootUserCode = sData.ActiveUser.SysUser.Code;
                       
                        // Insert never throws. Its out result decides whether the caller gets the
                        // new visit or the failure message with ReturnData cleared.
                        Insert(Visit, out eOperationResult<eVisit> res);
                        if (res.IsSucceeded)
                        {
                            return new eOperationResult<eVisit>(eOperationResultType.Succeeded, "PrepareVisit", "Ziyaret başarıyla oluşturuldu")
                            {
                                ReturnData = Visit
                            };
                        }
                        else
                        {
                            res.ReturnData = null;
                            return res;

                        }

                    }

                }
                catch (Exception ex)
                {
                    return new eOperationResult<eVisit>(eOperationResultType.Failed, "PrepareVisit", ex.ToString())
                    {
                        ReturnData = null
                    };
                }

            }
        }

        public eVisit isExistActiveVisit()
        {
            try
            {
                lock (locker)
                {
                    // Returns the first Status 0 visit of the current company, or null when there
                    // is none or the query throws.
                    return _sqLiteConnection.Table<eVisit>().Where(f => f.Status==0 && f.CompanyID == sData.Company.ID).FirstOrDefault();
                }
            }
            catch (Exception)
            {

                return null;
            }
        }
        #region Default Methods

        public void Insert(eVisit s, out eOperationResult<eVisit> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Insert(s);
                    Result = new eOperationResult<eVisit>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi.");
                }

            }
            catch (Exception e)
            {
                Result = new eOperationResult<eVisit>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + e.ToString() + ")");
            }
        }
        public void Update(eVisit s, out eOperationResult<eVisit> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Update(s);
                }
                Result = new eOperationResult<eVisit>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi.");
            }
            catch (Exception e)
            {
                Result = new eOperationResult<eVisit>(eOperationResultType.Failed, "", "Güncelleme başarısız.(" + e.ToString() + ")");

            }
        }
        public void Delete(eVisit s, out eOperationResult<eVisit> Result)
        {
            // Only the ID of s is used: Delete<eVisit> takes it as the primary key value, and the
            // other fields of s are ignored.
            int CustomerCode = s.ID;
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Delete<eVisit>(CustomerCode);
                }
                Result = new eOperationResult<eVisit>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
            }
            catch (Exception e)
            {
                Result = new eOperationResult<eVisit>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + e.ToString() + ")");
            }
        }

        public eVisit GetVisit(int ID)
        {
            try
            {
                lock (locker)
                {
                    // sqlite-net's Get throws when no row has this ID, and the catch returns null
                    // instead.
                    return _sqLiteConnection.Get<eVisit>(s => s.ID == ID);
                }
            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Filters on Status, CompanyID and a StartDate range that includes both ends. Both bounds
        /// are written with sData.DateStringFormatForDatabase, the same format PrepareVisit uses
        /// for StartDate, so each comparison is between strings of the same form.
        /// </summary>
        public List<eVisit> GetList(eVisitSP Parameters)
        {
            List<object> paramList = new List<object>();
            paramList.Add(Parameters.Status);
            paramList.Add(Parameters.CompanyID);
            var date1 = Parameters.Date1.ToString(sData.DateStringFormatForDatabase());
            var date2 = Parameters.Date2.ToString(sData.DateStringFormatForDatabase());

            paramList.Add(date1);
            paramList.Add(date2);
            string query = "SELECT * FROM eVisit  WHERE Status=? AND  CompanyID=? AND StartDate >=? AND StartDate <=? ";
            try
            {
                lock (locker)
                {

                    // The four values are bound to the ? placeholders in the order they were
                    // added: Status, CompanyID, Date1, Date2.
                    return _sqLiteConnection.Query<eVisit>(query, paramList.ToArray());

                }
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Returns Status 1 visits of every company, since, unlike isExistActiveVisit, it does not
        /// filter on CompanyID. Returns null when the query fails.
        /// </summary>
        public List<eVisit> VisitListWilBeSaved()
        {
            try
            {
                lock (locker)
                {

                    return _sqLiteConnection.Table<eVisit>().Where(s => s.Status==1).ToList();

                }
            }
            catch (Exception)
            {

                return null;
            }
        }

        #endregion
    }
}
