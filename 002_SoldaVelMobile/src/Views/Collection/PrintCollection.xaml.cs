/*
 * Lets the user output one collection slip in one of three ways: through a printer service, to a
 * paired Bluetooth printer, or by e-mail. The constructor loads printers and designs for the
 * active user once into the fields and pickers, and OnAppearing then restores saved printer
 * settings and fills in the e-mail addresses and copy count. The segmented control chooses the
 * mode, and its SelectionChanged handler shows the matching panel. Each send button checks its own
 * preconditions, builds the print data from the slip given to the constructor, and hands it to a
 * report worker or to the Bluetooth classes, with the busy indicator shown around the work.
 */
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;
using SoldaVel.EntityMain.Printer.Objects.Local;
using SoldaVel.EntityMain.Report.Collection;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.BluetoothManager;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.lorlarix;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.Worker.Bluetooth;
using SoldaVel.Mobile.Worker.Reports;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Collection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintCollection : mCntPage
    {
        /// <summary>
        /// Slip passed in by the caller; every print, e-mail and Bluetooth path reads from it, and
        /// its EMAIL value prefills the recipient box.
        /// </summary>
        private eCollectionFiche _CollectionFiche;
        /// <summary>
        /// The next three lists are filled once by GetPrintersAndDesigns and stay null if no user
        /// is logged in.
        /// </summary>
        List<ePrinter> LocalPrinterList;
        List<eDesign> LocalPrinterDesigns;
        List<eBluetoothDesign> BluetoothPrinterDesigns;
        public PrintCollection(eCollectionFiche CollectionFiche)
        {
            this._CollectionFiche = CollectionFiche;
            InitializeComponent();
            txtPrinterCount.IsEditable = false;
            Title = "Yazdırma İşlemleri";
            // Printers and designs are loaded before the segment source is set, so the pickers
            // already hold entries when the first panel is shown.
            GetPrintersAndDesigns();
            var l = new List<string>() { "Local Yazıcı", "Mobil Yazıcı", "E-Mail" };
            // iOS drops the mobile (Bluetooth) option, so there index 1 is E-Mail rather than
            // Bluetooth; SegPrinterType_SelectionChanged and OnAppearing both rely on this index
            // layout.
            if (Device.RuntimePlatform == "iOS")
            {
                l = new List<string>() { "Local Yazıcı",  "E-Mail" };
            }

            SegPrinterType.ItemsSource = l;
            SegPrinterType.VisibleSegmentsCount = l.Count;
            // Setting index 1 and then 0 makes the final assignment a real change to 0, so the
            // selection handler runs and sets panel visibility for the local printer view.
            SegPrinterType.SelectedIndex = 1;
            SegPrinterType.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills the printer and design pickers from the local database, using the active user's
        /// printer section and branch name as the keys, and selects the first entry of each
        /// non-empty list.
        /// </summary>
        void GetPrintersAndDesigns()
        {
            using (lorlarixLocalDB worker = new lorlarixLocalDB())
            {
                // Without an active user nothing is loaded and every picker stays empty.
                if (sData.ActiveUser != null)
                {
                    eUser user = sData.ActiveUser;
                    LocalPrinterList = worker.geti2bPrinters(user.UserDetail.PrinterSection);
                    LocalPrinterDesigns = worker.geti2bDesigns(user.UserDetail.PrinterSection);
                    BluetoothPrinterDesigns = worker.geti2bBluetoothDesigns(user.UserDetail.Branch.NAME);

                    //Local Printer
                    if (LocalPrinterList != null && LocalPrinterList.Count > 0)
                    {
                        foreach (ePrinter item in LocalPrinterList)
                            PickerLocalPrinterList.Items.Add(item.PrinterName);
                        PickerLocalPrinterList.SelectedIndex = 0;
                    }

                    //Local Design
                    if (LocalPrinterDesigns != null && LocalPrinterDesigns.Count > 0)
                    {
                        // Only designs whose module is "Tahsilat" are kept; the same filtered list
                        // feeds both the local print and e-mail design pickers, so the two offer
                        // the same choices.
                        string ModuleName = "Tahsilat";
                        LocalPrinterDesigns = LocalPrinterDesigns.Where(f => f.ModuleName == ModuleName).ToList();
                        if (LocalPrinterDesigns!=null)
                        {
                            foreach (eDesign item in LocalPrinterDesigns)
                            {
                                PickerLocalDesignList.Items.Add(item.DesignName);
                                PickerMailDesignList.Items.Add(item.DesignName);
                            }
                            PickerLocalDesignList.SelectedIndex = 0;
                            PickerMailDesignList.SelectedIndex = 0;
                        }                        
                    }

                    //Bluetooth
                    if (BluetoothPrinterDesigns != null && BluetoothPrinterDesigns.Count > 0)
                    {
                        // Bluetooth designs are narrowed to DesignType 50, and the first one left
                        // is preselected.
                        BluetoothPrinterDesigns = BluetoothPrinterDesigns.Where(f => f.DesignType == 50)?.ToList();
                        if (BluetoothPrinterDesigns != null)
                        {
                            foreach (eBluetoothDesign item in BluetoothPrinterDesigns)
                                PickerBluetoothDesignList.Items.Add(item.DesignName);

                            PickerBluetoothDesignList.SelectedIndex = 0;
                        }
                    }

                    //List
                    using (BluetoothManager BM = new BluetoothManager())
                    {
                        try
                        {
                            eOperationResult<IBluetoothManager> BlutoothResult;
                            // Paired devices are listed by name; OnAppearing later selects the
                            // saved printer name from these items. If the listing fails or throws,
                            // the picker keeps whatever it held before.
                            List<eBlutoothDevice> blList = BM.DeviceList(out BlutoothResult);
                            if (BlutoothResult.IsSucceeded)
                            {
                                if (blList != null && blList.Count > 0)
                                {
                                    PickerBluetoothPrinterList.Items.Clear();
                                    foreach (var item in blList)
                                        PickerBluetoothPrinterList.Items.Add(item.Name);
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Applies the saved printer settings each time the page is shown. A saved type of "Local"
        /// selects index 0, and any other saved type selects index 1. With no saved settings, index
        /// 0 is selected.
        /// </summary>
        protected override void OnAppearing()
        {
            lblSelectPrinterType.Text = "Yazdırma Tipi";

            using (PrinterManager printerManager = new PrinterManager())
            {
                PrinterSettings Printer = printerManager.Get();
                if (Printer != null)
                {
                    SegPrinterType.SelectedIndex = Printer.PrinterType == "Local" ? 0 : 1;                    
                    PickerBluetoothPrinterList.SelectedItem = Printer.BtPrinterName;
                }
                else
                    SegPrinterType.SelectedIndex = 0;

                txtEmailAddress.Text = _CollectionFiche.EMAIL;
                // The info address comes from the user's declaration mail address, and
                // btnSendEmail_Clicked uses it only when rbInfoEmail is toggled on.
                txtInfoEmailAddress.Text = sData.ActiveUser.UserDetail.DeclarationMailAddress;
                txtPrinterCount.Text = sData.ActiveUser.GeneralSettings.PrinterCount.ToString();
                Task.Delay(50);
                // Removes the CollectionDetail page from the navigation stack, so going back from
                // here skips it.
                sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Collection.CollectionDetail" });
                sData.hideIndicator(indicator);
                // The copy count box, locked in the constructor, is made editable only after its
                // value has been set from the user's general settings.
                txtPrinterCount.IsEditable = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Shows exactly one of the three panels for the selected segment: 0 is the local printer
        /// panel, 1 is Bluetooth (or E-Mail on iOS), and 2 is E-Mail.
        /// </summary>
        private void SegPrinterType_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            switch (SegPrinterType.SelectedIndex)
            {
                case 0:
                    stackLocalPrinter.IsVisible = true;                    
                    stackBluetoothPrinter.IsVisible = false;
                    stackEmail.IsVisible = false;
                    break;
                // On iOS the second segment is E-Mail, so the e-mail panel is shown and the
                // Bluetooth print button is hidden.
                case 1:

                    if (Device.RuntimePlatform == "iOS")
                    {
                        stackLocalPrinter.IsVisible = false;
                        stackBluetoothPrinter.IsVisible = false;
                        stackEmail.IsVisible = true;
                        btnBluetoothPrint.IsVisible = false;
                    }
                    else
                    {
                        stackLocalPrinter.IsVisible = false;
                        stackBluetoothPrinter.IsVisible = true;
                        stackEmail.IsVisible = false;
                        btnBluetoothPrint.IsVisible = true;
                    }
                    break;
                // Reachable only on platforms with three segments.
                case 2:
                    stackLocalPrinter.IsVisible = false;
                    stackBluetoothPrinter.IsVisible = false;
                    stackEmail.IsVisible = true;
                    break;
            }
        }
        /// <summary>
        /// Increments the copy count. Empty or non-numeric text counts as 0, so the result is 1;
        /// for example, "3" becomes "4".
        /// </summary>
        private void btnStepperPlus_Clicked(object sender, EventArgs e)
        {
            var value = 0;
            if (!string.IsNullOrWhiteSpace(txtPrinterCount.Text))
            {
                try
                {
                    value = Convert.ToInt32(txtPrinterCount.Text);
                }
                catch (Exception ex)
                {
                    value = 0;
                }
            }

            value += 1;
            txtPrinterCount.Text = value.ToString();
        }

        /// <summary>
        /// Decrements the copy count and never goes below 1. For example, "5" becomes "4", while
        /// "1" and empty text both become "1".
        /// </summary>
        private void btnStepperMinus_Clicked(object sender, EventArgs e)
        {
            var value = 0;
            if (!string.IsNullOrWhiteSpace(txtPrinterCount.Text))
            {
                try
                {
                    value = Convert.ToInt32(txtPrinterCount.Text);
                }
                catch (Exception ex)
                {
                    // With unparsable text the value starts at 2, so after the decrement it
                    // becomes 1.
                    value = 2;
                }
            }

            value -= 1;
            if (value < 1)
                value = 1;
            txtPrinterCount.Text = value.ToString();
        }
        /// <summary>
        /// Sends the slip to the printer service; it stops at once with a short message if that
        /// service is unreachable.
        /// </summary>
        private async void btnLocalPrint_Clicked(object sender, EventArgs e)
        {
            if (!await sData.isPrinterServerConnected())//[SERVER]=============
            {
                sData.ShortMessage("Printer servis bağlantısı sağlanamadı.");
                return;
            }

            using (wReports worker = new wReports())
            {
                sData.showIndicator(indicator);
                eOperationResult<eCollectionPrint> sonuc = null;
                // The print data and its result are built together, and the worker is called only
                // when the build succeeded; otherwise its message is shown in an alert.
                var data = getLocalPrintData(_CollectionFiche, true, false, out sonuc);
                if (!sonuc.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("UYARI", sonuc.Message, "Tamam");
                    return;
                }

                sonuc = await worker.PrintCollection(data);

                if (sonuc != null)
                {
                    sData.ShortMessage(sonuc.Message);
                }

                sData.hideIndicator(indicator);
            }
       
        }
        /// <summary>
        /// Prints over Bluetooth in this order: make sure Bluetooth is enabled, make sure at least
        /// one paired device exists, build the report, derive printer flags from the design,
        /// convert the report to bytes, and send the bytes to the selected printer.
        /// </summary>
        private async void btnBluetoothPrint_Clicked(object sender, EventArgs e)
        {
            using (BluetoothManager BM = new BluetoothManager())
            {
                using (MobilePrinting Blt = new MobilePrinting())
                {
                    sData.showIndicator(indicator);
                    eOperationResult<IBluetoothManager> BluetoothResult = await BM.isBluetoothEnabled();

                    await Task.Delay(50);
                    if (!BluetoothResult.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        bool cevap = await DisplayAlert("Uyarı !", "Bluetooth aktif değil.", "Aktif Et", "Vazgeç");
                        if (cevap)
                        {
                            BM.EnableBuletooth(out BluetoothResult);
                            if (!BluetoothResult.IsSucceeded)
                            {
                                sData.hideIndicator(indicator);
                                await DisplayAlert("Uyarı !", "Bluetooth aktif edilemedi. Cihazınızın ayarlar sekmesinden aktif etmeyi deneyin.", "Tamam");
                            }
                        }
                        // The method returns even after Bluetooth is enabled successfully, so the
                        // user has to tap print again.
                        return;
                    }

                    eOperationResult<IBluetoothManager> Result;
                    // A failed listing and an empty list get the same "no Bluetooth device found"
                    // alert.
                    List<eBlutoothDevice> bluetoothList = BM.DeviceList(out Result); //device support
                    if (Result.IsSucceeded)
                    {
                        if (bluetoothList == null || bluetoothList.Count == 0)
                        {
                            sData.hideIndicator(indicator);
                            await DisplayAlert("Bilgi", "Cihazınıza bağlı bir bluetooth aygıtı bulunamadı. Cihazınızın ayarlar sekmesinden bluetooth aygıtını ekleyebilirsiniz.", "Tamam");
                            return;
                        }
                    }
                    else
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Bilgi", "Cihazınıza bağlı bir bluetooth aygıtı bulunamadı.Cihazınızın ayarlar sekmesinden bluetooth aygıtını ekleyebilirsiniz.", "Tamam");
                        return;
                    }

                    eOperationResult<eCollectionPrintReport> sonuc = null;
                    var data = getBluetoothPrintData(_CollectionFiche, out sonuc);
                    if (sonuc == null) return;
                    if (!sonuc.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Uyarı", sonuc.Message, "Tamam");
                        return;
                    }

                    bool IsTermalPrinter = false;
                    bool IsCheckedVat = false;
                    // Only the first design entry is used to decide the printer flags.
                    eBluetoothDesign bldata = data.Design != null && data.Design.Count > 0 ? data.Design[0] : null;
                    if (bldata != null)
                    {
                        // The design text is split on '~': field 1 equal to "Termal" marks a
                        // thermal printer, and field 7 equal to "1" turns on the VAT flag. For
                        // example, "x~Termal~a~b~c~d~e~1" sets both flags, while "x~Laser" sets
                        // neither.
                        string[] dizayn_design_type = bldata.TextField.Split(new char[] { '~' });
                        if (dizayn_design_type != null && dizayn_design_type.Length > 1)
                        {                            
                            IsTermalPrinter = dizayn_design_type[1] == "Termal";
                            IsCheckedVat = dizayn_design_type.Length > 7 ? dizayn_design_type[7] == "1" : false;
                        }
                    }

                    // An empty name is passed when no printer is selected; getBluetoothPrintData
                    // has already rejected that case, so execution does not reach here.
                    string PrinterName = PickerBluetoothPrinterList.SelectedItem == null ? "" : PickerBluetoothPrinterList.SelectedItem.ToString();
                    // Converts the report to a byte array, returned in ReturnData; that array is
                    // then sent with the name and flags read above.
                    Blt.PareparePrintCollectionArray(data, out BluetoothResult);
                    if (BluetoothResult.IsSucceeded)
                    {
                        var PrintDataArray = BluetoothResult.ReturnData as byte[];
                        BM.PrintBluetooth(PrinterName, IsTermalPrinter, IsCheckedVat, PrintDataArray, out BluetoothResult);
                        if (!BluetoothResult.IsSucceeded)
                        {
                            sData.hideIndicator(indicator);
                            await DisplayAlert("", BluetoothResult.Message, "ok");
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
        /// E-mails the slip through the server; it stops with a short message if the server is
        /// unreachable.
        /// </summary>
        private async void btnSendEmail_Clicked(object sender, EventArgs e)
        {
            if (!await sData.isServerConnected())//[SERVER]=============
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }

            using (wReports worker = new wReports())
            {
                var EmailAddress = txtEmailAddress.Text;
                // The info address is sent only when its toggle is on; otherwise an empty string
                // is used.
                var InfoEmailAddress = rbInfoEmail.IsToggled ? txtInfoEmailAddress.Text : "";
                sData.showIndicator(indicator);
                eOperationResult<eCollectionPrint> sonuc = null;
                var data = getLocalPrintData(_CollectionFiche, false, false, out sonuc);
                if (!sonuc.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("UYARI", sonuc.Message, "Tamam");
                    return;
                }
                // At least one of the two addresses must be non-blank; for example, an empty
                // recipient with the info toggle on and an info address set is accepted.
                if (string.IsNullOrWhiteSpace(EmailAddress) && string.IsNullOrWhiteSpace(InfoEmailAddress))
                {
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("Mail adresi boş bırakılamaz.");
                    return;
                }

                // The addresses and the send flag are written onto the built data's parameters,
                // which EmailCollection receives.
                data.Parameters.EmailAddress = EmailAddress;
                data.Parameters.InfoEmailAddress = InfoEmailAddress;
                data.Parameters.SendEmail = true;

                sonuc = await worker.EmailCollection(data);

                if (sonuc != null)
                {
                    sData.ShortMessage(sonuc.Message);
                }

                sData.hideIndicator(indicator);
            }
        }
        /// <summary>
        /// Validates the selections and builds the Bluetooth report from the slip. Result is set on
        /// every path: Failed with a message and a null return on any check that fails, or
        /// Succeeded with the filled report.
        /// </summary>
        private eCollectionPrintReport getBluetoothPrintData(eCollectionFiche Fiche, out eOperationResult<eCollectionPrintReport> Result)
        {
            eCollectionPrintReport Report = null;
            using (CollectionLocalDB worker = new CollectionLocalDB())
            {
                using (lorlarixLocalDB iworker = new lorlarixLocalDB())
                {
                    // Checks run in this order: slip present, design selected, printer selected,
                    // design detail found. The first one that fails decides the message.
                    if (Fiche == null)
                    {
                        Result = new eOperationResult<eCollectionPrintReport>(eOperationResultType.Failed, "", "Tahsilat kalemlerine ulaşılamadı...");
                        return null;
                    }


                    var designName = PickerBluetoothDesignList.SelectedItem == null ? "" : PickerBluetoothDesignList.SelectedItem.ToString();
                    var printerName = PickerBluetoothPrinterList.SelectedItem == null ? "" : PickerBluetoothPrinterList.SelectedItem.ToString();
                    if (string.IsNullOrWhiteSpace(designName))
                    {
                        Result = new eOperationResult<eCollectionPrintReport>(eOperationResultType.Failed, "", "Dizayn seçimi yapınız.");
                        return null;
                    }
                    if (string.IsNullOrWhiteSpace(printerName))
                    {
                        Result = new eOperationResult<eCollectionPrintReport>(eOperationResultType.Failed, "", "Yazıcı seçimi yapınız.");
                        return null;
                    }

                    Report = new eCollectionPrintReport();
                    // The design detail is looked up by the selected design name and the active
                    // user's branch name.
                    Report.Design = iworker.GetBluetoothDesingDetail(designName, sData.ActiveUser.UserDetail.Branch.NAME);
                    if (Report.Design == null)
                    {
                        Result = new eOperationResult<eCollectionPrintReport>(eOperationResultType.Failed, "", "Bluetooth dizayn bilgisine ulaşılamadı.");
                        return null;
                    }

                    // The header is built from the whole slip and the lines from its ID.
                    Report.FisBaslik = Header(Fiche);
                    Report.Hareketler = Lines(Fiche.ID);
                }
            }
            Result = new eOperationResult<eCollectionPrintReport>(eOperationResultType.Succeeded, "", "Yazdırma verileri hazırlandı..");
            return Report;
        }
    }
}
