/*
 * Lists customer cards fetched through wCustomerManager and routes a tapped card by the source
 * code given to the constructor: 0 picks an address and starts a temporary fiche, 3 picks an
 * address and opens a visit, 1 offers detail or reports, and any other value opens the collection
 * page. When a customer has several addresses, a CustomerAddress popup is pushed and the chosen
 * address comes back as a "customerAddress" MessagingCenter message. That message is handled by
 * the subscription OnAppearing makes and OnDisappearing removes. The search button and
 * pull-to-refresh query the list again by code, while typing filters the already loaded list in
 * memory. The list is disabled during selection work and re-enabled when it ends or the page
 * reappears.
 */
using SoldaVel.EntityMain.Currency;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.Report;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerCardList : CustomControls.mCntPage
    {
        /// <summary>
        /// Full result of the last customerCardList query; the text filter and the OnAppearing
        /// rebind work from it instead of querying again.
        /// </summary>
        IList<eCustomerCardDefination> customerList;
        /// <summary>
        /// Code of the last selected card, kept so the source-3 address message handler, which
        /// receives only the address, can build the visit.
        /// </summary>
        string _CustomerCode = "";
        eCustomerAddress _customerAddress;
        /// <summary>
        /// Chooses what a tapped card does; see lstCustomerCard_ItemSelected and
        /// GetCustomerAddress.
        /// </summary>
        int _Source;
        eTempFicheParameters _Parameters;
        eVisitSP _VisitParameters;
        /// <summary>
        /// Passed to the collection page for sources other than 0, 1 and 3; stays -1 when the
        /// constructor gets -1.
        /// </summary>
        int _CollectionType = -1;
        /// <summary>
        /// Root order number of the last selected card, copied into the fiche parameters, the visit
        /// parameters and the fetched card detail.
        /// </summary>
        int RootOrderNumber;
        eAuthorization _Auth;
        eGeneralSettings _General;
        public CustomerCardList(int Source, eTempFicheParameters Parameters, int CollectionType = -1)
        {
            // Read from the active user at construction; _Auth drives the new-customer button and
            // the balance labels.
            _Auth = sData.ActiveUser.AuthorizationDetail;
            _General = sData.ActiveUser.GeneralSettings;
            _Source = Source;
            _Parameters = Parameters;
            // A null Parameters is replaced so later assignments such as CustomerCode and
            // AddressNo always have an object to write to.
            if (_Parameters == null)
                _Parameters = new eTempFicheParameters();
            if (CollectionType != -1)
                _CollectionType = CollectionType;
            InitializeComponent();
            Title = "Cari Kart Listesi";
            btnNewCustomer.IsVisible = _Auth.OpenCustomerCard;
            // Started without await: the constructor returns at once and the list fills when the
            // query completes, with the indicator shown meanwhile.
            GetCustomerList(txtSearchBar.Text);

        }
        protected override void OnAppearing()
        {
            // Re-enables the list on return from a pushed page, since selection work leaves it
            // disabled on some paths.
            lstCustomerCard.IsEnabled = true;
            eUser ActiveUser = sData.ActiveUser;
            // Only sources 0 and 3 subscribe, because only they push the address popup;
            // subscribing on every appearance is balanced by the Unsubscribe in OnDisappearing, so
            // one handler is registered at a time.
            if (_Source == 0)
            {
                MessagingCenter.Subscribe<CustomerAddress, eCustomerAddress>(this, "customerAddress", (page, address) =>
                {
                    if (address != null)
                    {
                        using (wFicheManager _ficheManager = new wFicheManager())
                        {
                            // The chosen address number goes into the fiche parameters before
                            // SetTempFiche receives them along with the navigation and indicator.
                            _customerAddress = address;
                            _Parameters.AddressNo = _customerAddress.ADDRESSNO;
                            _ficheManager.SetTempFiche(Navigation, indicator, _Parameters);
                            sData.hideIndicator(indicator);
                        }
                    }
                });
            }
            else if (_Source == 3)
            {
                MessagingCenter.Subscribe<CustomerAddress, eCustomerAddress>(this, "customerAddress", async (page, address) =>
                {
                    if (address != null)
                    {
                        using (VisitLocalDB _visitLocalDB = new VisitLocalDB())
                        {

                            sData.showIndicator(indicator);
                            _customerAddress = address;
                            // Builds a fresh open-visit request from the chosen address plus the
                            // customer code and root order number saved when the card was
                            // selected.
                            _VisitParameters = new eVisitSP();
                            _VisitParameters.AddressID = _customerAddress.ADDRESSNO;
                            _VisitParameters.CustomerCode = _CustomerCode;
                            _VisitParameters.Status = 0;//open visit
                            _VisitParameters.RootEnable = ActiveUser.AuthorizationDetail.RootTracking;
                            _VisitParameters.RootOrderEnable = ActiveUser.AuthorizationDetail.OrderRootTracking;
                            _VisitParameters.RootOrderNumber = RootOrderNumber;
                            eOperationResult<eVisit> visitResult = _visitLocalDB.PrepareVisit(_VisitParameters);
                            // On success the visit page is pushed; on failure the indicator is
                            // hidden and the result message shown.
                            if (visitResult.IsSucceeded)
                            {
                                eVisit visit = visitResult.ReturnData as eVisit;
                                await Task.Delay(50);
                                await Navigation.PushAsync(new Visit.VisitPage(visit));
                                sData.hideIndicator(indicator);
                                lstCustomerCard.IsEnabled = true;
                            }
                            else
                            {
                                sData.hideIndicator(indicator);
                                await Task.Delay(50);
                                sData.ShortMessage(visitResult.Message);
                            }
                        }

                    }
                    else
                        lstCustomerCard.IsEnabled = true;
                });
            }

            sData.hideIndicator(indicator);
            // Rebinds a copy of the loaded list, so returning to the page shows the full list
            // rather than a text-filtered subset; a null or empty list leaves the binding as it
            // is.
            if (customerList != null && customerList.Count > 0)
            {
                IList<eCustomerCardDefination> Info = customerList.ToList();
                lstCustomerCard.BindingContext = Info;
            }
        }

        protected override void OnDisappearing()
        {
            lstCustomerCard.IsEnabled = true;
            // Removing the subscription here keeps the handler from running while another page is
            // on top and prevents a second subscription when OnAppearing runs again.
            MessagingCenter.Unsubscribe<CustomerAddress, eCustomerAddress>(this, "customerAddress");
            base.OnDisappearing();
        }
        private async void lstCustomerCard_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises this event again with no item; the null
            // check sends that call straight to the final steps, which only toggle the indicator
            // and the list.
            sData.showIndicator(indicator);
            eCustomerCardDefination _CardDefination = lstCustomerCard.SelectedItem as eCustomerCardDefination;
            if (_CardDefination != null)
            {
                RootOrderNumber = _CardDefination.ROOT_ORDERNUMBER;
                lstCustomerCard.IsEnabled = false;
                // _Parameters carries the customer and root tracking settings into the fiche path,
                // and its CustomerCode is what CustomerCardDetail and CustomerReports fetch by.
                _Parameters.CustomerCode = _CardDefination.CODE;
                _Parameters.RootEnabled = sData.ActiveUser.AuthorizationDetail.RootTracking;
                _Parameters.RootOrderEnabled = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                _Parameters.RootOrderNumber = RootOrderNumber;
                if (_Source == 0 || _Source == 3)
                {
                    List<eCurrencyCode> _CurrencyCodeListFinal;
                    List<eCurrencyCode> _CurrencyCodeList = null;
                    using (CurrencyLocalDB _currencyLocalDB = new CurrencyLocalDB())
                        _CurrencyCodeList = _currencyLocalDB.GetCurrencyCodes();
                    eCurrencyCode _currencyCode;
                    _CurrencyCodeListFinal = new List<eCurrencyCode>();
                    _currencyCode = _CurrencyCodeList.FirstOrDefault(f => f.CURCODE == _CardDefination.CURRENCY1CODE);
                    if (_currencyCode != null)
                        _CurrencyCodeListFinal.Add(_currencyCode);
                    if (!string.IsNullOrWhiteSpace(_CardDefination.CURRENCY2CODE))
                    {
                        _currencyCode = _CurrencyCodeList.FirstOrDefault(f => f.CURCODE == _CardDefination.CURRENCY2CODE);
                        if (_currencyCode != null)
                            _CurrencyCodeListFinal.Add(_currencyCode);
                    }
                    if (!string.IsNullOrWhiteSpace(_CardDefination.CURRENCY3CODE))
                    {
                        _currencyCode = _CurrencyCodeList.FirstOrDefault(f => f.CURCODE == _CardDefination.CURRENCY3CODE);
                        if (_currencyCode != null)
                            _CurrencyCodeListFinal.Add(_currencyCode);
                    }
                    _CustomerCode = _Parameters.CustomerCode;
                    // Awaited so the address lookup and any fiche, visit or popup push finish
                    // before the selection is cleared and the indicator hidden below.
                    await GetCustomerAddress(_Parameters.CustomerCode);
                    sData.showIndicator(indicator);
                }
                else if (_Source == 1)
                {
                    // The action sheet returns the tapped button's text or the cancel text; the
                    // switch matches the two option labels exactly, so renaming one here needs the
                    // same change in its case.
                    string Result = await DisplayActionSheet("Seçim", "Vazgeç", null, "Detaylı Bilgi", "Raporlar");
                    if (Result != "Vazgeç")
                        switch (Result)
                        {
                            case "Detaylı Bilgi":
                                // CustomerCardDetail and CustomerReports are async void and not
                                // awaited, so this handler goes on to clear the selection and hide
                                // the indicator while their detail request is still running.
                                CustomerCardDetail(_CardDefination);
                                break;
                            case "Raporlar":
                                CustomerReports(_CardDefination);
                                break;
                        }
                }
                else
                    await Navigation.PushAsync(new Collection.pageCollection(_CardDefination, _CollectionType), true);
            }
            //deselect for prevent
            lstCustomerCard.SelectedItem = null;
            await Task.Delay(50);
            sData.hideIndicator(indicator);
            lstCustomerCard.IsEnabled = true;
        }
        private async void CustomerCardDetail(eCustomerCardDefination _CardDefination)
        {
            using (wCustomerManager _customerManager = new wCustomerManager())
            {
                // Fetches by _Parameters.CustomerCode, already set to this card's code by the
                // selection handler; the list's root order number then overwrites the one on the
                // fetched definition before the detail page is pushed.
                eCustomerCard _CardDetail = await _customerManager.customerCardDetail(_Parameters.CustomerCode);
                if (_CardDetail != null)
                {
                    _CardDetail.CardDefination.ROOT_ORDERNUMBER = RootOrderNumber;
                    await Navigation.PushAsync(new Customers.CustomerDetail.pageCustomerDetail(_CardDetail));
                }
                else
                {
                    // A null detail re-enables the list and shows a short message naming the card
                    // code.
                    lstCustomerCard.IsEnabled = true;
                    await Task.Delay(50);
                    sData.ShortMessage(_CardDefination.CODE + " kodlu cari kart detay bilgisine ulaşılamadı.");
                }
            }
        }

        private async void CustomerReports(eCustomerCardDefination _CardDefination)
        {
            using (wCustomerManager _customerManager = new wCustomerManager())
            {
                // Same lookup as CustomerCardDetail, but a found card opens the reports page
                // without changing it.
                eCustomerCard _CardDetail = await _customerManager.customerCardDetail(_Parameters.CustomerCode);
                if (_CardDetail != null)
                    await Navigation.PushAsync(new Report.Reports.CustomerReports(_CardDetail));
                else
                {
                    lstCustomerCard.IsEnabled = true;
                    await Task.Delay(50);
                    sData.ShortMessage(_CardDefination.CODE + " kodlu cari kart detay bilgisine ulaşılamadı.");
                }
            }
        }

        private void btnSearch_Clicked(object sender, EventArgs e)
        {
            // Queries the server again with the search text as customer code and replaces
            // customerList, unlike typing, which only filters in memory.
            GetCustomerList(txtSearchBar.Text);
        }
        private void txtSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters the loaded list without a new query; nothing happens until a non-empty list
            // has been loaded.
            if (customerList != null && customerList.Count > 0)
            {
                IList<eCustomerCardDefination> Info = customerList;
                if (!string.IsNullOrWhiteSpace(txtSearchBar.Text))
                {
                    string SearchText = txtSearchBar.Text;
                    // A card matches when its CODE or DEFINITION_ contains the text in lower case,
                    // upper case or as typed, any one being enough; e.g. typing "ab" keeps a card
                    // coded "XAB01".
                    Info = Info.Where(c => c.CODE.ToLower().Contains(SearchText.ToLower()) ||
                                           c.DEFINITION_.ToLower().Contains(SearchText.ToLower()) ||
                                           c.CODE.ToUpper().Contains(SearchText.ToUpper()) ||
                                           c.DEFINITION_.ToUpper().Contains(SearchText.ToUpper()) ||
                                           c.CODE.Contains(SearchText) ||
                                           c.DEFINITION_.Contains(SearchText)).ToList();
                }
                // An empty search box skips the filter, so the whole list is shown with its full
                // count.
                lstCustomerCard.BindingContext = Info.ToList();
                lblCustomerCount.Text = "Toplam " + Info.Count.ToString() + " kayıt";
            }

        }

        private async void GetCustomerList(string Code)
        {
            using (wCustomerManager _customerManager = new wCustomerManager())
            {
                lblCustomerCount.IsVisible = false;
                sData.showIndicator(indicator);
                eCustomerCardSP eCustomer = new eCustomerCardSP();
                // The passed text is sent as the customer code filter; for source 0,
                // SalesOrPurchaseProcess is 2 when PurchaseOrSales is 0 and 1 otherwise.
                eCustomer.CustomerCode = Code;
                if (_Source == 0)
                    eCustomer.SalesOrPurchaseProcess = _Parameters.PurchaseOrSales == 0 ? 2 : 1;
                customerList = await _customerManager.customerCardList(eCustomer);
                // A null result keeps the previous binding and reports zero records; customerList
                // is then null, so the text filter and the OnAppearing rebind do nothing.
                if (customerList != null)
                {
                    lstCustomerCard.BindingContext = customerList;
                    lstCustomerCard.IsVisible = true;
                    lblCustomerCount.Text = "Toplam " + customerList.Count.ToString() + " kayıt";
                }
                else
                    lblCustomerCount.Text = "Toplam 0 kayıt.";
                lblCustomerCount.IsVisible = true;

                sData.hideIndicator(indicator);
            }
        }
        private async Task GetCustomerAddress(string CustomerCode)
        {
            // Stores the code for the message handler, then chooses by address count: more than
            // one pushes the CustomerAddress popup and the rest happens in the OnAppearing
            // subscription, exactly one is used directly, and none or a null list uses address
            // number 0.
            lstCustomerCard.IsEnabled = false;
            _CustomerCode = CustomerCode;
            IList<eCustomerAddress> _addressList;
            using (wCustomerManager _customerManager = new wCustomerManager())
            using (wFicheManager _ficheManager = new wFicheManager())
            {
                _addressList = await _customerManager.customerAddressList(CustomerCode);
                if (_Source == 0)
                {
                    if (_addressList != null && _addressList.Count > 0)
                    {
                        if (_addressList.Count > 1)
                        {
                            await Task.Delay(50);
                            await Navigation.PushPopupAsync(new Views.Customers.CustomerAddress(_addressList), true);
                        }
                        else
                        {
                            _customerAddress = _addressList[0];
                            _Parameters.AddressNo = _customerAddress.ADDRESSNO;
                            _ficheManager.SetTempFiche(Navigation, indicator, _Parameters);
                        }
                    }
                    else
                    {
                        // Without addresses the fiche is started with AddressNo 0.
                        _Parameters.AddressNo = 0;
                        _ficheManager.SetTempFiche(Navigation, indicator, _Parameters);
                    }
                }
                else
                {
                    // Every non-zero source reaches this branch; since the selection handler calls
                    // this method only for sources 0 and 3, it handles visits.
                    using (VisitLocalDB _visitLocalDB = new VisitLocalDB())
                    {
                        _VisitParameters = new eVisitSP();
                        eVisit visit;
                        eOperationResult<eVisit> visitResult;
                        if (_addressList != null && _addressList.Count > 0)
                        {
                            if (_addressList.Count > 1)
                            {
                                lstCustomerCard.IsEnabled = false;
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new Views.Customers.CustomerAddress(_addressList), true);
                            }
                            else
                            {
                                _customerAddress = _addressList[0];
                                _VisitParameters.AddressID = _customerAddress.ADDRESSNO;
                                _VisitParameters.CustomerCode = CustomerCode;
                                _VisitParameters.Status = 0;//open visit
                                _VisitParameters.RootEnable = sData.ActiveUser.AuthorizationDetail.RootTracking;
                                _VisitParameters.RootOrderEnable = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                                _VisitParameters.RootOrderNumber = RootOrderNumber;
                                visitResult = _visitLocalDB.PrepareVisit(_VisitParameters);
                                if (visitResult.IsSucceeded)
                                {
                                    visit = visitResult.ReturnData as eVisit;
                                    await Task.Delay(50);
                                    await Navigation.PushAsync(new Visit.VisitPage(visit));
                                }
                                else
                                {
                                    // A failed visit preparation shows its message and returns
                                    // before the re-enable at the end; the selection handler
                                    // re-enables the list afterwards.
                                    await Task.Delay(50);
                                    sData.ShortMessage(visitResult.Message);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            _VisitParameters.AddressID = 0;
                            _VisitParameters.CustomerCode = CustomerCode;
                            _VisitParameters.Status = 0;//open visit
                            _VisitParameters.RootEnable = sData.ActiveUser.AuthorizationDetail.RootTracking;
                            _VisitParameters.RootOrderEnable = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                            _VisitParameters.RootOrderNumber = RootOrderNumber;
                            visitResult = _visitLocalDB.PrepareVisit(_VisitParameters);
                            if (visitResult.IsSucceeded)
                            {
                                visit = visitResult.ReturnData as eVisit;
                                await Task.Delay(50);
                                await Navigation.PushAsync(new Visit.VisitPage(visit));
                            }
                            else
                            {
                                await Task.Delay(50);
                                sData.ShortMessage(visitResult.Message);
                                return;
                            }
                        }
                    }
                }
            }
            // Also reached after a popup push, so the list is enabled again while the popup waits
            // for an address.
            lstCustomerCard.IsEnabled = true;
        }

        private async void btnNewCustomerClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Customers.NewCustomer());
        }

        private void viewCustomerCardList_Appearing(object sender, EventArgs e)
        {
            // Runs as each list cell appears, so the balance labels of every shown item follow the
            // current authorization settings.
            ViewCell cell = sender as ViewCell;
            eCustomerCardDefination item = cell == null ? null : cell.BindingContext as eCustomerCardDefination;
            if (item == null)
                return;
            Label lblBalance = cell.FindByName<Label>("lblCustomerBalance");
            Label lblBalanceDetail = cell.FindByName<Label>("lblCustomerBalanceDetail");
            if (lblBalance != null)
                lblBalance.IsVisible = _Auth.ShowCustomerBalance;
            if (lblBalanceDetail != null)
            {
                // Lists each currency that has a code and a non-zero balance, formatted with
                // sData.TotalDecimal() decimals and joined by two spaces; e.g. codes A and B with
                // balances 10 and 0 and no third code yield only the A entry.
                List<string> balances = new List<string>();
                if (!string.IsNullOrWhiteSpace(item.CURRENCY1CODE) && item.CURRENCY1BALANCE != 0)
                    balances.Add(item.CURRENCY1CODE + " : " + sData.convertStringFromDouble(sData.TotalDecimal(), item.CURRENCY1BALANCE));
                if (!string.IsNullOrWhiteSpace(item.CURRENCY2CODE) && item.CURRENCY2BALANCE != 0)
                    balances.Add(item.CURRENCY2CODE + " : " + sData.convertStringFromDouble(sData.TotalDecimal(), item.CURRENCY2BALANCE));
                if (!string.IsNullOrWhiteSpace(item.CURRENCY3CODE) && item.CURRENCY3BALANCE != 0)
                    balances.Add(item.CURRENCY3CODE + " : " + sData.convertStringFromDouble(sData.TotalDecimal(), item.CURRENCY3BALANCE));
                lblBalanceDetail.Text = string.Join("  ", balances);
                // The detail label shows only when authorized and at least one balance qualified.
                lblBalanceDetail.IsVisible = _Auth.ShowCustomerBalanceDetail && balances.Count > 0;
            }
        }

        private void lstCustomerCard_Refreshing(object sender, EventArgs e)
        {
            // GetCustomerList is not awaited, so the refresh spinner stops at once and the page
            // indicator covers the load instead.
            GetCustomerList(txtSearchBar.Text);
            lstCustomerCard.IsRefreshing = false;
        }
    }
}
