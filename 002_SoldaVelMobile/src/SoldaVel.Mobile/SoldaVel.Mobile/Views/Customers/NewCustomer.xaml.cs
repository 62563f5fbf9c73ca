/*
 * A page for creating a customer card from its entry fields. The save handler trims each field to
 * a fixed length, removes formatting characters from phone and country-code fields, wraps one
 * address and one authorized contact into an eCustomerCard, and passes it to
 * wCustomerManager.saveCustomerCard. The location handler reverse-geocodes the device position
 * into the address fields and writes the coordinates to txtCustomerGPS as "latitude~longitude",
 * which the save handler later splits. The tax-number handlers query the e-invoice service and set
 * the customer name, the isEInvoiceUser flag, the switch and DefaultPK together.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.eInvoice;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.Worker.Customer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewCustomer : mCntPage
    {
        public NewCustomer()
        {
            InitializeComponent();
            SetDisableNumericItem();
            this.Title = "Yeni Cari Kart";
            // The indicator is hidden right after construction, so it only shows while a save,
            // location lookup or e-invoice query is running.
            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Set only by eInvoiceControl; rbEinvoiceUser_Toggled snaps the switch back to this value.
        /// </summary>
        bool isEInvoiceUser;
        /// <summary>
        /// Set by eInvoiceControl to the name of the first INVOICE/POSTBOX alias, or reset to empty
        /// when the lookup fails or the tax number is blank.
        /// </summary>
        string DefaultPK = "";

        void SetDisableNumericItem()
        {
            // Turns off IsEditable on the tax number field when the page is built.
            txtCustomerTaxNumber.IsEditable = false;
        }

        /// <summary>
        /// Validates only the title, builds the card and saves it; the page is popped only when the
        /// save succeeds.
        /// </summary>
        private async void imgSaveCustomer_Tapped(object sender, EventArgs e)
        {
            sData.showIndicator(indicator);

            //cari bilgileri 
            eCustomerCard customerCard = new eCustomerCard();
            eCustomerCardDefination cardDefination = new eCustomerCardDefination();
            eCustomerAddress address = new eCustomerAddress();
            eCustomerAuthorized authorized = new eCustomerAuthorized();

            cardDefination.CODE = "";
            // Each text field is cut to its own maximum length, so a 120-character title keeps its
            // first 100 characters and shorter text passes unchanged.
            cardDefination.DEFINITION_ = txtCustomerName.Text.Length > 100 ? txtCustomerName.Text.Substring(0, 100) : txtCustomerName.Text;
            // The check runs on the already trimmed title, and the indicator is hidden before
            // returning so the page does not stay busy.
            if (String.IsNullOrWhiteSpace(cardDefination.DEFINITION_))
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Cari ünvan boş bırakılamaz.");
                return;
            }
            cardDefination.TAXOFFICE = txtCustomerTaxOffice.Text.Length > 30 ? txtCustomerTaxOffice.Text.Substring(0, 30) : txtCustomerTaxOffice.Text;
            cardDefination.TAXNR = txtCustomerTaxNumber.Text.Length > 16 ? txtCustomerTaxNumber.Text.Substring(0, 16) : txtCustomerTaxNumber.Text;
            cardDefination.EMAIL = txtCustomerEmail1.Text.Length > 80 ? txtCustomerEmail1.Text.Substring(0, 80) : txtCustomerEmail1.Text;
            address.ADDR1 = txtCustomerAddress1.Text.Length > 150 ? txtCustomerAddress1.Text.Substring(0, 150) : txtCustomerAddress1.Text;
            address.ADDR2 = txtCustomerAddress2.Text.Length > 150 ? txtCustomerAddress2.Text.Substring(0, 150) : txtCustomerAddress2.Text;
            address.COUNTRY = txtCustomerCountry.Text.Length > 21 ? txtCustomerCountry.Text.Substring(0, 21) : txtCustomerCountry.Text;
            // Parentheses and spaces are removed, so "(90)" becomes "90".
            address.COUNTRYCODE = txtCountryCode.Text.Replace("(", "").Replace(")", "").Replace(" ", "");
            address.CITY = txtCustomerCity.Text.Length > 20 ? txtCustomerCity.Text.Substring(0, 20) : txtCustomerCity.Text;
            address.TOWN = txtCustomerTown.Text.Length > 50 ? txtCustomerTown.Text.Substring(0, 50) : txtCustomerTown.Text;
            // Parentheses, spaces and dashes are removed, so "(212) 555-12-34" becomes
            // "2125551234"; no length limit is applied.
            address.TELNRS1 = txtCustomerTel1.Text.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
            address.TELNRS2 = txtCustomerTel2.Text.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
            address.FAXNR = txtCustomerFax1.Text.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
            cardDefination.ROOT_USERCODE = sData.ActiveUser.SysUser.Code;

            // The text has the "latitude~longitude" form written by imgUpdateGps_Tapped, so part 0
            // is latitude and part 1 is longitude.
            string GPS = txtCustomerGPS.Text;
            if (!string.IsNullOrWhiteSpace(GPS))
            {
                address.LATITUTE = GPS.Split('~')[0];
                address.LONGITUDE = GPS.Split('~')[1];
            }

            authorized.NAME = txtCustomerAuthorizedName.Text.Length > 30 ? txtCustomerAuthorizedName.Text.Substring(0, 30) : txtCustomerAuthorizedName.Text;
            authorized.SURNAME = txtCustomerAuthorizedSurname.Text.Length > 30 ? txtCustomerAuthorizedSurname.Text.Substring(0, 30) : txtCustomerAuthorizedSurname.Text;

            // The first currency comes from the active user's general settings, while the second
            // and third are always set to 255.
            cardDefination.CURRENCY1NO = sData.ActiveUser.GeneralSettings.MainCurrencyNo;
            cardDefination.CURRENCY2NO = 255;
            cardDefination.CURRENCY3NO = 255;

            customerCard.CardDefination = cardDefination;
            customerCard.Address = new List<eCustomerAddress>();
            customerCard.Address.Add(address);
            customerCard.Authorized = new List<eCustomerAuthorized>();
            customerCard.Authorized.Add(authorized);

            // The manager is disposed when the using block ends, after the result has been handled
            // and the indicator hidden.
            Model.eOperationResult<string> GetValue = null;
            using (wCustomerManager wCustomerManager = new wCustomerManager())
            {
                GetValue = await wCustomerManager.saveCustomerCard(customerCard);
                if (GetValue.IsSucceeded)
                {
                    sData.ShortMessage(GetValue.Message);
                    // On success the service message is shown before the page is popped; on
                    // failure the page stays open so the user can retry.
                    await Navigation.PopAsync(true);
                }
                else
                {
                    sData.ShortMessage("İşlem başarısız.");
                }
                sData.hideIndicator(indicator);
            }
        }

        private async void imgUpdateGps_Tapped(object sender, EventArgs e)
        {
            // The form and save bar are hidden during the lookup, and every exit path shows them
            // again and hides the indicator.
            contentNewCustomer.IsVisible = false;
            stackSave.IsVisible = false;
            sData.showIndicator(indicator);
            try
            {
                // If the always-on location permission is not granted, the form is restored and
                // the method returns without a message.
                var status = await CheckPermission.Check(new Permissions.LocationAlways());
                if (status != PermissionStatus.Granted)
                {
                    contentNewCustomer.IsVisible = true;
                    stackSave.IsVisible = true;
                    sData.hideIndicator(indicator);
                    return;
                }
                var location = await LocationInfo.GetLocation();
                if (location == null)
                {
                    contentNewCustomer.IsVisible = true;
                    stackSave.IsVisible = true;
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("Konum bulunamadı.");
                    return;
                }
                await Task.Delay(50);
                var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
                // An empty or null geocoding result also restores the form and ends the method.
                if (placemarks == null || placemarks.Count() == 0)
                {
                    contentNewCustomer.IsVisible = true;
                    stackSave.IsVisible = true;
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("Adres bulunamadı");
                    return;
                }
                var placemark = placemarks?.FirstOrDefault();
                if (placemark != null)
                {
                    try
                    {
                        var country = placemark.CountryName == null ? "" : placemark.CountryName.ToUpper();
                        // Each placemark part is upper-cased, and a null part becomes an empty
                        // string; address line one joins sub-locality and street with a space.
                        txtCustomerAddress1.Text = (placemark.SubLocality == null ? "" : placemark.SubLocality.ToUpper()) + " " + (placemark.Thoroughfare == null ? "" : placemark.Thoroughfare.ToUpper());
                        txtCustomerAddress2.Text = placemark.FeatureName == null ? "" : placemark.FeatureName.ToUpper();
                        var SubAdminArea = placemark.SubAdminArea == null ? "" : placemark.SubAdminArea.ToUpper();
                        var AdminArea = placemark.AdminArea == null ? "" : placemark.AdminArea.ToUpper();
                        txtCustomerCountry.Text = country;
                        // The sub-admin area fills the town field and the admin area fills the
                        // city field.
                        txtCustomerTown.Text = SubAdminArea;
                        txtCustomerCity.Text = AdminArea;
                        // Both values are formatted with sData.numberFormat and joined by "~", so
                        // a position of 41.01, 28.97 becomes "41.01~28.97".
                        txtCustomerGPS.Text = location.Latitude.ToString(sData.numberFormat) + "~" + location.Longitude.ToString(sData.numberFormat);
                    }
                    catch (Exception)
                    {
                        contentNewCustomer.IsVisible = true;
                        stackSave.IsVisible = true;
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Adres bulunamadı");
                    }
                }
                else
                {
                    contentNewCustomer.IsVisible = true;
                    stackSave.IsVisible = true;
                    sData.hideIndicator(indicator);
                    sData.ShortMessage("Adres bulunamadı");
                }
            }
            catch (Exception)
            {
                contentNewCustomer.IsVisible = true;
                stackSave.IsVisible = true;
                sData.hideIndicator(indicator);
                sData.ShortMessage("Konum bulunamadı");
            }
            // These lines run after every path that reaches the end of the method, including the
            // success path, so the form always becomes visible again.
            contentNewCustomer.IsVisible = true;
            stackSave.IsVisible = true;
            sData.hideIndicator(indicator);

        }

        /// <summary>
        /// Pressing Enter, leaving the field and tapping the frame all run the same e-invoice
        /// lookup on the current tax number.
        /// </summary>
        private void txtCustomerTaxNumber_Completed(object sender, EventArgs e)
        {
            eInvoiceControl(txtCustomerTaxNumber.Text);
        }

        private void txtCustomerTaxNumber_Unfocused(object sender, FocusEventArgs e)
        {
            eInvoiceControl(txtCustomerTaxNumber.Text);
        }

        private void frameEInvoiceControl_Tapped(object sender, EventArgs e)
        {
            eInvoiceControl(txtCustomerTaxNumber.Text);
        }

        private void rbEinvoiceUser_Toggled(object sender, ToggledEventArgs e)
        {
            // Resets the switch to isEInvoiceUser, so the user cannot change it by hand.
            // eInvoiceControl sets isEInvoiceUser before it sets IsToggled, so the change event
            // keeps the new value.
            rbEinvoiceUser.IsToggled = isEInvoiceUser;
        }

        /// <summary>
        /// The check runs only when the server is reachable and e-invoice is enabled in the active
        /// user's settings. Otherwise the name, flag, switch and DefaultPK stay as they were.
        /// </summary>
        async void eInvoiceControl(string CustomerTaxNumber)
        {
            await Task.Delay(50);
            sData.showIndicator(indicator);
            if (await sData.isServerConnected() && sData.ActiveUser.GeneralSettings.UsingEinvoice)
            {
                if (!string.IsNullOrWhiteSpace(CustomerTaxNumber))
                {
                    // Spaces are removed from the tax number before it is sent.
                    var query = CustomerTaxNumber.Replace(" ", "");
                    using (eInvoiceServices eInvoiceServices = new eInvoiceServices())
                    {
                        eMainDocument eMainDocument = await eInvoiceServices.GetData(50, query);
                        // A null result leaves all e-invoice state unchanged.
                        if (eMainDocument != null)
                        {
                            if (eMainDocument.OperationResult.IsSucceeded)
                            {
                                // On a successful lookup the registered title, upper-cased,
                                // replaces whatever name the user typed.
                                txtCustomerName.Text = eMainDocument.EDocumentUser.Header.Title.ToUpper();
                                isEInvoiceUser = true;
                                stackIsEInvoiceUser.IsVisible = true;
                                rbEinvoiceUser.IsToggled = true;

                                Aliases[] Aliases = eMainDocument.EDocumentUser.Aliases;

                                if (Aliases != null && Aliases.Length > 0)
                                {
                                    // Only the first alias matching both INVOICE and POSTBOX is
                                    // taken. If none matches, DefaultPK keeps its previous value.
                                    for (int i = 0; i < Aliases.Length; i++)
                                    {
                                        if (Aliases[i].DocumentType == "INVOICE" && Aliases[i].AliasType == "POSTBOX")
                                        {
                                            DefaultPK = Aliases[i].Name;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                isEInvoiceUser = false;
                                stackIsEInvoiceUser.IsVisible = false;
                                rbEinvoiceUser.IsToggled = false;
                                DefaultPK = "";
                            }
                        }
                    }
                }
                else
                {
                    // A blank tax number clears the e-invoice flag, hides the e-invoice row and
                    // resets DefaultPK.
                    isEInvoiceUser = false;
                    stackIsEInvoiceUser.IsVisible = false;
                    rbEinvoiceUser.IsToggled = false;
                    DefaultPK = "";
                }
            }
            sData.hideIndicator(indicator);
        }
    }
}
