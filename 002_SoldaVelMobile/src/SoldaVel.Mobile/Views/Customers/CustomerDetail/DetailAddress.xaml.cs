/*
 * A Xamarin.Forms page that lists a customer's addresses and lets the user call or text the phone
 * and fax numbers, open the stored coordinates in the maps app, and replace those coordinates with
 * the device's current location, sent to the server. The constructor merges each entry's address
 * parts into ADDR1, drops entries without a client code and binds the list. OnAppearing and
 * pull-to-refresh copy that same in-memory list into the ListView. Each cell's Appearing handler
 * reveals only the rows whose fields have text. The isPageClosed flag, set by OnAppearing and
 * OnDisappearing, is checked before messages shown after an await, so none appear once the page
 * has left the screen.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailAddress : mCntPage
    {
        /// <summary>
        /// False between OnAppearing and OnDisappearing; the async tap handlers read it after their
        /// awaits before calling sData.ShortMessage.
        /// </summary>
        bool isPageClosed;
        eAuthorization _Auth;
        eGeneralSettings _General;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so the constructor's edits and removals also
        /// change the list and objects the caller passed in.
        /// </summary>
        IList<eCustomerAddress> _AddressList;

        public DetailAddress(List<eCustomerAddress> AddressList)
        {
            _Auth = sData.ActiveUser.AuthorizationDetail;
            _General = sData.ActiveUser.GeneralSettings;

            _AddressList = new System.Collections.ObjectModel.ObservableCollection<eCustomerAddress>();
            _AddressList = AddressList;
            this.Icon = "communicationCustomer.png";
            InitializeComponent();

            if (_AddressList != null && AddressList.Count > 0)
            {
                for (int i = 0; i < AddressList.Count; i++)
                {
                    // Overwrites ADDR1 with the four parts joined by two spaces, e.g. "Main St",
                    // "No 5", "Ankara", "Cankaya" becomes "Main St  No 5  Ankara  Cankaya"; null
                    // parts concatenate as empty, so an entry with all four null gets six spaces,
                    // which viewCustomerAddress_Appearing treats as blank. This runs before the
                    // client code check, so removed entries are modified too.
                    AddressList[i].ADDR1 = AddressList[i].ADDR1 + "  " + AddressList[i].ADDR2 + "  " + AddressList[i].CITY + "  " + AddressList[i].TOWN;
                    if (String.IsNullOrWhiteSpace(AddressList[i].CLIENTCODE))
                    {
                        AddressList.RemoveAt(i);
                        // Stepping back after RemoveAt makes the loop's increment revisit the same
                        // index, which now holds the following element; e.g. in three entries with
                        // index 1 lacking a code, index 1 is checked again and now holds the
                        // former third entry.
                        i--;
                    }
                }
            }
            BindingContext = _AddressList;
            sData.hideIndicator(indicator);
        }

        protected override void OnAppearing()
        {
            if (_AddressList != null && _AddressList.Count > 0)
                lstCustomerAddress.ItemsSource = _AddressList.ToList();
            isPageClosed = false;
            sData.hideIndicator(indicator);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            isPageClosed = true;
            base.OnDisappearing();
        }

        private void lstCustomerAddress_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection leaves no row highlighted, so tapping the same row again
            // raises ItemSelected again.
            lstCustomerAddress.SelectedItem = null;

        }

        private void viewCustomerAddress_Appearing(object sender, EventArgs e)
        {
            // The handler must be attached to a ViewCell's Appearing event; the cast throws for
            // any other sender.
            ViewCell viewCell = (ViewCell)sender;
            eCustomerAddress item = viewCell.BindingContext as eCustomerAddress;

            // Rows are only ever made visible here, never hidden, for each of ADDR1, TELNRS1,
            // TELNRS2 and FAXNR that holds non-whitespace text.
            if (item != null)
            {
                if (!String.IsNullOrWhiteSpace(item.ADDR1))
                {
                    var stackAddr1 = (StackLayout)viewCell.FindByName<StackLayout>("stackAddr1");
                    if (stackAddr1 != null) stackAddr1.IsVisible = true;
                }
                if (!String.IsNullOrWhiteSpace(item.TELNRS1))
                {
                    var stackTel1 = (StackLayout)viewCell.FindByName<StackLayout>("stackTel1");
                    if (stackTel1 != null) stackTel1.IsVisible = true;
                }
                if (!String.IsNullOrWhiteSpace(item.TELNRS2))
                {
                    var stackTel2 = (StackLayout)viewCell.FindByName<StackLayout>("stackTel2");
                    if (stackTel2 != null) stackTel2.IsVisible = true;
                }
                if (!String.IsNullOrWhiteSpace(item.FAXNR))
                {
                    var stackFax1 = (StackLayout)viewCell.FindByName<StackLayout>("stackFax1");
                    if (stackFax1 != null) stackFax1.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// The sender must be a Frame bound to an eCustomerAddress; the action sheet's result is
        /// the chosen button text, and cancelling returns "Vazgeç" or null, which both fall to the
        /// default case.
        /// </summary>
        private async void TapTel1_Tapped(object sender, EventArgs e)
        {
            Frame _frame = (Frame)sender;
            var item = _frame.BindingContext as eCustomerAddress;
            if (item != null && !String.IsNullOrWhiteSpace(item.TELNRS1))
            {
                switch (await DisplayActionSheet("Seçim", "Vazgeç", null, "Ara", "Mesaj Gönder"))
                {
                    case "Ara":
                        try
                        {
                            PhoneDialer.Open(item.TELNRS1);
                        }
                        catch (Exception)
                        {
                            // Other error has occurred.
                        }
                        break;
                    case "Mesaj Gönder":
                        try
                        {
                            await Sms.ComposeAsync(new SmsMessage("", new[] { item.TELNRS1 }));

                        }
                        catch (Exception)
                        {
                            // Other error has occurred.
                        }
                        break;


                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same flow as TapTel1_Tapped, but for TELNRS2.
        /// </summary>
        private async void TapTel2_Tapped(object sender, EventArgs e)
        {
            Frame _frame = (Frame)sender;
            var item = _frame.BindingContext as eCustomerAddress;
            if (item != null && !String.IsNullOrWhiteSpace(item.TELNRS2))
            {
                switch (await DisplayActionSheet("Seçim", "Vazgeç", null, "Ara", "Mesaj Gönder"))
                {
                    case "Ara":
                        try
                        {
                            PhoneDialer.Open(item.TELNRS2);
                        }
                        catch (Exception)
                        {
                            // Other error has occurred.
                        }
                        break;
                    case "Mesaj Gönder":
                        try
                        {
                            await Sms.ComposeAsync(new SmsMessage("", new[] { item.TELNRS2 }));

                        }
                        catch (Exception)
                        {
                            // Other error has occurred.
                        }
                        break;


                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Same flow as TapTel1_Tapped, but for FAXNR, offering both dialing and an SMS to the fax
        /// number.
        /// </summary>
        private async void TapFax_Tapped(object sender, EventArgs e)
        {
            Frame _frame = (Frame)sender;
            var item = _frame.BindingContext as eCustomerAddress;
            if (item != null && !String.IsNullOrWhiteSpace(item.FAXNR))
            {
                switch (await DisplayActionSheet("Seçim", "Vazgeç", null, "Ara", "Mesaj Gönder"))
                {
                    case "Ara":
                        try
                        {
                            PhoneDialer.Open(item.FAXNR);
                        }
                        catch (Exception)
                        {
                            // Other error has occurred.
                        }
                        break;
                    case "Mesaj Gönder":
                        try
                        {
                            await Sms.ComposeAsync(new SmsMessage("", new[] { item.FAXNR }));

                        }
                        catch (Exception)
                        {
                            // Other error has occurred.
                        }
                        break;


                    default:
                        break;
                }
            }
        }
        private async void TapGps_Tapped(object sender, EventArgs e)
        {
            // The sender must be an Image bound to an eCustomerAddress.
            var item = ((Image)sender).BindingContext as eCustomerAddress;

            if (item != null)
            {
                if (!String.IsNullOrWhiteSpace(item.LONGITUDE) && !String.IsNullOrWhiteSpace(item.LATITUTE))
                {
                    try
                    {
                        // Parsed with sData.numberFormat, the same format TapGpsUpdate_Tapped uses
                        // when it stores coordinates; a parse failure lands in the catch and shows
                        // the same message as missing coordinates.
                        double _Latitute = Convert.ToDouble(item.LATITUTE, sData.numberFormat);
                        double _Longtitude = Convert.ToDouble(item.LONGITUDE, sData.numberFormat);
                        Location location = new Location(_Latitute, _Longtitude);
                        // NavigationMode.None opens the map at the point without starting route
                        // guidance.
                        MapLaunchOptions options = new MapLaunchOptions { NavigationMode = NavigationMode.None };
                        await Map.OpenAsync(location, options);
                    }
                    catch (Exception)
                    {
                        if (!isPageClosed)
                            sData.ShortMessage("Müşteri konum bilgileri tanımlanmamış.");
                    }

                }
                else { if (!isPageClosed) sData.ShortMessage("Müşteri konum bilgileri tanımlanmamış."); }
            }
        }

        /// <summary>
        /// Checks server connectivity, asks for confirmation and location permission, reads the
        /// current location, writes it into the item and the cell's labels, then sends it to the
        /// server and shows the server's message.
        /// </summary>
        private async void TapGpsUpdate_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);
            // The indicator is shown only while connectivity is checked and is hidden again before
            // the confirmation dialog.
            if (!await sData.isServerConnected())
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Bu işlem sunucu bağlantısı gerektiriyor.");
                return;
            }
            sData.hideIndicator(indicator);

            Image _image = (Image)sender;
            var item = _image.BindingContext as eCustomerAddress;

            if (item != null)
            {
                if (await DisplayAlert("Uyarı", "Müşteri konum bilgileri güncellenecektir. Emin misiniz ?", "Güncelle", "Vazgeç"))
                {
                    sData.showIndicator(indicator);
                    try
                    {
                        var permission = await CheckPermission.Check(new Permissions.LocationWhenInUse());
                        // When permission is not granted, nothing is shown and control falls
                        // through to the final hideIndicator.
                        if (permission == PermissionStatus.Granted)
                        {
                            Location Location = await LocationInfo.GetLocation();
                            if (Location == null)
                            {
                                sData.hideIndicator(indicator);
                                if (!isPageClosed)
                                    sData.ShortMessage("Konum bulunamadı");
                                return;
                            }
                            double _Latitute = Location.Latitude;
                            double _Longtitude = Location.Longitude;

                            lstCustomerAddress.BindingContext = null;

                            // Stored as strings in sData.numberFormat so TapGps_Tapped can parse
                            // them back; the item keeps these values even if the labels are
                            // missing or the server call fails.
                            item.LATITUTE = _Latitute.ToString(sData.numberFormat);
                            item.LONGITUDE = _Longtitude.ToString(sData.numberFormat);

                            // Both labels are looked up through the image's parent; if either is
                            // not found, the item stays updated but nothing is sent to the server.
                            Label _lblLatitute = (Label)((VisualElement)_image).Parent.FindByName<Label>("lblLatitute");
                            Label _lblLongtitude = (Label)((VisualElement)_image).Parent.FindByName<Label>("lblLongtitude");

                            if (_lblLatitute != null && _lblLongtitude != null)
                            {
                                _lblLatitute.Text = item.LATITUTE;
                                _lblLongtitude.Text = item.LONGITUDE;


                                
                                eCustomerCardSP strparam = new eCustomerCardSP();
                                strparam.AddressNo = item.ADDRESSNO;
                                strparam.CustomerCode = item.CLIENTCODE;
                                strparam.Latitude = item.LATITUTE;
                                strparam.Longtitude = item.LONGITUDE;
                                 
                                // The manager is disposed after the single update call.
                                using (var dtBll = new Mobile.Worker.Customer.wCustomerManager())
                                {
                                    eOperationResult<eCustomerAddress> ServResult = await dtBll.updateCustomerGPSCoordinates(strparam);

                                    // A null result shows no message at all.
                                    if (ServResult != null)
                                    {
                                        if (!isPageClosed)
                                            sData.ShortMessage(ServResult.Message);
                                    }

                                }


                            }
                        }

                    }
                    catch (Exception)
                    {
                        // Any exception from permission, location or the server call ends here
                        // with the same location-not-found message.
                        sData.hideIndicator(indicator);
                        if (!isPageClosed)
                            sData.ShortMessage("Konum Bulunamadı");
                    }
                }
            }
            // Covers the paths that do not return early: a cancelled confirmation, denied
            // permission, missing labels and normal completion.
            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Refreshing only re-copies the in-memory list; nothing is reloaded from the server, and
        /// IsRefreshing is reset so the spinner stops.
        /// </summary>
        private void lstCustomerAddress_Refreshing(object sender, EventArgs e)
        {
            if (_AddressList != null && _AddressList.Count > 0)
                lstCustomerAddress.ItemsSource = _AddressList.ToList();
            lstCustomerAddress.IsRefreshing = false;
        }
    }
}
