/*
 * Turns each report, e-mail and print request of the mobile app into one call to a remote service
 * route and hands back what the service returns. Most methods build an anonymous model from the
 * caller's parameters plus the shared sData.Company, and for the cash and bank card lists also
 * sData.ActiveUser. They pass that model, a route string and a number to ServiceObject<T>.GetData
 * or PrinterService<T>.PrintData, and return the eOperationResult as they get it. DailySummary
 * instead checks the server connection, calls ReportService and parses the returned JSON itself.
 * UserReportsForAuthorize reads the active user's comma-separated report list without any network
 * call.
 */
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Report.Collection;
using SoldaVel.EntityMain.Report.DailySummary;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.GPS;
using SoldaVel.Mobile.Model.Report.Bank;
using SoldaVel.Mobile.Model.Report.Cash;
using SoldaVel.Mobile.Model.Report.Customer.Balance;
using SoldaVel.Mobile.Model.Report.Customer.Collection.Collection;
using SoldaVel.Mobile.Model.Report.Customer.Collection.Payment;
using SoldaVel.Mobile.Model.Report.Customer.DailyTransaction;
using SoldaVel.Mobile.Model.Report.Customer.Extre;
using SoldaVel.Mobile.Model.Report.Customer.FicheCost;
using SoldaVel.Mobile.Model.Report.Customer.NotSales;
using SoldaVel.Mobile.Model.Report.Customer.TOPSALE_BUY;
using SoldaVel.Mobile.Model.Report.Customer.TopStock;
using SoldaVel.Mobile.Model.Report.Manager;
using SoldaVel.Mobile.Model.Report.Order.Pending;
using SoldaVel.Mobile.Model.Report.Stock.Balance;
using SoldaVel.Mobile.Model.Report.Stock.Cost;
using SoldaVel.Mobile.Model.Report.Stock.StockInWarehouse;
using SoldaVel.Mobile.Model.Report.Stock.TOPSALE_BUY;
using SoldaVel.Mobile.Model.Report.Stock.WareHouseBalance;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.Services.Report;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using eGpsTrack = SoldaVel.Mobile.Model.GPS.eGpsTrack;

namespace SoldaVel.Mobile.Worker.Reports
{

    /// <summary>
    /// Holds no fields of its own, so any state comes from sData at the moment of each call. Every
    /// method creates a fresh ServiceObject, PrinterService or ReportService, which means calls do
    /// not share a client and can be made in any order.
    /// </summary>
    public class wReports : WorkerBase
    {
        #region  E-Mail
        /// <summary>
        /// The anonymous type takes its member names from the expressions, here "Parameters" and
        /// the explicit "Company". Renaming this method's parameter therefore also renames that
        /// member of the model given to GetData, and the same holds for every method below.
        /// </summary>
        public async Task<eOperationResult<string>> sendEmail(eReportParameter Parameters)
        {
            var _o = new ServiceObject<string>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "SendEmail/Email", _model);
        }
        #endregion

        #region Dashboard Report

        /// <summary>
        /// Main Page Daily Summary
        /// Ben artık direk servisi çağırmak istiyorum.
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<List<eDailySummary>> DailySummary(eDailySummarySP Parameters)
        {
            // Both locals start as null, so the method returns null unless the connection check
            // passes and the service reports success.
            List<eDailySummary> _return = null;
            eOperationResult<List<eDailySummary>> result = null;

            // The connection is tested only in this method; the other report methods call GetData
            // directly and leave offline handling to it.
            if (await sData.isServerConnected())
            {
                // The using block disposes the ReportService when the block ends, including when
                // deserialization throws.
                using (ReportService ws = new ReportService())
                {
                    result = await ws.DailySummary(Parameters);
                    if (result.IsSucceeded)
                    {
                        // ReturnData is turned back into text and parsed as a JSON array of
                        // eDailySummary. For example, a returned "[]" becomes an empty list, which
                        // callers can tell apart from the null of a failed call.
                        _return = JsonConvert.DeserializeObject<List<eDailySummary>>(result.ReturnData.ToString());
                    }
                }
            }
            else
            {
                // When offline, the method waits 50 ms, shows a short message and falls through to
                // return null.
                await Task.Delay(50);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            }

            // Null here means either no server connection or an unsuccessful result, and callers
            // get no further detail on which case occurred.
            return _return;
        }
        #endregion

        #region Customer  

        /// <summary>
        /// 1100 Hesap Ekstresi Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCExtreReport>>> customerExtre(eReportParameter Parameters)
        {
            // Unlike DailySummary, the typed result comes straight from GetData, so callers check
            // IsSucceeded on the returned eOperationResult themselves.
            var _o = new ServiceObject<IList<eCExtreReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/CariExtre", _model);
        }

        /// <summary>
        /// 1115 Stoklu Hesap Ekstresi Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCStockExtreReport>>> customerExtreWithStock(eReportParameter Parameters)
        {
            // Same model shape as customerExtre; only the route and the row type
            // eCStockExtreReport differ.
            var _o = new ServiceObject<IList<eCStockExtreReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/StokluCariExtre", _model);
        }

        /// <summary>
        /// 1110 Cari Bakiyeleri Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCBalanceReport>>> customerBalance(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCBalanceReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/CariBakiyeListe", _model);
        }

        /// <summary>
        /// 1125 Hareket Görmeyen Cariler Rapor
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCNotSalesReport>>> customerNotSales(eReportParameter Parameters)
        {
            // The row type eCNotSalesReport is specific to this route; stockNotSales further down
            // reuses the stock balance row type instead.
            var _o = new ServiceObject<IList<eCNotSalesReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/HareketGormeyenCariler", _model);
        }

        /// <summary>
        /// 1140 Encok Satış Yapılan Cariler
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCTopSale_BuyReport>>> customerTopSales(eReportParameter Parameters)
        {
            // customerTopSales and customerTopBuy share eCTopSale_BuyReport and differ only in the
            // route, so a change to that row type affects both reports.
            var _o = new ServiceObject<IList<eCTopSale_BuyReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/EncokSatisYapilanCari", _model);
        }

        /// <summary>
        /// 1145 Encok Alım Yapılan Cariler
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCTopSale_BuyReport>>> customerTopBuy(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCTopSale_BuyReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/EncokAlimYapilanCari", _model);
        }

        /// <summary>
        /// 1150 Cari Stok Tercih Satış Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCTopStockReport>>> customerTopStocksForSales(eReportParameter Parameters)
        {
            // The sales and purchase preference reports both map to eCTopStockReport, and the
            // parameters alone do not say which direction is wanted; the route string decides it.
            var _o = new ServiceObject<IList<eCTopStockReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/CariStokTercihSatis", _model);
        }

        /// <summary>
        /// 1150 Cari Stok Tercih Alım Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCTopStockReport>>> customerTopStocksForPurchase(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCTopStockReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/CariStokTercihAlim", _model);
        }

        #region Cari Günlük İşlemler

        /// <summary>
        /// 1155 Cari Günlük İşlemler Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCDailyTransReport>>> customerDailyTransaction(eReportParameter Parameters)
        {
            // The route name says "movement list" while the method is named daily transactions;
            // the route is what selects the server report.
            var _o = new ServiceObject<IList<eCDailyTransReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/CariHareketListe", _model);
        }
        #endregion

        #region Müşteri Çek & Senet

        /// <summary>
        /// 1160 Müşteri Çek & Senet Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<Mobile.Model.Report.Customer.CheckBond.eCCheckBondReport>>> customerCheckBond(eReportParameter Parameters)
        {
            // The row type is written with its namespace, which means the file does not depend on
            // a using directive for the CheckBond model; checkBondDetail uses the same type.
            var _o = new ServiceObject<IList<Mobile.Model.Report.Customer.CheckBond.eCCheckBondReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/MusteriCekSenetListe", _model);
        }

        #endregion

        #region Cari Tahsilat

        /// <summary>
        /// 1165 Yapılacak Tahsilatlar
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCCollectionReport>>> customerCollection(eReportParameter Parameters)
        {
            // Collections to be made and payments to be made (customerPayment below) have separate
            // routes and separate row types even though the model is identical.
            var _o = new ServiceObject<IList<eCCollectionReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/YapilacakTahsilatlar", _model);
        }

        /// <summary>
        /// 1170 Yapılacak Ödemeler
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCPaymentReport>>> customerPayment(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCPaymentReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/YapilacakOdemeler", _model);
        }

        /// <summary>
        /// Tahsilat Detay Listesi
        /// </summary>
        public async Task<eOperationResult<IList<eCColDetailReport>>> customerCollectionDetail(eReportParameter Parameters)
        {
            // The collection detail and summary reports carry no report number in their summaries,
            // but otherwise follow the same request pattern.
            var _o = new ServiceObject<IList<eCColDetailReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/TahsilatDetayListe", _model);
        }

        /// <summary>
        /// Tahsilat Özet Listesi
        /// </summary>
        public async Task<eOperationResult<IList<eCColSummaryReport>>> customerCollectionSummary(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCColSummaryReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/TahsilatOzetListe", _model);
        }
        #endregion

        #region Fiş Maliyet

        /// <summary>
        /// 1120 Fis Maliyet Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eCFicheCostReport>>> ficheCostReport(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCFicheCostReport>>();
            var _model = new { Parameters, Company = sData.Company };
            // The number 160 is the largest passed to GetData in this class; the customer reports
            // above use 40.
            return await _o.GetData(160, "Report/FisMaliyet", _model);
        }
        #endregion

        #endregion

        #region Stock  
        /// <summary>
        /// 2200 Stok Bakiyeleri Raporu
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockBalanceReport>>> stockBalance(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eStockBalanceReport>>();
            var _model = new { Parameters, Company = sData.Company };
            // The stock reports pass 60 rather than the 40 used by most customer reports, while
            // stockCost below passes 120.
            return await _o.GetData(60, "Report/StokBakiye", _model);
        }

        /// <summary>
        /// 2205 Depoda Bulunan Ürünler
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockWarehouseBalanceReport>>> stockWarehouseBalance(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eStockWarehouseBalanceReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/DepodakiUrunler", _model);
        }

        /// <summary>
        /// 2210 Ürün Hangi Depolarda
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockInWarehouseReport>>> stockInWarehouse(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eStockInWarehouseReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/UrunHangiDepolarda", _model);
        }

        /// <summary>
        /// 2215 Hareket Görmeyen Stoklar
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockBalanceReport>>> stockNotSales(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eStockBalanceReport>>();
            var _model = new { Parameters, Company = sData.Company };
            // The not-moving stock report returns eStockBalanceReport rows, the same type as
            // stockBalance, so both screens can bind the same row shape.
            return await _o.GetData(60, "Report/HareketGormeyenStoklar", _model);
        }

        /// <summary>
        /// 2220 Encok Satilan Stoklar
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockTopSale_BuyReport>>> stockTopSales(eReportParameter Parameters)
        {
            // stockTopSales and stockTopBuy share eStockTopSale_BuyReport and differ only in
            // route.
            var _o = new ServiceObject<IList<eStockTopSale_BuyReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/EncokSatilanStok", _model);
        }

        /// <summary>
        /// 2225 Encok Alinan Stoklar
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockTopSale_BuyReport>>> stockTopBuy(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eStockTopSale_BuyReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/EncokAlinanStok", _model);
        }

        /// <summary>
        /// 2230 Dönem Sonu Stok Envanteri
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eStockCostReport>>> stockCost(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eStockCostReport>>();
            var _model = new { Parameters, Company = sData.Company };
            // The period-end inventory report uses eStockCostReport and passes 120 to GetData.
            return await _o.GetData(120, "Report/StokEnvanter", _model);
        }
        #endregion

        #region Order

        /// <summary>
        /// 4020 Bekleyen Siparişler
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eOrderPendingReport>>> PendingOrders(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eOrderPendingReport>>();
            var _model = new { Parameters, Company = sData.Company };
            // Pending orders use the same parameter model as the reports and pass 40.
            return await _o.GetData(40, "Report/BekleyenSiparisler", _model);
        }

        #endregion



        #region Management Report
        public async Task<eOperationResult<eManagerMainReport>> ManagerMainReport(eReportParameter Parameters)
        {
            // Unlike the other report methods, this one expects a single eManagerMainReport object
            // from the service, not a list.
            var _o = new ServiceObject<eManagerMainReport>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/ManagerMainReport", _model);
        }

        #region KASA
        public async Task<eOperationResult<IList<eCashCard>>> cashCardList(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eCashCard>>();
            // The cash card list, like the bank card list, also sends sData.ActiveUser. It is read
            // at call time, so the model carries whatever user is active then, possibly null.
            var _model = new { Parameters, ActiveUser = sData.ActiveUser, Company = sData.Company };
            return await _o.GetData(60, "Report/CashCardList", _model);
        }

        public async Task<eOperationResult<IList<eCashLine>>> cashLineDetail(eReportParameter Parameters)
        {
            // The line detail call sends only Parameters and Company, so any account or date
            // selection for a card must already be inside Parameters.
            var _o = new ServiceObject<IList<eCashLine>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/CashLineDetail", _model);
        }
        #endregion

        #region BANKA
        public async Task<eOperationResult<IList<eBankCard>>> bankCardList(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eBankCard>>();
            // Mirrors cashCardList, including the ActiveUser member, with the bank route and
            // eBankCard rows.
            var _model = new { Parameters, ActiveUser = sData.ActiveUser, Company = sData.Company };
            return await _o.GetData(60, "Report/BankCardList", _model);
        }

        public async Task<eOperationResult<IList<eBankLine>>> bankLineDetail(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eBankLine>>();
            // Mirrors cashLineDetail for bank lines.
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/BankLineDetail", _model);
        }
        #endregion

        #region ÇEK SENEdF
        public async Task<eOperationResult<IList<eManagerCheckBondSummary>>> checkSummary(eReportParameter Parameters)
        {
            // checkSummary and bondSummary return the same eManagerCheckBondSummary row type and
            // differ only in route.
            var _o = new ServiceObject<IList<eManagerCheckBondSummary>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/CheckSummary", _model);
        }
        public async Task<eOperationResult<IList<eManagerCheckBondSummary>>> bondSummary(eReportParameter Parameters)
        {
            var _o = new ServiceObject<IList<eManagerCheckBondSummary>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(60, "Report/BondSummary", _model);
        }

        public async Task<eOperationResult<IList<Mobile.Model.Report.Customer.CheckBond.eCCheckBondReport>>> checkBondDetail(eReportParameter Parameters)
        {
            // Returns the same row type as customerCheckBond but calls a different route and uses
            // 40 instead of the 60 of the neighbouring manager methods.
            var _o = new ServiceObject<IList<Mobile.Model.Report.Customer.CheckBond.eCCheckBondReport>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(40, "Report/CheckBondDetail", _model);
        }

        #endregion

        #region Fiş Yazdırma & Email 

        /// <summary>
        /// Fiş Yazdırma
        /// </summary>
        /// <param name="Params"></param>
        /// <returns></returns>
        public async Task<eOperationResult<eFichePrint>> PrintFiche(eFichePrint Params)
        {
            // Printing goes through PrinterService<T>.PrintData rather than ServiceObject, with
            // the number 20.
            var _o = new PrinterService<eFichePrint>();
            // Here the member is named "Params" rather than "Parameters" because it comes from
            // this method's parameter name, so the printer and e-mail routes receive a model
            // shaped differently from the report routes.
            var _model = new { Params, Company = sData.Company };
            return await _o.PrintData(20, "Printer/PrintFiche", _model);
        }

        /// <summary>
        /// Tahsilat & Ödeme Yazdırma
        /// </summary>
        /// <param name="Params"></param>
        /// <returns></returns>
        public async Task<eOperationResult<eCollectionPrint>> PrintCollection(eCollectionPrint Params)
        {
            // Same pattern as PrintFiche for collection and payment receipts, returning
            // eCollectionPrint.
            var _o = new PrinterService<eCollectionPrint>();
            var _model = new { Params, Company = sData.Company };
            return await _o.PrintData(20, "Printer/PrintCollection", _model);
        }

        public async Task<eOperationResult<eFichePrint>> EmailFiche(eFichePrint Params)
        {
            // E-mailing a fiche uses ServiceObject.GetData on a SendEmail route, not the
            // PrinterService used for printing, with the same "Params" and Company model.
            var _o = new ServiceObject<eFichePrint>();
            var _model = new { Params, Company = sData.Company };
            return await _o.GetData(40, "SendEmail/SendFicheEmail", _model);
        }

        public async Task<eOperationResult<eCollectionPrint>> EmailCollection(eCollectionPrint Params)
        {
            // Mirrors EmailFiche for collection receipts.
            var _o = new ServiceObject<eCollectionPrint>();
            var _model = new { Params, Company = sData.Company };
            return await _o.GetData(40, "SendEmail/SendCollectionEmail", _model);
        }
        #endregion

        #region Satış Elemanı Takip

        /// <summary>
        /// Gps Tracking Listesi
        /// </summary>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public async Task<eOperationResult<IList<eGpsTrack>>> SalesmanGPSReport(eReportParameter Parameters)
        {
            // The GPS list is fetched from a User route rather than a Report route, with the
            // number 120. eGpsTrack is bound by the alias at the top of the file to the GPS model
            // namespace.
            var _o = new ServiceObject<IList<eGpsTrack>>();
            var _model = new { Parameters, Company = sData.Company };
            return await _o.GetData(120, "User/GpsTrackingList", _model);
        }


        #endregion

        #endregion   

        #region Authorize
        /// <summary>
        /// Returns the report identifiers the active user is allowed to open, or null when no user
        /// is active.
        /// </summary>
        public List<string> UserReportsForAuthorize()
        {
            // Without an active user the method skips the split and returns null.
            if (sData.ActiveUser != null)
            {
                // Split on ',' keeps surrounding spaces and empty entries, so "A, B" yields "A"
                // and " B", and an empty string yields a single empty entry.
                string[] _strReports = sData.ActiveUser.UserDetail.Reports.Split(',');
                if (_strReports != null)
                    return _strReports.ToList();
                else
                    return null;
            }
            // Callers must handle null, which is the result whenever sData.ActiveUser is null.
            return null;
        } 
        #endregion
    }
}
