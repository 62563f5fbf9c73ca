/*
 * Reads cash card rows from a per-company Cash.db3 SQLite file, which each instance opens through
 * a platform-supplied connection. One query returns the cards whose codes appear in the active
 * user's comma-separated CashCodes. The other reports whether any card has a given code. Both run
 * their database call under the instance's own lock and turn exceptions into null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.Mobile.Helper;
using SQLite;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Cash
{
    public class CashLocalDB : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        object locker = new object();
        public CashLocalDB()
        {
            string TheDBFileName = "Cash.db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), TheDBFileName);
        }
        
        
        public List<eCashCard> cashCardList()
        {
            if (sData.ActiveUser == null)
                return null;
            if (string.IsNullOrWhiteSpace(sData.ActiveUser.UserDetail.CashCodes))
                return null;
            // The codes are split on commas with no trimming. "C1,C2" yields C1 and C2, but "C1,
            // C2" yields " C2", which matches only a CODE with that leading space.
            List<string> tempCodes = sData.ActiveUser.UserDetail.CashCodes.Split(',').ToList();
            List<eCashCard> tempValue = null;
            try
            {
                List<eCashCard> ResultList = null;
                if (tempCodes == null) return null;
                lock (locker)
                {

                    ResultList = _sqLiteConnection.Table<eCashCard>().Where(s => tempCodes.Contains(s.CODE)).ToList();
                }
                tempValue = ResultList;
            }
            catch (Exception ex)
            {
                return null;
            }

            return tempValue;
        }
        public bool isExistCashCode(string Code)
        {
            bool _isExistCashCode = false;
            try
            {
                eCashCard result = null;
                lock (locker)
                {
                    // Get throws when no row matches, so an unknown code reaches the catch and
                    // yields false rather than a null result.
                    result = _sqLiteConnection.Get<eCashCard>(s => s.CODE == Code);
                }
                if (result != null)
                    return _isExistCashCode = true;
            }
            catch (Exception)
            {
                return _isExistCashCode = false;
            }
            return _isExistCashCode;

        }
    }
}
