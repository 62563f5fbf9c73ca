/*
 * Reads and updates eRoot rows in a Rota.db3 SQLite file under the company database path, always
 * filtered by the active user's code. GetRootList returns one user's rows for a calendar date.
 * Update re-reads the stored row matching a given entry through GetRoot and marks it completed.
 * Each database call runs under the instance's locker.
 */
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.Rota;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xamarin.Forms;
using SoldaVel.Mobile.Helper;
using SQLite;

namespace SoldaVel.Mobile.SQLiteManager.Rota
{
    public class RotaLocalDB : WorkerBase
    {
        #region Define

        private SQLiteConnection _sqLiteConnection;
        private object locker = new object();

        #endregion

        public RotaLocalDB()
        {
            string DbName = "Rota" + ".db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), DbName);
        }

        public List<eRoot> GetRootList(DateTime Date)
        {
            // RootDate is compared as a string, so the date is formatted as zero-padded
            // year-month-day and the time of day is dropped. The active user is read outside the
            // try, so with no active user the call throws instead of returning null.
            string RootDate = Date.ToString("yyyy-MM-dd");
            string UserCode = sData.ActiveUser.SysUser.Code;
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eRoot>().Where(s => s.UserCode == UserCode && s.RootDate == RootDate).ToList();
                }
            }
            catch (Exception Ex)
            {

                return null;
            }
        }

        /// <summary>
        /// Only isCompleted changes. The row is re-read by user, date, order number and customer
        /// code, so other edited fields on Root are not written. A missing row makes this a silent
        /// no-op, and database errors are swallowed.
        /// </summary>
        public void Update(eRoot Root)
        {
            try
            {
                var x = GetRoot(Root);
                if (x == null)
                    return;

                lock (locker)
                {
                    x.isCompleted = true;
                    _sqLiteConnection.Update(x);

                }
            }
            catch (Exception Ex)
            {

                
            }


        }
        private eRoot GetRoot(eRoot Root)
        {
            string UserCode = sData.ActiveUser.SysUser.Code;
            try
            {
                lock (locker)
                {
                    // sqlite-net's Get with a predicate throws when no row matches. The catch
                    // turns that into null, which Update checks for.
                    var a = _sqLiteConnection.Get<eRoot>(s => s.UserCode == UserCode && s.RootDate == Root.RootDate && s.OrderNumber == Root.OrderNumber && s.CustomerCode == Root.CustomerCode);
                    return a;
                }
            }
            catch (Exception Ex)
            {

                return null;
            }
        }

    }
}
