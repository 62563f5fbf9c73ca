/*
 * This popup lets the user choose a source branch and warehouse, plus a target branch and
 * warehouse when the document type is 25. It then creates and stores a new stock fiche and opens
 * it. Branch names are loaded once into both branch pickers, and choosing a branch reloads the
 * matching warehouse picker from the local database. The pickers hold only names, so the lists
 * kept in fields are used to map a selection back to its entity. On select, a fiche is prepared
 * from the parameters, filled with the chosen numbers and names, inserted, and made active. The
 * fiche page is then pushed and all popups are closed.
 */
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockFiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popBranchWarehouse : PopupPage
    {
        /// <summary>
        /// These lists are filled in the same order as the picker items, so a picker index or name
        /// can be mapped back to its branch or warehouse.
        /// </summary>
        private List<eBranch> _BranchList;
        private List<eWareHouse> _MainWarehouseList;
        private List<eWareHouse> _TargetWarehouseList;

        /// <summary>
        /// Passed to fiche preparation and to the active-fiche setup; its DOCUMENTTYPE decides
        /// whether a target warehouse is required.
        /// </summary>
        private eTempFicheParameters _Parameters;

        public popBranchWarehouse(eTempFicheParameters Parameters)
        {
            _Parameters = Parameters;

            InitializeComponent();

            GetBranchList();

            // Preselects the active user's own branch; if that branch is not in the local list,
            // the picker stays empty.
            var SelectedHeaderBranch = _BranchList == null ? null : _BranchList.FirstOrDefault(x => x.NR == sData.ActiveUser.UserDetail.Branch.NR);
            if (SelectedHeaderBranch != null) PickerMainBranch.SelectedItem = SelectedHeaderBranch.NAME;

            // The user's warehouse is looked up only among the warehouses of the preselected
            // branch, so a warehouse from another branch is never preselected.
            if (SelectedHeaderBranch != null) GetMainWarehouseList(SelectedHeaderBranch.NR);

            var SelectedHeaderWarehouse = _MainWarehouseList == null ? null : _MainWarehouseList.FirstOrDefault(x => x.NR == sData.ActiveUser.UserDetail.Warehouse.NR);
            if (SelectedHeaderWarehouse != null) PickerMainWarehouse.SelectedItem = SelectedHeaderWarehouse.NAME;

            // Called after the defaults are set; it only changes the heading and the visibility of
            // the target section.
            ShowView(Parameters.DOCUMENTTYPE);

            // Without warehouse authorization the user keeps the preselected source branch and
            // warehouse; the target pickers are not affected.
            PickerMainBranch.IsEnabled = sData.ActiveUser.AuthorizationDetail.AuthWarehouse;
            PickerMainWarehouse.IsEnabled = sData.ActiveUser.AuthorizationDetail.AuthWarehouse;
        }

        /// <summary>
        /// Set once the popup disappears, so the delayed messages in the button handler are skipped
        /// after the page is gone.
        /// </summary>
        bool _isPageClosed;
        protected override void OnDisappearing()
        {
            _isPageClosed = true;
            base.OnDisappearing();
        }

        /// <summary>
        /// Only TRCODE 50 changes the layout, giving a different heading and hiding the target
        /// section; any other code keeps the layout defined in XAML.
        /// </summary>
        void ShowView(int TRCODE)
        {
            if (TRCODE == 50)
            {
                lblKaynak.Text = "SAYIM YAPILACAK İŞYERİ VE DEPO";
                stackTarget.IsVisible = false;
            }
        }

        /// <summary>
        /// Returning false keeps the popup open when the background is tapped, so it closes only
        /// through the buttons.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Both branch pickers get the same names in the same order, so an index from either picker
        /// indexes _BranchList.
        /// </summary>
        private void GetBranchList()
        {
            using (GeneralLocalDB generalLDB = new GeneralLocalDB())
            {
                _BranchList = generalLDB.GetBranchList();
                if (_BranchList != null)
                {
                    foreach (eBranch branch in _BranchList)
                    {
                        PickerMainBranch.Items.Add(branch.NAME);
                        PickerTargetBranch.Items.Add(branch.NAME);
                    }
                }
            }
        }

        /// <summary>
        /// The picker is cleared before it is filled so that warehouses of the previously chosen
        /// branch do not remain; if the database returns null, the picker stays empty.
        /// </summary>
        private void GetMainWarehouseList(int BranchNumber)
        {
            using (GeneralLocalDB generalLDB = new GeneralLocalDB())
            {
                _MainWarehouseList = generalLDB.GetWareHouseList(BranchNumber);
                PickerMainWarehouse.Items.Clear();
                if (_MainWarehouseList != null)
                {
                    foreach (eWareHouse warehouse in _MainWarehouseList)
                    {
                        PickerMainWarehouse.Items.Add(warehouse.NAME);
                    }
                }
            }
        }

        /// <summary>
        /// Works like GetMainWarehouseList but feeds the target picker and _TargetWarehouseList.
        /// </summary>
        private void GetTargetWarehouseList(int BranchNumber)
        {
            using (GeneralLocalDB generalLDB = new GeneralLocalDB())
            {
                _TargetWarehouseList = generalLDB.GetWareHouseList(BranchNumber);
                PickerTargetWarehouse.Items.Clear();
                if (_TargetWarehouseList != null)
                {
                    foreach (eWareHouse warehouse in _TargetWarehouseList)
                    {
                        PickerTargetWarehouse.Items.Add(warehouse.NAME);
                    }
                }
            }
        }

        private void PickerMainBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerMainBranch.SelectedIndex != -1)
            {
                // Relies on _BranchList and the picker items sharing the same order.
                var SelectedBranch = _BranchList == null ? null : _BranchList[PickerMainBranch.SelectedIndex];
                if (SelectedBranch != null)
                {
                    GetMainWarehouseList(SelectedBranch.NR);
                    // After the reload no warehouse is selected, so the user must choose one that
                    // belongs to the new branch.
                    PickerMainWarehouse.SelectedItem = null;
                }
            }
        }

        private void PickerTargetBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerTargetBranch.SelectedIndex != -1)
            {
                var SelectedBranch = _BranchList == null ? null : _BranchList[PickerTargetBranch.SelectedIndex];
                if (SelectedBranch != null)
                {
                    GetTargetWarehouseList(SelectedBranch.NR);
                    PickerTargetWarehouse.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Validates the selection, builds and saves the fiche, and navigates to it; any failure
        /// shows a message and leaves the popup open.
        /// </summary>
        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            eBranch MainBranch = null;
            eWareHouse MainWarehouse = null;
            eBranch TargetBranch = null;
            eWareHouse TargetWarehouse = null;

            // A missing selection becomes an empty string so the whitespace checks below cover
            // both cases.
            var PickerMainBranchText = PickerMainBranch.SelectedItem == null ? "" : PickerMainBranch.SelectedItem.ToString();
            var PickerMainWarehouseText = PickerMainWarehouse.SelectedItem == null ? "" : PickerMainWarehouse.SelectedItem.ToString();
            var PickerTargetBranchText = PickerTargetBranch.SelectedItem == null ? "" : PickerTargetBranch.SelectedItem.ToString();
            var PickerTargetWarehouseText = PickerTargetWarehouse.SelectedItem == null ? "" : PickerTargetWarehouse.SelectedItem.ToString();
            // Document type 25 needs all four pickers filled; every other type needs only the
            // source branch and warehouse.
            if (_Parameters.DOCUMENTTYPE == 25)
            {
                if (string.IsNullOrWhiteSpace(PickerMainBranchText) || string.IsNullOrWhiteSpace(PickerMainWarehouseText) || string.IsNullOrWhiteSpace(PickerTargetBranchText) || string.IsNullOrWhiteSpace(PickerTargetWarehouseText))
                {
                    // Each message waits 50 ms and is shown only if the page has not disappeared
                    // in the meantime.
                    await Task.Delay(50);
                    if (!_isPageClosed) sData.ShortMessage("İşyeri ve depo bilgileri boş bırakılamaz.");
                    return;
                }

                // Entities are found by name, so if two entries share a name the first one in the
                // list is used.
                MainBranch = _BranchList.FirstOrDefault(f => f.NAME == PickerMainBranchText);
                MainWarehouse = _MainWarehouseList.FirstOrDefault(f => f.NAME == PickerMainWarehouseText);
                TargetBranch = _BranchList.FirstOrDefault(f => f.NAME == PickerTargetBranchText);
                TargetWarehouse = _TargetWarehouseList.FirstOrDefault(f => f.NAME == PickerTargetWarehouseText);

                // Only warehouse numbers are compared, so source warehouse 3 in branch 1 and
                // target warehouse 3 in branch 2 are also rejected.
                if (MainWarehouse.NR == TargetWarehouse.NR)
                {
                    await Task.Delay(50);
                    if (!_isPageClosed) sData.ShortMessage("Kaynak ve hedef depo kodu aynı olamaz.");
                    return;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(PickerMainBranchText) || string.IsNullOrWhiteSpace(PickerMainWarehouseText))
                {
                    await Task.Delay(50);
                    if (!_isPageClosed) sData.ShortMessage("İşyeri ve depo bilgileri boş bırakılamaz.");
                    return;
                }

                MainBranch = _BranchList.FirstOrDefault(f => f.NAME == PickerMainBranchText);
                MainWarehouse = _MainWarehouseList.FirstOrDefault(f => f.NAME == PickerMainWarehouseText);
            }

            // PrepareStockFiche reports success through the out result; the fiche is filled and
            // inserted only when that succeeds.
            using (StockFicheLocalDB ficheDB = new StockFicheLocalDB())
            {
                eOperationResult<eTempStockFiche> ficheOperationResult = null;
                var Fiche = ficheDB.PrepareStockFiche(_Parameters, out ficheOperationResult);

                if (ficheOperationResult.IsSucceeded)
                {
                    // A fresh GUID is assigned after preparation and before insertion, so each
                    // saved fiche carries its own identifier.
                    Fiche.GUID = sData.GUID();

                    // Document type 25 stores both source and target; every other type stores only
                    // the source. Each path also sets CUSTOMERCODE to its own fixed label.
                    if (_Parameters.DOCUMENTTYPE == 25)
                    {
                        Fiche.CUSTOMERCODE = "Depo Fişi";
                        Fiche.MAIN_BRANCH_NR = MainBranch.NR;
                        Fiche.MAIN_WAREHOUSE_NUMBER = MainWarehouse.NR;
                        Fiche.MAIN_WAREHOUSE_NAME = MainWarehouse.NAME;

                        Fiche.TARGET_BRANCH_NR = TargetBranch.NR;
                        Fiche.TARGET_WAREHOUSE_NUMBER = TargetWarehouse.NR;
                        Fiche.TARGET_WAREHOUSE_NAME = TargetWarehouse.NAME;
                    }
                    else
                    {
                        Fiche.CUSTOMERCODE = "Sayım Fişi";
                        Fiche.MAIN_BRANCH_NR = MainBranch.NR;
                        Fiche.MAIN_WAREHOUSE_NUMBER = MainWarehouse.NR;
                        Fiche.MAIN_WAREHOUSE_NAME = MainWarehouse.NAME;
                    }

                    // The same result variable is reused, so navigation depends on the insert
                    // succeeding, not only the preparation.
                    ficheDB.InsertFiche(Fiche, out ficheOperationResult);

                    if (ficheOperationResult.IsSucceeded)
                    {
                        // The fiche becomes the active one before its page is opened.
                        sData.SetStockActiveFiche(Fiche, _Parameters);
                        await Task.Delay(50);
                        await this.Navigation.PushAsync(new pageStockFiche(Fiche));
                        await Task.Delay(50);
                        // The fiche page is pushed first, and this popup and any other open popups
                        // are removed afterwards.
                        await this.Navigation.PopAllPopupAsync();
                    }
                    else
                    {
                        await Task.Delay(50);
                        if (!_isPageClosed) sData.ShortMessage(ficheOperationResult.Message);
                    }
                }
                else
                {
                    await Task.Delay(50);
                    if (!_isPageClosed) sData.ShortMessage(ficheOperationResult.Message);
                }
            }
        }

        /// <summary>
        /// Waits 100 ms, then closes every open popup, not only this one.
        /// </summary>
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(100);
            await this.Navigation.PopAllPopupAsync();
        }

        /// <summary>
        /// On tablets each side margin is one sixth of the width; for a width of 1200, the margins
        /// are 200 each and the content gets 800.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            if (Device.Idiom == TargetIdiom.Tablet) { stackPage.Margin = new Thickness(width / 6, 0, width / 6, 0); }

            base.OnSizeAllocated(width, height);
        }
    }
}
