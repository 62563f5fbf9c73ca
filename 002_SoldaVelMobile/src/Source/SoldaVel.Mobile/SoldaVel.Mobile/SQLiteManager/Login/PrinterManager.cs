/*
 * Stores printer settings in a PrinterSettings.db3 SQLite file under the login database path. The
 * constructor opens the connection and makes sure the table exists. Insert, Update, Delete and Get
 * then each run their single database call inside a lock on this instance's own locker, so they
 * are ordered only against calls on the same PrinterManager object.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.LocalDB;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Login
{
    public class PrinterManager : WorkerBase
    {
        #region Define

        private SQLiteConnection _sqLiteConnection;
        private object locker = new object();
        #endregion

        public PrinterManager()
        {

            var DbName = "PrinterSettings" + ".db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.LoginDBPath(), DbName);
            lock (locker)
            {
                _sqLiteConnection.CreateTable<PrinterSettings>();
            }
        


        }

        public int Insert(PrinterSettings s)
        {
            int Result;
            lock (locker)
            {
                Result = _sqLiteConnection.Insert(s);
            }
            return Result;
        }
        public int Update(PrinterSettings s)
        {
            int Result;
            lock (locker)
            {
                Result = _sqLiteConnection.Update(s);
            }
            return Result;
        }

        /// <summary>
        /// Removes every settings row, not one record, and returns the count of rows deleted.
        /// </summary>
        public int Delete()
        {
            int Result;
            lock (locker)
            {
                Result = _sqLiteConnection.DeleteAll<PrinterSettings>();
            }
            return Result;
        }

        public PrinterSettings Get()
        {
            List<PrinterSettings> Result;
            lock (locker)
            {
                Result = _sqLiteConnection.Table<PrinterSettings>().ToList();
            }
            // Loads all rows and hands back the first, so any further stored rows are ignored; an
            // empty table gives null.
            if (Result.Count > 0)
                return Result.FirstOrDefault();
            else
                return null;
        }


    }
}
