/*
 * Shows visits for a date range, read from the local database or from a server service depending
 * on the status given to the constructor. Picking a period in the segmented control fills the
 * begin and end date pickers, and a change of period or of either date reloads the list. The
 * loaded list is kept in a field, and the search bar filters it into the list view's binding
 * context and updates a count label. Tapping a visit offers a detail popup or a map of its
 * coordinates, and the date group's padding follows device type and orientation.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Helper;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Worker.Visit;
using SoldaVel.Mobile.Model.Visit;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using SoldaVel.Mobile.CustomControls;

namespace SoldaVel.Mobile.Views.Visit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitListPage : mCntPage
    {
        #region ParameterZone

        /// <summary>
        /// The last fetched list, unfiltered and already post-processed; the search filter always
        /// starts from it, so clearing the search shows every loaded visit again.
        /// </summary>
        List<eVisit> _VisitList;
        /// <summary>
        /// Copied into the query's Status, where 1 reads the local database and any other value
        /// calls the server service.
        /// </summary>
        int _VisitStatus;

        #endregion
        #region FormZone

        public VisitListPage(int VisitStatus)
        {
            _VisitStatus = VisitStatus;

            // Define global references.
            InitializeComponent();
            Title = "Ziyaret Listesi";

            List<string> source = sData.DatePeriods();
            this.SegDateControl.ItemsSource = source;
            this.SegDateControl.VisibleSegmentsCount = source.Count;

            // The assignments end on 0, so the first period is selected; going through 1 first
            // makes the last assignment a change from the current index.
            SegDateControl.SelectedIndex = 1;
            this.SegDateControl.SelectedIndex = 0;

            sData.hideIndicator(this.indicator);
        }

        private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            string bd;
            string ed;
            // The selected period index is turned into begin and end date strings, which are
            // parsed back into DateTime values for the pickers.
            sData.GetDateStringForReport(SegDateControl.SelectedIndex, out bd, out ed);

            this.dtBeginDate.Date = sData.DateTimeFromScreen(bd);
            this.dtEndDate.Date = sData.DateTimeFromScreen(ed);

            GetVisitList();

        }

        private void dtBeginDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetVisitList();
        }

        private void dtEndDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetVisitList();
        }

        async void lstVisitList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end of this handler raises ItemSelected again with no
            // item, and this check ignores that second call.
            if (lstVisitList.SelectedItem != null)
            {
                eVisit item = this.lstVisitList.SelectedItem as eVisit;
                var action = await this.DisplayActionSheet("Seçim.", "Vazgeç", null, "İncele", "Konumu Gör");

                // Choosing the cancel option skips the switch but still falls through to the
                // shared clean-up below, which hides the indicator and clears the selection.
                if (action != "Vazgeç")
                {
                    sData.showIndicator(this.indicator);
                    switch (action)
                    {
                        case "İncele":
                            await Task.Delay(50);
                            await Navigation.PushPopupAsync(new popVisitDetail(item), true);
                            sData.hideIndicator(this.indicator);
                            break;
                        case "Konumu Gör":
                            // Without the always-on location permission the map is not opened; the
                            // indicator and selection are reset here because the early return
                            // skips the shared clean-up.
                            if (await Helper.CheckPermission.Check<Xamarin.Essentials.Permissions.LocationAlways>(new Xamarin.Essentials.Permissions.LocationAlways()) != Xamarin.Essentials.PermissionStatus.Granted)
                            {
                                sData.hideIndicator(this.indicator);
                                lstVisitList.SelectedItem = null;
                                return;
                            }

                            // Only the latitude is checked for text; the coordinates are parsed
                            // with sData.numberFormat, and if either fails to parse, the exception
                            // is swallowed and no map opens.
                            if (!string.IsNullOrWhiteSpace(item.Latitude))
                            {
                                try
                                {
                                    double latitude = 0;
                                    double longtitude = 0;

                                    latitude = Convert.ToDouble(item.Latitude, sData.numberFormat);
                                    longtitude = Convert.ToDouble(item.Longtitude, sData.numberFormat);

                                    // MAP

                                    await Navigation.PushAsync(new Mobile.Views.Customers.CustomerMap(latitude, longtitude), true);
                                   
                                }
                                catch (Exception)
                                {

                                }
                            }

                            sData.hideIndicator(this.indicator);
                            break;
                    }
                }

                sData.hideIndicator(this.indicator);
                lstVisitList.SelectedItem = null;
            }
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextChanged();
        }

        private void TextChanged()
        {
            // With no loaded list, an empty list or blank search text, the full loaded list is
            // bound unchanged.
            var filteredList = _VisitList;
            if (_VisitList != null && _VisitList.Count > 0 && !String.IsNullOrWhiteSpace(this.txtSearchBar.Text))
            {
                string SearchText = this.txtSearchBar.Text;
                // Code and name are compared in lower, upper and original case, so "abc" matches
                // the code "ABC12" through the upper-case test; the salesman name is not
                // case-converted, so only the search text's casing varies for it.
                filteredList = filteredList.Where(c => (c.CustomerCode.ToLower().Contains(SearchText.ToLower())) ||
                                                       (c.CustomerName.ToLower().Contains(SearchText.ToLower())) ||
                                                       (c.SalesmanName.ToString().Contains(SearchText.ToLower())) ||
                                                       (c.CustomerCode.ToUpper().Contains(SearchText.ToUpper())) ||
                                                       (c.CustomerName.ToUpper().Contains(SearchText.ToUpper())) ||
                                                       (c.SalesmanName.ToString().Contains(SearchText.ToUpper())) ||
                                                       (c.CustomerCode.Contains(SearchText)) ||
                                                       (c.CustomerName.Contains(SearchText)) ||
                                                       (c.SalesmanName.ToString().Contains(SearchText))
                                                       ).ToList();
            }

            // The list view reads its items from this binding context, so the filtered list
            // replaces what is shown.
            lstVisitList.BindingContext = filteredList;

            if (filteredList != null)
            {
                int count = filteredList.Count;
                lblItemCount.Text = count.ToString() + " Adet";
            }
            else
            {
                // Reached only when nothing has been loaded yet or the last fetch returned null.
                lblItemCount.Text = "0 Adet";
            }
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            double size;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // On a tablet wider than 500, the side padding centres a 500-wide column: a width
                // of 800 gives (800 - 500) / 2 = 150 on each side.
                if (width > 500)
                {
                    size = (width - 500) / 2;
                    stackDateGroup.Padding = new Thickness(size, 10, size, 15);
                }
                else
                {
                    size = (width * 5) / 100;

                    stackDateGroup.Padding = new Thickness(size, 10, size, 15);
                }
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                // Portrait phones get 5% side padding and landscape phones 10%: a 400-wide
                // portrait screen gets 20, an 800-wide landscape screen gets 80.
                if (width < height)
                {
                    size = (width * 5) / 100;

                    stackDateGroup.Padding = new Thickness(size, 10, size, 15);
                }
                else
                {
                    size = (width * 10) / 100;

                    stackDateGroup.Padding = new Thickness(size, 10, size, 15);
                }

            }

            base.OnSizeAllocated(width, height);

            
        }


        /// <summary>
        /// Being async void, callers cannot await this, so reloads started by several events may
        /// overlap, and whichever finishes last sets _VisitList.
        /// </summary>
        async void GetVisitList()
        {
            using (wVisitManager service = new wVisitManager())
            {
                using (var visit = new VisitLocalDB())
                {
                    // The short delay yields once before the indicator is shown and the query is
                    // built.
                    await Task.Delay(50);
                    sData.showIndicator(this.indicator);

                    // FormatDateString
                    eVisitSP sp = new eVisitSP();
                    // Formatting the picker date to the screen format and parsing it back yields a
                    // date-only value in the form the rest of sData expects.
                    sp.Date1 = sData.DateTimeFromScreen(dtBeginDate.Date.Date.ToString(Helper.sData.DateStringFormatForScreen()));
                    sp.Date2 = sData.DateTimeFromScreen(dtEndDate.Date.Date.ToString(Helper.sData.DateStringFormatForScreen()));
                    sp.SalesmanCode = Helper.sData.ActiveUser.UserDetail.Salesman.CODE;
                    sp.OnlyOwnFiches = Helper.sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                    sp.CompanyID = Helper.sData.Company.ID;
                    sp.Status = _VisitStatus;
                    // Status için 0 -> Sunucudaki Listeyi Getir, 1 -> Lokasyonda ki Visitleri Getir. Ayrı bir tabloda tutulmuyor.

                    if (sp.Status == 1)
                    {
                        _VisitList = visit.GetList(sp);
                    }
                    else
                    {
                        _VisitList = await service.VisitList(sp);
                    }

                    if (_VisitList != null)
                    {
                        for (int j = 0; j < _VisitList.Count; j++)
                        {
                            // The start date is reformatted from database form into display form
                            // in place; the list is re-fetched on every load, so this runs once
                            // per item.
                            _VisitList[j].StartDate = Helper.sData.DateStringFromDatabase(_VisitList[j].StartDate);
                            if (string.IsNullOrWhiteSpace(_VisitList[j].CustomerCode))
                            {
                                // A visit with no customer code is labelled as a new customer by
                                // prefixing its name, which also makes that label searchable.
                                _VisitList[j].CustomerName = "( YENİ MÜŞTERİ ) " + _VisitList[j].CustomerName;
                            }
                        }
                    }

                    // Reapplies the current search text, so a reload keeps the user's filter.
                    TextChanged();

                    Helper.sData.hideIndicator(this.indicator);
                }
            }
        }

        private void lstVisitList_Refreshing(object sender, EventArgs e)
        {
            GetVisitList();
            // The load is not awaited, so the pull-to-refresh spinner stops at once while the
            // page's own indicator stays up until loading ends.
            lstVisitList.IsRefreshing = false;
        }

        #endregion
        #region RightsZone

        #endregion
    }
}
