/*
 * Carries a set of option values: text codes and group names, a record number, warehouse, module,
 * price-list, line-type and page numbers, and several boolean switches. The constructor gives
 * every property a value, with PriceListNo and LineType starting at 1 and the other numbers at 0.
 * Its text properties follow four null policies. Some replace a null field with "" on read.
 * CustomerCode does the same for blank text. SubGroup and RecNo return "" but leave the field
 * null. CustomerDiscountCode returns whatever was stored.
 */
using SoldaVel.EntityMain.Common.Company;

namespace SoldaVel.EntityMain.Stock
{
   public class eStockCardSP
   {
       private string _RecNo;
       private eCompanyInfo _Company;
       private string _Code;
       private string _Code2;
       private string _Name;
       private string _MainGroup;
       private string _SubGroup;
       private string _CustomerCode;
       /// <summary>
       /// The boolean switches all default to false in the constructor. None of them depends on
       /// another inside this type.
       /// </summary>
       private bool _isDetailPage;
       private int _ActiveModule;
       private int _SalesOrPurchase;
       private int _WarehouseNumber;
       private bool _CombineSameCode;
       private string _BarcodeCode;
       private int _PriceListNo;
       private int _LineType;
       private bool _GetStockPicture;
       private bool _UseSalesCondition;
       private bool _ForReport;
       private string _ShelfArea;
       private bool _ShowSalesPriceInCardList;
       private int _RespCenterPriceListNo;
       private int _CustomerPriceListNo;
       private string _CustomerDiscountCode;
       private int _PageSource;
       private int _NormalOrReturn;

       /// <summary>
       /// Properties are assigned in a different order from their declarations. No setter here
       /// depends on another, so the order changes nothing.
       /// </summary>
       public eStockCardSP()
       {
           RecNo = "";
           isDetailPage = false;
           WarehouseNumber = 0;
           ActiveModule = 0;
           Code = "";
           Code2 = "";
           Name = "";
           MainGroup = "";
           SubGroup = "";
           SalesOrPurchase = 0;
           CustomerCode = "";
           CombineSameCode = false;
           BarcodeCode = "";
           // PriceListNo and LineType default to 1 rather than 0. A caller that leaves them alone
           // sends 1, not an unset marker.
           PriceListNo = 1;
           LineType = 1;
           GetStockPicture = false;
           UseSalesCondition = false;
           ForReport = false;
           ShelfArea = "";
           ShowSalesPriceInCardList = false;
           RespCenterPriceListNo = 0;
           CustomerPriceListNo = 0;
           CustomerDiscountCode = "";
           PageSource = 0;
           NormalOrReturn = 0;
       }

       /// <summary>
       /// A null field is overwritten with "" on the first read. After any read the field stays
       /// non-null until a setter stores null again, so this getter changes state as well as
       /// returning it.
       /// </summary>
       public string Code
       {
           get
           {
               if (_Code == null)
               {
                   _Code = "";
               }
               return _Code;
           }
           set
           {
               _Code = value;
           }
       }

       public string Code2
       {
           get
           {
               if (_Code2 == null)
               {
                   _Code2 = "";
               }
               return _Code2;
           }
           set
           {
               _Code2 = value;
           }
       }

       public string Name
       {
           get
           {
               if (_Name == null)
               {
                   _Name = "";
               }
               return _Name;
           }
           set
           {
               _Name = value;
           }
       }

       public string MainGroup
       {
           get
           {
               if (_MainGroup == null)
               {
                   _MainGroup = "";
               }
               return _MainGroup;
           }
           set
           {
               _MainGroup = value;
           }
       }

       /// <summary>
       /// Uses IsNullOrWhiteSpace, not a plain null check. A stored value of three spaces or a tab
       /// is replaced by "" on read, so both the result and the field become "". A code such as "
       /// A1", which has other text, is kept unchanged.
       /// </summary>
       public string CustomerCode
       {
           get
           {
               if (string.IsNullOrWhiteSpace(_CustomerCode))
               {
                   _CustomerCode = "";
               }
               return _CustomerCode;
           }
           set
           {
               _CustomerCode = value;
           }
       }

       public bool isDetailPage
       {
           get
           {
               return _isDetailPage;
           }
           set
           {
               _isDetailPage = value;
           }
       }

       public int ActiveModule
       {
           get
           {
               return _ActiveModule;
           }
           set
           {
               _ActiveModule = value;
           }
       }

       public int SalesOrPurchase
       {
           get
           {
               return _SalesOrPurchase;
           }
           set
           {
               _SalesOrPurchase = value;
           }
       }

       /// <summary>
       /// Defaults to 0 with no range check, so any int, including a negative one, is stored.
       /// </summary>
       public int WarehouseNumber
       {
           get
           {
               return _WarehouseNumber;
           }
           set
           {
               _WarehouseNumber = value;
           }
       }

       public bool CombineSameCode
       {
           get
           {
               return _CombineSameCode;
           }
           set
           {
               _CombineSameCode = value;
           }
       }

       public string BarcodeCode
       {
           get
           {
               if (_BarcodeCode == null)
               {
                   _BarcodeCode = "";
               }
               return _BarcodeCode;
           }
           set
           {
               _BarcodeCode = value;
           }
       }

       public int PriceListNo
       {
           get
           {
               return _PriceListNo;
           }
           set
           {
               _PriceListNo = value;
           }
       }

       public int LineType
       {
           get
           {
               return _LineType;
           }
           set
           {
               _LineType = value;
           }
       }

       public bool GetStockPicture
       {
           get
           {
               return _GetStockPicture;
           }
           set
           {
               _GetStockPicture = value;
           }
       }

       public bool UseSalesCondition
       {
           get
           {
               return _UseSalesCondition;
           }
           set
           {
               _UseSalesCondition = value;
           }
       }

       public bool ForReport
       {
           get
           {
               return _ForReport;
           }
           set
           {
               _ForReport = value;
           }
       }

       public string ShelfArea
       {
           get
           {
               if (_ShelfArea == null)
               {
                   _ShelfArea = "";
               }
               return _ShelfArea;
           }
           set
           {
               _ShelfArea = value;
           }
       }

       public bool ShowSalesPriceInCardList
       {
           get
           {
               return _ShowSalesPriceInCardList;
           }
           set
           {
               _ShowSalesPriceInCardList = value;
           }
       }

       /// <summary>
       /// Returns "" for a null field without writing it back, unlike MainGroup above. The field
       /// stays null, and the check repeats on every read.
       /// </summary>
       public string SubGroup
       {
           get
           {
               if (_SubGroup != null)
               {
                   return _SubGroup;
               }
               return "";
           }
           set
           {
               _SubGroup = value;
           }
       }

       /// <summary>
       /// Held as a string, not a number, and uses the same read-only null substitution as
       /// SubGroup.
       /// </summary>
       public string RecNo
       {
           get
           {
               if (_RecNo != null)
               {
                   return _RecNo;
               }
               return "";
           }
           set
           {
               _RecNo = value;
           }
       }

       /// <summary>
       /// There are three price-list numbers: PriceListNo defaulting to 1, and this one and
       /// CustomerPriceListNo defaulting to 0. None is derived from another here, so each must be
       /// set on its own.
       /// </summary>
       public int RespCenterPriceListNo
       {
           get
           {
               return _RespCenterPriceListNo;
           }
           set
           {
               _RespCenterPriceListNo = value;
           }
       }

       public int CustomerPriceListNo
       {
           get
           {
               return _CustomerPriceListNo;
           }
           set
           {
               _CustomerPriceListNo = value;
           }
       }

       /// <summary>
       /// No null guard. The value starts as "" from the constructor but reads back as null if null
       /// is assigned, unlike CustomerCode.
       /// </summary>
       public string CustomerDiscountCode
       {
           get
           {
               return _CustomerDiscountCode;
           }
           set
           {
               _CustomerDiscountCode = value;
           }
       }

       public int PageSource
       {
           get
           {
               return _PageSource;
           }
           set
           {
               _PageSource = value;
           }
       }

       /// <summary>
       /// PageSource and NormalOrReturn are plain ints defaulting to 0. This type does not limit
       /// which values they may take.
       /// </summary>
       public int NormalOrReturn
       {
           get
           {
               return _NormalOrReturn;
           }
           set
           {
               _NormalOrReturn = value;
           }
       }
   }
}
