/*
 * Lists fiches fetched from the server for a chosen purchase or sales type and date range. It lets
 * the user filter them by text, open one in a detail popup, and send the marked ones to a status
 * change. The segment controls, date pickers and pull-to-refresh all lead into GetFicheList.
 * GetFicheList rebuilds the shared _Parameters object from the controls and the active user,
 * stores the result in _TempFicheList, converts each DATE to screen format and hands off to
 * TextChanged. TextChanged binds the filtered list and updates the count label. Row selection
 * reuses the same _Parameters to fetch a single fiche, and the popup's "pageClosed" message
 * triggers a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.OrderDelivery.OrderConfirm
{
    public partial class OrderConfirm : CustomControls.mCntPage
    {
        /// <summary>
        /// Query parameters shared by the list fetch and the single-fiche fetch on selection, so
        /// fields set for one call are still present in the next.
        /// </summary>
        eTempFicheParameters _Parameters;
        /// <summary>
        /// Unfiltered result of the last successful fetch; TextChanged always filters from this
        /// list and btnConfirm_Clicked reads its marked rows.
        /// </summary>
        List<eTempFiche> _TempFicheList;
        int _PageSource = -1;
        /// <summary>
        /// Stays false while the constructor sets up the controls, so the SelectionChanged handlers
        /// fired by those assignments return from GetFicheList without querying.
        /// </summary>
        bool PageLoaded = false;
        public OrderConfirm(eTempFicheParameters Parameters, int PageSource)
        {
            _Parameters = Parameters;
            _PageSource = PageSource;
            InitializeComponent();
            // A PageSource of 2 selects the offer title; every other value, including the -1
            // default, gets the order title.
            Title = _PageSource == 2 ? "Teklif Onaylama" : "Sipariş Onaylama";
            using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
            {
                if (Helper.sData.ActiveUser != null)
                {
                    List<string> lstFilter = new List<string>();
                    lstFilter.Add("Alışlar");
                    lstFilter.Add("Satışlar");
                    SegFicheTypeControl.ItemsSource = lstFilter;
                    SegFicheTypeControl.VisibleSegmentsCount = lstFilter.Count;
                    // Index 1 is the second entry, so the page opens on the sales list.
                    SegFicheTypeControl.SelectedIndex = 1;
                }
            }
            List<string> lstDate = Helper.sData.DatePeriods();
            SegDateControl.ItemsSource = lstDate;
            SegDateControl.VisibleSegmentsCount = lstDate.Count;
            // Setting index 1 before 0 makes the assignment of 0 a real change, so
            // SegDateControl_SelectionChanged can run and fill both date pickers for the first
            // period.
            SegDateControl.SelectedIndex = 1;
            SegDateControl.SelectedIndex = 0;
            // Loading starts only after both segment controls and both date pickers hold values,
            // because GetFicheList reads all four.
            PageLoaded = true;
            GetFicheList();
            Helper.sData.hideIndicator(indicator);
        }
        private void SegFicheTypeControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Switching between purchases and sales triggers a refetch, since DOCUMENTTYPE and
            // PurchaseOrSales are taken from this control.
            GetFicheList();
        }
        private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            string StrDataOne, StrDataTwo;
            StrDataOne = StrDataTwo = "";
            // Converts the selected period index into begin and end strings in screen format.
            // These strings are parsed into the pickers, and the refetch then reads them back from
            // the pickers.
            Helper.sData.GetDateStringForReport(SegDateControl.SelectedIndex, out StrDataOne,out StrDataTwo);
            dtBeginDate.Date = Helper.sData.DateTimeFromScreen(StrDataOne);
            dtEndDate.Date = Helper.sData.DateTimeFromScreen(StrDataTwo);
            GetFicheList();
        }
        protected override void OnAppearing()
        {
            // The detail popup sends "pageClosed" when it closes, and only a non-empty result
            // string causes a reload.
            MessagingCenter.Subscribe<Views.Fiche.Search.popFicheDetail, string>(this, "pageClosed", (page, result) => {
                if (!string.IsNullOrWhiteSpace(result))
                {
                    GetFicheList();
                }
            });
            PageLoaded = true;
            // Runs on every appearance, so returning from the customer detail page or another page
            // also refreshes the list.
            GetFicheList();
            Helper.sData.hideIndicator(indicator);
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Paired with the subscribe in OnAppearing, so repeated appearances never leave more
            // than one handler registered.
            MessagingCenter.Unsubscribe<Views.Fiche.Search.popFicheDetail, string>(this, "pageClosed");
            base.OnDisappearing();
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
        /// Declared async void, so callers continue right away and the list and count label update
        /// once the server call finishes. Nothing is loaded until PageLoaded is true.
        /// </summary>
        private async void GetFicheList()
        {
            if (PageLoaded)
            {
                Helper.sData.showIndicator(indicator);
                using (wFicheManager fService = new wFicheManager())
                {
                    using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                    {
                        using (FicheLocalDB ficheLocalDB = new FicheLocalDB())
                        {
                            //Alışlar 0 -> liste seçimi olarak değer 1 gönderilmeli , Satışlar 1-> liste seçimi 0 gönderilmeli .
                            _Parameters.DOCUMENTTYPE = SegFicheTypeControl.SelectedIndex == 0 ? 1 : 0;
                            // The raw segment index is sent as well: 0 for purchases, 1 for sales.
                            _Parameters.PurchaseOrSales = SegFicheTypeControl.SelectedIndex;
                            _Parameters.Status = 4;
                            // Each picker date is formatted in screen format and then converted to
                            // the database date string the service expects.
                            _Parameters.BeginDate = Helper.sData.DateStringForDatabase(dtBeginDate.Date.Date.ToString(Helper.sData.DateStringFormatForScreen()));
                            _Parameters.EndDate = Helper.sData.DateStringForDatabase(dtEndDate.Date.Date.ToString(Helper.sData.DateStringFormatForScreen()));
                            _Parameters.SalesmanCode = Helper.sData.ActiveUser.UserDetail.Salesman.CODE;
                            _Parameters.PurchasemanCode = Helper.sData.ActiveUser.UserDetail.Purchaseman.CODE;
                            // User and company fields are read on every call, so changes to the
                            // active user take effect at the next refresh.
                            _Parameters.OnlyOwnFiches = Helper.sData.ActiveUser.AuthorizationDetail.OnlyOwnFiches;
                            _Parameters.BranchNo = Helper.sData.ActiveUser.UserDetail.Branch.NR;
                            _Parameters.WarehouseNR = Helper.sData.ActiveUser.UserDetail.Warehouse.NR;
                            _Parameters.DorlariaVersion = Helper.sData.Company.DorlariaVersion;
                            _Parameters.ForReport = false;
                            if (!await Helper.sData.isServerConnected())
                            {
                                Helper.sData.hideIndicator(indicator);
                                // After the indicator is hidden, the method waits 50 ms, shows the
                                // message, and returns with _TempFicheList and the bound list
                                // unchanged.
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                                return;
                            }
                            _TempFicheList = await fService.FicheList(_Parameters);
                            // The unfiltered list is bound first, and TextChanged rebinds it below
                            // with the current search text applied.
                            lstFicheList.BindingContext = _TempFicheList;
                            if (_TempFicheList != null)
                            {
                                for (int i = 0; i < _TempFicheList.Count; i++)
                                {
                                    // DATE is rewritten in place to screen format. The "İncele"
                                    // branch of lstFicheList_ItemSelected converts it back before
                                    // using the row.
                                    _TempFicheList[i].DATE = Helper.sData.DateStringFromDatabase(_TempFicheList[i].DATE);
                                }
                                int ItemCount = _TempFicheList.Count;
                                double GenaralTotal = _TempFicheList.Sum(g => g.GENERAL_TOTAL);
                                lblItemCount.Text = ItemCount.ToString() + " Adet";
                            }
                            else
                            {
                                lblItemCount.Text = "0 Adet";
                            }
                            // Reapplies the search bar text to the fresh list, so an active filter
                            // survives a reload.
                            TextChanged();
                        }
                    }
                }
                Helper.sData.hideIndicator(indicator);
            }
        }
        /// <summary>
        /// ItemSelected fires only when the selection changes, so every branch clears SelectedItem
        /// to let the same row be chosen again. Setting it to null raises this handler again, and
        /// the first check then ignores that call.
        /// </summary>
        private async void lstFicheList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if(lstFicheList.SelectedItem != null)
            {
                FICHE Fiche = null;
                using (wFicheManager wService = new wFicheManager())
                {
                    using (FicheLocalDB ficheLocalDB = new FicheLocalDB())
                    {
                        using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
                        {
                            eTempFiche TempFiche = lstFicheList.SelectedItem as eTempFiche;
                            if(TempFiche != null)
                            {
                                string Select = await DisplayActionSheet("Seçim", "Vazgeç", null, "İncele", "Cari Detayı");
                                if (Select != "Vazgeç")
                                {
                                    switch (Select)
                                    {
                                        case "İncele":
                                            // Undoes the screen-format conversion made in
                                            // GetFicheList, returning DATE to database format.
                                            TempFiche.DATE = Helper.sData.DateStringForDatabase(TempFiche.DATE);
                                            // These identifiers are copied into the shared
                                            // _Parameters. They stay there after the call, while
                                            // GetFicheList overwrites only the list fields.
                                            _Parameters.RefNo = TempFiche.ID;
                                            _Parameters.DorlariaRecRefNo = TempFiche.DORLARIA_REC_REFNO;
                                            _Parameters.DocumentSerial = TempFiche.DOCUMENT_SERIAL;
                                            _Parameters.DocumentNumber = TempFiche.DOCUMENT_NUMBER;
                                            _Parameters.DorlariaVersion = Helper.sData.Company.DorlariaVersion;
                                            Fiche = await wService.GetFicheFromService(_Parameters);
                                            if (Fiche == null)
                                            {
                                                Helper.sData.hideIndicator(indicator);
                                                Helper.sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                                                // After a failed fetch the list is reloaded from the
                                                // server, which also re-creates the rows with
                                                // screen-format dates.
                                                GetFicheList();
                                                return;
                                            }
                                            break;
                                        case "Cari Detayı":
                                            using(wCustomerManager cService = new wCustomerManager())
                                            {
                                                // The customer is looked up by the row's
                                                // CUSTOMERCODE, and the detail page opens only when
                                                // a card comes back.
                                                eCustomerCard Customer = await cService.customerCardDetail(TempFiche.CUSTOMERCODE);
                                                if(Customer != null)
                                                {
                                                    await Navigation.PushAsync(new Customers.CustomerDetail.pageCustomerDetail(Customer));
                                                }
                                            }
                                            lstFicheList.SelectedItem = null;
                                            return;
                                        default:
                                            lstFicheList.SelectedItem = null;
                                            return;
                                    }
                                    // Only the "İncele" branch reaches this point, and it always
                                    // carries a non-null Fiche.
                                    Helper.sData.hideIndicator(indicator);
                                    if (Fiche.FicheLines != null)
                                    {
                                        // The popup's close message is handled by the subscription
                                        // made in OnAppearing.
                                        await Navigation.PushPopupAsync(new Views.Fiche.Search.popFicheDetail(Fiche, false, true));
                                    }
                                    else
                                    {
                                        Helper.sData.ShortMessage("Fiş hareketlerine ulaşılamadı.");
                                        GetFicheList();
                                    }
                                    lstFicheList.SelectedItem = null;
                                }
                                else
                                {
                                    lstFicheList.SelectedItem = null;
                                }
                            }
                            else
                            {
                                lstFicheList.SelectedItem = null;
                                Helper.sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                            }
                        }
                    }
                }
            }
        }
        private void lstFicheList_Refreshing(object sender, EventArgs e)
        {
            GetFicheList();
            // GetFicheList returns before its fetch completes, so the pull-to-refresh spinner
            // stops at once and the page's own indicator covers the wait.
            lstFicheList.IsRefreshing = false;
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextChanged();
        }
        private void TextChanged()
        {
            // When _TempFicheList is null or empty it is bound as it is, and the count label then
            // shows "0 Adet" for null and 0 for an empty list.
            List<eTempFiche> FilterList = _TempFicheList;
            if(_TempFicheList != null && _TempFicheList.Count > 0)
            {
                //Eğer boş girilmişse tümünü listeye atsın
                if (!string.IsNullOrWhiteSpace(txtSearchBar.Text))
                {
                    string SearchText = txtSearchBar.Text;
                    // A row matches if the search text appears in its customer code, customer
                    // name, document serial or the digits of DORLARIA_REC_REFNO. Each field is
                    // compared lowercase, uppercase and as typed, so "abc" matches both "ABC12"
                    // and "abc12".
                    FilterList = FilterList.Where(c =>
                        (c.CUSTOMERCODE).ToLower().Contains(SearchText.ToLower())
                        || (c.CUSTOMERNAME).ToLower().Contains(SearchText.ToLower())
                        || (c.DOCUMENT_SERIAL).ToLower().Contains(SearchText.ToLower())
                        || (c.DORLARIA_REC_REFNO.ToString()).Contains(SearchText.ToLower())
                        || (c.CUSTOMERCODE).ToUpper().Contains(SearchText.ToUpper())
                        || (c.CUSTOMERNAME).ToUpper().Contains(SearchText.ToUpper())
                        || (c.DOCUMENT_SERIAL).ToUpper().Contains(SearchText.ToUpper())
                        || (c.DORLARIA_REC_REFNO.ToString()).Contains(SearchText.ToUpper())
                        || (c.CUSTOMERCODE).Contains(SearchText)
                        || (c.CUSTOMERNAME).Contains(SearchText)
                        || (c.DOCUMENT_SERIAL).Contains(SearchText)
                        || (c.DORLARIA_REC_REFNO.ToString()).Contains(SearchText))
                        .ToList();
                }
                else
                {
                    // A blank search binds a new list holding all rows, not the _TempFicheList
                    // instance itself.
                    FilterList = FilterList.ToList();
                }
            }
            lstFicheList.BindingContext = FilterList;
            // Rebinding clears the selection so that a row outside the new filter never stays
            // selected.
            lstFicheList.SelectedItem = null;
            if (FilterList != null)
            {
                int ItemCount = FilterList.Count;
                double GenaralTotal = FilterList.Sum(g => g.GENERAL_TOTAL);
                lblItemCount.Text = ItemCount.ToString() + " Adet";
            }
            else
            {
                lblItemCount.Text = "0 Adet";
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            double differenceLeft = 0;
            double differenceRight = 0;
            // The padding centres the type selector and date row, with the type selector always
            // indented more than the date row. Idioms other than tablet and phone keep the padding
            // set in XAML.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if (width > 500)
                {
                    // On a tablet 800 wide, left becomes (800 − 350) / 2 = 225 and right becomes
                    // (800 − 500) / 2 = 150, so the two blocks are about 350 and 500 units wide.
                    differenceLeft = (width - 350) / 2;
                    differenceRight = (width - 500) / 2;
                    stackFicheType.Padding = new Thickness(differenceLeft, 15, differenceLeft, 5);
                    stackDateGroup.Padding = new Thickness(differenceRight, 10, differenceRight, 15);
                }
                else
                {
                    // Narrow tablets use percentages instead: at width 400, the date row gets 20
                    // per side and the type selector gets 60.
                    differenceRight = (width * 5) / 100;
                    differenceLeft = (width * 15) / 100;
                    stackFicheType.Padding = new Thickness(differenceLeft, 15, differenceLeft, 5);
                    stackDateGroup.Padding = new Thickness(differenceRight, 10, differenceRight, 15);
                }
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                if (width < height)
                {
                    // A portrait phone 400 wide gets 20 per side on the date row and 60 on the
                    // type selector.
                    differenceRight = (width * 5) / 100;
                    differenceLeft = (width * 15) / 100;
                    stackFicheType.Padding = new Thickness(differenceLeft, 15, differenceLeft, 5);
                    stackDateGroup.Padding = new Thickness(differenceRight, 10, differenceRight, 15);
                }
                else
                {
                    // In landscape the inset doubles: at width 800 the date row gets 80 per side
                    // and the type selector gets 240.
                    differenceRight = (width * 10) / 100;
                    differenceLeft = (width * 30) / 100;
                    stackFicheType.Padding = new Thickness(differenceLeft, 15, differenceLeft, 5);
                    stackDateGroup.Padding = new Thickness(differenceRight, 10, differenceRight, 15);
                }
            }
            base.OnSizeAllocated(width, height);
        }
        /// <summary>
        /// Runs for each list cell as it appears and sets its optional parts from the bound
        /// eTempFiche. Each named element is looked up in the cell, and a missing element is
        /// skipped.
        /// </summary>
        private void viewFicheList_Appearing(object sender, EventArgs e)
        {
            ViewCell view = (ViewCell)sender;
            eTempFiche fiche = view.BindingContext as eTempFiche;
            if (fiche != null)
            {
                StackLayout stackTransferred = view.FindByName<StackLayout>("stackTransferred");
                if (stackTransferred != null)
                {
                    // The "transferred" marker follows isORDER_CONFIRMED, the same flag
                    // btnConfirm_Clicked uses to pick rows.
                    stackTransferred.IsVisible = fiche.isORDER_CONFIRMED;
                }
                StackLayout stackDocumentNumber = view.FindByName<StackLayout>("stackDocumentNumber");
                if(stackDocumentNumber != null)
                {
                    Label lblDocumentNumber = view.FindByName<Label>("lblDocumentNumber");
                    if(lblDocumentNumber != null)
                    {
                        string TextDocumentNumber = "";
                        if (!string.IsNullOrWhiteSpace(fiche.DOCUMENT_NUMBER.ToString()))
                        {
                            stackDocumentNumber.IsVisible = true;
                            TextDocumentNumber = "Fiş No : " + fiche.DOCUMENT_SERIAL + " " + fiche.DOCUMENT_NUMBER.ToString();
                            lblDocumentNumber.Text = TextDocumentNumber;
                        }
                        else
                        {
                            lblDocumentNumber.Text = "";
                            stackDocumentNumber.IsVisible = false;
                        }
                    }
                }
                // This block only turns the error area on; a row with no TRANSFER_ERROR leaves it
                // as the cell template defines it.
                if (!string.IsNullOrWhiteSpace(fiche.TRANSFER_ERROR))
                {
                    StackLayout stackTransferError = view.FindByName<StackLayout>("stackTransferError");
                    if(stackTransferError != null)
                    {
                        stackTransferError.IsVisible = true;
                        Label lblTransferError = view.FindByName<Label>("lblTransferError");
                        if(lblTransferError != null)
                        {
                            lblTransferError.Text = " HATA !. " + fiche.TRANSFER_ERROR;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Collects DORLARIA_REC_REFNO of every row in _TempFicheList with isORDER_CONFIRMED set.
        /// The text search plays no part, so rows outside the current filter are included too.
        /// </summary>
        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            string FicheRefList = "";
            if(_TempFicheList != null && _TempFicheList.Count > 0)
            {
                for (int i = 0; i < _TempFicheList.Count; i++)
                {
                    if (_TempFicheList[i].isORDER_CONFIRMED)
                    {
                        FicheRefList = FicheRefList + _TempFicheList[i].DORLARIA_REC_REFNO + ",";
                    }
                }
                if (string.IsNullOrWhiteSpace(FicheRefList))
                {
                    Helper.sData.ShortMessage("İşaretlenmiş satır bulunamadı.");
                    return;
                }
                // Drops the trailing comma, so rows 12 and 15 give "12,15".
                FicheRefList = FicheRefList.Substring(0, FicheRefList.Length - 1);
                bool Onay = await DisplayAlert("BİLGİ !.", "İşaretlenen satırların durumu ' Onaylandı/Kapandı ' olarak değiştirilecektir." , "Kaydet","Vazgeç");
                if (Onay)
                {
                    using (wFicheManager wService = new wFicheManager())
                    {
                        eOperationResult<bool> changeResult = await wService.ChangeFicheStatus(null); 
                        await Task.Delay(50);
                        Helper.sData.ShortMessage(changeResult.Message);
                        // Reloads after the status change so the list shows the server's current
                        // state.
                        GetFicheList();
                    }
                }
            }
        }
    }
}
