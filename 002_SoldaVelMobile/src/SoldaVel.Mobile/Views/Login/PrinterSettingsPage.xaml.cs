/*
 * Lets the user view and save the printer and camera settings, which are stored as a single
 * PrinterSettings record through PrinterManager. Each time the page appears, GetPrinterSettings
 * copies the stored record into the segments, labels, text boxes and switches. The tap handler
 * lists Bluetooth devices into a picker, and choosing one fills the name and MAC labels. Saving
 * deletes the stored record and then inserts a new one built from the current control values.
 * OnSizeAllocated pads the two segment stacks so that they stay centred at different widths.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.BluetoothManager;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.Worker.Bluetooth;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrinterSettingsPage : ContentPage
    {
        /// <summary>
        /// Devices from the last successful scan, in the same order as the picker items, so a
        /// picker index is also an index into this list. It stays null until a scan returns
        /// devices.
        /// </summary>
        List<eBlutoothDevice> _DeviceList;

        /// <summary>
        /// Fills both segment controls and selects the first option of each, so the page has a
        /// valid selection before any record is loaded.
        /// </summary>
        public PrinterSettingsPage()
        {
            InitializeComponent();

            this.Title = "Printer/Kamera Ayarları";

            List<string> _items = new List<string>() { "Lokal Yazıcı", "Mobil Yazıcı" };
            SegPrinterTypeControl.ItemsSource = _items;
            SegPrinterTypeControl.VisibleSegmentsCount = _items.Count;
            SegPrinterTypeControl.SelectedIndex = 0;

            _items = new List<string>() { "Dot Matrix", "Termal Printer", "Wi-Fi Yazıcı" };
            SegBtPrinterTypeControl.ItemsSource = _items;
            SegBtPrinterTypeControl.VisibleSegmentsCount = _items.Count;
            SegBtPrinterTypeControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs on every appearance, so the controls are reloaded from storage each time. If no
        /// record exists, the printer type is reset to the first option and the other controls keep
        /// their current values.
        /// </summary>
        protected override void OnAppearing()
        {
            SegPrinterTypeControl.SelectedIndex = 0;
            GetPrinterSettings();
        }

        /// <summary>
        /// Copies the stored record onto the controls. Each string value maps to a segment index,
        /// which is the reverse of the mapping in the save handler.
        /// </summary>
        void GetPrinterSettings()
        {
            using (PrinterManager pm = new PrinterManager())
            {
                PrinterSettings getSettings = pm.Get();
                if (getSettings != null)
                {
                    // Any value other than "Local" selects the second option, including null.
                    SegPrinterTypeControl.SelectedIndex = getSettings.PrinterType == "Local" ? 0 : 1;
                    // "DotMatrix" maps to 0 and "Lazer" to 1, which is the segment labelled as a
                    // thermal printer. Any other value, including "Wifi" or null, maps to 2.
                    SegBtPrinterTypeControl.SelectedIndex = getSettings.BluetoothType == "DotMatrix" ? 0 : getSettings.BluetoothType == "Lazer" ? 1 : 2;

                    // The Bluetooth details panel is shown only when a printer name was saved.
                    if (!string.IsNullOrWhiteSpace(getSettings.BtPrinterName))
                    {
                        stackBluetooth.IsVisible = true;
                        lblPrinterName.Text = getSettings.BtPrinterName;
                        lblPrinterMacAddress.Text = getSettings.BtPrinterMacAddress;
                    }
                    else
                    {
                        stackBluetooth.IsVisible = false;
                    }

                    // Concatenating with an empty string turns the numbers into text. For example,
                    // a zoom of 1.5 becomes "1.5".
                    txtDefaultZoom.Text = "" + getSettings.CameraZoom;
                    txtZoomIncrement.Text = "" + getSettings.ZoomIncrement;

                    swFlash.IsToggled = getSettings.IsExistFlash;
                    swVibrate.IsToggled = getSettings.IsExistVibrate;
                    swCompatibilityMode.IsToggled = getSettings.IsExistCompatibilityMode;

                    txtIPAddress.Text = getSettings.IpAddress;
                    txtPortNumber.Text = "" + getSettings.PortNumber;
                    swUseAlternativeCamera.IsToggled = getSettings.UseOtherCamera;


                }

            }
        }

        private void SegBtPrinterTypeControl_ValueChanged(object sender, EventArgs e)
        {
            int seciliIndex = SegBtPrinterTypeControl.SelectedIndex;
        }

        private void SegPrinterTypeControl_ValueChanged(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Checks that Bluetooth is on, offers to turn it on if it is not, and otherwise loads the
        /// paired devices into the picker.
        /// </summary>
        private async void imgSelectPrinter_Tapped(object sender, EventArgs e)
        {
            using (BluetoothManager bm = new BluetoothManager())
            {

                eOperationResult<IBluetoothManager> op = await bm.isBluetoothEnabled();

                if (!op.IsSucceeded)
                {
                    if (await DisplayAlert("Uyarı", "Bluetooth aktif değil.", "Aktif Et", "Vazgeç"))
                    {
                        // After an attempt to enable Bluetooth, the handler returns even when the
                        // attempt succeeds, so the user has to tap again to get the device list.
                        bm.EnableBuletooth(out op);

                        if (!op.IsSucceeded)
                            await DisplayAlert("Uyarı", "Bluetooth aktif edilemedi. Cihazınızın ayarlar sekmesinden aktif etmeyi deneyin.", "Tamam");

                        return;
                    }
                    else
                        return;
                }
                // This overwrites the field before the result is checked. The picker index
                // therefore relies on this list matching the items added below.
                _DeviceList = bm.DeviceList(out op);

                if (op.IsSucceeded)
                {
                    if (_DeviceList != null && _DeviceList.Count > 0)
                    {
                        // The picker is cleared only when a new non-empty list arrives. Its items
                        // are added in list order, which keeps the indexes in line with
                        // _DeviceList.
                        PickerBuletoothPrinter.Items.Clear();
                        foreach (eBlutoothDevice item in _DeviceList)
                        {
                            PickerBuletoothPrinter.Items.Add(item.Name);
                        }

                        // The focus request is queued on the UI thread after the items are set.
                        // This lets the picker open with the new list.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PickerBuletoothPrinter.Focus();
                        });

                        return;
                    }
                    else
                    {
                        await DisplayAlert("Bilgi", "Cihazınıza bağlı bir bluetooth aygıtı bulunamadı. Cihazınızın ayarlar sekmesinden bluetooth aygıtını ekleyebilirsiniz.", "Tamam");
                        return;
                    }
                }
                else
                {
                    await DisplayAlert("Bilgi", "Cihazınıza bağlı bir bluetooth aygıtı bulunamadı. Cihazınızın ayarlar sekmesinden bluetooth aygıtını ekleyebilirsiniz.", "Tamam");
                    return;
                }


            }


        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, for example after the items are cleared.
        /// In that case the labels are left unchanged.
        /// </summary>
        private void PickerBuletoothPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerBuletoothPrinter.SelectedIndex != -1)
            {
                eBlutoothDevice secilen = _DeviceList[PickerBuletoothPrinter.SelectedIndex];

                if (secilen != null)
                {
                    stackBluetooth.IsVisible = true;
                    lblPrinterName.Text = secilen.Name;
                    lblPrinterMacAddress.Text = secilen.MacAddress;
                }
                else
                {
                    stackBluetooth.IsVisible = false;
                }
            }
        }

        #region ButtonEvents


        /// <summary>
        /// Replaces the stored settings. The new record is built only when Delete returns a
        /// non-negative count.
        /// </summary>
        private async void btnSavePrinterSettings_Tapped(object sender, EventArgs e)
        {
            using (PrinterManager pm = new PrinterManager())
            {
                if (pm.Delete() >= 0)
                {
                    PrinterSettings kayit = new PrinterSettings();

                    kayit.PrinterType = SegPrinterTypeControl.SelectedIndex == 0 ? "Local" : "Bluetooth";
                    kayit.BluetoothType = SegBtPrinterTypeControl.SelectedIndex == 0 ? "DotMatrix" : SegBtPrinterTypeControl.SelectedIndex == 1 ? "Lazer" : "Wifi"; ;
                    // The name and MAC address come from the labels. They therefore hold whatever
                    // the labels show, whether a loaded record or a newly picked device, even when
                    // the panel is hidden.
                    kayit.BtPrinterName = lblPrinterName.Text;
                    kayit.BtPrinterMacAddress = lblPrinterMacAddress.Text;

                    try
                    {
                        kayit.IpAddress = txtIPAddress.Text.Replace(" ", "").Trim();
                        // An empty or whitespace port becomes 9100. A value that is not a number
                        // throws, and the catch then sets both the address and the port to fixed
                        // defaults.
                        kayit.PortNumber = string.IsNullOrWhiteSpace(txtPortNumber.Text) ? 9100 : Convert.ToInt32(txtPortNumber.Text);

                    }
                    catch (Exception ex)
                    {
                        kayit.IpAddress = "192.168.123.100";
                        kayit.PortNumber = 9100;
                    }

                    double defaultZoom = 0;
                    double zoomIncrement = 0;

                    // If parsing fails, TryParse sets the value to 0, so text such as "abc" is
                    // saved as a zoom of 0.
                    double.TryParse(txtDefaultZoom.Text, out defaultZoom);
                    double.TryParse(txtZoomIncrement.Text, out zoomIncrement);
                    kayit.CameraZoom = defaultZoom;
                    kayit.ZoomIncrement = zoomIncrement;

                    kayit.IsExistFlash = swFlash.IsToggled;
                    kayit.IsExistVibrate = swVibrate.IsToggled;
                    kayit.IsExistCompatibilityMode = swCompatibilityMode.IsToggled;
                    kayit.UseOtherCamera = swUseAlternativeCamera.IsToggled;

                    // A result greater than zero counts as a successful insert.
                    if (pm.Insert(kayit) > 0)
                    {
                        sData.ShortMessage("Printer ayarları başarıyla kaydedildi.");
                    }
                    else
                    {
                        await DisplayAlert("Hata !", "Kayıt Başarısız", "Tamam");

                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Works out the side padding for the two segment stacks from the device idiom and the
        /// current width. Idioms other than tablet and phone keep their existing padding.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                double leftRightPadding = 0;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    if (width > 500)
                    {
                        // A wide tablet keeps the content 500 units wide. For example, a width of
                        // 800 gives (800 - 500) / 2 = 150 on each side.
                        leftRightPadding = (width - 500) / 2;
                        stackPrinterType.Padding = new Thickness(leftRightPadding, 5, leftRightPadding, 2);
                        stackBluetoothPrinterType.Padding = new Thickness(leftRightPadding, 0, leftRightPadding, 15);
                    }
                    else
                    {
                        // A tablet 500 units wide or narrower uses 10% on each side, so a width of
                        // 400 gives 40.
                        leftRightPadding = (width * 10) / 100;
                        stackPrinterType.Padding = new Thickness(leftRightPadding, 0, leftRightPadding, 2);
                        stackBluetoothPrinterType.Padding = new Thickness(leftRightPadding, 0, leftRightPadding, 15);
                    }
                }
                else if (Device.Idiom == TargetIdiom.Phone)
                {
                    // A phone in portrait, where width is less than height, uses 10% padding, so a
                    // width of 360 gives 36. In landscape it uses 20%, so a width of 640 gives
                    // 128.
                    if (width < height)
                    {
                        leftRightPadding = (width * 10) / 100;
                        stackPrinterType.Padding = new Thickness(leftRightPadding, 0, leftRightPadding, 2);
                        stackBluetoothPrinterType.Padding = new Thickness(leftRightPadding, 0, leftRightPadding, 15);
                    }
                    else
                    {
                        leftRightPadding = (width * 20) / 100;
                        stackPrinterType.Padding = new Thickness(leftRightPadding, 5, leftRightPadding, 2);
                        stackBluetoothPrinterType.Padding = new Thickness(leftRightPadding, 0, leftRightPadding, 15);
                    }
                }
                // The base call sits inside the try block, after the padding is set.
                base.OnSizeAllocated(width, height);
            }
            catch (Exception ex)
            {

            }

        }
    }
}
