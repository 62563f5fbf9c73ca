/*
 * Keeps stock pictures and two helper ID tables in a Picture.db3 SQLite file under the company
 * database path. Pictures are saved together with a local temp row. They are searched by stock
 * code or name using Turkish-letter spelling variants, and attached to stock cards by matching
 * code. For cleanup, DeleteAllServerRefNumber clears the server reference table and
 * SaveServerRefNumber fills it; DeleteUnusedPicture then removes stored pictures of source 0 or 1
 * whose IDs are absent from it. After construction, each query and write runs under the instance's
 * locker, and most methods report errors as a Failed result or a null return.
 */
using SoldaVel.EntityMain.Picture;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.LocalDB;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Pictures
{
    public class PictureLocalDB : WorkerBase
    {
        #region Define

        private SQLiteConnection _sqLiteConnection;
        private object locker = new object();

        #endregion

        public PictureLocalDB()
        {
            var DbName = "Picture" + ".db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), DbName);
            if (_sqLiteConnection != null)
            {
                _sqLiteConnection.CreateTable<eStockPicture>();
                _sqLiteConnection.CreateTable<ePictureLocalTemp>();
                _sqLiteConnection.CreateTable<ePictureServerTemp>();

            }

        }



        /// <summary>
        /// Inserts the picture row and then its local temp row. Any exception becomes a Failed
        /// result carrying the exception text; otherwise Result is Succeeded.
        /// </summary>
        public void Save(eStockPicture e, ePictureLocalTemp tmp, out eOperationResult<eStockPicture> Result)
        {
            try
            {
                lock (locker)
                {

                    _sqLiteConnection.Insert(e);
                    _sqLiteConnection.Insert(tmp);


                }

                Result = new eOperationResult<eStockPicture>(eOperationResultType.Succeeded, "OK");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eStockPicture>(eOperationResultType.Failed, "", " İşlem başarısız. (" + ex.ToString() + ")");
            }
        }

        public List<eStockPicture> GetPictureList(eStockPictureSP pPicture)
        {
            try
            {
                if (sData.ActiveUser != null)
                {
                    var x = sData.ActiveUser;
                }

                // pList must hold the arguments in exactly the order of the ? placeholders in
                // sqlText: the fourteen LIKE patterns first, then the optional group codes in the
                // order their conditions are appended.
                List<object> pList = new List<object>();
                string pCondition = "";

                string Val1 = pPicture.STOCKCODE;
                // Builds spelling variants of the search text because SQLite's NOCASE collation
                // folds only ASCII letters, so Turkish letters such as Ş and ş match neither each
                // other nor their plain forms. For input "sogan": Val2 "SOGAN", Val3 "ŞÖĞAN", Val4
                // "sogan", Val5 "şöğan", Val6 "SOGAN", Val7 "sogan". A null STOCKCODE throws here,
                // and the catch returns null.
                string Val2 = Val1.ToUpper().Replace('Ü', 'U').Replace('İ', 'I').Replace('Ö', 'O').Replace('Ç', 'C').Replace('Ş', 'S').Replace('Ğ', 'G');
                string Val3 = Val1.ToUpper().Replace('U', 'Ü').Replace('I', 'İ').Replace('O', 'Ö').Replace('C', 'Ç').Replace('S', 'Ş').Replace('G', 'Ğ');
                string Val4 = Val1.ToLower().Replace('ü', 'u').Replace('i', 'ı').Replace('ö', 'o').Replace('ç', 'c').Replace('ş', 's').Replace('ğ', 'g');
                string Val5 = Val1.ToLower().Replace('u', 'ü').Replace('ı', 'i').Replace('o', 'ö').Replace('c', 'ç').Replace('s', 'ş').Replace('g', 'ğ');

                string Val6 = Val1.ToUpper();
                string Val7 = Val1.ToLower();

                // Placeholder order is: name and code with the raw text; name with Val2 to Val5;
                // code with Val2 to Val5; code with Val6 and Val7; then name with Val6 and Val7.
                // Each pattern is wrapped in % so it matches anywhere in the field.
                pList.Add("%" + Val1 + "%");
                pList.Add("%" + Val1 + "%");
                pList.Add("%" + Val2 + "%");
                pList.Add("%" + Val3 + "%");
                pList.Add("%" + Val4 + "%");
                pList.Add("%" + Val5 + "%");
                pList.Add("%" + Val2 + "%");
                pList.Add("%" + Val3 + "%");
                pList.Add("%" + Val4 + "%");
                pList.Add("%" + Val5 + "%");
                pList.Add("%" + Val6 + "%");
                pList.Add("%" + Val7 + "%");
                pList.Add("%" + Val6 + "%");
                pList.Add("%" + Val7 + "%");


                if (!string.IsNullOrWhiteSpace(pPicture.MAINGROUPCODE))
                {
                    pList.Add(pPicture.MAINGROUPCODE);
                    pCondition += " AND MAINGROUPCODE=? ";
                }
                if (!string.IsNullOrWhiteSpace(pPicture.SUBGROUPCODE))
                {
                    pList.Add(pPicture.SUBGROUPCODE);
                    pCondition += " AND SUBGROUPCODE=? ";
                }

                // Caps the search result at 250 rows.
                var pLimit = " LIMIT 250";

                string sqlText = "SELECT * FROM eStockPicture  WHERE 1=1 AND (STOCKNAME LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ? COLLATE NOCASE  OR  STOCKCODE LIKE ?  COLLATE NOCASE OR  STOCKCODE LIKE ? COLLATE NOCASE  OR STOCKNAME LIKE ?  COLLATE NOCASE OR STOCKNAME LIKE ?  COLLATE NOCASE ) " + pCondition + " " + pLimit;


                List<eStockPicture> pUrun = null;
                lock (locker)
                {
                    pUrun = _sqLiteConnection.Query<eStockPicture>(sqlText, pList.ToArray());
                }

                return pUrun;
            }
            catch (Exception ex)
            {
                // Any failure, including a null search text, yields null rather than an empty
                // list, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// Fills PICTURE on the given cards in place and returns the same list. Codes are gathered
        /// and pictures fetched in one GetPictureForItem call. Each card then takes the first
        /// picture whose STOCKCODE equals its CODE; cards without a match keep their current
        /// PICTURE. A null or empty list, or a failed lookup, leaves the list unchanged.
        /// </summary>
        public List<eStockCard> AddPictureStockCardList(List<eStockCard> list)
        {
            if (list != null && list.Count > 0)
            {
                List<string> itemsRef = new List<string>();
                for (int i = 0; i < list.Count; i++)
                {
                    itemsRef.Add(list[i].CODE);
                }
                List<eStockPicture> lstItemPictureData;
                lstItemPictureData = GetPictureForItem(itemsRef);

                if (lstItemPictureData != null && lstItemPictureData.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        var currentItem = list[i];

                        var Pic = lstItemPictureData.FirstOrDefault(z => z.STOCKCODE == currentItem.CODE);
                        if (Pic != null)
                        {
                            currentItem.PICTURE = Pic.PICTURE;
                        }
                    }
                }
            }
            return list;
        }
        public List<eStockPicture> GetPictureForItem(List<string> itemsRef)
        {

            lock (locker)
            {
                try
                {

                    // Returns only pictures whose STOCKCODE appears in itemsRef. An exception
                    // yields null, which AddPictureStockCardList treats as no pictures.
                    return _sqLiteConnection.Table<eStockPicture>().Where(v => itemsRef.Contains(v.STOCKCODE)).ToList();

                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public List<string> GetCurrentItemsRef(int PictureSource)
        {

            List<ePictureLocalTemp> lstItems = null;
            // Only the ID column is selected, so the other properties of the mapped rows stay at
            // their defaults; only the IDs are used below.
            var sqlText = "SELECT ID FROM ePictureLocalTemp WHERE PICTURESOURCE=? ";
            lock (locker)
            {
                try
                {
                    lstItems = _sqLiteConnection.Query<ePictureLocalTemp>(sqlText, PictureSource);
                }
                catch (Exception)
                {
                    lstItems = null;
                }
            }
            // Both a failed query and no matching rows return null instead of an empty list.
            if (lstItems != null && lstItems.Count > 0)
            {
                return lstItems.Select(x => x.ID).ToList();

            }
            else
                return null;
        }

        /// <summary>
        /// Empties the server reference table. If DeleteUnusedPicture runs before any IDs are saved
        /// back, it has no IDs to keep and deletes every source 0 and 1 picture.
        /// </summary>
        public void DeleteAllServerRefNumber(out eOperationResult<ePictureServerTemp> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.DeleteAll<ePictureServerTemp>();

                }

                Result = new eOperationResult<ePictureServerTemp>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<ePictureServerTemp>(eOperationResultType.Failed, "", " İşlem başarısız. (" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Adds one row to the server reference table. The IDs stored here decide which pictures
        /// DeleteUnusedPicture keeps.
        /// </summary>
        public void SaveServerRefNumber(ePictureServerTemp e, out eOperationResult<ePictureServerTemp> Result)
        {
            try
            {
                lock (locker)
                {


                    _sqLiteConnection.Insert(e);



                }

                Result = new eOperationResult<ePictureServerTemp>(eOperationResultType.Succeeded, "OK");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<ePictureServerTemp>(eOperationResultType.Failed, "", " İşlem başarısız. (" + ex.ToString() + ")");
            }
        }

        public void DeleteUnusedPicture(out eOperationResult<ePictureServerTemp> Result)
        {
            try
            {
                lock (locker)
                {
                    string sqlText;
                    // Deletes source-0 pictures whose ID has no source-0 row in
                    // ePictureServerTemp; the second statement does the same for source 1.
                    // Pictures with any other PICTURESOURCE value are not touched. Example: stored
                    // source-0 IDs "A", "B" and "C" with server rows "A" and "C" leave only "B"
                    // deleted.
                    sqlText = "DELETE FROM eStockPicture WHERE PICTURESOURCE=0 AND ID NOT IN (SELECT ID FROM ePictureServerTemp WHERE PICTURESOURCE=0)";
                    _sqLiteConnection.Execute(sqlText);
                }

                lock (locker)
                {
                    string sqlText;
                    sqlText = "DELETE FROM eStockPicture WHERE PICTURESOURCE=1 AND ID NOT IN (SELECT ID FROM ePictureServerTemp WHERE PICTURESOURCE=1)";
                    _sqLiteConnection.Execute(sqlText);
                }
                Result = new eOperationResult<ePictureServerTemp>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<ePictureServerTemp>(eOperationResultType.Failed, "", " İşlem başarısız. (" + ex.ToString() + ")");
            }
        }


    }
}
