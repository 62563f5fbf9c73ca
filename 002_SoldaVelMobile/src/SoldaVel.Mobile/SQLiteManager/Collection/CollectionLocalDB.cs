/*
 * Stores collection and payment fiches and their lines in a per-company Collection.db3 SQLite
 * file. A fiche is created with a pending status, and lines are attached to it through its ID.
 * Later a status decides whether it appears in date-filtered lists or in the set still to be sent.
 * Every database call runs under one instance-level lock, and most failures come back as null or
 * as a Failed operation result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.SQLiteManager.Currency;
using Plugin.DeviceInfo;
using SQLite;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Collection
{
    public class CollectionLocalDB : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// The lock belongs to this instance, as does the connection. It therefore only serializes
        /// calls made through the same object. Because C# locks are re-entrant, Delete and
        /// GetCollectionList can call other locked methods while they already hold it.
        /// </summary>
        object locker = new object();
        public CollectionLocalDB()
        {
            string TheDBFileName = "Collection.db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), TheDBFileName);

            // Both tables are created here, so later queries and inserts on this instance can rely
            // on them existing.
            lock (locker)
            {
                _sqLiteConnection.CreateTable<eCollectionFiche>();
                _sqLiteConnection.CreateTable<eCollectionFicheLine>();
            }
        }

        public eCollectionFiche PrepareCollectionFiche(eCustomerCardDefination CustomerCardDefinition, int CollectionType, out eOperationResult<eCollectionFiche> OperationResult)
        {
            // A pending fiche that is already found for the active salesman is returned unchanged,
            // even if its customer or collection type differ from the arguments. This path
            // therefore never builds a second fiche while GetActiveFiche finds one.
            eCollectionFiche fiche = GetActiveFiche();
            if (fiche != null)
            {
                OperationResult = new eOperationResult<eCollectionFiche>(eOperationResultType.Succeeded, "Kayıt getirildi.");
                return fiche;
            }

            eCollectionFiche tempFiche = new eCollectionFiche();
            eUser User = sData.ActiveUser;

            tempFiche.CUSTOMER_CODE = CustomerCardDefinition.CODE;
            tempFiche.CUSTOMER_NAME = CustomerCardDefinition.DEFINITION_;
            tempFiche.BRANCH_NR = User.UserDetail.Branch.NR;
            // Only the ÖDEME type gets the "ÖDEME" header. Every other value gets "TAHSİLAT".
            tempFiche.COLLECTION_HEADER = CollectionType == (int)eCollectionType.ÖDEME ? "ÖDEME" : "TAHSİLAT";
            tempFiche.DOCUMENT_NUMBER = 0;
            List<eDocumentSerial> DocumentSerials = User.UserDetail.DocumentSerials;

            // The document serial is set only when the user has serials and one exists for the
            // matching module. Otherwise DOCUMENT_SERIAL keeps its default value.
            if (DocumentSerials != null && DocumentSerials.Count > 0)
            {

                // The TAHSİLAT type takes the "CollectionFiche" serial. Any other type value takes
                // the "PaymentFiche" serial.
                if (CollectionType == (int)eCollectionType.TAHSİLAT)
                {
                    eDocumentSerial Ds = DocumentSerials.FirstOrDefault(f => f.Module == "CollectionFiche");
                    if (Ds != null)
                        tempFiche.DOCUMENT_SERIAL = Ds.Serial;
                }
                else
                {
                    eDocumentSerial Ds = DocumentSerials.FirstOrDefault(f => f.Module == "PaymentFiche");
                    if (Ds != null)
                        tempFiche.DOCUMENT_SERIAL = Ds.Serial;
                }

            }

            tempFiche.EMAIL = CustomerCardDefinition.EMAIL;
            tempFiche.FIRM_NR = sData.Company.CompanyNumber;
            tempFiche.GUID = sData.GUID();
            tempFiche.RootEnable = User.AuthorizationDetail.RootTracking;
            tempFiche.RootOrderEnable = User.AuthorizationDetail.OrderRootTracking;
            tempFiche.RootOrderNumber = CustomerCardDefinition.ROOT_ORDERNUMBER;
            tempFiche.RootUserCode = User.SysUser.Code;
            tempFiche.SALESMAN_CODE = User.UserDetail.Salesman.CODE;
            // The BEKLİYOR status is what lets GetActiveFiche find this fiche later, and lets
            // InsertCollectionLine attach lines to it.
            tempFiche.STATUS = (int)eCollectionStatus.BEKLİYOR;
            tempFiche.DOCUMENT_ALT_CURRENCY_NO = User.GeneralSettings.AlternativeCurrencyNo;
            // The currency database is opened only to read the rate for the alternative currency
            // number. It is disposed right after that read.
            using (CurrencyLocalDB DBCur = new CurrencyLocalDB())
            {
                tempFiche.DOCUMENT_ALT_CURRENCY_CURR = DBCur.GetCurrencyRate(tempFiche.DOCUMENT_ALT_CURRENCY_NO);
            }
            tempFiche.COLLECTIONTYPE = CollectionType;
            // The fiche is returned even when the insert fails. Callers must check OperationResult
            // to know whether it was stored.
            Insert(tempFiche, out OperationResult);
            return tempFiche;


        }

        public eCollectionFiche GetActiveFiche()
        {
            try
            {
                lock (locker)
                {
                    // The filter requires the active user's salesman code and the pending status.
                    // Get throws when no row matches, so the catch turns "no active fiche" into
                    // null.
                    return _sqLiteConnection.Get<eCollectionFiche>(x => x.SALESMAN_CODE == sData.ActiveUser.UserDetail.Salesman.CODE && x.STATUS == (int)eCollectionStatus.BEKLİYOR);
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// On failure, the result message carries the full exception text, not only its message.
        /// </summary>
        public void Insert(eCollectionFiche Fiche, out eOperationResult<eCollectionFiche> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Insert(Fiche);



                    Result = new eOperationResult<eCollectionFiche>(eOperationResultType.Succeeded, "Kayıt başarılı");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eCollectionFiche>(eOperationResultType.Failed, "Kayıt başarısız. (" + ex.ToString() + ")");

            }
        }

        /// <summary>
        /// Exceptions are caught and not reported, so the caller cannot tell whether the row was
        /// changed.
        /// </summary>
        public void Update(eCollectionFiche Fiche)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Update(Fiche);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Lines are removed before the fiche, one at a time.
        /// </summary>
        public void Delete(eCollectionFiche Fiche, out eOperationResult<eCollectionFiche> Result)
        {
            try
            {
                lock (locker)
                {
                    List<eCollectionFicheLine> lines = GetAllLines(Fiche.ID);
                    if (lines != null && lines.Count > 0)
                    {
                        eOperationResult<eCollectionFicheLine> lineResult;
                        // The loop stops at the first line that fails and returns that line's
                        // message. Lines already deleted stay deleted, and the fiche row itself is
                        // kept.
                        for (int i = 0; i < lines.Count; i++)
                        {
                            Delete(lines[i], out lineResult);
                            if (!lineResult.IsSucceeded)
                            {
                                Result = new eOperationResult<eCollectionFiche>(eOperationResultType.Failed, lineResult.Message);
                                return;
                            }
                        }
                    }


                    _sqLiteConnection.Delete(Fiche);
                    Result = new eOperationResult<eCollectionFiche>(eOperationResultType.Succeeded, "Silme başarılı");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eCollectionFiche>(eOperationResultType.Failed, "Silme başarısız. (" + ex.ToString() + ")");

            }
        }

        /// <summary>
        /// The values are bound by position, so they must stay in the same order as the three ?
        /// placeholders: begin date, end date, status. Both date bounds are inclusive. A query
        /// error returns null instead of an empty list.
        /// </summary>
        public List<eCollectionFiche> FicheList(eCollectionSP Parameters)
        {
            List<object> SQLParameters = new List<object>();
            SQLParameters.Add(Parameters.BeginDate);
            SQLParameters.Add(Parameters.EndDate);
            SQLParameters.Add(Parameters.Status);

            string SqlCmd = @"SELECT * FROM eCollectionFiche " +
                    " WHERE " +
                    " DATE >=? AND DATE <=? AND STATUS=? ";
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Query<eCollectionFiche>(SqlCmd, SQLParameters.ToArray());
                }
            }
            catch (Exception ex)
            {

                return null;
            }
        }

        /// <summary>
        /// A line can only be added while a pending fiche exists. Any FicheID already set on the
        /// line is overwritten with the active fiche's ID.
        /// </summary>
        public void InsertCollectionLine(eCollectionFicheLine CollectionFicheLine, out eOperationResult<eCollectionFicheLine> Result)
        {
            eCollectionFiche fiche = GetActiveFiche();

            if (fiche == null)
            {
                Result = new eOperationResult<eCollectionFicheLine>(eOperationResultType.Failed, "Tahsilat/Ödeme fişi bulunamadı.");
                return;
            }
            try
            {
                lock (locker)
                {
                    CollectionFicheLine.FicheID = fiche.ID;
                    _sqLiteConnection.Insert(CollectionFicheLine);
                    Result = new eOperationResult<eCollectionFicheLine>(eOperationResultType.Succeeded, "İşlem listeye eklendi.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eCollectionFicheLine>(eOperationResultType.Failed, "HATA! İşlem listeye eklenemedi. (" + ex.ToString() + ")");
            }
        }

        public void Delete(eCollectionFicheLine Line, out eOperationResult<eCollectionFicheLine> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Delete(Line);
                    Result = new eOperationResult<eCollectionFicheLine>(eOperationResultType.Succeeded, "İşlem listede çıkarıldı.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eCollectionFicheLine>(eOperationResultType.Failed, "HATA! İşlem listeden çıkarılamadı. (" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// No match gives an empty list, while a query error gives null. Callers check for both.
        /// </summary>
        public List<eCollectionFicheLine> GetAllLines(int FicheID)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eCollectionFicheLine>().Where(w => w.FicheID == FicheID).ToList();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pairs each fiche that matches the date range and status with its lines. Fiches that have
        /// no lines are left out. The result stays null when nothing qualifies or when an error
        /// occurs.
        /// </summary>
        public List<COLLECTION> GetCollectionList(eCollectionSP Parameters)
        {

            List<COLLECTION> returnValue = null;
            try
            {
                lock (locker)
                {
                    List<eCollectionFiche> Fiches = FicheList(Parameters);
                    if (Fiches != null && Fiches.Count > 0)
                    {
                        for (int i = 0; i < Fiches.Count; i++)
                        {
                            eCollectionFiche Fiche = Fiches[i];
                            List<eCollectionFicheLine> Lines = GetAllLines(Fiche.ID);
                            if (Lines != null && Lines.Count > 0)
                            {
                                if (returnValue == null)
                                    returnValue = new List<COLLECTION>();

                                COLLECTION ColFiche = new COLLECTION();

                                ColFiche.FicheHeader = Fiche;
                                ColFiche.FicheLines = Lines;
                                returnValue.Add(ColFiche);


                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                return null;
            }

            // Sorting is newest date first, then higher ID first. For example, two fiches on the
            // same date with IDs 3 and 5 come out as 5, then 3.
            if (returnValue != null && returnValue.Count > 0)
                returnValue = returnValue.OrderByDescending(o => o.FicheHeader.DATE).ThenByDescending(o => o.FicheHeader.ID).ToList();

            return returnValue;
        }

        /// <summary>
        /// Only CustomerCode from the parameters is used. Dates and status are ignored, so every
        /// fiche of that customer is returned.
        /// </summary>
        public List<eCollectionFiche> GetAllColForCustCodeUpdate(eCollectionSP Parameters)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eCollectionFiche>().Where(s => s.CUSTOMER_CODE == Parameters.CustomerCode).ToList();
                    
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Gathers every fiche whose status is GÖNDERİLECEK, together with its lines. Unlike
        /// GetCollectionList, fiches without lines are kept, and FicheLines is null when their line
        /// query fails. The result is null when no such fiche exists or when an error occurs.
        /// </summary>
        public List<COLLECTION> CollectionListWilBeSaved()
        {
            List<COLLECTION> returnValue = null;
            try
            {
                lock (locker)
                {

                    List<eCollectionFiche> Fiches = _sqLiteConnection.Table<eCollectionFiche>().Where(w => w.STATUS == (int)eCollectionStatus.GÖNDERİLECEK).ToList();
                    if (Fiches != null && Fiches.Count > 0)
                    {
                        returnValue = new List<COLLECTION>();
                        for (int i = 0; i < Fiches.Count; i++)
                        {
                            COLLECTION ColFiche = new COLLECTION();

                            ColFiche.FicheHeader = Fiches[i];
                            ColFiche.FicheLines = GetAllLines(Fiches[i].ID);

                            returnValue.Add(ColFiche);




                        }
                    }
                }
            }
            catch (Exception ex)
            {

                return null;
            }

            return returnValue;


        }


    }
}
