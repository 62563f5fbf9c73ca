/*
 * Builds the global sData.ActiveFiche from a temporary document record, and other code reads
 * price, currency and discount data from it. The sales path takes the currency list from the
 * parameters or, failing that, from the customer manager, and looks up a price list number for
 * RESP_CENTER in the local database. The stock path takes source and direction from the
 * parameters, with defaults, and leaves the currency list empty. Either call replaces any earlier
 * active document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Currency;
using SoldaVel.Mobile.Model.lorlarixProcess;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Customer;

namespace SoldaVel.Mobile.Helper
{
    public static partial class sData
    {
        /// <summary>
        /// Fişi aktif fiş olarak globale alır (fiyat, döviz ve iskonto bilgileri bu bilgiden okunur).
        /// </summary>
        public static async Task<bool> SetActiveFiche(eTempFiche Fiche, eTempFicheParameters Parameters)
        {
            // A null record leaves the current ActiveFiche untouched and returns false after a
            // toast, unlike the stock variant, which clears it.
            if (Fiche == null)
            {
                ShortMessage("Fiş bilgilerine ulaşılamadı.");
                return false;
            }
            List<eCurrencyCode> currencyList = Parameters?.CustomerCurrencyList;
            // Currencies passed in the parameters take priority; the customer manager is queried
            // only when none were passed and a customer code exists, and it is disposed right
            // after the call.
            if (currencyList == null && !string.IsNullOrWhiteSpace(Fiche.CUSTOMERCODE))
            {
                using (wCustomerManager cm = new wCustomerManager())
                {
                    currencyList = await cm.customerCurrencyList(Fiche.CUSTOMERCODE);
                }
            }
            // Stays 0 when there is no RESP_CENTER, when GetRespCenterList has no matching Code,
            // or when the lookup throws; any exception is swallowed, so activation still succeeds.
            int respCenterPriceListNo = 0;
            if (!string.IsNullOrWhiteSpace(Fiche.RESP_CENTER))
            {
                try
                {
                    using (GeneralLocalDB g = new GeneralLocalDB())
                    {
                        var respCenter = g.GetRespCenterList()?.FirstOrDefault(r => r.Code == Fiche.RESP_CENTER);
                        if (respCenter != null)
                            respCenterPriceListNo = respCenter.PriceListNo;
                    }
                }
                catch (Exception)
                {
                    respCenterPriceListNo = 0;
                }
            }
            // Null fallbacks keep readers free of null: CustomerSpecode becomes empty, and
            // CustomerCurrencyList becomes an empty list when neither source supplied one.
            ActiveFiche = new eActiveFiche
            {
                FicheID = Fiche.ID,
                Source = Fiche.SOURCE,
                DocumentType = Fiche.DOCUMENTTYPE,
                PurchaseOrSales = Fiche.PURCHASEORSALES,
                CustomerCode = Fiche.CUSTOMERCODE,
                CustomerSpecode = Parameters?.CustomerCode2 ?? "",
                WarehouseNR = Fiche.WAREHOUSE_NO,
                CustomerCurrencyList = currencyList ?? new List<eCurrencyCode>(),
                DocumentSerial = Fiche.DOCUMENT_SERIAL,
                RespCenterPriceListNo = respCenterPriceListNo,
                CustomerPriceListNo = Fiche.CUSTOMER_PRICE_LIST_NO,
                CustomerDiscountCode = Fiche.DISCOUNT_CODE,
                NormalReturn = Fiche.NORMALRETURN
            };
            return true;
        }

        /// <summary>
        /// Stok fişini (ambar, sayım) aktif fiş olarak globale alır.
        /// </summary>
        public static void SetStockActiveFiche(eTempStockFiche Fiche, eTempFicheParameters Parameters)
        {
            // Unlike SetActiveFiche, a null record clears the global instead of keeping the
            // previous one.
            if (Fiche == null)
            {
                ActiveFiche = null;
                return;
            }
            // Without parameters, Source defaults to 0 and PurchaseOrSales to 2; the warehouse
            // comes from MAIN_WAREHOUSE_NUMBER, and no price list or discount fields are set.
            ActiveFiche = new eActiveFiche
            {
                FicheID = Fiche.ID,
                Source = Parameters == null ? 0 : Parameters.FicheSource,
                DocumentType = Fiche.DOCUMENTTYPE,
                PurchaseOrSales = Parameters == null ? 2 : Parameters.PurchaseOrSales,
                CustomerCode = Fiche.CUSTOMERCODE,
                WarehouseNR = Fiche.MAIN_WAREHOUSE_NUMBER,
                CustomerCurrencyList = new List<eCurrencyCode>(),
                DocumentSerial = Fiche.DOCUMENT_SERIAL
            };
        }
    }
}
