/*
 * Code-behind for the login screen, which signs a user in against a server and prepares local
 * state for the main page. When the page appears, it loads the stored settings row. If one is
 * remembered, it logs in automatically once; if none exists, it writes demo settings and registers
 * the device. Login checks the user remotely, rewrites the single settings row and applies a font
 * style mapping. It then opens the main page, optionally runs a data transfer, and inserts default
 * printer/camera settings when none are stored.
 */
using System;
using System.Collections.Generic;
using Plugin.DeviceInfo;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Common;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.SQLiteManager;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.Views.Main;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.User;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Services;
using SoldaVel.EntityMain.Common.Licence;

namespace SoldaVel.Mobile.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Counts automatic logins so the remembered-credentials login in getDatabaseSettings runs
        /// only while this is 0, not every time the page reappears.
        /// </summary>
        int _LoginCount;

        /// <summary>
        /// The caller passes 0 to allow one automatic login from remembered settings; any other
        /// value disables it for this page instance.
        /// </summary>
        public LoginPage(int LoginCount)
        {
            _LoginCount = LoginCount;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            // The page's full type name is passed as a string, so the compiler does not check it;
            // moving or renaming ServiceSettingsPage requires updating it here.
            sData.RemoveNavigationPage(Navigation, new List<string> { "SoldaVel.Mobile.Views.Login.ServiceSettingsPage" });
            getDatabaseSettings();
            sData.hideIndicator(indicator);
        }
        /// <summary>
        /// Loads the stored login settings into sData.LocalDb and the form fields, or seeds demo
        /// settings when none exist; any exception is swallowed, leaving the form as it was.
        /// </summary>
        void getDatabaseSettings()
        {
            try
            {
                using (LoginManager loginDB = new LoginManager())
                {
                    var setting = loginDB.Get();
                    if (setting != null)
                    {
                        sData.LocalDb = setting;
                        txtUserName.Text = setting.Code;
                        txtUserPassword.Text = setting.UserPassword;
                        rbRememberMe.IsToggled = setting.isRemember;


                        // With isRemember set and _LoginCount at 0, the count is raised before
                        // Login starts. Login is async void and not awaited, so this method
                        // continues once Login reaches its first await.
                        if (sData.LocalDb.isRemember && _LoginCount == 0)
                        {
                            _LoginCount++;
                            Login();
                        }
                    }
                    else
                    {
                        // The demo branch does not start a login itself; a later OnAppearing with
                        // _LoginCount still 0 would find these remembered settings and log in.
                        SetDemoSettings();
                    }
                }

            }
            catch (Exception)
            {

            }

        }
        void Login_OnClicked(Object sender, EventArgs e)
        {
            Login();
        }
        /// <summary>
        /// Switches MainGrid between a stacked portrait layout and a side-by-side landscape layout
        /// by zeroing one row or column and moving ContentStacklayout.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                if (Width * Height < 0)
                {
                    return;
                }

                // For example, 400 by 800 is portrait: both rows share the height, column 1 gets
                // zero width, and the content sits in row 1 below row 0. At 800 by 400 the content
                // moves to row 0, column 1.
                if (Width < Height)
                {
                    MainGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                    MainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

                    MainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    MainGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);

                    Grid.SetRow(ContentStacklayout, 1);
                    Grid.SetColumn(ContentStacklayout, 0);
                }
                else
                {
                    MainGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                    MainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);

                    MainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    MainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);

                    Grid.SetRow(ContentStacklayout, 0);
                    Grid.SetColumn(ContentStacklayout, 1);
                }
                base.OnSizeAllocated(width, height);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs the full sign-in sequence: validate input, check the user remotely, persist
        /// settings, style and navigate, then optional sync and printer defaults. Every exit path
        /// re-enables both buttons and hides the indicator so the form can be retried.
        /// </summary>
        async void Login()
        {
            using (var loginDB = new LoginManager())
            {
                btnLogin.IsEnabled = false;
                btnSettings.IsEnabled = false;
                sData.showIndicator(indicator);

                var deviceInfo = CrossDeviceInfo.Current;
                // The device code is a hash of a fixed prefix plus the device id. SetDemoSettings
                // builds DeviceIdentifier with the same formula, so the two must stay identical
                // for the server to see one device.
                string deviceCode = loginDB.Hash("lorlarix" + deviceInfo.Id.ToString());
                eProgramInfo programInfo = new eProgramInfo();
                UserSP sp = new UserSP
                {
                    UserName = (txtUserName.Text ?? string.Empty).Trim(),
                    Password = (txtUserPassword.Text ?? string.Empty).Trim(),
                    DeviceCode = deviceCode,
                    VersionNumber = programInfo.VersionNumber,
                    IsFromLoginScreen = true
                };

                eCompanyInfo company = new eCompanyInfo();
                if (sData.LocalDb != null)
                {
                    company.ID = sData.LocalDb.CompanyID;
                    company.CompanyNumber = sData.LocalDb.CompanyNumber;
                    company.SysDatabase = sData.LocalDb.SysDatabase;
                    company.CompanyDatabase = sData.LocalDb.CompanyDatabase;
                    company.PreviousCompanyDatabase = sData.LocalDb.PreviousCompanyDatabase;
                    company.PreviousCompanyNumber = sData.LocalDb.PreviousCompanyNumber;
                }
                // The company is attached only when the stored settings carry a positive company
                // ID; otherwise sp.Company is left as UserSP sets it.
                if (company.ID > 0)
                {
                    sp.Company = company;
                }
                // The check comes after the request object is built, because the user name is only
                // trimmed there; input made only of spaces is rejected here without calling the
                // server.
                if (string.IsNullOrWhiteSpace(sp.UserName))
                {
                    btnLogin.IsEnabled = true;
                    btnSettings.IsEnabled = true;
                    sData.hideIndicator(indicator);
                    await DisplayAlert("Hata !", "Kullanıcı adı boş bırakılamaz.", "Tamam");
                    return;
                }
                try
                {
                    eUser User;
                    using (wUserManager um = new wUserManager())
                    {
                        User = await um.CheckUser(sp);
                    }

                    // A null result ends the attempt silently, with no alert, and clears
                    // ActiveUser.
                    if (User == null)
                    {
                        btnLogin.IsEnabled = true;
                        btnSettings.IsEnabled = true;
                        sData.hideIndicator(indicator);
                        sData.ActiveUser = null;
                        return;
                    }
                    else
                    {
                        // A login message is always shown when present. AllowLogin decides whether
                        // the login still goes on, so a warning can either block entry or only
                        // inform.
                        if (!string.IsNullOrWhiteSpace(User.LoginMessage))
                        {
                            await DisplayAlert("Uyarı !", User.LoginMessage, "Tamam");
                            if (!User.AllowLogin)
                            {
                                btnLogin.IsEnabled = true;
                                btnSettings.IsEnabled = true;
                                sData.hideIndicator(indicator);
                                sData.ActiveUser = null;
                                return;
                            }
                        }
                    }

                    sData.ActiveUser = User;
                    using (var db = new LoginManager())
                    {
                        // activeSettings is the same object as sData.LocalDb, not a copy, so these
                        // assignments change the shared settings at once, before the row is saved.
                        LoginSettings activeSettings = sData.LocalDb;
                        activeSettings.Code = User.SysUser.Code;
                        activeSettings.Name = User.SysUser.Name;
                        activeSettings.Surname = User.SysUser.Surname;
                        activeSettings.SysDatabase = User.UserDetail.Company.SysDatabase;
                        activeSettings.CompanyNumber = User.UserDetail.Company.CompanyNumber;
                        activeSettings.CompanyID = User.UserDetail.Company.ID;
                        activeSettings.CompanyDatabase = User.UserDetail.Company.CompanyDatabase;
                        activeSettings.PreviousCompanyDatabase = User.UserDetail.Company.PreviousCompanyDatabase;
                        activeSettings.PreviousCompanyNumber = User.UserDetail.Company.PreviousCompanyNumber;
                        activeSettings.DorlariaVersion = User.UserDetail.Company.DorlariaVersion;

                        // The password is kept only when Remember Me is on. Otherwise it is
                        // blanked and isRemember is cleared, so the next OnAppearing fills an
                        // empty password and does not auto-login.
                        if (rbRememberMe.IsToggled)
                        {
                            activeSettings.UserPassword = User.SysUser.UserPassword;
                            activeSettings.isRemember = true;
                        }
                        else
                        {
                            activeSettings.UserPassword = "";
                            activeSettings.isRemember = false;
                        }

                        // The stored settings are replaced by deleting the rows and inserting one,
                        // which keeps a single row for LoginManager.Get. sData.Company is updated
                        // only when Delete returns zero or more.
                        if (db.Delete() >= 0)
                        {
                            db.Insert(activeSettings);

                            sData.LocalDb = activeSettings;
                            sData.Company = User.UserDetail.Company;
                        }


                        // Pages use the Micro style keys, so pointing those keys at the Small or
                        // Medium styles resizes text app-wide. "Micro" or any other value leaves
                        // the current mapping as it is.
                        switch (activeSettings.FontSize)
                        {
                            case "Small":
                                App.Current.Resources["stlEntryMicro"] = App.Current.Resources["stlEntrySmall"];
                                App.Current.Resources["stlNumericEntryMicro"] = App.Current.Resources["stlNumericEntrySmall"];
                                App.Current.Resources["stlEditorMicro"] = App.Current.Resources["stlEditorSmall"];
                                App.Current.Resources["stlLeftLabelMicro"] = App.Current.Resources["stlLeftLabelSmall"];
                                App.Current.Resources["stlRightLabelMicro"] = App.Current.Resources["stlRightLabelSmall"];
                                App.Current.Resources["stlCenterLabelMicro"] = App.Current.Resources["stlCenterLabelSmall"];
                                App.Current.Resources["stlMenuLabelMicro"] = App.Current.Resources["stlMenuLabelSmall"];
                                App.Current.Resources["stlDatePickerMicro"] = App.Current.Resources["stlDatePickerSmall"];
                                App.Current.Resources["stlPickerMicro"] = App.Current.Resources["stlPickerSmall"];
                                break;
                            case "Medium":
                                App.Current.Resources["stlEntryMicro"] = App.Current.Resources["stlEntryMedium"];
                                App.Current.Resources["stlNumericEntryMicro"] = App.Current.Resources["stlNumericEntryMedium"];
                                App.Current.Resources["stlEditorMicro"] = App.Current.Resources["stlEditorMedium"];
                                App.Current.Resources["stlLeftLabelMicro"] = App.Current.Resources["stlLeftLabelMedium"];
                                App.Current.Resources["stlRightLabelMicro"] = App.Current.Resources["stlRightLabelMedium"];
                                App.Current.Resources["stlCenterLabelMicro"] = App.Current.Resources["stlCenterLabelMedium"];
                                App.Current.Resources["stlMenuLabelMicro"] = App.Current.Resources["stlMenuLabelMedium"];
                                App.Current.Resources["stlDatePickerMicro"] = App.Current.Resources["stlDatePickerMedium"];
                                App.Current.Resources["stlPickerMicro"] = App.Current.Resources["stlPickerMedium"];
                                break;
                            default:
                                break;
                        }
                    }

                    // Usage types 1 and 2 wait 100 ms before navigation; other types navigate at
                    // once.
                    if (sData.LocalDb.UsageType == 1 || sData.LocalDb.UsageType == 2)
                    {
                        await Task.Delay(100);
                    }

                    // The main page is pushed before the optional transfer, so the sync below runs
                    // with the main page already shown.
                    await Navigation.PushAsync(new MasterMainPage(), true);
                    // The transfer runs only when the user's authorization asks for it and the
                    // server is reachable. The second call, for the Rota module, runs with
                    // showMessage off, after the first has finished.
                    if (sData.ActiveUser.AuthorizationDetail.UpdateOnLogin)
                    {
                        if (await sData.isServerConnected())
                        {
                            using (wFicheManager fm = new wFicheManager())
                            {
                                await fm.FileTransfer(Modules: new List<string> { "Stock", "Customer", "Currency", "lorlarix", "General", "Bank", "Cash" }, showMessage: true);
                                await fm.FileTransfer(Modules: new List<string> { "Rota" }, showMessage: false);
                            }
                        }
                        else
                        {
                            sData.ShortMessage("Offline çalışıyorsunuz.");
                        }
                    }

                    // Default printer and camera settings are inserted only when none are stored,
                    // so choices saved in PrinterSettingsPage survive later logins.
                    using (var path = new PrinterManager())
                    {
                        PrinterSettings printer = path.Get();
                        if (printer == null)
                        {
                            PrinterSettings Printer = new PrinterSettings();
                            Printer.PrinterType = "Local";
                            Printer.BluetoothType = "Lazer";
                            Printer.BtPrinterName = "";
                            Printer.BtPrinterMacAddress = "";
                            // iOS gets zoom 2 with step 1 and Android gets zoom 5 with step 15;
                            // other platforms keep the PrinterSettings defaults for these two
                            // values.
                            if (Device.RuntimePlatform == "iOS")
                            {
                                Printer.CameraZoom = 2;

                                Printer.ZoomIncrement = 1;
                            }
                            else if (Device.RuntimePlatform == "Android")
                            {
                                Printer.CameraZoom = 5;
                                Printer.ZoomIncrement = 15;
                            }
                            Printer.IsExistFlash = true;
                            Printer.IsExistVibrate = true;
                            Printer.IsExistCompatibilityMode = true;
                            path.Insert(Printer);
                        }


                    }


                    sData.hideIndicator(indicator);
                }
                catch (Exception)
                {
                    btnLogin.IsEnabled = true;
                    btnSettings.IsEnabled = true;
                    indicator.IsBusy = false;

                    await DisplayAlert("Hata !", "Sunucu bağlantısı sağlanamadı. Ayarlarınızı kontrol edin.", "Tamam");
                }

                // This runs after both success and a caught exception. The early returns above
                // reset the buttons and indicator themselves because they skip this.
                sData.hideIndicator(indicator);
                btnLogin.IsEnabled = true;
                btnSettings.IsEnabled = true;
            }
        }

        /// <summary>
        /// Cancelling or dismissing the action sheet returns the cancel text or null, which falls
        /// to the default case and does nothing.
        /// </summary>
        private async void btnSettings_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("Ayarlar", "Vazgeç", null, "Sunucu Ayarları", "Cihaz Kayıt İşlemi", "Printer/Kamera");

            switch (action)
            {
                case "Sunucu Ayarları":
                    await Navigation.PushAsync(new ServiceSettingsPage(true), true);
                    break;
                case "Cihaz Kayıt İşlemi":
                    await Navigation.PushAsync(new DeviceSettingsPage(), true);
                    break;
                case "Printer/Kamera":
                    await Navigation.PushAsync(new PrinterSettingsPage(), true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Seeds a first run with demo connection and login settings, registers the device with the
        /// server, and stores default printer/camera settings. Failures anywhere are swallowed, and
        /// it is async void, so its caller does not wait for it.
        /// </summary>
        async void SetDemoSettings()
        {
            try
            {
                using (LoginManager loginDB = new LoginManager())
                {
                    LoginSettings activeSettings = new LoginSettings();
                    activeSettings.LocalAdress = "http://";
                    activeSettings.Wan1Adress = "http://";
                    activeSettings.Wan2Adress = "http://";
                    activeSettings.Wan3Adress = "http://demo-server.example";
                    activeSettings.PrinterLocalAdress = "http://";
                    activeSettings.PrinterWan1Adress = "http://";
                    activeSettings.PrinterWan2Adress = "http://";
                    activeSettings.PrinterWan3Adress = "http://demo-server.example";
                    // Wan3 is made the active address, and it is the only address here filled in
                    // beyond a bare scheme; UsageType 2 also triggers the 100 ms pause in Login.
                    activeSettings.ActiveAdress = "Wan3";
                    activeSettings.UsageType = 2;
                    activeSettings.FontSize = "Micro";


                    activeSettings.Code = "demo";
                    activeSettings.Name = "Demo";
                    activeSettings.Surname = "Kullanıcısı";
                    activeSettings.UserPassword = "demo";
                    // The demo credentials are saved as remembered and mirrored into the form, so
                    // Login can use them without typing.
                    activeSettings.isRemember = true;
                    rbRememberMe.IsToggled = true;
                    txtUserName.Text = "demo";
                    txtUserPassword.Text = "demo";
                    // Settings are inserted and published to sData.LocalDb before the network
                    // call, so a failed registration still leaves usable local settings.
                    loginDB.Insert(activeSettings);
                    sData.LocalDb = activeSettings;

                    var deviceInfo = CrossDeviceInfo.Current;
                    eDeviceLicence deviceLicence = new eDeviceLicence();
                    deviceLicence.DeviceIdentifier = loginDB.Hash("lorlarix" + deviceInfo.Id.ToString());
                    deviceLicence.UserName = "SoldaVel-" + deviceInfo.Id + "_" + deviceInfo.Platform + "_" + deviceInfo.Model;
                    var serviceObject = new ServiceObject<eDeviceLicence>();
                    var response = await serviceObject.GetData(serviceType: "DeviceLicence/SaveDevice", timeout: 15, item: deviceLicence);
                    // A failure message is shown only for a non-null, unsuccessful response; a
                    // null response passes without notice.
                    if (response != null && !response.IsSucceeded)
                    {
                        sData.ShortMessage(response.Message);
                    }


                    // Unlike Login, this inserts printer settings without first checking for an
                    // existing row, and sets compatibility mode only on Android.
                    using (var CameraPath = new PrinterManager())
                    {
                        PrinterSettings Printer = new PrinterSettings();
                        Printer.PrinterType = "Local";
                        Printer.BluetoothType = "Lazer";
                        Printer.BtPrinterName = "";
                        Printer.BtPrinterMacAddress = "";
                        Printer.UseOtherCamera = false;
                        if (Device.RuntimePlatform == "iOS")
                        {
                            Printer.CameraZoom = 2;

                            Printer.ZoomIncrement = 1;
                        }
                        else if (Device.RuntimePlatform == "Android")
                        {
                            Printer.CameraZoom = 5;
                            Printer.ZoomIncrement = 15;
                            Printer.IsExistCompatibilityMode = true;
                        }

                        CameraPath.Insert(Printer);
                    }


                }

            }
            catch (Exception)
            {

            }
        }
    }
}
