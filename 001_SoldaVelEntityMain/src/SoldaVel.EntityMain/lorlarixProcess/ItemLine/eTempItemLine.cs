/*
 * Holds the working values of one item line as settable properties, and computes nothing from
 * them. The constructor gives every property a starting value: empty strings, zero for most
 * numbers, and one for the quantity and the currency rates. The currency code starts as "TL", and
 * the delivery date starts as today's local date. The string accessors handle a stored null in
 * three different ways, as the comments on them describe. No setter checks its input or updates
 * any other property. Totals, discounts, VAT and weights are therefore only as consistent as the
 * caller keeps them.
 */
using System;
 
namespace SoldaVel.EntityMain.lorlarixProcess.ItemLine
{
    public class eTempItemLine
    {
        /// <summary>
        /// The backing fields are touched only through the accessors below. No field is derived
        /// from another inside this class, so changing one never changes another.
        /// </summary>
        private int _FICHE_ID;
        private string _ORDER_LINE_RECNO;
        private Int32 _PURCHASEORSALES;
        private Int32 _SOURCE_;

        private Int32 _LINE_NUMBER;
        private string _STOCK_CODE;
        private string _STOCK_NAME;
        private Int32 _STOCK_CURRENCYNUMBER;
        private Double _STOCK_CURRENCYCURR;
        private string _BARCODE;
        private Int32 _LINETYPE;
        private Int32 _WAREHOUSENO;
        private string _WAREHOUSENAME;
        private Double _AMOUNT;
        private Double _AMOUNT2;
        private Double _AMOUNT2CALCULATED;
        private Double _AMOUNT3;
        private Double _AMOUNT3CALCULATED;
        private Double _PRICE;
        private Double _TOTAL;
        private string _LINEEXP;
        private string _UNIT_NAME;

        private string _UNIT_NAME2;
        private Double _UNIT2MULTIPLE;
        
        private string _UNIT_NAME3;
        private Double _UNIT3MULTIPLE;
        
        /// <summary>
        /// The six rate fields and the six discount total fields are separate stored values.
        /// Setting a rate does not recompute its total here.
        /// </summary>
        private Double _DISC1_RATE;
        private Double _DISC2_RATE;
        private Double _DISC3_RATE;
        private Double _DISC4_RATE;
        private Double _DISC5_RATE;
        private Double _DISC6_RATE;

        private Double _DISC1_TOTAL;
        private Double _DISC2_TOTAL;
        private Double _DISC3_TOTAL;
        private Double _DISC4_TOTAL;
        private Double _DISC5_TOTAL;
        private Double _DISC6_TOTAL;
        /// <summary>
        /// This is not the sum of DISC1_TOTAL to DISC6_TOTAL. It keeps whatever the caller last
        /// assigned, so the caller must set it after changing any single discount.
        /// </summary>
        private Double _DISC_TOTAL;

        private Double _VAT;
        private Double _VATAMNT;
        private Double _VATMATRAH;
        private Double _NET_PRICE;
       
        private Double _NET_TOTAL;
        private Double _LINE_TOTAL;

        
        
        /// <summary>
        /// The delivery date is held as text rather than as a DateTime. Anyone reading it must
        /// parse it, and nothing here checks its format after construction.
        /// </summary>
        private string _DELIVERY_DATE;
        private Double _CURRENCYCURR;
        private Double _CURRENCYTOTAL;
        private Double _CURRENCYPRICE;
        private Int32 _CURRENCYNO;
        private string _CURRENCYCODE;
        private Double _ALTCURRENCYCURR;
        private Int32 _ALTCURRENCYNO;
        private Double _AMOUNT_TOBE_DELIVERED;
        private Double _SHIPPED_AMOUNT;
        private Double _REMAINED_AMOUNT;
        private string _SHELFCODE;
        private string _SALESMAN_CODE;
        private string _SALESMAN_NAME;
        private string _DetailForScreen;
        private Int32 _isCONFIRMED;
        private string _CLOSEREASON;

        private Double _UNIT1WEIGHT;
        private Double _WEIGHT;
        private Double _UNIT1BULK;
        private Double _BULK;
        private Double _UNIT2WEIGHT;
        private Double _WEIGHT2;
        private Double _UNIT2BULK;
        private Double _BULK2;
        private Double _UNIT3WEIGHT;
        private Double _WEIGHT3;
        private Double _UNIT3BULK;
        private Double _BULK3;
        private Int32 _VAT_INC;
        /// <summary>
        /// Sets every property through its accessor so that a new line starts out filled in. Most
        /// values start at zero or "", and the quantity and rates start at one. UNIT3MULTIPLE is
        /// the only property not assigned here, so it keeps the field default of 0, the same as
        /// UNIT2MULTIPLE.
        /// </summary>
        public eTempItemLine()
        {
            ORDER_LINE_RECNO = "";
            FICHE_ID = 0;
            PURCHASEORSALES = 0;
            SOURCE_ = 0;
            

            STOCK_CODE = "";
            STOCK_NAME = "";
            STOCK_CURRENCYNUMBER = 0;
            // The stock currency rate starts at 1 rather than 0. Multiplying or dividing by it
            // therefore leaves a value unchanged, and dividing by it does not fail before a real
            // rate is set.
            STOCK_CURRENCYCURR = 1;
            UNIT_NAME = "";
            UNIT_NAME2 = "";
            UNIT_NAME3 = "";
            BARCODE = "";
            // A new line starts with a quantity of one at a price of zero. TOTAL starts at 0 and
            // is not computed from AMOUNT times PRICE, so 3 units at 10.0 still give a TOTAL of 0
            // until it is assigned.
            AMOUNT = 1;
            PRICE = 0;
            TOTAL = 0;
            DISC1_RATE = 0;
            DISC2_RATE = 0;
            DISC3_RATE = 0;
            DISC4_RATE = 0;
            DISC5_RATE = 0;
            DISC6_RATE = 0;
            DISC1_TOTAL = 0;
            DISC2_TOTAL = 0;
            DISC3_TOTAL = 0;
            DISC4_TOTAL = 0;
            DISC5_TOTAL = 0;
            DISC6_TOTAL = 0;
            DISC_TOTAL = 0;
            LINE_TOTAL = 0;
            LINE_NUMBER = 0;
            NET_TOTAL = 0;
            NET_PRICE = 0;
            // Reads the local clock, drops the time part with Date, and formats the result as
            // year-month-day text. Two lines built on the same local day therefore get the same
            // string, whatever the hour.
            DateTime DTDeliveryDate = System.DateTime.Now;
            DTDeliveryDate = DTDeliveryDate.Date;
            DELIVERY_DATE = DTDeliveryDate.ToString("yyyy-MM-dd");
            DetailForScreen = "";
            LINETYPE = 0;
            WAREHOUSENAME = "";
            WAREHOUSENO = 0;
            AMOUNT2= 0;
            AMOUNT2CALCULATED = 0;
            AMOUNT3 = 0;
            AMOUNT3CALCULATED = 0;
            LINEEXP = "";
            // UNIT2MULTIPLE starts at zero. Any conversion that multiplies AMOUNT by it gives 0
            // until the caller supplies a real multiple.
            UNIT2MULTIPLE= 0;
            VAT = 0;
            VATAMNT = 0;
            VATMATRAH = 0;
            CURRENCYPRICE = 0;
            // The line currency rate and the alternate currency rate both start at 1, for the same
            // reason as STOCK_CURRENCYCURR. ALTCURRENCYNO starts at 1 while CURRENCYNO starts at
            // 0.
            CURRENCYCURR = 1;
            CURRENCYNO = 0;
            // The currency code is set on its own and is not linked to CURRENCYNO. Changing the
            // number later leaves this text as "TL" unless the caller also sets it.
            CURRENCYCODE = "TL";
            CURRENCYTOTAL = 0;
            ALTCURRENCYCURR = 1;
            ALTCURRENCYNO = 1;
            SHELFCODE = "";
            SALESMAN_CODE = "";
            SALESMAN_NAME = "";
            AMOUNT_TOBE_DELIVERED = 0;
            REMAINED_AMOUNT = 0;
            SHIPPED_AMOUNT = 0;
            // The confirmed state is an Int32 rather than a bool. It starts at 0, and this class
            // gives no meaning to other values.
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
        #region Accessors
        public int FICHE_ID
        {
            get { return _FICHE_ID; }
            set { _FICHE_ID = value; }
        }
        /// <summary>
        /// Returns "" in place of a stored null but leaves the field null, so every read repeats
        /// the check.
        /// </summary>
        public string ORDER_LINE_RECNO
        {
            get { if(_ORDER_LINE_RECNO != null) return _ORDER_LINE_RECNO; return "";}
            set { _ORDER_LINE_RECNO=value; }
        }
        public Int32 PURCHASEORSALES
        {
            get { return _PURCHASEORSALES; }
            set { _PURCHASEORSALES=value; }
        }
       public Int32 SOURCE_
        {
            get { return _SOURCE_; }
            set { _SOURCE_=value; }
       }
       public Int32 LINE_NUMBER
       {
           get { return _LINE_NUMBER; }
           set { _LINE_NUMBER = value; }
       }
       public string STOCK_CODE
       {
           // This getter writes "" back into the field the first time it finds null. From then on
           // the field itself holds "", so the first read changes the object's state. BARCODE,
           // WAREHOUSENAME, the unit names and DetailForScreen behave the same way.
           get { if (_STOCK_CODE == null) _STOCK_CODE = ""; return _STOCK_CODE; }
           set { _STOCK_CODE = value; }
       }
       public string STOCK_NAME
       {
           get { if (_STOCK_NAME == null) _STOCK_NAME = "";return _STOCK_NAME; }
           set { _STOCK_NAME = value; }
       }
       public Int32 STOCK_CURRENCYNUMBER
       {
           get { return _STOCK_CURRENCYNUMBER; }
           set { _STOCK_CURRENCYNUMBER = value; }
       }
       public Double STOCK_CURRENCYCURR
       {
           get { return _STOCK_CURRENCYCURR; }
           set { _STOCK_CURRENCYCURR = value; }
       }
       public string BARCODE
       {
           get { if (_BARCODE == null) _BARCODE = ""; return _BARCODE; }
           set { _BARCODE = value; }
       }
       public Int32 LINETYPE
       {
           get { return _LINETYPE; }
           set { _LINETYPE = value; }
       }
       public Int32 WAREHOUSENO
       {
           get { return _WAREHOUSENO; }
           set { _WAREHOUSENO = value; }
       }
       public string WAREHOUSENAME
       {
           get { if (_WAREHOUSENAME == null) _WAREHOUSENAME = ""; return _WAREHOUSENAME; }
           set { _WAREHOUSENAME = value; }
       }
       /// <summary>
       /// Any double is accepted, including zero, negative values and NaN. Any range rule must be
       /// enforced by the code that sets it.
       /// </summary>
       public Double AMOUNT
       {
           get { return _AMOUNT; }
           set { _AMOUNT = value; }
       }
       public Double AMOUNT2
       {
           get { return _AMOUNT2; }
           set { _AMOUNT2 = value; }
       }
       public Double AMOUNT2CALCULATED
       {
           get { return _AMOUNT2CALCULATED; }
           set { _AMOUNT2CALCULATED = value; }
       }
       public Double AMOUNT3
       {
           get { return _AMOUNT3; }
           set { _AMOUNT3 = value; }
       }
       public Double AMOUNT3CALCULATED
       {
           get { return _AMOUNT3CALCULATED; }
           set { _AMOUNT3CALCULATED = value; }
       }
       public Double PRICE
       {
           get { return _PRICE; }
           set { _PRICE = value; }
       }
       /// <summary>
       /// A plain stored value. It does not follow changes to AMOUNT, PRICE or the discount fields.
       /// </summary>
       public Double TOTAL
       {
           get { return _TOTAL; }
           set { _TOTAL = value; }
       }
       public string LINEEXP
       {
           get
           {
               // Like ORDER_LINE_RECNO, this substitutes "" on read without storing it, so the
               // field can stay null.
               if (_LINEEXP != null)
                   return _LINEEXP;
               else
                   return "";
           }
           set { _LINEEXP = value; }
       }
       public string UNIT_NAME
       {
           get { if (_UNIT_NAME == null) _UNIT_NAME = ""; return _UNIT_NAME; }
           set { _UNIT_NAME = value; }
       }
       public string UNIT_NAME2
       {
           get { if (_UNIT_NAME2 == null) _UNIT_NAME2 = ""; return _UNIT_NAME2; }
           set { _UNIT_NAME2 = value; }
       }
       public Double UNIT2MULTIPLE
       {
           get { return _UNIT2MULTIPLE; }
           set { _UNIT2MULTIPLE = value; }
       }
       public string UNIT_NAME3
       {
           get { if (_UNIT_NAME3 == null) _UNIT_NAME3 = ""; return _UNIT_NAME3; }
           set { _UNIT_NAME3 = value; }
       }
       public Double UNIT3MULTIPLE
       {
           get { return _UNIT3MULTIPLE; }
           set { _UNIT3MULTIPLE = value; }
       }
       public Double DISC1_RATE
       {
           get { return _DISC1_RATE; }
           set { _DISC1_RATE = value; }
       }
       public Double DISC2_RATE
       {
           get { return _DISC2_RATE; }
           set { _DISC2_RATE = value; }
       }
       public Double DISC3_RATE
       {
           get { return _DISC3_RATE; }
           set { _DISC3_RATE = value; }
       }
       public Double DISC4_RATE
       {
           get { return _DISC4_RATE; }
           set { _DISC4_RATE = value; }
       }
       public Double DISC5_RATE
       {
           get { return _DISC5_RATE; }
           set { _DISC5_RATE = value; }
       }
       public Double DISC6_RATE
       {
           get { return _DISC6_RATE; }
           set { _DISC6_RATE = value; }
       }
       public Double DISC1_TOTAL
       {
           get { return _DISC1_TOTAL; }
           set { _DISC1_TOTAL = value; }
       }
       public Double DISC2_TOTAL
       {
           get { return _DISC2_TOTAL; }
           set { _DISC2_TOTAL = value; }
       }
       public Double DISC3_TOTAL
       {
           get { return _DISC3_TOTAL; }
           set { _DISC3_TOTAL = value; }
       }
       public Double DISC4_TOTAL
       {
           get { return _DISC4_TOTAL; }
           set { _DISC4_TOTAL = value; }
       }
       public Double DISC5_TOTAL
       {
           get { return _DISC5_TOTAL; }
           set { _DISC5_TOTAL = value; }
       }
       public Double DISC6_TOTAL
       {
           get { return _DISC6_TOTAL; }
           set { _DISC6_TOTAL = value; }
       }
       /// <summary>
       /// Read it only after the caller has set it, because it is not kept in step with the six
       /// individual discount totals.
       /// </summary>
       public Double DISC_TOTAL
       {
           get { return _DISC_TOTAL; }
           set { _DISC_TOTAL = value; }
       }
       public Double VAT
       {
           get { return _VAT; }
           set { _VAT = value; }
       }
       public Double VATAMNT
       {
           get { return _VATAMNT; }
           set { _VATAMNT = value; }
       }
       public Double VATMATRAH
       {
           get { return _VATMATRAH; }
           set { _VATMATRAH = value; }
       }
       public Double NET_PRICE
       {
           get { return _NET_PRICE; }
           set { _NET_PRICE = value; }
       }
       public Double NET_TOTAL
       {
           get { return _NET_TOTAL; }
           set { _NET_TOTAL = value; }
       }
       public Double LINE_TOTAL
       {
           get { return _LINE_TOTAL; }
           set { _LINE_TOTAL = value; }
       }
       public string DELIVERY_DATE
       {
           // This getter has no null guard. After DELIVERY_DATE is assigned null it returns null,
           // unlike the guarded string properties.
           get { return _DELIVERY_DATE; }
           set { _DELIVERY_DATE = value; }
       }
       public Double CURRENCYCURR
       {
           get { return _CURRENCYCURR; }
           set { _CURRENCYCURR = value; }
       }
       public Double CURRENCYTOTAL
       {
           get { return _CURRENCYTOTAL; }
           set { _CURRENCYTOTAL = value; }
       }
       public Double CURRENCYPRICE
       {
           get { return _CURRENCYPRICE; }
           set { _CURRENCYPRICE = value; }
       }
       public Int32 CURRENCYNO
       {
           get { return _CURRENCYNO; }
           set { _CURRENCYNO = value; }
       }
       public string CURRENCYCODE
       {
           // This can return null if it was assigned null, because the getter does not substitute
           // "".
           get { return _CURRENCYCODE; }
           set { _CURRENCYCODE = value; }
       }
       public Double ALTCURRENCYCURR
       {
           get { return _ALTCURRENCYCURR; }
           set { _ALTCURRENCYCURR = value; }
       }
       public Int32 ALTCURRENCYNO
       {
           get { return _ALTCURRENCYNO; }
           set { _ALTCURRENCYNO = value; }
       }
       /// <summary>
       /// The to-be-delivered, shipped and remaining quantities are independent fields.
       /// REMAINED_AMOUNT is not computed as the difference of the other two.
       /// </summary>
       public Double AMOUNT_TOBE_DELIVERED
       {
           get { return _AMOUNT_TOBE_DELIVERED; }
           set { _AMOUNT_TOBE_DELIVERED = value; }
       }
       public Double SHIPPED_AMOUNT
       {
           get { return _SHIPPED_AMOUNT; }
           set { _SHIPPED_AMOUNT = value; }
       }
       public Double REMAINED_AMOUNT
       {
           get { return _REMAINED_AMOUNT; }
           set { _REMAINED_AMOUNT = value; }
       }
       public string SHELFCODE
       {
           // SHELFCODE and SALESMAN_CODE have no null guard. They return exactly what was last
           // assigned, including null.
           get { return _SHELFCODE; }
           set { _SHELFCODE = value; }
       }
       public string SALESMAN_CODE
       {
           get { return _SALESMAN_CODE; }
           set { _SALESMAN_CODE = value; }
       }
       public string SALESMAN_NAME
       {
           // Returns "" for a null field without storing it, so the field keeps the null.
           get { if (_SALESMAN_NAME != null) return _SALESMAN_NAME; else  return "";}
           set { _SALESMAN_NAME = value; }
       }
       public string DetailForScreen
       {
           // Stores "" on the first null read, the same way STOCK_CODE does.
           get { if (_DetailForScreen == null) _DetailForScreen = ""; return _DetailForScreen; }
           set { _DetailForScreen = value; }
       }
       public Int32 isCONFIRMED
       {
           get { return _isCONFIRMED; }
           set { _isCONFIRMED = value; }
       }
       public string CLOSEREASON
       {
           // Returns "" for a null field without storing it, like SALESMAN_NAME.
           get { if (_CLOSEREASON != null) return _CLOSEREASON; else return ""; }
           set { _CLOSEREASON = value; }
       }
       /// <summary>
       /// The per-unit weights and bulks and the line weights and bulks are set separately for each
       /// of the three units. WEIGHT is not computed here from UNIT1WEIGHT and AMOUNT, and the
       /// second and third units work the same way.
       /// </summary>
       public Double UNIT1WEIGHT
       {
           get { return _UNIT1WEIGHT; }
           set { _UNIT1WEIGHT = value; }
       }
       public Double WEIGHT
       {
           get { return _WEIGHT; }
           set { _WEIGHT = value; }
       }
       public Double UNIT1BULK
       {
           get { return _UNIT1BULK; }
           set { _UNIT1BULK = value; }
       }
       public Double BULK
       {
           get { return _BULK; }
           set { _BULK = value; }
       }
       public Double UNIT2WEIGHT
       {
           get { return _UNIT2WEIGHT; }
           set { _UNIT2WEIGHT = value; }
       }
       public Double WEIGHT2
       {
           get { return _WEIGHT2; }
           set { _WEIGHT2 = value; }
       }
       public Double UNIT2BULK
       {
           get { return _UNIT2BULK; }
           set { _UNIT2BULK = value; }
       }
       public Double BULK2
       {
           get { return _BULK2; }
           set { _BULK2 = value; }
       }
       public Double UNIT3WEIGHT
       {
           get { return _UNIT3WEIGHT; }
           set { _UNIT3WEIGHT = value; }
       }
       public Double WEIGHT3
       {
           get { return _WEIGHT3; }
           set { _WEIGHT3 = value; }
       }
       public Double UNIT3BULK
       {
           get { return _UNIT3BULK; }
           set { _UNIT3BULK = value; }
       }
       public Double BULK3
       {
           get { return _BULK3; }
           set { _BULK3 = value; }
       }
       public Int32 VAT_INC
       {
           // An Int32 that starts at 0. This class gives no meaning to nonzero values, and no
           // other property here reads it.
           get { return _VAT_INC; }
           set { _VAT_INC = value; }
       }
        #endregion
    }
}
