// Stand-in for the company's SoldaVel server: the tables of each downloadable module (lorlarix, Stock, Customer, Currency, General, Bank, Cash, Rota, Picture).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Common.Department;
using SoldaVel.EntityMain.Common.Discount;
using SoldaVel.EntityMain.Common.Licence;
using SoldaVel.EntityMain.Common.Offer;
using SoldaVel.EntityMain.Common.Order;
using SoldaVel.EntityMain.Common.PayPlan;
using SoldaVel.EntityMain.Common.ProjectCode;
using SoldaVel.EntityMain.Common.ResponsibilityCenter;
using SoldaVel.EntityMain.Common.Specodes;
using SoldaVel.EntityMain.Common.TradeType;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Picture;
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;
using SoldaVel.EntityMain.Printer.Objects.Local;
using SoldaVel.EntityMain.PurchaseCondition;
using SoldaVel.EntityMain.Root_VisitEntity.Visit;
using SoldaVel.EntityMain.SalesCondition;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public static class TransferModules
    {
        public const int ServiceCardType = 2;

        public static readonly Dictionary<string, Action<TransferContext, SQLiteConnection>> Builders = new Dictionary<string, Action<TransferContext, SQLiteConnection>>(StringComparer.OrdinalIgnoreCase)
        {
            ["lorlarix"] = Lorlarix, ["Stock"] = Stock, ["Customer"] = Customer, ["Currency"] = Currency, ["General"] = General,
            ["Bank"] = Bank, ["Cash"] = Cash, ["Rota"] = Rota, ["Picture"] = Picture,
        };

        static void Put<T>(SQLiteConnection db, IEnumerable<T> rows, params string[] index)
        {
            TableWriter.Create(db, typeof(T));
            TableWriter.Insert(db, typeof(T), rows);
            TableWriter.Index(db, typeof(T), index);
        }

        public static byte[] Xml<T>(T item)
        {
            using var ms = new MemoryStream();
            using (var w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) })) new XmlSerializer(typeof(T)).Serialize(w, item);
            return ms.ToArray();
        }

        static void Lorlarix(TransferContext c, SQLiteConnection db)
        {
            Put(db, new List<eDeviceLicence>(), "DeviceIdentifier");
            var users = c.Store.All<eSysUsers>().Select(u => UserBuilder.Build(c.Store, u.Code)).Where(u => u.CompanyID == c.Company.ID).ToList();
            foreach (var u in users)
            {
                u.SysUser.UserPassword = UserBuilder.Encrypt(u.SysUser.UserPassword);
                u.UserContent = Xml(u);
            }
            Put(db, users.Select(u => u.SysUser), "Code");
            Put(db, users.Select(u => new eUser { UserID = u.UserID, CompanyID = u.CompanyID, UserContent = u.UserContent, AllowLogin = true, LoginMessage = "", ProcessType = "" }), "UserID+CompanyID");
            Put(db, c.Store.All<eAuthorization>().Select(a => { a.AuthContent = Xml(a); return a; }), "AuthCode");
            Put(db, c.Store.All<eGeneralSettings>().Take(1).Select(s => { s.Content = Xml(s); return s; }));
            Put(db, c.Store.All<eCompanyInfo>().Where(x => x.ID == c.Company.ID || c.User.AuthorizationDetail?.ChangeCompany == true));
            var branches = c.Store.All<eBranch>().Where(b => b.FIRMNR == c.Company.CompanyNumber).Select(b => b.NAME).ToList();
            string section = c.User.UserDetail.PrinterSection ?? "";
            Put(db, c.Store.All<ePrinter>().Where(p => p.WhCode == section), "WhCode");
            Put(db, c.Store.All<eDesign>().Where(d => d.WhCode == section), "WhCode");
            Put(db, c.Store.All<eBluetoothDesign>().Where(d => branches.Contains(d.BranchCode)).OrderBy(d => d.DesignName).ThenBy(d => d.OrderNumber), "DesignName+BranchCode");
        }

        static void Stock(TransferContext c, SQLiteConnection db)
        {
            var warehouses = c.Store.All<eWareHouse>().Where(w => w.FIRMNR == c.Company.CompanyNumber).ToDictionary(w => w.NR, w => w.NAME);
            var balances = c.Store.All<eStockBalance>().Where(b => warehouses.ContainsKey(b.WAREHOUESE_NR)).ToList();
            balances.ForEach(b => b.WAREHOUSE_NAME = warehouses[b.WAREHOUESE_NR]);
            var barcodes = c.Store.All<eStockBarcode>().OrderBy(b => b.UNITPOINTER).ToList();
            var all = c.Store.All<eStockCard>();
            var cards = all.Where(s => s.CARDTYPE != ServiceCardType).ToList();
            int wh = c.User.UserDetail.Warehouse?.NR ?? 0;
            foreach (var card in cards)
            {
                var own = balances.FirstOrDefault(b => b.STOCKCODE == card.CODE && b.WAREHOUESE_NR == wh) ?? new eStockBalance();
                card.BALANCE = own.BALANCE;
                card.SALESRESERVED = own.SALESRESERVED;
                card.PURCHRESERVED = own.PURCHASERESERVED;
                card.AVAILABLE_BALANCE = own.BALANCE - own.SALESRESERVED;
                card.BARCODE = barcodes.FirstOrDefault(b => b.STOCKCODE == card.CODE)?.BARCODE ?? "";
            }
            Put(db, cards, "CODE", "NAME", "MAINGROUPCODE", "SUBGROUPCODE");
            var lists = PriceLists(c);
            var names = all.ToDictionary(s => s.CODE);
            var prices = c.Store.All<eStockPrice>().Where(p => lists.Contains(p.LISTNO) && names.ContainsKey(p.STOCKCODE)).ToList();
            prices.ForEach(p => { p.STOCKNAME = names[p.STOCKCODE].NAME; if (string.IsNullOrEmpty(p.UNIT1NAME)) p.UNIT1NAME = names[p.STOCKCODE].UNIT1NAME; });
            Put(db, prices, "STOCKCODE+LISTNO", "LISTNO");
            Put(db, balances, "STOCKCODE+WAREHOUESE_NR");
            var customers = new HashSet<string>(c.Customers().Select(x => x.CODE));
            Put(db, c.Store.All<eSalesCondition>().Where(s => customers.Contains(s.CUSTOMERCODE)), "STOCKCODE+CUSTOMERCODE");
            Put(db, c.Store.All<ePurchaseCondition>().Where(s => customers.Contains(s.CUSTOMERCODE)), "STOCKCODE+CUSTOMERCODE");
            Put(db, c.Store.All<eDiscountMatris>(), "DISCSTOCKCODE+DISCCUSTOMERCODE");
        }

        public static HashSet<int> PriceLists(TransferContext c)
        {
            var s = c.Settings;
            var lists = new HashSet<int> { 1, c.User.UserDetail.PriceListNo, s.GeneralPriceNo, s.GeneralPriceNoForPurchase };
            lists.UnionWith(c.Store.All<eResponsibilityCenter>().Select(r => r.PriceListNo));
            lists.UnionWith(c.Customers().Select(x => x.PRICELISTNO));
            lists.Remove(0);
            return lists;
        }

        static void Customer(TransferContext c, SQLiteConnection db)
        {
            var customers = c.Customers();
            var codes = new HashSet<string>(customers.Select(x => x.CODE));
            Put(db, customers, "CODE", "DEFINITION_", "DELEGATECODE", "GROUPCODE", "SECTORCODE", "AREACODE");
            Put(db, c.Store.All<eCustomerAddress>().Where(a => codes.Contains(a.CLIENTCODE)).OrderBy(a => a.CLIENTCODE).ThenBy(a => a.ADDRESSNO), "CLIENTCODE+ADDRESSNO");
            Put(db, c.Store.All<eCustomerAuthorized>().Where(a => codes.Contains(a.CUSTOMERCODE)), "CUSTOMERCODE");
            Put(db, c.Store.All<eSpecodes>().OrderBy(s => s.CODETYPE).ThenBy(s => s.SPECODE), "CODETYPE");
        }

        static void Currency(TransferContext c, SQLiteConnection db)
        {
            Put(db, c.Store.All<eCurrencyCode>().OrderBy(x => x.CURNUMBER), "CURNUMBER", "CURCODE");
            Put(db, c.Store.All<CurrencyRateRow>().Where(r => r.CURVALUE > 0).OrderBy(r => r.CURDATE).ThenBy(r => r.CURNUMBER), "CURNUMBER+CURDATE", "CURCODE+CURDATE");
        }

        static void General(TransferContext c, SQLiteConnection db)
        {
            int firm = c.Company.CompanyNumber;
            Put(db, c.Store.All<eBranch>().Where(b => b.FIRMNR == firm), "FIRMNR");
            Put(db, c.Store.All<eDepartment>().Where(d => d.FIRMNR == firm), "FIRMNR");
            Put(db, c.Store.All<eWareHouse>().Where(w => w.FIRMNR == firm), "FIRMNR+BRANCHNUMBER");
            Put(db, c.Store.All<eStockGroup>(), "MAINGROUP");
            Put(db, c.Store.All<ePayPlan>().OrderBy(p => p.PAYMENTNO));
            Put(db, c.Store.All<eSalesman>(), "CODE");
            Put(db, c.Store.All<ePurchaseman>(), "CODE");
            Put(db, c.Store.All<eVisitType>());
            Put(db, c.Store.All<eVisitDepartment>());
            Put(db, c.Store.All<eProjectCode>());
            Put(db, c.Store.All<eResponsibilityCenter>());
            Put(db, c.Store.All<eTradeType>().OrderBy(t => t.NO));
            Put(db, c.Store.All<eOrderCloseReason>());
            Put(db, c.Store.All<eOfferCloseReason>());
            Put(db, c.Store.All<eStockBarcode>(), "BARCODE", "STOCKCODE");
            var customers = new HashSet<string>(c.Customers().Select(x => x.CODE));
            Put(db, c.Store.All<eCustomerLastPrice>().Where(p => customers.Contains(p.CUSTOMER_CODE)).OrderByDescending(p => p.DATE_), "STOCK_CODE+CUSTOMER_CODE");
            Put(db, c.Store.All<eStockCard>().Where(s => s.CARDTYPE == ServiceCardType), "CODE", "NAME");
        }

        static void Bank(TransferContext c, SQLiteConnection db)
        {
            var codes = TransferContext.Codes(c.User.UserDetail.BankCodes);
            Put(db, c.Store.All<eBankCard>().Where(b => codes.Contains(b.CODE)), "CODE");
        }

        static void Cash(TransferContext c, SQLiteConnection db)
        {
            var codes = TransferContext.Codes(c.User.UserDetail.CashCodes, c.User.UserDetail.DefaultPaymentCash);
            Put(db, c.Store.All<eCashCard>().Where(k => codes.Contains(k.CODE)), "CODE");
        }

        static void Rota(TransferContext c, SQLiteConnection db)
        {
            var sys = c.User.SysUser;
            var plans = c.Store.All<RoutePlan>().Where(p => string.Equals(p.UserCode, sys.Code, StringComparison.OrdinalIgnoreCase)).OrderBy(p => p.OrderNumber).ToList();
            var names = c.Store.All<eCustomerCardDefination>().GroupBy(x => x.CODE).ToDictionary(g => g.Key, g => g.First().DEFINITION_);
            var done = c.Store.All<RouteCompletion>().Where(r => string.Equals(r.UserCode, sys.Code, StringComparison.OrdinalIgnoreCase)).ToList();
            var rows = new List<RootRow>();
            for (int i = 0; i < 7; i++)
            {
                var day = c.Today.AddDays(i);
                string date = day.ToString("yyyy-MM-dd");
                foreach (var p in plans.Where(p => p.Days.Trim() == "*" || TransferContext.Codes(p.Days).Contains(day.DayOfWeek.ToString())))
                    rows.Add(new RootRow { CompanyID = c.Company.ID, OrderNumber = p.OrderNumber, RootDate = date, UserCode = sys.Code, UserName = (sys.Name + " " + sys.Surname).Trim(),
                        CustomerCode = p.CustomerCode, CustomerName = names.TryGetValue(p.CustomerCode, out var n) ? n : "",
                        isCompleted = done.Any(d => d.RootDate == date && d.CustomerCode == p.CustomerCode) });
            }
            Put(db, rows, "UserCode+RootDate");
        }

        static void Picture(TransferContext c, SQLiteConnection db)
        {
            var cards = c.Store.All<eStockCard>().GroupBy(s => s.CODE).ToDictionary(g => g.Key, g => g.First());
            var pictures = c.Store.All<eStockPicture>().Where(p => cards.ContainsKey(p.STOCKCODE)).OrderBy(p => p.STOCKCODE).ThenBy(p => p.ORDERNR).ToList();
            foreach (var p in pictures)
            {
                var card = cards[p.STOCKCODE];
                p.STOCKREF = card.RECNO;
                p.STOCKNAME = card.NAME;
                p.MAINGROUPCODE = card.MAINGROUPCODE;
                p.SUBGROUPCODE = card.SUBGROUPCODE;
            }
            Put(db, pictures, "ID", "STOCKCODE", "MAINGROUPCODE", "SUBGROUPCODE");
            Put(db, pictures.Select(p => new ePictureLocalTemp { ID = p.ID, STOCKREF = p.STOCKREF, ORDERNR = p.ORDERNR, PICTURESOURCE = p.PICTURESOURCE }).ToList());
            Put(db, new List<ePictureServerTemp>());
        }
    }
}
