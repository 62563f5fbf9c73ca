/*
 * Builds the page that outputs one fiche through a local printer service, a mobile printer over
 * Bluetooth or Wi-Fi, e-mail, or a shared file. The constructor loads printers and designs from
 * the local database into pickers and uses a segmented control to choose which panel is shown.
 * OnAppearing then restores saved printer settings and fills the address and copy-count fields.
 * Local print, e-mail and share build an eFichePrint through getLocalPrintData and pass it to
 * wReports or DownloadFile. Bluetooth and Wi-Fi build an eTempFichePrintReport through
 * getBluetoothPrintData, turn it into bytes with MobilePrinting.PreparePrintFicheArray, and send
 * those bytes. Each action shows the busy indicator and hides it before it returns.
 */
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;
using SoldaVel.EntityMain.Printer.Objects.Local;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.Report.Order.TempFichePrint;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.BluetoothManager;
using SoldaVel.Mobile.Helper.ShareDialog;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.SQLiteManager.lorlarix;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.Worker.Bluetooth;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintFiche : CustomControls.mCntPage
    {
        /// <summary>
        /// The fiche being printed; its header SOURCE decides which local and Bluetooth designs are
        /// offered, and its EMAIL fills the recipient field.
        /// </summary>
        FICHE _Fiche;
        /// <summary>
        /// Filled once in GetPrintersAndDesigns; its order matches the items in
        /// PickerLocalPrinterList.
        /// </summary>
        List<ePrinter> LocalPrinterList;
        /// <summary>
        /// Reassigned to the subset whose ModuleName matches the fiche source, so after
        /// construction it lines up item for item with both PickerLocalDesignList and
        /// PickerEmailDesignList.
        /// </summary>
        List<eDesign> LocalPrinterDesigns;
        /// <summary>
        /// Reassigned to the designs whose DesignType equals the fiche SOURCE; its order matches
        /// PickerBluetoothDesignList.
        /// </summary>
        List<eBluetoothDesign> BluetoothPrinterDesigns;
        eAuthorization _Auth;
        eGeneralSettings _General;
        /// <summary>
        /// Keeps the fiche, then reads authorization and general settings from the active user;
        /// this assumes sData.ActiveUser is set before the page is created.
        /// </summary>
        public PrintFiche(FICHE Fiche)
        {
            _Fiche = Fiche;
            _Auth = sData.ActiveUser.AuthorizationDetail;
            _General = sData.ActiveUser.GeneralSettings;
            InitializeComponent();
            // Copy count stays read-only until OnAppearing writes the user's default into it.
            txtPrinterCount.IsEditable = false;
            this.Title = "Yazdırma İşlemleri";
            // Pickers are filled here, after InitializeComponent, because the picker controls
            // exist only once the XAML has loaded.
            GetPrintersAndDesigns();
            List<string> Source = new List<string>() { "Local Yazıcı", "Mobil Yazıcı","E-Mail" };
            SegPrinterType.ItemsSource = Source;
            SegPrinterType.VisibleSegmentsCount = Source.Count;
            // Setting 1 before 0 makes the final assignment a real change of value rather than a
            // repeat of the current one, so the selection ends on the local printer segment.
            SegPrinterType.SelectedIndex = 1;
            SegPrinterType.SelectedIndex = 0;
        }
        /// <summary>
        /// Fills every picker from the local database: printers and local designs by the user's
        /// PrinterSection, Bluetooth designs by branch name, and paired Bluetooth devices from
        /// BluetoothManager. Nothing is loaded when there is no active user.
        /// </summary>
        private void GetPrintersAndDesigns()
        {
            using (lorlarixLocalDB LocalManager = new lorlarixLocalDB())
            {
                if (sData.ActiveUser != null)
                {
                    eUser _ActiveUser = sData.ActiveUser;

                    LocalPrinterList = LocalManager.geti2bPrinters(_ActiveUser.UserDetail.PrinterSection);
                    LocalPrinterDesigns = LocalManager.geti2bDesigns(_ActiveUser.UserDetail.PrinterSection);
                    BluetoothPrinterDesigns = LocalManager.geti2bBluetoothDesigns(_ActiveUser.UserDetail.Branch.NAME);

                    if (LocalPrinterList != null && LocalPrinterList.Count > 0)
                    {
                        foreach (ePrinter Printer in LocalPrinterList)
                        {
                            PickerLocalPrinterList.Items.Add(Printer.PrinterName);
                        }
                        // Preselects the first printer so a local print has a target without user
                        // input.
                        PickerLocalPrinterList.SelectedIndex = 0;
                    }

                    if (LocalPrinterDesigns != null && LocalPrinterDesigns.Count > 0)
                    {
                        // Maps the header SOURCE code to the module name stored on local designs:
                        // 1 gives "Fatura", 2 "Stok", 3 "Siparis", 5 "Teklif", and any other
                        // value, such as 4, falls back to "Stok".
                        string ModuleName = _Fiche.FicheHeader.SOURCE == 1 ? "Fatura" :
                                            _Fiche.FicheHeader.SOURCE == 2 ? "Stok" :
                                            _Fiche.FicheHeader.SOURCE == 3 ? "Siparis" :
                                            _Fiche.FicheHeader.SOURCE == 5 ? "Teklif" :
                                            "Stok";

                        LocalPrinterDesigns = LocalPrinterDesigns.Where(f => f.ModuleName == ModuleName).ToList();
                        if (LocalPrinterDesigns != null)
                        {
                            foreach (eDesign Design in LocalPrinterDesigns)
                            {
                                // The same filtered list feeds both the local print and e-mail
                                // design pickers, so an index in either picker refers to the same
                                // design.
                                PickerLocalDesignList.Items.Add(Design.DesignName);
                                PickerEmailDesignList.Items.Add(Design.DesignName);
                            }
                            PickerLocalDesignList.SelectedIndex = 0;
                            PickerEmailDesignList.SelectedIndex = 0;
                        }
                    }

                    if (BluetoothPrinterDesigns != null && BluetoothPrinterDesigns.Count > 0)
                    {
                        // Bluetooth designs store the source code directly in DesignType, so they
                        // are compared with SOURCE itself instead of a module name.
                        BluetoothPrinterDesigns = BluetoothPrinterDesigns.Where(f => f.DesignType == _Fiche.FicheHeader.SOURCE).ToList();
                        if (BluetoothPrinterDesigns != null)
                        {
                            foreach (eBluetoothDesign Design in BluetoothPrinterDesigns)
                            {
                                PickerBluetoothDesignList.Items.Add(Design.DesignName);
                            }
                            PickerBluetoothDesignList.SelectedIndex = 0;
                        }
                    }

                    using (BluetoothManager bm = new BluetoothManager())
                    {
                        try
                        {
                            eOperationResult<IBluetoothManager> BluetoothResult;
                            // Only device names are shown; OnAppearing later selects the saved
                            // printer by matching this name.
                            List<eBlutoothDevice> BtList = bm.DeviceList(out BluetoothResult);
                            if (BluetoothResult.IsSucceeded)
                            {
                                if (BtList != null && BtList.Count > 0)
                                {
                                    // Cleared before refilling so the picker holds exactly the
                                    // devices returned by this call.
                                    this.PickerBluetoothPrinterList.Items.Clear();

                                    foreach (eBlutoothDevice item in BtList)
                                    {
                                        this.PickerBluetoothPrinterList.Items.Add(item.Name);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Restores the saved printer type and Bluetooth printer, then fills the e-mail fields and
        /// default copy count from the fiche and the active user.
        /// </summary>
        protected override void OnAppearing()
        {
            lblSelectPrinterType.Text = "Yazdırma Tipi";

            using (PrinterManager pm = new PrinterManager())
            {
                PrinterSettings Prn = pm.Get();
                if (Prn != null)
                {
                    // Only "Local" maps to segment 0; any other saved type opens the mobile
                    // printer segment (1). The e-mail segment is never restored.
                    SegPrinterType.SelectedIndex = Prn.PrinterType == "Local" ? 0 : 1;
                    // The device is matched by name against the items added in
                    // GetPrintersAndDesigns; a saved name that is not in the list leaves nothing
                    // selected.
                    this.PickerBluetoothPrinterList.SelectedItem = Prn.BtPrinterName;
                }
                else
                    SegPrinterType.SelectedIndex = 0;

                txtEmailAddress.Text = _Fiche.FicheHeader.EMAIL;
                txtInfoEmailAddress.Text = sData.ActiveUser.UserDetail.DeclarationMailAddress;
                txtPrinterCount.Text = sData.ActiveUser.GeneralSettings.PrinterCount.ToString();
                // Editing is enabled only now, after the default count has been written.
                txtPrinterCount.IsEditable = true;

                sData.hideIndicator(indicator);
            }
        }
        /// <summary>
        /// When the user's authorization asks for an update after save, pulls "Stock" data from the
        /// server on leaving the page, but only if the server is reachable.
        /// </summary>
        protected async override void OnDisappearing()
        {
            if (sData.ActiveUser.AuthorizationDetail.UpdateAfterSave)
            {
                using (wFicheManager fm = new wFicheManager())
                {
                    if (await sData.isServerConnected())
                    {
                        await fm.FileTransfer(new List<string> { "Stock" }, false);
                    }
                }
            }
            // Because the method is async void, base.OnDisappearing runs only after the awaited
            // connection check and transfer have finished.
            base.OnDisappearing();
        }
        /// <summary>
        /// Index follows the order of the constructor's Source list: 0 local printer, 1 mobile
        /// printer, 2 e-mail. Exactly one panel is made visible.
        /// </summary>
        private void SegPrinterType_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    stackLocalPrinter.IsVisible = true;
                    stackBluetoothPrinter.IsVisible = false;
                    stackEmail.IsVisible = false;
                    break;
                case 1:
                    // On iOS only the Wi-Fi print button is offered in the mobile panel; other
                    // platforms show both Bluetooth and Wi-Fi buttons.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        stackLocalPrinter.IsVisible = false;
                        stackBluetoothPrinter.IsVisible = true;
                        stackEmail.IsVisible = false;

                        btnBluetoothPrint.IsVisible = false;
                        btnWifiPrint.IsVisible = true;
                    }
                    else
                    {
                        stackLocalPrinter.IsVisible = false;
                        stackBluetoothPrinter.IsVisible = true;
                        stackEmail.IsVisible = false;

                        btnBluetoothPrint.IsVisible = true;
                        btnWifiPrint.IsVisible = true;
                    }
                    break;
                case 2:
                    stackLocalPrinter.IsVisible = false;
                    stackBluetoothPrinter.IsVisible = false;
                    stackEmail.IsVisible = true;
                    break;
            }
        }
        /// <summary>
        /// Raises the copy count by one. Empty or unparsable text counts as 0, so it becomes 1. A
        /// value too large for int also throws inside Convert and is treated as 0.
        /// </summary>
        private void btnStepperPlus_Clicked(object sender, EventArgs e)
        {
            int Count = 0;
            if (!string.IsNullOrWhiteSpace(txtPrinterCount.Text))
            {
                try
                {
                    Count = Convert.ToInt32(txtPrinterCount.Text);
                }
                catch (Exception)
                {
                    Count = 0;
                }
            }
            Count++;
            txtPrinterCount.Text = Count.ToString();
        }
        /// <summary>
        /// Lowers the copy count by one, never below 1. Unparsable text is treated as 2, so it
        /// becomes 1. Empty text starts at 0 and is clamped from -1 up to 1.
        /// </summary>
        private void btnStepperMinus_Clicked(object sender, EventArgs e)
        {
            int Count = 0;
            if (!string.IsNullOrWhiteSpace(txtPrinterCount.Text))
            {
                try
                {
                    Count = Convert.ToInt32(txtPrinterCount.Text);
                }
                catch (Exception)
                {
                    Count = 2;
                }
            }
            Count--;
            if (Count < 1)
            {
                Count = 1;
            }
            txtPrinterCount.Text = Count.ToString();
        }

        /// <summary>
        /// Prints on the local printer service. It first checks the printer service connection,
        /// then builds print data with Printing set and pictures taken from the local toggle, and
        /// sends it through wReports.PrintFiche.
        /// </summary>
        private async void btnLocalPrint_Clicked(object sender, EventArgs e)
        {
            if (!await sData.isPrinterServerConnected())
            {
                sData.ShortMessage("Printer servis bağlantısı sağlanamadı.");
                return;
            }

            using (wReports Worker = new wReports())
            {
                sData.showIndicator(indicator);

                // Failure here carries its own message, which is shown as an alert before
                // stopping.
                eOperationResult<eFichePrint> PrintDataResult = await getLocalPrintData(_Fiche, Printing: true, FileShare: false, Picture: rbItemPictureLocal.IsToggled);
                if (!PrintDataResult.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("Uyarı", PrintDataResult.Message, "Tamam");
                    return;
                }

                eFichePrint Params = PrintDataResult.ReturnData as eFichePrint;

                // The print result replaces the data result; only its message is shown, whether it
                // succeeded or not.
                PrintDataResult = await Worker.PrintFiche(Params);
                if (PrintDataResult != null)
                {
                    sData.ShortMessage(PrintDataResult.Message);
                }
                sData.hideIndicator(indicator);
            }
        }
        /// <summary>
        /// Prints over Bluetooth. The steps are: confirm Bluetooth is on, confirm at least one
        /// paired device, build the report, read printer flags from the design, convert to bytes,
        /// and send to the selected device.
        /// </summary>
        private async void btnBluetoothPrint_Clicked(object sender, EventArgs e)
        {
            using (BluetoothManager bm = new BluetoothManager())
            {
                using (MobilePrinting blt = new MobilePrinting())
                {
                    sData.showIndicator(indicator);
                    eOperationResult<IBluetoothManager> BluetoothResult = await bm.isBluetoothEnabled();
                    // A short pause after the enable check, before the result is acted on.
                    await Task.Delay(50);
                    if (!BluetoothResult.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        // If the user agrees, the method tries to enable Bluetooth, then returns
                        // either way, so printing needs another tap once Bluetooth is on.
                        if (await DisplayAlert("Uyarı", "Bluetooth aktif değil.", "Aktif Et", "Vazgeç"))
                        {
                            bm.EnableBuletooth(out BluetoothResult);
                            if (!BluetoothResult.IsSucceeded)
                            {
                                sData.hideIndicator(indicator);
                                await DisplayAlert("Uyarı", "Bluetooth aktif edilemedi. Cihazınızın ayarlar sekmesinden aktif etmeyi deneyin.", "Tamam");
                            }
                        }
                        return;
                    }

                    eOperationResult<IBluetoothManager> listResult;
                    List<eBlutoothDevice> BtList = bm.DeviceList(out listResult);
                    // A failed device query and an empty device list both stop with the same
                    // message.
                    if (listResult.IsSucceeded)
                    {
                        if (BtList == null || BtList.Count == 0)
                        {
                            sData.hideIndicator(indicator);
                            await DisplayAlert("Bilgi", "Cihazınıza bağlı bir bluetooth aygıtı bulunamadı.Cihazınızın ayarlar sekmesinden bluetooth aygıtını ekleyebilirsiniz.", "Tamam");
                            return;
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Bilgi", "Cihazınıza bağlı bir bluetooth aygıtı bulunamadı.Cihazınızın ayarlar sekmesinden bluetooth aygıtını ekleyebilirsiniz.", "Tamam");
                        return;
                    }

                    // Passes false, where the Wi-Fi path passes true, for the same report builder.
                    eOperationResult<eTempFichePrintReport> PrintFicheResult = await getBluetoothPrintData(_Fiche, false);
                    if (!PrintFicheResult.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Uyarı", PrintFicheResult.Message, "Tamam");
                        return;
                    }

                    eTempFichePrintReport PrintReport = PrintFicheResult.ReturnData as eTempFichePrintReport;

                    #region "Termal yazıcı işlemleri"

                    bool isThermalPrinter = false;
                    bool PrintSpecialRow = false;

                    // Only the first design in the report is used to read printer flags.
                    eBluetoothDesign SelectedDesign = (PrintReport.Design != null && PrintReport.Design.Count > 0) ? PrintReport.Design[0] : null;
                    if (SelectedDesign != null)
                    {
                        // TextField holds '~'-separated settings. Part 1 equal to "Termal" marks a
                        // thermal printer, and part 7 equal to "1" turns on the special row. With
                        // fewer than two parts both flags stay false; with fewer than eight, only
                        // the thermal flag can be set.
                        var DesignCharacter = SelectedDesign.TextField.Split('~');
                        if (DesignCharacter != null && DesignCharacter.Length > 1)
                        {
                            isThermalPrinter = DesignCharacter[1] == "Termal" ? true : false;
                            PrintSpecialRow = DesignCharacter.Length > 7 ? DesignCharacter[7] == "1" : false;
                        }
                    }
                    #endregion

                    // With no device selected, an empty name is passed to PrintBluetooth.
                    string PrinterName = PickerBluetoothPrinterList.SelectedItem == null ? "" : PickerBluetoothPrinterList.SelectedItem.ToString();

                    blt.PreparePrintFicheArray(PrintReport, out BluetoothResult);
                    if (BluetoothResult.IsSucceeded)
                    {
                        byte[] PrintData = BluetoothResult.ReturnData as byte[];
                        if (PrintData != null)
                        {
                            // A print failure is reported, but the method still continues and
                            // hides the indicator below.
                            bm.PrintBluetooth(PrinterName, isThermalPrinter, PrintSpecialRow, PrintData, out BluetoothResult);
                            if (!BluetoothResult.IsSucceeded)
                            {
                                await DisplayAlert("", BluetoothResult.Message, "ok");
                            }
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Uyarı", BluetoothResult.Message, "Tamam");
                        return;
                    }
                    sData.hideIndicator(indicator);
                }
            }
        }
        /// <summary>
        /// Prints the same report over Wi-Fi, sending the prepared bytes to the IP address and port
        /// stored in the saved printer settings.
        /// </summary>
        private async void btnWifiPrint_Clicked(object sender, EventArgs e)
        {
            using (MobilePrinting blt = new MobilePrinting())
            {
                using (PrinterManager pm = new PrinterManager())
                {
                    sData.showIndicator(indicator);
                    eOperationResult<IBluetoothManager> BluetoothResult = null;

                    eOperationResult<eTempFichePrintReport> PrintFicheResult = await getBluetoothPrintData(_Fiche, true);
                    if (!PrintFicheResult.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Uyarı", PrintFicheResult.Message, "Tamam");
                        return;
                    }

                    eTempFichePrintReport PrintReport = PrintFicheResult.ReturnData as eTempFichePrintReport;

                    PrinterSettings Prn = pm.Get();
                    if (Prn != null)
                    {
                        // Unset address or port values are filled with built-in defaults on the
                        // settings object before printing.
                        if (Prn.IpAddress == null) Prn.IpAddress = "192.168.123.100";
                        if (Prn.PortNumber == 0) Prn.PortNumber = 9100;

                        blt.PreparePrintFicheArray(PrintReport, out BluetoothResult);
                        if (BluetoothResult.IsSucceeded)
                        {
                            byte[] PrintData = BluetoothResult.ReturnData as byte[];
                            if (PrintData != null)
                            {
                                // The result variable is reused, so the send outcome replaces the
                                // preparation outcome.
                                blt.PrintOverWifi(Prn.IpAddress, Prn.PortNumber, PrintData, out BluetoothResult);
                                if (!BluetoothResult.IsSucceeded)
                                {
                                    await DisplayAlert("", BluetoothResult.Message, "Tamam");
                                }
                            }
                        }
                        else
                        {
                            sData.ShortMessage(BluetoothResult.Message);
                        }
                    }
                    else
                    {
                        // Without saved printer settings nothing is prepared or sent.
                        sData.ShortMessage("Kablosuz yazıcı ayarları bulunamadı.");
                    }
                    sData.hideIndicator(indicator);
                }
            }
        }

        /// <summary>
        /// E-mails the fiche through wReports.EmailFiche. It first checks the server connection,
        /// then builds the data with pictures taken from the e-mail toggle, then sets the
        /// recipients and file type.
        /// </summary>
        private async void btnSendEmail_Clicked(object sender, EventArgs e)
        {
            if (!await sData.isServerConnected())
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            using (wReports Worker = new wReports())
            {
                string EmailAddres = txtEmailAddress.Text;
                // The info address is used only when its toggle is on; otherwise an empty string
                // is sent.
                string InfoEmailAddress = rbInfoEmail.IsToggled ? txtInfoEmailAddress.Text : "";
                sData.showIndicator(indicator);

                eOperationResult<eFichePrint> PrintDataResult = null;
                PrintDataResult = await getLocalPrintData(_Fiche, Printing: false, FileShare: false, Picture: rbItemPictureEmail.IsToggled);
                if (!PrintDataResult.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("Uyarı", PrintDataResult.Message, "Tamam");
                    return;
                }

                eFichePrint Params = PrintDataResult.ReturnData as eFichePrint;

                // At least one of the two addresses must be filled. This is checked only after the
                // print data has been built, so a blank form still costs that request.
                if (string.IsNullOrWhiteSpace(EmailAddres) && string.IsNullOrWhiteSpace(InfoEmailAddress))
                {
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("Mail adresi boş bırakılamaz.");
                    return;
                }

                Params.Parameters.EmailAddress = EmailAddres;
                Params.Parameters.InfoEmailAddress = InfoEmailAddress;
                Params.Parameters.SendEmail = true;
                // Assumes a file type is selected; SelectedItem is converted to text without a
                // null check.
                Params.Parameters.FileType = this.PickerEmailFileType.SelectedItem.ToString();
                PrintDataResult = await Worker.EmailFiche(Params);
                if (PrintDataResult != null)
                {
                    sData.ShortMessage(PrintDataResult.Message);
                }
                sData.hideIndicator(indicator);
            }
        }

        /// <summary>
        /// Asks for storage write and then read permission, and starts sharing only when both are
        /// granted; a refusal returns silently.
        /// </summary>
        private async void btnShareDocument_Clicked(object sender, EventArgs e)
        {
            var storeWriteStatus = await CheckPermission.Check<Permissions.StorageWrite>(new Permissions.StorageWrite());
            if (storeWriteStatus != PermissionStatus.Granted)
                return;

            var storeReadStatus = await CheckPermission.Check<Permissions.StorageRead>(new Permissions.StorageRead());
            if (storeReadStatus != PermissionStatus.Granted)
                return;

            // ShareDocument is async void and is started without awaiting it, so this handler
            // returns before the download finishes.
            ShareDocument();

        }

        /// <summary>
        /// Downloads the fiche as a file into the share folder and opens the share sheet for it. It
        /// checks the server connection, builds data with FileShare set, and picks the file type
        /// from the local picker.
        /// </summary>
        private async void ShareDocument()
        {
            if (!await sData.isServerConnected())
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            using (wReports Worker = new wReports())
            {
                sData.showIndicator(indicator);

                eOperationResult<eFichePrint> PrintDataResult = null;
                PrintDataResult = await getLocalPrintData(_Fiche, Printing: false, FileShare: true, Picture: rbItemPictureLocal.IsToggled);
                if (!PrintDataResult.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("Uyarı", PrintDataResult.Message, "Tamam");
                    return;
                }

                eFichePrint Params = PrintDataResult.ReturnData as eFichePrint;

                Params.Parameters.SendEmail = false;
                Params.Parameters.FileType = this.PickerLocalFileType.SelectedItem.ToString();

                using (DownloadFile dFile = new DownloadFile())
                {
                    string FileSavePath = dFile.GetSharePath();
                    // Maps the file type to an extension: "PDF" gives ".pdf", "EXCEL" gives
                    // ".xlsx", anything else gives no extension.
                    string FileExtensions = Params.Parameters.FileType == "PDF" ? ".pdf" : Params.Parameters.FileType == "EXCEL" ? ".xlsx" : "";
                    // The path passed to ShareFile is rebuilt here from the design name and
                    // extension, so it matches the downloaded file only if DownloadFileForFiche
                    // saves under that same name in FileSavePath.
                    string filePath = System.IO.Path.Combine(FileSavePath, Params.Parameters.DesignName + FileExtensions);
                    // Sharing runs only when the download reports success; on failure nothing is
                    // shared, and the indicator is still hidden below.
                    if (await dFile.DownloadFileForFiche(indicator, Params, FileSavePath))
                    {
                        await dFile.ShareFile(Params.Parameters.DesignName + FileExtensions, filePath);
                    }
                }
                sData.hideIndicator(indicator);
            }
        }
    }
}
