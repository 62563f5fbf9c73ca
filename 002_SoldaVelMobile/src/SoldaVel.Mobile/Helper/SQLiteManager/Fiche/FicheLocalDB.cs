/*
 * Keeps draft commercial documents in a local SQLite file: a header row (eTempFiche), its item
 * lines (eTempItemLine) and six general discount rows (eDiscount), linked by the header ID stored
 * in FICHE_ID. PrepareTempFiche builds an unsaved header from the customer card, an address and
 * the active user's settings; CreateFICHE then inserts the header, its lines and its discount
 * rows, while the order and offer update paths first delete any local copy with the same reference
 * and source. Each line insert, update or delete can trigger UpdateGeneralDiscountAndFicheTotal,
 * which recomputes header totals for the fiche named by sData.ActiveFiche, not for a header passed
 * in. Header STATUS moves from 0 (in progress) to 2 in SaveFiche, and FicheListWilBeSaved collects
 * the status-2 headers. Most database calls take the shared locker first.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Customer;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Fiche
{
    /// <summary>
    /// Data access for one local database file, built on WorkerBase. Each instance opens its own
    /// connection and has its own lock.
    /// </summary>
    public class FicheLocalDB : WorkerBase
    {
        /// <summary>
        /// Connection to TempFiche.db3 under the folder given by sData.CompanyDBPath(). Every
        /// method in the class uses it except the customer lookups in PrepareTempFiche.
        /// </summary>
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Monitor object used to serialize database calls. It is an instance field, so it only
        /// orders calls made through the same FicheLocalDB. Nested locks on it in the same thread
        /// do not deadlock, because C# lock is reentrant. UpdateLine depends on that when it
        /// recomputes totals while already holding the lock.
        /// </summary>
        object locker = new object();

        /// <summary>
        /// Gets the platform connection through the Xamarin DependencyService. It then makes sure
        /// the three tables exist. sqlite-net CreateTable leaves an existing table in place and
        /// adds any columns that are missing, so running this on every construction is harmless.
        /// </summary>
        public FicheLocalDB()
        {
            string _name = "TempFiche.db3";
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), _name);
            lock (locker)
            {

                _sqLiteConnection.CreateTable<eTempFiche>();
                _sqLiteConnection.CreateTable<eTempItemLine>();
                _sqLiteConnection.CreateTable<eDiscount>();


            }
        }

        #region FiCHE

        /// <summary>
        /// Builds a new header in memory and does not insert it; CreateFICHE or InsertFiche must be
        /// called afterwards. It returns null with a Failed result when there is no active user,
        /// when no customer card is found in either source, or when any step throws. In the last
        /// case the exception text becomes the message.
        /// </summary>
        public eTempFiche PrepareTempFiche(eTempFicheParameters Parameters, out eOperationResult<eTempFiche> Result)
        {
            // This CustomerCard is only used as a fallback source for the card and its addresses,
            // and it is disposed when the method returns.
            using (Customer.CustomerCard crd = new Customer.CustomerCard())
            {
                // Checked before the try block so that a missing user produces its own message
                // rather than the generic exception text.
                if (sData.ActiveUser == null)
                {
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "Aktif kullanıcı bulunamadı.");
                    return null;
                }
                EntityMain.User.eUser user = sData.ActiveUser;
                eTempFiche returnValue = null;
                try
                {
                    // A second connection, to Customer.db3 in the same company folder. It serves
                    // the card and address lookups below, and those queries also take this class's
                    // locker.
                    SQLiteConnection CustomerCardConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), "Customer.db3");
                    string query = "SELECT * FROM eCustomerCardDefination WHERE CODE= ?";


                    EntityMain.Customer.CARD.eCustomerCardDefination crdDef = null;
                    lock (locker)
                    {
                        // FirstOrDefault yields null when no local row has this CODE, and a null
                        // here sends the lookup to the fallback.
                        crdDef = CustomerCardConnection.Query<EntityMain.Customer.CARD.eCustomerCardDefination>(query, Parameters.CustomerCode).FirstOrDefault();
                    }
                    if (crdDef == null)
                    {
                        // Fallback to CustomerCard when the local customer table has no matching
                        // card.
                        crdDef = crd.GetCustomer(Parameters.CustomerCode);
                    }

                    if (crdDef != null)
                    {
                        EntityMain.Customer.CARD.eCustomerAddress srcAddr = null;
                        // sqlite-net Get with a predicate throws when no row matches. The catch
                        // turns that into null, so a missing address goes to the fallback rather
                        // than failing the whole method.
                        try
                        {
                            lock (locker)
                            {
                                srcAddr = CustomerCardConnection.Get<EntityMain.Customer.CARD.eCustomerAddress>(f => (f.CLIENTCODE == Parameters.CustomerCode) && (f.ADDRESSNO == Parameters.AddressNo));
                            }
                        }
                        catch (Exception)
                        {
                            srcAddr = null;
                        }
                        if (srcAddr == null)
                        {
                            // Takes the first address the card source returns. If there is none,
                            // ADDRESSNO becomes 0 and the address text fields stay unset.
                            List<EntityMain.Customer.CARD.eCustomerAddress> lst = crd.GetCustomerCardAddress(Parameters.CustomerCode);
                            if (lst != null && lst.Count > 0)
                            {
                                srcAddr = lst[0];
                            }
                        }
                        returnValue = new eTempFiche();
                        // Each prepared header gets a fresh GUID. The update paths later overwrite
                        // it to keep the identity of an existing local copy.
                        returnValue.GUID = sData.GUID();
                        returnValue.ADDRESSNO = srcAddr == null ? 0 : srcAddr.ADDRESSNO;
                        returnValue.SALESMAN_CODE = Parameters.SalesmanCode;
                        // For purchases the salesman field holds the purchaseman code. For
                        // example, with PurchaseOrSales = 0, SalesmanCode "S1" and PurchasemanCode
                        // "P7", the header stores "P7".
                        if (Parameters.PurchaseOrSales == 0) returnValue.SALESMAN_CODE = Parameters.PurchasemanCode;
                        returnValue.SOURCE = Parameters.FicheSource;
                        returnValue.DOCUMENTTYPE = Parameters.DOCUMENTTYPE;
                        // STATUS 0 marks a draft. isExistActiveFiche searches for status 0, and
                        // SaveFiche later sets 2.
                        returnValue.STATUS = 0;
                        returnValue.DORLARIA_REC_REFNO = "";
                        returnValue.COMMON_REFNO = 0;


                        if (srcAddr != null)
                        {
                            returnValue.ADDRESS1 = srcAddr.ADDR1;
                            returnValue.ADDRESS2 = srcAddr.ADDR2;
                            returnValue.CITY = srcAddr.CITY;
                            returnValue.TOWN = srcAddr.TOWN;
                            returnValue.COUNTRY = srcAddr.COUNTRY;
                        }
                        // Identity, tax, discount, payment, currency and price list values are
                        // copied from the card as they are at preparation time. Later edits to the
                        // card do not reach this header.
                        returnValue.EMAIL = crdDef.EMAIL;
                        returnValue.CUSTOMERCODE = crdDef.CODE;
                        returnValue.CUSTOMERNAME = crdDef.DEFINITION_;
                        returnValue.TAXOFFICE = crdDef.TAXOFFICE;
                        returnValue.TAXNUMBER = crdDef.TAXNR;

                        returnValue.IS_EINVOCE_CUSTOMER = 0;
                        returnValue.DISCOUNT_CODE = crdDef.DISCOUNTCODE;
                        // Branch and warehouse come from the active user's details, not from the
                        // customer.
                        returnValue.BRANCH_NR = user.UserDetail.Branch.NR;
                        returnValue.WAREHOUSE_NO = user.UserDetail.Warehouse.NR;
                        returnValue.WAREHOUSE_NAME = user.UserDetail.Warehouse.NAME;
                        returnValue.PAYMENT_NO = crdDef.PAYMENTNO;

                        returnValue.SHIPPED_TYPE = 0;
                        returnValue.ROOT_ENABLE = Parameters.RootEnabled;
                        returnValue.ROOT_ORDER_ENABLE = Parameters.RootOrderEnabled;
                        returnValue.ROOT_ORDER_NUMBER = Parameters.RootOrderNumber;
                        returnValue.ROOT_USERCODE = user.SysUser.Code;

                        returnValue.DOCUMENT_SERIAL = "";
                        returnValue.FIRM_NR = sData.Company.CompanyNumber;

                        returnValue.PURCHASEORSALES = Parameters.PurchaseOrSales;

                        returnValue.DOCUMENT_CURRENCY_NO = crdDef.CURRENCY1NO;
                        returnValue.CUSTOMER_PRICE_LIST_NO = crdDef.PRICELISTNO;
                        List<EntityMain.User.eDocumentSerial> docList = user.UserDetail.DocumentSerials;
                        // The document serial is chosen by SOURCE together with the purchase/sales
                        // flag. Source 1 uses the invoice modules, 2 waybill, 3 order and 5 offer,
                        // each as Purch or Sales. Any other source keeps the empty serial set
                        // above.
                        switch (returnValue.SOURCE)
                        {
                            case 1:
                                returnValue.DOCUMENT_SERIAL = returnValue.PURCHASEORSALES == 0 ? docList.FirstOrDefault(x => x.Module == "PurchInvoice").Serial : docList.FirstOrDefault(x => x.Module == "SalesInvoice").Serial;
                                break;
                            case 2:
                                returnValue.DOCUMENT_SERIAL = returnValue.PURCHASEORSALES == 0 ? docList.FirstOrDefault(x => x.Module == "PurchWaybill").Serial : docList.FirstOrDefault(x => x.Module == "SalesWaybill").Serial;
                                break;
                            case 3:
                                returnValue.DOCUMENT_SERIAL = returnValue.PURCHASEORSALES == 0 ? docList.FirstOrDefault(x => x.Module == "PurchOrder").Serial : docList.FirstOrDefault(x => x.Module == "SalesOrder").Serial;
                                break;
                            case 5:
                                returnValue.DOCUMENT_SERIAL = returnValue.PURCHASEORSALES == 0 ? docList.FirstOrDefault(x => x.Module == "PurchOffer").Serial : docList.FirstOrDefault(x => x.Module == "SalesOffer").Serial;
                                break;
                        }
                        // Without general settings, VAT rate, currency numbers, currency code and
                        // rates keep their defaults.
                        EntityMain.User.eGeneralSettings gensett = user.GeneralSettings;
                        if (gensett != null)
                        {
                            returnValue.VAT_RATE = gensett.GeneralVat;

                            returnValue.MAIN_CURRENCY_NO = user.GeneralSettings.MainCurrencyNo;
                            returnValue.ALT_CURRENCY_NO = user.GeneralSettings.AlternativeCurrencyNo;

                            // Resolves the document currency code and reads the rates for the
                            // alternative and document currencies.
                            // UpdateGeneralDiscountAndFicheTotal later divides the grand total by
                            // DOCUMENT_CURRENCY_CURR.
                            using (CurrencyLocalDB cld = new CurrencyLocalDB())
                            {
                                EntityMain.Currency.eCurrencyCode cur = cld.GetCurrency(returnValue.DOCUMENT_CURRENCY_NO);
                                if (cur != null)
                                {
                                    returnValue.DOCUMENT_CURRENCY_CODE = cur.CURCODE;
                                }
                                returnValue.ALT_CURRENCY_CURR = cld.GetCurrencyRate(returnValue.ALT_CURRENCY_NO);
                                returnValue.DOCUMENT_CURRENCY_CURR = cld.GetCurrencyRate(returnValue.DOCUMENT_CURRENCY_NO);
                            }

                        }
                        returnValue.RESP_CENTER = user.UserDetail.ResponsibilityCenterCode;
                        // Success carries the prepared header both as the return value and through
                        // Result.
                        Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "PrepareTempFiche", "Fiş başarıyla oluşturuldu");
                        return returnValue;
                    }
                    else
                    {
                        Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", Parameters.CustomerCode + " koduna sahip cari karta ulaşılamadı");
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "PrepareTempFiche", ex.ToString());
                    return null;
                }
            }
        }
        /// <summary>
        /// Stores a complete document in the required order: header first, so its ID exists, then
        /// the lines, then the discount rows. Each of those uses the header ID as FICHE_ID.
        /// Validation failures return before anything is written. If the header insert fails, no
        /// lines or discounts are written.
        /// </summary>
        public void CreateFICHE(FICHE Fiche, bool CommonFiche, bool FromOrderUpdate, out eOperationResult<FICHE> Result)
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
            eOperationResult<eTempFiche> r22;
            eTempFiche _tempMasterFiche = Fiche.FicheHeader;
            // Any incoming status is reset, so a stored fiche always starts as a draft.
            _tempMasterFiche.STATUS = 0;
            if (FromOrderUpdate)
            {
                // On the order or offer update path the header is re-stamped with the current
                // user's code.
                _tempMasterFiche.ROOT_USERCODE = sData.ActiveUser.SysUser.Code;
            }
            InsertFiche(_tempMasterFiche, out r22);
            if (!r22.IsSucceeded)
            {
                Result = new eOperationResult<FICHE>(eOperationResultType.Failed, "", r22.Message);
                return;
            }
            // Puts the same header object back on the fiche. The ID it received from the insert is
            // what the lines and discounts read below.
            Fiche.FicheHeader = _tempMasterFiche;

            if (Fiche.FicheLines != null && Fiche.FicheLines.Count > 0)
            {
                eOperationResult<eTempItemLine> ttt = null;
                // Each line is pointed at the new header ID before insert. On the update path
                // every line except the last is inserted with FromOrderUpdate true, which keeps
                // its line number and skips the total recompute. The last one goes in with false,
                // so totals are recomputed once at the end. Because CommonFiche is false there,
                // the last line is also renumbered by MaxOrderNumber. For example, lines numbered
                // 1, 2 and 3 end up as 1, 2 and 3 again, since the maximum of 1 and 2 plus one is
                // 3.
                for (int i = 0; i < Fiche.FicheLines.Count; i++)
                {
                    var line = Fiche.FicheLines[i];
                    line.FICHE_ID = Fiche.FicheHeader.ID;
                    if (FromOrderUpdate)
                    {
                        if (i == Fiche.FicheLines.Count - 1)
                        {
                            AddOrUpdateItemLine(line, false, false, CommonFiche, false, out ttt);
                        }
                        else
                        {
                            AddOrUpdateItemLine(line, false, false, CommonFiche, FromOrderUpdate, out ttt);
                        }
                    }
                    else
                    {
                        // Outside the update path every insert renumbers, unless CommonFiche is
                        // set, and recomputes the active fiche's totals.
                        AddOrUpdateItemLine(line, false, false, CommonFiche, FromOrderUpdate, out ttt);
                    }

                }
            }

            if (Fiche.Discounts != null && Fiche.Discounts.Count > 0)
            {
                eOperationResult<eDiscount> resDiscInsert;
                // Pads the list to exactly six discount rows, because the discount calculations
                // index slots 0 through 5. For example, two incoming rows get four zero-percent
                // rows appended. A list that already has six or more rows is left as it is.
                switch (Fiche.Discounts.Count)
                {
                    case 1:
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        break;
                    case 2:
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        break;
                    case 3:
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        break;
                    case 4:
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        break;
                    case 5:
                        Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                        break;
                }
                // Every discount row, including those supplied by the caller, is re-pointed at the
                // header that was just inserted.
                for (int i = 0; i < Fiche.Discounts.Count; i++)
                {
                    Fiche.Discounts[i].FICHE_ID = Fiche.FicheHeader.ID;
                }
                InsertDiscount(Fiche.Discounts, out resDiscInsert);
            }
            else
            {
                // With no incoming discounts, six zero-percent rows are created, so the six-slot
                // layout always exists.
                Fiche.Discounts = new List<eDiscount>();
                Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                Fiche.Discounts.Add(new eDiscount() { FICHE_ID = Fiche.FicheHeader.ID, DISCPER = 0 });
                eOperationResult<eDiscount> fff;
                InsertDiscount(Fiche.Discounts, out fff);
            }
            Result = new eOperationResult<FICHE>(eOperationResultType.Succeeded, "", "Fiş başarıyla oluşturuldu");
            // ReturnData is set to the stored header, including its new ID.
            Result.ReturnData = Fiche.FicheHeader;
        }

        /// <summary>
        /// Re-creates a local order (SOURCE 3) from data with the same DORLARIA_REC_REFNO. An
        /// existing local copy gives up its GUID and is deleted, together with its lines and
        /// discounts, before CreateFICHE inserts the new one. When no copy exists, Get throws, and
        /// the catch assigns a new GUID.
        /// </summary>
        public void CreateOrderFicheForUpdate(FICHE Fiche, out eOperationResult<FICHE> Result)
        {
            eTempFiche existsOrderFiche = null;
            try
            {
                existsOrderFiche = _sqLiteConnection.Get<eTempFiche>(s => s.DORLARIA_REC_REFNO == Fiche.FicheHeader.DORLARIA_REC_REFNO && s.SOURCE == 3);
                if (existsOrderFiche != null)
                {
                    Fiche.FicheHeader.GUID = existsOrderFiche.GUID;
                    eOperationResult<eTempFiche> rrr;
                    DeleteFiche(existsOrderFiche, out rrr);
                }
                else
                {
                    Fiche.FicheHeader.GUID = sData.GUID();
                }

            }
            catch (Exception)
            {
                Fiche.FicheHeader.GUID = sData.GUID();
            }
            // Flags the header as an order update. CreateFICHE is then called with FromOrderUpdate
            // true, which gives the single-recompute line insert described there.
            Fiche.FicheHeader.isORDERUPDATE = true;
            CreateFICHE(Fiche, false, true, out Result);
        }

        /// <summary>
        /// Deletes the local order copy with this reference, if any. A missing row or any failure
        /// is silently ignored.
        /// </summary>
        public void DeleteOrderFicheFromLocalDB(string REFNO)
        {
            eTempFiche existsOrderFiche = null;
            try
            {
                existsOrderFiche = _sqLiteConnection.Get<eTempFiche>(s => s.DORLARIA_REC_REFNO == REFNO && s.SOURCE == 3);
                if (existsOrderFiche != null)
                {
                    eOperationResult<eTempFiche> rrr;
                    DeleteFiche(existsOrderFiche, out rrr);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same flow as the order variant, but it matches SOURCE 5 and sets isOFFERUPDATE. It still
        /// passes FromOrderUpdate true to CreateFICHE, so line handling is identical.
        /// </summary>
        public void CreateOfferFicheForUpdate(FICHE Fiche, out eOperationResult<FICHE> Result)
        {
            eTempFiche existsOrderFiche = null;
            try
            {
                existsOrderFiche = _sqLiteConnection.Get<eTempFiche>(s => s.DORLARIA_REC_REFNO == Fiche.FicheHeader.DORLARIA_REC_REFNO && s.SOURCE == 5);
                if (existsOrderFiche != null)
                {
                    Fiche.FicheHeader.GUID = existsOrderFiche.GUID;
                    eOperationResult<eTempFiche> rrr;
                    DeleteFiche(existsOrderFiche, out rrr);
                }
                else
                {
                    Fiche.FicheHeader.GUID = sData.GUID();
                }

            }
            catch (Exception)
            {
                Fiche.FicheHeader.GUID = sData.GUID();
            }
            Fiche.FicheHeader.isOFFERUPDATE = true;
            CreateFICHE(Fiche, false, true, out Result);
        }

        /// <summary>
        /// Deletes the local offer copy (SOURCE 5) with this reference. A missing row or any error
        /// is ignored.
        /// </summary>
        public void DeleteOfferFicheFromLocalDB(string REFNO)
        {
            eTempFiche existsOrderFiche = null;
            try
            {
                existsOrderFiche = _sqLiteConnection.Get<eTempFiche>(s => s.DORLARIA_REC_REFNO == REFNO && s.SOURCE == 5);
                if (existsOrderFiche != null)
                {
                    eOperationResult<eTempFiche> rrr;
                    DeleteFiche(existsOrderFiche, out rrr);
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Inserts one header row. The header ID that CreateFICHE reads after this call comes from
        /// this insert.
        /// </summary>
        public void InsertFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            try
            {

                lock (locker)
                {
                    _sqLiteConnection.Insert(s);
                }
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");


            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// sqlite-net Update matches the row by primary key, so the header must already carry the
        /// ID of a stored row.
        /// </summary>
        public void UpdateFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Update(s);
                }
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");

            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Güncelleme başarısız.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// Removes a header, then its lines, then its discount rows, as separate operations without
        /// a transaction. If a later step fails, the earlier deletions stay done and Result reports
        /// the step that failed.
        /// </summary>
        public void DeleteFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            // The ID is read once so that the child deletions use the same key as the header
            // deletion.
            int ficheId = s.ID;
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Delete<eTempFiche>(ficheId);
                }
                // Success is set early and replaced if either child deletion reports failure.
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
                eOperationResult<eTempItemLine> resDeleteAllLine;
                DeleteAllLine(ficheId, out resDeleteAllLine);
                if (!resDeleteAllLine.IsSucceeded)
                {
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "Stok kalemleri Silme", resDeleteAllLine.Message);
                    return;
                }
                eOperationResult<eDiscount> resDiscDelete;
                DeleteAllDiscount(ficheId, out resDiscDelete);
                if (!resDiscDelete.IsSucceeded)
                {
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "Fiş Genel İndirim", resDiscDelete.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// Parkta bekletilmeyen fişleri sunucuya göndermek için sql tablosunda kaydeder.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="Result"></param>
        public void SaveFiche(eTempFiche s, out eOperationResult<eTempFiche> Result)
        {
            try
            {
                // A fiche with no lines, or a failed line read that returns null, cannot be saved
                // and gets the empty-list message.
                List<eTempItemLine> LineTotalList = GetLineList(s.ID);
                if (LineTotalList != null && LineTotalList.Count > 0)
                {
                    lock (locker)
                    {
                        // STATUS 2 is the value FicheListWilBeSaved selects when collecting
                        // headers to send.
                        s.STATUS = 2;
                        _sqLiteConnection.Update(s);
                    }
                    using (Customer.CustomerLocalDB lcd = new Customer.CustomerLocalDB())
                    {
                        double CariBalance = 0;

                        if (lcd.GetCustomerCard(s.CUSTOMERCODE) != null)
                        {
                            if (s.SOURCE == 3)
                            {
                                _ = sData.ActiveFiche.PurchaseOrSales;
                            }
                            lcd.UpdateCustomerCardBalance(s.CUSTOMERCODE, CariBalance);
                        }
                    }
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");
                }
                else
                {
                    Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Ürün listesi boş. Fiş kaydı yapılamaz.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempFiche>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// Kayıtlı olan fişleri listeler.
        /// </summary>
        /// <param name="Parameters"></param>
        public List<eTempFiche> GetFicheList(eTempFicheParameters Parameters)
        {
            // The parameters are positional and must stay in the same order as the ? placeholders
            // in the SQL strings below.
            List<object> objList = new List<object>();
            objList.Add(Parameters.FicheSource);
            objList.Add(Parameters.BeginDate);
            objList.Add(Parameters.EndDate);
            objList.Add(Parameters.Status);
            objList.Add(Parameters.DOCUMENTTYPE);
            string sSql = "";
            if (Parameters.OnlyOwnFiches)
            {
                // The salesman code is appended last because SALESMAN_CODE is the last placeholder
                // in the filtered query.
                objList.Add(Parameters.SalesmanCode);
                sSql = "SELECT * FROM eTempFiche  WHERE SOURCE=?  AND DATE >=? AND DATE <=? AND STATUS=? AND DOCUMENTTYPE=? AND SALESMAN_CODE=? ORDER BY DATE DESC, ID DESC ";
            }
            else
            {
                sSql = "SELECT * FROM eTempFiche  WHERE SOURCE=?  AND DATE >=? AND DATE <=? AND STATUS=? AND DOCUMENTTYPE=? ORDER BY DATE DESC, ID DESC ";
            }
            try
            {

                lock (locker)
                {
                    return (_sqLiteConnection.Query<eTempFiche>(sSql, objList.ToArray()));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks for the first draft (STATUS 0) with the given source and document type and shows a
        /// short message when one exists. It returns null both when none exists and on error.
        /// </summary>
        public eTempFiche isExistActiveFiche(eTempFicheParameters Parameters)
        {
            try
            {

                lock (locker)
                {
                    eTempFiche returnValue = _sqLiteConnection.Table<eTempFiche>().Where(f => f.SOURCE == Parameters.FicheSource && f.DOCUMENTTYPE == Parameters.DOCUMENTTYPE && f.STATUS == 0).FirstOrDefault();
                    if (returnValue != null)
                    {
                        sData.ShortMessage("Tamamlanmamış fiş bulundu.");
                        Task.Delay(50);
                    }
                    return returnValue;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get throws when no header has both this ID and this source. The catch turns that, and
        /// any other error, into null.
        /// </summary>
        public eTempFiche GetFicheLocalDB(int Source, int ID)
        {
            try
            {

                lock (locker)
                {
                    return (_sqLiteConnection.Get<eTempFiche>(s => (s.ID == ID) && (s.SOURCE == Source)));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every header with this customer code, whatever its source or status. It returns
        /// null on error.
        /// </summary>
        public List<eTempFiche> GetAllFicheForCustCodeUpdate(eTempFicheParameters Parameters)
        {
            try
            {

                lock (locker)
                {
                    return _sqLiteConnection.Table<eTempFiche>().Where(s => s.CUSTOMERCODE == Parameters.CustomerCode).ToList();
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Sunucuya kaydedilecek fiş listesini verir.
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        public List<FICHE> FicheListWilBeSaved(int Source)
        {
            List<FICHE> returnData = null;
            List<eTempFiche> Ficheler = null;
            try
            {

                lock (locker)
                {
                    Ficheler = _sqLiteConnection.Table<eTempFiche>().Where(s => (s.SOURCE == Source) && (s.STATUS == 2)).ToList();
                }
            }
            catch (Exception)
            {
                Ficheler = null;
            }
            if (Ficheler != null && Ficheler.Count > 0)
            {
                returnData = new List<FICHE>();
                for (int i = 0; i < Ficheler.Count; i++)
                {
                    FICHE fch = new FICHE();
                    fch.FicheHeader = Ficheler[i];
                    List<eTempItemLine> lnls = GetLineList(fch.FicheHeader.ID);
                    // When the user's OrderByShelfCode setting is on, lines are sorted by
                    // SHELFCODE. A null line list stays null.
                    if (sData.ActiveUser.GeneralSettings.OrderByShelfCode)
                    {
                        fch.FicheLines = lnls == null ? null : lnls.OrderBy(z => z.SHELFCODE).ToList();
                    }
                    else
                    {
                        fch.FicheLines = lnls;
                    }
                    fch.Discounts = GetAllDiscount(fch.FicheHeader.ID);
                    returnData.Add(fch);
                }
            }
            return returnData;
        }

        /// <summary>
        /// Dahili veri tabanında kayıtlı olan bir fişi getir.
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public FICHE GetFICHE(int Source, int ID)
        {
            FICHE fich = new FICHE();
            fich.FicheHeader = GetFicheLocalDB(Source, ID);
            if (fich.FicheHeader != null)
            {
                List<eTempItemLine> lnls = GetLineList(ID);
                if (sData.ActiveUser.GeneralSettings.OrderByShelfCode)
                {
                    fich.FicheLines = lnls == null ? null : lnls.OrderBy(z => z.SHELFCODE).ToList();
                }
                else
                {
                    fich.FicheLines = lnls;
                }
                fich.Discounts = GetAllDiscount(ID);
            }
            return fich;
        }

        #endregion

        #region ITEMLINE

        /// <summary>
        /// Single entry point for saving a line. On update, FromSalesmanCode is passed as
        /// UpdateLine's isFullUpdate, so true skips the total recompute. On insert, the line gets
        /// the next line number unless it comes from a common fiche or an order update, which keep
        /// the incoming LINE_NUMBER.
        /// </summary>
        public void AddOrUpdateItemLine(eTempItemLine e, bool isUpdate, bool FromSalesmanCode, bool FromCommonFiche, bool FromOrderUpdate, out eOperationResult<eTempItemLine> Result)
        {
            eTempItemLine _newLine = e;
            if (isUpdate)
            {
                UpdateLine(_newLine, FromSalesmanCode, out Result);
            }
            else
            {
                if (!FromCommonFiche && !FromOrderUpdate)
                {
                    _newLine.LINE_NUMBER = MaxOrderNumber(_newLine.SOURCE_, _newLine.FICHE_ID);
                }
                InsertLine(_newLine, FromOrderUpdate, out Result);
            }
        }

        /// <summary>
        /// Inserts one line. Unless FromOrderUpdate is set, it then recomputes the totals of the
        /// fiche in sData.ActiveFiche, which the caller must have pointed at this line's header.
        /// </summary>
        private void InsertLine(eTempItemLine s, bool FromOrderUpdate, out eOperationResult<eTempItemLine> Result)
        {
            try
            {

                lock (locker)
                {
                    _sqLiteConnection.Insert(s);
                }
                if (!FromOrderUpdate)
                {
                    eOperationResult<eTempFiche> rr;
                    UpdateGeneralDiscountAndFicheTotal(null, out rr);
                }
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");

            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Updates a line. When isFullUpdate is false, it recomputes the active fiche's totals
        /// while still holding the lock, which works because the nested locks are reentrant.
        /// </summary>
        public void UpdateLine(eTempItemLine s, bool isFullUpdate, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                lock (locker)
                {
                    _sqLiteConnection.Update(s);
                    if (!isFullUpdate)
                    {
                        eOperationResult<eTempFiche> rr;
                        UpdateGeneralDiscountAndFicheTotal(null, out rr);
                        Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
                    }
                    else
                    {
                        Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
                    }
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Güncelleme başarısız.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Writes a line without recomputing totals or discounts.
        /// </summary>
        private void UpdateLineForDiscount(eTempItemLine s, out eOperationResult<eTempItemLine> Result)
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
        /// Deletes a line by ID, then recomputes the active fiche's totals. A null line gives
        /// Failed without touching the database.
        /// </summary>
        public void DeleteLine(eTempItemLine TempLine, out eOperationResult<eTempItemLine> Result)
        {
            try
            {
                if (TempLine != null)
                {
                    lock (locker)
                    {
                        _sqLiteConnection.Delete<eTempItemLine>(TempLine.ID);
                    }
                    eOperationResult<eTempFiche> rr;
                    UpdateGeneralDiscountAndFicheTotal(null, out rr);
                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Succeeded, "", "Kayıt başarıyla silindi.");
                }
                else
                {
                    Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "Silinecek kayıt bilgisine ulaşılamadı.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eTempItemLine>(eOperationResultType.Failed, "", "İşlem başarısız. Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Deletes the fiche's lines one at a time, taking the lock for each. No lines, or a null
        /// list from a failed read, still counts as success.
        /// </summary>
        private void DeleteAllLine(int FicheID, out eOperationResult<eTempItemLine> Result)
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
        /// Returns an empty list when the fiche has no lines and null when the query throws.
        /// </summary>
        public List<eTempItemLine> GetLineList(int FicheID)
        {
            try
            {

                lock (locker)
                {
                    return (_sqLiteConnection.Table<eTempItemLine>().Where(s => (s.FICHE_ID == FicheID)).ToList());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first line of the fiche with this stock code. The catch turns Get's no-match
        /// exception into null.
        /// </summary>
        public eTempItemLine GetLine(int FicheID, string ItemCode)
        {
            try
            {

                lock (locker)
                {
                    return (_sqLiteConnection.Get<eTempItemLine>(s => (s.FICHE_ID == FicheID) && (s.STOCK_CODE == ItemCode)));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sums AMOUNT over every line of the active fiche with this stock code. For example, two
        /// lines with amounts 3 and 2 give 5. No match or an error gives 0.
        /// </summary>
        public double totalAmountInList(string ItemCode)
        {
            try
            {
                List<eTempItemLine> itemLines = null;
                lock (locker)
                {
                    itemLines = _sqLiteConnection.Table<eTempItemLine>().Where(s => (s.FICHE_ID == sData.ActiveFiche.FicheID) && (s.STOCK_CODE == ItemCode)).ToList();
                }
                if (itemLines != null && itemLines.Count > 0)
                    return itemLines.Sum(s => s.AMOUNT);
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Veri tabanındaki kayıtlar içinde sipariş numaralarından en büyük olanı bulur
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="RefNo"></param>
        /// <returns></returns>
        private int MaxOrderNumber(int Source, int RefNo)
        {
            List<eTempItemLine> ticLines = null;
            lock (locker)
            {
                ticLines = _sqLiteConnection.Table<eTempItemLine>().Where(f => (f.FICHE_ID == RefNo) && (f.SOURCE_ == Source)).ToList();
            }
            if (ticLines != null && ticLines.Count > 0)
                return ticLines.Max(f => f.LINE_NUMBER) + 1;
            else
                return 1;
        }

        #endregion

        #region Genel İndirim

        /// <summary>
        /// Inserts the rows one by one, each under the lock. If one insert fails, rows already
        /// inserted stay and Result is Failed. A null or empty list is reported as Failed.
        /// </summary>
        public void InsertDiscount(List<eDiscount> DiscList, out eOperationResult<eDiscount> Result)
        {
            try
            {
                if (DiscList != null && DiscList.Count > 0)
                {
                    for (int i = 0; i < DiscList.Count; i++)
                    {
                        lock (locker)
                        {
                            _sqLiteConnection.Insert(DiscList[i]);
                        }
                    }
                    Result = new eOperationResult<eDiscount>(eOperationResultType.Succeeded, "", "Kayıt başarıyla eklendi..");
                }
                else
                {
                    Result = new eOperationResult<eDiscount>(eOperationResultType.Failed, "", "İskonto listesi boş.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eDiscount>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// Updates each row by primary key. A null or empty list gives Failed.
        /// </summary>
        public void UpdateDiscount(List<eDiscount> DiscList, out eOperationResult<eDiscount> Result)
        {
            try
            {
                if (DiscList != null && DiscList.Count > 0)
                {
                    for (int i = 0; i < DiscList.Count; i++)
                    {
                        lock (locker)
                        {
                            _sqLiteConnection.Update(DiscList[i]);
                        }
                    }
                    Result = new eOperationResult<eDiscount>(eOperationResultType.Succeeded, "", "Kayıt başarıyla güncellendi..");
                }
                else
                {
                    Result = new eOperationResult<eDiscount>(eOperationResultType.Failed, "", "İskonto listesi boş.");
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eDiscount>(eOperationResultType.Failed, "", "Kayıt başarısız.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// Deletes the fiche's discount rows one at a time. Having none is a success. An exception
        /// from GetAllDiscount is caught here and reported as Failed.
        /// </summary>
        public void DeleteAllDiscount(int FicheID, out eOperationResult<eDiscount> Result)
        {
            try
            {
                List<eDiscount> DList = GetAllDiscount(FicheID);
                if (DList != null && DList.Count > 0)
                {
                    for (int i = 0; i < DList.Count; i++)
                    {
                        lock (locker)
                        {
                            _sqLiteConnection.Delete<eDiscount>(DList[i].ID);
                        }
                    }
                }
                Result = new eOperationResult<eDiscount>(eOperationResultType.Succeeded, "", "");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eDiscount>(eOperationResultType.Failed, "", "İşlem başarısız.Kayıt silinemedi.(" + ex.ToString() + ")");
            }
        }
        /// <summary>
        /// Discount rows of a fiche in table order. Slot positions 0 to 5 elsewhere assume this
        /// order matches insertion order. There is no catch, so exceptions reach the caller.
        /// </summary>
        public List<eDiscount> GetAllDiscount(int FicheID)
        {
            lock (locker)
            {
                return _sqLiteConnection.Table<eDiscount>().Where(f => (f.FICHE_ID == FicheID)).ToList();
            }
        }

        /// <summary>
        /// Runs on the thread pool and applies six cascading general discount rates to every line
        /// of the active fiche. Each rate applies to what the previous ones left.
        /// GeneralDiscountList must hold at least six entries. For example, a line with TOTAL 200,
        /// rates 10 and 5 and the rest 0 gives DISC1_TOTAL 20, which leaves 180. DISC2_TOTAL is
        /// then 9, so NET_TOTAL is 171 and DISC_TOTAL is 29. With VAT 18, VATAMNT is 30.78 and
        /// LINE_TOTAL is 201.78.
        /// </summary>
        public Task CalculateGeneralDiscount(List<eDiscount> GeneralDiscountList)
        {
            return Task.Run(() =>
            {
                List<eTempItemLine> Items = GetLineList(sData.ActiveFiche.FicheID);
                if (Items != null && Items.Count > 0)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        eTempItemLine Line = Items[i];
                        // Clears earlier discounts first, so rates are never stacked on a previous
                        // application.
                        Line.DISC1_RATE = 0;
                        Line.DISC1_TOTAL = 0;
                        Line.DISC2_RATE = 0;
                        Line.DISC2_TOTAL = 0;
                        Line.DISC3_RATE = 0;
                        Line.DISC3_TOTAL = 0;
                        Line.DISC4_RATE = 0;
                        Line.DISC4_TOTAL = 0;
                        Line.DISC5_RATE = 0;
                        Line.DISC5_TOTAL = 0;
                        Line.DISC6_RATE = 0;
                        Line.DISC6_TOTAL = 0;

                        double TotalTotal = Line.TOTAL;

                        Line.DISC1_RATE = GeneralDiscountList[0].DISCPER;
                        Line.DISC1_TOTAL = (TotalTotal * Line.DISC1_RATE) / 100;
                        TotalTotal -= Line.DISC1_TOTAL;

                        Line.DISC2_RATE = GeneralDiscountList[1].DISCPER;
                        Line.DISC2_TOTAL = (TotalTotal * Line.DISC2_RATE) / 100;
                        TotalTotal -= Line.DISC2_TOTAL;

                        Line.DISC3_RATE = GeneralDiscountList[2].DISCPER;
                        Line.DISC3_TOTAL = (TotalTotal * Line.DISC3_RATE) / 100;
                        TotalTotal -= Line.DISC3_TOTAL;

                        Line.DISC4_RATE = GeneralDiscountList[3].DISCPER;
                        Line.DISC4_TOTAL = (TotalTotal * Line.DISC4_RATE) / 100;
                        TotalTotal -= Line.DISC4_TOTAL;

                        Line.DISC5_RATE = GeneralDiscountList[4].DISCPER;
                        Line.DISC5_TOTAL = (TotalTotal * Line.DISC5_RATE) / 100;
                        TotalTotal -= Line.DISC5_TOTAL;

                        Line.DISC6_RATE = GeneralDiscountList[5].DISCPER;
                        Line.DISC6_TOTAL = (TotalTotal * Line.DISC6_RATE) / 100;
                        TotalTotal -= Line.DISC6_TOTAL;

                        // Unit net price is the discounted total divided by the quantity. With
                        // double arithmetic, an AMOUNT of 0 gives Infinity or NaN rather than an
                        // exception.
                        Line.NET_PRICE = TotalTotal / Line.AMOUNT;
                        Line.NET_TOTAL = TotalTotal;

                        Line.DISC_TOTAL = Line.DISC1_TOTAL + Line.DISC2_TOTAL + Line.DISC3_TOTAL + Line.DISC4_TOTAL + Line.DISC5_TOTAL + Line.DISC6_TOTAL;
                        Line.VATMATRAH = Line.NET_TOTAL;
                        Line.VATAMNT = (Line.NET_TOTAL * Line.VAT) / 100;
                        Line.LINE_TOTAL = Line.VATAMNT + Line.VATMATRAH;

                        eOperationResult<eTempItemLine> r1;
                        // Passing false makes each line update also recompute the header totals.
                        // The final call after the loop then runs once more with the discount
                        // list.
                        UpdateLine(Line, false, out r1);
                        continue;
                    }
                }
                eOperationResult<eTempFiche> r2;
                // Passing the list makes the discount rows get rewritten even when every line
                // discount comes out as zero.
                UpdateGeneralDiscountAndFicheTotal(GeneralDiscountList, out r2);
            });
        }

        /// <summary>
        /// Recomputes the header totals and the six discount rows for the fiche named by
        /// sData.ActiveFiche, from its current lines. When no header matches, nothing is written
        /// and the result is still Succeeded.
        /// </summary>
        public void UpdateGeneralDiscountAndFicheTotal(List<eDiscount> GenDiscList, out eOperationResult<eTempFiche> Result)
        {

            eTempFiche fiche = GetFicheLocalDB(sData.ActiveFiche.Source, sData.ActiveFiche.FicheID);
            if (fiche != null)
            {
                List<eTempItemLine> LinesList = GetLineList(fiche.ID);
                if (LinesList != null && LinesList.Count > 0)
                {
                    double pTotal = 0;
                    double d1Total = 0;
                    double d2Total = 0;
                    double d3Total = 0;
                    double d4Total = 0;
                    double d5Total = 0;
                    double d6Total = 0;
                    double allDiscTotal = 0;
                    double allDiscTotal2 = 0;
                    double vatTotal = 0;
                    double gTotal = 0;
                    double altTotal = 0;

                    // Header totals are sums over the lines. SUBTOTAL is product total minus all
                    // line discounts, and the document currency total is the grand total divided
                    // by the document currency rate. For example, a grand total of 201.78 at rate
                    // 2 gives 100.89.
                    pTotal = LinesList.Sum(s => s.TOTAL);
                    d1Total = LinesList.Sum(s => s.DISC1_TOTAL);
                    d2Total = LinesList.Sum(s => s.DISC2_TOTAL);
                    d3Total = LinesList.Sum(s => s.DISC3_TOTAL);
                    d4Total = LinesList.Sum(s => s.DISC4_TOTAL);
                    d5Total = LinesList.Sum(s => s.DISC5_TOTAL);
                    d6Total = LinesList.Sum(s => s.DISC6_TOTAL);

                    allDiscTotal = d1Total + d2Total + d3Total + d4Total + d5Total + d6Total;
                    allDiscTotal2 = pTotal - allDiscTotal;
                    vatTotal = LinesList.Sum(s => s.VATAMNT);
                    gTotal = LinesList.Sum(s => s.LINE_TOTAL);
                    altTotal = gTotal / fiche.DOCUMENT_CURRENCY_CURR;

                    fiche.GENERAL_TOTAL = gTotal;
                    fiche.LINE_DISCOUNTS = allDiscTotal;
                    fiche.PRODUCT_TOTAL = pTotal;
                    fiche.SUBTOTAL = allDiscTotal2;
                    fiche.VAT_TOTAL = vatTotal;
                    fiche.DOCUMENT_CURRENCY_TOTAL = altTotal;

                    // Discount rows are rewritten when any line carries a discount or when the
                    // caller passes a list.
                    if (allDiscTotal > 0 || GenDiscList != null)
                    {
                        List<eDiscount> ActiveDiscList = GetAllDiscount(fiche.ID);
                        if (ActiveDiscList != null && ActiveDiscList.Count > 0)
                        {
                            // Each slot's percentage is rebuilt from summed amounts against the
                            // base left after the earlier slots, mirroring the cascade in
                            // CalculateGeneralDiscount. For example, product total 200, d1 20 and
                            // d2 9 give slot 0 = 2000/200 = 10 and slot 1 = 900/180 = 5. The code
                            // indexes rows 0 to 5, so the fiche needs the six rows that
                            // CreateFICHE creates.
                            if (d1Total > 0)
                            {
                                ActiveDiscList[0].DISCPER = (100 * d1Total) / pTotal;
                                ActiveDiscList[0].TOTAL = d1Total;
                            }
                            else
                            {
                                ActiveDiscList[0].DISCPER = 0;
                                ActiveDiscList[0].TOTAL = 0;
                            }

                            if (d2Total > 0)
                            {
                                ActiveDiscList[1].DISCPER = (100 * d2Total) / (pTotal - d1Total);
                                ActiveDiscList[1].TOTAL = d2Total;
                            }
                            else
                            {
                                ActiveDiscList[1].DISCPER = 0;
                                ActiveDiscList[1].TOTAL = 0;
                            }


                            if (d3Total > 0)
                            {
                                ActiveDiscList[2].DISCPER = (100 * d3Total) / (pTotal - d1Total - d2Total);
                                ActiveDiscList[2].TOTAL = d3Total;
                            }
                            else
                            {
                                ActiveDiscList[2].DISCPER = 0;
                                ActiveDiscList[2].TOTAL = 0;
                            }

                            if (d4Total > 0)
                            {
                                ActiveDiscList[3].DISCPER = (100 * d4Total) / (pTotal - d1Total - d2Total - d3Total);
                                ActiveDiscList[3].TOTAL = d4Total;
                            }
                            else
                            {
                                ActiveDiscList[3].DISCPER = 0;
                                ActiveDiscList[3].TOTAL = 0;
                            }

                            if (d5Total > 0)
                            {
                                ActiveDiscList[4].DISCPER = (100 * d5Total) / (pTotal - d1Total - d2Total - d3Total - d4Total);
                                ActiveDiscList[4].TOTAL = d5Total;
                            }
                            else
                            {
                                ActiveDiscList[4].DISCPER = 0;
                                ActiveDiscList[4].TOTAL = 0;
                            }

                            if (d6Total > 0)
                            {
                                ActiveDiscList[5].DISCPER = (100 * d6Total) / (pTotal - d1Total - d2Total - d3Total - d4Total - d5Total);
                                ActiveDiscList[5].TOTAL = d6Total;
                            }
                            else
                            {
                                ActiveDiscList[5].DISCPER = 0;
                                ActiveDiscList[5].TOTAL = 0;
                            }
                        }
                        eOperationResult<eDiscount> rrr;
                        UpdateDiscount(ActiveDiscList, out rrr);
                    }
                }
                else
                {
                    // With no lines, or a failed line read, all header totals are zeroed.
                    fiche.GENERAL_TOTAL = 0;
                    fiche.LINE_DISCOUNTS = 0;
                    fiche.PRODUCT_TOTAL = 0;
                    fiche.SUBTOTAL = 0;
                    fiche.VAT_TOTAL = 0;
                    fiche.DOCUMENT_CURRENCY_TOTAL = 0;


                    List<eDiscount> ActiveDiscList = GetAllDiscount(fiche.ID);
                    // Copies the caller's rates into the stored rows with zero amounts, so the
                    // chosen rates are kept on a fiche that has no lines. GenDiscList must be at
                    // least as long as the stored row list.
                    if (ActiveDiscList != null && ActiveDiscList.Count > 0 && GenDiscList != null && GenDiscList.Count > 0)
                    {
                        for (int i = 0; i < ActiveDiscList.Count; i++)
                        {
                            ActiveDiscList[i].DISCPER = GenDiscList[i].DISCPER;
                            ActiveDiscList[i].TOTAL = 0;
                        }
                        eOperationResult<eDiscount> rrr;
                        UpdateDiscount(ActiveDiscList, out rrr);
                    }
                }
                eOperationResult<eTempFiche> rrr1;
                // The header is saved in both branches, so the zeroed or recomputed totals are
                // persisted.
                UpdateFiche(fiche, out rrr1);
            }
            Result = new eOperationResult<eTempFiche>(eOperationResultType.Succeeded, "", "İşlem tamamlandı.");
        }

        #endregion
    }
}
