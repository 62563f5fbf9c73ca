/*
 * Shows the companies stored in the local database, lets the user filter them by number or name,
 * and switches the logged-in user to the chosen company. On selection, the stored credentials and
 * device code are re-checked against that company through the user worker. Only on success are the
 * shared sData company fields and active user replaced and the page popped. After popping, if the
 * server is reachable, module data is transferred in two calls and settings and authorization are
 * read again from the local database; otherwise an offline message is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldaVel.EntityMain.CreateSQLITE;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.TransferManager;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.SQLiteManager;
using SoldaVel.Mobile.SQLiteManager.lorlarix;
using SoldaVel.Mobile.Worker.User;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeCompany : CustomControls.mCntPage
    {
        /// <summary>
        /// Full list loaded once in the constructor; searching only changes the list view's source,
        /// so clearing the search shows every company again.
        /// </summary>
        List<EntityMain.Common.Company.eCompanyInfo> _CompanyList = null;

        public ChangeCompany()
        {
            InitializeComponent();
            Title = "Mobil Şirket Listesi";

            // The local database is opened just to read the list and is disposed as soon as it is
            // bound.
            using (lorlarixLocalDB db = new lorlarixLocalDB())
            {
                _CompanyList = db.geti2bMobileCompany();
                lstCompanyList.ItemsSource = _CompanyList;
            }

            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Seç Butonuna basıldığında kullanıcıyı seçilen şirkete aktarır.
        /// </summary>
        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            // With nothing selected, only a message is shown and no user check is made.
            if (lstCompanyList.SelectedItem == null)
            {
                sData.ShortMessage("Şirket seçimi yapın.");
                return;
            }

            // The as cast yields null for any other item type, and then the handler does nothing.
            var company = lstCompanyList.SelectedItem as EntityMain.Common.Company.eCompanyInfo;
            if (company != null)
            {
                sData.showIndicator(indicator);

                // All three objects stay alive across the awaited check and transfers and are
                // disposed when the handler exits.
                using (LoginManager lm = new LoginManager())
                using (Worker.User.wUserManager wManager = new Worker.User.wUserManager())
                using (TransferFile fileTransfer = new TransferFile())
                {
                    // Stored login data supplies the user code and password; when Get returns null
                    // nothing below runs.
                    var sd = lm.Get();
                    if (sd != null)
                    {
                        IDeviceInfo deviceInfo = CrossDeviceInfo.Current;
                        // The device code is a hash of a fixed prefix plus this device's id, sent
                        // with the stored credentials, program version and chosen company in one
                        // request.
                        string deviceCode = lm.Hash("lorlarix" + deviceInfo.Id);
                        EntityMain.Common.eProgramInfo p = new EntityMain.Common.eProgramInfo();
                        EntityMain.User.UserSP userSP = new EntityMain.User.UserSP();
                        userSP.UserName = sd.Code;
                        userSP.Password = sd.UserPassword;
                        userSP.DeviceCode = deviceCode;
                        userSP.VersionNumber = p.VersionNumber;
                        userSP.Company = company;
                        // Marks this check as coming from the company change rather than from the
                        // login screen.
                        userSP.IsFromLoginScreen = false;

                        // A null result ends the handler with the page still open and sData
                        // unchanged, so the previous company stays active.
                        var User = await wManager.CheckUser(userSP);
                        if (User == null)
                        {
                            sData.hideIndicator(indicator);
                            return;
                        }

                        // Only after a successful check are the shared company and all seven local
                        // database fields overwritten from the selected company.
                        sData.Company = company;

                        sData.LocalDb.CompanyID = company.ID;
                        sData.LocalDb.SysDatabase = company.SysDatabase;
                        sData.LocalDb.CompanyNumber = company.CompanyNumber;
                        sData.LocalDb.CompanyDatabase = company.CompanyDatabase;
                        sData.LocalDb.PreviousCompanyDatabase = company.PreviousCompanyDatabase;
                        sData.LocalDb.PreviousCompanyNumber = company.PreviousCompanyNumber;
                        sData.LocalDb.DorlariaVersion = company.DorlariaVersion;
                        lstCompanyList.SelectedItem = null;

                        using (lorlarixLocalDB db = new lorlarixLocalDB())
                        {
                            eOperationResult<eUser> _result;
                            eGeneralSettings settings = db.geti2bGeneralSettings(out _result);
                            // Settings and authorization are read by the auth code that CheckUser
                            // returned; both must be found, or neither replaces the user's current
                            // values.
                            eAuthorization authorization = db.geti2bAuthorization(User.AuthorizationDetail.AuthCode, out _result);

                            if (settings != null && authorization != null)
                            {
                                User.GeneralSettings = settings;
                                User.AuthorizationDetail = authorization;
                            }
                        }

                        // User is the same object later updated after the transfer, so those
                        // updates reach the active user too.
                        sData.ActiveUser = User;

                        sData.hideIndicator(indicator);
                        // The page is popped before the transfer, so the messages below appear
                        // after navigating back.
                        await Navigation.PopAsync();

                        eOperationResult<bool> result;
                        sData.isWorkingDateCorrect(out result);

                        // Server reachability decides between transferring data and the offline
                        // message.
                        bool isServerConnected = await sData.isServerConnected();

                        if (isServerConnected)
                        {
                            eDataTransfer transferData = new eDataTransfer();
                            transferData.Company = company;
                            transferData.User = sData.ActiveUser;
                            transferData.ModuleName = new List<string> { "Rota" };
                            // First call transfers only the Rota module; only the second call's
                            // result decides which message is shown.
                            var fileDownloadResult = await fileTransfer.TransferDatabase(transferData, 150);

                            transferData.ModuleName = new List<string> { "Currency", "lorlarix", "General", "Stock", "Customer", "Bank", "Cash" };
                            var apiResult = await fileTransfer.TransferDatabase(transferData, 90);

                            // On failure the handler returns without rereading settings, leaving
                            // the values read before the transfer.
                            if (!apiResult.IsSucceeded)
                            {
                                sData.ShortMessage("Sunucu iletişim hatası. Veriler güncellenemedi.");
                                return;
                            }

                            sData.ShortMessage("Veriler güncellendi.");

                            // Settings and authorization are read again after the transfer, with
                            // the same rule that both must be found.
                            using (lorlarixLocalDB db = new lorlarixLocalDB())
                            {
                                eOperationResult<eUser> _result;
                                eGeneralSettings settings = db.geti2bGeneralSettings(out _result);
                                eAuthorization authorization = db.geti2bAuthorization(User.AuthorizationDetail.AuthCode, out _result);

                                if (settings != null && authorization != null)
                                {
                                    User.GeneralSettings = settings;
                                    User.AuthorizationDetail = authorization;
                                }
                            }
                            return;
                        }

                        sData.ShortMessage("Offline çalışıyorsunuz.");
                        return;
                    }
                }
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With no loaded companies the search does nothing.
            if (_CompanyList != null && _CompanyList.Count > 0)
            {
                List<EntityMain.Common.Company.eCompanyInfo> search = _CompanyList;

                // Blank or whitespace text leaves the full list unfiltered.
                if (!string.IsNullOrWhiteSpace(txtSearchBar.Text))
                {
                    var SearchText = txtSearchBar.Text;
                    // A company matches when its number or name contains the text in lower case,
                    // upper case or as typed; for example "12" matches company number 120, and
                    // "abc" matches the name "ABC" through the lower-case comparison.
                    search = search.Where(c =>
                                c.CompanyNumber.ToString().ToLower().Contains(SearchText.ToLower()) ||
                                c.CompanyName.ToLower().Contains(SearchText.ToLower()) ||
                                c.CompanyNumber.ToString().ToUpper().Contains(SearchText.ToUpper()) ||
                                c.CompanyName.ToString().Contains(SearchText.ToUpper()) ||
                                c.CompanyNumber.ToString().Contains(SearchText) ||
                                c.CompanyName.ToString().Contains(SearchText)
                    ).ToList();
                }

                // A new list is assigned on each keystroke, so the view always shows the current
                // filter result.
                lstCompanyList.ItemsSource = search.ToList();
            }
        }
    }
}
