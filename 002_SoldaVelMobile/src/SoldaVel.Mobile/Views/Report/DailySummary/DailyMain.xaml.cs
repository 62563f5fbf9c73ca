/*
 * Runs the parameter page for the daily summary report. On construction it fills a branch picker
 * and a warehouse picker from the local database, preselects the active user's branch and
 * warehouse, and sets the date to today. Changing the branch reloads the warehouses for that
 * branch and clears the warehouse choice. The report button maps the picker names back to branch
 * and warehouse records and sends their numbers and the date to the report worker. When a list
 * comes back, it opens the results page.
 */
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Report.DailySummary;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report.DailySummary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyMain : mCntPage
    {
        /// <summary>
        /// Picker items are added in this list's order, so PickerBranch.SelectedIndex is also a
        /// valid index into this list.
        /// </summary>
        List<eBranch> _BranchList;
        List<eWareHouse> _WarehouseList;
        List<eDailySummary> _dailyList;
        public DailyMain()
        {
            InitializeComponent();
            Title = "Parametreler";
            GetBranchList();
            // The first warehouse load uses the user's own branch number, matching the branch
            // preselected just above.
            GetWarehouseList(sData.ActiveUser.UserDetail.Branch.NR);
            dtReportDate.Date = sData.DateTimeFromDatabase(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            // Without warehouse authorization, both pickers stay locked on the user's default
            // branch and warehouse.
            PickerBranch.IsEnabled = sData.ActiveUser.AuthorizationDetail.AuthWarehouse;
            PickerWarehouse.IsEnabled = sData.ActiveUser.AuthorizationDetail.AuthWarehouse;
            sData.hideIndicator(indicator);
        }
        void GetBranchList()
        {
            using (GeneralLocalDB _db = new GeneralLocalDB())
            {
                _BranchList = _db.GetBranchList();
                if (_BranchList != null)
                {
                    foreach (eBranch item in _BranchList)
                    {
                        PickerBranch.Items.Add(item.NAME);
                    }
                    // Preselection matches by name. If the user's branch name is not in the list,
                    // nothing is selected and the report button will stop with the branch message.
                    eBranch _selectedItem = _BranchList.FirstOrDefault(x => x.NAME == sData.ActiveUser.UserDetail.Branch.NAME);
                    if (_selectedItem != null)
                    {
                        PickerBranch.SelectedItem = _selectedItem.NAME;
                    }
                }
            }
        }
        void GetWarehouseList(int BranchNumber)
        {
            using (GeneralLocalDB _db = new GeneralLocalDB())
            {
                _WarehouseList = _db.GetWareHouseList(BranchNumber);
                // Clearing matters because this runs again on every branch change. Without it,
                // warehouse names from earlier branches would pile up in the picker.
                PickerWarehouse.Items.Clear();
                if (_WarehouseList != null)
                {
                    foreach (eWareHouse item in _WarehouseList)
                    {
                        PickerWarehouse.Items.Add(item.NAME);
                    }
                    eWareHouse _selectedItem = _WarehouseList.FirstOrDefault(x => x.NAME == sData.ActiveUser.UserDetail.Warehouse.NAME);
                    if (_selectedItem != null)
                    {
                        PickerWarehouse.SelectedItem = _selectedItem.NAME;
                    }
                }
            }

        }
        private void PickerBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerBranch.SelectedIndex != -1)
            {
                // A plain index lookup works only because items were added in list order.
                eBranch _Branch = _BranchList == null ? null : _BranchList[PickerBranch.SelectedIndex];
                if (_Branch != null)
                {
                    GetWarehouseList(_Branch.NR);
                    // This drops the default warehouse that GetWarehouseList may have just
                    // preselected, so the user must pick a warehouse for the new branch.
                    PickerWarehouse.SelectedItem = null;
                    PickerWarehouse.SelectedIndex = -1;
                }
            }
        }

        private async void btnReport_Clicked(object sender, EventArgs e)
        {
            using (wReports wReport = new wReports())
            {
                sData.showIndicator(indicator);
                // The selection is resolved by name, not index. If two branches share a name,
                // FirstOrDefault returns the first one.
                string PickerBranchText = PickerBranch.SelectedItem == null ? "" : PickerBranch.SelectedItem.ToString();
                eBranch _Branch = _BranchList == null ? null : _BranchList.FirstOrDefault(f => f.NAME == PickerBranchText);
                if (_Branch == null)
                {
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("İşyeri seçimi yapılmamış");
                    return;
                }
                string PickerWarehouseText = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
                eWareHouse _Warehouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(f => f.NAME == PickerWarehouseText);
                if (_Warehouse == null)
                {
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("Depo seçimi yapılmamış");
                    return;
                }
                // The picked date is formatted with the screen format and parsed back, so only its
                // date part reaches the request.
                DateTime _dtReportDate = sData.DateTimeFromScreen(dtReportDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                eDailySummarySP selectedItem = new eDailySummarySP()
                {
                    BranchNr = _Branch.NR,
                    WarehouseNr = _Warehouse.NR,
                    Date = _dtReportDate
                };
                _dailyList = await wReport.DailySummary(selectedItem);
                // Only a null result counts as no records. Any returned list, even an empty one,
                // opens the results page.
                if (_dailyList == null)
                {
                    await Task.Delay(50);
                    sData.ShortMessage("Kayıt bulunamadı.");
                }
                else
                {
                    await Navigation.PushAsync(new pageDaily(_dailyList));
                }
                // The indicator is hidden after either the message or the navigation push; the
                // early returns above hide it themselves.
                sData.hideIndicator(indicator);
            }
        }
    }
}
