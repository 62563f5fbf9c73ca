/*
 * Keeps customer cards in a local SQLite file so they can be created, listed and removed offline,
 * converting between the service-side entity types and the stored row types. Each card is one
 * definition row plus address rows, linked by the card code copied into each address row's
 * CUSTOMERCODE. Insert and Delete both call GetCustomer first and treat its null return as "no
 * such card". Every public method except the constructor catches its own exceptions and reports
 * failure through an eOperationResult or a null return. Most connection calls run inside a
 * per-instance lock, and the constructor creates both tables before any other call can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.Customer;
using SQLite;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager.Customer
{
    public class CustomerCard:WorkerBase
    {
        /// <summary>
        /// One connection per instance, supplied by the platform-specific ISqLiteConnection
        /// implementation.
        /// </summary>
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// An instance field, so it only serializes calls made through the same CustomerCard
        /// object; another instance has its own connection and its own lock.
        /// </summary>
        object locker = new object();

        public CustomerCard()
        {
            var fileName = "CustomerCard.db3";
            // The database file is named CustomerCard.db3 and lives under the folder returned by
            // sData.CompanyDBPath().
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), fileName);
            lock (locker)
            {
                // sqlite-net's CreateTable creates the table when it is missing and keeps existing
                // rows, so constructing the class again does not clear stored cards.
                _sqLiteConnection.CreateTable<oCustomerCardDefination>();
                _sqLiteConnection.CreateTable<oCustomerAddress>();
            }
        }

        public void Insert(EntityMain.Customer.CARD.eCustomerCard Customer, out eOperationResult<string> Result)
        {
            try
            {
                // The duplicate check runs only for a non-blank incoming code; a card with a blank
                // code goes straight to insertion.
                if (!string.IsNullOrWhiteSpace(Customer.CardDefination.CODE))
                {
                    var returnresult = GetCustomer(Customer.CardDefination.CODE);
                    if (returnresult != null)
                    {
                        // An existing local card with the same code stops the insert and returns a
                        // failure result.
                        Result = new eOperationResult<string>(eOperationResultType.Failed, "", "Servis bağlantısı sağlanamadı. Cari kartın offline karşılığı mevcuttur.");
                        return;
                    }
                }

                // Builds the local code from a fresh GUID: "0f8fad5b-d9cb-469f-a165-70867728950e"
                // keeps its first 20 characters "0f8fad5b-d9cb-469f-a" and becomes
                // "M-0f8fad5b-d9cb-469f-a", 22 characters in all.
                var guid = Guid.NewGuid();
                var guidString = guid.ToString();
                guidString = guidString.Substring(0, 20);
                var customer_code = "M-" + guidString;

                // Only the first authorized person and the first address are stored; an empty list
                // throws here, and the catch turns that into a failure result.
                var oDefinationtoInsert = ConvertCardDefinationFromOnline(Customer.CardDefination,Customer.Authorized[0]);
                var oAddresstoInsert = ConvertAddressFromOnline(Customer.Address[0], customer_code);

                // Must run after the conversion, which copied the incoming CODE; overwriting it
                // makes the definition row carry the same generated code as the address row.
                oDefinationtoInsert.CODE = customer_code;


                lock (locker)
                {
                    _sqLiteConnection.Insert(oDefinationtoInsert);
                    _sqLiteConnection.Insert(oAddresstoInsert);
                }
                Result = new eOperationResult<string>(eOperationResultType.Succeeded, "", "Cari kart başarıyla eklendi.");
            }
            catch (Exception ex)
            {
                // The failure message carries the full exception text, stack trace included.
                Result = new eOperationResult<string>(eOperationResultType.Failed, "", "Cari kart eklenemedi.(" + ex.ToString() + ")");
            }
        }

        /// <summary>
        /// Removes a card's definition row and one of its address rows, looked up by card code.
        /// </summary>
        public void Delete(string CustomerCode, out eOperationResult<string> Result)
        {
            try
            {
                var result = GetCustomer(CustomerCode);

                if (result == null)
                {
                    Result = new eOperationResult<string>(eOperationResultType.Failed, "", "Kayıt bulunamadı.");
                    return;
                }

                // The conversion is used only to read the stored row's ID back for the delete by
                // primary key.
                var defination_to_delete = ConvertCardDefinationFromOnline(result);

                // sqlite-net's predicate Get throws when nothing matches, so a card without an
                // address row ends in the catch and returns a failure. When several rows match,
                // only the first is deleted.
                var address_to_delete = _sqLiteConnection.Get<oCustomerAddress>(t => t.CUSTOMERCODE == CustomerCode);

                lock (locker)
                {
                    _sqLiteConnection.Delete<oCustomerCardDefination>(defination_to_delete.ID);
                    _sqLiteConnection.Delete<oCustomerAddress>(address_to_delete.ID);
                }

                Result = new eOperationResult<string>(eOperationResultType.Succeeded, "", "");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<string>(eOperationResultType.Failed, "", "İşlem başarısız. Kayıt silinemedi.(" + ex.ToString() + ")");
            }

        }

        /// <summary>
        /// sqlite-net's predicate Get throws when no row has this code; the catch turns that into
        /// null, so null means either "not found" or "read failed".
        /// </summary>
        public EntityMain.Customer.CARD.eCustomerCardDefination GetCustomer(string CustomerCode)
        {
            EntityMain.Customer.CARD.eCustomerCardDefination eCustomercardDefination = null;
            try
            {
                oCustomerCardDefination oCustomerCarddefination = null;
                lock (locker)
                {
                    oCustomerCarddefination = _sqLiteConnection.Get<oCustomerCardDefination>(t => t.CODE == CustomerCode);

                    // The converted entity also gets ROOT_USERCODE from the active user, so a
                    // failing user lookup makes this method return null as well.
                    eCustomercardDefination = ConvertCardDefinationFromOffline(oCustomerCarddefination);

                }
                return eCustomercardDefination;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds full cards, each with exactly one address and one authorized entry; an empty
        /// table gives an empty list and any exception gives null.
        /// </summary>
        public List<EntityMain.Customer.CARD.eCustomerCard> GetAllCustomer()
        {
            List<EntityMain.Customer.CARD.eCustomerCard> eCustomerCards = null;
            try
            {
                List<oCustomerAddress> oCustomerAddresList = null;
                List<oCustomerCardDefination> oCustomerCarddefinationlist = null;
                lock (locker)
                {
                    oCustomerAddresList = _sqLiteConnection.Table<oCustomerAddress>().ToList();
                    oCustomerCarddefinationlist = _sqLiteConnection.Table<oCustomerCardDefination>().ToList();

                    if (oCustomerCarddefinationlist != null)
                    {
                        eCustomerCards = new List<EntityMain.Customer.CARD.eCustomerCard>();
                        oCustomerCardDefination carddefination = null;
                        oCustomerAddress oCustomerAddress = null;
                        EntityMain.Customer.CARD.eCustomerCard oCustomerCard = null;
                        for (int i = 0; i < oCustomerCarddefinationlist.Count; i++)
                        {
                            carddefination = oCustomerCarddefinationlist[i];

                            // One lookup per card; a card with no address row makes Get throw, and
                            // the whole method then returns null instead of a partial list.
                            oCustomerAddress =
                                _sqLiteConnection.Get<oCustomerAddress>(t => t.CUSTOMERCODE == carddefination.CODE);
                            oCustomerCard = new EntityMain.Customer.CARD.eCustomerCard();
                            oCustomerCard.CardDefination = ConvertCardDefinationFromOffline(carddefination);
                            oCustomerCard.Address = new List<EntityMain.Customer.CARD.eCustomerAddress>();
                            oCustomerCard.Address.Add(ConvertAddressFromOffline(oCustomerAddress));
                            oCustomerCard.Authorized = new List<EntityMain.Customer.CARD.eCustomerAuthorized>();
                            // The authorized entry is not a separate table; it is rebuilt from the
                            // name columns stored on the definition row.
                            oCustomerCard.Authorized.Add(ConvertAuthorizedFromOffline(carddefination));

                            eCustomerCards.Add(oCustomerCard);
                        }

                    }
                }
                return eCustomerCards;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns only the definition part of every stored card, without addresses or authorized
        /// entries; an empty table gives an empty list.
        /// </summary>
        public List<EntityMain.Customer.CARD.eCustomerCardDefination> GetAllCustomerCardDefination()
        {
            List<EntityMain.Customer.CARD.eCustomerCardDefination> eCustomerCards = null;
            try
            {
                List<oCustomerCardDefination> oCustomerCarddefinationlist = null;
                lock (locker)
                {
                    oCustomerCarddefinationlist = _sqLiteConnection.Table<oCustomerCardDefination>().ToList();

                    if (oCustomerCarddefinationlist != null)
                    {
                        eCustomerCards = new List<EntityMain.Customer.CARD.eCustomerCardDefination>();
                        oCustomerCardDefination carddefination = null;
                        
                        EntityMain.Customer.CARD.eCustomerCardDefination eCustomercardDefination = null;
                        for (int i = 0; i < oCustomerCarddefinationlist.Count; i++)
                        {
                            carddefination = oCustomerCarddefinationlist[i];
                            eCustomercardDefination = ConvertCardDefinationFromOffline(carddefination);
                            eCustomerCards.Add(eCustomercardDefination);
                        }

                    }
                }
                return eCustomerCards;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every address row for the code, so zero matches give an empty list and only an
        /// exception gives null.
        /// </summary>
        public List<EntityMain.Customer.CARD.eCustomerAddress> GetCustomerCardAddress(string CustomerCode)
        {
            List<EntityMain.Customer.CARD.eCustomerAddress> result = null;
            try
            {
                List<oCustomerAddress> oCustomerAddressList = null;
                EntityMain.Customer.CARD.eCustomerAddress eCustomerAdress = null;

                lock (locker)
                {
                    oCustomerAddressList = _sqLiteConnection.Table<oCustomerAddress>()
                        .Where(f => f.CUSTOMERCODE == CustomerCode).ToList();

                    if (oCustomerAddressList != null)
                    {
                        oCustomerAddress oCustomerAddress = null;

                        result = new List<EntityMain.Customer.CARD.eCustomerAddress>();

                        for (int i = 0; i < oCustomerAddressList.Count; i++)
                        {
                            oCustomerAddress = oCustomerAddressList[i];
                            eCustomerAdress = ConvertAddressFromOffline(oCustomerAddress);

                            result.Add(eCustomerAdress);
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps a service entity to a storage row field by field, including its ID. The optional
        /// authorized entry supplies the in-charge name and surname.
        /// </summary>
        private oCustomerCardDefination ConvertCardDefinationFromOnline(EntityMain.Customer.CARD.eCustomerCardDefination e, EntityMain.Customer.CARD.eCustomerAuthorized au = null)
        {
            oCustomerCardDefination eCustomerCardDefination = new oCustomerCardDefination();

            eCustomerCardDefination.ID = e.ID;
            eCustomerCardDefination.CODE = e.CODE;
            eCustomerCardDefination.DEFINITION_ = e.DEFINITION_;
            eCustomerCardDefination.TAXNR = e.TAXNR;
            eCustomerCardDefination.TAXOFFICE = e.TAXOFFICE;
            eCustomerCardDefination.CURRENCY1NO = e.CURRENCY1NO;
            eCustomerCardDefination.CURRENCY2NO = e.CURRENCY2NO;
            eCustomerCardDefination.CURRENCY3NO = e.CURRENCY3NO;
            eCustomerCardDefination.EMAIL = e.EMAIL;
            // Without an authorized entry, as in Delete, the in-charge columns keep their default
            // values.
            if (au != null)
            {
                eCustomerCardDefination.INCHARGENAME = au.NAME;
                eCustomerCardDefination.INCHARGESURNAME = au.SURNAME;
            }

            return eCustomerCardDefination;
        }

        /// <summary>
        /// Maps a stored row back to a service entity. The in-charge name columns are not copied
        /// here; ConvertAuthorizedFromOffline carries them instead.
        /// </summary>
        private EntityMain.Customer.CARD.eCustomerCardDefination ConvertCardDefinationFromOffline(oCustomerCardDefination e)
        {
            EntityMain.Customer.CARD.eCustomerCardDefination eCustomerCardDefination = new EntityMain.Customer.CARD.eCustomerCardDefination();
            eCustomerCardDefination.ID = e.ID;
            eCustomerCardDefination.CODE = e.CODE;
            eCustomerCardDefination.DEFINITION_ = e.DEFINITION_;
            eCustomerCardDefination.TAXNR = e.TAXNR;
            eCustomerCardDefination.TAXOFFICE = e.TAXOFFICE;
            eCustomerCardDefination.CURRENCY1NO = e.CURRENCY1NO;
            eCustomerCardDefination.CURRENCY2NO = e.CURRENCY2NO;
            eCustomerCardDefination.CURRENCY3NO = e.CURRENCY3NO;
            eCustomerCardDefination.EMAIL = e.EMAIL;
            // Taken from the currently active user at read time, not from the stored row, so the
            // same card can report different values under different users.
            eCustomerCardDefination.ROOT_USERCODE = sData.ActiveUser.SysUser.Code;
            return eCustomerCardDefination;
        }

        /// <summary>
        /// The address row's CUSTOMERCODE comes from the parameter rather than the entity, which is
        /// what links the row to its definition row.
        /// </summary>
        private oCustomerAddress ConvertAddressFromOnline(EntityMain.Customer.CARD.eCustomerAddress e, string CustomerCode)
        {
            oCustomerAddress eCustomerAddress = new oCustomerAddress();
            eCustomerAddress.CUSTOMERCODE = CustomerCode;
            eCustomerAddress.ADDR1 = e.ADDR1;
            eCustomerAddress.ADDR2 = e.ADDR2;
            eCustomerAddress.CITY = e.CITY;
            eCustomerAddress.COUNTRY = e.COUNTRY;
            eCustomerAddress.COUNTRYCODE = e.COUNTRYCODE;
            eCustomerAddress.FAXNR = e.FAXNR;
            eCustomerAddress.ID = e.ID;
            eCustomerAddress.LATITUTE = e.LATITUTE;
            eCustomerAddress.ADDRESSNO = e.ADDRESSNO;
            eCustomerAddress.LONGITUDE = e.LONGITUDE;
            eCustomerAddress.TELNRS1 = e.TELNRS1;
            eCustomerAddress.TELNRS2 = e.TELNRS2;
            eCustomerAddress.TOWN = e.TOWN;

            return eCustomerAddress;
        }

        private EntityMain.Customer.CARD.eCustomerAddress ConvertAddressFromOffline(oCustomerAddress e)
        {
            EntityMain.Customer.CARD.eCustomerAddress eCustomerAddress = new EntityMain.Customer.CARD.eCustomerAddress();
            eCustomerAddress.ADDR1 = e.ADDR1;
            eCustomerAddress.ADDR2 = e.ADDR2;
            eCustomerAddress.CITY = e.CITY;
            eCustomerAddress.COUNTRY = e.COUNTRY;
            eCustomerAddress.COUNTRYCODE = e.COUNTRYCODE;
            eCustomerAddress.FAXNR = e.FAXNR;
            eCustomerAddress.ID = e.ID;
            eCustomerAddress.LATITUTE = e.LATITUTE;
            // Always 1, whatever ADDRESSNO was stored, matching the address number that
            // ConvertAuthorizedFromOffline assigns.
            eCustomerAddress.ADDRESSNO = 1;
            eCustomerAddress.LONGITUDE = e.LONGITUDE;
            eCustomerAddress.TELNRS1 = e.TELNRS1;
            eCustomerAddress.TELNRS2 = e.TELNRS2;
            eCustomerAddress.TOWN = e.TOWN;
            // The stored CUSTOMERCODE goes out as CLIENTCODE on the service entity.
            eCustomerAddress.CLIENTCODE = e.CUSTOMERCODE;
            return eCustomerAddress;
        }

        /// <summary>
        /// Rebuilds the single authorized entry from the definition row's in-charge name columns,
        /// tied to the card code and to address number 1.
        /// </summary>
        private EntityMain.Customer.CARD.eCustomerAuthorized ConvertAuthorizedFromOffline(oCustomerCardDefination o)
        {
            EntityMain.Customer.CARD.eCustomerAuthorized item = new EntityMain.Customer.CARD.eCustomerAuthorized();
            item.ADDRESSNO = 1;
            item.CUSTOMERCODE = o.CODE;
            item.NAME = o.INCHARGENAME;
            item.SURNAME = o.INCHARGESURNAME;
            return item;
        }
    }
}
