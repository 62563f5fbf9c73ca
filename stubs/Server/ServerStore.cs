// Stand-in for the company's SoldaVel server: its SQLite store (one file in the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    public class ServerStore : IDisposable
    {
        public static readonly List<Type> Tables = new List<Type>
        {
            typeof(eCompanyInfo), typeof(eBranch), typeof(eWareHouse), typeof(eSalesman), typeof(ePurchaseman),
            typeof(eAuthorization), typeof(eGeneralSettings), typeof(eSysUsers), typeof(UserDetailRow), typeof(DeviceRegistration),
            typeof(eCustomerCardDefination),
            typeof(eCustomerAddress),
            typeof(eCustomerAuthorized),
            typeof(eSpecodes),
            typeof(eStockCard),
            typeof(eStockGroup),
            typeof(eStockBarcode),
            typeof(eStockPrice),
            typeof(eStockBalance),
            typeof(eSalesCondition),
            typeof(ePurchaseCondition),
            typeof(eDiscountMatris),
            typeof(eCustomerLastPrice),
            typeof(eStockPicture),
            typeof(eCurrencyCode),
            typeof(CurrencyRateRow),
            typeof(eBankCard),
            typeof(eCashCard),
            typeof(ePayPlan),
            typeof(eTradeType),
            typeof(eProjectCode),
            typeof(eResponsibilityCenter),
            typeof(eOrderCloseReason),
            typeof(eOfferCloseReason),
            typeof(eDepartment),
            typeof(eVisitType),
            typeof(eVisitDepartment),
            typeof(RoutePlan),
            typeof(RouteCompletion),
            typeof(eBluetoothDesign),
            typeof(ePrinter),
            typeof(eDesign),
            typeof(GpsTrackRow),
            typeof(VisitRow),
            typeof(FicheRow),
            typeof(FicheLineRow),
            typeof(FicheDiscountRow),
            typeof(CommonFicheRow),
            typeof(CommonLineRow),
            typeof(CommonDiscountRow),
            typeof(CollectionRow),
            typeof(CollectionLineRow),
            typeof(StockFicheRow),
            typeof(StockLineRow),
            typeof(CustomerCodeMap),
            typeof(PictureDeviceRef),
            typeof(EDocumentUserRow),
        };

        readonly SQLiteConnection db;
        readonly object gate = new object();

        public string DataFolder { get; }
        public string DbPath { get; }

        public ServerStore(string dataFolder)
        {
            DataFolder = Path.GetFullPath(string.IsNullOrWhiteSpace(dataFolder) ? "server-data" : dataFolder);
            Directory.CreateDirectory(DataFolder);
            DbPath = Path.Combine(DataFolder, "SoldaVelServer.db3");
            bool fresh = !File.Exists(DbPath);
            db = new SQLiteConnection(DbPath);
            try
            {
                foreach (var t in Tables) TableWriter.Create(db, t);
                db.CreateIndex("DeviceRegistration", "DeviceIdentifier", true);
                if (fresh) db.RunInTransaction(() => { SeedLoader.Load(db); DocumentSeed.Generate(db); });
            }
            catch
            {
                db.Dispose();
                if (fresh) File.Delete(DbPath);
                throw;
            }
        }

        public T Use<T>(Func<SQLiteConnection, T> work)
        {
            lock (gate) return work(db);
        }

        public void Use(Action<SQLiteConnection> work)
        {
            lock (gate) work(db);
        }

        public List<T> All<T>() where T : new() => Use(d => d.Table<T>().ToList());

        public void Dispose()
        {
            lock (gate) db.Dispose();
        }
    }

    [Table("UserDetail")]
    public class UserDetailRow
    {
        [PrimaryKey] public string UserCode { get; set; }
        public int CompanyID { get; set; }
        public int BranchNr { get; set; }
        public int WarehouseNr { get; set; }
        public string SalesmanCode { get; set; }
        public string PurchasemanCode { get; set; }
        public string AuthCode { get; set; }
        public string Serials { get; set; }
        public string WorkDays { get; set; }
        public string WorkStart { get; set; }
        public string WorkEnd { get; set; }
        public bool CheckOfWorkingHours { get; set; }
        public int PriceListNo { get; set; }
        public string CashCodes { get; set; }
        public string BankCodes { get; set; }
        public string Reports { get; set; }
        public string DefaultPaymentCash { get; set; }
        public bool isActiveCCriterias { get; set; }
        public string DelegateCode { get; set; }
        public string GroupCode { get; set; }
        public string SectorCode { get; set; }
        public string AreaCode { get; set; }
        public string CSqlQuery { get; set; }
        public string ResponsibilityCenterCode { get; set; }
        public string PrinterSection { get; set; }
        public string DeclarationMailAddress { get; set; }
    }

    [Table("DeviceRegistration")]
    public class DeviceRegistration : eDeviceLicence
    {
        public string RegisteredAt { get; set; }
    }
}
