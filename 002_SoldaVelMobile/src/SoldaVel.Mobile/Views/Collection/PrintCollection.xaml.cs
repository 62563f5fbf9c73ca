/*
 * Builds a page in code for printing, sharing or emailing every collection document held in
 * CCollectionProcessesService.Collection. A segmented control shows one of three sections: network
 * printing with PDF sharing, Bluetooth printing, or email. Each action handler checks its pickers,
 * then fetches a print document per collection through PrintHandler. It then sends that document
 * to a network printer (through the server API or directly), to a Bluetooth printer as PNG bytes,
 * to a shared PDF, or to email with an optional SMS fallback. Print count, output type and print
 * size live in shared Constants fields, and one busy indicator is toggled by every handler.
 */
using SoldaVel.Entity.Main;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.PrintDesigns;
using SoldaVel.Mobile.Services;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Syncfusion.Compression;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using Rg.Plugins.Popup.Extensions;
using Acr.UserDialogs;
using PointF = Syncfusion.Drawing.PointF;

namespace SoldaVel.Mobile.Views.Collection
{
    public partial class PrintCollection : mCntPage
    {
        /// <summary>
        /// Controls built in InitializeComponent; the handlers read the pickers and entries
        /// directly, so the constructor must run before any click.
        /// </summary>
        private Label lblSelectPrinterType;
        private Syncfusion.XForms.Buttons.SfSegmentedControl SegPrinterType;
        private StackLayout stackLocalPrinter;
        private Picker PickerLocalDesignList;
        private Picker PickerLocalPrinterList;
        private Button btnStepperMinus;
        private mNumericEntry txtPrinterCount;
        private Button btnStepperPlus;
        private Button btnLocalPrint;
        private Button btnShareDocument;
        private StackLayout stackBluetoothPrinter;
        private Picker PickerBluetoothDesignList;
        private Picker PickerBluetoothPrinterList;
        private Button btnBluetoothPrint;
        private StackLayout stackEmail;
        private Picker PickerMailDesignList;
        private mEntry txtEmailAddress;
        private mEntry txtInfoEmailAddress;
        private Switch rbInfoEmail;
        private Button btnSendEmail;
        /// <summary>
        /// Busy overlay shared by all handlers; each handler shows it on entry and hides it on
        /// success or in its catch block.
        /// </summary>
        private SfBusyIndicator indicator;

        /// <summary>
        /// The page is built entirely by InitializeComponent; no XAML is loaded.
        /// </summary>
        public PrintCollection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lays out a coloured header with the segmented control, the three section stacks inside
        /// one ScrollView, and an AbsoluteLayout root. The body fills the page at proportional
        /// bounds (0,0,1,1), and the indicator is centred at (0.5,0.5) with -1 sizes, so it keeps
        /// its own size. Each caption row uses star columns such as 3 : 0.5 : 6.2, about 31%, 5%
        /// and 64% of the width. The info email row uses 3 : 0.5 : 5 : 1.5 so its switch gets the
        /// last 15%.
        /// </summary>
        private void InitializeComponent()
        {
            lblSelectPrinterType = new Label { Text = "", TextColor = Color.White };
            var labelStack = new StackLayout();
            labelStack.Children.Add(lblSelectPrinterType);

            SegPrinterType = new Syncfusion.XForms.Buttons.SfSegmentedControl
            {
                Style = GetStyle("stlSegmentedButton"),
                SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings
                {
                    Color = Color.White,
                    StrokeThickness = 5d
                }
            };
            SegPrinterType.SelectionChanged += SegPrinterType_SelectionChanged;
            var segmentStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            segmentStack.Children.Add(SegPrinterType);

            var headerContent = new StackLayout();
            headerContent.Children.Add(labelStack);
            headerContent.Children.Add(segmentStack);

            var header = new StackLayout { Padding = new Thickness(25, 20, 25, 10) };
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "MaroonBlackColor");
            header.Children.Add(headerContent);

            var localDesignGrid = CreateCaptionGrid("DİZAYN DOSYASI", 3, 0.5, 6.2);
            PickerLocalDesignList = AddPicker(localDesignGrid, "Form Dizayn Seçimi");
            var localPrinterGrid = CreateCaptionGrid("YAZICI SEÇİMİ", 3, 0.5, 6.2);
            PickerLocalPrinterList = AddPicker(localPrinterGrid, "Yazıcı Seçimi");

            btnStepperMinus = CreateStepperButton(" - ", btnStepperMinus_Clicked);
            txtPrinterCount = new mNumericEntry
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "1",
                Keyboard = Keyboard.Numeric,
                Style = GetStyle("stlNumericEntryMicro"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            txtPrinterCount.Behaviors.Add(new EntryNumericValidation());
            btnStepperPlus = CreateStepperButton("+", btnStepperPlus_Clicked);
            var stepperStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            stepperStack.Children.Add(btnStepperMinus);
            stepperStack.Children.Add(txtPrinterCount);
            stepperStack.Children.Add(btnStepperPlus);
            Grid.SetColumn(stepperStack, 2);
            var countGrid = CreateCaptionGrid("BASKI ADETİ", 3, 0.5, 6.2);
            countGrid.Children.Add(stepperStack);

            btnLocalPrint = CreateButton("Yazdır", btnLocalPrint_Clicked);
            btnShareDocument = CreateButton("Paylaş", btnShareDocument_Clicked);

            stackLocalPrinter = new StackLayout { Orientation = StackOrientation.Vertical };
            stackLocalPrinter.Children.Add(CreateFramedRow(localDesignGrid, new Thickness(10, 18, 10, 18)));
            stackLocalPrinter.Children.Add(CreateFramedRow(localPrinterGrid, new Thickness(10, 18, 10, 18)));
            stackLocalPrinter.Children.Add(CreateFramedRow(countGrid, new Thickness(10, 5, 10, 5)));
            stackLocalPrinter.Children.Add(CreateButtonRow(btnLocalPrint));
            stackLocalPrinter.Children.Add(CreateButtonRow(btnShareDocument));

            var bluetoothDesignGrid = CreateCaptionGrid("DİZAYN DOSYASI", 3, 0.5, 6.2);
            PickerBluetoothDesignList = AddPicker(bluetoothDesignGrid, "Form Dizayn Seçimi");
            var bluetoothPrinterGrid = CreateCaptionGrid("YAZICI SEÇİMİ", 3, 0.5, 6.2);
            PickerBluetoothPrinterList = AddPicker(bluetoothPrinterGrid, "Yazıcı Seçimi");
            btnBluetoothPrint = CreateButton("Yazdır", btnBluetoothPrint_Clicked);

            stackBluetoothPrinter = new StackLayout { Orientation = StackOrientation.Vertical };
            stackBluetoothPrinter.Children.Add(CreateFramedRow(bluetoothDesignGrid, new Thickness(10, 18, 10, 18)));
            stackBluetoothPrinter.Children.Add(CreateFramedRow(bluetoothPrinterGrid, new Thickness(10, 18, 10, 18)));
            stackBluetoothPrinter.Children.Add(CreateButtonRow(btnBluetoothPrint));

            var mailDesignGrid = CreateCaptionGrid("DİZAYN DOSYASI", 3, 0.5, 6.2);
            PickerMailDesignList = AddPicker(mailDesignGrid, "Form Dizayn Seçimi");
            var emailGrid = CreateCaptionGrid("E-MAIL ADRESİ", 3, 0.5, 6.5);
            txtEmailAddress = AddMailEntry(emailGrid);
            var infoEmailGrid = CreateCaptionGrid("BİLGİLENDİRME E-MAİL", 3, 0.5, 5, 1.5);
            txtInfoEmailAddress = AddMailEntry(infoEmailGrid);
            rbInfoEmail = new Switch { IsToggled = false, HorizontalOptions = LayoutOptions.End };
            Grid.SetColumn(rbInfoEmail, 3);
            infoEmailGrid.Children.Add(rbInfoEmail);
            btnSendEmail = CreateButton("Gönder", btnSendEmail_Clicked);

            stackEmail = new StackLayout { Orientation = StackOrientation.Vertical };
            stackEmail.Children.Add(CreateFramedRow(mailDesignGrid, new Thickness(10, 18, 10, 18)));
            stackEmail.Children.Add(CreateFramedRow(emailGrid, new Thickness(10, 10, 10, 10)));
            stackEmail.Children.Add(CreateFramedRow(infoEmailGrid, new Thickness(10, 10, 10, 10)));
            stackEmail.Children.Add(CreateButtonRow(btnSendEmail));

            var sections = new StackLayout();
            sections.Children.Add(stackLocalPrinter);
            sections.Children.Add(stackBluetoothPrinter);
            sections.Children.Add(stackEmail);

            var body = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(body, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(body, new Rectangle(0, 0, 1, 1));
            body.Children.Add(header);
            body.Children.Add(new ScrollView { Content = sections });

            indicator = new SfBusyIndicator { Style = GetStyle("stlIndicator") };
            AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(indicator, new Rectangle(0.5, 0.5, -1, -1));

            var root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(body);
            root.Children.Add(indicator);
            Content = root;
        }

        /// <summary>
        /// Throws if the key is missing from the application resources, so every style name used
        /// here must exist there.
        /// </summary>
        private static Style GetStyle(string key)
        {
            return (Style)Application.Current.Resources[key];
        }

        /// <summary>
        /// Gives the size only on iOS and Android, for example 45 for the stepper height, and 0 on
        /// any other platform.
        /// </summary>
        private static double PhoneSize(double value)
        {
            return (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android) ? value : 0d;
        }

        /// <summary>
        /// Adds one star column per width, then puts the caption in column 0 and a colon in column
        /// 1. Callers place their control in column 2, so at least three widths are needed.
        /// </summary>
        private static Grid CreateCaptionGrid(string caption, params double[] starWidths)
        {
            var grid = new Grid();
            foreach (var width in starWidths)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });
            }
            var captionLabel = new Label { Text = caption, Style = GetStyle("stlLeftLabelMicro") };
            Grid.SetColumn(captionLabel, 0);
            grid.Children.Add(captionLabel);
            var separatorLabel = new Label { Text = ":", Style = GetStyle("stlLeftLabelMicro") };
            Grid.SetColumn(separatorLabel, 1);
            grid.Children.Add(separatorLabel);
            return grid;
        }

        /// <summary>
        /// Places the picker in the third column of a grid from CreateCaptionGrid and returns it so
        /// the caller can keep a field reference.
        /// </summary>
        private static Picker AddPicker(Grid grid, string title)
        {
            var picker = new Picker { Title = title, Style = GetStyle("stlPickerMicro") };
            Grid.SetColumn(picker, 2);
            grid.Children.Add(picker);
            return picker;
        }

        /// <summary>
        /// Creates an empty email entry in column 2. The Text starts as "" so the Split(';') calls
        /// in the email handler have a string to split.
        /// </summary>
        private static mEntry AddMailEntry(Grid grid)
        {
            var entry = new mEntry
            {
                Text = "",
                Style = GetStyle("stlEntryMicro"),
                Placeholder = "E-Mail Adresi.",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(entry, 2);
            grid.Children.Add(entry);
            return entry;
        }

        /// <summary>
        /// Wraps content in a styled Frame with the given inner padding, inside a row padded 10 on
        /// the left and right.
        /// </summary>
        private static StackLayout CreateFramedRow(View content, Thickness framePadding)
        {
            var frame = new Frame { Style = GetStyle("stlFrame"), Padding = framePadding, Content = content };
            var row = new StackLayout { Padding = new Thickness(10, 0, 10, 0) };
            row.Children.Add(frame);
            return row;
        }

        /// <summary>
        /// The 25-unit top padding separates each action button from the rows above it.
        /// </summary>
        private static StackLayout CreateButtonRow(Button button)
        {
            var row = new StackLayout { Padding = new Thickness(10, 25, 10, 0) };
            row.Children.Add(button);
            return row;
        }

        private static Button CreateButton(string text, EventHandler clicked)
        {
            var button = new Button { Text = text, Style = GetStyle("stlButtonMicro") };
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// Width and height come from PhoneSize, so they are 40 and 45 on phones and 0 elsewhere.
        /// </summary>
        private static Button CreateStepperButton(string text, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                Style = GetStyle("stlButtonMicro"),
                HeightRequest = PhoneSize(45d),
                WidthRequest = PhoneSize(40d)
            };
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// Index 1 shows only the Bluetooth section and index 2 only the email section. Every other
        /// index, including 0 and -1 when nothing is selected, shows the network section. The send
        /// button is toggled along with its own section.
        /// </summary>
        private void SegPrinterType_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            if(((Syncfusion.XForms.Buttons.SfSegmentedControl)sender).SelectedIndex == 1)
            {
                btnSendEmail.IsVisible = false;
                stackLocalPrinter.IsVisible = false;
                stackBluetoothPrinter.IsVisible = true;
                stackEmail.IsVisible = false;
            }
            else if (((Syncfusion.XForms.Buttons.SfSegmentedControl)sender).SelectedIndex == 2)
            {
                btnSendEmail.IsVisible = true;
                stackLocalPrinter.IsVisible = false;
                stackBluetoothPrinter.IsVisible = false;
                stackEmail.IsVisible = true;
            }
            else
            {
                stackLocalPrinter.IsVisible = true;
                stackBluetoothPrinter.IsVisible = false;
                stackEmail.IsVisible = false;
                btnSendEmail.IsVisible = false;
            }
        }

        /// <summary>
        /// The count lives in the shared Constants field, not in the entry text, and never drops
        /// below 1. From 2 a click gives 1; at 1 nothing changes.
        /// </summary>
        private void btnStepperMinus_Clicked(object sender, EventArgs e)
        {
            if(Constants.STATUSBAR__PRINT_COUNT > 1)
            {
                Constants.STATUSBAR__PRINT_COUNT -= 1;
                txtPrinterCount.Text = Constants.STATUSBAR__PRINT_COUNT.ToString();
            }
        }

        /// <summary>
        /// There is no upper bound, and the entry text is overwritten from the shared counter, so a
        /// typed value is replaced on the next click.
        /// </summary>
        private void btnStepperPlus_Clicked(object sender, EventArgs e)
        {
            Constants.STATUSBAR__PRINT_COUNT += 1;
            txtPrinterCount.Text = Constants.STATUSBAR__PRINT_COUNT.ToString();
        }

        /// <summary>
        /// Needs a design, plus either a network printer in the picker or a selected Bluetooth
        /// printer. Index 0 prints each collection over the network. When a selected brand
        /// template's size contains "58", it first tries PrintHandler.BluetoothPrint and falls back
        /// to the network only if that does not return true. Index 1 uses this page's Bluetooth
        /// path. Any other index shows a notice and stops before printing.
        /// </summary>
        private async void btnLocalPrint_Clicked(object sender, EventArgs e)
        {
            if(PickerLocalDesignList.SelectedItem == null || (PickerLocalPrinterList.SelectedItem == null && DependencyService.Get<IBluetoothService>(DependencyFetchTarget.GlobalInstance).GetSelectedPrinter() == null))
            {
                await UserDialogs.Instance.AlertAsync("Lütfen Tüm Alanları Boş Bırakmayınız.");
                return;
            }
            // Looks only at selected templates whose PrintSize text contains "58"; null means no
            // such template, which sends index 0 straight to network printing.
            var checkPageSize = CTemplateService.BrandTemplatesBySelected.FirstOrDefault(w => w.Selected == true && w.PrintSize.Contains("58"));
            try
            {
                if (indicator.IsVisible == false)
                    indicator.IsVisible = true;
                if (SegPrinterType.SelectedIndex == 0)
                {
                    if(checkPageSize == null)
                    {
                        foreach (var item in CCollectionProcessesService.Collection)
                        {
                            await LocalNetworkPrint(item);
                        }
                    }
                    else
                    {
                        foreach (var item in CCollectionProcessesService.Collection)
                        {
                            var isset = await PrintHandler.BluetoothPrint(item.CompanyKey, item.CollectionKey, true);
                            if (isset != true)
                            {
                                await LocalNetworkPrint(item);
                            }
                        }
                    }
                }
                else if (SegPrinterType.SelectedIndex == 1)
                {
                    foreach (var item in CCollectionProcessesService.Collection)
                    {
                        await BluetoothPrint(item.CompanyKey, item.CollectionKey, true);
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Önizleme Özelliği Henüz Hazır Değil Yanlızca Email Yazdır Seçeneği Kullanılabilir.");
                    return;
                }
                // Reached only after every collection item has been handled; the page then alerts
                // success and navigates back.
                if (indicator.IsVisible == true)
                    indicator.IsVisible = false;
                await UserDialogs.Instance.AlertAsync(Utility.PrintSuccessMessage);
                await NavigationService.GoBackAsync();
            }
            catch (Exception exc)
            {
                // The exception is logged first; the generic error alert is shown only when
                // Utility.CheckExceptionType returns false.
                CLogService.Write("PrintCollection > btnLocalPrint_Clicked ", exc.Message, exc);
                indicator.IsVisible = false;
                var confirmDelete = Utility.CheckExceptionType(exc);
                if (confirmDelete == false)
                {
                    await UserDialogs.Instance.AlertAsync(Utility.ExceptionMessage);
                    return;
                }
            }
        }
        /// <summary>
        /// Prints one collection item to the network printer chosen in the picker. When the
        /// selected "58" printer and the selected template differ in PrintSize or OutputType, the
        /// user can cancel, or pick which side's settings are written to the shared Constants. If
        /// no "58" printer is selected, no comparison is made.
        /// </summary>
        private async Task LocalNetworkPrint(CCollectionModel item)
        {
            if (PickerLocalPrinterList.SelectedItem == null)
            {
                await UserDialogs.Instance.AlertAsync("Lütfen Tüm Alanları Boş Bırakmayınız.");
                return;
            }
            // Unlike the caller, this looks at the printer list from CPrintService, not at the
            // templates.
            var checkPageSize = CPrintService.GetPrinter().FirstOrDefault(w => w.Selected == true && w.PrintSize.Contains("58"));
            var checkTemplate = CTemplateService.BrandTemplatesBySelected.FirstOrDefault(w => w.Selected == true);
            if (checkTemplate == null)
            {
                await UserDialogs.Instance.AlertAsync("Seçilmiş yazıcınız yapılandırılmamış lütfen ayarlar menüsünden Yazıcı ayarlarını yapınız!.");
                return;
            }
            else if (checkTemplate != null && checkPageSize != null && (checkTemplate.PrintSize != checkPageSize.PrintSize || checkTemplate.OutputType != checkPageSize.OutputType))
            {
                var confirmResult = await UserDialogs.Instance.ConfirmAsync($"Uyarı!\nSeçmiş olduğunuz printer ayarları yazdırılacak dizayn şablonunun ayarlarıyla uyuşmuyor.\nŞuanki printer ayarlarınız kullanılacaktır!\nŞablon|\nPage size : {checkTemplate.PrintSize} \nOutput Type : {checkTemplate.OutputType}\nYazıcı|\nPage size : {checkPageSize.PrintSize}\nOutput Type : {checkPageSize.OutputType} \nDevam etmek istiyor musunuz?", "Hata", "Devam", "Vazgeç");
                if (confirmResult == true)
                {
                    // A true answer applies the template values; false applies the printer values.
                    // Both are stored globally and later steps read them.
                    var confirm = await UserDialogs.Instance.ConfirmAsync("Hangisini kullanmak istiyorsunuz?", "", "Şablon", "Printer");
                    if (confirm == true)
                    {
                        Constants.STATUSBAR__PRINT_OUTPUT_TYPE = checkTemplate.OutputType;
                        Constants.STATUSBAR__PRINT_SIZE = checkTemplate.PrintSize;
                    }
                    else
                    {
                        Constants.STATUSBAR__PRINT_OUTPUT_TYPE = checkPageSize.OutputType;
                        Constants.STATUSBAR__PRINT_SIZE = checkPageSize.PrintSize;
                    }
                }
                else
                    return;
            }
            // A null document ends this item silently; the caller still continues with its next
            // item.
            var result = await PrintHandler.GetCollectionBaseDocument(item.CompanyKey, item.CollectionKey, true);
            if (result == null)
                return;
            result.PrinterType = "Network";
            var ipaddress = ((CNetworkPrinterModel)PickerLocalPrinterList.SelectedItem).IpAddress;
            var port = ((CNetworkPrinterModel)PickerLocalPrinterList.SelectedItem).Port;

            // A non-empty login key with internet access sends the job to the server. Otherwise
            // the device prints directly.
            if (Preferences.Get(MAuthentication.LoginKey, "") != "" && Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Port falls back to the service default when empty or negative. For example, ""
                // uses the default and "1234" sends 1234, while "0" is not negative and is sent as
                // 0. Convert.ToInt32 throws on non-numeric text, and the caller's catch handles
                // it. Output type 2 sends "rowbased" instead of the printer key.
                var data = new StringContent(JsonConvert.SerializeObject(new
                {
                    Mode = "Print",
                    IpAddress = ipaddress,
                    Port = (string.IsNullOrEmpty(port) || Convert.ToInt32(port) < 0) ? DependencyService.Get<INetworkService>(DependencyFetchTarget.GlobalInstance).NetworkPrinterPort : Convert.ToInt32(port),
                    CompanyKey = result.Base.CCOMPDEF,
                    InvoiceKey = result.Base.CCOLLECTION,
                    PrinterKey = (int)Constants.STATUSBAR__PRINT_OUTPUT_TYPE == 2 ? "rowbased" : ((CNetworkPrinterModel)PickerLocalPrinterList.SelectedItem).PrinterKey,
                    Data = result
                }), Encoding.UTF8, "application/json");
                var httpClient = DependencyService.Get<INetworkService>(DependencyFetchTarget.GlobalInstance).GetHttpClient();
                var databaseResponse = await httpClient.PostAsync($"{MAuthentication.BaseUrl}api/Print/CollectionPrint", data);
                var content = await databaseResponse.Content.ReadAsStringAsync();
                // A failed HTTP status, a null body or Success false all count as failure. The
                // server's message is preferred, and a connection message is shown when there is
                // none.
                CApiResult? apiResult = JsonConvert.DeserializeObject<CApiResult?>(content);
                if (!databaseResponse.IsSuccessStatusCode || apiResult == null || apiResult.Success == false)
                {
                    if (indicator.IsVisible == true)
                        indicator.IsVisible = false;
                    await UserDialogs.Instance.AlertAsync(apiResult?.Message ?? "Bağlantı hatası! Internet bağlantınızı kontrol edip tekrar deneyiniz!");
                    return;
                }
            }
            else
            {
                // Direct printing happens only with an address and a positive port; otherwise
                // nothing is sent and no message is shown.
                if (!string.IsNullOrEmpty(ipaddress) && !string.IsNullOrEmpty(port) && Convert.ToInt32(port) > 0)
                {
                    var printType = (int)Constants.STATUSBAR__PRINT_OUTPUT_TYPE == 2 ? "rowbased" : ((CNetworkPrinterModel)PickerLocalPrinterList.SelectedItem).PrinterKey;
                    DependencyService.Get<INetworkService>(DependencyFetchTarget.GlobalInstance).PrintDocument(ipaddress, Convert.ToInt32(port), result, printType);
                }
            }
        }
        /// <summary>
        /// Renders the collection as PNG bytes and sends them to the selected Bluetooth printer.
        /// With no printer selected it uses the service's Print overload without a printer. When
        /// isCLose is true and a printer is selected (checked again after printing), it waits 500
        /// ms and disconnects. The Print call is not awaited, so the delay is the only gap before
        /// Disconnect.
        /// </summary>
        private async Task BluetoothPrint(string companyKey, string collectionKey, bool isCLose)
        {
            var result = await PrintHandler.GetCollectionBaseDocument(companyKey, collectionKey, true);
            if (result == null)
                return;
            result.PrinterType = "Bluetooth";

            var checkSelectedPrinter = DependencyService.Get<IBluetoothService>(DependencyFetchTarget.GlobalInstance).GetSelectedPrinter();

            var bytes = await PrintHandler.GenerateCollectionImageByte(result, MPhotoType.Png);

            // Empty or null image bytes stop the job with an alert, and no connection is opened.
            if (bytes == null || bytes.Length <= 0)
            {
                await UserDialogs.Instance.AlertAsync("Belge verisi oluşturulamadı! Lütfen internet bağlantınızı kontrol edip tekrar deneyiniz.");
                return;
            }
            else if (checkSelectedPrinter != null)
            {
                DependencyService.Get<IBluetoothService>(DependencyFetchTarget.GlobalInstance).Print(bytes, checkSelectedPrinter);
            }
            else
            {
                DependencyService.Get<IBluetoothService>(DependencyFetchTarget.GlobalInstance).Print(bytes);
            }
            if (isCLose == true && (checkSelectedPrinter != null || DependencyService.Get<IBluetoothService>(DependencyFetchTarget.GlobalInstance).GetSelectedPrinter() != null))
            {
                await Task.Delay(500);
                await DependencyService.Get<IBluetoothService>(DependencyFetchTarget.GlobalInstance).Disconnect();
            }
            return;
        }
        /// <summary>
        /// Requires a design and at least one address field, and asks the user to accept the credit
        /// notice. It needs a selected template and checks each filled field with
        /// RecipientListCheckAndReturn. It then asks once per collection item before sending, so
        /// declining skips only that item. Addresses that fail to receive mail can be retried by
        /// SMS.
        /// </summary>
        private async void btnSendEmail_Clicked(object sender, EventArgs e)
        {
            if(PickerMailDesignList.SelectedItem == null)
            {
                await UserDialogs.Instance.AlertAsync("Lütfen Dizayn Seçimi Yapınız.");
                return;
            }
            else if((string.IsNullOrEmpty(txtEmailAddress.Text) && string.IsNullOrEmpty(txtInfoEmailAddress.Text)))
            {
                await UserDialogs.Instance.AlertAsync("Lütfen En Az Bir Email Adresi Tanımlayın.");
                return;
            }
            try
            {
                if (indicator.IsVisible == false)
                    indicator.IsVisible = true;
                var msg = "Uyarı! Kontör işlemleri mağaza 7/24 açık olsa da 09:00 -20:00 saatleri arasında gerçekleşebilmektedir.\nEmail gönderimlerinde yakın zamanlı 24 saatlik kontör kontrolü yapılmaktadır. En son saat 20:00 de yapılan kontrol sonrası gönderilen emaillere 09:00 dan sonra bakiye aktarımı gerçekleşecektir.";
                // The indicator is hidden while the confirmation dialog is open and shown again
                // once the user agrees.
                if (indicator.IsVisible == true)
                    indicator.IsVisible = false;
                var confirm = await UserDialogs.Instance.ConfirmAsync(msg, "", "Rica Ediyorum", "İstemiyorum");
                if (confirm == false)
                    return;
                if (indicator.IsVisible == false)
                    indicator.IsVisible = true;
                var checkTemplate = CTemplateService.BrandTemplatesBySelected.FirstOrDefault(w => w.Selected == true);
                if (checkTemplate == null)
                {
                    await UserDialogs.Instance.AlertAsync("Seçilmiş yazıcınız yapılandırılmamış lütfen ayarlar menüsünden Yazıcı ayarlarını yapınız!.");
                    return;
                }

                // Item1 false means at least one address in the semicolon-separated field failed
                // validation; each field has its own message.
                if (!string.IsNullOrEmpty(txtEmailAddress.Text))
                {
                    var filerItems = DependencyService.Get<IValidationService>(DependencyFetchTarget.GlobalInstance).RecipientListCheckAndReturn(txtEmailAddress.Text);
                    if (filerItems.Item1 == false)
                    {
                        await UserDialogs.Instance.AlertAsync("Birinci email alanına girilen email adresleri tanımsız formata sahip geçersiz email adresleri içeriyor! Lütfen kontrol edip tekrardan deneyiniz!");
                        return;
                    }
                }
                if (!string.IsNullOrEmpty(txtInfoEmailAddress.Text))
                {
                    var filerInfoItems = DependencyService.Get<IValidationService>(DependencyFetchTarget.GlobalInstance).RecipientListCheckAndReturn(txtInfoEmailAddress.Text);
                    if (filerInfoItems.Item1 == false)
                    {
                        await UserDialogs.Instance.AlertAsync("İkinci email alanına girilen email adresleri tanımsız formata sahip geçersiz email adresleri içeriyor! Lütfen kontrol edip tekrardan deneyiniz!");
                        return;
                    }
                }
                foreach (var invoice in CCollectionProcessesService.Collection)
                {
                    var result = await PrintHandler.GetCollectionBaseDocument(invoice.CompanyKey, invoice.CollectionKey, true);
                    // A null document returns from the whole handler, so later collection items
                    // are not emailed and no success alert appears.
                    if (result == null)
                        return;
                    var content = await PrintHandler.GetCollectionTextContent(result, MContentType.HTML);
                    if (string.IsNullOrEmpty(content) == true)
                    {
                        await UserDialogs.Instance.AlertAsync("Email içeriği oluşturulamadı! Internet bağlantınızı kontrol edip tekrar deneyiniz.Sorun Devam Eder İse Teknik Destek Birimimiz Sizlere Yardımcı Olacaktır.");
                        return;
                    }

                    var cont = await UserDialogs.Instance.PromptAsync(new PromptConfig
                    {
                        Message = $"{invoice.CollectionKey} nolu belge için email gönderimi fiyat çekimi tutarı 0.06 TL + KDV Bakiyeniz yeterli olmadığında hiç bir email gönderilmeyecek! Devam etmek istiyor musunuz?",
                        OkText = "Devam",
                        CancelText = "Vazgeç",
                        Title = "Uyarı!",
                        InputType = InputType.Default,
                    });

                    if (cont.Ok == false)
                        continue;

                    var mailSended = await EmailHelper.CheckSendEmailForMarketInvoice(invoice.CompanyKey, invoice.CollectionKey, content, txtEmailAddress.Text.Split(';').ToList(), txtInfoEmailAddress.Text.Split(';').ToList());
                    // Each ReturnValue entry is a failed recipient: the Value text is listed in
                    // the SMS offer, and the Keys are joined with ';' as SMS targets.
                    if (mailSended.ReturnValue != null && mailSended.ReturnValue.Count > 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.AppendLine("Başarısızlar Bunun İçin SMS Fırsatı Tanınacak Ve Tekrar Sms İle Gönderilecekler Fiyat Çekimi 0.06 TL + KDV");
                        foreach (var item in mailSended.ReturnValue)
                        {
                            builder.AppendLine(item.Value);
                        }
                        var smsConfirmResult = await UserDialogs.Instance.ConfirmAsync(builder.ToString(), null, "Gönder", "İstemiyorum");
                        if (smsConfirmResult != true)
                            continue;

                        // The SMS body is built separately with the SMS content type, not taken
                        // from the HTML mail content.
                        DependencyService.Get<ISMSService>(DependencyFetchTarget.GlobalInstance).SendSMS(string.Join(";", mailSended.ReturnValue.Select(s => s.Key).ToList()), await PrintHandler.GetCollectionTextContent(result, MContentType.SMS));
                    }
                }
                await UserDialogs.Instance.AlertAsync(Utility.PrintSuccessMessage);
                if (indicator.IsVisible == true)
                    indicator.IsVisible = false;
            }
            catch (Exception exc)
            {
                CLogService.Write("PrintCollection > btnSendEmail_Clicked ", exc.Message, exc);
                indicator.IsVisible = false;
                var confirmDelete = Utility.CheckExceptionType(exc);
                if (confirmDelete == false)
                {
                    await UserDialogs.Instance.AlertAsync(Utility.ExceptionMessage);
                    return;
                }
            }
        }
        /// <summary>
        /// Shares each collection as a PDF built from the design chosen in the network section's
        /// design picker. A popup indicator stays open during the work. It is closed on success,
        /// when no template is selected, and in the catch block.
        /// </summary>
        private async void btnShareDocument_Clicked(object sender, EventArgs e)
        {
            if (PickerLocalDesignList.SelectedItem == null)
            {
                await UserDialogs.Instance.AlertAsync("Lütfen Tüm Alanları Boş Bırakmayınız.");
                return;
            }
            try
            {
                var popup = new CIndicatorPopupPage();
                await this.Navigation.PushPopupAsync(popup);
                if (indicator.IsVisible == false)
                    indicator.IsVisible = true;
                var checkTemplate = CTemplateService.BrandTemplatesBySelected.FirstOrDefault(w => w.Selected == true);
                if (checkTemplate == null)
                {
                    await this.Navigation.PopAllPopupAsync();
                    await UserDialogs.Instance.AlertAsync("Seçilmiş yazıcınız yapılandırılmamış lütfen ayarlar menüsünden Yazıcı ayarlarını yapınız!.");
                    return;
                }
                foreach (var item in CCollectionProcessesService.Collection)
                {
                    var result = await PrintHandler.GetCollectionBaseDocument(item.CompanyKey, item.CollectionKey, true);
                    if (result == null)
                        return;
                    // Marked as Network because the PDF is drawn from the network design's format
                    // list.
                    result.PrinterType = "Network";
                    await GeneratePDFAndShared(result);
                }
                await this.Navigation.PopAllPopupAsync();
                if (indicator.IsVisible == true)
                    indicator.IsVisible = false;
                await UserDialogs.Instance.AlertAsync(Utility.PrintSuccessMessage);
            }
            catch (Exception exc)
            {
                CLogService.Write("PrintCollection > btnShareDocument_Clicked ", exc.Message, exc);
                await this.Navigation.PopAllPopupAsync();
                indicator.IsVisible = false;
                var confirmDelete = Utility.CheckExceptionType(exc);
                if (confirmDelete == false)
                {
                    await UserDialogs.Instance.AlertAsync(Utility.ExceptionMessage);
                    return;
                }
            }
        }
        /// <summary>
        /// Builds the PDF on a worker thread with one landscape page and hands the bytes to
        /// SaveAndView.Save. Every layout is drawn at (0,0) on that same page. The file name is
        /// fixed, so each item's PDF is saved under the same name as the previous one.
        /// </summary>
        private async Task GeneratePDFAndShared(CPrintDataModel result)
        {
            await Task.Run(async () =>
            {
                PdfDocument document = new PdfDocument();
                document.PageSettings.Orientation = PdfPageOrientation.Landscape;
                PdfPage page = document.Pages.Add();
                // Each format entry chooses its drawing path. A standard entry without CountBreak
                // draws once. A standard entry with CountBreak draws RCNT times at the same
                // origin, for example 3 draws when RCNT is 3. A non-standard entry builds a
                // dynamic column table from its rows.
                foreach (var item in ((CNetworkPrinterModel)PickerLocalDesignList.SelectedItem).DataFormatList)
                {
                    if (item.Standart && item.CountBreak == false)
                    {
                        item.Layout = await item.Layout.SetData(result, null, item.PrintType);
                        PdfLayoutResult layout = item.Layout.Draw(page, new PointF(0, 0));
                    }
                    else if (item.Standart && item.CountBreak == true)
                    {
                        item.Layout = await item.Layout.SetData(result, null, item.PrintType);
                        for (int i = 0; i < result.Invoice.RCNT; i++)
                        {
                            PdfLayoutResult layout = item.Layout.Draw(page, new PointF(0, 0));
                        }
                    }
                    else if (!item.Standart)
                    {
                        item.Layout = await PrintHandler.SetDynamicColumnTable(item.DynamicRows, result, item.PrintType);
                        PdfLayoutResult layout = item.Layout.Draw(page, new PointF(0, 0));
                    }
                }
                string fileName;
                // UWP receives a bare file name; other platforms get a full path under the app
                // data directory, which is created first if it does not exist.
                if (Device.RuntimePlatform == Device.UWP)
                {
                    fileName = $"DocumentPrinter.pdf";
                }
                else
                {
                    var dir = FileSystem.AppDataDirectory;
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    fileName = $"{dir}/DocumentPrinter.pdf";
                }
                // The document is saved into memory and closed before the stream is passed on, so
                // SaveAndView works only with the stream.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                document.Save(stream);
                document.Close(true);
                await SaveAndView.Save(fileName, "application/pdf", stream);
            });
        }
    }
}
