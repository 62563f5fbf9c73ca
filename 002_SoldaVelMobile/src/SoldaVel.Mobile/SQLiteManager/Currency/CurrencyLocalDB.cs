/*
 * Stores and reads currency codes and dated exchange rates in a per-company SQLite file, with
 * every connection call after construction taken under one lock object. The constructor opens the
 * connection and ensures the rate table exists. The readers query codes and rates, returning null
 * or a rate of 1 when nothing matches or a query throws. CurrencyRateList combines code lookup
 * with a per-day rate lookup. SaveCurrencyRate upserts incoming rates keyed by code and date and
 * reports the outcome through an out result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Currency;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SQLite;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Currency
{
    public class CurrencyLocalDB : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// The lock is per instance, so it serializes calls only within this object, not across
        /// separate instances sharing the same file.
        /// </summary>
        object locker = new object();
        public CurrencyLocalDB()
        {
            string TheDBFileName = "Currency.db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), TheDBFileName);
            // Only the rate table is created here; ImplicitPK with AutoIncPK makes a property
            // named ID an auto-increment key, which SaveCurrencyRate relies on when it copies an
            // existing row's ID before updating.
            lock (locker)
                _sqLiteConnection.CreateTable<eCurrencyRate>(CreateFlags.ImplicitPK | CreateFlags.AutoIncPK);
        }

        public List<eCurrencyCode> GetCurrencyCodes()
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eCurrencyCode>().ToList();
                }
            }
            catch (Exception ex)
            {
                // Callers must treat null as a failed read, distinct from an empty list when the
                // table has no rows.
                return null;
            }
        }

        public eCurrencyCode GetCurrency(int CurrencyNumber)
        {
            try
            {
                lock (locker)
                {
                    // sqlite-net's Get with a predicate throws when no row matches, so a missing
                    // currency and a database error both end in the null below.
                    return _sqLiteConnection.Get<eCurrencyCode>(f => f.CURNUMBER == CurrencyNumber);
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public eCurrencyCode GetCurrency(string CurrencyCode)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Get<eCurrencyCode>(f => f.CURCODE == CurrencyCode);
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public double GetCurrencyRate(int CurrencyNumber)
        {
            try
            {
                eCurrencyRate CurrentCur = null;
                lock (locker)
                {
                    // Ordering is on the CURDATE string, so it picks the newest day only when
                    // dates are stored in a sortable text form such as the yyyy-MM-dd used by
                    // GetCurrencyRateForCurrencyPage.
                    CurrentCur = _sqLiteConnection.Table<eCurrencyRate>().Where(f => f.CURNUMBER == CurrencyNumber).OrderByDescending(o => o.CURDATE).FirstOrDefault();
                }
                // With no rate row the currency is treated as converting at par, so callers cannot
                // tell a missing rate from a real rate of 1.
                if (CurrentCur != null)
                    return CurrentCur.CURVALUE;
                else
                    return 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public double GetCurrencyRateForCurrencyPage(DateTime Date, int CurrencyNumber)
        {
            string DateStr = Date.ToString("yyyy-MM-dd");
            try
            {
                eCurrencyRate CurrentCur = null;
                lock (locker)
                {
                    // Only an exact day match counts; a day with no stored rate returns 1 rather
                    // than the nearest earlier rate.
                    CurrentCur = _sqLiteConnection.Table<eCurrencyRate>().Where(f => f.CURNUMBER == CurrencyNumber && f.CURDATE == DateStr).FirstOrDefault();
                }
                if (CurrentCur != null)
                    return CurrentCur.CURVALUE;
                else
                    return 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public double GetCurrencyRate(string CurrencyCode)
        {
            try
            {
                eCurrencyRate CurrentCur = null;
                lock (locker)
                {
                    // This overload filters rate rows by their own CURCODE, so it finds nothing
                    // for rows saved without a code.
                    CurrentCur = _sqLiteConnection.Table<eCurrencyRate>().Where(f => f.CURCODE == CurrencyCode).OrderByDescending(o => o.CURDATE).FirstOrDefault();
                }
                if (CurrentCur != null)
                    return CurrentCur.CURVALUE;
                else
                    return 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public List<eCurrencyRate> CurrencyRateList(DateTime Date)
        {
            List<eCurrencyRate> tempList = new List<eCurrencyRate>();
            // If reading the codes fails the null is swallowed and the method returns an empty
            // list.
            List<eCurrencyCode> CurrencyCodes = GetCurrencyCodes();
            if (CurrencyCodes != null && CurrencyCodes.Count > 0)
            {
                for (int i = 0; i < CurrencyCodes.Count; i++)
                {
                    eCurrencyCode CurrencyCode = CurrencyCodes[i];
                    eCurrencyRate temp = new eCurrencyRate();

                    // Codes with a blank CURCODE are left out of the result entirely.
                    if (!string.IsNullOrWhiteSpace(CurrencyCode.CURCODE))
                    {
                        temp.CURCODE = CurrencyCode.CURCODE;
                        temp.CURNUMBER = CurrencyCode.CURNUMBER;
                        temp.CURNAME = CurrencyCode.CURNAME;

                        double rate = GetCurrencyRateForCurrencyPage(Date, CurrencyCode.CURNUMBER);
                        temp.CURVALUE = rate;
                        // The TL row is forced to 1 whatever rate is stored for it on that day.
                        if (CurrencyCode.CURCODE == "TL")
                            temp.CURVALUE = 1;

                        tempList.Add(temp);
                    }
                }
            }

            return tempList;
        }

        public void SaveCurrencyRate(List<eCurrencyRate> RateList, out eOperationResult<eCurrencyCode> Result)
        {
            try
            {
                if (RateList != null && RateList.Count > 0)
                {
                    for (int i = 0; i < RateList.Count; i++)
                    {
                        eCurrencyRate eRate = RateList[i];
                        string RateDate = eRate.CURDATE;
                        string CurrencyCode = eRate.CURCODE;
                        int CurrencyNumber = eRate.CURNUMBER;

                        eCurrencyRate CurrentRecord = null;
                        lock (locker)
                        {
                            // Matching is by code and date, not CURNUMBER; because the query
                            // reruns each iteration, two list entries with the same code and date
                            // insert once and then update, so the last one wins.
                            CurrentRecord = _sqLiteConnection.Table<eCurrencyRate>().Where(f => f.CURCODE == CurrencyCode && f.CURDATE == RateDate).FirstOrDefault();
                        }

                        if (CurrentRecord != null)
                        {
                            // Copying the stored ID makes Update target the existing row instead
                            // of matching no row.
                            eRate.ID = CurrentRecord.ID;
                            try
                            {
                                lock (locker)
                                {
                                    _sqLiteConnection.Update(eRate);
                                }
                                continue;
                            }
                            catch (Exception ex)
                            {

                                // The rethrow reaches the outer catch; rows written earlier in the
                                // loop stay written, since no transaction wraps it.
                                throw;
                            }

                        }

                        try
                        {
                            lock (locker)
                            {
                                _sqLiteConnection.Insert(eRate);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }

                    Result = new eOperationResult<eCurrencyCode>(eOperationResultType.Succeeded, "", "Döviz kurları başarıyla güncellendi.");

                }
                else
                {
                    // A null or empty list is reported as a failure, not as a no-op success.
                    Result = new eOperationResult<eCurrencyCode>(eOperationResultType.Failed, "", "Döviz kurları bulunamadı.");

                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes into the result message
                // shown to the caller.
                Result = new eOperationResult<eCurrencyCode>(eOperationResultType.Failed, "", "HATA.." + ex.ToString());
            }
        }
    }
}
