/*
 * A local draft of a sales document header, plus a FICHE wrapper that bundles one header with its
 * item lines and discounts. The constructor gives every inherited field a default: empty strings,
 * zero amounts, today's date for both the document and delivery dates, and the current time. A few
 * fields get non-zero defaults, such as the currency rate and ORDER_STATUS. The header gets its
 * own auto-increment ID, which the item lines hold in their FICHE_ID field.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SQLite;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public class eTempFiche : SoldaVel.EntityMain.lorlarixProcess.Fiche.eTempFiche
    {
        public eTempFiche()
        {
            GUID = "";
            STATUS = 0;
            SOURCE = 0;
            DORLARIA_REC_REFNO = "";
            COMMON_REFNO = 0;
            DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            DELIVERYDATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            // Builds "HH:mm" by left-padding one-digit values: hour 9 and minute 5 give "09:05",
            // while hour 14 and minute 30 give "14:30".
            TIME = (DateTime.Now.Hour.ToString().Length <= 1 ? "0" + DateTime.Now.Hour.ToString() : DateTime.Now.Hour.ToString()) + ":" + (DateTime.Now.Minute.ToString().Length <= 1 ? "0" + DateTime.Now.Minute.ToString() : DateTime.Now.Minute.ToString());
            DOCUMENTTYPE = 0;
            WAREHOUSE_NO = 0;
            WAREHOUSE_NAME = "";
            SALESMAN_CODE = "";
            CUSTOMERCODE = "";
            CUSTOMERNAME = "";
            ADDRESSNO = 0;
            ADDRESS1 = "";
            ADDRESS2 = "";
            COUNTRY = "";
            CITY = "";
            TOWN = "";
            TAXOFFICE = "";
            TAXNUMBER = "";
            PAYMENT_NO = 0;
            DOCUMENT_SERIAL = "";
            DOCUMENT_NUMBER = 0;
            SPECODE1 = "";
            SPECODE2 = "";
            GEN_EXPL1 = "";
            GEN_EXPL2 = "";
            GEN_EXPL3 = "";
            VAT_RATE = 0;
            VAT_TOTAL = 0;
            PRODUCT_TOTAL = 0;
            SUBTOTAL = 0;
            LINE_DISCOUNTS = 0;
            GENERAL_TOTAL = 0;
            IS_EINVOCE_CUSTOMER = 0;//default sıfır
            EMAIL = "";
            FIRM_NR = 0;
            BRANCH_NR = 0;
            TRANSFER_ERROR = "";
            CREATE_INVOICE_AFTERORDER = false;
            CREATE_WAYBILL_AFTERORDER = false;
            CLOSING_CASHBANK_CODE = "";
            SHIPPED_TYPE = 0;  //mikroya uygun olmayan bilgi
            isORDER_CONFIRMED = false;
            ROOT_ENABLE = false;
            ROOT_ORDER_ENABLE = false;
            ROOT_ORDER_NUMBER = 0;
            ROOT_USERCODE = "";
            PURCHASEORSALES = 0;          // SIPARIS_ONAY icin Hardcode
            CLOSINGTYPE = 0;
            DOCUMENT_CURRENCY_NO = 0;
            // The document currency rate starts at 1, but the alternate currency rate starts at 0,
            // unlike the collection header, where both start at 1.
            DOCUMENT_CURRENCY_CURR = 1;
            DOCUMENT_CURRENCY_TOTAL = 0;
            DOCUMENT_CURRENCY_CODE = "";
            MAIN_CURRENCY_NO = 0;
            ALT_CURRENCY_NO = 0;
            ALT_CURRENCY_CURR = 0;
            DOCUMENT_POSITION = 0;
            RESP_CENTER = "";
            TRADENO = 6;
            TRADETYPE = 0;
            PROJECT_CODE = "";
            DISCOUNT_CODE = "";
            CASH_SERVICE = 0;
            CUSTOMER_PRICE_LIST_NO = 0;
            ORDER_STATUS = 1; //default kapatılmıyor
            STATICDISCOUNT = false;
            STATICDISCOUNTSTRING = "";
            isORDERUPDATE = false;
        }
        /// <summary>
        /// Backing field for the primary key that sqlite-net fills on insert.
        /// </summary>
        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }
    }

    /// <summary>
    /// Adds nothing to the inherited parameter type.
    /// </summary>
    public class eTempFicheParameters : SoldaVel.EntityMain.lorlarixProcess.Fiche.eTempFicheParameters
    {
    }
    /// <summary>
    /// None of the three members is initialised, so each one is null until assigned.
    /// </summary>
    public class FICHE
    {
        public eTempFiche FicheHeader { get; set; }
        public List<eTempItemLine> FicheLines { get; set; }
        public List<eDiscount> Discounts { get; set; }
    }

}
