/*
 * Lists order fiches for delivery, filtered by order type, date range and search text, and lets
 * the user inspect, print, start, resume, edit or delete them. The constructor sets the title and
 * the date controls, but nothing loads until OnAppearing sets isPageLoaded. After that, every
 * picker, date, segment or pull-to-refresh change calls GetFicheList. GetFicheList fills the
 * shared _Parameters and loads from the server when Status is 0, or from the local database
 * otherwise. A tapped row shows an action sheet whose options depend on Status; the row's keys go
 * into _Parameters, and the work passes to ShowOrderDetail, PrintFiche, GetFiche or DeleteFiche.
 * GetFiche makes the user resolve any unfinished fiche of the same order type before a fiche is
 * stored locally, marked active and opened in pageDeliveryOrder.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Services.Order;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Views.OrderDelivery.Fiche;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XForms.Buttons;
using System.Threading.Tasks;
using Syncfusion.SfBusyIndicator.XForms;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Views.Fiche;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderFicheList : CustomControls.mCntPage
    {
        /// <summary>
        /// The unfiltered rows from the last load. TextChanged always filters from this list, so a
        /// search never narrows an already filtered result. It is null after a failed server load.
        /// </summary>
        List<Model.lorlarixProcess.Fiche.eTempFiche> _TempFicheList;
        /// <summary>
        /// Query and selection state shared by the whole page. GetFicheList overwrites its type,
        /// dates, branch and warehouse on every load. The row handlers write the chosen fiche's
        /// keys into it just before GetFiche, ShowOrderDetail or PrintFiche read them. Status comes
        /// from the caller and picks the title, the data source, the row actions and the delete
        /// prompt.
        /// </summary>
        Model.lorlarixProcess.Fiche.eTempFicheParameters _Parameters;
        /// <summary>
        /// Holds the fiche loaded by ShowOrderDetail or PrintFiche. GetFiche and the delete action
        /// declare locals of the same name, so they neither read nor change this field.
        /// </summary>
        FICHE _OrderFiche;
        /// <summary>
        /// Copy of the order-type picker index, re-read from the picker before each load and in
        /// isExistActiveFiche. It is sent as DOCUMENTTYPE; index 0 maps to PurchaseOrSales 1 and
        /// any other index to 0.
        /// </summary>
        int OrderIndex;
        /// <summary>
        /// Stays false until OnAppearing. Loads triggered while the constructor sets up the picker
        /// and segments therefore return at once, and the first real load happens when the page is
        /// shown.
        /// </summary>
        bool isPageLoaded;

        /// <summary>
        /// The caller's parameters become the page-wide query object. Their Status must already be
        /// set, because the title, data source and row actions are all chosen from it.
        /// </summary>
        public OrderFicheList(Model.lorlarixProcess.Fiche.eTempFicheParameters Parameters)
        {
            _Parameters = Parameters;

            InitializeComponent();
            Title = "Sipariş Listesi";

            // Setting the picker index can raise SelectedIndexChanged. The GetFicheList call that
            // follows returns early, because isPageLoaded is still false.
            PickerOrderType.SelectedIndex = 0;

            if (_Parameters != null)
            {
                // Status 0 gets the order-list title; 1 and every other value get their own. The
                // same three-way split recurs below for data source, row actions and delete
                // prompt.
                if (_Parameters.Status == 0)
                Title = "Sipariş Listesi";
                else if (_Parameters.Status == 1)
                Title = "Beklemeye Alınan Siparişler";
                else
                Title = "Transfer Edilmeyenler";
            }

                // One segment per period returned by DatePeriods, all shown at once.
                var _datePeriods = sData.DatePeriods();
            SegDateControl.ItemsSource = _datePeriods;
            SegDateControl.VisibleSegmentsCount = _datePeriods.Count;
            // Selecting index 1 first guarantees that the assignment of 0 changes the value. That
            // lets SelectionChanged run for the first period and copy its dates into the pickers.
            SegDateControl.SelectedIndex = 1;
            SegDateControl.SelectedIndex = 0;
            sData.hideIndicator(indicator);
            // Returns immediately here because isPageLoaded is false; the list is loaded in
            // OnAppearing.
            GetFicheList();;
        }

        protected override void OnAppearing()
        {
            // Set before loading so GetFicheList passes its guard. OnAppearing runs again when a
            // pushed delivery or print page is popped, so the list reloads after returning from
            // them.
            isPageLoaded = true;

            GetFicheList();

            base.OnAppearing();
        }
            
        private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            string _BeginDate = "";
            string _EndDate = "";

            // Turns the segment index into begin and end strings, which DateTimeFromScreen parses
            // for the two pickers.
            sData.GetDateStringForReport(SegDateControl.SelectedIndex,out _BeginDate,out _EndDate);

            // If the pickers raise DateSelected for these assignments, their handlers reload too.
            // One segment change can then start more than one GetFicheList.
            dtBeginDate.Date = sData.DateTimeFromScreen(_BeginDate);
            dtEndDate.Date = sData.DateTimeFromScreen(_EndDate);
            GetFicheList();
        }

        private void PickerOrderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 means nothing is selected; no reload happens then.
            if (PickerOrderType.SelectedIndex != -1)
            {
                OrderIndex = Convert.ToInt32(PickerOrderType.SelectedIndex);
                GetFicheList();
            }
        }

        /// <summary>
        /// Both date handlers just reload. The range is read from the pickers inside GetFicheList,
        /// not from the event arguments.
        /// </summary>
        private void dtBeginDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetFicheList();
        }

        private void dtEndDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetFicheList();
        }

        // Fiş Listesi Yenileme
        private void lstFicheList_Refreshing(object sender, EventArgs e)
        {
            // GetFicheList is async void, so it returns here at its first await. The refresh
            // spinner is cleared while a server load may still be running; the busy indicator
            // covers the rest.
            GetFicheList();
            lstFicheList.IsRefreshing = false;
        }

        #region Search
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextChanged();
        }

        /// <summary>
        /// Filters in memory only; typing never starts a load.
        /// </summary>
        private void TextChanged()
        {
            // Starts from the full list, so a blank search shows every row. A null list leaves the
            // view bound to null with a count of zero.
            List<Model.lorlarixProcess.Fiche.eTempFiche> _ItemList = _TempFicheList;
            if (_TempFicheList != null && _TempFicheList.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(txtSearchBar.Text))
                {
                    string SearchText = txtSearchBar.Text;

                    // A row matches when the text occurs in its customer code, document serial or
                    // customer name. The comparison is done in lower case, upper case and as
                    // typed; for example "abc" matches code "ABC01" through the lower-case test.
                    _ItemList = _TempFicheList
                                .Where(c => c.CUSTOMERCODE.ToLower().Contains(SearchText.ToLower()) || c.DOCUMENT_SERIAL.ToLower().Contains(SearchText.ToLower()) || c.CUSTOMERNAME.ToLower().Contains(SearchText.ToLower())
                                || c.CUSTOMERCODE.ToUpper().Contains(SearchText.ToUpper()) || c.DOCUMENT_SERIAL.ToUpper().Contains(SearchText.ToUpper()) || c.CUSTOMERNAME.ToUpper().Contains(SearchText.ToUpper())
                                || c.CUSTOMERNAME.ToString().Contains(SearchText) || c.CUSTOMERCODE.Contains(SearchText) || c.DOCUMENT_SERIAL.Contains(SearchText)).ToList();
                }
            }

            // This replaces the binding GetFicheList set a moment earlier, so the current filter
            // stays applied after every reload.
            lstFicheList.BindingContext = _ItemList;
            int Count;
            if (_ItemList != null)
            {
                Count = _ItemList.Count;
                lblItemCount.Text = Count.ToString() + " Adet ";
            }
            else
                lblItemCount.Text = "0 Adet";
        }
        #endregion


        // Fiş Listesini Getir
        private async void GetFicheList()
        {
            // Blocks the loads fired by control setup in the constructor before the page first
            // appears.
            if (isPageLoaded == false)
            {
                return;
            }

            using (Services.Order.OrderService _Manager = new Services.Order.OrderService())
            {
                using (Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB _OrderDeliveryLocalDB = new Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB())
                {
                    sData.showIndicator(indicator);

                    // Read from the picker on every load, so OrderIndex matches the screen
                    // whichever handler triggered the load.
                    OrderIndex = Convert.ToInt32(PickerOrderType.SelectedIndex);

                    _Parameters.DOCUMENTTYPE = OrderIndex;
                    // Order type 0 is sent as PurchaseOrSales 1 and every other type as 0. For
                    // example, index 1 gives DOCUMENTTYPE 1 and PurchaseOrSales 0.
                    _Parameters.PurchaseOrSales = OrderIndex == 0 ? 1 : 0;
                    // Only the date part of each picker is used. It is formatted with the screen
                    // format, then converted by DateStringForDatabase, so both ends of the range
                    // reach the query in database format.
                    _Parameters.BeginDate = sData.DateStringForDatabase(dtBeginDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                    _Parameters.EndDate = sData.DateStringForDatabase(dtEndDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                    // Branch, warehouse and version are taken from the active user and company on
                    // each load. They stay in _Parameters for the fetches started from the row
                    // actions.
                    _Parameters.BranchNo = sData.ActiveUser.UserDetail.Branch.NR;
                    _Parameters.WarehouseNR = sData.ActiveUser.UserDetail.Warehouse.NR;
                    _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                    _Parameters.ForReport = false;

                    if (_Parameters.Status == 0)// Sipariş listesi
                    {
                        // Only the server path checks connectivity. On failure the indicator is
                        // hidden and the previous list stays bound.
                        if (await sData.isServerConnected() == false)
                        {
                            sData.hideIndicator(indicator);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                            return;
                        }

                        // ReturnData is turned into text and deserialized as a JSON list of
                        // eTempFiche. A failed result leaves the list null, which shows zero rows.
                        Model.eOperationResult<Model.lorlarixProcess.Fiche.eTempFiche> _FicheList = await _Manager.NotDeliveredOrderList(_Parameters);

                        if (_FicheList.IsSucceeded == true)
                        {
                            _TempFicheList = JsonConvert.DeserializeObject<List<Model.lorlarixProcess.Fiche.eTempFiche>>(_FicheList.ReturnData.ToString());
                        }
                        else
                        {
                            _TempFicheList = null;
                        }
                    }
                    else // Beklemeye alınanlar
                    {
                        // Other statuses read the local database with the same parameters and need
                        // no connection.
                        _TempFicheList = _OrderDeliveryLocalDB.GetFicheList(_Parameters);
                    }

                    if (_TempFicheList != null)
                    {
                        // Dates arrive in database format and are rewritten in place for display.
                        // lstFicheList_ItemSelected converts a row back before acting on it.
                        for (int i = 0; i < _TempFicheList.Count; i++)
                        {
                            _TempFicheList[i].DATE = sData.DateStringFromDatabase(_TempFicheList[i].DATE);
                        }
                    }

                    lstFicheList.BindingContext = _TempFicheList;

                    // Applies the current search text to the new list and rebinds it.
                    TextChanged();

                    // Clearing the selection lets a second tap on the same row raise ItemSelected
                    // again.
                    lstFicheList.SelectedItem = null;
                    sData.hideIndicator(indicator);
                }
            }
        }

        /// <summary>
        /// Runs on each row selection. Fetching, opening and deleting are handed to async void
        /// helpers, so this handler clears the selection and returns before they finish.
        /// </summary>
        private async void lstFicheList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null also raises this event; the guard ignores those calls.
            if (lstFicheList.SelectedItem != null)
            {
                using (Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
                {
                    eTempFiche _Fiche = null;
                    string _Selections;

                    // Status 0 offers select, inspect and print; status 1 offers inspect, activate
                    // and delete; other statuses offer inspect, edit and delete. The answer is
                    // compared below against these exact labels, so the two places must match.
                    if (_Parameters.Status == 0)
                    {
                        _Selections = await DisplayActionSheet("Seçim", "Vazgeç", null
                             , "Seç"
                             , "İncele"
                             , "Yazdır");
                    }
                    else
                    if (_Parameters.Status == 1)
                    {
                        _Selections = await DisplayActionSheet("Seçim", "Vazgeç", null
                             , "İncele"
                             , "Aktif Et"
                             , "Sil");
                    }
                    else
                    {
                        _Selections = await DisplayActionSheet("Seçim", "Vazgeç", null
                             , "İncele"
                             , "Düzenle"
                             , "Sil");
                    }

                    // Only the cancel label skips processing. Any other answer that matches no
                    // option falls through to clearing the selection at the end.
                    if (_Selections != "Vazgeç")
                    {
                        // The as cast gives null for a row that is not an eTempFiche, which leads
                        // to the not-found message.
                        _Fiche = lstFicheList.SelectedItem as eTempFiche;
                        if (_Fiche != null)
                        {
                            // The row object itself is changed, so its date stays in database
                            // format in the list until the next load.
                            _Fiche.DATE = sData.DateStringForDatabase(_Fiche.DATE);

                            #region İncele
                            if (_Selections == "İncele")
                            {
                                // ShowOrderDetail is async void, so the selection is cleared while
                                // the detail is still loading.
                                ShowOrderDetail(_Fiche);
                                lstFicheList.SelectedItem = null;
                                return;
                            }
                            #endregion

                            #region Fiş Sec
                            if (_Selections == "Seç")
                            {
                                // For a server order, key, serial and number identify the order
                                // for GetOrderDeliveryFiche. ForOrderDelivery is true here, unlike
                                // the inspect and print fetches, which set it false.
                                _Parameters.DorlariaRecRefNo = _Fiche.DORLARIA_REC_REFNO;
                                _Parameters.DocumentSerial = _Fiche.DOCUMENT_SERIAL;
                                _Parameters.DocumentNumber = _Fiche.DOCUMENT_NUMBER;
                                _Parameters.ForOrderDelivery = true;
                                GetFiche();

                                lstFicheList.SelectedItem = null;
                                return;
                            }
                            #endregion

                            #region Düzenle
                            if (_Selections == "Düzenle")
                            {
                                // Edit and activate work on local fiches. GetFiche reads RefNo,
                                // the row's ID, from the local database instead of calling the
                                // server.
                                _Parameters.DorlariaRecRefNo = _Fiche.DORLARIA_REC_REFNO;
                                _Parameters.RefNo = _Fiche.ID;
                                GetFiche();

                                lstFicheList.SelectedItem = null;
                                return;
                            }
                            #endregion

                            #region Yazdır
                            if (_Selections == "Yazdır")
                            {
                                PrintFiche(_Fiche);
                                lstFicheList.SelectedItem = null;
                                return;
                            }
                            #endregion

                            #region Etkinleştir
                            if (_Selections == "Aktif Et")
                            {
                                _Parameters.DorlariaRecRefNo = _Fiche.DORLARIA_REC_REFNO;
                                _Parameters.RefNo = _Fiche.ID;
                                GetFiche();
                                lstFicheList.SelectedItem = null;
                                return;
                            }
                            #endregion

                            #region Sil
                            if (_Selections == "Sil")
                            {
                                // The full fiche is loaded from the local database by the row's
                                // ID. If it has no local record, nothing is deleted and no message
                                // is shown.
                                FICHE _OrderFiche = _OrderDeliveryLocalDB.GetFicheFromLocalDB(_Fiche.ID);

                                if (_OrderFiche != null)
                                {
                                    DeleteFiche(_OrderFiche);
                                }

                                lstFicheList.SelectedItem = null;
                                return;
                            }
                            #endregion

                            // Reached only when the answer matched no option.
                            lstFicheList.SelectedItem = null;
                        }
                        else
                        {
                            lstFicheList.SelectedItem = null;
                            await Task.Delay(50);
                            sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                        }
                    }
                    else
                        lstFicheList.SelectedItem = null;
                }
            }
        }

        // Fiş Detayını İncele
        private async void ShowOrderDetail(Model.lorlarixProcess.Fiche.eTempFiche Fiche)
        {
            using (Mobile.Services.Order.OrderService _Manager = new Services.Order.OrderService())
            {
                using (Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
                {
                    sData.showIndicator(indicator);

                    // Sipariş bekliyor ise
                    if (_Parameters.Status == 0)
                    {
                        // Status 0 fetches the full fiche from the server using the row's keys,
                        // with ForOrderDelivery false. Status 1 and every other value read it from
                        // the local database by ID; those two branches are identical.
                        _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                        _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                        _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                        _Parameters.ForOrderDelivery = false;

                        // Serverdan çek ve detayını oluştur
                        if (await sData.isServerConnected() == false)
                        {
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı");
                            return;
                        }

                        Model.eOperationResult<FICHE> _FicheDetail = await _Manager.GetOrderDeliveryFiche(_Parameters);
                        if (_FicheDetail.IsSucceeded == true)
                        {
                            _OrderFiche = JsonConvert.DeserializeObject<FICHE>(_FicheDetail.ReturnData.ToString());
                        }
                        else
                        {
                            _OrderFiche = null;
                        }
                    }
                    else
                    if (_Parameters.Status == 1) // Sipariş Beklemeye alınan ise 
                    {
                        // Local DB den oluştur
                        _OrderFiche = _OrderDeliveryLocalDB.GetFicheFromLocalDB(Fiche.ID);
                    }
                    else  // Transferi tamamlanmamış ise
                    {
                        _OrderFiche = _OrderDeliveryLocalDB.GetFicheFromLocalDB(Fiche.ID);
                    }

                    if (_OrderFiche != null)
                    {
                        // The detail popup opens only when the fiche has at least one line;
                        // otherwise a message is shown. The indicator is hidden after either
                        // outcome.
                        if (_OrderFiche.FicheLines != null && _OrderFiche.FicheLines.Count > 0)
                        {
                            await Task.Delay(50);
                            await Navigation.PushPopupAsync(new Views.OrderDelivery.popOrderDetail(_OrderFiche), true);
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Listelenecek ürün bulunamadı.");
                        }
                        sData.hideIndicator(indicator);
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                    }
                }
            }
        }

        // Fişi Yazdır
        private async void PrintFiche(Model.lorlarixProcess.Fiche.eTempFiche Fiche)
        {
            using (Mobile.Services.Order.OrderService _Manager = new Services.Order.OrderService())
            {
                using (Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
                {
                    // Loads the fiche exactly as ShowOrderDetail does, but pushes a PrintFiche
                    // page instead of the detail popup.
                    sData.showIndicator(indicator);

                    // Sipariş bekliyor ise
                    if (_Parameters.Status == 0)
                    {
                        _Parameters.DorlariaRecRefNo = Fiche.DORLARIA_REC_REFNO;
                        _Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
                        _Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
                        _Parameters.ForOrderDelivery = false;

                        // Serverdan çek ve detayını oluştur
                        if (await sData.isServerConnected() == false)
                        {
                            await Task.Delay(50);
                            sData.hideIndicator(indicator);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı");
                            return;
                        }

                        Model.eOperationResult<FICHE> _FicheDetail = await _Manager.GetOrderDeliveryFiche(_Parameters);
                        if (_FicheDetail.IsSucceeded == true)
                        {
                            _OrderFiche = JsonConvert.DeserializeObject<FICHE>(_FicheDetail.ReturnData.ToString());
                        }
                        else
                        {
                            _OrderFiche = null;
                        }
                    }
                    else
                    if (_Parameters.Status == 1) // Sipariş Beklemeye alınan ise 
                    {
                        // Local DB den oluştur
                        _OrderFiche = _OrderDeliveryLocalDB.GetFicheFromLocalDB(Fiche.ID);
                    }
                    else  // Transferi tamamlanmamış ise
                    {
                        _OrderFiche = _OrderDeliveryLocalDB.GetFicheFromLocalDB(Fiche.ID);
                    }

                    if (_OrderFiche != null)
                    {
                        // Printing also needs at least one line. The indicator is hidden only
                        // after the page push completes.
                        if (_OrderFiche.FicheLines != null && _OrderFiche.FicheLines.Count > 0)
                        {
                            await Task.Delay(50);
                            await Navigation.PushAsync(new PrintFiche(_OrderFiche), true);
                        }
                        else
                        {
                            await Task.Delay(50);
                            sData.ShortMessage("Listelenecek ürün bulunamadı.");
                        }
                        sData.hideIndicator(indicator);
                    }
                    else
                    {
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                    }
                }
            }
        }

        #region Activate Fiche
        // Fişi sunucudan Al Fişi aktif yap
        private async void GetFiche()
        {
            using (Services.Order.OrderService _Manager = new Services.Order.OrderService())
            {
                using (OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
                {
                    sData.showIndicator(indicator);

                    // Tamamlanmamış fiş var mı.
                    FICHE _OrderFiche = isExistActiveFiche();

                    // If isExistActiveFiche finds an unfinished fiche of this order type, the
                    // tapped fiche is not opened. Every choice, including cancel, returns here, so
                    // the user must pick the row again afterwards.
                    if (_OrderFiche != null)
                    {
                        sData.hideIndicator(indicator);
                        // The sheet names the unfinished fiche's customer. The indicator is hidden
                        // before it opens.
                        string _Selections = await DisplayActionSheet("Tamamlanmamış Fiş \n (" + _OrderFiche.FicheHeader.CUSTOMERNAME + " )", "Vazgeç", null, "Beklemeye Al", "Teslime Devam Et", "Sil");

                        if (_Selections != "Vazgeç")
                        {
                            if (_Selections == "Beklemeye Al")
                            {
                                WaitFiche(_OrderFiche);
                                return;
                            }
                            else
                            if (_Selections == "Teslime Devam Et")
                            {
                                // Continuing delivery uses the unfinished fiche, not the row that
                                // was tapped.
                                ActivateFiche(_OrderFiche);
                                return;
                            }
                            else
                            if (_Selections == "Sil")
                            {
                                // DeleteFiche picks its confirmation text from this page's Status,
                                // not from the unfinished fiche.
                                DeleteFiche(_OrderFiche);
                                return;
                            }
                        }
                        return;
                    }

                    // Fişi oluştur
                    if (_Parameters.Status == 0) // Sipariş listesi ise
                    {
                        // Serverdan fiş detayını çek
                        if (await sData.isServerConnected() == false)
                        {
                            sData.hideIndicator(indicator);
                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                            return;
                        }

                        // If the server result fails, _OrderFiche stays null, because
                        // isExistActiveFiche returned null to reach this point. The not-found
                        // message then follows.
                        Model.eOperationResult<FICHE> _FicheDetail = await _Manager.GetOrderDeliveryFiche(_Parameters);
                        if (_FicheDetail.IsSucceeded == true)
                        {
                            _OrderFiche = JsonConvert.DeserializeObject<FICHE>(_FicheDetail.ReturnData.ToString());
                        }
                    }
                    else // Beklemeye alınan ise
                    {
                        // RefNo was set from the row's ID by the edit or activate action.
                        _OrderFiche = _OrderDeliveryLocalDB.GetFicheFromLocalDB(_Parameters.RefNo);
                    }

                    // İşlemleri gerçekleştir
                    if (_OrderFiche != null)
                    {
                        // Local DB ye kaydet
                        if (_Parameters.Status == 0) // Sipariş listesi
                        {
                            eOperationResult<FICHE> _FicheResult;
                            // A server order is first written into the local database. If that
                            // fails, the result's message is shown and nothing is activated.
                            _OrderDeliveryLocalDB.CreateDeliveryFiche(_OrderFiche, out _FicheResult);

                            if (_FicheResult.IsSucceeded == false)
                            {
                                sData.hideIndicator(indicator);
                                await Task.Delay(50);
                                sData.ShortMessage(_FicheResult.Message);
                                return;
                            }
                        }
                        else
                        {
                            // A local fiche being reopened is reset to not started, computer
                            // source and not shipped, and takes the current order type. Its header
                            // is then written back. WaitFiche sets in progress instead.
                            _OrderFiche.FicheHeader.STATUS = (int)eFicheStatus.notStarted;
                            _OrderFiche.FicheHeader.SOURCE = (int)eFicheSource.Computer;
                            _OrderFiche.FicheHeader.SHIPPED_TYPE = (int)eFicheShippedType.notShipped;
                            _OrderFiche.FicheHeader.DOCUMENTTYPE = OrderIndex;

                            eOperationResult<eTempFiche> _UpdateResult;
                            _OrderDeliveryLocalDB.UpdateFiche(_OrderFiche.FicheHeader, out _UpdateResult); // Durumunu Güncelle
                        }

                        // A fresh parameter object describes the active fiche, so the page-wide
                        // _Parameters and its list filters stay as they are.
                        eTempFicheParameters _FicheParameters = new eTempFicheParameters();
                        _FicheParameters.DOCUMENTTYPE = OrderIndex;
                        _FicheParameters.PurchaseOrSales = OrderIndex == 0 ? 1 : 0;
                        _FicheParameters.FicheSource = (int)eFicheSource.Computer;
                        _FicheParameters.CustomerCode = _OrderFiche.FicheHeader.CUSTOMERCODE;

                        bool _Result;
                        // Only a true result opens pageDeliveryOrder. On false the page stays on
                        // the list and only the indicator is hidden.
                        _Result = await sData.SetActiveFiche(_OrderFiche.FicheHeader, _FicheParameters);

                        if (_Result == true)
                        {
                            await Task.Delay(50);
                            await Navigation.PushAsync(new pageDeliveryOrder(_OrderFiche), true);
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        await Task.Delay(50);
                        sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                    }

                    // Runs after the page push and after the not-found path alike, so the
                    // indicator is hidden either way.
                    sData.hideIndicator(indicator);
                }
            }
        }

        // Tamamlanmamış fiş var mı kontrol et
        private FICHE isExistActiveFiche()
        {
            using (OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
            {
                // Re-reads the picker so the check uses the order type on screen. It also
                // refreshes OrderIndex, which GetFiche and ActivateFiche read afterwards.
                OrderIndex = Convert.ToInt32(PickerOrderType.SelectedIndex);
                // Returns null when the local database reports no unfinished fiche for this type.
                return _OrderDeliveryLocalDB.isExistActiveFiche(OrderIndex);
            }
        }

        // Aktif fişi oluştur
        private async void ActivateFiche(Model.lorlarixProcess.Fiche.FICHE Fiche)
        {
            if (Fiche != null)
            {
                // This local _Parameters hides the page field, so activation leaves the list's
                // query parameters unchanged. Type and PurchaseOrSales follow the same index rule
                // as GetFicheList.
                Model.lorlarixProcess.Fiche.eTempFicheParameters _Parameters = new Model.lorlarixProcess.Fiche.eTempFicheParameters();
                _Parameters.DOCUMENTTYPE = OrderIndex;
                _Parameters.PurchaseOrSales = OrderIndex == 0 ? 1 : 0;
                _Parameters.FicheSource = (int)eFicheSource.Computer;
                _Parameters.CustomerCode = Fiche.FicheHeader.CUSTOMERCODE;

                // Sipariş maintten aktif et
                bool Result = await sData.SetActiveFiche(Fiche.FicheHeader, _Parameters);

                // pageDeliveryOrder opens only when SetActiveFiche returns true; otherwise nothing
                // is shown.
                if (Result == true)
                {
                    await Task.Delay(50);
                    await Navigation.PushAsync(new pageDeliveryOrder(Fiche), true);
                }
            }
            else
            {
                await Task.Delay(50);
                sData.ShortMessage("Fiş bilgilerine ulaşılamadı.");
            }
        }
        #endregion

        #region Delete Fiche
        private async void DeleteFiche(FICHE Fiche)
        {
            bool result = false;

            // DisplayAlert returns true only for the Sil button. The warning text differs by
            // Status, but the delete itself is the same local call.
            if (_Parameters.Status == 0)// Siparişler ise silmeyi kullanıcıya sor
                result = await DisplayAlert("Uyarı !", "Teslimatı tamamlanmamış fiş silinecektir. Emin misiniz?", "Sil", "Vazgeç");
            else if (_Parameters.Status == 1)
                result = await DisplayAlert("Uyarı !", "Beklemeye alınan fiş silinecektir. Emin misiniz?", "Sil", "Vazgeç");
            else
                result = await DisplayAlert("Uyarı !", "Transferi tamamlanmamış fiş silinecektir. Emin misiniz?", "Sil", "Vazgeç");

            if (result == false)
                return;

            using (OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
            {
                eOperationResult<eTempFiche> _Result;
                // Deletes by header from the local database. The list reloads afterwards whether
                // or not the delete succeeded.
                _OrderDeliveryLocalDB.DeleteFiche(Fiche.FicheHeader, out _Result);

                if (_Result.IsSucceeded == true)
                {
                    await Task.Delay(50);
                    sData.ShortMessage("Fiş başarıyla silindi");
                }
                else
                {
                    sData.ShortMessage(_Result.Message);
                }

                GetFicheList();
            }
        }
        #endregion

        #region Wait OrderFiche
        // Fişi beklemeye Al
        private async void WaitFiche(Model.lorlarixProcess.Fiche.FICHE Fiche)
        {
            using (OrderDeliveryLocalDB _OrderDeliveryLocalDB = new OrderDeliveryLocalDB())
            {
                // Holding marks the fiche in progress, computer source and not shipped.
                // Reactivating it through GetFiche resets it to not started.
                Fiche.FicheHeader.STATUS = (int)eFicheStatus.inProgress;
                Fiche.FicheHeader.SOURCE = (int)eFicheSource.Computer;
                Fiche.FicheHeader.SHIPPED_TYPE = (int)eFicheShippedType.notShipped;

                eOperationResult<eTempFiche> _Result;
                _OrderDeliveryLocalDB.UpdateFiche(Fiche.FicheHeader, out _Result); // Durumunu Güncelle

                if (_Result.IsSucceeded == true)
                {
                    await Task.Delay(50);
                    sData.ShortMessage("Fiş beklemeye alındı");
                }
                else
                {
                    sData.ShortMessage(_Result.Message);
                }

                // Reloads whether or not the update succeeded.
                GetFicheList();
            }
        }
        #endregion

        #region Size Allocated
        protected override void OnSizeAllocated(double width, double height)
        {
            // Only the date group's side padding changes; top stays 10 and bottom 15. Idioms other
            // than tablet and phone leave the padding as it is.
            double _Padding = 0;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if (width > 500)
                {
                    // On a tablet wider than 500 units, the padding centres a 500-unit band. For
                    // example, width 800 gives (800 − 500) / 2 = 150 on each side.
                    var _GridWidth = (width - 350) / 2;
                    _Padding = (width - 500) / 2;
                    stackDateGroup.Padding = new Thickness(_Padding, 10, _Padding, 15);
                }
                else
                {
                    // Narrower tablets use 5% of the width; width 400 gives 20.
                    _Padding = (width * 5) / 100;
                    var _GridWidth = (width * 15) / 100;
                    stackDateGroup.Padding = new Thickness(_Padding, 10, _Padding, 15);
                }
            }
            else
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Phones use 5% of the width in portrait and 10% in landscape. For example, width
                // 360 gives 18 and width 740 gives 74.
                if (width < height) // Dikey
                {
                    _Padding = (width * 5) / 100;
                    var _GridWidth = (width * 15) / 100;
                    stackDateGroup.Padding = new Thickness(_Padding, 10, _Padding, 15);
                }
                else
                {
                    _Padding = (width * 10) / 100;
                    var _GridWidth = (width * 30) / 100;
                    stackDateGroup.Padding = new Thickness(_Padding, 10, _Padding, 15);
                }
            }

            base.OnSizeAllocated(width, height);
        }
        #endregion

        #region ViewCell Appearing
        private void viewFicheList_Appearing(object sender, EventArgs e)
        {
            // Called as each list cell appears; the cell's BindingContext is its eTempFiche row.
            ViewCell _View = (ViewCell)sender;
            Model.lorlarixProcess.Fiche.eTempFiche _Fiche = _View.BindingContext as Model.lorlarixProcess.Fiche.eTempFiche;

            if (_Fiche != null)
            {
                #region Aktarım Hatası
                // A non-blank TRANSFER_ERROR shows the error stack and puts the message in its
                // label after a fixed prefix. Both controls are looked up by name in the cell and
                // skipped if absent.
                if (!string.IsNullOrWhiteSpace(_Fiche.TRANSFER_ERROR))
                {
                    StackLayout _StackTransferError = _View.FindByName<StackLayout>("stackTransferError");

                    if (_StackTransferError != null)
                    {
                        _StackTransferError.IsVisible = true;

                        Label _LblTransferError = _View.FindByName<Label>("lblTransferError");

                        if (_LblTransferError != null)
                        {
                            _LblTransferError.Text = " HATA !. " + _Fiche.TRANSFER_ERROR;
                        }
                    }
                }
                #endregion
            }

            // The document-number line shows serial then number; serial "A" and number 15 give
            // "Fiş No : A 15". It is hidden when the number's text is blank.
            StackLayout _StackDocumentNumber = _View.FindByName<StackLayout>("stackDocumentNumber");

            if (_StackDocumentNumber != null)
            {
                Label _LblDocumentNumber = _View.FindByName<Label>("lblDocumentNumber");
                if (_LblDocumentNumber != null)
                {
                    string _DocumentNumber = "";
                    if (!string.IsNullOrWhiteSpace(_Fiche.DOCUMENT_NUMBER.ToString()))
                    {
                        _StackDocumentNumber.IsVisible = true;
                        _DocumentNumber = "Fiş No : " + _Fiche.DOCUMENT_SERIAL + " " + _Fiche.DOCUMENT_NUMBER.ToString();
                        _LblDocumentNumber.Text = _DocumentNumber;
                    }
                    else
                    {
                        _LblDocumentNumber.Text = "";
                        _StackDocumentNumber.IsVisible = false;
                    }
                }
            }
        }
        #endregion
    }
}
