/*
 * A draft document item line with default values and its own auto-increment ID. FICHE_ID links it
 * to an eTempFiche header and is 0 until set. New lines start with an amount of one and zero
 * prices and totals. The currency defaults to code "TL" at rate 1, and the delivery date defaults
 * to today as a "yyyy-MM-dd" string. Unit, weight and bulk fields for all three units start at
 * zero.
 */
using SQLite;
using System;

namespace SoldaVel.Mobile.Model.lorlarixProcess.ItemLine
{
    public class eTempItemLine : SoldaVel.EntityMain.lorlarixProcess.ItemLine.eTempItemLine
    {
        public eTempItemLine()
        {
            ORDER_LINE_RECNO = "";
            // Assigning 0 goes through the backing-field property declared below.
            ID = 0;
            FICHE_ID = 0;
            PURCHASEORSALES = 0;
            SOURCE_ = 0;
            STOCK_CODE = "";
            STOCK_NAME = "";
            STOCK_CURRENCYNUMBER = 0;
            STOCK_CURRENCYCURR = 1;
            UNIT_NAME = "";
            UNIT_NAME2 = "";
            UNIT_NAME3 = "";
            BARCODE = "";
            // This is the only quantity that starts at 1; the second and third unit amounts start
            // at 0.
            AMOUNT = 1;
            PRICE = 0;
            TOTAL = 0;
            DISC1_RATE = 0;
            DISC2_RATE = 0;
            DISC3_RATE = 0;
            DISC1_TOTAL = 0;
            DISC2_TOTAL = 0;
            DISC3_TOTAL = 0;
            DISC_TOTAL = 0;
            LINE_TOTAL = 0;
            LINE_NUMBER = 0;
            NET_TOTAL = 0;
            NET_PRICE = 0;
            DELIVERY_DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");

            DetailForScreen = "";
            LINETYPE = 0;
            WAREHOUSENAME = "";
            WAREHOUSENO = 0;

            AMOUNT2 = 0;
            AMOUNT2CALCULATED = 0;

            AMOUNT3 = 0;
            AMOUNT3CALCULATED = 0;
            LINEEXP = "";
            UNIT2MULTIPLE = 0;
            VAT = 0;
            VATAMNT = 0;
            VATMATRAH = 0;
            CURRENCYPRICE = 0;
            // The line currency rate starts at 1, matching CURRENCYCODE below, while CURRENCYNO
            // stays 0.
            CURRENCYCURR = 1;
            CURRENCYNO = 0;
            CURRENCYCODE = "TL";
            CURRENCYTOTAL = 0;

            ALTCURRENCYCURR = 1;
            ALTCURRENCYNO = 1;
            SHELFCODE = "";
            SALESMAN_CODE = "";
            AMOUNT_TOBE_DELIVERED = 0;
            REMAINED_AMOUNT = 0;
            SHIPPED_AMOUNT = 0;
            isCONFIRMED = 0;
            CLOSEREASON = "";

            UNIT1WEIGHT = 0;
            WEIGHT = 0;
            UNIT1BULK = 0;
            BULK = 0;
            UNIT2WEIGHT = 0;
            WEIGHT2 = 0;
            UNIT2BULK = 0;
            BULK2 = 0;
            UNIT3WEIGHT = 0;
            WEIGHT3 = 0;
            UNIT3BULK = 0;
            BULK3 = 0;

            VAT_INC = 0;
        }
        /// <summary>
        /// Primary key that sqlite-net fills on insert when it is 0.
        /// </summary>
        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }

    }
}
