/*
 * Stores draft order and delivery documents in a per-company SQLite file, with headers as
 * eTempFiche and lines as eTempItemLine, and computes line prices, cascading discounts, VAT and
 * header totals. A header moves through STATUS values: PrepareTempFiche creates it with 0,
 * isExistActiveFiche finds the open one by that value, SaveFiche sets 2 and adjusts the customer
 * balance, and FicheListWilBeSavedForTransfer gathers the status-2 headers with their shipped
 * lines. PrepareTempLineForSave builds a priced line and checks stock for sales lines,
 * AddOrUpdateItemLine stores it, and UpdateItemListAndFiche rolls lines up into the header object
 * in memory only. Much of the logic reads shared session state from sData, such as the active
 * user's warehouse and settings and the active fiche. Every database call goes through one
 * connection guarded by a per-instance lock, and most methods report failure through an
 * eOperationResult out parameter or a null or zero return instead of throwing.
 */
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Customer;
using SoldaVel.Mobile.Worker.Stock;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Fiche
{
    /// <summary>
    /// Each instance owns one connection and one lock, so separate instances do not serialize
    /// against each other.
    /// </summary>
    public class OrderDeliveryLocalDB : WorkerBase
    {
        /// <summary>
        /// Opened once in the constructor and used by every query below.
        /// </summary>
        SQLiteConnection _sqLiteConnection;

        /// <summary>
        /// Guards each use of _sqLiteConnection within this object only. C# lock is re-entrant on
        /// one thread, which lets methods that already hold it call GetLineList, which takes it
        /// again.
        /// </summary>
        object locker = new object();

        public OrderDeliveryLocalDB()
        {
            string sqLiteFilename = "OrderDelivery.db3";
            // The file lives under sData.CompanyDBPath(), so each company path gets its own
            // OrderDelivery.db3.
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), sqLiteFilename);
            lock (locker)
            {
                // CreateTable creates each table only when it is missing, so construction works on
                // both a fresh and an existing file.
                _sqLiteConnection.CreateTable<eTempFiche>();
                _sqLiteConnection.CreateTable<eTempItemLine>();
                _sqLiteConnection.CreateTable<eDiscount>();
            }
        }


        /// <summary>
        /// Builds a new open header from Fiche.FicheHeader, stores it, then stores the given line
        /// objects, reset, as new lines under it. The three checks reject a missing fiche, a
        /// missing header or an empty line list before anything is written.
        /// </summary>
        public void CreateDeliveryFiche(FICHE Fiche, out eOperationResult<FICHE> Result)
        {
            if (Fiche == null)
            {
                Result = new eOperationResult<FICHE>(eOperationResultType.Failed, "", "Fiş bulunamadı");
                return;
            }
            if (Fiche.FicheHeader == null)
            {
                Result = new eOperationResult<FICHE>(eOperationResultType.Failed, "", "Fiş başlık bilgileri bulunamadı");
                return;
            }
            if (Fiche.FicheLines == null || Fiche.FicheLines.Count == 0)
            {
                Result = new eOperationResult<FICHE>(eOperationResultType.Failed, "", "Fiş satır bilgileri bulunamadı");
                return;
            }
            eOperationResult<eTempFiche> _Result;
            eTempFiche tempFiche = PrepareTempFiche(Fiche.FicheHeader, out _Result);
            if (!_Result.IsSucceeded)
            {
                Result = new eOperationResult<FICHE>(eOperationResultType.Failed, "", _Result.Message);
                return;
            }
            // Both warehouse fields are copied onto every line below, so header and lines name the
            // active user's warehouse.
            tempFiche.WAREHOUSE_NO = sData.ActiveUser.UserDetail.Warehouse.NR;
            tempFiche.WAREHOUSE_NAME = sData.ActiveUser.UserDetail.Warehouse.NAME;
            InsertFiche(tempFiche, out _Result);
            if (!_Result.IsSucceeded)
            {
                Result = new eOperationResult<FICHE>(eOperationResultType.Failed, "", _Result.Message);
                return;
            }
            // The caller's FICHE now holds the stored header, so after the call it sees the new
            // GUID, STATUS 0 and the ID left by the insert.
            Fiche.FicheHeader = tempFiche;
            List<eTempItemLine> tempLineList = Fiche.FicheLines;
            eOperationResult<eTempItemLine> tmpLineResult = null;
            for (int i = 0; i < tempLineList.Count; i++)
            {
                eTempItemLine tmpLine = tempLineList[i];
                // Lines are linked by the ID that tempFiche holds after InsertFiche.
                tmpLine.FICHE_ID = tempFiche.ID;
                // What remained on the source line becomes the ordered amount of the new one, and
                // nothing counts as shipped yet: REMAINED_AMOUNT 7 gives AMOUNT 7, SHIPPED_AMOUNT
                // 0, REMAINED_AMOUNT 0. AMOUNT must read REMAINED_AMOUNT before it is zeroed.
                tmpLine.AMOUNT = tmpLine.REMAINED_AMOUNT;
                tmpLine.SHIPPED_AMOUNT = 0;
                tmpLine.REMAINED_AMOUNT = 0;
                tmpLine.WAREHOUSENO = tempFiche.WAREHOUSE_NO;
                tmpLine.WAREHOUSENAME = tempFiche.WAREHOUSE_NAME;
                // isUpdate false makes each line an insert that takes the next LINE_NUMBER for its
                // SOURCE_ and FICHE_ID, so lines are numbered in list order.
                AddOrUpdateItemLine(tmpLine, false, out tmpLineResult);
            }
            Result = new eOperationResult<FICHE>(eOperationResultType.Succeeded, "", "Sipariş fişi başarıyla oluşturuldu");

        }

        /// <summary>
        /// Copies the customer, address, trade and text fields of the given header into a fresh
        /// eTempFiche and fills the rest from the active user, the clock and the currency table.
        /// Any exception inside the try becomes a Failed result with a null return.
        /// </summary>
        private eTempFiche PrepareTempFiche(eTempFiche Fiche, out eOperationResult<eTempFiche> Result)
        {
            // Checked before the try, so a missing user gives a short message rather than an
            // exception text.
            if (sData.ActiveUser == null)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "Aktif kullanıcı bulunamadı.");
                return null;
            }
            eUser activeUser = sData.ActiveUser;

            try
            {
                // STATUS 0 marks the header as open, which isExistActiveFiche looks for.
                // SALESMAN_CODE falls back to the user's salesman only when the given one is
                // blank. PURCHASEORSALES is 1 only for DOCUMENTTYPE 0. TIME pads hour and minute
                // to two digits, so 9:05 becomes 09:05. GUID is newly made, not copied.
                eTempFiche _TempFiche = new eTempFiche
                {
                    ADDRESSNO = Fiche.ADDRESSNO,

                    SALESMAN_CODE = (string.IsNullOrWhiteSpace(Fiche.SALESMAN_CODE)) ? sData.ActiveUser.UserDetail.Salesman.CODE : Fiche.SALESMAN_CODE,
                    SOURCE = Fiche.SOURCE,
                    DOCUMENTTYPE = Fiche.DOCUMENTTYPE,
                    STATUS = 0,

                    DORLARIA_REC_REFNO = "",
                    ADDRESS1 = Fiche.ADDRESS1,

                    ADDRESS2 = Fiche.ADDRESS2,
                    CUSTOMERCODE = Fiche.CUSTOMERCODE,
                    CUSTOMERNAME = Fiche.CUSTOMERNAME,
                    CITY = Fiche.CITY,
                    TOWN = Fiche.TOWN,
                    COUNTRY = Fiche.COUNTRY,
                    TAXOFFICE = Fiche.TAXOFFICE,
                    TAXNUMBER = Fiche.TAXNUMBER,
                    GUID = sData.GUID(),

                    DISCOUNT_CODE = Fiche.DISCOUNT_CODE,
                    PAYMENT_NO = Fiche.PAYMENT_NO,
                    EMAIL = Fiche.EMAIL,
                    DATE = DateTime.Now.Date.ToString(sData.DateStringFormatForDatabase()),

                    BRANCH_NR = Fiche.BRANCH_NR,
                    FIRM_NR = Fiche.FIRM_NR,
                    PURCHASEORSALES = (Fiche.DOCUMENTTYPE == 0) ? 1 : 0,
                    WAREHOUSE_NO = activeUser.UserDetail.Warehouse.NR,
                    WAREHOUSE_NAME = activeUser.UserDetail.Warehouse.NAME,

                    TIME = $"{((DateTime.Now.Hour.ToString().Length > 1) ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString())}:{((DateTime.Now.Minute.ToString().Length > 1) ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString())}",

                    VAT_RATE = Fiche.VAT_RATE,
                    MAIN_CURRENCY_NO = Fiche.MAIN_CURRENCY_NO,
                    ALT_CURRENCY_NO = Fiche.ALT_CURRENCY_NO,
                    DOCUMENT_CURRENCY_NO = Fiche.DOCUMENT_CURRENCY_NO,
                    CUSTOMER_PRICE_LIST_NO = Fiche.CUSTOMER_PRICE_LIST_NO,

                    GEN_EXPL1 = Fiche.GEN_EXPL1,
                    GEN_EXPL2 = Fiche.GEN_EXPL2,
                    GEN_EXPL3 = Fiche.GEN_EXPL3,
                    GEN_EXPL4 = Fiche.GEN_EXPL4,
                    GEN_EXPL5 = $"{sData.ActiveUser.SysUser.Name}{sData.ActiveUser.SysUser.Surname}",

                    SHIPPED_TYPE = 0,
                    TRADENO = Fiche.TRADENO,
                    TRADETYPE = Fiche.TRADETYPE,
                    PROJECT_CODE = Fiche.PROJECT_CODE,
                    RESP_CENTER = Fiche.RESP_CENTER,
                    ROOT_USERCODE = activeUser.SysUser.Code
                };

                // DOCUMENT_CURRENCY_CODE stays at its default when no currency row matches.
                // DOCUMENT_CURRENCY_CURR set here is the divisor UpdateItemListAndFiche uses for
                // DOCUMENT_CURRENCY_TOTAL.
                using (CurrencyLocalDB crncDB = new CurrencyLocalDB())
                {
                    eCurrencyCode curr = crncDB.GetCurrency(_TempFiche.DOCUMENT_CURRENCY_NO);
                    if (curr != null)
                        _TempFiche.DOCUMENT_CURRENCY_CODE = curr.CURCODE;

                    _TempFiche.ALT_CURRENCY_CURR = crncDB.GetCurrencyRate(_TempFiche.ALT_CURRENCY_NO);
                    _TempFiche.DOCUMENT_CURRENCY_CURR = crncDB.GetCurrencyRate(_TempFiche.DOCUMENT_CURRENCY_NO);
                }

                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "PrepareTempInvoice", "Fiş başarıyla oluşturuldu");
                return _TempFiche;
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "PrepareTempFiche", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Inserts the header as given. Exceptions become a Failed result carrying the exception
        /// text instead of propagating.
        /// </summary>
        public void InsertFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            try
            {
                lock (locker)
                    _sqLiteConnection.Insert(s);
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Writes every column of the header by its primary key. UpdateItemListAndFiche changes
        /// only the object, so a call like this is what stores those totals.
        /// </summary>
        public void UpdateFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            try
            {
                lock (locker)
                    _sqLiteConnection.Update(s);

                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Güncelleme başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Deletes the header first, then all its lines. If the header delete throws, the lines
        /// stay untouched. If only the line delete fails, the header is already gone and the result
        /// turns to Failed with the line message.
        /// </summary>
        public void DeleteFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            int ID = s.ID;
            try
            {
                lock (locker)
                    _sqLiteConnection.Delete<eTempFiche>(ID);

                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
                eOperationResult<eTempItemLine> opLine;
                DeleteAllLine(ID, out opLine);
                if (!opLine.IsSucceeded)
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "Stok kalemleri Silme", opLine.Message);
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Closes a header. It needs at least one stored line, sets STATUS 2 so
        /// FicheListWilBeSavedForTransfer picks it up, then adjusts the customer's local balance.
        /// </summary>
        public void SaveFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            try
            {
                List<eTempItemLine> lines = GetLineList(s.ID);

                if (lines != null && lines.Count > 0)
                {
                    lock (locker)
                    {
                        // STATUS is set on the caller's object and stored before the balance step,
                        // so an exception in the customer step leaves the header closed while
                        // Result reports failure.
                        s.STATUS = 2;
                        _sqLiteConnection.Update(s);
                    }

                    using (CustomerLocalDB custDB = new CustomerLocalDB())
                    {
                        double generaltoplam = 0;
                        // When no customer card matches, the balance is left alone and the save
                        // still succeeds.
                        eCustomerCardDefination cust = custDB.GetCustomerCard(s.CUSTOMERCODE);

                        if (cust != null)
                        {
                            generaltoplam = cust.MAINBALANCE;
                            // Only SHIPPED_TYPE 1 moves the balance; otherwise the current
                            // MAINBALANCE is written back unchanged. The direction comes from
                            // sData.ActiveFiche, not from this header: with balance 1000 and
                            // GENERAL_TOTAL 250, PurchaseOrSales 1 gives 1250 and any other value
                            // gives 750.
                            if (s.SHIPPED_TYPE == 1)
                            {
                                if (sData.ActiveFiche.PurchaseOrSales == 1)
                                    generaltoplam = (cust.MAINBALANCE + s.GENERAL_TOTAL);
                                else
                                    generaltoplam = (cust.MAINBALANCE - s.GENERAL_TOTAL);
                            }
                            custDB.UpdateCustomerCardBalance(s.CUSTOMERCODE, generaltoplam);
                        }
                    }
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");
                }
                else
                {
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Ürün listesi boş. Fiş kaydı yapılamaz..'");
                }

            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Lists headers by date range and STATUS, plus a DOCUMENTTYPE filter. Values go into
        /// parameters in the same order as the ? marks in sql, so the list and the query text must
        /// be kept in step.
        /// </summary>
        public List<eTempFiche> GetFicheList(eTempFicheParameters Parameters)
        {
            List<object> parameters = new List<object>();
            parameters.Add(Parameters.BeginDate);
            parameters.Add(Parameters.EndDate);
            parameters.Add(Parameters.Status);
            string DOCTYPEQUERY = "";
            // With Status 1 the filter is the requested DOCUMENTTYPE. Otherwise
            // Parameters.DOCUMENTTYPE only picks one of two fixed pairs: 1 selects types 63 or 13,
            // and any other value selects 0 or 1.
            if (Parameters.Status == 1)
            {
                parameters.Add(Parameters.DOCUMENTTYPE);
                DOCTYPEQUERY = "AND DOCUMENTTYPE=? ";
            }
            else
            {
                if (Parameters.DOCUMENTTYPE == 1)
                {
                    int a = 63;
                    int b = 13;
                    parameters.Add(a);
                    parameters.Add(b);
                    DOCTYPEQUERY = "AND ( DOCUMENTTYPE=? OR DOCUMENTTYPE=? )";
                }
                else
                {
                    int a = 0;
                    int b = 1;
                    parameters.Add(a);
                    parameters.Add(b);
                    DOCTYPEQUERY = "AND ( DOCUMENTTYPE=? OR DOCUMENTTYPE=? )";
                }
            }
            // DATE holds the text PrepareTempFiche writes with sData.DateStringFormatForDatabase,
            // and it is compared against BeginDate and EndDate with both bounds inclusive.
            string sql = @"SELECT * FROM eTempFiche  WHERE DATE >=? AND DATE <=? AND STATUS=? " + DOCTYPEQUERY + " ";
            try
            {

                lock (locker)
                    return _sqLiteConnection.Query<eTempFiche>(sql, parameters.ToArray());
            }
            catch (Exception)
            {
                // A failed query returns null, while no matching rows give an empty list, so
                // callers must check both.
                return null;
            }
        }

        /// <summary>
        /// Returns the first open (STATUS 0) header of the given type with all its stored lines, or
        /// null when none exists or the query fails.
        /// </summary>
        public FICHE isExistActiveFiche(int DOCUMENTTYPE)
        {
            try
            {
                eTempFiche fiche = null;
                lock (locker)
                {
                    fiche = _sqLiteConnection.Table<eTempFiche>().Where(s => s.DOCUMENTTYPE == DOCUMENTTYPE && s.STATUS == 0).FirstOrDefault();
                    if (fiche == null)
                        return null;

                    FICHE f = new FICHE();
                    f.FicheHeader = fiche;
                    // GetLineList takes the same lock while it is held here. Because the lock is
                    // re-entrant on one thread, this does not block.
                    f.FicheLines = GetLineList(f.FicheHeader.ID);
                    return f;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Works like isExistActiveFiche but looks up the header by ID and ignores STATUS.
        /// </summary>
        public FICHE GetFicheFromLocalDB(int ID)
        {
            try
            {
                eTempFiche fiche = null;
                lock (locker)
                {
                    fiche = _sqLiteConnection.Table<eTempFiche>().Where(s => s.ID == ID).FirstOrDefault();
                    if (fiche == null)
                        return null;

                    FICHE f = new FICHE();
                    f.FicheHeader = fiche;
                    f.FicheLines = GetLineList(f.FicheHeader.ID);
                    return f;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// sqlite-net Get throws when no row matches, so a missing ID and a database error both
        /// return null.
        /// </summary>
        public eTempFiche GetFicheLocalDB(int ID)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Get<eTempFiche>(s => s.ID == ID);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Collects every closed (STATUS 2) header for transfer, each with only its lines that have
        /// SHIPPED_AMOUNT above 0, and recomputes the header totals from those lines. Returns null,
        /// not an empty list, when nothing is closed or the query fails.
        /// </summary>
        public List<FICHE> FicheListWilBeSavedForTransfer()
        {
            List<FICHE> ficheList = null;

            List<eTempFiche> fList = null;
            try
            {
                lock (locker)
                {
                    fList = _sqLiteConnection.Table<eTempFiche>().Where(s => s.STATUS == 2).ToList();
                }

            }
            catch (Exception)
            {
                fList = null;
            }

            if (fList != null && fList.Count > 0)
            {
                ficheList = new List<FICHE>();
                for (int i = 0; i < fList.Count; i++)
                {
                    FICHE fiche = new FICHE();
                    fiche.FicheHeader = fList[i];
                    if (fiche.FicheHeader != null)
                    {
                        List<eTempItemLine> lineList = GetLineList(fiche.FicheHeader.ID);
                        if (lineList != null && lineList.Count > 0)
                        {
                            // Lines with nothing shipped are left out. Sorting by SHELFCODE
                            // depends on the active user's general settings.
                            List<eTempItemLine> lnLst = lineList.Where(d => d.SHIPPED_AMOUNT > 0).ToList();
                            if (sData.ActiveUser.GeneralSettings.OrderByShelfCode)
                                fiche.FicheLines = lnLst.OrderBy(z => z.SHELFCODE).ToList();
                            else
                                fiche.FicheLines = lnLst;

                            if (fiche.FicheLines != null && fiche.FicheLines.Count > 0)
                            {
                                eOperationResult<eTempFiche> Result;

                                // AMOUNT becomes the shipped quantity on the loaded objects only;
                                // nothing here is written back to the database.
                                for (int ft = 0; ft < fiche.FicheLines.Count; ft++)
                                {
                                    fiche.FicheLines[ft].AMOUNT = fiche.FicheLines[ft].SHIPPED_AMOUNT;
                                }
                                // Header totals are overwritten in memory from the shipped lines.
                                // A header with no shipped lines skips this and keeps its stored
                                // totals, but it is still added to the list.
                                UpdateItemListAndFiche(fiche, out Result);
                            }
                        }
                    }
                    ficheList.Add(fiche);
                }
            }
            return ficheList;
        }

        /// <summary>
        /// Single-header form of the transfer preparation, for any status. An unknown ID gives a
        /// FICHE whose FicheHeader is null rather than a null result.
        /// </summary>
        public FICHE GetFICHEForSave(int ID)
        {
            FICHE fiche = new FICHE();
            fiche.FicheHeader = GetFicheLocalDB(ID);
            if (fiche.FicheHeader != null)
            {
                List<eTempItemLine> lineList = GetLineList(ID);
                if (lineList != null && lineList.Count > 0)
                {
                    List<eTempItemLine> lnLst = lineList.Where(d => d.SHIPPED_AMOUNT > 0).ToList();
                    if (sData.ActiveUser.GeneralSettings.OrderByShelfCode)
                        fiche.FicheLines = lnLst.OrderBy(z => z.SHELFCODE).ToList();
                    else
                        fiche.FicheLines = lnLst;

                    if (fiche.FicheLines != null && fiche.FicheLines.Count > 0)
                    {
                        eOperationResult<eTempFiche> Result;

                        for (int i = 0; i < fiche.FicheLines.Count; i++)
                        {
                            fiche.FicheLines[i].AMOUNT = fiche.FicheLines[i].SHIPPED_AMOUNT;
                        }
                        UpdateItemListAndFiche(fiche, out Result);
                    }
                }
            }
            return fiche;
        }

        /// <summary>
        /// Prices one line from the entered quantity, unit price, six discount rates and VAT, and
        /// checks stock balance first for sales lines. It only builds the line and returns it in
        /// ReturnData; nothing is written to the database here.
        /// </summary>
        public async Task<eOperationResult<eTempItemLine>> PrepareTempLineForSave(eTempItemLine e, bool _isUpdate, int lineType)
        {
            double Price = 0;
            double ShippedAmount = 0;
            double vat = 0;
            double tempVatAmount = 0;

            double Disc1rate = 0;
            double Disc2rate = 0;
            double Disc3rate = 0;
            double Disc4rate = 0;
            double Disc5rate = 0;
            double Disc6rate = 0;

            double Disc1Total = 0;
            double Disc2Total = 0;
            double Disc3Total = 0;
            double Disc4Total = 0;
            double Disc5Total = 0;
            double Disc6Total = 0;

            double _Disc_Total = 0;

            double VatMatrah = 0;

            double LineTotal = 0;

            double VatIncludedTotal = 0;


            bool isWarning = false;
            string WarningMessage = "";

            eGeneralSettings general = sData.ActiveUser.GeneralSettings;
            eAuthorization authorization = sData.ActiveUser.AuthorizationDetail;

            // Each of these three checks returns Failed with null ReturnData before any
            // calculation.
            if (general == null)
                return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Genel Ayarlar", "Genel parametrelere ulaşılamadı.") { ReturnData = null };

            if (authorization == null)
                return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Kullanıcı yetkileri", "Kullanıcı yetkilerine ulaşılamadı.") { ReturnData = null };

            eActiveFiche activeFiche = sData.ActiveFiche;

            if (activeFiche == null)
                return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Aktif Fiş", "İşlem yapılacak fiş bilgisine ulaşılamadı.") { ReturnData = null };
            ShippedAmount = e.SHIPPED_AMOUNT;

            Price = e.PRICE;

            int PurchaseOrSales = 0;

            // Only lineType 0 takes the purchase/sales flag from the active fiche. Other line
            // types keep PurchaseOrSales 0 and skip the stock check.
            if (lineType == 0)
            {
                PurchaseOrSales = activeFiche.PurchaseOrSales;
                double temShippedAmount = ShippedAmount;

                if (PurchaseOrSales == 1)
                {
                    double tmpAmnnt = 0;
                    double generalAmount = 0;
                    // This second instance has its own connection and lock, and it is used only
                    // for totalAmountInList on the active fiche.
                    using (OrderDeliveryLocalDB ficheDB = new OrderDeliveryLocalDB())
                    {
                        using (wStockManager stockManager = new wStockManager())
                        {

                            // For a new line, the quantity already on the active fiche for this
                            // stock is added: 3 in the list plus 2 entered gives 5 to compare with
                            // the balance. For an update only the entered quantity counts.
                            if (!_isUpdate)
                            {
                                tmpAmnnt = ficheDB.totalAmountInList(e.STOCK_CODE);
                                generalAmount = tmpAmnnt + temShippedAmount;
                            }
                            else
                            {
                                tmpAmnnt = 0;
                                generalAmount = tmpAmnnt + temShippedAmount;
                            }

                            eStockBalanceSP balanceSP = new eStockBalanceSP
                            {
                                StockCode = e.STOCK_CODE,
                                WarehouseNumber = e.WAREHOUSENO,
                                NegativeBalanceControlType = 0,
                                NegativeBalanceControlArea = general.NegativeBalanceControlArea
                            };

                            // Balances for all warehouses are fetched. Which row is used depends
                            // on NegativeBalanceControlArea copied from general settings.
                            List<eStockBalance> balancelist = await stockManager.GetAllWarehouseBalanceForItem(e.STOCK_CODE);

                            if (balancelist != null && balancelist.Count > 0)
                            {
                                eStockBalance balance = null;
                                // Area 0 uses the row whose WAREHOUESE_NR is -1, and area 1 uses
                                // the row for the line's warehouse. Any other area, or no matching
                                // row, leaves balance null and skips the check.
                                switch (balanceSP.NegativeBalanceControlArea)
                                {
                                    case 0://Tüm Depolar
                                        balance = balancelist.FirstOrDefault(f => f.WAREHOUESE_NR == -1);
                                        break;
                                    case 1://İlgili depo
                                        balance = balancelist.FirstOrDefault(f => f.WAREHOUESE_NR == e.WAREHOUSENO);
                                        break;
                                }
                                double balanceAmount = 0;
                                if (balance != null)
                                {
                                    balanceAmount = balance.BALANCE;
                                    if (balanceAmount < generalAmount)
                                    {
                                        // NegativeBalCont 1 rejects the line, 2 accepts it with a
                                        // warning, and any other value accepts it silently. With
                                        // balance 4 and 5 requested, the message shows 4 and an
                                        // excess of 1.
                                        switch (general.NegativeBalCont)
                                        {
                                            case 1:
                                                return new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "Ürün Bakiyesi", "Ürün bakiyesi yetersiz.\n(Bakiye : " + balanceAmount.ToString() + ") \n(Fazla Miktar : " + (generalAmount - balanceAmount).ToString() + ")") { ReturnData = null };
                                            case 2:
                                                isWarning = true;
                                                WarningMessage += "Ürün bakiyesi yetersiz.\n(Bakiye : " + balanceAmount.ToString() + ") \n(Fazla Miktar : " + (generalAmount - balanceAmount).ToString() + ")";
                                                break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            vat = e.VAT;

            Disc1rate = e.DISC1_RATE;
            Disc2rate = e.DISC2_RATE;
            Disc3rate = e.DISC3_RATE;
            Disc4rate = e.DISC4_RATE;
            Disc5rate = e.DISC5_RATE;
            Disc6rate = e.DISC6_RATE;

            // TOTAL is gross: unit price times quantity before any discount.
            LineTotal = Price * ShippedAmount;

            //İndirim
            Disc1Total = (Price * Disc1rate) / 100;
            // Discounts cascade on the unit price, with each rate applied to what the previous
            // ones left. Price 100 with rates 10 and 5 gives 10, then 4.5 of the remaining 90, so
            // the net unit price is 85.5.
            double tmpTp = Price - Disc1Total;
            Disc2Total = (tmpTp * Disc2rate) / 100;
            tmpTp = tmpTp - Disc2Total;
            Disc3Total = (tmpTp * Disc3rate) / 100;
            tmpTp = tmpTp - Disc3Total;
            Disc4Total = (tmpTp * Disc4rate) / 100;
            tmpTp = tmpTp - Disc4Total;
            Disc5Total = (tmpTp * Disc5rate) / 100;
            double tmpDisc6 = (tmpTp - Disc5Total);
            Disc6Total = (tmpDisc6 * Disc6rate) / 100;
            _Disc_Total = (Disc1Total + Disc2Total + Disc3Total + Disc4Total + Disc5Total + Disc6Total);

            double _tmpPrice = Price;

            double tmpNetPrice = _tmpPrice - _Disc_Total;

            // Per-unit discounts are scaled to the line only after the net unit price is taken.
            // With quantity 2, the example gives discount totals 20 and 9, or 29 in all.
            _Disc_Total = _Disc_Total * ShippedAmount;

            Disc1Total = Disc1Total * ShippedAmount;
            Disc2Total = Disc2Total * ShippedAmount;
            Disc3Total = Disc3Total * ShippedAmount;
            Disc4Total = Disc4Total * ShippedAmount;
            Disc5Total = Disc5Total * ShippedAmount;
            Disc6Total = Disc6Total * ShippedAmount;

            // The VAT base is net unit price times quantity: 85.5 times 2 is 171. At VAT 20 the
            // tax is 34.2 and LINE_TOTAL is 205.2, so TOTAL minus DISC_TOTAL equals NET_TOTAL (200
            // minus 29 is 171).
            VatMatrah = tmpNetPrice * ShippedAmount;

            //Vergi
            tempVatAmount = (VatMatrah * vat) / 100;

            VatIncludedTotal = (tempVatAmount + VatMatrah);
            // FICHE_ID comes from the active fiche, not from e. REMAINED_AMOUNT is AMOUNT minus
            // the shipped quantity, so 7 ordered and 5 shipped leaves 2, and it goes negative when
            // more is shipped than ordered.
            eTempItemLine tempLineItem = new eTempItemLine
            {
                ID = e.ID,
                FICHE_ID = activeFiche.FicheID,
                PURCHASEORSALES = PurchaseOrSales,
                SOURCE_ = activeFiche.Source,
                STOCK_CODE = e.STOCK_CODE,
                STOCK_NAME = e.STOCK_NAME,
                UNIT_NAME = e.UNIT_NAME,
                UNIT_NAME2 = e.UNIT_NAME2,
                UNIT_NAME3 = e.UNIT_NAME3,
                BARCODE = e.BARCODE,
                AMOUNT = e.AMOUNT,
                SHIPPED_AMOUNT = ShippedAmount,
                REMAINED_AMOUNT = (e.AMOUNT - ShippedAmount),
                PRICE = Price,
                TOTAL = LineTotal,
                DISC1_RATE = Disc1rate,
                DISC2_RATE = Disc2rate,
                DISC3_RATE = Disc3rate,
                DISC4_RATE = Disc4rate,
                DISC5_RATE = Disc5rate,
                DISC6_RATE = Disc6rate,
                DISC1_TOTAL = Disc1Total,
                DISC2_TOTAL = Disc2Total,
                DISC3_TOTAL = Disc3Total,
                DISC4_TOTAL = Disc4Total,
                DISC5_TOTAL = Disc5Total,
                DISC6_TOTAL = Disc6Total,
                DISC_TOTAL = _Disc_Total,
                LINE_TOTAL = VatIncludedTotal,
                LINE_NUMBER = e.LINE_NUMBER,
                NET_TOTAL = VatMatrah,
                NET_PRICE = tmpNetPrice,
                DELIVERY_DATE = e.DELIVERY_DATE,
                LINETYPE = lineType,
                WAREHOUSENO = e.WAREHOUSENO,
                WAREHOUSENAME = e.WAREHOUSENAME,
                AMOUNT2 = e.AMOUNT2,
                AMOUNT3 = e.AMOUNT3,
                LINEEXP = e.LINEEXP,
                UNIT2MULTIPLE = e.UNIT2MULTIPLE,
                UNIT3MULTIPLE = e.UNIT3MULTIPLE,
                VAT = vat,
                VATAMNT = tempVatAmount,
                VATMATRAH = VatMatrah,
                CURRENCYPRICE = e.CURRENCYPRICE,
                CURRENCYCURR = e.CURRENCYCURR,
                CURRENCYNO = e.CURRENCYNO,
                CURRENCYCODE = e.CURRENCYCODE,
                CURRENCYTOTAL = (e.CURRENCYPRICE * ShippedAmount),
                ALTCURRENCYCURR = e.ALTCURRENCYCURR,
                ALTCURRENCYNO = e.ALTCURRENCYNO,
                SHELFCODE = e.SHELFCODE,
                SALESMAN_CODE = e.SALESMAN_CODE,
                STOCK_CURRENCYNUMBER = e.STOCK_CURRENCYNUMBER,
                STOCK_CURRENCYCURR = e.STOCK_CURRENCYCURR,
                ORDER_LINE_RECNO = e.ORDER_LINE_RECNO
            };
            // A stock warning does not fail the result; IsWarning and WarningMessage carry it
            // alongside the line.
            return new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "TempLine", "Satır başarıyla hazırlandı") { ReturnData = tempLineItem, IsWarning = isWarning, WarningMessage = WarningMessage };
        }

        /// <summary>
        /// Updates keep the stored LINE_NUMBER, and inserts get the next number for the line's
        /// SOURCE_ and FICHE_ID. The number is written onto the caller's object, since _e is the
        /// same reference as e.
        /// </summary>
        public void AddOrUpdateItemLine(eTempItemLine e, bool isUpdate, out eOperationResult<eTempItemLine> Result)
        {
            eTempItemLine _e = e;
            if (isUpdate)
            {
                UpdateLine(_e, out Result);
                return;
            }
            else
                _e.LINE_NUMBER = MaxOrderNumber(_e.SOURCE_, _e.FICHE_ID);

            InsertLine(_e, out Result);
        }

        private void InsertLine(eTempItemLine s, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                lock (locker)
                    _sqLiteConnection.Insert(s);
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Writes every column of the line by its primary key, so the line's ID must match a stored
        /// row.
        /// </summary>
        private void UpdateLine(eTempItemLine s, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Update(s);
                }
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
            }

            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Güncelleme başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Performs the same whole-row update as UpdateLine but is public.
        /// </summary>
        public void UpdateLineForDiscount(eTempItemLine s, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                lock (locker)
                    _sqLiteConnection.Update(s);

                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Güncelleme başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Deletes by primary key only. A null line is reported as Failed without touching the
        /// database.
        /// </summary>
        public void DeleteLine(eTempItemLine TempLine, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                if (TempLine != null)
                {
                    lock (locker)
                        _sqLiteConnection.Delete<eTempItemLine>(TempLine.ID);

                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
                }
                else
                {
                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Silinecek kayıt bilgisine ulaşılamadı.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Removes the fiche's lines one row at a time, taking the lock per row, so an exception
        /// partway leaves earlier rows deleted. No lines, or a failed lookup that returns null,
        /// still count as success.
        /// </summary>
        public void DeleteAllLine(int FicheID, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                List<eTempItemLine> LineList = GetLineList(FicheID);
                if (LineList != null && LineList.Count > 0)
                {
                    for (int i = 0; i < LineList.Count; i++)
                    {
                        lock (locker)
                        {
                            _sqLiteConnection.Delete<eTempItemLine>(LineList[i].ID);

                        }
                    }
                }

                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Returns all lines of a fiche, or null if the query fails. An unknown FicheID gives an
        /// empty list.
        /// </summary>
        public List<eTempItemLine> GetLineList(int FicheID)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Table<eTempItemLine>().Where(s => s.FICHE_ID == FicheID).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get throws when no line matches, which turns into null. When several lines share the
        /// stock code, the first one the query yields is returned.
        /// </summary>
        public eTempItemLine GetLine(int FicheID, string ItemCode)
        {
            try
            {
                lock (locker)
                    return _sqLiteConnection.Get<eTempItemLine>(s => s.FICHE_ID == FicheID && s.STOCK_CODE == ItemCode);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sums SHIPPED_AMOUNT over lines of this stock on sData.ActiveFiche, not on a given fiche,
        /// so two lines shipping 2 and 3 give 5. It returns 0 when there are no such lines or the
        /// query fails.
        /// </summary>
        public double totalAmountInList(string ItemCode)
        {
            try
            {
                List<eTempItemLine> _lines = null;
                lock (locker)
                {
                    _lines = _sqLiteConnection.Table<eTempItemLine>().Where(s => s.FICHE_ID == sData.ActiveFiche.FicheID && s.STOCK_CODE == ItemCode).ToList();
                }
                if (_lines != null && _lines.Count > 0)
                {
                    return _lines.Sum(s => s.SHIPPED_AMOUNT);
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The next line number is one above the current maximum for this fiche and source, so gaps
        /// are kept: numbers 1, 2, 5 give 6, and an empty fiche starts at 1. Unlike the readers
        /// above, errors here propagate to the caller.
        /// </summary>
        private int MaxOrderNumber(int Source, int RefNo)
        {
            List<eTempItemLine> lines = null;
            lock (locker)
                lines = _sqLiteConnection.Table<eTempItemLine>().Where(f => f.FICHE_ID == RefNo && f.SOURCE_ == Source).ToList();

            if (lines != null && lines.Count > 0)
                return lines.Max(f => f.LINE_NUMBER) + 1;
            else
                return 1;
        }

        /// <summary>
        /// Rolls the lines' stored amounts up into the header object; nothing is written to the
        /// database, so UpdateFiche is needed to keep the totals. The result is always Succeeded,
        /// and a null Fiche changes nothing.
        /// </summary>
        public void UpdateItemListAndFiche(FICHE Fiche, out eOperationResult<eTempFiche> Result)
        {
            if (Fiche != null)
            {
                eTempFiche tmpFiche = Fiche.FicheHeader;
                List<eTempItemLine> tmpLines = Fiche.FicheLines;
                if (tmpLines != null && tmpLines.Count > 0)
                    tmpLines = tmpLines.Where(w => w.SHIPPED_AMOUNT > 0).ToList();

                if (tmpLines != null && tmpLines.Count > 0)
                {
                    double productTotal = 0;
                    double discountTotal = 0;
                    double discountTotal2 = 0;
                    double discountTotal3 = 0;
                    double discountTotal4 = 0;
                    double discountTotal5 = 0;
                    double discountTotal6 = 0;
                    double allDiscountTotals = 0;
                    double subtotalAmount = 0;
                    double vatTotal = 0;
                    double generalTotal = 0;
                    double documentCurrencyTotal = 0;

                    productTotal = tmpLines.Sum(s => s.TOTAL);

                    discountTotal = tmpLines.Sum(s => s.DISC1_TOTAL);
                    discountTotal2 = tmpLines.Sum(s => s.DISC2_TOTAL);
                    discountTotal3 = tmpLines.Sum(s => s.DISC3_TOTAL);
                    discountTotal4 = tmpLines.Sum(s => s.DISC4_TOTAL);
                    discountTotal5 = tmpLines.Sum(s => s.DISC5_TOTAL);
                    discountTotal6 = tmpLines.Sum(s => s.DISC6_TOTAL);

                    allDiscountTotals = discountTotal + discountTotal2 + discountTotal3 + discountTotal4 + discountTotal5 + discountTotal6;

                    // This total is net of line discounts and before VAT; with the earlier example
                    // it is 200 minus 29, or 171.
                    subtotalAmount = productTotal - allDiscountTotals;//KDV Hariç Toplam

                    vatTotal = tmpLines.Sum(s => s.VATAMNT);
                    generalTotal = tmpLines.Sum(s => s.LINE_TOTAL);
                    // The general total is converted by dividing by the document currency rate:
                    // 205.2 at rate 2 gives 102.6.
                    documentCurrencyTotal = generalTotal / tmpFiche.DOCUMENT_CURRENCY_CURR;

                    tmpFiche.GENERAL_TOTAL = generalTotal;
                    tmpFiche.LINE_DISCOUNTS = allDiscountTotals;
                    tmpFiche.PRODUCT_TOTAL = productTotal;
                    tmpFiche.SUBTOTAL = subtotalAmount;
                    tmpFiche.VAT_TOTAL = vatTotal;
                    tmpFiche.DOCUMENT_CURRENCY_TOTAL = documentCurrencyTotal;
                }
                else
                {
                    // With no shipped lines, every header total is reset to zero.
                    tmpFiche.GENERAL_TOTAL = 0;
                    tmpFiche.LINE_DISCOUNTS = 0;
                    tmpFiche.PRODUCT_TOTAL = 0;
                    tmpFiche.SUBTOTAL = 0;
                    tmpFiche.VAT_TOTAL = 0;
                    tmpFiche.DOCUMENT_CURRENCY_TOTAL = 0;
                }
            }
            Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "İşlem tamamlandı.");
        }
    }
}
