/*
 * A stock transfer document: a header naming a main and a target warehouse and branch, lines
 * naming a source and destination warehouse, and a STOCKFICHE wrapper pairing one header with its
 * lines. Both constructors set every field to an empty or zero default, including the ID, which
 * sqlite-net then replaces on insert. Lines link to their header through FICHE_ID, which stays 0
 * until the caller assigns the header's ID. Totals start at zero, and nothing here computes them
 * from the lines.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.lorlarixProcess.Stock
{
    public class eTempStockFiche : SoldaVel.EntityMain.lorlarixProcess.Stock.eTempStockFiche
    {
        public eTempStockFiche()
        {
            // Sets the inherited ID through the property below; 0 lets the auto-increment key
            // assign a value on insert.
            ID = 0;
            GUID = "";
            STATUS = 0;
            DORLARIA_REC_REFNO = "";
            DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            DOCUMENTTYPE = 0;
            MAIN_WAREHOUSE_NAME = "";
            MAIN_WAREHOUSE_NUMBER = 0;
            TARGET_WAREHOUSE_NAME = "";
            TARGET_WAREHOUSE_NUMBER = 0;
            SALESMAN_CODE = "";
            SALESMANNAME = "";
            CUSTOMERCODE = "";
            DOCUMENT_SERIAL = "";
            DOCUMENT_NUMBER = 0;
            SPECODE1 = "";
            EXPL1 = "";
            EXPL2 = "";
            // General, discounted and net totals all start at 0 and are filled in by other code.
            GENERAL_TOTAL = 0;

            TOTALDISCOUNTED = 0;
            NET_TOTAL = 0;
            
            MAIN_BRANCH_NR = 0;
            TARGET_BRANCH_NR = 0;
            TRANSFER_ERROR = "";
            FIRM_NR = 0;
        }

        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }
    }
    public class eTempStockLine : SoldaVel.EntityMain.lorlarixProcess.Stock.eTempStockLine
    {
        public eTempStockLine()
        {
            ID = 0;
            // Lines are tied to their header only by this number.
            FICHE_ID = 0;
            PURCHASEORSALES = 0;
            SOURCE_ = 0;
            TRACKTYPE = 0;
            STOCK_CODE = "";
            STOCK_NAME = "";
            UNIT_NAME = "";
            BARCODE = "";
            // Unlike eTempItemLine, a new stock line starts with an amount of 0, not 1.
            AMOUNT = 0;
            PRICE = 0;
            TOTAL = 0;
            LINE_NUMBER = 0;
            DetailForScreen = "";
            LINETYPE = 0;
            SOURCEWAREHOUSENO = 0;
            SOURCE_WAREHOUSENAME = "";
            DESTWAREHOUSENO = 0;
            DEST_WAREHOUSENAME = "";
            AMOUNT = 0;
            PRICE = 0;
            TOTAL = 0;
            LINEEXP = "";
            VATMATRAH = 0;
            LINE_NET = 0;

        }
        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }
    }
    public class STOCKFICHE
    {
        public STOCKFICHE()
        {
            // Both parts start as null, so callers must assign them before use.
            StockFiche = null;
            StockLine = null;
        }
        private eTempStockFiche _StockFiche;
        public eTempStockFiche StockFiche { get { return _StockFiche; } set { _StockFiche = value; } }
        private List<eTempStockLine> _StockLine;
        public List<eTempStockLine> StockLine { get { return _StockLine; } set { _StockLine = value; } }
    }
}
