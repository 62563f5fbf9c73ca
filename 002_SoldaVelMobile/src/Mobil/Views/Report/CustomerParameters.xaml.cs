/*
 * Collects report filters from the page (date range, customer codes, special codes, balance
 * toggles) into the shared _Parameters object, then downloads the report as a PDF and opens a
 * share sheet. imgShare_Tapped drives the flow: it checks storage permissions, calls
 * PrepareEmailOrCreateFile to fill and validate _Parameters, then downloads and shares the file.
 * Focus handlers on the code fields open lookup popups and first record which field is being
 * edited in customerCardOrder or specodeOrder. OnSizeAllocated sets the horizontal padding of the
 * date group from device type and orientation.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.ShareDialog;
using SoldaVel.EntityMain.Common.Specodes;
using SoldaVel.EntityMain.Report;
using Rg.Plugins.Popup.Extensions;
using System;
using System.IO;
using System.Threading.Tasks;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    public partial class CustomerParameters : mCntPage
    {
        /// <summary>
        /// Shows the busy indicator, fills _Parameters from the controls and validates them. On
        /// success it returns true with the indicator still shown, so the caller must hide it; each
        /// false path hides it itself before showing a short message.
        /// </summary>
        async Task<bool> PrepareEmailOrCreateFile()
        {
            sData.showIndicator(indicator);
            if (!await sData.isServerConnected())
            {
                sData.hideIndicator(indicator);
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                return false;
            }

            // Takes only the date part, formats it with the screen format and parses it back, so
            // the stored value comes from the same format that DateTimeFromScreen reads.
            _Parameters.Date1 = sData.DateTimeFromScreen(dtDate1.Date.Date.ToString(sData.DateStringFormatForScreen()));
            _Parameters.Date2 = sData.DateTimeFromScreen(dtDate2.Date.Date.ToString(sData.DateStringFormatForScreen()));

            _Parameters.CustomerCode = txtCardCode.Text;
            _Parameters.CustomerCode2 = txtCardCode2.Text;
            _Parameters.GroupCode = txtGroupCode.Text;
            _Parameters.AreaCode = txtAreaCode.Text;
            _Parameters.SectorCode = txtSectorCode.Text;
            _Parameters.DelegateCode = txtDelegateCode.Text;

            // CSqlQuery is set only when the user's customer criteria are active; otherwise
            // _Parameters keeps whatever value it already held.
            if (sData.ActiveUser.UserDetail.isActiveCCriterias)
            {
                _Parameters.CSqlQuery = sData.ActiveUser.UserDetail.CSqlQuery;
            }
            _Parameters.CustomerName = lblCardName.Text;
            _Parameters.DebitBalance = rbDebitBalance.IsToggled;
            _Parameters.CreditBalance = rbCreditBalance.IsToggled;
            _Parameters.NoBalance = rbNoBalance.IsToggled;

            // Only these five report names require a customer code; any other report name passes
            // this check with the code empty.
            switch (_Parameters.ReportName)
            {
                case "CariExtre":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return false;
                    }
                    break;
                case "StokluCariExtre":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        // Only this branch waits 50 ms before hiding the indicator; the other
                        // branches hide it at once.
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return false;
                    }
                    break;
                case "TahsilatDetayListe":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return false;
                    }
                    break;
                case "CariStokTercihSatis":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return false;
                    }
                    break;
                case "CariStokTercihAlim":
                    if (string.IsNullOrWhiteSpace(_Parameters.CustomerCode))
                    {
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Cari kodu boş bırakılamaz..");
                        return false;
                    }
                    break;

            }

            return true;
        }

        /// <summary>
        /// Returns early, leaving the indicator untouched, if either storage permission is not
        /// granted.
        /// </summary>
        private async void imgShare_Tapped(object sender, EventArgs e)
        {
            if (await CheckPermission.Check<Permissions.StorageRead>(new Permissions.StorageRead()) != PermissionStatus.Granted) { return; }
            if (await CheckPermission.Check<Permissions.StorageWrite>(new Permissions.StorageWrite()) != PermissionStatus.Granted) { return; }

            if (await PrepareEmailOrCreateFile() == true)
            {
                using (DownloadFile dFile = new DownloadFile())
                {
                    // FileType is fixed to PDF here, so the extension below is always ".pdf"; the
                    // EXCEL branch would apply only if this assignment changed.
                    _Parameters.SendEmail = false;
                    _Parameters.FileType = "PDF";
                    string localPath = dFile.GetSharePath();

                    var ext = _Parameters.FileType == "PDF" ? ".pdf" : _Parameters.FileType == "EXCEL" ? ".xlsx" : "";

                    // The share path is built from the report name plus extension, for example
                    // "CariExtre" gives "CariExtre.pdf" in the share folder; sharing runs only
                    // when the download returns true.
                    string filePath = Path.Combine(localPath, _Parameters.ReportName + ext);

                    if (await dFile.DownloadFilesForReport(indicator, _Parameters, localPath))
                    {
                        await dFile.ShareFile("Paylaş", filePath);
                    }

                }
            }

            // Runs on every path after the permission checks, including when preparation failed
            // and the indicator is already hidden.
            await Task.Delay(50);
            sData.hideIndicator(indicator);

        }

        /// <summary>
        /// Sets visibility and busy state together so the indicator is never visible but idle, or
        /// busy but hidden.
        /// </summary>
        void showIndicator()
        {
            indicator.IsVisible = true;
            indicator.IsBusy = true;
        }

        void hideIndicator()
        {
            indicator.IsVisible = false;
            indicator.IsBusy = false;
        }

        async void txtCardCode_Focused(object sender, FocusEventArgs e)
        {
            // Set before the popup opens, so customerCardOrder records which of the two customer
            // code fields (1 or 2) started the lookup.
            customerCardOrder = 1;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popCustomerCard(txtCardCode.Text), true);

        }
        async void txtCardCode2_Focused(object sender, FocusEventArgs e)
        {
            customerCardOrder = 2;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popCustomerCard(txtCardCode2.Text), true);
        }

        async void txtDelegateCode_Focused(object sender, FocusEventArgs e)
        {
            // specodeOrder records which field started the lookup and matches the SpecodeType sent
            // to the popup: 1 delegate, 2 group, 3 sector, 4 area.
            specodeOrder = 1;
            eSpecodeSP aSpecode = new eSpecodeSP();
            aSpecode.SpecodeType = 1;
            aSpecode.Specode = txtDelegateCode.Text;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popSpecodes(aSpecode), true);
        }
        async void txtGroupCode_Focused(object sender, FocusEventArgs e)
        {
            specodeOrder = 2;
            eSpecodeSP aSpecode = new eSpecodeSP();
            aSpecode.SpecodeType = 2;
            aSpecode.Specode = txtGroupCode.Text;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popSpecodes(aSpecode), true);

        }
        async void txtSectorCode_Focused(object sender, FocusEventArgs e)
        {
            specodeOrder = 3;
            eSpecodeSP aSpecode = new eSpecodeSP();
            aSpecode.SpecodeType = 3;
            aSpecode.Specode = txtSectorCode.Text;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popSpecodes(aSpecode), true);

        }
        async void txtAreaCode_Focused(object sender, FocusEventArgs e)
        {
            specodeOrder = 4;
            eSpecodeSP aSpecode = new eSpecodeSP();
            aSpecode.SpecodeType = 4;
            aSpecode.Specode = txtAreaCode.Text;
            await Task.Delay(50);
            await Navigation.PushPopupAsync(new popSpecodes(aSpecode), true);

        }


        protected override void OnSizeAllocated(double width, double height)
        {
            double padingHorizontal = 0;
            double fontSize = 0;

            // On a tablet wider than 500 the padding keeps the content 500 wide: width 800 gives
            // (800 - 500) / 2 = 150 on each side. At 500 or narrower it falls back to 5% of the
            // width, so 400 gives 20.
            if (Device.Idiom == TargetIdiom.Tablet)  //tablet den geldiğinde maksimum 500 genişlikte olmalı
            {
                if (width > 500)
                {
                    // fontSize is computed in each branch but is never applied to any control.
                    fontSize = (width - 350) / 2;
                    padingHorizontal = (width - 500) / 2;

                    stackDateGroup.Padding = new Thickness(padingHorizontal, 10, padingHorizontal, 15);
                }
                else
                {
                    padingHorizontal = (width * 5 / 100);
                    fontSize = (width * 15 / 100);

                    stackDateGroup.Padding = new Thickness(padingHorizontal, 10, padingHorizontal, 15);
                }
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                // Portrait phones use 5% padding (width 360 gives 18); landscape uses 10% (width
                // 640 gives 64). Other idioms leave the padding unchanged.
                if (width < height) //Telefon dikey durumda
                {
                    padingHorizontal = (width * 5 / 100);
                    fontSize = (width * 15 / 100);

                    stackDateGroup.Padding = new Thickness(padingHorizontal, 10, padingHorizontal, 15);
                }
                else   //Telefon Yatay durumda
                {
                    padingHorizontal = (width * 10 / 100);
                    fontSize = (width * 30 / 100);

                    stackDateGroup.Padding = new Thickness(padingHorizontal, 10, padingHorizontal, 15);
                }
            }

            // Called after the padding is set, so the base layout pass sees the new padding.
            base.OnSizeAllocated(width, height);

        }

        /// <summary>
        /// Each balance toggle flips on its own; nothing clears the others, so debit, credit and
        /// no-balance can all be on at the same time.
        /// </summary>
        private void rbDebitBalance_Tapped(object sender, EventArgs e)
        {
            rbDebitBalance.IsToggled = !rbDebitBalance.IsToggled;
        }

        private void rbCreditBalance_Tapped(object sender, EventArgs e)
        {
            rbCreditBalance.IsToggled = !rbCreditBalance.IsToggled;
        }

        private void rbNoBalance_Tapped(object sender, EventArgs e)
        {
            rbNoBalance.IsToggled = !rbNoBalance.IsToggled;
        }
    }
}
