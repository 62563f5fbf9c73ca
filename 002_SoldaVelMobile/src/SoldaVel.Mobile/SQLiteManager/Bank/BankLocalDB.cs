/*
 * Reads bank card rows from a per-company Bank.db3 SQLite file, which each instance opens through
 * a platform-supplied connection. One query returns the cards whose codes appear in the active
 * user's comma-separated BankCodes. The other reports whether any card has a given code. Both run
 * their database call under the instance's own lock and turn exceptions into null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.Mobile.Helper;
using SQLite;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Bank
{
    public class BankLocalDB : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        object locker = new object();
        public BankLocalDB()
        {
            string TheDBFileName = "Bank.db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), TheDBFileName);
        }


        public List<eBankCard> bankCardList()
        {
            if (sData.ActiveUser == null)
                return null;
            if (string.IsNullOrWhiteSpace(sData.ActiveUser.UserDetail.BankCodes))
                return null;
            // The codes are split on commas with no trimming. "K1,K2" yields K1 and K2, but "K1,
            // K2" yields " K2", which matches only a CODE with that leading space.
            List<string> tempCodes = sData.ActiveUser.UserDetail.BankCodes.Split(',').ToList();
            List<eBankCard> tempValue = null;
            try
            {
                List<eBankCard> ResultList = null;
                if (tempCodes == null) return null;
                lock (locker)
                {

                    ResultList = _sqLiteConnection.Table<eBankCard>().Where(s => tempCodes.Contains(s.CODE)).ToList();
                }
                tempValue = ResultList;
            }
            catch (Exception ex)
            {
                return null;
            }

            return tempValue;
        }
        public bool isExistBankCode(string Code)
        {
            bool _isExistBankCode = false;
            try
            {
                eBankCard result = null;
                lock (locker)
                {
                    // Get throws when no row matches, so an unknown code reaches the catch and
                    // yields false rather than a null result.
                    result = _sqLiteConnection.Get<eBankCard>(s => s.CODE == Code);
                }
                if (result != null)
                    return _isExistBankCode = true;
            }
            catch (Exception)
            {
                return _isExistBankCode = false;
            }
            return _isExistBankCode;

        }
    }
}
