/*
 * Shows and edits the header of one temporary stock fiche, then lets the user save it for good,
 * delete it, or transfer pending fiches to the server. The constructor fills both branch pickers
 * from the local database, and showTotals on appearing selects the fiche's stored branches and
 * warehouses. Warehouse pickers are filled again from each branch, and the loaded lists map picker
 * names back to numeric ids. tempRecordForTotal writes the screen values back into the shared
 * _Fiche and updates it locally. It runs when the page disappears with STATUS 0 and before a save.
 */
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.GPS;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.GPS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockFiche
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class sfFicheTotal : mCntPage
	{
        /// <summary>
        /// Both branch pickers use this list, with items added in list order, so a picker's
        /// SelectedIndex is also an index into this list.
        /// </summary>
        private List<eBranch> _BranchList;
        /// <summary>
        /// Replaced each time a main branch is loaded. tempRecordForTotal uses it to turn the
        /// selected warehouse name back into its number.
        /// </summary>
        private List<eWareHouse> _MainWarehouseList;
        /// <summary>
        /// Replaced each time a target branch is loaded. It does the same job for the target
        /// warehouse picker.
        /// </summary>
        private List<eWareHouse> _TargetWarehouseList;
        /// <summary>
        /// The fiche being edited. Loading, saving, deleting and transfer all read and write this
        /// one instance, and the save handler replaces it with a fresh copy from the database.
        /// </summary>
        eTempStockFiche _Fiche;
        /// <summary>
        /// The caller supplies the fiche. The branch list is loaded here, before OnAppearing's
        /// showTotals needs _BranchList to find the stored branches.
        /// </summary>
        public sfFicheTotal (eTempStockFiche Fiche)
		{
            _Fiche = Fiche;
            InitializeComponent();
            Icon = "totalFiche.png";
            this.Title = "Toplam";
            GetBranchList();
            // The main branch and main warehouse are shown but cannot be changed here. Only the
            // target side can be picked by the user.
            PickerMainBranch.IsEnabled = false;
            PickerMainWarehouse.IsEnabled = false;
            sData.hideIndicator(indicator);
        }

        #region FUNCTIONS

        /// <summary>
        /// Loads every branch once and adds each name to both the main and the target picker. If
        /// the database returns null, both pickers stay empty.
        /// </summary>
        void GetBranchList()
        {
            using (var wLocal = new GeneralLocalDB())
            {
                _BranchList = wLocal.GetBranchList();
                if (_BranchList != null)
                {
                    foreach (eBranch p in _BranchList)
                    {
                        PickerMainBranch.Items.Add(p.NAME);
                        PickerTargetBranch.Items.Add(p.NAME);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the picker before adding names, so names from an earlier branch do not stay. No
        /// item is preselected.
        /// </summary>
        void GetMainWarehouseList(int BranchNumber)
        {
            using (var wLocal = new GeneralLocalDB())
            {
                _MainWarehouseList = wLocal.GetWareHouseList(BranchNumber);
                PickerMainWarehouse.Items.Clear();
                if (_MainWarehouseList != null)
                {
                    foreach (eWareHouse p in _MainWarehouseList)
                    {
                        PickerMainWarehouse.Items.Add(p.NAME);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the main list, the first target warehouse is preselected whenever the branch has
        /// any. showTotals may then replace that choice with the fiche's stored target.
        /// </summary>
        void GetTargetWarehouseList(int BranchNumber)
        {
            using (var wLocal = new GeneralLocalDB())
            {
                _TargetWarehouseList = wLocal.GetWareHouseList(BranchNumber);
                PickerTargetWarehouse.Items.Clear();
                if (_TargetWarehouseList != null && _TargetWarehouseList.Count > 0)
                {
                    foreach (eWareHouse p in _TargetWarehouseList)
                    {
                        PickerTargetWarehouse.Items.Add(p.NAME);
                    }
                    PickerTargetWarehouse.SelectedItem = _TargetWarehouseList[0].NAME;
                }
            }
        }

        /// <summary>
        /// Fills the screen from the fiche. The branch and warehouse lookups read their ids from
        /// _Fiche, and OnAppearing passes that same object as Fiche.
        /// </summary>
        private void showTotals(eTempStockFiche Fiche)
        {
            using (var lw = new StockFicheLocalDB())
            {
                if (Fiche != null)
                {
                    lblFicheDate.Text = sData.DateStringFromDatabase(Fiche.DATE);
                    lblFicheTime.Text = Fiche.TIME;
                    txtDocumentNumber.Text = Fiche.DOCUMENT_NUMBER.ToString();
                    txtSpecode1.Text = Fiche.SPECODE1;
                    txtExp1.Text = Fiche.EXPL1;
                    txtExp2.Text = Fiche.EXPL2;

                    // Finding the branch also loads its warehouses. The warehouse lookup on the
                    // next step depends on that list. If no branch matches, the lookup searches
                    // whatever list was loaded before, or none.
                    eBranch mBranch = _BranchList == null ? null : _BranchList.FirstOrDefault(z => z.NR == _Fiche.MAIN_BRANCH_NR);
                    if (mBranch != null)
                    {
                        PickerMainBranch.SelectedItem = mBranch.NAME;
                        GetMainWarehouseList(mBranch.NR);
                    }

                    // Matching is by number, but the picker is set by name. If two warehouses
                    // share a name, the picker shows the first entry with that name.
                    eWareHouse mWare = _MainWarehouseList == null ? null : _MainWarehouseList.FirstOrDefault(z => z.NR == _Fiche.MAIN_WAREHOUSE_NUMBER);
                    if (mWare != null)
                    {
                        PickerMainWarehouse.SelectedItem = mWare.NAME;
                    }

                    // Same order as the main side: select the target branch, load its warehouses,
                    // then match the stored target warehouse number.
                    eBranch tBranch = _BranchList == null ? null : _BranchList.FirstOrDefault(z => z.NR == _Fiche.TARGET_BRANCH_NR);
                    if (tBranch != null)
                    {
                        PickerTargetBranch.SelectedItem = tBranch.NAME;
                        GetTargetWarehouseList(tBranch.NR);
                    }

                    eWareHouse tWare = _TargetWarehouseList == null ? null : _TargetWarehouseList.FirstOrDefault(z => z.NR == _Fiche.TARGET_WAREHOUSE_NUMBER);
                    if (tWare != null)
                    {
                        PickerTargetWarehouse.SelectedItem = tWare.NAME;
                    }

                    // Document type 50 hides the whole target section. tempRecordForTotal likewise
                    // writes target fields only for type 25.
                    if (Fiche.DOCUMENTTYPE == 50)
                    {
                        stackTarget.IsVisible = false;
                    }
                }
                else
                {
                    // A null fiche leaves every field empty and only shows a short message.
                    sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                    return;
                }
            }
        }

        #endregion
        #region EVENTS

        /// <summary>
        /// Geçici Fiş Toplam Bilgilerini Gösterir .
        /// </summary> 

        protected override void OnAppearing()
        {
            // Runs each time the page appears, so returning to it reloads the pickers from _Fiche.
            showTotals(_Fiche);
            sData.hideIndicator(indicator);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {

            // Only a fiche with STATUS 0 has its screen values written back when the user leaves
            // the page. Fiches in any other status are left unchanged.
            if (_Fiche.STATUS == 0)
                tempRecordForTotal();
            base.OnDisappearing();
        }

        /// <summary>
        /// If the branch list was never loaded, nothing happens. Otherwise the selected index picks
        /// the branch directly, because the picker items follow _BranchList order.
        /// </summary>
        private void PickerMainBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerMainBranch.SelectedIndex != -1)
            {
                eBranch currentBranch = _BranchList == null ? null : _BranchList[PickerMainBranch.SelectedIndex];
                if (currentBranch != null)
                {
                    GetMainWarehouseList(currentBranch.NR);
                    // The main warehouse is cleared after a branch change, so no warehouse from
                    // the previous branch stays selected.
                    PickerMainWarehouse.SelectedItem = null;
                }
            }
        }
        /// <summary>
        /// Reloading the target warehouses also preselects the first one, through
        /// GetTargetWarehouseList.
        /// </summary>
        private void PickerTargetBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerTargetBranch.SelectedIndex != -1)
            {
                eBranch currentBranch = _BranchList == null ? null : _BranchList[PickerTargetBranch.SelectedIndex];
                if (currentBranch != null)
                {
                    GetTargetWarehouseList(currentBranch.NR);
                }
            }
        }
        /// <summary>
        /// Each tap shows or hides both the save and the delete buttons together. Each one is first
        /// set to opacity 0 at once, then its visibility is flipped, then it fades back to opacity
        /// 1 over 50 ms.
        /// </summary>
        async private void imgGeneralMenu_Tapped(object sender, EventArgs e)
        {
            await stackSave.FadeTo(0, 0);
            await stackDelete.FadeTo(0, 0);

            stackSave.IsVisible = !stackSave.IsVisible;
            await stackSave.FadeTo(1, 50);
            stackDelete.IsVisible = !stackDelete.IsVisible;
            await stackDelete.FadeTo(1, 50);

        }


        /// <summary>
        /// Geçici Fiş Toplam Bilgilerini Kayıt Eder.
        /// </summary>
        private async void imgSaveTempFiche_Tapped(object sender, EventArgs e)
        {
            // The steps run in this order: reload, stamp the current date and time, write the
            // screen values, validate, confirm, save, leave the page, transfer, and log GPS.
            using (var work = new StockFicheLocalDB())
            {
                using (var gps = new wGpsTracking())
                {

                    if (_Fiche != null)
                    {
                        // The fiche is reloaded from the database first. tempRecordForTotal then
                        // overwrites it with what is on screen, so the screen values win.
                        _Fiche = work.GetStockFiche(_Fiche.ID);

                        // The labels are set to the current moment before tempRecordForTotal reads
                        // them, so the saved DATE and TIME are the save time.
                        UpdateDateAndTime();
                        tempRecordForTotal();
                        // For type 25 both warehouse names must be filled in and must differ.
                        // These names come from tempRecordForTotal, which sets "" when no
                        // warehouse is selected.
                        if (_Fiche.DOCUMENTTYPE == 25)
                        {
                            if (String.IsNullOrWhiteSpace(_Fiche.MAIN_WAREHOUSE_NAME) || String.IsNullOrWhiteSpace(_Fiche.TARGET_WAREHOUSE_NAME))
                            {
                                await this.DisplayAlert("UYARI !.", "Ana depo ve hedef depo kodları boş bırakılamaz.", "Tamam");
                                return;
                            }

                            // Warehouses are compared by name, not by number.
                            if (_Fiche.MAIN_WAREHOUSE_NAME == _Fiche.TARGET_WAREHOUSE_NAME)
                            {
                                await this.DisplayAlert("UYARI !.", "Ana depo ve hedef depo kodları aynı olamaz.", "Tamam");
                                return;
                            }
                        }

                        bool result = await this.DisplayAlert("UAYRI !.", "Fiş kayıt edilecektir.\nKayıt sonrası fiş ile ilgili herhangi bir düzenleme yapamayacaksınız.Devam edilsin mi?", "Kaydet", "Vazgeç");
                        if (result)
                        {
                            using (var lw = new StockFicheLocalDB())
                            {
                                sData.showIndicator(indicator);
                                stackSave.IsVisible = false;
                                eOperationResult<eTempStockFiche> resultFiche;
                                // The save button stays hidden while saving. On failure it is
                                // shown again, so the user can retry.
                                lw.SaveFiche(_Fiche, out resultFiche);
                                if (resultFiche.IsSucceeded)
                                {
                                    sData.hideIndicator(indicator);
                                    sData.ActiveFiche = null;
                                    sData.ShortMessage("Fiş başarıyla kaydedildi");
                                    sData.hideIndicator(indicator);
                                    // The page is popped before the transfer, so FicheTransfer and
                                    // the GPS log keep running after the page has left the
                                    // navigation stack.
                                    await Navigation.PopAsync();
                                    await FicheTransfer();

                                    if (sData.ActiveUser.AuthorizationDetail.TrackGpsLocation)
                                    {
                                        try
                                        {
                                            // The GPS record takes its customer name from the
                                            // fiche's CUSTOMERCODE, with RefNo 0. Any exception is
                                            // caught and discarded, so a GPS failure does not
                                            // affect the save that already succeeded.
                                            eGpsTrack gpsTrack = new eGpsTrack();
                                            gpsTrack.CustomerName = _Fiche.CUSTOMERCODE;
                                            gpsTrack.ModuleName = "Stok Fişi";
                                            gpsTrack.RefNo = 0;
                                            await Task.Delay(50);
                                            await gps.SaveGPSLocation(gpsTrack);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                }
                                else
                                {
                                    sData.hideIndicator(indicator);
                                    stackSave.IsVisible = true;
                                    sData.LongMessage(resultFiche.Message);
                                }
                            }
                        }

                    }
                    else
                    {
                        sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The user must confirm. The delete button is hidden while deleting and shown again only
        /// if the delete fails.
        /// </summary>
        async private void imgDeleteTempFiche_Tapped(object sender, EventArgs e)
        {
            bool isDelete = await this.DisplayAlert("UYARI", " Fiş silinecektir.Emin misiniz.?", "Sil", "Vazgeç");
            if (isDelete)
            {
                sData.showIndicator(indicator);
                stackDelete.IsVisible = false;

                using (var lw = new StockFicheLocalDB())
                {
                    eOperationResult<eTempStockFiche> result;
                    lw.DeleteFiche(_Fiche, out result);

                    if (result.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        sData.ActiveFiche = null;
                        sData.ShortMessage("Fiş başarıyla silindi.");
                        // On success the active fiche is cleared, so the app no longer refers to
                        // the deleted fiche.
                        await Navigation.PopAsync(true);
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        stackDelete.IsVisible = true;
                        sData.LongMessage(result.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current date in the screen format. The time is written as two-digit hours and
        /// minutes.
        /// </summary>
        void UpdateDateAndTime()
        {
            string fH, fM;

            lblFicheDate.Text = DateTime.Now.Date.ToString(sData.DateStringFormatForScreen());

            // Single digits get a leading zero. For example, 7:05 gives fH "07" and fM "05", and
            // the label shows "07:05".
            fH = DateTime.Now.Hour.ToString().Length > 1 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString();
            fM = DateTime.Now.Minute.ToString().Length > 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString();

            lblFicheTime.Text = fH + ":" + fM;
        }

        /// <summary>
        /// Copies the screen values into _Fiche and saves them with UpdateFiche. It is called
        /// before a save and when the page disappears with STATUS 0.
        /// </summary>
        void tempRecordForTotal()
        {

            using (var lw = new StockFicheLocalDB())
            {


                // The date label holds the screen format, so it is converted back to the database
                // format before it is stored.
                _Fiche.DATE = sData.DateStringForDatabase(lblFicheDate.Text);
                // Text longer than the limit is cut, not rejected: 10 characters for SPECODE1 and
                // 50 for each explanation. For example, a 12-character code "ABCDEFGHIJKL" is
                // stored as "ABCDEFGHIJ".
                _Fiche.SPECODE1 = txtSpecode1.Text.Length > 10 ? txtSpecode1.Text.Substring(0, 10) : txtSpecode1.Text;
                _Fiche.EXPL1 = txtExp1.Text.Length > 50 ? txtExp1.Text.Substring(0, 50) : txtExp1.Text;
                _Fiche.EXPL2 = txtExp2.Text.Length > 50 ? txtExp2.Text.Substring(0, 50) : txtExp2.Text;
                // A blank box stores 0, and "42" stores 42. Text that is not a number, such as
                // "12a", keeps the fiche's previous document number.
                _Fiche.DOCUMENT_NUMBER = String.IsNullOrWhiteSpace(txtDocumentNumber.Text) ? 0 : (int.TryParse(txtDocumentNumber.Text, out int docNumber) ? docNumber : _Fiche.DOCUMENT_NUMBER);
                _Fiche.TIME = lblFicheTime.Text;
                eBranch mainBranchValue = null;
                eWareHouse mainWarehouseValue = null;
                eBranch targetBranchValue = null;
                eWareHouse targetWarehouseValue = null;

                // A picker with nothing selected gives "". The lookups below turn that into null,
                // which is then stored as number 0 and name "".
                string PickerMainBranchText = PickerMainBranch.SelectedItem == null ? "" : PickerMainBranch.SelectedItem.ToString();
                string PickerMainWarehouseText = PickerMainWarehouse.SelectedItem == null ? "" : PickerMainWarehouse.SelectedItem.ToString();
                string PickerTargetBranchText = PickerTargetBranch.SelectedItem == null ? "" : PickerTargetBranch.SelectedItem.ToString();
                string PickerTargetWarehouseText = PickerTargetWarehouse.SelectedItem == null ? "" : PickerTargetWarehouse.SelectedItem.ToString();

                // Names are turned back into entities by the first entry whose NAME matches. The
                // main warehouse name is searched in the list last loaded for the main picker.
                mainBranchValue = String.IsNullOrWhiteSpace(PickerMainBranchText) ? null : _BranchList.FirstOrDefault(f => f.NAME == PickerMainBranchText);
                mainWarehouseValue = String.IsNullOrWhiteSpace(PickerMainWarehouseText) ? null : _MainWarehouseList.FirstOrDefault(f => f.NAME == PickerMainWarehouseText);

                // Target branch and warehouse are written only for type 25. Other types update
                // only the main fields, and the stored target values stay as they were.
                if (_Fiche.DOCUMENTTYPE == 25)
                {
                    targetBranchValue = String.IsNullOrWhiteSpace(PickerTargetBranchText) ? null : _BranchList.FirstOrDefault(f => f.NAME == PickerTargetBranchText);
                    targetWarehouseValue = String.IsNullOrWhiteSpace(PickerTargetWarehouseText) ? null : _TargetWarehouseList.FirstOrDefault(f => f.NAME == PickerTargetWarehouseText);


                    _Fiche.MAIN_BRANCH_NR = mainBranchValue == null ? 0 : mainBranchValue.NR;
                    _Fiche.MAIN_WAREHOUSE_NUMBER = mainWarehouseValue == null ? 0 : mainWarehouseValue.NR;
                    _Fiche.MAIN_WAREHOUSE_NAME = mainWarehouseValue == null ? "" : mainWarehouseValue.NAME;

                    _Fiche.TARGET_BRANCH_NR = targetBranchValue == null ? 0 : targetBranchValue.NR;
                    _Fiche.TARGET_WAREHOUSE_NUMBER = targetWarehouseValue == null ? 0 : targetWarehouseValue.NR;
                    _Fiche.TARGET_WAREHOUSE_NAME = targetWarehouseValue == null ? "" : targetWarehouseValue.NAME;
                }
                else
                {
                    _Fiche.MAIN_BRANCH_NR = mainBranchValue == null ? 0 : mainBranchValue.NR;
                    _Fiche.MAIN_WAREHOUSE_NUMBER = mainWarehouseValue == null ? 0 : mainWarehouseValue.NR;
                    _Fiche.MAIN_WAREHOUSE_NAME = mainWarehouseValue == null ? "" : mainWarehouseValue.NAME;
                }


                eOperationResult<eTempStockFiche> resultFiche;
                // The fiche is written to the local database with the values set above.
                lw.UpdateFiche(_Fiche, out resultFiche);
            }
        }

        /// <summary>
        /// Fiş Transferi
        /// </summary>
        async Task FicheTransfer()
        {
            // When this local database setting is active, nothing is sent to the server and the
            // method returns at once.
            if (sData.LocalDb != null && sData.LocalDb.UsageType == 1)//Satış ve Stok için Local Db
            {
                return;
            }
            using (var lw = new StockFicheLocalDB())
            {
                using (var service = new FicheService())
                {
                    using (var fm = new wFicheManager())
                    {
                        // The transfer runs only when a server connection is reported. Otherwise
                        // the method does nothing, and the fiches stay local for a later transfer.
                        if (await sData.isServerConnected())
                        {
                            sData.showIndicator(indicator);

                            // Collects every local fiche of the same document type that is waiting
                            // to be sent, not only the one just saved.
                            var returnList = lw.FicheListWilBeSaved(_Fiche.DOCUMENTTYPE);
                            if (returnList != null && returnList.Count > 0)
                            {
                                try
                                {
                                    bool HasError = false;
                                    // The loop goes on after a failed fiche, so one server error
                                    // does not stop the rest. An exception, however, leaves the
                                    // loop and skips the remaining fiches.
                                    for (int i = 0; i < returnList.Count; i++)
                                    {
                                        var item = returnList[i];
                                        eOperationResult<STOCKFICHE> result = await service.SaveStockFiche(item);
                                        if (result.IsSucceeded)
                                        {
                                            eTempStockFiche TempFiche = item.StockFiche;
                                            // Status 3 means the transfer is done. Clearing
                                            // TRANSFER_ERROR removes the message left by any
                                            // earlier failed attempt.
                                            TempFiche.STATUS = 3; // Fiş transferi tamamlandı. Lokaldeki geçici fişlerin STATUS alanındaki 3 değeri ulaşıyor.
                                            TempFiche.TRANSFER_ERROR = "";

                                            // The server's reply is read as a fiche. Its reference
                                            // number and document number then replace the local
                                            // ones.
                                            eTempStockFiche entityResult = JsonConvert.DeserializeObject<eTempStockFiche>(result.ReturnData.ToString());
                                            TempFiche.DORLARIA_REC_REFNO = entityResult.DORLARIA_REC_REFNO;
                                            TempFiche.DOCUMENT_NUMBER = entityResult.DOCUMENT_NUMBER;
                                            lw.UpdateFiche(TempFiche, out eOperationResult<eTempStockFiche> fResult);
                                        }
                                        else
                                        {
                                            // The server's message is stored on the local fiche,
                                            // and HasError decides which summary message is shown
                                            // at the end.
                                            eTempStockFiche TempFiche = item.StockFiche;
                                            TempFiche.TRANSFER_ERROR = result.Message;
                                            lw.UpdateFiche(TempFiche, out eOperationResult<eTempStockFiche> fResult);
                                            HasError = true;
                                            sData.LongMessage("HATA !.CARİ : " + item.StockFiche.MAIN_WAREHOUSE_NAME + "\n" + result.Message);
                                        }
                                    }
                                    // More than one fiche gets an "all done" or "done except some"
                                    // message. A single fiche gets plain success or failure.
                                    if (returnList.Count > 1)
                                    {
                                        if (HasError)
                                        {
                                            sData.ShortMessage("Fiş transfer işlemi bazı fişlerin dışında tamamlandı.");

                                        }
                                        else
                                        {
                                            sData.ShortMessage("Tüm fişlerin transfer işlemi başarıyla tamamlandı.");

                                        }
                                    }
                                    else
                                    {
                                        if (HasError)
                                        {
                                            sData.ShortMessage("Fiş transferi başarısız.");
                                        }
                                        else
                                        {
                                            sData.ShortMessage("Fiş transfer işlemi başarıyla tamamlandı.");
                                        }
                                    }

                                }
                                catch (Exception)
                                {
                                    // An exception hides the indicator and reports that the fiche
                                    // or fiches could not be transferred. Fiches already updated
                                    // in the loop keep their new state.
                                    sData.hideIndicator(indicator);
                                    sData.ShortMessage("Fiş(ler) transfer edilemedi.");
                                }

                            }
                            // If the user's settings ask for an update after saving, stock data is
                            // refreshed from the server. This is skipped for document type 50.
                            if (sData.ActiveUser.AuthorizationDetail.UpdateAfterSave && _Fiche.DOCUMENTTYPE != 50)
                                await fm.FileTransfer(new List<String> { "Stock" }, false);

                            sData.hideIndicator(indicator);

                        }

                    }
                }
            }
        }
        #endregion


    }
}
