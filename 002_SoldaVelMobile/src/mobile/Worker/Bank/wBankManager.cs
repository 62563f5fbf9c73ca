/*
 * Answers bank card queries from the local database, opening a fresh BankLocalDB for each call and
 * disposing it once the result is returned.
 */
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Bank;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Worker.Bank
{
    public class wBankManager : WorkerBase
    {
        public List<eBankCard> bankCardList()
        {
            using (BankLocalDB BankLocalDB = new BankLocalDB())
            {
                return BankLocalDB.bankCardList();
            }
        }
        /// <summary>
        /// Each code check queries the database again; nothing is cached between calls.
        /// </summary>
        public bool isExistBankCode(string Code)
        {
            using (BankLocalDB BankLocalDB = new BankLocalDB())
            {
                return BankLocalDB.isExistBankCode(Code);
            }
        }
    }
}
