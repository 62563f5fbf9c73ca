/*
 * Collects the parameters for a customer-related report and then opens the report. The constructor
 * fills the date-period selector. It then shows, hides and prefills input rows based on the report
 * name, and finally applies the active user's fixed specode filters. While the page is visible it
 * listens for popCustomerCard and popSpecodes messages and writes each selection into the card row
 * or specode box chosen by customerCardOrder or specodeOrder. Tapping show copies every screen
 * value into the eReportParameter and pushes a ReportPage with a line model picked by report name;
 * tapping email prepares and opens an email popup with the same parameters.
 */
using SoldaVel.EntityMain.Common.Specodes;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.Report.Customer.Balance;
using SoldaVel.Mobile.Model.Report.Customer.Collection.Collection;
using SoldaVel.Mobile.Model.Report.Customer.Collection.Payment;
using SoldaVel.Mobile.Model.Report.Customer.CheckBond;
using SoldaVel.Mobile.Model.Report.Customer.DailyTransaction;
using SoldaVel.Mobile.Model.Report.Customer.Extre;
using SoldaVel.Mobile.Model.Report.Customer.NotSales;
using SoldaVel.Mobile.Model.Report.Customer.TopStock;
using SoldaVel.Mobile.Model.Report.Customer.TOPSALE_BUY;
using SoldaVel.Mobile.Model.Report.FicheGeneral;
using SoldaVel.Mobile.Model.Report.Order.Pending;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerParameters : mCntPage
    {
        /// <summary>
        /// Report settings received from the caller. setElementScreenShow reads ReportName,
        /// CustomerCode, CustomerName and IsEMailVisible from it, and imgShowReport_Tapped writes
        /// the screen values back into it before handing it to the report or email page.
        /// </summary>
        eReportParameter _Parameters;
        /// <summary>
        /// Chooses which card row a popCustomer message fills: 1 writes the first code, name and
        /// EmailAddress, and 2 writes the second code and name. Any other value, including the
        /// starting -1, makes the message change nothing.
        /// </summary>
        int customerCardOrder = -1;
        /// <summary>
        /// Chooses which specode box a popSpecode message fills: 1 delegate, 2 group, 3 sector, 4
        /// area. Any other value, including the starting -1, leaves all four boxes unchanged.
        /// </summary>
        int specodeOrder = -1;
        public CustomerParameters(eReportParameter Parameters)
        {
            _Parameters = Parameters;
            InitializeComponent();
            Title = "Rapor Parametreleri";
            // The period list sets both the segment items and the visible segment count, so every
            // period is shown as its own segment.
            var ss = sData.DatePeriods();
            SegDateControl.ItemsSource = ss;
            SegDateControl.VisibleSegmentsCount = ss.Count;
            // Setting index 1 before 0 makes the final assignment a real change from a different
            // value, so a selection change to the first period is raised even if the control
            // already sat at 0.
            SegDateControl.SelectedIndex = 1;
            SegDateControl.SelectedIndex = 0;
            // setElementScreenShow calls GetBeginnerDate, which replaces the period chosen above
            // with the report's own starting index. The index 0 set here therefore survives only
            // for reports that start at 0.
            setElementScreenShow();
            SetSpecodesValue();
            sData.hideIndicator(indicator);
        }
        /// <summary>
        /// Turns the chosen segment index into a date range. sData produces two date strings in the
        /// screen format, and DateTimeFromScreen parses each one into the start or end picker.
        /// Picking a period therefore overwrites any dates entered by hand.
        /// </summary>
        private void SegDateControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string date1 = "";
            string date2 = "";
            sData.GetDateStringForReport(SegDateControl.SelectedIndex, out date1, out date2);
            dtDate1.Date = sData.DateTimeFromScreen(date1);
            dtDate2.Date = sData.DateTimeFromScreen(date2);
        }

        protected override void OnAppearing()
        {
            try
            {
                // The customer picker sends the chosen card, or null when the choice is cleared.
                // The handler fills or empties the row named by customerCardOrder.
                MessagingCenter.Subscribe<popCustomerCard, eCustomerCard>(this, "popCustomer", (page, customer) =>
                {
                    if (customer != null)
                    {
                        switch (customerCardOrder)
                        {
                            case 1:
                                txtCardCode.Text = customer.CardDefination.CODE;
                                lblCardName.Text = customer.CardDefination.DEFINITION_;
                                // Only row 1 sets EmailAddress, so the address sent on follows the
                                // first customer and never the second.
                                _Parameters.EmailAddress = customer.CardDefination.EMAIL;
                                break;

                            case 2:
                                txtCardCode2.Text = customer.CardDefination.CODE;
                                lblCardName2.Text = customer.CardDefination.DEFINITION_;
                                break;
                        }
                    }
                    else
                    {
                        // A null card clears the chosen row. Row 1 also blanks EmailAddress, so no
                        // address from an earlier customer remains.
                        switch (customerCardOrder)
                        {
                            case 1:
                                txtCardCode.Text = "";
                                lblCardName.Text = "";
                                _Parameters.EmailAddress = "";
                                break;

                            case 2:
                                txtCardCode2.Text = "";
                                lblCardName2.Text = "";
                                break;

                        }

                    }
                });
                // The specode picker sends the chosen specode, or null to clear it. The SPECODE
                // text lands in the box named by specodeOrder.
                MessagingCenter.Subscribe<popSpecodes, eSpecodes>(this, "popSpecode", (page, specodes) =>
                {
                    if (specodes != null)
                    {
                        switch (specodeOrder)
                        {
                            case 1:
                                txtDelegateCode.Text = specodes.SPECODE;
                                break;
                            case 2:
                                txtGroupCode.Text = specodes.SPECODE;
                                break;
                            case 3:
                                txtSectorCode.Text = specodes.SPECODE;
                                break;
                            case 4:
                                txtAreaCode.Text = specodes.SPECODE;
                                break;

                        }
                    }
                    else
                    {
                        switch (specodeOrder)
                        {
                            case 1:
                                txtDelegateCode.Text = "";
                                break;
                            case 2:
                                txtGroupCode.Text = "";
                                break;
                            case 3:
                                txtSectorCode.Text = "";
                                break;
                            case 4:
                                txtAreaCode.Text = "";
                                break;

                        }
                    }
                });
            }
            catch (Exception)
            { }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Removes the two handlers added in OnAppearing. Picker messages are not handled
                // while the page is hidden, and each new appearance registers the handlers afresh.
                MessagingCenter.Unsubscribe<popCustomerCard, eCustomerCard>(this, "popCustomer");
                MessagingCenter.Unsubscribe<popSpecodes, eSpecodes>(this, "popSpecode");
            }
            catch (Exception)
            { }
            base.OnDisappearing();
        }
        /// <summary>
        /// Sets a report's starting period. It fills the date pickers directly for that index, then
        /// selects the matching segment. If that selection raises SelectionChanged, the handler
        /// derives the same dates from the same index, so pickers and segment agree.
        /// </summary>
        private void GetBeginnerDate(int Type)
        {
            string date1 = "";
            string date2 = "";
            sData.GetDateStringForReport(Type, out date1, out date2);
            dtDate1.Date = sData.DateTimeFromScreen(date1);
            dtDate2.Date = sData.DateTimeFromScreen(date2);

            SegDateControl.SelectedIndex = Type;
        }
        /// <summary>
        /// Applies the active user's customer criteria when isActiveCCriterias is set. Each of the
        /// four specode boxes gets the user's code and is disabled only when that code is
        /// non-blank. For example, DelegateCode "D01" fills and locks the delegate box, while a
        /// blank GroupCode leaves the group box empty and editable. With no active user, nothing
        /// changes.
        /// </summary>
        private void SetSpecodesValue()
        {
            if (sData.ActiveUser != null)
            {
                var user = sData.ActiveUser;
                if (user.UserDetail.isActiveCCriterias)
                {
                    txtDelegateCode.Text = user.UserDetail.DelegateCode;
                    txtDelegateCode.IsEnabled = string.IsNullOrWhiteSpace(user.UserDetail.DelegateCode);

                    txtGroupCode.Text = user.UserDetail.GroupCode;
                    txtGroupCode.IsEnabled = string.IsNullOrWhiteSpace(user.UserDetail.GroupCode);

                    txtSectorCode.Text = user.UserDetail.SectorCode;
                    txtSectorCode.IsEnabled = string.IsNullOrWhiteSpace(user.UserDetail.SectorCode);

                    txtAreaCode.Text = user.UserDetail.AreaCode;
                    txtAreaCode.IsEnabled = string.IsNullOrWhiteSpace(user.UserDetail.AreaCode);
                }
            }
        }


        /// <summary>
        /// Shows the email and share rows together based on IsEMailVisible. It then switches on
        /// ReportName to decide which rows appear, which card rows start with the caller's
        /// customer, and which period is selected. SiparisListesi, FaturaListesi and
        /// IrsaliyeListesi start at period 0; every other name, including unknown ones, starts at
        /// period 3.
        /// </summary>
        private void setElementScreenShow()
        {
            stackSendEmail.IsVisible = _Parameters.IsEMailVisible;
            stackShare.IsVisible = _Parameters.IsEMailVisible;

            switch (_Parameters.ReportName)
            {
                case "CariBakiyeListe":
                    // For the balance list, the date rows are hidden and the balance-type toggles
                    // are shown. The toggles are read into DebitBalance, CreditBalance and
                    // NoBalance when the report is shown.
                    stackMainDate.IsVisible = false;

                    stackBaslangicTarih.IsVisible = false;
                    stackBitisTarih.IsVisible = false;
                    stackBalanceType.IsVisible = true;
                    // With the date rows hidden, the card row's padding is set here, presumably so
                    // it sits properly at the top of the form.
                    stackCardCode.Padding = new Thickness(10, 10, 10, 0);

                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    GetBeginnerDate(3);
                    break;

                case "CariExtre":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    // Single-customer layout: the second card row and the specode filters are
                    // hidden, so only the first code is used.
                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(3);
                    break;

                case "StokluCariExtre":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(3);
                    break;

                case "YapilacakTahsilatlar":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    GetBeginnerDate(3);
                    break;

                case "YapilacakOdemeler":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    GetBeginnerDate(3);
                    break;

                case "TahsilatDetayListe":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(3);
                    break;

                case "TahsilatOzetListe":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    GetBeginnerDate(3);
                    break;

                case "CariHareketListe":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    GetBeginnerDate(3);
                    break;

                case "CariStokTercihSatis":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;
                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(3);
                    break;

                case "CariStokTercihAlim":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;
                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(3);
                    break;

                case "HareketGormeyenCariler":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    GetBeginnerDate(3);
                    break;

                // Both card rows are hidden and only the specode filters are kept visible.
                case "EncokSatisYapilanCari":
                    stackCardCode.IsVisible = false;
                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = true;

                    GetBeginnerDate(3);
                    break;

                case "EncokAlimYapilanCari":
                    stackCardCode.IsVisible = false;
                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = true;

                    GetBeginnerDate(3);
                    break;

                case "MusteriCekSenetListe":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    stackCardCode2.IsVisible = false;
                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(3);
                    break;

                // Both card rows are prefilled and the specode filters are hidden; this list
                // starts at period 0 rather than 3.
                case "SiparisListesi":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    stackSpecode.IsVisible = false;

                    GetBeginnerDate(0);
                    break;

                case "BekleyenSiparisler":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    stackSpecode.IsVisible = false;
                    GetBeginnerDate(3);
                    break;

                case "FaturaListesi":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    stackSpecode.IsVisible = false;
                    GetBeginnerDate(0);
                    break;

                case "IrsaliyeListesi":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    stackSpecode.IsVisible = false;
                    GetBeginnerDate(0);
                    break;

                case "BekleyenIrsaliyeler":
                    txtCardCode.Text = _Parameters.CustomerCode;
                    lblCardName.Text = _Parameters.CustomerName;

                    txtCardCode2.Text = _Parameters.CustomerCode;
                    lblCardName2.Text = _Parameters.CustomerName;

                    stackSpecode.IsVisible = false;
                    GetBeginnerDate(3);
                    break;

                // Any report name not listed keeps every row as laid out and starts at period 3.
                default:
                    GetBeginnerDate(3);
                    break;
            }
        }

        /// <summary>
        /// Opens the chosen report. The server check comes first; if it fails, the indicator is
        /// hidden, a message is shown, and no parameter is changed. Otherwise screen values are
        /// copied into _Parameters and the switch picks the line model to pass to ReportPage.
        /// </summary>
        async void imgShowReport_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            var isServer = await sData.isServerConnected();
            if (!isServer)
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                return;
            }

            // Each picker date is formatted with the screen date format and parsed back by
            // DateTimeFromScreen. The stored value keeps only what that format carries, the same
            // way period dates were parsed.
            _Parameters.Date1 = sData.DateTimeFromScreen(dtDate1.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.Date2 = sData.DateTimeFromScreen(dtDate2.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.CustomerCode = txtCardCode.Text;
            _Parameters.CustomerCode2 = txtCardCode2.Text;
            _Parameters.GroupCode = txtGroupCode.Text;
            _Parameters.AreaCode = txtAreaCode.Text;
            _Parameters.SectorCode = txtSectorCode.Text;
            _Parameters.DelegateCode = txtDelegateCode.Text;
            // CSqlQuery is replaced only for users with active criteria. Otherwise it keeps
            // whatever the caller's parameter already held.
            if (sData.ActiveUser.UserDetail.isActiveCCriterias)
            {
                _Parameters.CSqlQuery = sData.ActiveUser.UserDetail.CSqlQuery;
            }
            // Only the first row's name is copied; the second row contributes just its code.
            _Parameters.CustomerName = lblCardName.Text;
            // The balance toggles are copied for every report, even when the balance row is
            // hidden.
            _Parameters.DebitBalance = rbDebitBalance.IsToggled;
            _Parameters.CreditBalance = rbCreditBalance.IsToggled;
            _Parameters.NoBalance = rbNoBalance.IsToggled;
            // Five reports refuse to open with a blank first card code: CariExtre,
            // StokluCariExtre, TahsilatDetayListe, CariStokTercihSatis and CariStokTercihAlim. For
            // these, the indicator is hidden and a message shown. A report name with no case here
            // opens nothing and just falls through to hiding the indicator.
            switch (_Parameters.ReportName)
            {
                case "CariBakiyeListe":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCBalanceLines()));
                    break;

                case "CariExtre":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return;
                    }
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCExtreLines()));
                    break;

                case "StokluCariExtre":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return;
                    }
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCStockExtreLines()));
                    break;

                case "YapilacakTahsilatlar":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCCollectionLines()));
                    break;

                case "YapilacakOdemeler":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCPaymentLines()));
                    break;

                case "TahsilatDetayListe":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return;
                    }
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCColDetailLines()));
                    break;

                case "TahsilatOzetListe":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCColSummaryLines()));
                    break;

                case "CariHareketListe":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCDailyTransLines()));
                    break;

                // CariStokTercihSatis and CariStokTercihAlim share eCTopStockLines. Only
                // ReportName inside _Parameters tells the two apart.
                case "CariStokTercihSatis":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return;
                    }
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCTopStockLines()));
                    break;

                case "CariStokTercihAlim":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return;
                    }
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCTopStockLines()));
                    break;

                case "HareketGormeyenCariler":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCNotSalesLines()));
                    break;

                // Both top-customer reports use eCTopSale_BuyLines, so ReportName is what
                // distinguishes them.
                case "EncokSatisYapilanCari":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCTopSale_BuyLines()));
                    break;

                case "EncokAlimYapilanCari":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCTopSale_BuyLines()));
                    break;

                case "MusteriCekSenetListe":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eCCheckBondLines()));
                    break;

                // SiparisListesi, FaturaListesi and IrsaliyeListesi all use eTempFiche, so
                // ReportName carries the difference.
                case "SiparisListesi":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eTempFiche()));
                    break;

                case "BekleyenSiparisler":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eOrderPendingLines()));
                    break;

                case "FaturaListesi":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eTempFiche()));
                    break;

                case "IrsaliyeListesi":
                    await Navigation.PushAsync(new ReportPage(_Parameters, new eTempFiche()));
                    break;

            }

            // Runs once PushAsync has completed, or straight away when no case matched.
            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Opens the email popup only when PrepareEmailOrCreateFile returns true; the indicator is
        /// hidden in either case. This path does not copy screen values itself, so the popup gets
        /// _Parameters in whatever state it is in when called.
        /// </summary>
        async void imgSendEmail_Tapped(object sender, EventArgs e)
        {

            var isPrepareEmail = await PrepareEmailOrCreateFile();
            if (isPrepareEmail)
            {
                // SendEmail stays true on _Parameters after the popup opens. Nothing here resets
                // it, so a later show tap passes true on as well.
                _Parameters.SendEmail = true;
                await Task.Delay(50);
                await Navigation.PushPopupAsync(new SendReportEmail(_Parameters));
            }
            await Task.Delay(50);
            sData.hideIndicator(indicator);
        }
    }
}
