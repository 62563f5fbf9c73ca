/*
 * Answers cash card queries from the local database, opening a fresh CashLocalDB for each call and
 * disposing it once the result is returned.
 */
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Cash;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Worker.Cash
{
    public class wCashManager : WorkerBase
    {
        public List<eCashCard> cashCardList()
        {
            using (CashLocalDB CashLocalDB = new CashLocalDB())
            {
                return CashLocalDB.cashCardList();
            }
        }
        /// <summary>
        /// Each code check queries the database again; nothing is cached between calls.
        /// </summary>
        public bool isExistCashCode(string Code)
        {
            using (CashLocalDB CashLocalDB = new CashLocalDB())
            {
                return CashLocalDB.isExistCashCode(Code);
            }
        }
    }
}
