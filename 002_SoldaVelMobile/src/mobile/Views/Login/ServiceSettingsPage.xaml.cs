/*
 * Loads the stored connection settings from sData.LocalDb into the entries and segmented controls
 * each time the page appears, and lets the user pick the active service address, connection type
 * and font size. Saving goes through LoginManager: it deletes the stored record, inserts the
 * edited one, and on success replaces sData.LocalDb. Testing reads the currently typed, possibly
 * unsaved, address of the selected segment and sends a GET to its "/Genel/Test" endpoint. The
 * constructor must fill the segment items before OnAppearing sets their selected indices from the
 * stored values.
 */
using System;
using System.Collections.Generic;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.SQLiteManager;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceSettingsPage : ContentPage
    {
        /// <summary>
        /// Set true once OnAppearing has loaded the settings and false again in OnDisappearing.
        /// </summary>
        bool isPageCompleted = false;
        bool isCancelled = false;
        /// <summary>
        /// Set by the constructor and applied in GetDBSettings to show or hide the font-size
        /// section.
        /// </summary>
        bool _FromBeforeLoginPage;
        public ServiceSettingsPage(bool FromBeforeLoginPage)
        {
            _FromBeforeLoginPage = FromBeforeLoginPage;
            InitializeComponent();
            Title = "Sunucu Ayarları";
            // The indicator stays hidden until a connection test starts.
            sData.hideIndicator(indicator);
            // Segment items are filled here so the indices chosen later in GetDBSettings refer to
            // existing segments.
            SetSegmenControlsDatasource();
        }

        void SetSegmenControlsDatasource()
        {
            // The index order matches the FontSize strings used on save: 0 is "Micro", 1 is
            // "Small", 2 is "Medium".
            var SegFont = new List<string> { "Küçük", "Orta", "Büyük" };
            this.SegFontControl.ItemsSource = SegFont;
            this.SegFontControl.VisibleSegmentsCount = SegFont.Count;

            // The selected index is stored directly as UsageType, so reordering these labels
            // changes the meaning of stored values.
            var SegConnectionType = new List<string> { "Online", "Offline", "Hybrid" };
            this.SegConnectionTypeControl.ItemsSource = SegConnectionType;
            this.SegConnectionTypeControl.VisibleSegmentsCount = SegConnectionType.Count;

            // Segments "1" to "4" map by index to Lan, Wan1, Wan2 and Wan3 in the load, save, test
            // and visibility switches.
            var SegService = new List<string> { "1", "2", "3", "4" };
            this.SegServiceAddressControl.ItemsSource = SegService;
            this.SegServiceAddressControl.VisibleSegmentsCount = SegService.Count;
            // Wan1 is the starting selection and stays selected when no settings are stored or
            // ActiveAdress is unrecognised.
            SegServiceAddressControl.SelectedIndex = 1;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so edits the user has not saved are overwritten by the
            // stored values when the page shows again.
            GetDBSettings();
            isPageCompleted = true;
        }

        protected override void OnDisappearing()
        {
            isPageCompleted = false;
            base.OnDisappearing();
        }

        private void GetDBSettings()
        {
            // With no stored settings, the entries keep their current text and the segments keep
            // their current selection.
            if (sData.LocalDb != null)
            {
                var _datas = sData.LocalDb;
                stackFonts.IsVisible = _FromBeforeLoginPage;
                txtLanAddress.Text = _datas.LocalAdress;
                txtWan1Address.Text = _datas.Wan1Adress;
                txtWan2Address.Text = _datas.Wan2Adress;
                txtWan3Address.Text = _datas.Wan3Adress;

                txtPrinterLanAddress.Text = string.IsNullOrWhiteSpace(_datas.PrinterLocalAdress) ? "http://" : _datas.PrinterLocalAdress;
                txtPrinterWan1Address.Text = string.IsNullOrWhiteSpace(_datas.PrinterWan1Adress) ? "http://" : _datas.PrinterWan1Adress;
                txtPrinterWan2Address.Text = string.IsNullOrWhiteSpace(_datas.PrinterWan2Adress) ? "http://" : _datas.PrinterWan2Adress;
                txtPrinterWan3Address.Text = string.IsNullOrWhiteSpace(_datas.PrinterWan3Adress) ? "http://" : _datas.PrinterWan3Adress;

                SegConnectionTypeControl.SelectedIndex = _datas.UsageType;
                // "Micro" selects 0 and "Small" selects 1. Any other value, including "Medium" or
                // null, selects 2.
                SegFontControl.SelectedIndex = _datas.FontSize == "Micro" ? 0 : _datas.FontSize == "Small" ? 1 : 2;

                // An unrecognised ActiveAdress falls to the default case and leaves the current
                // selection unchanged.
                switch (SoldaVel.Mobile.Helper.sData.LocalDb.ActiveAdress)
                {
                    case "Lan": SegServiceAddressControl.SelectedIndex = 0; break;
                    case "Wan1": SegServiceAddressControl.SelectedIndex = 1; break;
                    case "Wan2": SegServiceAddressControl.SelectedIndex = 2; break;
                    case "Wan3": SegServiceAddressControl.SelectedIndex = 3; break;
                    default:
                        break;
                }
            }
        }

        void EntryTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Writes the settings as one record: deletes the stored record first, then inserts the
        /// edited settings. If Delete returns a negative value, nothing is saved and no message is
        /// shown.
        /// </summary>
        async void btnSave_Tapped(object sender, EventArgs e)
        {
            using (LoginManager loginManager = new LoginManager())
            {
                try
                {
                    var _datas = sData.LocalDb;
                    if (_datas == null)
                    {
                        _datas = new LoginSettings();
                    }
                    var delete = loginManager.Delete();

                    if (delete >= 0)
                    {
                        _datas.LocalAdress = (txtLanAddress.Text ?? "").Replace(" ", "").Trim();
                        _datas.Wan1Adress = (txtWan1Address.Text ?? "").Replace(" ", "").Trim();
                        _datas.Wan2Adress = (txtWan2Address.Text ?? "").Replace(" ", "").Trim();
                        _datas.Wan3Adress = (txtWan3Address.Text ?? "").Replace(" ", "").Trim();

                        _datas.PrinterLocalAdress = (txtPrinterLanAddress.Text ?? "").Replace(" ", "").Trim();
                        _datas.PrinterWan1Adress = (txtPrinterWan1Address.Text ?? "").Replace(" ", "").Trim();
                        _datas.PrinterWan2Adress = (txtPrinterWan2Address.Text ?? "").Replace(" ", "").Trim();
                        _datas.PrinterWan3Adress = (txtPrinterWan3Address.Text ?? "").Replace(" ", "").Trim();

                        // Any index outside 0 to 3, for example -1 when nothing is selected, is
                        // saved as "Lan".
                        switch (SegServiceAddressControl.SelectedIndex)
                        {
                            case 0: _datas.ActiveAdress = "Lan"; break;
                            case 1: _datas.ActiveAdress = "Wan1"; break;
                            case 2: _datas.ActiveAdress = "Wan2"; break;
                            case 3: _datas.ActiveAdress = "Wan3"; break;
                            default: _datas.ActiveAdress = "Lan"; break;
                        }

                        _datas.UsageType = SegConnectionTypeControl.SelectedIndex;
                        // Index 0 saves "Micro" and 1 saves "Small". Any other index, including
                        // -1, saves "Medium".
                        switch (SegFontControl.SelectedIndex)
                        {
                            case 0: _datas.FontSize = "Micro"; break;
                            case 1: _datas.FontSize = "Small"; break;
                            default: _datas.FontSize = "Medium"; break;
                        }

                        // A result above zero counts as success. Only then is the shared settings
                        // object replaced and the confirmation shown.
                        var resultID = loginManager.Insert(_datas);
                        if (resultID > 0)
                        {
                            // Publishes the saved settings so code that reads sData.LocalDb uses
                            // the new addresses.
                            SoldaVel.Mobile.Helper.sData.LocalDb = _datas;
                            sData.ShortMessage("Sunucu ayarları başarıyla kaydedildi.");
                        }
                        else
                        {
                            await DisplayAlert("Hata !", "Kayıt Başarısız", "Tamam");
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception, from Delete, Insert or the field copying, produces the same
                    // failure alert.
                    await DisplayAlert("Hata !", "Kayıt Başarısız", "Tamam");
                }
            }
        }

        /// <summary>
        /// Checks reachability of the address in the selected segment's entry, using the text as
        /// typed rather than the saved value. The indicator stays visible until the request
        /// finishes.
        /// </summary>
        private async void btnTest_Tapped(object sender, EventArgs e)
        {
            SoldaVel.Mobile.Helper.sData.showIndicator(indicator);
            string _baseUrl = "";
            // There is no default case: with no valid selection the base stays empty and the
            // request targets "/Genel/Test" alone.
            switch (SegServiceAddressControl.SelectedIndex)
            {
                case 0: _baseUrl = txtLanAddress.Text.Replace(" ", "").Trim(); break;
                case 1: _baseUrl = txtWan1Address.Text.Replace(" ", "").Trim(); break;
                case 2: _baseUrl = txtWan2Address.Text.Replace(" ", "").Trim(); break;
                case 3: _baseUrl = txtWan3Address.Text.Replace(" ", "").Trim(); break;
            }
            _baseUrl += "/Genel/Test";
            using (HttpClientServices httpService = new HttpClientServices())
            {
                var httpClient = httpService.GetClient();
                // A request that takes longer than 15 seconds fails with an exception and reaches
                // the catch below, which shows the connection alert.
                httpClient.Timeout = TimeSpan.FromSeconds(15);
                try
                {
                    var response = await httpClient.GetStringAsync(_baseUrl);
                    // The response must be JSON for eOperationResult<string>; unparsable text
                    // throws and is handled by the catch.
                    var operationResult = JsonConvert.DeserializeObject<eOperationResult<string>>(response);
                    // The success message appears only when the server reports IsSucceeded.
                    if (operationResult.IsSucceeded)
                    {
                        SoldaVel.Mobile.Helper.sData.hideIndicator(indicator);
                        sData.ShortMessage("Bağlantı başarılı.");
                    }
                }
                catch (Exception)
                {
                    SoldaVel.Mobile.Helper.sData.hideIndicator(indicator);
                    await DisplayAlert("Hata !", "Sunucu bağlantısı sağlanamadı. İnternet bağlantınızı kontrol edin, sunucunuzun aktif, servis adresinin doğruluğundan emin olun.", "Tamam");
                }
            }
        }

        /// <summary>
        /// Sets horizontal padding from the allocated size. On tablets wider than 500, the content
        /// is centred in 500 units, e.g. width 800 gives 150 on each side. Narrower tablets and
        /// portrait phones use 10% and 5%, e.g. width 400 gives 40 and 20. Landscape phones use 20%
        /// and 10%, e.g. width 800 gives 160 and 80. Other idioms keep their padding.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                double padding = 0;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    if (width > 500)
                    {
                        padding = (width - 500) / 2;
                        stackFonts.Padding = new Thickness(padding, 5, padding, 2);
                        stackConnectionType.Padding = new Thickness(padding, 0, padding, 2);
                        stackServiceAddress.Padding = new Thickness(padding, 2, padding, 15);
                    }
                    else
                    {
                        padding = width * 10 / 100;
                        var padding2 = width * 5 / 100;
                        stackFonts.Padding = new Thickness(padding, 5, padding, 2);
                        stackConnectionType.Padding = new Thickness(padding, 0, padding, 2);
                        stackServiceAddress.Padding = new Thickness(padding2, 2, padding2, 15);
                    }
                }
                else if (Device.Idiom == TargetIdiom.Phone)
                {
                    if (width < height)
                    {
                        padding = width * 10 / 100;
                        var padding2 = width * 5 / 100;
                        stackFonts.Padding = new Thickness(padding, 5, padding, 2);
                        stackConnectionType.Padding = new Thickness(padding, 0, padding, 2);
                        stackServiceAddress.Padding = new Thickness(padding2, 2, padding2, 15);
                    }
                    else
                    {
                        padding = width * 20 / 100;
                        var padding2 = width * 10 / 100;
                        stackFonts.Padding = new Thickness(padding, 5, padding, 2);
                        stackConnectionType.Padding = new Thickness(padding, 0, padding, 2);
                        stackServiceAddress.Padding = new Thickness(padding2, 2, padding2, 15);
                    }
                }
                // The base call sits inside the try, so an exception in the padding code skips it
                // and returns.
                base.OnSizeAllocated(width, height);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Shows only the address entry matching the chosen segment, so the visible entry is the
        /// one that save and test read for that index. An index outside 0 to 3 leaves the
        /// visibility unchanged.
        /// </summary>
        private void SegServiceAddressControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    {
                        stackLan.IsVisible = true;
                        stackWan1.IsVisible = false;
                        stackWan2.IsVisible = false;
                        stackWan3.IsVisible = false;
                        break;
                    }
                case 1:
                    {
                        stackLan.IsVisible = false;
                        stackWan1.IsVisible = true;
                        stackWan2.IsVisible = false;
                        stackWan3.IsVisible = false;
                        break;
                    }
                case 2:
                    {
                        stackLan.IsVisible = false;
                        stackWan1.IsVisible = false;
                        stackWan2.IsVisible = true;
                        stackWan3.IsVisible = false;
                        break;
                    }
                case 3:
                    {
                        stackLan.IsVisible = false;
                        stackWan1.IsVisible = false;
                        stackWan2.IsVisible = false;
                        stackWan3.IsVisible = true;
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
