/*
 * Stores the user's favorite menu entries in a per-company SQLite file, UserMenu.db3, and looks
 * entries up by MenuName before inserting or deleting them. Database work runs under the
 * instance's lock object. Insert and Delete report through an out result instead of throwing.
 * Lookups return null on any error, so IsExistFavoriteItem treats a failed query the same as an
 * empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.UserMenu;

namespace SoldaVel.Mobile.SQLiteManager.UserMenu
{
    public class UserMenuLocalDB :WorkerBase
    {
        #region Default Methods

        SQLite.SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// This lock belongs to the instance, so it only serializes calls made through the same
        /// UserMenuLocalDB object, not calls from separate instances that open the same file.
        /// </summary>
        private object locker = new object();
        public UserMenuLocalDB()
        {
            string DBName = "UserMenu.db3";
            var CompanyDBPath=sData.CompanyDBPath();
            // The connection comes from the platform's ISqLiteConnection service and points at
            // UserMenu.db3 under the path that sData.CompanyDBPath() gives for the current
            // company.
            _sqLiteConnection = Xamarin.Forms.DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(CompanyDBPath, DBName);
            lock (locker)
            {
                // The table must exist before any query. sqlite-net's CreateTable leaves an
                // existing table in place, so running this on every construction is harmless.
                _sqLiteConnection.CreateTable<eUserMenu>();
            }
        }
        public void Insert(eUserMenu Menu, out eOperationResult<eUserMenu> Result)
        {
            try
            {
                // This is the duplicate check by name. When a row with this MenuName already
                // exists, nothing is inserted, yet the result is the same Succeeded message, so
                // callers cannot tell the two cases apart.
                if (Get(Menu.MenuName) == null)
                {
                    lock (locker)
                    {
                        _sqLiteConnection.Insert(Menu);
                        Result = new eOperationResult<eUserMenu>(eOperationResultType.Succeeded, "", "Favori menüsüne başarıyla eklendi..");
                    }

                }else
                {
                    Result = new eOperationResult<eUserMenu>(eOperationResultType.Succeeded, "", "Favori menüsüne başarıyla eklendi..");
                }
            }
            catch (Exception e)
            {
                // An exception from the insert becomes a Failed result carrying the exception text
                // and is not rethrown.
                Result = new eOperationResult<eUserMenu>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + e.ToString() + ")");
            }
        }
        public void Delete(eUserMenu Menu, out eOperationResult<eUserMenu> Result)
        {
            try
            {
                // The row is found by MenuName and deleted by its stored ID, so the passed Menu's
                // own ID is never used. A name with no row still yields Succeeded.
                eUserMenu eUserMenu = Get(Menu.MenuName);
                if (eUserMenu!=null)
                {
                    lock (locker)
                    {
                        _sqLiteConnection.Delete<eUserMenu>(eUserMenu.ID);
                        Result = new eOperationResult<eUserMenu>(eOperationResultType.Succeeded, "", "Favori menüsünden başarıyla kaldırıldı.");
                    }
                }
                else
                {
                    Result = new eOperationResult<eUserMenu>(eOperationResultType.Succeeded, "", "Favori menüsünden başarıyla kaldırıldı.");
                }
                
            }
            catch (Exception e)
            {
                Result = new eOperationResult<eUserMenu>(eOperationResultType.Failed, "", "İşlem başarısız.Menu kaldırılamadı.(" + e.ToString() + ")");
            }
        }
        /// <summary>
        /// This matches on MenuName, whatever the parameter is called. sqlite-net's Get throws when
        /// no row matches, and the catch turns that, or any other error, into null.
        /// </summary>
        public eUserMenu Get(string frameName)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Get<eUserMenu>(s => s.MenuName == frameName);
                }
            }
            catch (Exception)
            {

                return null;
            }
        }
        #endregion
        #region UserMenu


        /// <summary>
        /// Returns every row whose MenuNumber equals MenuOrder. The list is empty when none match,
        /// and null only when the query throws.
        /// </summary>
        public List<eUserMenu> GetList(int MenuOrder)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eUserMenu>().Where(d => d.MenuNumber == MenuOrder).ToList();
                }

            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Checks MenuNumber 0, 1 and 2 in that order and returns true at the first group that has
        /// any row. A null list counts as empty, and rows with any other MenuNumber are never
        /// looked at.
        /// </summary>
        public bool IsExistFavoriteItem()
        {
            #region MenuNumber 0
            List<eUserMenu> eUserMenu0 = GetList(0);
            if (eUserMenu0 != null)
            {

                if (eUserMenu0.Count > 0)
                {
                    return true;
                }
            }
            #endregion
            #region MenuNumber 1
            List<eUserMenu> eUserMenu1 = GetList(1);
            if (eUserMenu1 != null)
            {

                if (eUserMenu1.Count > 0)
                {
                    return true;
                }
            }
            #endregion
            #region MenuNumber 2
            List<eUserMenu> eUserMenu2 = GetList(2);
            if (eUserMenu2 != null)
            {

                if (eUserMenu2.Count > 0)
                {
                    return true;
                }
            }
            #endregion


            return false;
        }
        #endregion

    }


}
