/*
 * Shows one server-side report in a DevExpress data grid and lets the user open document details
 * from rows, pin and resize columns, and switch between stored grid layouts. The constructor
 * prepares the pickers, title and theme, then calls BindData. BindData first builds columns
 * through prepareReportDesign, which reads ReportAttribute-marked properties via FieldNames, and
 * then awaits ShowReport, which switches on the report name, calls a report, fiche or visit
 * service on a worker thread and returns the rows. ReportGrid_RowTap switches on the same report
 * name to decide what a tapped row opens. The column menu handlers share ActiveColumn, and layouts
 * move as XML between the grid, OriginalSettings and files in a local folder named from
 * sData.CompanyInfo(), "Reports" and the report name, which GetDesignFiles lists and
 * LoadReportSettings reads.
 */
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Localization;
using DevExpress.Mobile.DataGrid.Theme;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.Report;
using SoldaVel.Mobile.Model.Report.Bank;
using SoldaVel.Mobile.Model.Report.Cash;
using SoldaVel.Mobile.Model.Report.Customer.Balance;
using SoldaVel.Mobile.Model.Report.Customer.CheckBond;
using SoldaVel.Mobile.Model.Report.Customer.Collection.Collection;
using SoldaVel.Mobile.Model.Report.Customer.Collection.Payment;
using SoldaVel.Mobile.Model.Report.Customer.DailyTransaction;
using SoldaVel.Mobile.Model.Report.Customer.Extre;
using SoldaVel.Mobile.Model.Report.Customer.FicheCost;
using SoldaVel.Mobile.Model.Report.Customer.NotSales;
using SoldaVel.Mobile.Model.Report.Customer.TopStock;
using SoldaVel.Mobile.Model.Report.Customer.TOPSALE_BUY;
using SoldaVel.Mobile.Model.Report.Order.Pending;
using SoldaVel.Mobile.Model.Report.Stock.Balance;
using SoldaVel.Mobile.Model.Report.Stock.Cost;
using SoldaVel.Mobile.Model.Report.Stock.StockInWarehouse;
using SoldaVel.Mobile.Model.Report.Stock.TOPSALE_BUY;
using SoldaVel.Mobile.Model.Report.Stock.WareHouseBalance;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.Services.Visit;
using SoldaVel.Mobile.Views.Fiche.Search;
using SoldaVel.Mobile.Views.Visit;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Reports;
using Newtonsoft.Json;
using PCLStorage;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : mCntPage
    {
        /// <summary>
        /// The report request. Its ReportName drives every switch in the page: title, row-tap
        /// behaviour and which service ShowReport calls. Most wReports calls receive the whole
        /// object unchanged, so any filter the service needs must already be set on it.
        /// </summary>
        private eReportParameter _Parameters;
        /// <summary>
        /// An instance whose runtime type defines the grid columns through ReportAttribute-marked
        /// properties. prepareReportDesign passes it to FieldNames in header mode, so it must not
        /// be null, and its type needs a public parameterless constructor because FieldNames
        /// creates a new instance of it through Activator.
        /// </summary>
        private object _classInfo;
        /// <summary>
        /// The files found in this report's design folder by the latest GetDesignFiles run. Each
        /// run replaces it, and PickerFileList entries from index 1 onward follow its order.
        /// </summary>
        private IList<IFile> FileList;
        /// <summary>
        /// XML of the grid layout, saved right after prepareReportDesign adds the attribute-driven
        /// columns and before any stored design is applied. ResetReportSettings restores it. It
        /// stays an empty string when FieldNames yields no attributes, because the save only runs
        /// when attributes exist.
        /// </summary>
        private string OriginalSettings = "";

        /// <summary>
        /// The column whose popup menu was opened last. The pin handlers apply one change and set
        /// it back to null. The width picker never clears it, so several width choices in a row all
        /// go to the same column.
        /// </summary>
        private GridColumn ActiveColumn { get; set; }
        /// <summary>
        /// The values offered by PickerColumnWidth, filled once in the constructor: 10, 20 and so
        /// on up to 500.
        /// </summary>
        private List<double> ColumnsWidthList;

        void OnPageSizeChanged(object sender, EventArgs e)
        {
            if (Width * Height < 0)
                return;

            double width = Width;
            double height = Height;
        }

        /// <summary>
        /// Parameters is the report request, and classInfo is the instance whose type defines the
        /// columns. InitializeComponent must run before anything touches reportGrid, indicator or
        /// the pickers. BindData is async void, so the constructor returns while columns and data
        /// are still loading. The indicator shown here stays visible until BindData hides it on
        /// success or failure.
        /// </summary>
        public ReportPage(eReportParameter Parameters, object classInfo)
        {
            _classInfo = classInfo;
            _Parameters = Parameters;
            InitializeComponent();
            // Points the DevExpress grid's built-in texts at the embedded resource with this name,
            // looked up in the assembly that contains this page. It runs before any column is
            // created, so column menus and filter texts use those strings.
            GridLocalizer.SetResource("SoldaVel.Mobile.Localization.GridLocalizationRes", typeof(ReportPage).GetTypeInfo().Assembly);

            sData.showIndicator(indicator);
            ColumnsWidthList = new List<double>();
            // Builds fifty widths. i = 1 gives 10, i = 25 gives 250 and i = 50 gives 500. Only
            // these values can be chosen for a column. SetColumnWidth preselects the current
            // width, so a width such as 125 has no matching entry.
            for (int i = 1; i <= 50; i++)
                ColumnsWidthList.Add(Convert.ToDouble(i * 10));

            PickerColumnWidth.ItemsSource = ColumnsWidthList;
            // Row taps are wired only for the ten report names listed here, so tapping a row in
            // any other report does nothing. ReportGrid_RowTap has its own switch. A name added
            // here also needs a case there, and a case there only runs if its name is in this
            // list.
            if (_Parameters.ReportName == "CariExtre" || _Parameters.ReportName == "StokluCariExtre" || _Parameters.ReportName == "CariHareketListe" || _Parameters.ReportName == "SiparisListesi" || _Parameters.ReportName == "FaturaListesi" || _Parameters.ReportName == "IrsaliyeListesi" ||
                _Parameters.ReportName == "BekleyenIrsaliyeler" || _Parameters.ReportName == "ZiyaretListesi" || _Parameters.ReportName == "YapilacakTahsilatlar" || _Parameters.ReportName == "YapilacakOdemeler")
            {
                reportGrid.RowTap += ReportGrid_RowTap;
            }

            // SetTitle and SetTheme are synchronous, so the title and grid theme are in place
            // before BindData starts its first await.
            SetTitle();
            SetTheme();
            BindData();
        }

        /// <summary>
        /// GetDesignFiles runs every time the page appears, not only on first load. Files added to
        /// the design folder while another page was on top, such as the ReportSettings page pushed
        /// from SaveReportSettings, therefore show up in PickerFileList when the user comes back.
        /// base.OnAppearing runs only after the listing finishes.
        /// </summary>
        protected override async void OnAppearing()
        {
            await GetDesignFiles();
            base.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            await Task.Delay(100);
            base.OnDisappearing();
        }

        /// <summary>
        /// Turns a tapped row into a detail view. For fiche-backed reports it builds
        /// eTempFicheParameters from the row, fetches the full fiche through
        /// wFicheManager.GetFicheFromService and opens it in popFicheDetail. For visits it opens
        /// popVisitDetail with the row object itself. Every cast uses "as", so a row of an
        /// unexpected type is ignored instead of throwing. A null fiche produces a short message,
        /// and a fiche without lines opens nothing.
        /// </summary>
        private async void ReportGrid_RowTap(object sender, RowTapEventArgs e)
        {
            // The row handle from the event resolves to the grid row. Its DataObject is the
            // element of the list that BindData bound, so its type is whatever ShowReport returned
            // for this report.
            var rowData = reportGrid.GetRow(e.RowHandle);
            switch (_Parameters.ReportName)
            {
                case "CariExtre":
                    var extreObj = rowData.DataObject as eCExtreLines;
                    if (extreObj != null)
                    {
                        // Only statement lines whose IslemTipi is exactly "F" open a fiche.
                        // Tapping any other transaction type in the statement does nothing.
                        if (extreObj.IslemTipi == "F")
                        {
                            using (wReports wResult = new wReports())
                            using (wFicheManager wf = new wFicheManager())
                            {
                                eTempFicheParameters Parameters = new eTempFicheParameters();
                                // The document is identified by FicheSource 1, its serial and its
                                // number. The number comes from the text EvrakNo through
                                // Convert.ToInt32. For example, "1045" gives 1045 and null gives
                                // 0, while text that is not a whole number throws FormatException
                                // inside this async void handler.
                                Parameters.FicheSource = 1;
                                Parameters.DocumentSerial = extreObj.EvrakSeri;
                                Parameters.DocumentNumber = Convert.ToInt32(extreObj.EvrakNo);

                                // The row's FisTipi text chooses the type. Exactly "Satış
                                // Faturası" gives DOCUMENTTYPE 63 with PurchaseOrSales 1. Any
                                // other text, including one that differs only in letter case,
                                // gives 0 and 0, because string == is an ordinal, case-sensitive
                                // comparison.
                                if (extreObj.FisTipi == "Satış Faturası")
                                {
                                    Parameters.DOCUMENTTYPE = 63;
                                    Parameters.PurchaseOrSales = 1;
                                }
                                else
                                {
                                    Parameters.DOCUMENTTYPE = 0;
                                    Parameters.PurchaseOrSales = 0;
                                }

                                // The awaited service call returns the full document with its
                                // lines. Both workers created by the using statements stay alive
                                // until this block ends.
                                FICHE tFiche = await wf.GetFicheFromService(Parameters);
                                // When the service returns no fiche, the indicator is hidden, a
                                // short message is shown and the handler returns. Returning from
                                // inside the using blocks still disposes wFicheManager and
                                // wReports.
                                if (tFiche == null)
                                {
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                    return;
                                }

                                // The popup only opens when the fiche has at least one line. A
                                // fiche with no lines, or a null line list, ends the tap silently.
                                // popFicheDetail is pushed as a popup over this page, so the grid
                                // and its state remain underneath.
                                if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                                {
                                    await Task.Delay(50);
                                    await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                                }
                            }
                        }
                    }
                    break;

                case "StokluCariExtre":
                    // Rows of this report are also cast to eCExtreLines, so ShowReport's
                    // StokluCariExtre rows must be that type for taps to open anything. Number
                    // parsing and the FisTipi rule are the same as for CariExtre.
                    var extreWithObj = rowData.DataObject as eCExtreLines;
                    if (extreWithObj != null)
                    {
                        if (extreWithObj.IslemTipi == "F")
                        {
                            using (wReports wResult = new wReports())
                            using (wFicheManager wf = new wFicheManager())
                            {
                                // Unlike CariExtre, this branch shows the indicator itself before
                                // the lookup and hides it again just before the popup opens.
                                sData.showIndicator(indicator);
                                eTempFicheParameters Parameters = new eTempFicheParameters();
                                Parameters.FicheSource = 1;
                                Parameters.DocumentSerial = extreWithObj.EvrakSeri;
                                Parameters.DocumentNumber = Convert.ToInt32(extreWithObj.EvrakNo);

                                if (extreWithObj.FisTipi == "Satış Faturası")
                                {
                                    Parameters.DOCUMENTTYPE = 63;
                                    Parameters.PurchaseOrSales = 1;
                                }
                                else
                                {
                                    Parameters.DOCUMENTTYPE = 0;
                                    Parameters.PurchaseOrSales = 0;
                                }

                                FICHE tFiche = await wf.GetFicheFromService(Parameters);
                                if (tFiche == null)
                                {
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                    return;
                                }

                                if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                                {
                                    sData.hideIndicator(indicator);
                                    await Task.Delay(50);
                                    await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                                }
                            }
                        }
                    }
                    break;

                case "CariHareketListe":
                    // Daily transaction rows are eCDailyTransLines, and the same "F" filter,
                    // number parsing and FisTipi rule apply as in the statement reports.
                    var catorObj = rowData.DataObject as eCDailyTransLines;
                    if (catorObj != null)
                    {
                        if (catorObj.IslemTipi == "F")
                        {
                            using (wReports wResult = new wReports())
                            using (wFicheManager wf = new wFicheManager())
                            {
                                eTempFicheParameters Parameters = new eTempFicheParameters();
                                Parameters.FicheSource = 1;
                                Parameters.DocumentSerial = catorObj.EvrakSeri;
                                Parameters.DocumentNumber = Convert.ToInt32(catorObj.EvrakNo);

                                if (catorObj.FisTipi == "Satış Faturası")
                                {
                                    Parameters.DOCUMENTTYPE = 63;
                                    Parameters.PurchaseOrSales = 1;
                                }
                                else
                                {
                                    Parameters.DOCUMENTTYPE = 0;
                                    Parameters.PurchaseOrSales = 0;
                                }

                                FICHE tFiche = await wf.GetFicheFromService(Parameters);
                                if (tFiche == null)
                                {
                                    await Task.Delay(50);
                                    sData.hideIndicator(indicator);
                                    sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                    return;
                                }

                                if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                                {
                                    await Task.Delay(50);
                                    await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                                }
                            }
                        }
                    }
                    break;

                // The indicator is shown before the cast and hidden after the switch case, so it
                // covers the whole lookup. On the null-fiche path it is hidden before the early
                // return.
                case "SiparisListesi":
                    sData.showIndicator(indicator);
                    // Order rows are eTempFiche objects produced by wFicheManager.FicheList in
                    // ShowReport. Serial, number and type are already typed, so nothing is parsed
                    // here. The row's DORLARIA_REC_REFNO is passed along with them.
                    var orderObj = rowData.DataObject as eTempFiche;
                    if (orderObj != null)
                    {
                        using (wReports wResult = new wReports())
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            Parameters.FicheSource = 3;
                            Parameters.DorlariaRecRefNo = orderObj.DORLARIA_REC_REFNO;
                            Parameters.DocumentSerial = orderObj.DOCUMENT_SERIAL;
                            Parameters.DocumentNumber = orderObj.DOCUMENT_NUMBER;
                            Parameters.DOCUMENTTYPE = orderObj.DOCUMENTTYPE;
                            // The direction is derived from the row's type: DOCUMENTTYPE 1 gives
                            // PurchaseOrSales 0, and any other value, for example 2, gives 1. The
                            // lookup uses FicheSource 3, the same value ShowReport used to list
                            // orders.
                            Parameters.PurchaseOrSales = orderObj.DOCUMENTTYPE == 1 ? 0 : 1;
                            FICHE tFiche = await wf.GetFicheFromService(Parameters);
                            if (tFiche == null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                return;
                            }

                            if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                            {
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                            }
                        }
                    }

                    // This hide also covers rows that are not eTempFiche and fiches with no lines.
                    // In those cases nothing opens and the indicator simply disappears.
                    sData.hideIndicator(indicator);
                    break;

                case "FaturaListesi":
                    sData.showIndicator(indicator);
                    var invoiceObj = rowData.DataObject as eTempFiche;
                    if (invoiceObj != null)
                    {
                        using (wReports wResult = new wReports())
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            // Invoice rows are looked up with FicheSource 1, matching the
                            // FicheSource ShowReport used to list them. DorlariaVersion comes from
                            // sData.Company, as it does in the list query.
                            Parameters.FicheSource = 1;
                            Parameters.DorlariaRecRefNo = invoiceObj.DORLARIA_REC_REFNO;
                            Parameters.DocumentSerial = invoiceObj.DOCUMENT_SERIAL;
                            Parameters.DocumentNumber = invoiceObj.DOCUMENT_NUMBER;
                            Parameters.DOCUMENTTYPE = invoiceObj.DOCUMENTTYPE;
                            // DOCUMENTTYPE 63 gives PurchaseOrSales 1, and any other value, for
                            // example 38, gives 0. This is the same 63 that the statement branches
                            // assign for "Satış Faturası".
                            Parameters.PurchaseOrSales = invoiceObj.DOCUMENTTYPE == 63 ? 1 : 0;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            FICHE tFiche = await wf.GetFicheFromService(Parameters);
                            if (tFiche == null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                return;
                            }

                            if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                            {
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                            }
                        }
                    }

                    sData.hideIndicator(indicator);
                    break;

                case "IrsaliyeListesi":
                    sData.showIndicator(indicator);
                    var ifObj = rowData.DataObject as eTempFiche;
                    if (ifObj != null)
                    {
                        using (wReports wResult = new wReports())
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            // Delivery-note rows are looked up with FicheSource 2, matching
                            // ShowReport's IrsaliyeListesi query.
                            Parameters.FicheSource = 2;
                            Parameters.DorlariaRecRefNo = ifObj.DORLARIA_REC_REFNO;
                            Parameters.DocumentSerial = ifObj.DOCUMENT_SERIAL;
                            Parameters.DocumentNumber = ifObj.DOCUMENT_NUMBER;
                            Parameters.DOCUMENTTYPE = ifObj.DOCUMENTTYPE;
                            // Here the mapping runs the other way from the invoice list:
                            // DOCUMENTTYPE 13 gives PurchaseOrSales 0, and any other value, for
                            // example 8, gives 1.
                            Parameters.PurchaseOrSales = ifObj.DOCUMENTTYPE == 13 ? 0 : 1;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            FICHE tFiche = await wf.GetFicheFromService(Parameters);
                            if (tFiche == null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                return;
                            }

                            if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                            {
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                            }
                        }
                    }

                    sData.hideIndicator(indicator);
                    break;

                // This case only shows and hides the indicator. It fetches nothing and opens
                // nothing.
                case "FaturaKesilmeyenIrsaliyeler":
                    sData.showIndicator(indicator);
                    sData.hideIndicator(indicator);
                    break;

                case "ZiyaretListesi":
                    sData.showIndicator(indicator);
                    // Visit rows need no service call. The row object itself, whose StartDate
                    // ShowReport has already converted, is handed to popVisitDetail.
                    var visit = rowData.DataObject as eVisit;
                    if (visit != null)
                    {
                        await Task.Delay(50);
                        await Navigation.PushPopupAsync(new popVisitDetail(visit));
                    }

                    sData.hideIndicator(indicator);
                    break;

                case "YapilacakTahsilatlar":
                    sData.showIndicator(indicator);
                    // Collection rows are eCCollectionLines. Unlike the statement reports, there
                    // is no IslemTipi filter, so every row triggers a lookup.
                    var collect = rowData.DataObject as eCCollectionLines;
                    if (collect != null)
                    {
                        using (wReports wResult = new wReports())
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            Parameters.FicheSource = 1;
                            Parameters.DocumentSerial = collect.EvrakSeri;
                            Parameters.DocumentNumber = Convert.ToInt32(collect.EvrakNo);
                            // The type is fixed here rather than read from the row: every
                            // collection row is requested with DOCUMENTTYPE 63 and PurchaseOrSales
                            // 1. EvrakNo is parsed with the same Convert.ToInt32 rules as above.
                            Parameters.DOCUMENTTYPE = 63;
                            Parameters.PurchaseOrSales = 1;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            FICHE tFiche = await wf.GetFicheFromService(Parameters);
                            if (tFiche == null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                return;
                            }

                            if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                            {
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                            }
                        }
                    }

                    sData.hideIndicator(indicator);
                    break;

                case "YapilacakOdemeler":
                    sData.showIndicator(indicator);
                    // Payment rows are eCPaymentLines and, like collections, every row triggers a
                    // lookup without filtering.
                    var payment = rowData.DataObject as eCPaymentLines;
                    if (payment != null)
                    {
                        using (wReports wResult = new wReports())
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            Parameters.FicheSource = 1;
                            Parameters.DocumentSerial = payment.EvrakSeri;
                            Parameters.DocumentNumber = Convert.ToInt32(payment.EvrakNo);
                            // Every payment row is requested with DOCUMENTTYPE 0 and
                            // PurchaseOrSales 0, the same pair the statement branches use for any
                            // FisTipi other than "Satış Faturası".
                            Parameters.DOCUMENTTYPE = 0;
                            Parameters.PurchaseOrSales = 0;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            FICHE tFiche = await wf.GetFicheFromService(Parameters);
                            if (tFiche == null)
                            {
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                return;
                            }

                            if (tFiche.FicheLines != null && tFiche.FicheLines.Count > 0)
                            {
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new popFicheDetail(tFiche, false, false));
                            }
                        }
                    }

                    sData.hideIndicator(indicator);
                    break;
            }
        }

        /// <summary>
        /// Maps the report name to the page title. A name not listed leaves Title as it was.
        /// CariStokTercihSatis and CariStokTercihAlim share one title, so only the data differs
        /// between them.
        /// </summary>
        private void SetTitle()
        {
            switch (_Parameters.ReportName)
            {
                case "CariBakiyeListe":
                    Title = "Cari Bakiye Listesi";
                    break;

                case "CariExtre":
                    Title = "Cari Hesap Extresi";
                    break;

                case "StokluCariExtre":
                    Title = "Stoklu Cari Hesap Extresi";
                    break;

                case "YapilacakTahsilatlar":
                    Title = "Yapılacak Tahsilatlar";
                    break;

                case "YapilacakOdemeler":
                    Title = "Yapılacak Ödemeler";
                    break;

                case "TahsilatDetayListe":
                    Title = "Tahsilat Detay Listesi";
                    break;

                case "TahsilatOzetListe":
                    Title = "Tahsilat Özet Listesi";
                    break;

                case "CariHareketListe":
                    Title = "Cari Hareket Listesi";
                    break;

                case "CariStokTercihSatis":
                    Title = "En Çok Tercih Edilen Ürünler";
                    break;

                case "CariStokTercihAlim":
                    Title = "En Çok Tercih Edilen Ürünler";
                    break;

                case "HareketGormeyenCariler":
                    Title = "Satış Yapılmayan Cariler";
                    break;

                case "EncokSatisYapilanCari":
                    Title = "En Çok Satış Yapılan Cariler";
                    break;

                case "EncokAlimYapilanCari":
                    Title = "En Çok Alım Yapılan Cariler";
                    break;

                case "FisMaliyet":
                    Title = "FATURA KARLILIK DURUMU";
                    break;

                case "SiparisListesi":
                    Title = "Sipariş Listesi";
                    break;

                case "BekleyenSiparisler":
                    Title = "Teslim Edilmeyen Satış Sipariş Kalemleri";
                    break;

                case "FaturaListesi":
                    Title = "Fatura Listesi";
                    break;

                case "IrsaliyeListesi":
                    Title = "İrsaliye Listesi";
                    break;

                case "FaturaKesilmeyenIrsaliyeler":
                    Title = "Faturası Kesilmeyenler";
                    break;

                case "MusteriCekSenetListe":
                    // Only a GeneralCode of exactly "1" gives "Çek Listesi". Any other value,
                    // including null or "2", gives "Senet Listesi". The same _Parameters object
                    // later reaches customerCheckBond, so the title and the query see the same
                    // code.
                    if (_Parameters.GeneralCode == "1")
                        Title = "Çek Listesi";
                    else
                        Title = "Senet Listesi";
                    break;

                case "StokBakiye":
                    Title = "Stok Bakiye Listesi";
                    break;

                case "StokExtre":
                    Title = "Stok Kart Ekstresi";
                    break;

                case "DepodakiUrunler":
                    Title = "Depo Bazlı Stok Bakiye";
                    break;

                case "UrunHangiDepolarda":
                    Title = "Kart Bazlı Depo Bakiye";
                    break;

                case "HareketGormeyenStoklar":
                    Title = "Satış Yapılmayan Ürünler";
                    break;

                case "EncokSatilanStok":
                    Title = "En Çok Satılan Ürünler";
                    break;

                case "EncokAlinanStok":
                    Title = "En Çok Alınan Ürünler";
                    break;

                case "StokEnvanter":
                    Title = "Stok Envanter Raporu";
                    break;

                case "CashLineDetail":
                    Title = "Kasa Hareketleri";
                    break;

                case "BankLineDetail":
                    Title = "Banka Hareketleri";
                    break;

                case "CheckDetail":
                    Title = "Çek Listesi";
                    break;

                case "BondDetail":
                    Title = "Senet Listesi";
                    break;

                case "ZiyaretListesi":
                    Title = "Ziyaret Listesi";
                    break;
            }
        }

        /// <summary>
        /// Runs the data fetch inside Task.Run so service calls and JSON deserialization stay off
        /// the UI thread. The result is typed as object so that any row list can become the grid's
        /// ItemsSource. Each case returns a Failed result unless at least one row was found. On
        /// failure the Message is the service's own message when the service failed, and the case's
        /// not-found text when it succeeded with no rows.
        /// </summary>
        private Task<eOperationResult<object>> ShowReport()
        {
            return Task.Run(async () =>
            {
                // Each case creates and disposes its own worker inside a using statement. The
                // worker lives only for one fetch and is released even when a case returns early.
                switch (_Parameters.ReportName)
                {
                    case "CariBakiyeListe":
                        using (wReports wResult = new wReports())
                        {
                            // This pattern repeats in most wReports cases below. rslt starts as a
                            // failure with a not-found message. On service success, the returned
                            // JSON is deserialized into a list of report wrappers, and the first
                            // wrapper's Hareketler becomes the rows. The code requires at least
                            // one wrapper: an empty array "[]" gives an empty list, and index 0
                            // then throws ArgumentOutOfRangeException. A wrapper with no lines
                            // falls through to the default not-found result.
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCBalanceReport>> PDatas = await wResult.customerBalance(_Parameters);
                            if (PDatas.IsSucceeded)
                            {
                                // ReturnData is typed as a list but is turned back into text with
                                // ToString and parsed again. Deserialization only works if that
                                // text is the JSON the service sent.
                                var reports = JsonConvert.DeserializeObject<IList<eCBalanceReport>>(PDatas.ReturnData.ToString());
                                if (reports != null)
                                {
                                    var lines = reports[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                // On service failure, the service's message replaces the default
                                // text, so BindData shows the server's reason when it closes the
                                // page.
                                rslt.IsSucceeded = false;
                                rslt.Message = PDatas.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    case "CariExtre":
                        using (wReports wResult = new wReports())
                        {
                            // The customer code is put into the message. For example, code
                            // "120.01" gives "120.01 koduna sahip cari karta ait hareket
                            // bulunamadı." when the statement has no lines.
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", _Parameters.CustomerCode + " koduna sahip cari karta ait hareket bulunamadı.");
                            eOperationResult<IList<eCExtreReport>> PData = await wResult.customerExtre(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCExtreReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Same pattern, but it calls customerExtreWithStock and deserializes
                    // eCStockExtreReport wrappers. ReportGrid_RowTap still casts these rows to
                    // eCExtreLines.
                    case "StokluCariExtre":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", _Parameters.CustomerCode + " koduna sahip cari karta ait hareket bulunamadı.");
                            eOperationResult<IList<eCStockExtreReport>> PData = await wResult.customerExtreWithStock(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extreWSock = JsonConvert.DeserializeObject<IList<eCStockExtreReport>>(PData.ReturnData.ToString());
                                if (extreWSock != null)
                                {
                                    // Only the first wrapper's lines are shown. Any further
                                    // wrappers in the JSON array are ignored.
                                    var lines = extreWSock[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Calls customerCollection with eCCollectionReport wrappers. The tap handler
                    // casts rows to eCCollectionLines, so taps only open fiches if Hareketler
                    // holds that type.
                    case "YapilacakTahsilatlar":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCCollectionReport>> PData = await wResult.customerCollection(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCCollectionReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Calls customerPayment with eCPaymentReport wrappers. Taps work only if the
                    // lines are eCPaymentLines, the type ReportGrid_RowTap expects.
                    case "YapilacakOdemeler":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCPaymentReport>> PData = await wResult.customerPayment(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCPaymentReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Calls customerDailyTransaction with eCDailyTransReport wrappers. The tap
                    // handler expects eCDailyTransLines rows.
                    case "CariHareketListe":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCDailyTransReport>> PData = await wResult.customerDailyTransaction(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCDailyTransReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Calls customerTopStocksForSales. The next case uses the same wrapper type
                    // with the purchase method, and SetTitle gives both the same title.
                    case "CariStokTercihSatis":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCTopStockReport>> PData = await wResult.customerTopStocksForSales(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCTopStockReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Same wrapper type as the sales variant, but it calls
                    // customerTopStocksForPurchase.
                    case "CariStokTercihAlim":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCTopStockReport>> PData = await wResult.customerTopStocksForPurchase(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCTopStockReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Calls customerNotSales with eCNotSalesReport wrappers, using the standard
                    // first-wrapper, non-empty-lines rule.
                    case "HareketGormeyenCariler":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCNotSalesReport>> PData = await wResult.customerNotSales(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCNotSalesReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Calls customerTopSales with eCTopSale_BuyReport wrappers. The next case uses
                    // the same wrapper with customerTopBuy.
                    case "EncokSatisYapilanCari":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCTopSale_BuyReport>> PData = await wResult.customerTopSales(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCTopSale_BuyReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Same wrapper as the top-sales case, but it calls customerTopBuy.
                    case "EncokAlimYapilanCari":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCTopSale_BuyReport>> PData = await wResult.customerTopBuy(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCTopSale_BuyReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Same pattern through ficheCostReport. Only this case uses "Kayıt
                    // bulunamadı." as its default not-found text.
                    case "FisMaliyet":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Kayıt bulunamadı.");
                            eOperationResult<IList<eCFicheCostReport>> PData = await wResult.ficheCostReport(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCFicheCostReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // One call serves both titles SetTitle can give this report. The GeneralCode
                    // inside _Parameters reaches customerCheckBond unchanged, and the code here
                    // makes no distinction.
                    case "MusteriCekSenetListe":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCCheckBondReport>> PData = await wResult.customerCheckBond(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var extre = JsonConvert.DeserializeObject<IList<eCCheckBondReport>>(PData.ReturnData.ToString());
                                if (extre != null)
                                {
                                    var lines = extre[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Order lists are not taken from wReports. Instead, a fresh
                    // eTempFicheParameters is built for wFicheManager.FicheList. The result rows
                    // are the eTempFiche objects that ReportGrid_RowTap later casts. FicheSource 3
                    // matches the value the tap handler uses for orders.
                    case "SiparisListesi":
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eOperationResult<object> result = new eOperationResult<object>(eOperationResultType.Failed, "", "Sipariş fişi bulunamadı.");

                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            Parameters.FicheSource = 3;
                            // Both dates are sent as text in yyyy-MM-dd form: a four-digit year, a
                            // two-digit month and a two-digit day, zero-padded. The time of day in
                            // Date1 and Date2 is dropped.
                            Parameters.BeginDate = _Parameters.Date1.ToString("yyyy-MM-dd");
                            Parameters.EndDate = _Parameters.Date2.ToString("yyyy-MM-dd");
                            Parameters.CustomerCode = _Parameters.CustomerCode;
                            Parameters.CustomerCode2 = _Parameters.CustomerCode2;
                            Parameters.PurchaseOrSales = _Parameters.PurchaseOrSales;
                            Parameters.DOCUMENTTYPE = _Parameters.DocumentType;
                            // The salesman code, purchaseman code, own-fiches flag and branch
                            // number all come from sData.ActiveUser, so the same report can return
                            // different rows for different logged-in users. Each link in these
                            // property chains must be non-null, or a NullReferenceException ends
                            // the worker task.
                            Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                            Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                            Parameters.OnlyOwnFiches = sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                            Parameters.BranchNo = sData.ActiveUser.UserDetail.Branch.NR;
                            Parameters.ForReport = true;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            var query = await wf.FicheList(Parameters);
                            // A null list gets its own failure message. An empty list fails with
                            // the default text, which is identical here. Only a list with at least
                            // one fiche succeeds.
                            if (query != null)
                            {
                                if (query != null && query.Count > 0)
                                {
                                    result.IsSucceeded = true;
                                    result.ReturnData = query;
                                    return result;
                                }
                            }
                            else
                            {
                                result.IsSucceeded = false;
                                result.Message = "Sipariş fişi bulunamadı.";
                                result.ReturnData = null;
                            }
                            return result;
                        }

                    // Calls PendingOrders with eOrderPendingReport wrappers, following the same
                    // first-wrapper rule as the report cases above.
                    case "BekleyenSiparisler":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Sipariş hareketi bulunamadı.");
                            eOperationResult<IList<eOrderPendingReport>> pendingList = await wResult.PendingOrders(_Parameters);
                            if (pendingList.IsSucceeded)
                            {
                                var pendings = JsonConvert.DeserializeObject<IList<eOrderPendingReport>>(pendingList.ReturnData.ToString());
                                if (pendings != null)
                                {
                                    var pLines = pendings[0].Hareketler;
                                    if (pLines != null && pLines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = pLines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = pendingList.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Invoice lists use FicheSource 1 with the same user-derived filters as the
                    // order list, including the purchaseman code.
                    case "FaturaListesi":
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eOperationResult<object> result = new eOperationResult<object>(eOperationResultType.Failed, "", "Fatura fişi bulunamadı.");
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            Parameters.FicheSource = 1;
                            Parameters.BeginDate = _Parameters.Date1.ToString("yyyy-MM-dd");
                            Parameters.EndDate = _Parameters.Date2.ToString("yyyy-MM-dd");
                            Parameters.PurchaseOrSales = _Parameters.PurchaseOrSales;
                            Parameters.DOCUMENTTYPE = _Parameters.DocumentType;
                            Parameters.CustomerCode = _Parameters.CustomerCode;
                            Parameters.CustomerCode2 = _Parameters.CustomerCode2;
                            Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                            Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                            Parameters.OnlyOwnFiches = sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                            Parameters.BranchNo = sData.ActiveUser.UserDetail.Branch.NR;
                            Parameters.ForReport = true;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            var query = await wf.FicheList(Parameters);
                            if (query != null)
                            {
                                if (query != null && query.Count > 0)
                                {
                                    result.IsSucceeded = true;
                                    result.ReturnData = query;
                                    return result;
                                }
                            }
                            else
                            {
                                result.IsSucceeded = false;
                                result.Message = "Fatura fişi bulunamadı.";
                                result.ReturnData = null;
                            }
                            return result;
                        }

                    // Delivery notes use FicheSource 2. Unlike the order and invoice branches, no
                    // PurchasemanCode is set on the parameters.
                    case "IrsaliyeListesi":
                        using (wFicheManager wf = new wFicheManager())
                        {
                            eOperationResult<object> result = new eOperationResult<object>(eOperationResultType.Failed, "", "İrsaliye fişi bulunamadı.");
                            eTempFicheParameters Parameters = new eTempFicheParameters();
                            Parameters.FicheSource = 2;
                            Parameters.BeginDate = _Parameters.Date1.ToString("yyyy-MM-dd");
                            Parameters.EndDate = _Parameters.Date2.ToString("yyyy-MM-dd");
                            Parameters.PurchaseOrSales = _Parameters.PurchaseOrSales;
                            Parameters.DOCUMENTTYPE = _Parameters.DocumentType;
                            Parameters.CustomerCode = _Parameters.CustomerCode;
                            Parameters.CustomerCode2 = _Parameters.CustomerCode2;
                            // The salesman code, own-fiches flag and branch number are taken from
                            // the logged-in user, as in the other fiche lists.
                            Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                            Parameters.OnlyOwnFiches = sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                            Parameters.BranchNo = sData.ActiveUser.UserDetail.Branch.NR;
                            Parameters.ForReport = true;
                            Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                            var query = await wf.FicheList(Parameters);
                            if (query != null)
                            {
                                if (query != null && query.Count > 0)
                                {
                                    result.IsSucceeded = true;
                                    result.ReturnData = query;
                                    return result;
                                }
                            }
                            else
                            {
                                result.IsSucceeded = false;
                                result.Message = "İrsaliye fişi bulunamadı.";
                                result.ReturnData = null;
                            }
                            return result;
                        }

                    // Calls stockBalance with eStockBalanceReport wrappers. The next cases follow
                    // the same shape, each with its own wReports method and wrapper type.
                    case "StokBakiye":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockBalanceReport>> PData = await wResult.stockBalance(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockBalanceReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    case "DepodakiUrunler":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockWarehouseBalanceReport>> PData = await wResult.stockWarehouseBalance(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockWarehouseBalanceReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    case "UrunHangiDepolarda":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockInWarehouseReport>> PData = await wResult.stockInWarehouse(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockInWarehouseReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Reuses eStockBalanceReport, but fills it from stockNotSales, so this report
                    // and StokBakiye share the same row shape.
                    case "HareketGormeyenStoklar":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockBalanceReport>> PData = await wResult.stockNotSales(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockBalanceReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    case "EncokSatilanStok":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockTopSale_BuyReport>> PData = await wResult.stockTopSales(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockTopSale_BuyReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    case "EncokAlinanStok":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockTopSale_BuyReport>> PData = await wResult.stockTopBuy(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockTopSale_BuyReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // The inventory report is filled from stockCost with eStockCostReport
                    // wrappers.
                    case "StokEnvanter":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eStockCostReport>> PData = await wResult.stockCost(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var stockBalance = JsonConvert.DeserializeObject<IList<eStockCostReport>>(PData.ReturnData.ToString());
                                if (stockBalance != null)
                                {
                                    var lines = stockBalance[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Cash lines arrive as a flat JSON list of eCashLine with no wrapper. The
                    // Count check comes before any use, so an empty array fails with the default
                    // message instead of throwing.
                    case "CashLineDetail":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCashLine>> PData = await wResult.cashLineDetail(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var cash = JsonConvert.DeserializeObject<IList<eCashLine>>(PData.ReturnData.ToString());
                                // A null or empty list leaves rslt as the default failure.
                                if (cash != null && cash.Count > 0)
                                {
                                    rslt.IsSucceeded = true;
                                    rslt.ReturnData = cash;
                                    return rslt;
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    case "BankLineDetail":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eBankLine>> PData = await wResult.bankLineDetail(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var bank = JsonConvert.DeserializeObject<IList<eBankLine>>(PData.ReturnData.ToString());
                                if (bank != null && bank.Count > 0)
                                {
                                    rslt.IsSucceeded = true;
                                    rslt.ReturnData = bank;
                                    return rslt;
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // CheckDetail and BondDetail make the identical checkBondDetail call with the
                    // same _Parameters. Only the title from SetTitle differs, so any filtering
                    // between checks and bonds must already be inside _Parameters.
                    case "CheckDetail":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCCheckBondReport>> PData = await wResult.checkBondDetail(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var cbs = JsonConvert.DeserializeObject<IList<eCCheckBondReport>>(PData.ReturnData.ToString());
                                if (cbs != null)
                                {
                                    var lines = cbs[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // Same call as CheckDetail; see the note there.
                    case "BondDetail":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCCheckBondReport>> PData = await wResult.checkBondDetail(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var cbs = JsonConvert.DeserializeObject<IList<eCCheckBondReport>>(PData.ReturnData.ToString());
                                if (cbs != null)
                                {
                                    var lines = cbs[0].Hareketler;
                                    if (lines != null && lines.Count > 0)
                                    {
                                        rslt.IsSucceeded = true;
                                        rslt.ReturnData = lines;
                                        return rslt;
                                    }
                                }
                            }
                            else
                            {
                                rslt.IsSucceeded = false;
                                rslt.Message = PData.Message;
                                rslt.ReturnData = null;
                            }
                            return rslt;
                        }

                    // This case guards Count before indexing. A null result, an empty array or a
                    // first wrapper without lines all give the default failure instead of an
                    // exception. On service failure only Message changes, because IsSucceeded is
                    // already false from construction.
                    case "TahsilatDetayListe":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCColDetailReport>> PData = await wResult.customerCollectionDetail(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var cols = JsonConvert.DeserializeObject<IList<eCColDetailReport>>(PData.ReturnData.ToString());
                                // The wrapper check and the line check are combined into one
                                // condition. Success is set without an early return, and the
                                // single return below covers every path.
                                if (cols != null && cols.Count > 0 && cols[0].Hareketler != null && cols[0].Hareketler.Count > 0)
                                {
                                    rslt.IsSucceeded = true;
                                    rslt.ReturnData = cols[0].Hareketler;
                                }
                            }
                            else
                                rslt.Message = PData.Message;
                            return rslt;
                        }

                    case "TahsilatOzetListe":
                        using (wReports wResult = new wReports())
                        {
                            eOperationResult<object> rslt = new eOperationResult<object>(eOperationResultType.Failed, "", "Hareket bulunamadı.");
                            eOperationResult<IList<eCColSummaryReport>> PData = await wResult.customerCollectionSummary(_Parameters);
                            if (PData.IsSucceeded)
                            {
                                var cols = JsonConvert.DeserializeObject<IList<eCColSummaryReport>>(PData.ReturnData.ToString());
                                if (cols != null && cols.Count > 0 && cols[0].Hareketler != null && cols[0].Hareketler.Count > 0)
                                {
                                    rslt.IsSucceeded = true;
                                    rslt.ReturnData = cols[0].Hareketler;
                                }
                            }
                            else
                                rslt.Message = PData.Message;
                            return rslt;
                        }

                    // Visits come from VisitService with an eVisitSP built from the two dates, the
                    // user's own-fiches flag and sData.Company.ID, rather than from _Parameters as
                    // a whole.
                    case "ZiyaretListesi":
                        using (VisitService wVisit = new VisitService())
                        {
                            eOperationResult<object> result = new eOperationResult<object>(eOperationResultType.Failed, "", "Ziyaret fişi bulunamadı.");
                            eVisitSP parameters = new eVisitSP();
                            parameters.Date1 = _Parameters.Date1;
                            parameters.Date2 = _Parameters.Date2;
                            parameters.OnlyOwnFiches = sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                            parameters.CompanyID = sData.Company.ID;
                            var query = await wVisit.VisitList(parameters);
                            if (query.IsSucceeded)
                            {
                                var visit = JsonConvert.DeserializeObject<IList<eVisit>>(query.ReturnData.ToString());
                                if (visit != null)
                                {
                                    if (visit != null && visit.Count > 0)
                                    {
                                        // Each StartDate is replaced in place by
                                        // sData.DateStringFromDatabase before binding. The grid
                                        // and the objects later handed to popVisitDetail both
                                        // carry the converted value.
                                        for (int i = 0; i < visit.Count; i++)
                                        {
                                            visit[i].StartDate = sData.DateStringFromDatabase(visit[i].StartDate);
                                        }
                                        result.IsSucceeded = true;
                                        result.ReturnData = visit;
                                        return result;
                                    }
                                }
                            }
                            else
                            {
                                result.IsSucceeded = false;
                                result.Message = query.Message;
                                result.ReturnData = null;
                            }
                            return result;
                        }

                    // Any report name without a case here, such as StokExtre, which SetTitle does
                    // know, ends here. BindData treats this like any other failure: it pops the
                    // page and shows "Veri bulunamadı.".
                    default:
                        return new eOperationResult<object>(eOperationResultType.Failed, "", "Veri bulunamadı.");
                }
            });
        }

        /// <summary>
        /// Builds the columns first and then loads the rows. This order makes prepareReportDesign
        /// capture OriginalSettings from a grid that has columns but no data. As async void, it
        /// runs on after the constructor returns.
        /// </summary>
        private async void BindData()
        {
            // prepareReportDesign must finish before ItemsSource is set, so that the grid binds
            // rows to the attribute-driven columns.
            await prepareReportDesign();
            eOperationResult<object> Result = await ShowReport();

            if (Result.IsSucceeded)
            {
                // The grid binds each column by FieldName, which FieldNames took from property
                // names of _classInfo's type. The rows' type must therefore expose properties with
                // the same names for cells to show values.
                reportGrid.ItemsSource = Result.ReturnData;
                sData.hideIndicator(indicator);
            }
            else
            {
                // On failure the indicator is hidden, this page is popped, and then the message is
                // shown. The user lands back on the previous page with the reason as a short
                // message.
                sData.hideIndicator(indicator);
                await Navigation.PopAsync();
                sData.ShortMessage(Result.Message);
            }
        }

        /// <summary>
        /// Collects one ReportAttribute copy for each attribute found on the properties of a type,
        /// on a worker thread. With isHeader true the type is e's own runtime type. With false, the
        /// element type is cut out of a generic type's name by ConvertString. The method returns
        /// null when no type name is found, and an empty list when the type has no attributed
        /// properties.
        /// </summary>
        private Task<List<ReportAttribute>> FieldNames(object e, bool isHeader)
        {
            return Task.Run(() =>
            {
                string atype = "";
                // GetType needs an instance, so a null e throws NullReferenceException inside the
                // task, and the exception reaches the awaiting prepareReportDesign.
                Type t = e.GetType();
                PropertyInfo[] pInfos = null;
                if (t != null)
                {
                    if (isHeader)
                    {
                        // Header mode uses the object's own assembly-qualified name, so
                        // prepareReportDesign reads the attributes declared on _classInfo's class.
                        atype = t.AssemblyQualifiedName;
                    }
                    else
                    {
                        // For a generic list type, the assembly-qualified name has the form
                        // "System.Collections.Generic.List`1[[Element, ElementAssembly, …]], …".
                        // ConvertString returns the part between the first "[[" and the first
                        // "]]", which is the element type's own assembly-qualified name. A
                        // non-generic type yields an empty string, so no type is resolved.
                        atype = ConvertString(t.AssemblyQualifiedName);
                    }

                    if (!string.IsNullOrWhiteSpace(atype))
                    {
                        // Type.GetType resolves the assembly-qualified name, and a new instance is
                        // created only so that its properties can be listed. The type needs a
                        // public parameterless constructor. A name that does not resolve gives
                        // null, and CreateInstance then throws ArgumentNullException.
                        pInfos = Activator.CreateInstance(Type.GetType(atype)).GetType().GetProperties();
                    }
                }
                List<ReportAttribute> atts = null;
                if (pInfos != null)
                {
                    atts = new List<ReportAttribute>();
                    foreach (PropertyInfo pInfo in pInfos)
                    {
                        // Properties are visited in the order reflection returns them, so column
                        // order follows that order. A property without a ReportAttribute produces
                        // nothing. If a property carries more than one, each copy becomes a
                        // separate entry.
                        object[] types = pInfo.GetCustomAttributes(typeof(ReportAttribute), true);
                        foreach (object type in types)
                        {
                            var rAttr = type as ReportAttribute;
                            if (rAttr != null)
                            {
                                // Each entry is a new attribute object rather than the one read
                                // from metadata. FieldName comes from the property's name, not
                                // from the attribute, so the grid's field binding follows the
                                // property.
                                ReportAttribute attribute = new ReportAttribute();
                                attribute.Caption = rAttr.Caption;
                                attribute.FieldName = pInfo.Name;
                                attribute.DisplayFormat = rAttr.DisplayFormat;
                                attribute.FixedStyle = rAttr.FixedStyle;
                                attribute.IsTotalSummary = rAttr.IsTotalSummary;
                                attribute.SummaryType = rAttr.SummaryType;
                                attribute.IsVisible = rAttr.IsVisible;
                                attribute.Width = rAttr.Width;
                                // The short CLR type name is stored. For example, string gives
                                // "String", int gives "Int32", DateTime gives "DateTime" and int?
                                // gives "Nullable`1". prepareReportDesign compares these exact
                                // names, so a nullable property gets no column.
                                attribute.FieldType = pInfo.PropertyType.Name;
                                atts.Add(attribute);
                            }
                        }
                    }
                }
                return atts;
            });
        }

        /// <summary>
        /// Creates one grid column for each visible attribute, choosing the column kind from
        /// FieldType. Attributes whose type name matches none of the branches are skipped. After
        /// all columns are added, the layout is saved as OriginalSettings. Columns are added to
        /// whatever the grid already holds, and the only caller is BindData.
        /// </summary>
        private async Task prepareReportDesign()
        {
            // Header mode reads the attributes of _classInfo's own class, not those of a list's
            // element type.
            List<ReportAttribute> headerAtts = await FieldNames(_classInfo, true);
            if (headerAtts != null && headerAtts.Count > 0)
            {
                for (int d = 0; d < headerAtts.Count; d++)
                {
                    var attr = headerAtts[d];
                    if (attr.IsVisible)
                    {
                        // Text fields get a TextColumn whose auto-filter matches values that
                        // contain the typed text anywhere.
                        if (attr.FieldType == "String")
                        {
                            DevExpress.Mobile.DataGrid.TextColumn layoutColumn1 = new DevExpress.Mobile.DataGrid.TextColumn();
                            layoutColumn1.FieldName = attr.FieldName;
                            layoutColumn1.Caption = attr.Caption;
                            layoutColumn1.AutoFilterCondition = DevExpress.Data.AutoFilterCondition.Contains;
                            layoutColumn1.FixedStyle = attr.FixedStyle;
                            layoutColumn1.DisplayFormat = attr.DisplayFormat;
                            // A Width of 0 keeps the grid's default width. Otherwise the stored
                            // width applies. For example, width 80 gives 80 on a phone, 128 on a
                            // tablet, and 208 on a tablet whose page is wider than it is tall. The
                            // landscape assignment replaces the 1.6 result; it does not multiply
                            // it.
                            if (attr.Width != 0)
                            {
                                layoutColumn1.Width = attr.Width;

                                if (Device.Idiom == TargetIdiom.Tablet)
                                {
                                    // this.Width and this.Height are read when this method runs,
                                    // during BindData, so orientation is judged once at that
                                    // moment and is not updated on later rotation.
                                    layoutColumn1.Width = attr.Width * 1.6;

                                    if (this.Width > this.Height)
                                        layoutColumn1.Width = attr.Width * 2.6;
                                }
                            }

                            reportGrid.Columns.Add(layoutColumn1);
                        }
                        else if (attr.FieldType == "Int32" || attr.FieldType == "Decimal" || attr.FieldType == "Double")
                        {
                            // Only Int32, Decimal and Double become number columns. Int64, Single
                            // or nullable numeric properties match no branch and get no column.
                            DevExpress.Mobile.DataGrid.NumberColumn layoutColumn2 = new DevExpress.Mobile.DataGrid.NumberColumn();
                            layoutColumn2.FieldName = attr.FieldName;
                            layoutColumn2.Caption = attr.Caption;
                            layoutColumn2.FixedStyle = attr.FixedStyle;
                            layoutColumn2.DisplayFormat = attr.DisplayFormat;
                            layoutColumn2.AutoFilterCondition = DevExpress.Data.AutoFilterCondition.Contains;
                            if (attr.Width != 0)
                            {
                                layoutColumn2.Width = attr.Width;
                                if (Device.Idiom == TargetIdiom.Tablet)
                                {
                                    layoutColumn2.Width = attr.Width * 1.6;

                                    if (this.Width > this.Height)
                                        layoutColumn2.Width = attr.Width * 2.6;
                                }
                            }

                            reportGrid.Columns.Add(layoutColumn2);
                            // A total summary is added only for number and date columns whose
                            // attribute asks for one. The summary kind comes from SummaryType,
                            // null values are skipped, and FieldName ties the summary to its
                            // column.
                            if (attr.IsTotalSummary)
                            {
                                GridColumnSummary summary = new GridColumnSummary();
                                summary.FieldName = attr.FieldName;
                                summary.DisplayFormat = attr.DisplayFormat;
                                summary.IgnoreNullValues = true;
                                summary.Type = attr.SummaryType;

                                reportGrid.TotalSummaries.Add(summary);
                            }
                        }
                        else if (attr.FieldType == "DateTime")
                        {
                            // Date fields get a DateColumn with the same width scaling and
                            // optional total summary as the number columns.
                            DevExpress.Mobile.DataGrid.DateColumn layoutColumn2 = new DevExpress.Mobile.DataGrid.DateColumn();
                            layoutColumn2.FieldName = attr.FieldName;
                            layoutColumn2.Caption = attr.Caption;
                            layoutColumn2.FixedStyle = attr.FixedStyle;
                            layoutColumn2.DisplayFormat = attr.DisplayFormat;
                            layoutColumn2.AutoFilterCondition = DevExpress.Data.AutoFilterCondition.Contains;
                            if (attr.Width != 0)
                            {
                                layoutColumn2.Width = attr.Width;
                                if (Device.Idiom == TargetIdiom.Tablet)
                                {
                                    layoutColumn2.Width = attr.Width * 1.6;

                                    if (this.Width > this.Height)
                                        layoutColumn2.Width = attr.Width * 2.6;
                                }
                            }

                            reportGrid.Columns.Add(layoutColumn2);
                            if (attr.IsTotalSummary)
                            {
                                GridColumnSummary summary = new GridColumnSummary();
                                summary.FieldName = attr.FieldName;
                                summary.DisplayFormat = attr.DisplayFormat;
                                summary.IgnoreNullValues = true;
                                summary.Type = attr.SummaryType;

                                reportGrid.TotalSummaries.Add(summary);
                            }
                        }
                        else if (attr.FieldType == "Boolean")
                        {
                            // Boolean fields get a SwitchColumn. They never get a summary, and
                            // their width is not scaled for tablets.
                            DevExpress.Mobile.DataGrid.SwitchColumn layoutColumn3 = new DevExpress.Mobile.DataGrid.SwitchColumn();
                            layoutColumn3.FieldName = attr.FieldName;
                            layoutColumn3.Caption = attr.Caption;
                            layoutColumn3.FixedStyle = attr.FixedStyle;
                            layoutColumn3.DisplayFormat = attr.DisplayFormat;
                            layoutColumn3.AutoFilterCondition = DevExpress.Data.AutoFilterCondition.Contains;
                            if (attr.Width != 0) { layoutColumn3.Width = attr.Width; }
                            reportGrid.Columns.Add(layoutColumn3);
                        }
                    }
                }

                // The baseline layout is captured only when at least one attribute was found. It
                // includes every column added above but no stored design, because
                // LoadReportSettings only runs later from the picker or the reset action.
                OriginalSettings = reportGrid.SaveLayoutToXml();
            }
        }

        /// <summary>
        /// Returns the text between the first "[[" and the first "]]" in s, or an empty string when
        /// either marker is missing. For example, "A[[B, C]]D" gives startKontrol 1 + 2 = 3 and
        /// endKontrol 7, so Substring(3, 4) returns "B, C".
        /// </summary>
        private string ConvertString(string s)
        {
            if (s.Contains("[[") && s.Contains("]]"))
            {
                // The + 2 skips the two opening brackets themselves. The length endKontrol −
                // startKontrol stops just before the closing pair.
                int startKontrol = s.IndexOf("[[") + 2;
                int endKontrol = s.IndexOf("]]");
                return s.Substring(startKontrol, endKontrol - startKontrol);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Adds custom items to the grid's popup menu, but only for column menus, and only while
        /// columns are not auto-sized. In every other case the grid's own menu is left untouched.
        /// The column is stored in ActiveColumn so the click handlers know which column to change.
        /// </summary>
        void OnPopupMenuCustomization(object sender, PopupMenuEventArgs e)
        {
            if (e.MenuType != GridPopupMenuType.Column || reportGrid.ColumnsAutoWidth)
                return;
            ActiveColumn = e.Column;
            // The items offered depend on the current pin state. An unpinned column gets pin-left,
            // pin-right and width. A left-pinned column gets pin-right, unpin and width. A
            // right-pinned column gets pin-left, unpin and width. The width item is always added
            // last.
            if (e.Column.FixedStyle == FixedStyle.Right || e.Column.FixedStyle == FixedStyle.None)
            {
                CreatePopupMenuItem(e, "Sol Tarafa Sabitle", OnLeftFixedColumnItemClick);
            }
            if (e.Column.FixedStyle == FixedStyle.Left || e.Column.FixedStyle == FixedStyle.None)
            {
                CreatePopupMenuItem(e, "Sağ Tarafa Sabitle", OnRightFixedColumnItemClick);
            }
            if (e.Column.FixedStyle == FixedStyle.Left || e.Column.FixedStyle == FixedStyle.Right)
            {
                CreatePopupMenuItem(e, "Sabitlemeyi Kaldır", OnNoneFixedColumnItemClick);
            }
            CreatePopupMenuItem(e, "Kolon Genişliğini Düzenle", SetColumnWidth);
        }

        /// <summary>
        /// Builds a fresh menu item each time the menu opens and attaches the given handler, so
        /// each item carries exactly one subscription.
        /// </summary>
        void CreatePopupMenuItem(PopupMenuEventArgs e, string caption, EventHandler eventHandler)
        {
            PopupMenuItem menuItem = new PopupMenuItem();
            menuItem.Caption = caption;
            menuItem.Click += eventHandler;
            e.Menu.Items.Add(menuItem);
        }

        void OnLeftFixedColumnItemClick(object sender, EventArgs e)
        {
            OnFixedItemClickCore(FixedStyle.Left, sender as PopupMenuItem, OnLeftFixedColumnItemClick);
        }

        void OnRightFixedColumnItemClick(object sender, EventArgs e)
        {
            OnFixedItemClickCore(FixedStyle.Right, sender as PopupMenuItem, OnRightFixedColumnItemClick);
        }

        void OnNoneFixedColumnItemClick(object sender, EventArgs e)
        {
            OnFixedItemClickCore(FixedStyle.None, sender as PopupMenuItem, OnNoneFixedColumnItemClick);
        }

        /// <summary>
        /// Shared by the three pin handlers. The clicked item's handler is detached first, so the
        /// item no longer holds a reference to this page. The stored column is then given the new
        /// style, and ActiveColumn is cleared so a later click without a new menu changes nothing.
        /// If sender is not a PopupMenuItem, item is null and the unsubscribe throws.
        /// </summary>
        void OnFixedItemClickCore(FixedStyle style, PopupMenuItem item, EventHandler eventHandler)
        {
            item.Click -= eventHandler;
            // A null ActiveColumn means the menu's column was already used by another pin click,
            // so nothing changes.
            if (ActiveColumn == null) return;
            ActiveColumn.FixedStyle = style;
            ActiveColumn = null;
        }

        /// <summary>
        /// Opens the width picker preset to the active column's width. The choice itself is applied
        /// later by PickerColumnWidth_Changed. Unlike the pin handlers, this does not clear
        /// ActiveColumn.
        /// </summary>
        void SetColumnWidth(object sender, EventArgs e)
        {
            double ColumnWidth = 0;
            // A column without an explicit width reports NaN, which is shown and preselected as
            // 100.
            if (Double.IsNaN(ActiveColumn.Width))
            {
                ColumnWidth = 100;
            }
            else
            {
                ColumnWidth = ActiveColumn.Width;
            }

            // The picker is updated and focused on the main thread, because it is a UI element and
            // this handler may be called from the menu's event.
            Device.BeginInvokeOnMainThread(() =>
            {
                // For example, a width of 120 gives the title "Mevcut Genişlik = 120" and
                // preselects the entry 120. A width outside the 10–500 steps of ColumnsWidthList
                // has no entry to preselect.
                PickerColumnWidth.Title = "Mevcut Genişlik = " + ColumnWidth.ToString();
                PickerColumnWidth.SelectedItem = ColumnWidth;
                PickerColumnWidth.Focus();
            });
        }

        /// <summary>
        /// Offers the two layout actions. The cancel text "Kapat", or dismissing the sheet, matches
        /// no case, so nothing happens.
        /// </summary>
        private async void onSettingsTapped(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Seçim", "Kapat", null,
                "Ayarları Kaydet/Sil", "Ayarları Sıfırla");

            // The returned string is compared with the same literals that were passed to
            // DisplayActionSheet. Renaming a button requires changing both places.
            switch (action)
            {
                case "Ayarları Kaydet/Sil":
                    SaveReportSettings();
                    break;

                case "Ayarları Sıfırla":
                    ResetReportSettings();
                    break;
            }
        }

        /// <summary>
        /// Captures the grid's current layout, including pinning and column widths, as XML. It
        /// hands that XML together with the report name to the ReportSettings page. The report name
        /// is also the folder name GetDesignFiles and LoadReportSettings use for this report.
        /// </summary>
        async void SaveReportSettings()
        {
            string xml = reportGrid.SaveLayoutToXml();
            string ReportName = _Parameters.ReportName;

            await Navigation.PushAsync(new ReportSettings(ReportName, xml));
        }

        /// <summary>
        /// After confirmation, restores the layout captured when columns were built. Stored design
        /// files and the PickerFileList selection are not changed.
        /// </summary>
        private async void ResetReportSettings()
        {
            bool isApproved = await DisplayAlert("UYARI.", "Rapor ayarları ilk haline döndürülecektir.Emin misiniz.? ", "Tamam", "Vazgeç");
            if (isApproved)
            {
                sData.showIndicator(indicator);
                await LoadReportSettings(true, "");
                sData.hideIndicator(indicator);
                sData.ShortMessage("Ayarlar orjinal haline getirildi.");
            }
        }

        /// <summary>
        /// With originalReport true, restores OriginalSettings and ignores DesignName. With false,
        /// reads DesignName from the folder built from sData.CompanyInfo(), "Reports" and the
        /// report name, and applies it as the layout. A file that cannot be opened leaves the
        /// layout unchanged without any message.
        /// </summary>
        private async Task LoadReportSettings(bool originalReport, string DesignName)
        {
            sData.showIndicator(indicator);
            // The reset path restores whatever OriginalSettings holds, which is an empty string
            // when no columns were built.
            if (originalReport)
            {
                reportGrid.RestoreLayoutFromXml(OriginalSettings);
            }
            else
            {
                // Each folder level uses OpenIfExists, so a missing folder is created instead of
                // causing an error. The first visit to a report therefore leaves an empty design
                // folder behind. GetDesignFiles builds the same path, so picker names map back to
                // these files.
                var foldr = await (await (await FileSystem.Current.LocalStorage
                .CreateFolderAsync(sData.CompanyInfo(), CreationCollisionOption.OpenIfExists))
                .CreateFolderAsync("Reports", CreationCollisionOption.OpenIfExists))
                .CreateFolderAsync(_Parameters.ReportName, CreationCollisionOption.OpenIfExists);

                IFile file;
                // Any exception from GetFileAsync, including a missing file, becomes a null file,
                // and the grid keeps its current layout.
                try
                {
                    file = await foldr.GetFileAsync(DesignName);
                }
                catch (Exception)
                {
                    file = null;
                }

                // The whole file is read as text and handed to the grid. The file is expected to
                // hold layout XML like the XML SaveReportSettings captures.
                if (file != null)
                {
                    var Out = await file.ReadAllTextAsync();
                    reportGrid.RestoreLayoutFromXml(Out);
                }
            }
            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Returning false lets the default back-button handling run, so the page is popped as
        /// usual.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Task.Delay(100);
            return false;
        }

        /// <summary>
        /// Chooses the DevExpress grid theme from the app's requested OS theme: Unspecified and
        /// Light give "Light", Dark gives "Dark", and any other value keeps the current name. Every
        /// setting goes through ThemeManager's static members rather than through reportGrid
        /// itself.
        /// </summary>
        private void SetTheme()
        {
            var AppTheme = Application.Current.RequestedTheme;
            // Unspecified is treated like Light, so a device without a theme preference gets the
            // light grid theme but not the custom colours below, which only apply to an explicit
            // Light theme.
            switch (AppTheme)
            {
                case OSAppTheme.Unspecified:
                    ThemeManager.ThemeName = "Light";
                    break;

                case OSAppTheme.Light:
                    ThemeManager.ThemeName = "Light";
                    break;

                case OSAppTheme.Dark:
                    ThemeManager.ThemeName = "Dark";
                    break;

                default:
                    break;
            }

            // Only an explicit Light theme gets custom header, cell, selection and summary colours
            // and Tahoma fonts. The total summary row reuses the header's hex colour and white
            // font, so the two bands look alike.
            if (AppTheme == OSAppTheme.Light)
            {
                ThemeManager.ThemeName = "Light";
                ThemeManager.Theme.HeaderCustomizer.BackgroundColor = Color.FromHex("3E6F3F");
                ThemeFontAttributes ff = new ThemeFontAttributes("Tahoma", ThemeFontAttributes.FontSizeFromNamedSize(NamedSize.Default), FontAttributes.None, Color.White);
                ThemeManager.Theme.HeaderCustomizer.Font = ff;
                ThemeManager.Theme.CellCustomizer.SelectionColor = Color.Maroon;
                ThemeFontAttributes ff2 = new ThemeFontAttributes("Tahoma", ThemeFontAttributes.FontSizeFromNamedSize(NamedSize.Default), FontAttributes.None, Color.Black);
                ThemeManager.Theme.CellCustomizer.Font = ff2;
                ThemeManager.Theme.CellCustomizer.SelectionFontColor = Color.White;
                ThemeManager.Theme.TotalSummaryCustomizer.BackgroundColor = Color.FromHex("3E6F3F");
                ThemeFontAttributes ff3 = new ThemeFontAttributes("Tahoma", ThemeFontAttributes.FontSizeFromNamedSize(NamedSize.Default), FontAttributes.None, Color.White);
                ThemeManager.Theme.TotalSummaryCustomizer.Font = ff3;
                ThemeManager.Theme.NewItemRowCustomizer.Font = ff3;
            }

            // RefreshTheme runs in every case, so the name chosen in the switch takes effect even
            // when no custom colours were set.
            ThemeManager.RefreshTheme();
        }

        /// <summary>
        /// Lists the stored layout files for this report and rebuilds PickerFileList from them. The
        /// folder path is the same one LoadReportSettings reads, so a name chosen in the picker
        /// resolves back to a file there.
        /// </summary>
        private async Task GetDesignFiles()
        {
            // Folders are created when missing, so a report with no saved designs yields an empty
            // list rather than an error.
            var foldr = await (await (await FileSystem.Current.LocalStorage
            .CreateFolderAsync(sData.CompanyInfo(), CreationCollisionOption.OpenIfExists))
            .CreateFolderAsync("Reports", CreationCollisionOption.OpenIfExists))
            .CreateFolderAsync(_Parameters.ReportName, CreationCollisionOption.OpenIfExists);

            var result = await foldr.GetFilesAsync();

            FileList = result;

            // The list is cleared first so that repeated OnAppearing calls do not duplicate
            // entries. A placeholder at index 0 means index 0 never stands for a file.
            PickerFileList.Items.Clear();
            PickerFileList.Items.Insert(0, "Dizayn Seçiniz.");
            foreach (IFile file in FileList)
            {
                // Only the text before the first dot is shown. For example, "Monthly.mrd" appears
                // as "Monthly". "Q1.v2.mrd" appears as "Q1", and choosing it makes OnReportChanged
                // ask for "Q1.mrd".
                PickerFileList.Items.Add(file.Name.Split('.')[0]);
            }

            // Resetting to the placeholder may raise OnReportChanged, which ignores index 0, so
            // listing never loads a design by itself.
            PickerFileList.SelectedIndex = 0;
        }

        /// <summary>
        /// A real choice (index 1 or higher) appends ".mrd" to the shown name and loads that file
        /// as the layout. Files with another extension are listed but cannot be loaded this way.
        /// </summary>
        private async void OnReportChanged(object sender, EventArgs e)
        {
            if (PickerFileList.SelectedIndex > 0)
                await LoadReportSettings(false, PickerFileList.SelectedItem.ToString() + ".mrd");
        }

        /// <summary>
        /// Applies the chosen width to the column stored in ActiveColumn by the last column menu.
        /// </summary>
        private void PickerColumnWidth_Changed(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, for example after the list is cleared, and
            // is ignored. Otherwise the selected double is turned into text and back with the
            // current culture on both sides, so 150 becomes "150" and then 150 again.
            if (PickerColumnWidth.SelectedIndex != -1)
                ActiveColumn.Width = Convert.ToDouble(PickerColumnWidth.SelectedItem.ToString());
        }

        /// <summary>
        /// When the width picker loses focus it is hidden and focus returns to the grid. The picker
        /// stays hidden until it is shown again.
        /// </summary>
        private void PickerColumnWidth_Unfocused(object sender, FocusEventArgs e)
        {
            reportGrid.Unfocus();
            PickerColumnWidth.Unfocus();
            PickerColumnWidth.IsVisible = false;
            reportGrid.Focus();
        }
    }
}
