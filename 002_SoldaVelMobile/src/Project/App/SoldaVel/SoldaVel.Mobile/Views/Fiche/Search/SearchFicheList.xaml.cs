/*
 * Shows a searchable list of fiches for one document kind and one listing mode, with a
 * purchase/sales selector, a date range and a running count and total. The constructor picks the
 * title, fills both segment controls and triggers the first load. GetFicheList then fills
 * _Parameters from the active user and the controls and fetches the list from the local database
 * or the services. TextChanged narrows that list by the search box and rewrites the binding and
 * the count label. Every selector, date picker, pull-to-refresh and page appearance runs
 * GetFicheList again, and PageLoaded keeps it idle until the constructor is done.
 */
using Acr.UserDialogs;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Fiche;
using Newtonsoft.Json;
using Plugin.SimpleAudioPlayer;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchFicheList : CustomControls.mCntPage
    {

        /// <summary>
        /// Query sent to every load; it is shared and rewritten on each fetch, so a field set here
        /// stays set for the later calls.
        /// </summary>
        Model.lorlarixProcess.Fiche.eTempFicheParameters _Parameters;
        /// <summary>
        /// Last fetched list, before any search filtering; TextChanged and OnAppearing rebind from
        /// it.
        /// </summary>
        List<SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFiche> _TempFicheList;
        /// <summary>
        /// Listing mode chosen by the caller: 1–4 pick the title group, 3 and 4 fetch through
        /// wFicheManager, 5 asks the order service, and any other value reads the local database.
        /// </summary>
        int _PageSource = -1;
        /// <summary>
        /// Gate for GetFicheList; while it is false, change events raised as the controls are
        /// filled do no fetching.
        /// </summary>
        bool PageLoaded;
        EntityMain.User.eAuthorization _Auth;
        #region Constructors

        /// <summary>
        /// The title depends on both PageSource and Parameters.FicheSource; a pair with no branch,
        /// such as PageSource 4 with FicheSource 5, leaves the title unset.
        /// </summary>
        public SearchFicheList(Model.lorlarixProcess.Fiche.eTempFicheParameters Parameters, int PageSource)
        {
            _Auth = sData.ActiveUser?.AuthorizationDetail;
            _Parameters = Parameters;
            _PageSource = PageSource;
            InitializeComponent();
            using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
            {
                // With no active user the controls are left unfilled, PageLoaded stays false and
                // no list is ever loaded.
                if (sData.ActiveUser != null)
                {
                    if (_PageSource == 1)
                    {
                        if (_Parameters.FicheSource == 1)
                        {
                            this.Title = "Bekleyen Faturalar";
                        }
                        else if (_Parameters.FicheSource == 2)
                        {
                            this.Title = "Bekleyen İrsaliyeler";
                        }
                        else if (_Parameters.FicheSource == 3)
                        {
                            this.Title = "Bekleyen Siparişler";
                        }
                        else if (_Parameters.FicheSource == 5)
                        {
                            this.Title = "Bekleyen Teklifler";
                        }
                    }
                    else if (_PageSource == 2)
                    {
                        if (_Parameters.FicheSource == 1)
                        {
                            this.Title = "Transfer Edilmeyen Faturalar";
                        }
                        else if (_Parameters.FicheSource == 2)
                        {
                            this.Title = "Transfer Edilmeyen İrsaliyeler";
                        }
                        else if (_Parameters.FicheSource == 3)
                        {
                            this.Title = "Transfer Edilmeyen Siparişler";
                        }
                        else if (_Parameters.FicheSource == 5)
                        {
                            base.Title = "Transfer Edilmeyen Teklifler";
                        }
                    }
                    else if (_PageSource == 3)
                    {
                        if (_Parameters.FicheSource == 1)
                        {
                            this.Title = "Transfer Edilen Faturalar";
                        }
                        else if (_Parameters.FicheSource == 2)
                        {
                            this.Title = "Transfer Edilen İrsaliyeler";
                        }
                        else if (_Parameters.FicheSource == 3)
                        {
                            this.Title = "Transfer Edilen Siparişler";
                        }
                        else if (_Parameters.FicheSource == 5)
                        {
                            this.Title = "Transfer Edilen Teklifler";
                        }
                    }
                    else if (_PageSource == 4)
                    {
                        if (_Parameters.FicheSource == 1)
                        {
                            this.Title = "Ortak Faturalar";
                        }
                        else if (_Parameters.FicheSource == 2)
                        {
                            this.Title = "Ortak İrsaliyeler";
                        }
                        else if (_Parameters.FicheSource == 3)
                        {
                            this.Title = "Ortak Siparişler";
                        }

                    }
                    else
                    {
                        if (_Parameters.FicheSource == 3)
                        {
                            this.Title = "Sipariş Takibi";
                        }
                    }

                    // Index 0 is purchases and 1 is sales; SetSearchParameters turns this index
                    // into the document type.
                    List<string> TypeList = new List<string>
                    {
                        "Alışlar","Satışlar"
                    };

                    SegFicheTypeControl.ItemsSource = TypeList;
                    SegFicheTypeControl.VisibleSegmentsCount = TypeList.Count;
                    // Sales is preselected, set while PageLoaded is still false so its change
                    // handler cannot fetch yet.
                    SegFicheTypeControl.SelectedIndex = 1;

                    List<string> dateList = sData.DatePeriods();
                    SegDateControl.ItemsSource = dateList;
                    SegDateControl.VisibleSegmentsCount = dateList.Count;
                    // Setting 1 and then 0 makes the index change even if it already started at 0.
                    // If the change handler runs, it fills the date pickers from period 0, sets
                    // PageLoaded and loads the list.
                    SegDateControl.SelectedIndex = 1;
                    SegDateControl.SelectedIndex = 0;
                    // Set here as well, so the load below runs even if no date change handler ran.
                    PageLoaded = true;
                    // The count-and-total label is shown only when the user's authorization allows
                    // it.
                    lblItemCount.IsVisible = _Auth.ShowListTotal;

                    GetFicheList();
                    sData.hideIndicator(indicator);
                }
            }
        }
        #endregion

        #region Events


        /// <summary>
        /// Changing between purchases and sales reloads, since SetSearchParameters reads this index
        /// to set the document type.
        /// </summary>
        private void SegFicheTypeControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetFicheList();
        }

        /// <summary>
        /// Turns the chosen period index into begin and end date strings, writes them into the two
        /// pickers and reloads.
        /// </summary>
        private void SegDateControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string beginDate = "";
            string endDate = "";

            sData.GetDateStringForReport(SegDateControl.SelectedIndex, out beginDate, out endDate);

            dtBeginDate.Date = sData.DateTimeFromScreen(beginDate);
            dtEndDate.Date = sData.DateTimeFromScreen(endDate);
            // Setting PageLoaded here lets a period change during construction load the list
            // before the constructor sets the flag.
            PageLoaded = true;
            GetFicheList();
        }

        /// <summary>
        /// Rebinds a new copy of the cached list so the list view gets a fresh reference, then
        /// reloads for every mode except 3.
        /// </summary>
        protected override void OnAppearing()
        {
            sData.hideIndicator(indicator);
            if (_TempFicheList != null && _TempFicheList.Count > 0)
            {
                var sList = _TempFicheList.ToList();
                lstFicheList.BindingContext = sList;
            }

            if (_PageSource != 3)
            {
                GetFicheList();
            }

            // The base call comes after the reload starts, because GetFicheList is not awaited and
            // only hands the work off.
            base.OnAppearing();
        }

        private void dtBeginDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetFicheList();
        }

        private void dtEndDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetFicheList();
        }

        /// <summary>
        /// async void, so callers return at the first await and do not wait for the load. Two calls
        /// can run at the same time, and each writes _TempFicheList when its fetch finishes.
        /// </summary>
        private async void GetFicheList()
        {

            if (PageLoaded == true)
            {

                sData.showIndicator(indicator);
                using (wFicheManager fService = new wFicheManager())
                {
                    using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                    {
                        using (FicheLocalDB fLocal = new FicheLocalDB())
                        {
                            using (Services.Order.OrderService orderService = new Services.Order.OrderService())
                            {
                                // SetSearchParameters returns false only when there is no active
                                // user; then nothing is queried, but the indicator is still hidden
                                // below.
                                if (SetSearchParameters() == true)
                                {

                                    // Each picker date is formatted with the screen format and
                                    // then converted by sData to the database format, so the query
                                    // always uses the picked day in database form.
                                    _Parameters.BeginDate = sData.DateStringForDatabase(dtBeginDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                                    _Parameters.EndDate = sData.DateStringForDatabase(dtEndDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                                    // User-dependent filters are read again on each load, so a
                                    // change to the active user's details shows up on the next
                                    // refresh.
                                    _Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                                    _Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
                                    _Parameters.OnlyOwnFiches = sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                                    _Parameters.BranchNo = sData.ActiveUser.UserDetail.Branch.NR;
                                    _Parameters.WarehouseNR = sData.ActiveUser.UserDetail.Warehouse.NR;
                                    _Parameters.DorlariaVersion = sData.Company.DorlariaVersion;
                                    _Parameters.ForReport = false;
                                    _Parameters.NotShowInvoicedOrdersInList = sData.ActiveUser.AuthorizationDetail.NotShowInvoicedOrdersInList;


                                    if (_PageSource == 3)
                                    {
                                        _TempFicheList = await fService.FicheList(_Parameters);
                                    }
                                    else if (_PageSource == 4)
                                    {
                                        _TempFicheList = await fService.CommonFicheList(_Parameters);
                                    }
                                    else if (_PageSource == 5)
                                    {

                                        // Only mode 5 checks the server connection first. The
                                        // indicator is hidden here because the early return skips
                                        // the hide at the end.
                                        if (await sData.isServerConnected() == false)
                                        {
                                            sData.hideIndicator(indicator);
                                            sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                                            return;
                                        }

                                        // Status is set only in this branch; since _Parameters is
                                        // shared, the value stays in place for any later load.
                                        _Parameters.Status = 5;

                                        eOperationResult<Model.lorlarixProcess.Fiche.eTempFiche> SearchResult = await orderService.NotDeliveredOrderList(_Parameters);
                                        if (SearchResult.IsSucceeded)
                                        {
                                            // ReturnData is turned into a string and parsed as a
                                            // JSON list of eTempFiche. A failed call leaves
                                            // _TempFicheList null, which shows as an empty list
                                            // with a zero count.
                                            _TempFicheList = JsonConvert.DeserializeObject<System.Collections.Generic.List<Model.lorlarixProcess.Fiche.eTempFiche>>(SearchResult.ReturnData.ToString());
                                        }
                                        else
                                        {
                                            _TempFicheList = null;
                                        }
                                    }
                                    else
                                    {
                                        _TempFicheList = fLocal.GetFicheList(_Parameters);
                                    }
                                    // Bound before the dates are converted; the items are changed
                                    // in place, and TextChanged binds the list again afterwards.
                                    lstFicheList.BindingContext = _TempFicheList;

                                    if (_TempFicheList != null)
                                    {
                                        for (int i = 0; i < _TempFicheList.Count; i++)
                                        {
                                            // Each fetch builds a new list, so each date is
                                            // converted from database format exactly once.
                                            _TempFicheList[i].DATE = sData.DateStringFromDatabase(_TempFicheList[i].DATE);
                                        }

                                        int ItemCount = _TempFicheList.Count;
                                        // Example: three fiches with totals 100, 250.5 and 49.5
                                        // give "3 Adet  -  Toplam Tutar : " plus 400 formatted
                                        // with TotalDecimal() decimals.
                                        double TotalAmount = _TempFicheList.Sum(g => g.GENERAL_TOTAL);
                                        lblItemCount.Text = ItemCount.ToString() + " Adet" + "  -  Toplam Tutar : " + sData.convertStringFromDouble(sData.TotalDecimal(), TotalAmount);
                                    }
                                    else
                                    {
                                        lblItemCount.Text = "0 Adet" + "  -  Toplam Tutar : 0";
                                    }

                                    // Applies any text already in the search box to the new list,
                                    // so a reload keeps the filter and overwrites the unfiltered
                                    // binding and label set just above.
                                    TextChanged();
                                }
                                // The indicator is hidden after a 50 ms delay on every path that
                                // does not return early.
                                await Task.Delay(50);
                                sData.hideIndicator(indicator);
                            }
                        }
                    }
                }
            }
        }

        private void lstFicheList_Refreshing(object sender, EventArgs e)
        {
            GetFicheList();
            // The refresh spinner is cleared at once, because GetFicheList is not awaited; the
            // page's own indicator covers the load.
            lstFicheList.IsRefreshing = false;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextChanged();
        }

        /// <summary>
        /// With a list and non-blank text, keeps fiches whose customer code, customer name,
        /// document number, record ref no or common ref no contains the text. Each field is tried
        /// lower-cased, upper-cased and unchanged. Example: "abc" matches customer code "ABC01"
        /// through the upper-case check. Blank text binds the whole cached list.
        /// </summary>
        private void TextChanged()
        {
            var ficheList = _TempFicheList;
            if (_TempFicheList != null && _TempFicheList.Count > 0 && !string.IsNullOrWhiteSpace(txtSearchBar.Text))
            {
                string SearchText = txtSearchBar.Text;
                ficheList = ficheList.Where(c => c.CUSTOMERCODE.ToLower().Contains(SearchText.ToLower()) ||
                                                   c.CUSTOMERNAME.ToLower().Contains(SearchText.ToLower()) ||
                                                   c.DOCUMENT_NUMBER.ToString().Contains(SearchText.ToLower()) ||
                                                   c.DORLARIA_REC_REFNO.ToString().Contains(SearchText.ToLower()) ||
                                                   c.COMMON_REFNO.ToString().Contains(SearchText.ToLower()) ||
                                                   c.CUSTOMERCODE.ToUpper().Contains(SearchText.ToUpper()) ||
                                                   c.CUSTOMERNAME.ToUpper().Contains(SearchText.ToUpper()) ||
                                                   c.DOCUMENT_NUMBER.ToString().ToUpper().Contains(SearchText.ToUpper()) ||
                                                   c.DORLARIA_REC_REFNO.ToString().Contains(SearchText.ToUpper()) ||
                                                   c.COMMON_REFNO.ToString().Contains(SearchText.ToUpper()) ||
                                                   c.CUSTOMERCODE.Contains(SearchText) ||
                                                   c.CUSTOMERNAME.Contains(SearchText) ||
                                                   c.DOCUMENT_NUMBER.ToString().Contains(SearchText) ||
                                                   c.DORLARIA_REC_REFNO.ToString().Contains(SearchText) ||
                                                   c.COMMON_REFNO.ToString().Contains(SearchText)).ToList();
            }
            // A null list is bound as it is, and the label then shows zero.
            lstFicheList.BindingContext = ficheList;

            if (ficheList != null)
            {
                int ItemCount = ficheList.Count;
                double TotalAmount = ficheList.Sum(g => g.GENERAL_TOTAL);
                lblItemCount.Text = ItemCount.ToString() + " Adet" + "  -  Toplam Tutar : " + sData.convertStringFromDouble(sData.TotalDecimal(), TotalAmount);
            }
            else
            {
                lblItemCount.Text = "0 Adet" + "  -  Toplam Tutar : 0";
            }
        }

        /// <summary>
        /// Pads the fiche-type and date rows so that they stay centred and narrower than the page;
        /// idioms other than tablet and phone keep their padding.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                double WidthLeft = 0;
                double WidthDates = 0;

                if (Device.Idiom == TargetIdiom.Tablet) //Sadece tablet için tasarlandı
                {
                    if (width > 500) //Farklı boyutlardaki ekranlar olduğundan böyle bir şart koyuldu
                    {
                        // Example: tablet width 800 gives side padding 225 for the type row and
                        // 150 for the date row, leaving rows 350 and 500 wide.
                        WidthLeft = (width - 350) / 2;//Fiş tipi seçiminde kapsayıcı tek tarafından 350 pixel azaltıldı
                        WidthDates = (width - 500) / 2;//Tarih seçiminde kapsayıcı tek tarafından 500 pixel azaltıldı

                        //bu değerlerin set edilmesinin nedeni tablet bir tarafı azaltılmış olarak kullanılan kullanıcıları da düşünmek adına konuldu
                        stackFicheType.Padding = new Thickness(WidthLeft, 5, WidthLeft, 5);
                        stackDateGroup.Padding = new Thickness(WidthDates, 5, WidthDates, 5);
                    }
                    else
                    {
                        // Narrow tablets use percentages instead, since the fixed widths would use
                        // up most of the screen.
                        WidthDates = width * 5 / 100;
                        WidthLeft = width * 15 / 100;
                        stackFicheType.Padding = new Thickness(WidthLeft, 5, WidthLeft, 5);
                        stackDateGroup.Padding = new Thickness(WidthDates, 5, WidthDates, 5);
                    }
                }
                else if (Device.Idiom == TargetIdiom.Phone)
                {
                    // Portrait phones pad 15% and 5% per side; in landscape it is 30% and 10%.
                    // Example: width 800 in landscape gives 240 and 80.
                    if (width < height)
                    {
                        WidthDates = width * 5 / 100;
                        WidthLeft = width * 15 / 100;
                        stackFicheType.Padding = new Thickness(WidthLeft, 5, WidthLeft, 5);
                        stackDateGroup.Padding = new Thickness(WidthDates, 5, WidthDates, 5);
                    }
                    else
                    {
                        WidthDates = width * 10 / 100;
                        WidthLeft = width * 30 / 100;
                        stackFicheType.Padding = new Thickness(WidthLeft, 5, WidthLeft, 5);
                        stackDateGroup.Padding = new Thickness(WidthDates, 5, WidthDates, 5);
                    }
                }



                // Any exception is swallowed. If it comes from the padding code, this base call is
                // skipped for that layout pass.
                base.OnSizeAllocated(width, height);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs as each list cell appears and sets that cell's parts from its bound fiche. Named
        /// elements that cannot be found are skipped.
        /// </summary>
        private void viewFicheList_Appearing(object sender, EventArgs e)
        {
            Model.lorlarixProcess.Fiche.eTempFiche setFiche = ((ViewCell)sender).BindingContext as Model.lorlarixProcess.Fiche.eTempFiche;

            if (setFiche != null)
            {
                var stack = ((ViewCell)sender).FindByName<StackLayout>("stackTransferred");
                if (stack != null)
                {
                    // STATUS values other than 1–3 leave the stack's visibility as it was.
                    switch (setFiche.STATUS)
                    {
                        case 1: //TransferStatus.Transferred
                            stack.IsVisible = false;
                            break;
                        case 2: //TransferStatus.Request
                            stack.IsVisible = false;
                            break;
                        case 3: //TransferStatus.WaitingForTransfer
                            stack.IsVisible = true;
                            break;
                    }

                }


                var stackDocumentNumber = ((ViewCell)sender).FindByName<StackLayout>("stackDocumentNumber");
                if (stackDocumentNumber != null)
                {
                    var lblDocumentNumber = ((ViewCell)sender).FindByName<Label>("lblDocumentNumber");
                    if (lblDocumentNumber != null)
                    {
                        string DocNumber = "";
                        // Shows the number row as "Fiş No : " + serial + " " + number only when
                        // the number's text is not blank; otherwise it clears and hides the row.
                        if (!string.IsNullOrWhiteSpace(setFiche.DOCUMENT_NUMBER.ToString()))
                        {
                            stackDocumentNumber.IsVisible = true;
                            DocNumber = "Fiş No : " + setFiche.DOCUMENT_SERIAL + " " + setFiche.DOCUMENT_NUMBER.ToString();
                            lblDocumentNumber.Text = DocNumber;
                        }
                        else
                        {
                            lblDocumentNumber.Text = "";
                            stackDocumentNumber.IsVisible = false;
                        }
                    }
                }

                // The error row is only ever made visible here; when TRANSFER_ERROR is blank, its
                // visibility is not changed.
                if (!String.IsNullOrWhiteSpace(setFiche.TRANSFER_ERROR))
                {
                    var stackLayout = ((ViewCell)sender).FindByName<StackLayout>("stackTransferError");
                    if (stackLayout != null)
                    {
                        stackLayout.IsVisible = true;
                        var lblTransferError = ((ViewCell)sender).FindByName<Label>("lblTransferError");
                        if (lblTransferError != null)
                        {
                            lblTransferError.Text = " Hata ! " + setFiche.TRANSFER_ERROR;
                        }
                    }
                }



            }
        }

        /// <summary>
        /// Turns the selected purchase/sales index into DOCUMENTTYPE for the current FicheSource
        /// and stores the index as PurchaseOrSales. Example: FicheSource 2 gives 13 for index 0 and
        /// 1 for index 1.
        /// </summary>
        private bool SetSearchParameters()
        {
            using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
            {
                if (sData.ActiveUser == null)
                {
                    return false;
                }
                var user = sData.ActiveUser;

                int docType = 0; //Tüm fiş tipleri       

                if (_Parameters.FicheSource == 1) //1 : Invoice
                {
                    docType = SegFicheTypeControl.SelectedIndex == 0 ? 0 : 63; //Alış ve Satış Fatura
                    _Parameters.DOCUMENTTYPE = docType;
                    _Parameters.PurchaseOrSales = SegFicheTypeControl.SelectedIndex;
                }
                else if (_Parameters.FicheSource == 2) //2: İrsaliye
                {
                    docType = SegFicheTypeControl.SelectedIndex == 0 ? 13 : 1; //Alış ve Satış İrsaliyesi
                    _Parameters.DOCUMENTTYPE = docType;
                    _Parameters.PurchaseOrSales = SegFicheTypeControl.SelectedIndex;
                }
                else if (_Parameters.FicheSource == 3) //3: Sipariş
                {
                    docType = SegFicheTypeControl.SelectedIndex == 0 ? 1 : 0; //Alış ve Satış Siparişi
                    _Parameters.DOCUMENTTYPE = docType;
                    _Parameters.PurchaseOrSales = SegFicheTypeControl.SelectedIndex;
                }
                else if (_Parameters.FicheSource == 5) //5:Teklif
                {
                    // For FicheSource 5 the document type is simply the index itself.
                    _Parameters.DOCUMENTTYPE = SegFicheTypeControl.SelectedIndex;
                    _Parameters.PurchaseOrSales = SegFicheTypeControl.SelectedIndex;
                }
                // FicheSource values without a branch keep their existing DOCUMENTTYPE and
                // PurchaseOrSales and still return true.
                return true;
            }
        }
        #endregion

    }
}
