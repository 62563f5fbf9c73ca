/*
 * Stores stock fiches (headers) and their lines in a per-company SQLite file and keeps each
 * header's totals in step with its lines. The constructor opens the connection and creates both
 * tables, and every database call afterwards goes through one instance lock. A fiche is built with
 * STATUS 0 by PrepareStockFiche and stored by InsertFiche. Lines are then added, changed or
 * removed through AddOrUpdateStockFicheLine and DeleteLine, each of which re-totals the fiche
 * whose ID sData.ActiveFiche holds. SaveFiche stamps the header's warehouses onto every line and
 * sets STATUS 2, which is what FicheListWilBeSaved looks for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SQLite;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Fiche
{
    /// <summary>
    /// Write methods report through an out eOperationResult instead of throwing, while read methods
    /// return null or 0 when the query raises.
    /// </summary>
    public class StockFicheLocalDB : WorkerBase
    {

        /// <summary>
        /// Shared by every method and only used inside lock (locker).
        /// </summary>
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Per-instance lock, so it serializes calls made on this object only; separate instances
        /// opening the same file do not block each other.
        /// </summary>
        object locker = new object();

        public StockFicheLocalDB()
        {
            string FileName = "StockFiche.db3";
            // The platform-specific connection comes from DependencyService, and the file is
            // placed under the folder that sData.CompanyDBPath() returns.
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), FileName);
            lock (locker)
            {
                // sqlite-net's CreateTable creates the table when it is missing and leaves
                // existing rows alone, so running this on every construction is harmless.
                _sqLiteConnection.CreateTable<SoldaVel.Mobile.Model.lorlarixProcess.Stock.eTempStockFiche>();
                _sqLiteConnection.CreateTable<SoldaVel.Mobile.Model.lorlarixProcess.Stock.eTempStockLine>();

            }
        }

        /// <summary>
        /// Builds the header in memory only; nothing is written until the caller passes it to
        /// InsertFiche. STATUS 0 marks the fiche as open, which is what isExistActiveStockFiche
        /// searches for, and Result is always Succeeded.
        /// </summary>
        public SoldaVel.Mobile.Model.lorlarixProcess.Stock.eTempStockFiche PrepareStockFiche(SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFicheParameters Parameters, out SoldaVel.Mobile.Model.eOperationResult<SoldaVel.Mobile.Model.lorlarixProcess.Stock.eTempStockFiche> Result)
        {
            SoldaVel.Mobile.Model.lorlarixProcess.Stock.eTempStockFiche s = new SoldaVel.Mobile.Model.lorlarixProcess.Stock.eTempStockFiche()
            {
                SALESMAN_CODE = Parameters.SalesmanCode,
                SALESMANNAME = sData.ActiveUser.UserDetail.Salesman.CODE + " " + sData.ActiveUser.UserDetail.Salesman.DEFINITION_,
                DOCUMENTTYPE = Parameters.DOCUMENTTYPE,
                STATUS = 0,
                DORLARIA_REC_REFNO = "",
            };

            // DATE is stored as text, and GetStockFicheList filters it with string >= and <=
            // comparisons, so this format must sort in the same order as the dates do.
            s.DATE = DateTime.Now.Date.ToString(sData.DateStringFormatForDatabase());
            s.FIRM_NR = sData.Company.CompanyNumber;
            s.DOCUMENT_SERIAL = "";
            s.GUID = sData.GUID();
            
            string hour;
            // Pads single-digit values with a zero, e.g. hour 7 becomes "07" while 14 stays "14";
            // minutes are handled the same way below.
            if (DateTime.Now.Hour.ToString().Length <= 1)
                hour = "0" + DateTime.Now.Hour.ToString();
            else
                hour = DateTime.Now.Hour.ToString();

            string minute;
            if (DateTime.Now.Minute.ToString().Length <= 1)
                minute = "0" + DateTime.Now.Minute.ToString();
            else
                minute = DateTime.Now.Minute.ToString();

            // Yields "HH:mm", e.g. 7 and 5 give "07:05".
            s.TIME = hour + ":" + minute;

            Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Succeeded, "PrepareTempStockFiche", "Fiş başarıyla oluşturuldu");
            return s;
        }

        /// <summary>
        /// Any exception from the insert becomes a Failed result whose message carries the full
        /// exception text.
        /// </summary>
        public void InsertFiche(eTempStockFiche s, out eOperationResult<eTempStockFiche> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Insert(s);
                    Result=new eOperationResult<eTempStockFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");
                }
            }
            catch (Exception ex )
            {
                Result=new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "", "Kayıt başarısız."+"(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// sqlite-net matches the row to update by the object's primary key.
        /// </summary>
        public void UpdateFiche(eTempStockFiche s, out eOperationResult<eTempStockFiche> Result)
        {
            try
            {

                lock (locker)
                {
                    _sqLiteConnection.Update(s);
                }
                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "", "Güncelleme başarısız."+"(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// The ID is read before the delete because the lines are removed by fiche ID afterwards.
        /// </summary>
        public void DeleteFiche(eTempStockFiche s, out eOperationResult<eTempStockFiche> Result)
        {
            int FicheID = s.ID;
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Delete<eTempStockFiche>(FicheID);
                }
                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
                eOperationResult<eTempStockLine> LineResult;
                // The header is already gone at this point, so a failure here turns Result into
                // Failed even though the fiche row itself was deleted.
                DeleteAllLine(FicheID, out LineResult);
                if (!LineResult.IsSucceeded)
                {
                    Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "Stok kalemleri Silme", LineResult.Message);
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi." + "(" + ex.ToString() + ")");
            }
        }
        
        /// <summary>
        /// Refuses to save a fiche without lines: an empty list, or a failed read that returns
        /// null, gives Failed and leaves the fiche untouched.
        /// </summary>
        public void SaveFiche(eTempStockFiche s, out eOperationResult<eTempStockFiche> Result)
        {
            try
            {
                List<eTempStockLine> ItemList = GetLineList(s.ID);
                if (ItemList != null && ItemList.Count > 0)
                {
                    // Runs under a single lock but not inside a transaction, so an exception
                    // part-way leaves the earlier line updates written and STATUS unchanged.
                    lock (locker)
                    {
                        for (int i = 0; i < ItemList.Count; i++)
                        {
                            eTempStockLine item = ItemList[i];
                            // Every line takes LINETYPE 0 and the header's source and target
                            // warehouse numbers and names, overwriting whatever the line held.
                            item.LINETYPE = 0;
                            item.SOURCEWAREHOUSENO = s.MAIN_WAREHOUSE_NUMBER;
                            item.SOURCE_WAREHOUSENAME = s.MAIN_WAREHOUSE_NAME;
                            item.DESTWAREHOUSENO = s.TARGET_WAREHOUSE_NUMBER;
                            item.DEST_WAREHOUSENAME = s.TARGET_WAREHOUSE_NAME;
                            _sqLiteConnection.Update(item);
                        }
                        // STATUS 2 moves the fiche out of the open state (0) and into the set that
                        // FicheListWilBeSaved collects.
                        s.STATUS = 2;
                        _sqLiteConnection.Update(s);
                    }
                    Result=new eOperationResult<eTempStockFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");

                }
                else
                {
                    Result=new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "", "Ürün listesi boş. Fiş kaydı yapılamaz..'");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "", "Kayıt başarısız."+"(" + ex.ToString() + ")");
            }
        }

       

        /// <summary>
        /// Parameters fill the ? placeholders by position, so their order here must match the
        /// query: DOCUMENTTYPE, BeginDate, EndDate, Status.
        /// </summary>
        public List<eTempStockFiche> GetStockFicheList(SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFicheParameters Parameters)
        {
            List<object> Listparameters = new List<object>();
            Listparameters.Add(Parameters.DOCUMENTTYPE);
            Listparameters.Add(Parameters.BeginDate);
            Listparameters.Add(Parameters.EndDate);
            Listparameters.Add(Parameters.Status);

            // Both date bounds are inclusive, and the comparison is on the stored text.
            string query = "SELECT * FROM " + "eTempStockFiche "
                + " WHERE DOCUMENTTYPE=? "
                + " AND DATE >=? AND DATE <=? "
                + " AND STATUS=? ";

            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Query<eTempStockFiche>(query, Listparameters.ToArray());
                }
            }
            catch (Exception)
            {
                // Null rather than an empty list, so callers must check for it.
                return null;
            }
        }

        /// <summary>
        /// Returns the first open (STATUS 0) fiche of this document type for this salesman, or null
        /// when there is none or the query fails; no ordering is applied if several match.
        /// </summary>
        public eTempStockFiche isExistActiveStockFiche(SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFicheParameters Parameters)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eTempStockFiche>().Where(f => f.DOCUMENTTYPE == Parameters.DOCUMENTTYPE
                    && f.SALESMAN_CODE == Parameters.SalesmanCode
                    && f.STATUS == 0
                    ).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public eTempStockFiche GetStockFiche(int ID)
        {
            try
            {
                lock (locker)
                {
                    // sqlite-net's Get throws when nothing matches, and the catch turns that into
                    // null.
                    return _sqLiteConnection.Get<eTempStockFiche>(s => s.ID == ID);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Always returns a wrapper; when the fiche is missing StockFiche is null and StockLine is
        /// left unset.
        /// </summary>
        public STOCKFICHE GetStockFICHE(int ID)
        {
            STOCKFICHE item = new STOCKFICHE();
            item.StockFiche = GetStockFiche(ID);
            if (item.StockFiche != null)
            {
                item.StockLine = GetLineList(ID);
            }
            return item;
        }

        /// <summary>
        /// Collects saved (STATUS 2) fiches of one document type together with their lines,
        /// returning null rather than an empty list when none exist or the read fails.
        /// </summary>
        public List<STOCKFICHE> FicheListWilBeSaved(int DocType)
        {
            List<STOCKFICHE> FicheList = null;
            List<eTempStockFiche> SaveFicheList = null;
            try
            {
                lock (locker)
                {
                    SaveFicheList = _sqLiteConnection.Table<eTempStockFiche>().Where(s => s.DOCUMENTTYPE == DocType && s.STATUS == 2).ToList();
                }
            }
            catch (Exception)
            {
                SaveFicheList = null;
            }
            if (SaveFicheList != null && SaveFicheList.Count > 0)
            {
                FicheList = new List<STOCKFICHE>();
                for (int i = 0; i < SaveFicheList.Count; i++)
                {
                    STOCKFICHE FICHE = new STOCKFICHE();
                    FICHE.StockFiche = SaveFicheList[i];
                    // A failed line read leaves StockLine null for that entry, while the fiche is
                    // still added.
                    FICHE.StockLine = GetLineList(FICHE.StockFiche.ID);
                    FicheList.Add(FICHE);
                }
            }
            return FicheList;
        }

        /// <summary>
        /// Inserts get the next line number for the line's source and fiche; updates keep the
        /// number the line already has.
        /// </summary>
        public void AddOrUpdateStockFicheLine(eTempStockLine e, bool isUpdate, out eOperationResult<eTempStockLine> Result)
        {
            eTempStockLine s = e;
            if (isUpdate)
            {
                UpdateLine(s, out Result);
            }
            else
            {
                // MaxOrderNumber runs outside any try, so an exception there reaches the caller
                // instead of becoming a Failed result.
                s.LINE_NUMBER = MaxOrderNumber(s.SOURCE_, s.FICHE_ID);
                InsertLine(s, out Result);
            }
        }
        private void InsertLine(eTempStockLine s, out eOperationResult<eTempStockLine> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Insert(s);
                }
                eOperationResult<eTempStockFiche> FicheResult;
                // The totals result is not inspected, so Result reports Succeeded even when
                // re-totalling fails.
                UpdateItemListAndFiche(out FicheResult);

                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");

            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "", "Kayıt başarısız.(" +ex.ToString() + ")");
            }
        }
        private void UpdateLine(eTempStockLine s, out eOperationResult<eTempStockLine> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Update(s);
                }

                eOperationResult<eTempStockFiche> FicheResult;
                // As with inserts, a failed re-total does not change the Succeeded result.
                UpdateItemListAndFiche(out FicheResult);
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "", "Güncelleme başarısız.("+ ex.ToString() + ")");
            }
        }
        public void DeleteLine(eTempStockLine TempLine, out eOperationResult<eTempStockLine> Result)
        {
            try
            {
                // A null line yields Failed without touching the database.
                if (TempLine != null)
                {
                    lock (locker)
                    {
                        _sqLiteConnection.Delete<eTempStockLine>(TempLine.ID);
                    }
                    eOperationResult<eTempStockFiche> FicheResult;
                    // Totals are recomputed for the fiche in sData.ActiveFiche, not for the
                    // deleted line's FICHE_ID.
                    UpdateItemListAndFiche(out FicheResult);
                    Result = new eOperationResult<eTempStockLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
                }
                else
                {
                    Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "", "Silinecek kayıt bilgisine ulaşılamadı.");
                }
                
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// A fiche with no lines, or a line read that fails and returns null, still gives Succeeded
        /// with an empty message.
        /// </summary>
        public void DeleteAllLine(int FicheID, out eOperationResult<eTempStockLine> Result)
        {
            try
            {
                List<eTempStockLine> ItemList = GetLineList(FicheID);
                if (ItemList != null && ItemList.Count > 0)
                {
                    for (int i = 0; i < ItemList.Count; i++)
                    {
                        // Rows are deleted one at a time, so an exception part-way leaves the
                        // remaining lines in place.
                        lock (locker)
                        {
                            _sqLiteConnection.Delete<eTempStockLine>(ItemList[i].ID);
                        }
                    }
                }
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Succeeded, "", "");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempStockLine>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi." +"(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Loads a fiche's lines and fills each one's DetailForScreen with the amount, the
        /// upper-cased unit name and the price, using the unit and price decimal settings.
        /// </summary>
        public List<eTempStockLine> GetLineList(int FicheID)
        {
            try
            {
                lock (locker)
                {
                    var List = _sqLiteConnection.Table<eTempStockLine>().Where(s => s.FICHE_ID == FicheID).ToList();
                    if (List!= null && List.Count > 0)
                    {
                        for (int i = 0; i < List.Count; i++)
                        {
                            eTempStockLine item = List[i];
                            // A line whose UNIT_NAME is null makes ToUpper throw, and the catch
                            // then returns null for the whole list.
                            item.DetailForScreen = "MİKTAR : " + sData.convertStringFromDouble(sData.UnitDecimal(), item.AMOUNT) + " " + item.UNIT_NAME.ToUpper() +
                                "\nFİYAT : " + sData.convertStringFromDouble(sData.PriceDecimal(), item.PRICE) + " ";
                        }
                    }
                    return List;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first line of this fiche with this stock code, or null when none exists,
        /// since Get throws and the catch absorbs it.
        /// </summary>
        public eTempStockLine GetLine(int FicheID, string ItemCode)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Get<eTempStockLine>(s => s.FICHE_ID == FicheID && s.STOCK_CODE == ItemCode);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Sums AMOUNT over the active fiche's lines for one stock code, e.g. amounts 3 and 2.5
        /// give 5.5; no match, a null ActiveFiche or any query error gives 0.
        /// </summary>
        public double totalAmountInList(string ItemCode)      
        {
            try
            {
                List<eTempStockLine> GetList = null;
                lock (locker)
                {
                    GetList = _sqLiteConnection.Table<eTempStockLine>().Where(s => s.FICHE_ID==sData.ActiveFiche.FicheID  && s.STOCK_CODE == ItemCode).ToList();
                }
                if (GetList!=null && GetList.Count > 0)
                {
                    return GetList.Sum(s => s.AMOUNT);
                }
                return 0;
                
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Next line number within one fiche and source, e.g. existing numbers 1, 2 and 5 give 6,
        /// and no lines gives 1.
        /// </summary>
        private int MaxOrderNumber(int Source, int RefNo)
        {
            List<eTempStockLine> ItemList = null;
            lock (locker)
            {
                ItemList=_sqLiteConnection.Table<eTempStockLine>().Where(f => f.FICHE_ID == RefNo && f.SOURCE_ == Source).ToList();
            }
            if (ItemList != null && ItemList.Count > 0)
            {
                return ItemList.Max(f => f.LINE_NUMBER) + 1;
            }
            return 1;
        }

        /// <summary>
        /// Recomputes GENERAL_TOTAL and NET_TOTAL for the fiche in sData.ActiveFiche from the sum
        /// of its lines' TOTAL and writes the header back.
        /// </summary>
        public void UpdateItemListAndFiche(out eOperationResult<eTempStockFiche> Result)
        {
            if (sData.ActiveFiche == null)
            {
                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "Active Fiche", "Aktif fiş bulunamadı..");
            }
            else
            {
                eOperationResult<eTempStockFiche> FicheResult;
                int FicheID =sData.ActiveFiche.FicheID;
                eTempStockFiche FicheSummary = GetStockFiche(FicheID);
                // A missing header stops here with Failed and nothing written.
                if (FicheSummary == null)
                {
                    Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "Active Fiche", FicheID.ToString()+"no'lu fiş bilgisine ulaşılamadı..");
                    return;
                }
                List<eTempStockLine> LineList = GetLineList(FicheID);
                // With no lines the totals are still zeroed and saved, yet Result reports Failed
                // to signal the empty list.
                if (LineList == null || LineList.Count == 0)
                {
                    FicheSummary.GENERAL_TOTAL = 0;
                    FicheSummary.NET_TOTAL = 0;
                    UpdateFiche(FicheSummary, out FicheResult);
                    Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Failed, "Fiş Kalemleri", FicheID.ToString() + " no'lu fişe ait listeye ürün eklenmemiş.");
                    return;
                }
                double Total = 0;
                if (LineList!=null && LineList.Count > 0)
                {
                     // Both totals take the same sum, e.g. line totals 10.5 and 4 give 14.5 for
                     // each.
                     Total=LineList.Sum(g => g.TOTAL);
                    FicheSummary.GENERAL_TOTAL =Total;
                    FicheSummary.NET_TOTAL = Total;

                    UpdateFiche(FicheSummary, out FicheResult);
                }
                else
                {
                    FicheSummary.GENERAL_TOTAL = 0;
                    FicheSummary.NET_TOTAL = 0;
                    UpdateFiche(FicheSummary, out FicheResult);
                }

                // Hands back UpdateFiche's own failure, including its exception text.
                if (!FicheResult.IsSucceeded)
                {
                     Result = FicheResult;
                    return;
                }

                Result = new eOperationResult<eTempStockFiche>(eOperationResultType.Succeeded, "", "İşlem tamamlandı.");
            }
        }
    }

}
