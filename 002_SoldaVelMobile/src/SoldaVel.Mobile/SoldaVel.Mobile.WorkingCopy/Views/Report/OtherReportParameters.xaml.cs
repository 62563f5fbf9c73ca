/*
 * Collects the parameters for a report and then either opens it or sends it by e-mail. The date
 * range comes from the period segment control or the two date pickers. A salesman code comes from
 * a popup over MessagingCenter, and the branch and warehouse come from pickers filled from the
 * local database. The constructor fills the controls, then setElementScreenShow shows or hides
 * controls by report name. The show and e-mail taps copy the control values into the shared
 * eReportParameter before calling the server or moving to the next page.
 */
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Views.Fiche;
using SoldaVel.Mobile.Views.Report.Reports.OtherReport;
using SoldaVel.Mobile.Worker.Reports;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Report
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class OtherReportParameters : mCntPage
    {
        /// <summary>
        /// The caller's parameter object; the tap handlers write into it and pass this same
        /// reference to ReportPage, SendReportEmail and the GPS worker.
        /// </summary>
        eReportParameter _Parameters;
        /// <summary>
        /// Kept in the same order as PickerBranch items, so a picker index picks the matching
        /// branch.
        /// </summary>
        List<eBranch> _BranchList;
        List<eWareHouse> _WarehouseList;

        /// <summary>
        /// Parameters must not be null, since setElementScreenShow and both tap handlers read it
        /// without a check.
        /// </summary>
        public OtherReportParameters(eReportParameter Parameters)
        {
            _Parameters = Parameters;
            InitializeComponent();
            Title = "Parametreler";

            //Date Control Initiliaze
            List<string> Periods = sData.DatePeriods();
            SegDateControl.ItemsSource = Periods;
            SegDateControl.VisibleSegmentsCount = Periods.Count;
            // Setting 1 and then 0 makes the index really change to 0, so SelectionChanged fires
            // and fills the date pickers even when 0 was already selected.
            SegDateControl.SelectedIndex = 1;
            SegDateControl.SelectedIndex = 0;
            GetBranchList();
            sData.hideIndicator(indicator);
            // Loads the warehouses of the user's own branch, whatever branch GetBranchList has
            // preselected.
            GetWarehouseList(sData.ActiveUser.UserDetail.Branch.NR);
            setElementScreenShow();
            // Both pickers share one authorization flag; without it the user keeps the preselected
            // branch and warehouse.
            PickerBranch.IsEnabled = sData.ActiveUser.AuthorizationDetail.AuthWarehouse;
            PickerWarehouse.IsEnabled = sData.ActiveUser.AuthorizationDetail.AuthWarehouse;
        }

        protected override void OnAppearing()
        {
            try
            {
                // The salesman popup sends the chosen salesman here; a null salesman clears both
                // the code and the name.
                MessagingCenter.Subscribe<popSalesmanCard, eSalesman>(this, "popSalesman", (page, salesman) =>
                {
                    if (salesman != null)
                    {
                        txtSalesmanCode.Text = salesman.CODE;
                        lblSalesmanName.Text = salesman.DEFINITION_;
                    }
                    else
                    {
                        txtSalesmanCode.Text = "";
                        lblSalesmanName.Text = "";
                    }
                });
            }
            catch (Exception) { }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Removes the subscription made in OnAppearing, so each appearance holds a single
                // handler and none runs while the page is hidden.
                MessagingCenter.Unsubscribe<popSalesmanCard, eSalesman>(this, "popSalesman");
            }
            catch (Exception) { }
            base.OnDisappearing();
        }

        private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            string datestr1 = "";
            string datestr2 = "";
            // Turns the segment index into two date strings in screen format, which are parsed
            // back into the start and end pickers.
            sData.GetDateStringForReport(SegDateControl.SelectedIndex, out datestr1, out datestr2);

            dtDate1.Date = sData.DateTimeFromScreen(datestr1);
            dtDate2.Date = sData.DateTimeFromScreen(datestr2);
        }

        void GetBranchList()
        {
            // Items are added without clearing first, so this is only meant to run once, from the
            // constructor.
            using (GeneralLocalDB DB = new GeneralLocalDB())
            {
                _BranchList = DB.GetBranchList();
                if (_BranchList != null)
                {
                    foreach (var item in _BranchList)
                    {
                        PickerBranch.Items.Add(item.NAME);
                    }

                    // Branches are matched by name, not NR; if no branch has the user's branch
                    // name, nothing is preselected.
                    var bNR = _BranchList.FirstOrDefault(x => x.NAME == sData.ActiveUser.UserDetail.Branch.NAME);
                    if (bNR != null)
                    {
                        PickerBranch.SelectedItem = bNR.NAME;
                    }
                }
            }
        }

        void GetWarehouseList(int BranchNumber)
        {
            using (GeneralLocalDB DB = new GeneralLocalDB())
            {
                _WarehouseList = DB.GetWareHouseList(BranchNumber);
                // Clears first, because a branch change reloads the list and would otherwise add
                // to the old warehouse names.
                PickerWarehouse.Items.Clear();
                if (_WarehouseList != null)
                {
                    foreach (var item in _WarehouseList)
                    {
                        PickerWarehouse.Items.Add(item.NAME);
                    }

                    // Preselects the user's own warehouse by name, but only when it exists in the
                    // loaded branch.
                    var wNR = _WarehouseList.FirstOrDefault(x => x.NAME == sData.ActiveUser.UserDetail.Warehouse.NAME);
                    if (wNR != null)
                    {
                        PickerWarehouse.SelectedItem = wNR.NAME;
                    }
                }
            }
        }

        private void PickerBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerBranch.SelectedIndex != -1)
            {
                // The null-conditional covers a list that was never loaded; the index maps
                // directly into _BranchList because of the insertion order.
                var branch = _BranchList?[PickerBranch.SelectedIndex];
                if (branch != null)
                {
                    GetWarehouseList(branch.NR);
                    // Clears the selection so no warehouse stays chosen after switching branch,
                    // unless the user picks one again.
                    PickerWarehouse.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Type is a period index as used by sData.GetDateStringForReport; the dates are filled and
        /// the segment control is synced to the same index.
        /// </summary>
        void GetBeginnerDate(int Type)
        {
            string datestr1 = "";
            string datestr2 = "";
            sData.GetDateStringForReport(Type, out datestr1, out datestr2);

            dtDate1.Date = sData.DateTimeFromScreen(datestr1);
            dtDate2.Date = sData.DateTimeFromScreen(datestr2);

            SegDateControl.SelectedIndex = Type;
        }

        void setElementScreenShow()
        {
            // The e-mail option is shown or hidden by the caller's flag, for every report name.
            stackSendEmail.IsVisible = _Parameters.IsEMailVisible;
            switch (_Parameters.ReportName)
            {
                case "SaticiGPSRapor":
                    {
                        stackMainDate.IsVisible = false;
                        stackBaslangicTarih.IsVisible = true;
                        stackBitisTarih.IsVisible = false;
                        stackSalesmanCode.Padding = new Thickness(10, 10, 10, 0);
                        // Users limited to their own fiches cannot change the salesman code, which
                        // is preset to their own salesman.
                        txtSalesmanCode.IsEnabled = !sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                        txtSalesmanCode.Text = sData.ActiveUser.UserDetail.Salesman.CODE;
                        stackBranch.IsVisible = false;
                        stackWarehouse.IsVisible = false;
                        // The GPS report shows only a start date, preset from period 0.
                        GetBeginnerDate(0);
                    }
                    break;
                case "ZiyaretListesi":
                    {
                        stackDateGroup.IsVisible = true;
                        stackBaslangicTarih.IsVisible = true;
                        stackBitisTarih.IsVisible = true;
                        stackBitisTarih.Margin = new Thickness(0, 0, 0, 10);
                        stackSalesmanCode.IsVisible = false;
                        stackBranch.IsVisible = false;
                        stackWarehouse.IsVisible = false;
                        // The visit list shows a start and end date but no salesman, branch or
                        // warehouse, so their values are ignored for it.
                        GetBeginnerDate(0);
                    }
                    break;
                default:
                    {
                        // Any other report name keeps all controls and starts on period index 3.
                        GetBeginnerDate(3);
                    }
                    break;
            }
        }

        private async void txtSalesmanCode_Focused(object sender, FocusEventArgs e)
        {
            await Task.Delay(50);
            // Focusing the code field opens the salesman picker popup; the choice comes back
            // through the "popSalesman" message.
            await Navigation.PushPopupAsync(new popSalesmanCard(1));
        }

        private async void imgShowReport_Tapped(object sender, EventArgs e)
        {
            //POPUP OPEN AND START LOADING
            sData.showIndicator(indicator);
            // Stops early with a message when the server is unreachable, hiding the indicator so
            // it does not stay on screen.
            if (await sData.isServerConnected() == false)
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                return;
            }
            //END

            _Parameters.Date1 = sData.DateTimeFromScreen(dtDate1.Date.Date.ToString(sData.DateStringFormatForScreen()));
            // Only the date part of each picker is kept, passed through the screen date format
            // string and parsed back.
            _Parameters.Date2 = sData.DateTimeFromScreen(dtDate2.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.SalesmanCode = txtSalesmanCode.Text;
            // BranchCode gets a branch name; with nothing selected, it falls back to the user's
            // own branch name.
            _Parameters.BranchCode = PickerBranch.SelectedItem == null ? sData.ActiveUser.UserDetail.Branch.NAME : PickerBranch.SelectedItem.ToString();
            // With no warehouse selected, an empty string is sent rather than null.
            var wareHouseName = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
            _Parameters.WarehouseCode = wareHouseName;
            switch (_Parameters.ReportName)
            {
                case "SaticiGPSRapor":
                    {
                        // The GPS report cannot run without a salesman code, so it stops here with
                        // a message.
                        if (string.IsNullOrWhiteSpace(_Parameters.SalesmanCode))
                        {
                            sData.ShortMessage("Plasiyer kodu boş bırakılamaz..");
                            sData.hideIndicator(indicator);
                            return;
                        }

                        GetSalesmanGPSReport();
                    }
                    break;
                // Report names other than the two cases do nothing here except hide the indicator.
                case "ZiyaretListesi":
                    {
                        await Navigation.PushAsync(new ReportPage(_Parameters, new eVisit()));
                    }
                    break;
            }
            sData.hideIndicator(indicator);
        }

        private async void imgSendEmail_Tapped(object sender, EventArgs e)
        {
            //POPUP OPEN AND START LOADING
            sData.showIndicator(indicator);
            if (await sData.isServerConnected() == false)
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                return;
            }
            //END

            _Parameters.Date1 = sData.DateTimeFromScreen(dtDate1.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.Date2 = sData.DateTimeFromScreen(dtDate2.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.SalesmanCode = txtSalesmanCode.Text;
            // The values are collected the same way as in imgShowReport_Tapped, so the e-mailed
            // report uses the same parameters as the one shown.
            _Parameters.BranchCode = PickerBranch.SelectedItem == null ? sData.ActiveUser.UserDetail.Branch.NAME : PickerBranch.SelectedItem.ToString();
            var wareHouseName = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
            _Parameters.WarehouseCode = wareHouseName;
            await Navigation.PushPopupAsync(new SendReportEmail(_Parameters));

            //POPUP CLOSE AND END LOADING
            sData.hideIndicator(indicator);
        }

        async void GetSalesmanGPSReport()
        {
            using (wReports Worker = new wReports())
            {
                // Without location-always permission the method returns with no message.
                if (await CheckPermission.Check(new Permissions.LocationAlways()) != PermissionStatus.Granted) return;

                // The reply payload is turned into a string and then read back into a typed track
                // list; a failed call and a null list both show the same "no data" message.
                eOperationResult<IList<SoldaVel.Mobile.Model.GPS.eGpsTrack>> Result = await Worker.SalesmanGPSReport(_Parameters);
                if (Result.IsSucceeded)
                {
                    IList<eGpsTrack> gpsList =
                        JsonConvert.DeserializeObject<IList<eGpsTrack>>(Result.ReturnData.ToString());
                    if (gpsList != null)
                    {
                        await Navigation.PushAsync(new SalesmanGPSReport(gpsList));
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.ShortMessage("Veri bulunamadı.");
                    }
                }
                else
                {
                    await Task.Delay(50);
                    sData.ShortMessage("Veri bulunamadı.");
                }

            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            double Marging = 0;

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if (width > 500)
                {
                    // On a tablet wider than 500, the date group is centred at 500 wide; for width
                    // 800 the side padding is (800-500)/2 = 150.
                    Marging = (width - 500) / 2;
                    stackDateGroup.Padding = new Thickness(Marging, 10, Marging, 15);
                }
                else
                {
                    // On a narrower tablet the padding is 5% of the width, for example 20 for
                    // width 400.
                    Marging = width * 5 / 100;
                    stackDateGroup.Padding = new Thickness(Marging, 10, Marging, 15);
                }
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                // On a phone in portrait mode (width < height) the padding is 5% of the width, so
                // 360 gives 18; in landscape it is 10%, so 640 gives 64.
                if (width < height)
                {
                    Marging = width * 5 / 100;
                    stackDateGroup.Padding = new Thickness(Marging, 10, Marging, 15);
                }
                else
                {
                    Marging = width * 10 / 100;
                    stackDateGroup.Padding = new Thickness(Marging, 10, Marging, 15);
                }
            }

            base.OnSizeAllocated(width, height);
        }
    }
}
