/*
 * Runs the form for one visit record. The constructor fills the visit-type and department pickers
 * from the local general database. OnAppearing binds the visit and tries to fill in missing
 * coordinates. OnDisappearing writes the picker and customer-code values back to the local visit
 * store while the visit's status is Pasif. Saving asks for confirmation, stamps the end date and
 * time, updates the local record and any route entry, and leaves the page. It then sends the
 * visits the local store lists as waiting to be saved to the server and may record a GPS tracking
 * point. The GPS button reverse-geocodes the current position into the address fields.
 */
using SoldaVel.EntityMain.Root_VisitEntity.Visit;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.GPS;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.Services.Visit;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.SQLiteManager.Rota;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Worker.Customer;
using SoldaVel.Mobile.Worker.GPS;
using SoldaVel.Mobile.Worker.Visit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using eVisit = SoldaVel.Mobile.Model.Visit.eVisit;

namespace SoldaVel.Mobile.Views.Visit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitPage : CustomControls.mCntPage
    {
        /// <summary>
        /// The visit being edited. When it is null, the form stays unbound, the coordinate lookup
        /// is skipped, and the save and disappear handlers find no bound visit to write.
        /// </summary>
        Model.Visit.eVisit _Visit;
        /// <summary>
        /// Only each entry's Definition text goes into the picker, so the visit later stores the
        /// selected text rather than an entity.
        /// </summary>
        List<EntityMain.Root_VisitEntity.Visit.eVisitType> _VisitType;
        List<EntityMain.Root_VisitEntity.Visit.eVisitDepartment> _Department;
        public VisitPage(Model.Visit.eVisit Visit)
        {
            _Visit = Visit;
            InitializeComponent();
            this.Title = "Ziyaret";
            if (_Visit != null)
            {
                // The address lookup button is shown only for visits without a customer code.
                // OnAppearing uses the same rule to decide whether the customer name can be
                // edited.
                btnGetGPS.IsVisible = string.IsNullOrWhiteSpace(_Visit.CustomerCode);
            }
            // Items are added in list order. The null and count checks leave a picker empty when
            // its local table returns nothing.
            using (GeneralLocalDB GeneralDB =new GeneralLocalDB())
            {
                _VisitType = GeneralDB.VisitTypeList();
                _Department = GeneralDB.VisitDepartmentList();
                if (_VisitType != null &&_VisitType.Count>0)
                {
                    foreach (eVisitType type in _VisitType)
                    {
                        PickerVisitType.Items.Add(type.Definition);
                    }
                }
                if (_Department!=null && _Department.Count>0)
                {
                    foreach (eVisitDepartment Department in _Department)
	                {
                        PickerDepartment.Items.Add(Department.Definition);
	                }
                }
            }
            
        }

        protected async override void OnAppearing()
        {
            // Passes the customer card list page's type name to the shared helper that works on
            // the navigation stack, before any binding takes place.
            Helper.sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Customers.CustomerCardList" });
            if (_Visit != null)
            {
                // Both the save handler and OnDisappearing read the visit back from
                // BindingContext, so they work on the object bound here.
                this.BindingContext = _Visit;
                txtCustomerName.IsEnabled = (string.IsNullOrWhiteSpace(_Visit.CustomerCode));
            }
            Helper.sData.hideIndicator(indicator);
            if (_Visit != null)
            {
                // Runs after the indicator is hidden. GetGpsLocation fills coordinates only when
                // Latitude is blank, so coordinates that already exist are kept when the page
                // appears again.
                await GetGpsLocation();
            }
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Values are written back on leaving only while the status equals Pasif. Any other
            // status leaves the stored record untouched.
            if (_Visit != null && _Visit.Status == (int)EntityMain.eAktifBilgi.Pasif) 
                using (VisitLocalDB LocalDB=new VisitLocalDB())
                {
                    _Visit = this.BindingContext as eVisit;
                    if (_Visit != null)
                    {
                        // An empty picker selection is stored as an empty string.
                        string VisitType = PickerVisitType.SelectedItem == null ? "" : PickerVisitType.SelectedItem.ToString();
                        string Department = PickerDepartment.SelectedItem == null ? "" : PickerDepartment.SelectedItem.ToString();
                        // The customer code is taken from the label's text, so whatever the label
                        // shows overwrites the model's value.
                        _Visit.CustomerCode = lblCustomerCode.Text;
                        _Visit.Department = Department;
                        _Visit.VisitType = VisitType;
                        eOperationResult<eVisit> OperationResult;
                        // The operation result is not checked here, so a failed update goes
                        // unnoticed when leaving the page.
                        LocalDB.Update(_Visit,out OperationResult);
                    }
                    
                }
            base.OnDisappearing();
        }



        private async void btnSaveVisit_Clicked(object sender, EventArgs e)
        {
            // Validation happens before the confirmation dialog, so an empty customer name never
            // reaches the database.
            if (string.IsNullOrWhiteSpace(txtCustomerName.Text))
            {
                await Task.Delay(50);
                 Helper.sData.ShortMessage("Cari ünvanı boş bırakılamaz.");
                return;
            }
            // DisplayAlert returns true for the first button and false for the second.
            bool returnValue = await DisplayAlert("Bilgi", "Ziyaret kayıt edilecektir.\nKayıt sonrası fiş ile ilgili herhangi bir düzenleme yapamayacaksınız. Devam edilsin mi?", "Kaydet", "Vazgeç");
            if (returnValue)
            {
                using (VisitLocalDB VisitDB = new VisitLocalDB())
                using (wGpsTracking gps = new wGpsTracking())
                {
                    _Visit = this.BindingContext as eVisit;
                    if (_Visit != null)
                    {
                        string VisitType = PickerVisitType.SelectedItem == null ? "" : PickerVisitType.SelectedItem.ToString();
                        string Department = PickerDepartment.SelectedItem == null ? "" : PickerDepartment.SelectedItem.ToString();
                        _Visit.CustomerCode = lblCustomerCode.Text;
                        _Visit.Department = Department;
                        _Visit.VisitType = VisitType;
                        _Visit.Status = (int)Helper.sData.eStatus.LoadFormat;
                        // The end date uses the screen date format. The end time is built as HH:mm
                        // by left-padding a one-digit hour or minute, so 9:05 gives "09:05" and
                        // 14:07 gives "14:07".
                        _Visit.EndDate = DateTime.Now.Date.ToString(sData.DateStringFormatForScreen());
                        _Visit.EndTime = (DateTime.Now.Hour.ToString().Length <= 1 ? "0" + DateTime.Now.Hour.ToString() : DateTime.Now.Hour.ToString()) + ":" + (DateTime.Now.Minute.ToString().Length <= 1 ? "0" + DateTime.Now.Minute.ToString() : DateTime.Now.Minute.ToString());
                        eOperationResult<eVisit> OperationResult;
                        VisitDB.Update(_Visit, out OperationResult);
                        // The route update, navigation and transfer happen only after a successful
                        // local update. On failure the user stays on the page and sees no message.
                        if (OperationResult.IsSucceeded)
                        {
                            // A route row is written only for route-enabled visits with a positive
                            // order number. It is built from the current user code, the visit's
                            // start date, the order number and the customer code.
                            if (_Visit.RootEnable && _Visit.RootOrderNumber>0)
                            {
                                using (RotaLocalDB LocalDB=new RotaLocalDB())
                                {
                                    Model.Rota.eRoot OrderToSave = new Model.Rota.eRoot();
                                    OrderToSave.UserCode = sData.ActiveUser.SysUser.Code;
                                    OrderToSave.RootDate = _Visit.StartDate;
                                    OrderToSave.OrderNumber = _Visit.RootOrderNumber;
                                    OrderToSave.CustomerCode = _Visit.CustomerCode;
                                    LocalDB.Update(OrderToSave);
                                }
                            }
                            // Popping the page raises OnDisappearing. That handler writes back
                            // only if the status still equals Pasif, and it was changed just
                            // above.
                            await Navigation.PopAsync();
                            await Task.Delay(50);
                            Helper.sData.ShortMessage("Ziyaret kaydı başarıyla tamamlandı.");
                            // The transfer is awaited first, so the tracking point is saved only
                            // after every server call has finished or failed.
                            await VisitTransfer();
                            // kaydet komutuna basıldıktan sonra konum bilgisi kayıt et
                            if (Helper.sData.ActiveUser.AuthorizationDetail.TrackGpsLocation)
                            {
                                // Any failure while saving the tracking point is swallowed,
                                // because the visit itself is already stored.
                                try
                                {
                                    eGpsTrack Track = new eGpsTrack();
                                    Track.CustomerName = _Visit.CustomerName;
                                    Track.ModuleName = "Ziyaret";
                                    Track.RefNo = 0;
                                    await Task.Delay(50);
                                    await gps.SaveGPSLocation(Track);
                                }
                                catch (Exception)
                                {
                                }
                                
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Sends pending data to the server: customer cards first, then each visit listed as
        /// waiting. It returns early in hotspot mode and does nothing when no server is reachable.
        /// </summary>
        private async Task VisitTransfer()
        {
            // In hotspot mode no server transfer is tried. Only the indicator is hidden.
            if (Helper.sData.LocalDb != null && Helper.sData.LocalDb.UsageType == (int)EntityMain.SubRoot_DBEntity.LocalDB.eLocalDbUsageType.Hotspot)
            {
                Helper.sData.hideIndicator(indicator);
                return;
            }
            using (VisitLocalDB LocalDB=new VisitLocalDB())
            using (wCustomerManager cCard = new wCustomerManager())
            using (VisitService service = new VisitService())
            using (wVisitManager visit=new wVisitManager())
            {
                
                // When the server is unreachable, nothing is sent and no message is shown.
                if (await sData.isServerConnected())
                {
                    Helper.sData.showIndicator(indicator);
                    // A failed customer-card transfer only shows its message. The visit transfer
                    // still goes ahead.
                    eOperationResult<string> result = await  cCard.transferCustomerCard();
                    if (result.IsSucceeded != true)
                    {
                        Helper.sData.ShortMessage(result.Message);
                    }
                    List<eVisit> returnList = LocalDB.VisitListWilBeSaved();
                    if (returnList != null && returnList.Count > 0)
                    {
                        try
                        {
                            bool HasError = false ;
                            // Visits are sent one at a time. A success marks the visit eTransfer
                            // and updates it locally. A failure keeps its local status and only
                            // sets HasError.
                            foreach (eVisit item in returnList)
                            {
                                eOperationResult<eVisit> result1 = await service.SaveVisit(item);
                                if (result1.IsSucceeded == true)
                                {
                                    item.Status = (int)Helper.sData.eStatus.eTransfer;
                                    eOperationResult<eVisit> result2;
                                    LocalDB.Update(item, out result2);
                                }
                                else
                                {
                                    HasError = true;
                                }
                            }
                            // The message depends on the count and on HasError. For example, three
                            // visits with one failure give the partial-success message, while a
                            // single failed visit gives the failure message.
                            if (returnList.Count > 1)
                            {
                                if (HasError)
                                {
                                    Helper.sData.ShortMessage("Ziyaret transfer işlemi bazı fişlerin dışında tamamlandı.");
                                }
                                else
                                {
                                    Helper.sData.ShortMessage("Tüm ziyaretlerin transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                            else
                            {
                                if (HasError)
                                {
                                    Helper.sData.ShortMessage("Ziyaret transferi başarısız.");
                                }
                                else
                                {
                                    Helper.sData.ShortMessage("Ziyaret transfer işlemi başarıyla tamamlandı.");
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // An exception stops the loop. Visits that were already marked
                            // eTransfer stay marked, and the remaining ones are not sent.
                            Helper.sData.hideIndicator(indicator);
                            Helper.sData.ShortMessage("Ziyaret(ler) transfer edilemedi.");
                        }
                    }
                    Helper.sData.hideIndicator(indicator);
                }
            }
        }
        /// <summary>
        /// Fills the visit's coordinates only when Latitude is blank and the LocationAlways
        /// permission is granted. Values are formatted with the shared number format, and any
        /// exception leaves the coordinates unchanged.
        /// </summary>
        private async Task GetGpsLocation()
        {
            if (string.IsNullOrWhiteSpace(_Visit.Latitude))
            {
                try
                {
                    // Without the permission, the method returns silently and the coordinates stay
                    // blank.
                    var PermitionStatus = await Helper.CheckPermission.Check<Permissions.LocationAlways>(new Permissions.LocationAlways());
                    if (PermitionStatus != PermissionStatus.Granted)
                    {
                        return;
                    }
                    var GetLocation = await Helper.LocationInfo.GetLocation();
                    if (GetLocation != null)
                    {
                        _Visit.Latitude = GetLocation.Latitude.ToString(Helper.sData.numberFormat);
                        _Visit.Longtitude = GetLocation.Longitude.ToString(Helper.sData.numberFormat);
                    }
                }
                catch (Exception)
                {
                    
                }
                
            }
        }

        /// <summary>
        /// Hides both buttons while the lookup runs, so neither can be pressed meanwhile. Each
        /// early return and the catch show them again and hide the indicator.
        /// </summary>
        private async void btnGetGPS_Clicked(object sender, EventArgs e)
        {
            btnGetGPS.IsVisible = false;
            btnSaveVisit.IsVisible = false;
            Helper.sData.showIndicator(indicator);
            try
            {
                // A refused permission returns without a message, unlike the missing-location and
                // missing-address cases below.
                var PermitionStatus = await Helper.CheckPermission.Check<Permissions.LocationAlways>(new Permissions.LocationAlways());
                if (PermitionStatus != PermissionStatus.Granted)
                {
                    btnGetGPS.IsVisible = true;
                    btnSaveVisit.IsVisible = true;
                    Helper.sData.hideIndicator(indicator);
                    return;
                }
                var location =await Helper.LocationInfo.GetLocation();
                if (location==null)
                {
                    btnGetGPS.IsVisible = true;
                    btnSaveVisit.IsVisible = true;
                    Helper.sData.hideIndicator(indicator);
                    Helper.sData.ShortMessage("Konum bulunamadı.");
                    return;
                }
                await Task.Delay(50);
                // Reverse geocoding goes through Xamarin.Essentials. A null or empty result is
                // treated as "address not found".
                IEnumerable<Placemark> placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
                
                    if (placemarks==null ||placemarks.Count()==0 )
                    {
                        btnGetGPS.IsVisible = true;
                        btnSaveVisit.IsVisible = true;
                        Helper.sData.hideIndicator(indicator);
                        Helper.sData.ShortMessage("Adres bulunamadı.");
                        return;
                    }


                    // Only the first placemark is used. Any null part becomes an empty string, and
                    // the text is uppercased in the current culture.
                    Placemark placemark = placemarks?.FirstOrDefault();
                    if (placemark != null)
                    {
                        string Country = placemark.CountryName == null ? "" : placemark.CountryName.ToUpper();
                        // The feature name is appended with no separator. SubLocality "NORTH",
                        // Thoroughfare "MAIN ST" and FeatureName "12" give "NORTH MAIN ST12".
                        txtAddress.Text = (placemark.SubLocality == null ? "" : placemark.SubLocality.ToUpper()) + " " + (placemark.Thoroughfare == null ? "" : placemark.Thoroughfare.ToUpper());
                        txtAddress.Text += placemark.FeatureName == null ? "" : placemark.FeatureName.ToUpper();
                        string Town = placemark.SubAdminArea == null ? "" : placemark.SubAdminArea.ToUpper();
                        string City = placemark.AdminArea == null ? "" : placemark.AdminArea.ToUpper();
                        txtCountry.Text = Country;
                        txtTown.Text = Town;
                        txtCity.Text = City;
                    }
                
            }
            catch (Exception)
            {
                // Covers failures from the permission check, the location lookup and geocoding,
                // and shows the same message as a missing location.
                btnGetGPS.IsVisible = true;
                btnSaveVisit.IsVisible =true;
                Helper.sData.hideIndicator(indicator);
                Helper.sData.ShortMessage("Konum bulunamadı.");
            }
            // Reached after a placemark was applied or after the catch. Either way, both buttons
            // are shown again and the indicator is hidden.
            btnGetGPS.IsVisible = true;
            btnSaveVisit.IsVisible =true;
            Helper.sData.hideIndicator(indicator);
        }
    }
}
