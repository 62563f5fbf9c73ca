/*
 * Describes one stock card: its identity and names, up to three units with multiples and physical
 * sizes, group and classification codes, VAT values, balances, quantities, a barcode, and optional
 * lists of prices, warehouse balances and customer price histories. Most text getters turn a null
 * field into an empty string, so callers can compare or join them without null checks. A few text
 * getters return null if null was stored. The lists start null and stay null until a caller
 * assigns them, and no member computes its value from another.
 */
using System.Collections.Generic;

namespace SoldaVel.EntityMain.Stock
{
    public class eStockCard
    {
        public eStockCard()
        {
            RECNO = "";
            // Every list starts null rather than empty, so an unassigned list can be told apart
            // from an assigned empty one. Code that reads Price, WarehouseBalance or the customer
            // lists must check for null first.
            Price=null;
            WarehouseBalance = null;
            CustomerLastPrice = null;
            Top10PurchasePrice = null;
            Top10SalesPrice = null;
            PrefferedTop5Customer = null;
            MonthlySalesAmount = null;
            // ID, CURRENCYNUMBER and CARDTYPE start at 0, and the class gives no meaning to any
            // particular number.
            ID = 0;
            CURRENCYNUMBER = 0;
            CARDTYPE = 0;
            CODE = "";
            NAME = "";
            UNIT1NAME = "";
            // Unit multiples start at 0, not 1. For example, a quantity of 5 multiplied by an
            // unset UNIT2MULTIPLE gives 0, so unit conversions need the multiples filled in first.
            UNIT1MULTIPLE = 0;
            UNIT2NAME = "";
            UNIT2MULTIPLE = 0;
            UNIT3NAME = "";
            UNIT3MULTIPLE = 0;
            MAINGROUPCODE = "";
            SUBGROUPCODE = "";
            // pVAT and tVAT are stored as given, and the class applies neither to any price.
            pVAT = 0;
            tVAT = 0;
            MARKCODE = "";
            MODELCODE = "";
            CATEGORYCODE = "";
            SECTORCODE = "";
            REYONCODE = "";
            BALANCE = 0;
            SALESRESERVED = 0;
            PURCHRESERVED = 0;
            // AVAILABLE_BALANCE is stored, not computed. With BALANCE 10 and SALESRESERVED 3 it
            // still reads 0 until a caller sets it, so whoever fills the card must keep it in line
            // with the balance fields.
            AVAILABLE_BALANCE = 0;
            PICTURE = "";
            SHELFCODE = "";
            // The three AMOUNT values start at 1 rather than 0, so a new card already holds a
            // quantity of one in each slot.
            AMOUNT = 1;
            AMOUNT2 = 1;
            AMOUNT3 = 1;
            BARCODE = "";
            SERVICEPRICE = 0;

            UNIT1WEIGHT = 0;
            UNIT1WIDTH = 0;
            UNIT1HEIGHT = 0;
            UNIT1ALTITUDE = 0;
            
            UNIT2WEIGHT = 0;
            UNIT2WIDTH = 0;
            UNIT2HEIGHT = 0;
            UNIT2ALTITUDE = 0;
            
            UNIT3WEIGHT = 0;
            UNIT3WIDTH = 0;
            UNIT3HEIGHT = 0;
            UNIT3ALTITUDE = 0;

            // QUICKAMOUNT starts as the text "0", but its getter maps a later null to "". A card
            // whose QUICKAMOUNT was set to null therefore reads "" rather than "0".
            QUICKAMOUNT = "0";
        }


        /// <summary>
        /// Null until assigned. The getter hands out the stored list instance itself, so changes
        /// made through it show up on this card.
        /// </summary>
        private List<eStockPrice> _Price;
        public List<eStockPrice> Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        private List<eStockBalance> _WarehouseBalance;
        public List<eStockBalance> WarehouseBalance
        {
            get { return _WarehouseBalance; }
            set { _WarehouseBalance = value; }
        }


        /// <summary>
        /// CustomerLastPrice, Top10SalesPrice, Top10PurchasePrice, PrefferedTop5Customer and
        /// MonthlySalesAmount all hold eCustomerLastPrice rows, so each summary uses the same
        /// fields. The counts in the names are not enforced, and a list can hold any number of
        /// rows.
        /// </summary>
        private List<eCustomerLastPrice> _CustomerLastPrice;
        public List<eCustomerLastPrice> CustomerLastPrice
        {
            get { return _CustomerLastPrice; }
            set { _CustomerLastPrice = value; }
        }


        private List<eCustomerLastPrice> _Top10SalesPrice;
        public List<eCustomerLastPrice> Top10SalesPrice
        {
            get { return _Top10SalesPrice; }
            set { _Top10SalesPrice = value; }
        }

        private List<eCustomerLastPrice> _Top10PurchasePrice;
        public List<eCustomerLastPrice> Top10PurchasePrice
        {
            get { return _Top10PurchasePrice; }
            set { _Top10PurchasePrice = value; }
        }

        private List<eCustomerLastPrice> _PrefferedTop5Customer;
        public List<eCustomerLastPrice> PrefferedTop5Customer
        {
            get { return _PrefferedTop5Customer; }
            set { _PrefferedTop5Customer = value; }
        }

        private List<eCustomerLastPrice> _MonthlySalesAmount;
        public List<eCustomerLastPrice> MonthlySalesAmount
        {
            get { return _MonthlySalesAmount; }
            set { _MonthlySalesAmount = value; }
        }
        


        /// <summary>
        /// RECNO is text, unlike the integer ID, and its getter returns null if null was stored
        /// instead of mapping it to "".
        /// </summary>
        private string _RECNO;
        public string RECNO
        {
            get { return _RECNO; }
            set { _RECNO = value; }
        }

        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private int _CARDTYPE;
        public int CARDTYPE
        {
            get { return _CARDTYPE; }
            set { _CARDTYPE = value; }
        }

        /// <summary>
        /// This getter, like the other null-guarded ones, returns "" for a null field without
        /// writing to the field, so the stored value stays null.
        /// </summary>
        private string _CODE;
        public string CODE
        {
            get { return (_CODE == null ? "" : _CODE); }
            set { _CODE = value; }
        }

        private string _NAME;
        public string NAME
        {
            get { return (_NAME == null ? "" : _NAME); }
            set { _NAME = value; }
        }

        private int _CURRENCYNUMBER;
        public int CURRENCYNUMBER
        {
            get { return _CURRENCYNUMBER; }
            set { _CURRENCYNUMBER = value; }
        }

        private string _UNIT1NAME;
        public string UNIT1NAME
        {
            get { return (_UNIT1NAME == null ? "" : _UNIT1NAME); }
            set { _UNIT1NAME = value; }
        }

        private double _UNIT1MULTIPLE;
        public double UNIT1MULTIPLE
        {
            get { return _UNIT1MULTIPLE; }
            set { _UNIT1MULTIPLE = value; }
        }

        private string _UNIT2NAME;
        public string UNIT2NAME
        {
            get { return (_UNIT2NAME == null ? "" : _UNIT2NAME); }
            set { _UNIT2NAME = value; }
        }

        private double _UNIT2MULTIPLE;
        public double UNIT2MULTIPLE
        {
            get { return _UNIT2MULTIPLE; }
            set { _UNIT2MULTIPLE = value; }
        }

        private string _UNIT3NAME;
        public string UNIT3NAME
        {
            get { return (_UNIT3NAME == null ? "" : _UNIT3NAME); }
            set { _UNIT3NAME = value; }
        }

        private double _UNIT3MULTIPLE;
        public double UNIT3MULTIPLE
        {
            get { return _UNIT3MULTIPLE; }
            set { _UNIT3MULTIPLE = value; }
        }

        private string _MAINGROUPCODE;
        public string MAINGROUPCODE
        {
            get { return (_MAINGROUPCODE == null ? "" : _MAINGROUPCODE); }
            set { _MAINGROUPCODE = value; }
        }

        private string _SUBGROUPCODE;
        public string SUBGROUPCODE
        {
            get { return (_SUBGROUPCODE == null ? "" : _SUBGROUPCODE); }
            set { _SUBGROUPCODE = value; }
        }

        private double _pVAT;
        public double pVAT
        {
            get { return _pVAT; }
            set { _pVAT = value; }
        }

        private double _tVAT;
        public double tVAT
        {
            get { return _tVAT; }
            set { _tVAT = value; }
        }

        /// <summary>
        /// MARKCODE and MODELCODE, like RECNO and PICTURE, have no null guard, so assigning null
        /// makes the getter return null.
        /// </summary>
        private string _MARKCODE;
        public string MARKCODE
        {
            get { return _MARKCODE; }
            set { _MARKCODE = value; }
        }

        private string _MODELCODE;
        public string MODELCODE
        {
            get { return _MODELCODE; }
            set { _MODELCODE = value; }
        }

        private string _CATEGORYCODE;
        public string CATEGORYCODE
        {
            get { return (_CATEGORYCODE == null ? "" : _CATEGORYCODE); }
            set { _CATEGORYCODE = value; }
        }

        private string _SECTORCODE;
        public string SECTORCODE
        {
            get { return (_SECTORCODE == null ? "" : _SECTORCODE); }
            set { _SECTORCODE = value; }
        }

        private string _REYONCODE;
        public string REYONCODE
        {
            get { return (_REYONCODE == null ? "" : _REYONCODE); }
            set { _REYONCODE = value; }
        }


        /// <summary>
        /// BALANCE, SALESRESERVED and PURCHRESERVED are card-level figures held apart from
        /// WarehouseBalance, and nothing here adds up the warehouse rows into them.
        /// </summary>
        private double _BALANCE;
        public double BALANCE
        {
            get { return _BALANCE; }
            set { _BALANCE = value; }
        }


        private double _SALESRESERVED;
        public double SALESRESERVED
        {
            get { return _SALESRESERVED; }
            set { _SALESRESERVED = value; }
        }


        private double _PURCHRESERVED;
        public double PURCHRESERVED
        {
            get { return _PURCHRESERVED; }
            set { _PURCHRESERVED = value; }
        }

        private double _AVAILABLE_BALANCE;
        public double AVAILABLE_BALANCE
        {
            get { return _AVAILABLE_BALANCE; }
            set { _AVAILABLE_BALANCE = value; }
        }

        

        /// <summary>
        /// PICTURE is a string with no null guard, and the class neither loads nor checks what it
        /// refers to.
        /// </summary>
        private string _PICTURE;
        public string PICTURE
        {
            get { return _PICTURE; }
            set { _PICTURE = value; }
        }

        private string _SHELFCODE;
        public string SHELFCODE
        {
            get { return (_SHELFCODE == null ? "" : _SHELFCODE); }
            set { _SHELFCODE = value; }
        }
        
        private double _AMOUNT;
        public double AMOUNT
        {
            get { return _AMOUNT; }
            set { _AMOUNT = value; }
        }

        private double _AMOUNT2;
        public double AMOUNT2
        {
            get { return _AMOUNT2; }
            set { _AMOUNT2 = value; }
        }

        private double _AMOUNT3;
        public double AMOUNT3
        {
            get { return _AMOUNT3; }
            set { _AMOUNT3 = value; }
        }     
        
        /// <summary>
        /// BARCODE holds a single string, and no code here links it to eStockBarcode rows.
        /// </summary>
        private string _BARCODE;
        public string BARCODE
        {
            get { return (_BARCODE == null ? "" : _BARCODE); }
            set { _BARCODE = value; }
        }


        /// <summary>
        /// SERVICEPRICE is stored separately from the Price list and is not derived from it.
        /// </summary>
        private double _SERVICEPRICE;
        public double SERVICEPRICE
        {
            get { return _SERVICEPRICE; }
            set { _SERVICEPRICE = value; }
        }
              
        /// <summary>
        /// Each of the three units has its own weight, width, height and altitude, all starting at
        /// 0. Nothing converts one unit's sizes into another's using the multiples.
        /// </summary>
        private double _UNIT1WEIGHT;
        public double UNIT1WEIGHT
        {
            get { return _UNIT1WEIGHT; }
            set { _UNIT1WEIGHT = value; }
        }

        private double _UNIT1WIDTH;
        public double UNIT1WIDTH
        {
            get { return _UNIT1WIDTH; }
            set { _UNIT1WIDTH = value; }
        }

        private double _UNIT1HEIGHT;
        public double UNIT1HEIGHT
        {
            get { return _UNIT1HEIGHT; }
            set { _UNIT1HEIGHT = value; }
        }

        private double _UNIT1ALTITUDE;
        public double UNIT1ALTITUDE
        {
            get { return _UNIT1ALTITUDE; }
            set { _UNIT1ALTITUDE = value; }
        }

        private double _UNIT2WEIGHT;
        public double UNIT2WEIGHT
        {
            get { return _UNIT2WEIGHT; }
            set { _UNIT2WEIGHT = value; }
        }

        private double _UNIT2WIDTH;
        public double UNIT2WIDTH
        {
            get { return _UNIT2WIDTH; }
            set { _UNIT2WIDTH = value; }
        }

        private double _UNIT2HEIGHT;
        public double UNIT2HEIGHT
        {
            get { return _UNIT2HEIGHT; }
            set { _UNIT2HEIGHT = value; }
        }

        private double _UNIT2ALTITUDE;
        public double UNIT2ALTITUDE
        {
            get { return _UNIT2ALTITUDE; }
            set { _UNIT2ALTITUDE = value; }
        }

        private double _UNIT3WEIGHT;
        public double UNIT3WEIGHT
        {
            get { return _UNIT3WEIGHT; }
            set { _UNIT3WEIGHT = value; }
        }

        private double _UNIT3WIDTH;
        public double UNIT3WIDTH
        {
            get { return _UNIT3WIDTH; }
            set { _UNIT3WIDTH = value; }
        }

        private double _UNIT3HEIGHT;
        public double UNIT3HEIGHT
        {
            get { return _UNIT3HEIGHT; }
            set { _UNIT3HEIGHT = value; }
        }

        private double _UNIT3ALTITUDE;
        public double UNIT3ALTITUDE
        {
            get { return _UNIT3ALTITUDE; }
            set { _UNIT3ALTITUDE = value; }
        }


        private string _QUICKAMOUNT;
        public string QUICKAMOUNT
        {
            get { return (_QUICKAMOUNT == null ? "" : _QUICKAMOUNT); }
            set { _QUICKAMOUNT = value; }
        }

        
    }
}
