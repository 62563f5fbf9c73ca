/*
 * Shows a customer's document options (sales and purchase invoices, waybills, orders, collections
 * and visits), each visible only if the active user's authorization allows it. Each invoice or
 * order tap checks the working date and builds temporary fiche parameters into the shared
 * _Parameters field. If an active fiche already matches those parameters, the user may put it on
 * hold before going on. GetCustomerAddress then picks the address: with several it opens a
 * CustomerAddress popup, and the choice arrives later through the MessagingCenter handler
 * registered in OnAppearing; otherwise it uses the single address or address number 0. Both paths
 * then either pass _Parameters to wFicheManager.SetTempFiche when _Source is 0, or prepare a visit
 * in the local database and open a VisitPage.
 */
using SoldaVel.EntityMain.Customer.CARD;
using Rg.Plugins.Popup.Extensions;
using SoldaVel.EntityMain.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.Fiche;
using lorlarixProcessModel = SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Worker.Menu;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Views.Visit;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailProcess : CustomControls.mCntPage
    {
        /// <summary>
        /// Customer card passed to the constructor; its CardDefination supplies the customer code
        /// and ROOT_ORDERNUMBER for every fiche and visit built here.
        /// </summary>
        eCustomerCard _CardDetail;
        /// <summary>
        /// Address picked most recently, either the only address in GetCustomerAddress or the one
        /// delivered by the "customerAddress" message; its ADDRESSNO goes into the fiche or visit
        /// parameters.
        /// </summary>
        eCustomerAddress _customerAddress;
        /// <summary>
        /// Fiche parameters built by the last invoice or order tap handler; GetCustomerAddress and
        /// the message handler add the address number and route settings to this same object before
        /// passing it to SetTempFiche.
        /// </summary>
        lorlarixProcessModel.eTempFicheParameters _Parameters;
        /// <summary>
        /// Visit parameters, built anew each time the visit path runs and passed to PrepareVisit.
        /// </summary>
        eVisitSP _VisitParameters;

        /// <summary>
        /// Authorization and general settings are copied from the active user once, at
        /// construction; SetAuthorized reads _Auth, so later changes to the user are not reflected
        /// on this page.
        /// </summary>
        eAuthorization _Auth;
        eGeneralSettings _General;

        /// <summary>
        /// Selects the branch taken after an address is known: 0 sends _Parameters to SetTempFiche,
        /// and any other value, including this starting -1, takes the visit branch; each tap
        /// handler here sets it to 0.
        /// </summary>
        int _Source = -1;

        wMenuManager menu = new wMenuManager();
        public DetailProcess(eCustomerCard CardDetail)
        {
            // The active user is read before InitializeComponent, so _Auth is already set when
            // SetAuthorized runs.
            _Auth = Helper.sData.ActiveUser.AuthorizationDetail;
            _General = Helper.sData.ActiveUser.GeneralSettings;

            _CardDetail = CardDetail;
            IconImageSource = "infoFiche.png";

            InitializeComponent();

            // Must follow InitializeComponent, because it sets visibility and text on the stack
            // and label controls that InitializeComponent creates.
            SetAuthorized();

            Helper.sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Registers the address-choice handler every time the page appears; OnDisappearing removes
        /// it, so the handler is active only while this page is shown.
        /// </summary>
        protected override void OnAppearing()
        {

            // Carries on the flow that GetCustomerAddress starts when a customer has more than one
            // address and a CustomerAddress popup is shown: the address sent with the
            // "customerAddress" message takes the place of the single-address case. The handler
            // decides between fiche and visit by reading _Source, so it relies on a tap handler
            // having set _Source and _Parameters beforehand.
            MessagingCenter.Subscribe<CustomerAddress, eCustomerAddress>(this, "customerAddress", async (CustomerAddress page, eCustomerAddress address) =>
            {
                using (wFicheManager w = new wFicheManager())
                {
                    using (VisitLocalDB v = new VisitLocalDB())
                    {
                        // Both manager objects are disposed when the lambda finishes, including
                        // after the awaited navigation.
                        _customerAddress = address;

                        // For a fiche the route settings are copied again from the active user and
                        // the card, overwriting the values the tap handler already placed in
                        // _Parameters.
                        if (_Source == 0)
                        {
                            _Parameters.AddressNo = _customerAddress.ADDRESSNO;
                            _Parameters.RootEnabled = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking;
                            _Parameters.RootOrderEnabled = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                            _Parameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;
                            w.SetTempFiche(Navigation, indicator, _Parameters);
                        }
                        else
                        {
                            // Visit path: a fresh parameter object with Status 0, the chosen
                            // address and the customer code, plus the same route settings used for
                            // fiches.
                            _VisitParameters = new eVisitSP();
                            _VisitParameters.AddressID = _customerAddress.ADDRESSNO;
                            _VisitParameters.CustomerCode = _CardDetail.CardDefination.CODE;
                            _VisitParameters.Status = 0;
                            _VisitParameters.RootEnable = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking;
                            _VisitParameters.RootOrderEnable = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                            _VisitParameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;

                            // PrepareVisit returns an operation result; ReturnData is cast with
                            // "as", so visit is null if the returned object is not an eVisit.
                            eOperationResult<eVisit> visitResult = v.PrepareVisit(_VisitParameters);

                            // On success the indicator is hidden only after VisitPage has been
                            // pushed; on failure it is hidden first and then the result message is
                            // shown.
                            if (visitResult.IsSucceeded)
                            {
                                var visit = visitResult.ReturnData as eVisit;

                                await Task.Delay(50);
                                await Navigation.PushAsync(new VisitPage(visit));
                                Helper.sData.hideIndicator(indicator);
                            }
                            else
                            {
                                Helper.sData.hideIndicator(indicator);

                                await Task.Delay(50);
                                Helper.sData.ShortMessage(visitResult.Message);
                            }
                        }
                    }
                }
            });

            // Hides the busy indicator each time the page appears, regardless of any earlier work.
            Helper.sData.hideIndicator(indicator);

        }

        /// <summary>
        /// Removes the subscription made in OnAppearing, so messages sent while another page is on
        /// top are not handled here until the page appears again.
        /// </summary>
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<CustomerAddress, eCustomerAddress>(this, "customerAddress");
            base.OnDisappearing();
        }

        /// <summary>
        /// Shows or hides each option block according to the user's module flags, so an option
        /// whose module flag is false cannot be tapped at all.
        /// </summary>
        void SetAuthorized()
        {
            // When there is no active user, a short message is shown and the page is popped; the
            // PopAsync task is not awaited.
            if (Helper.sData.ActiveUser != null)
            {
                eAuthorization user = _Auth;

                // Eight module flags are mapped one to one onto eight stack panels; collection and
                // visit have blocks here but no tap handler in this class.
                stackSalesInvoice.IsVisible = user.SalesInvoiceModule;
                stackPurchInvoice.IsVisible = user.PurchInvoiceModule;
                stackSalesWaybill.IsVisible = user.SalesWaybillModule;
                stackPurchWaybill.IsVisible = user.PurchWaybillModule;
                stackSalesOrder.IsVisible = user.SalesOrderModule;
                stackPurchOrder.IsVisible = user.PurchOrderModule;
                stackCollection.IsVisible = user.CollectionModule;
                stackVisit.IsVisible = user.VisitModule;

                // The four invoice and waybill labels get fixed Turkish captions in code rather
                // than from the XAML.
                lblSalesInvoice.Text = "SATIŞ FATURASI";
                lblPurchInvoice.Text = "ALIM FATURASI";
                lblSalesWaybill.Text = "SATIŞ İRSALİYESİ";
                lblPurchWaybill.Text = "ALIM İRSALİYESİ";

            }
            else
            {
                Helper.sData.ShortMessage("Kullanıcı bulunamadı");
                Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Loads the customer's addresses and routes on the count: several addresses open a picker
        /// popup and return right away, one address is used directly, and null or an empty list
        /// uses address number 0. For example, 3 addresses push CustomerAddress and the work
        /// continues in the OnAppearing message handler; 1 address puts its ADDRESSNO into the
        /// parameters; 0 addresses set AddressNo or AddressID to 0.
        /// </summary>
        async Task GetCustomerAddress(string CustomerCode)
        {
            using (wCustomerManager f = new wCustomerManager())
            {
                using (wFicheManager w = new wFicheManager())
                {
                    using (VisitLocalDB v = new VisitLocalDB())
                    {
                        // Only this call is awaited; the address list comes from wCustomerManager
                        // for the given customer code.
                        IList<eCustomerAddress> _addressList = await f.customerAddressList(CustomerCode);

                        // Route settings are written into _Parameters before the branch, so the
                        // fiche path of each case below receives them; _Parameters must not be
                        // null when this runs.
                        _Parameters.RootEnabled = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking;
                        _Parameters.RootOrderEnabled = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                        _Parameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;

                        if (_addressList != null && _addressList.Count > 0)
                        {
                            // More than one address: only the popup is pushed here, and the caller
                            // shows stackMain again once this returns, while the selection is
                            // handled later by the message handler.
                            if (_addressList.Count > 1)
                            {
                                await Task.Delay(50);
                                await Navigation.PushPopupAsync(new CustomerAddress(_addressList));
                            }
                            else
                            {
                                // Exactly one address: it is used without asking the user.
                                _customerAddress = _addressList[0];

                                // Same fiche or visit choice as in the message handler, driven by
                                // _Source.
                                if (_Source == 0)
                                {
                                    _Parameters.AddressNo = _customerAddress.ADDRESSNO;
                                    w.SetTempFiche(Navigation, indicator, _Parameters);
                                }
                                else
                                {
                                    // Visit path for the single address, built the same way as in
                                    // the message handler.
                                    _VisitParameters = new eVisitSP();
                                    _VisitParameters.AddressID = _customerAddress.ADDRESSNO;
                                    _VisitParameters.CustomerCode = _CardDetail.CardDefination.CODE;
                                    _VisitParameters.Status = 0;
                                    _VisitParameters.RootEnable = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking;
                                    _VisitParameters.RootOrderEnable = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                                    _VisitParameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;

                                    eOperationResult<eVisit> visitResult = v.PrepareVisit(_VisitParameters);

                                    if (visitResult.IsSucceeded)
                                    {
                                        var visit = visitResult.ReturnData as eVisit;

                                        await Task.Delay(50);
                                        await Navigation.PushAsync(new VisitPage(visit));
                                        Helper.sData.hideIndicator(indicator);
                                    }
                                    else
                                    {
                                        Helper.sData.hideIndicator(indicator);

                                        await Task.Delay(50);
                                        Helper.sData.ShortMessage(visitResult.Message);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No addresses (null or empty list): the flow still goes on, with
                            // address number 0.
                            if (_Source == 0)
                            {
                                _Parameters.AddressNo = 0;
                                w.SetTempFiche(Navigation, indicator, _Parameters);
                            }
                            else
                            {
                                // Visit path without an address, using AddressID 0 and otherwise
                                // the same parameters as the other visit branches.
                                _VisitParameters = new eVisitSP();
                                _VisitParameters.AddressID = 0;
                                _VisitParameters.CustomerCode = _CardDetail.CardDefination.CODE;
                                _VisitParameters.Status = 0;
                                _VisitParameters.RootEnable = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking;
                                _VisitParameters.RootOrderEnable = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                                _VisitParameters.RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER;

                                eOperationResult<eVisit> visitResult = v.PrepareVisit(_VisitParameters);

                                if (visitResult.IsSucceeded)
                                {
                                    var visit = visitResult.ReturnData as eVisit;

                                    await Task.Delay(50);
                                    await Navigation.PushAsync(new VisitPage(visit));
                                    Helper.sData.hideIndicator(indicator);
                                }
                                else
                                {
                                    Helper.sData.hideIndicator(indicator);

                                    await Task.Delay(50);
                                    Helper.sData.ShortMessage(visitResult.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sales invoice tap. Fiche sequence shared by all four tap handlers: validate the working
        /// date, hide the main options, build _Parameters, offer to put an existing active fiche on
        /// hold, then resolve the address through GetCustomerAddress. The main options are shown
        /// again on every exit after the date check.
        /// </summary>
        async void SalesInvoice_Tapped(object sender, EventArgs e)
        {
            // Both local database objects are disposed when the handler ends, including after the
            // awaited dialogs and navigation.
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB d = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult = new eOperationResult<bool>();

                    // isWorkingDateCorrect fills dateOperationResult through the out parameter; on
                    // failure its message is shown and nothing else changes, so stackMain stays
                    // visible.
                    if (!Helper.sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await Task.Delay(50);
                        Helper.sData.ShortMessage(dateOperationResult.Message);

                        return;
                    }

                    // Hiding the options while the flow runs keeps a second tap from starting
                    // another flow in the meantime.
                    stackMain.IsVisible = false;
                    // Marks the fiche path for GetCustomerAddress and for the message handler that
                    // may run later.
                    _Source = 0;

                    // Sales invoice parameters: fiche source Fiche, document type 63, the user's
                    // salesman code, the card's customer code and route settings, and the Sales
                    // side.
                    _Parameters = new lorlarixProcessModel.eTempFicheParameters
                    {
                        FicheSource = (int)lorlarixProcessModel.eFicheSource.Fiche, 
                        DOCUMENTTYPE = 63,
                        SalesmanCode = Helper.sData.ActiveUser.UserDetail.Salesman.CODE,
                        CustomerCode = _CardDetail.CardDefination.CODE,
                        RootEnabled = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking,
                        RootOrderEnabled = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking,
                        RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER,
                        PurchaseOrSales = (int)lorlarixProcessModel.ePurhaseOrSales.Sales
                    };

                    // Looks up an existing active fiche that matches these parameters; null means
                    // none, and the flow goes straight to the address step.
                    var Fiche = f.isExistActiveFiche(_Parameters);

                    if (Fiche != null)
                    {
                        // DisplayAlert returns true for the first button ("Fişi Beklemeye Al", put
                        // the fiche on hold) and false for "Vazgeç"; the text names the customer
                        // and the fiche date.
                        var status = await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + Helper.sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç");

                        // If the user declines, the handler falls through to showing stackMain and
                        // no fiche is created.
                        if (status)
                        {
                            // A fiche with a non-blank DORLARIA_REC_REFNO is not put on hold; the
                            // user is told to finish it first and the handler stops.
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }

                            // Likewise a fiche with COMMON_REFNO above 0 blocks the new one; the
                            // user sees a short message and the handler stops.
                            if (Fiche.COMMON_REFNO > 0)
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");

                                return;
                            }

                            // The existing fiche is changed to the Wait status and saved before
                            // the new fiche is started.
                            Fiche.STATUS = (int)lorlarixProcessModel.eFicheStatus.Wait;

                            eOperationResult<lorlarixProcessModel.eTempFiche> updateResult = new eOperationResult<lorlarixProcessModel.eTempFiche>();
                            // UpdateFiche reports through the out parameter; if it fails, no
                            // address lookup runs and no message is shown, and the handler simply
                            // shows stackMain again.
                            f.UpdateFiche(Fiche, out updateResult);

                            if (updateResult.IsSucceeded)
                            {
                                await GetCustomerAddress(_Parameters.CustomerCode);
                            }
                        }
                    }
                    else
                    {
                        // No active fiche: go straight to the address step.
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }

                    // Runs after GetCustomerAddress returns, including the case where it only
                    // pushed the address popup.
                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Purchase invoice tap; same sequence as SalesInvoice_Tapped, with different parameters.
        /// </summary>
        async void PurchInvoice_Tapped(object sender, EventArgs e)
        {
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB d = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult = new eOperationResult<bool>();

                    if (!Helper.sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await Task.Delay(50);
                        Helper.sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    stackMain.IsVisible = false;
                    _Source = 0;
                    // Purchase invoice parameters: document type from eDocumentType.Invoice, the
                    // user's Purchaseman code in SalesmanCode, and the Purchase side.
                    _Parameters = new lorlarixProcessModel.eTempFicheParameters
                    {
                        FicheSource = (int)lorlarixProcessModel.eFicheSource.Fiche,
                        DOCUMENTTYPE = (int)lorlarixProcessModel.eDocumentType.Invoice, 
                        SalesmanCode = Helper.sData.ActiveUser.UserDetail.Purchaseman.CODE,
                        CustomerCode = _CardDetail.CardDefination.CODE,
                        RootEnabled = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking,
                        RootOrderEnabled = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking,
                        RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER,
                        PurchaseOrSales = (int)lorlarixProcessModel.ePurhaseOrSales.Purchase
                    };

                    var Fiche = f.isExistActiveFiche(_Parameters);

                    if (Fiche != null)
                    {
                        var status = await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + Helper.sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç");

                        if (status)
                        {
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }

                            if (Fiche.COMMON_REFNO > 0)
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");

                                return;
                            }

                            Fiche.STATUS = (int)lorlarixProcessModel.eFicheStatus.Wait;

                            eOperationResult<lorlarixProcessModel.eTempFiche> updateResult = new eOperationResult<lorlarixProcessModel.eTempFiche>();
                            f.UpdateFiche(Fiche, out updateResult);

                            if (updateResult.IsSucceeded)
                            {
                                await GetCustomerAddress(_Parameters.CustomerCode);
                            }
                        }
                    }
                    else
                    {
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }

                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Sales order tap; same sequence as SalesInvoice_Tapped, with order parameters.
        /// </summary>
        async void SalesOrder_Tapped(object sender, EventArgs e)
        {
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB d = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult = new eOperationResult<bool>();

                    if (!Helper.sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await Task.Delay(50);
                        Helper.sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    stackMain.IsVisible = false;
                    _Source = 0;
                    // Sales order parameters: fiche source Order, DOCUMENTTYPE 0, the salesman
                    // code and the Sales side.
                    _Parameters = new lorlarixProcessModel.eTempFicheParameters
                    {
                        FicheSource = (int)lorlarixProcessModel.eFicheSource.Order, 
                        DOCUMENTTYPE = 0,
                        SalesmanCode = Helper.sData.ActiveUser.UserDetail.Salesman.CODE,
                        CustomerCode = _CardDetail.CardDefination.CODE,
                        RootEnabled = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking,
                        RootOrderEnabled = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking,
                        RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER,
                        PurchaseOrSales = (int)lorlarixProcessModel.ePurhaseOrSales.Sales
                    };

                    var Fiche = f.isExistActiveFiche(_Parameters);

                    if (Fiche != null)
                    {
                        var status = await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + Helper.sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç");

                        if (status)
                        {
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }

                            if (Fiche.COMMON_REFNO > 0)
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");

                                return;
                            }

                            Fiche.STATUS = (int)lorlarixProcessModel.eFicheStatus.Wait;

                            eOperationResult<lorlarixProcessModel.eTempFiche> updateResult = new eOperationResult<lorlarixProcessModel.eTempFiche>();
                            f.UpdateFiche(Fiche, out updateResult);

                            if (updateResult.IsSucceeded)
                            {
                                await GetCustomerAddress(_Parameters.CustomerCode);
                            }
                        }
                    }
                    else
                    {
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }

                    stackMain.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Purchase order tap; same sequence as SalesInvoice_Tapped, with purchase order
        /// parameters.
        /// </summary>
        async void PurchOrder_Tapped(object sender, EventArgs e)
        {
            using (FicheLocalDB f = new FicheLocalDB())
            {
                using (GeneralLocalDB d = new GeneralLocalDB())
                {
                    eOperationResult<bool> dateOperationResult = new eOperationResult<bool>();

                    if (!Helper.sData.isWorkingDateCorrect(out dateOperationResult))
                    {
                        await Task.Delay(50);
                        Helper.sData.ShortMessage(dateOperationResult.Message);
                        return;
                    }

                    stackMain.IsVisible = false;
                    _Source = 0;
                    // Purchase order parameters: fiche source Order, document type from
                    // eDocumentType.Order, the Purchaseman code and the Purchase side.
                    _Parameters = new lorlarixProcessModel.eTempFicheParameters
                    {
                        FicheSource = (int)lorlarixProcessModel.eFicheSource.Order,
                        DOCUMENTTYPE = (int)lorlarixProcessModel.eDocumentType.Order, 
                        SalesmanCode = Helper.sData.ActiveUser.UserDetail.Purchaseman.CODE,
                        CustomerCode = _CardDetail.CardDefination.CODE,
                        RootEnabled = Helper.sData.ActiveUser.AuthorizationDetail.RootTracking,
                        RootOrderEnabled = Helper.sData.ActiveUser.AuthorizationDetail.OrderRootTracking,
                        RootOrderNumber = _CardDetail.CardDefination.ROOT_ORDERNUMBER,
                        PurchaseOrSales = (int)lorlarixProcessModel.ePurhaseOrSales.Purchase
                    };

                    var Fiche = f.isExistActiveFiche(_Parameters);

                    if (Fiche != null)
                    {
                        var status = await DisplayAlert("Uyarı", Fiche.CUSTOMERNAME + "\nfirmasına ait " + Helper.sData.DateStringFromDatabase(Fiche.DATE) + " tarihli aktif bir fiş mevcut. Bu fişi beklemeye alabilirsiniz.", "Fişi Beklemeye Al", "Vazgeç");

                        if (status)
                        {
                            if (!string.IsNullOrWhiteSpace(Fiche.DORLARIA_REC_REFNO))
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                await DisplayAlert("Uyarı", "Güncelleme için açılmış başka bir fiş bulundu.\nÖnce bu fişin işlemini tamamlayın.", "Tamam");
                                return;
                            }

                            if (Fiche.COMMON_REFNO > 0)
                            {
                                stackMain.IsVisible = true;
                                await Task.Delay(50);
                                Helper.sData.ShortMessage("Ortak alana kaydedilmiş başka bir fiş bulundu. Önce bu fişin işlemini tamamlayın.");

                                return;
                            }

                            Fiche.STATUS = (int)lorlarixProcessModel.eFicheStatus.Wait;

                            eOperationResult<lorlarixProcessModel.eTempFiche> updateResult = new eOperationResult<lorlarixProcessModel.eTempFiche>();
                            f.UpdateFiche(Fiche, out updateResult);

                            if (updateResult.IsSucceeded)
                            {
                                await GetCustomerAddress(_Parameters.CustomerCode);
                            }
                        }
                    }
                    else
                    {
                        await GetCustomerAddress(_Parameters.CustomerCode);
                    }

                    // Shows the options again after the address step, or after the user declined
                    // to put the existing fiche on hold.
                    stackMain.IsVisible = true;
                }
            }
        }
    }
}
