/*
 * Collects an email address and a note for a report in a popup, then sends them through the
 * reports worker. The constructor stores the report parameters. OnAppearing uses them to prefill
 * the address, and the send handler writes the edited address and note back into that same object
 * before calling sendEmail. A successful send closes every open popup, and the result message is
 * shown whether or not it succeeded.
 */
using SoldaVel.EntityMain.Report;
using SoldaVel.Mobile.Worker.Reports;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using mHelper = SoldaVel.Mobile.Helper;
using mModel = SoldaVel.Mobile.Model;
namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReportEmail : PopupPage
    {
        /// <summary>
        /// Set only by the constructor; read to prefill the address and then overwritten by the
        /// send handler.
        /// </summary>
        eReportParameter _Parameters;
        public SendReportEmail(eReportParameter Parameters)
        {
            _Parameters = Parameters;
            InitializeComponent();
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false stops a tap outside the popup from dismissing it, so only the
            // buttons close it.
            return false;
        }
        protected override void OnAppearing()
        {
            if (_Parameters != null)
            {
                txtEmailAddress.Text = _Parameters.EmailAddress;
            }
            // The page opens with the indicator hidden; the send handler shows it only while it
            // works.
            mHelper.sData.hideIndicator(indicator);

            base.OnAppearing();
        }

        async void btnSendEmail_Clicked(object sender, EventArgs e)
        {
            using (wReports w = new wReports())
            {
                mHelper.sData.showIndicator(indicator);

                // The indicator is already visible here, so each early return must hide it again.
                if (string.IsNullOrWhiteSpace(txtEmailAddress.Text) == true)
                {
                    mHelper.sData.hideIndicator(indicator);
                    mHelper.sData.ShortMessage("Mail adresi boş bırakılamaz.");
                    return;
                }
                else if (await mHelper.sData.isServerConnected() == false)
                {
                    mHelper.sData.hideIndicator(indicator);
                    mHelper.sData.ShortMessage("Sunucu bağlantısı sağlanamadı..");
                    return;
                }

                // Disabling the button while the send is awaited stops a second tap from sending a
                // duplicate email.
                btnSendEmail.IsEnabled = false;
                _Parameters.EmailAddress = txtEmailAddress.Text;
                _Parameters.EmailNote = txtEmailNote.Text;
                mModel.eOperationResult<string> mailResult = await w.sendEmail(_Parameters);
                // A null result shows no message, but the button and indicator are still restored
                // below.
                if (mailResult != null)
                {
                    if (mailResult.IsSucceeded)
                    {
                        await System.Threading.Tasks.Task.Delay(100);
                        await Navigation.PopAllPopupAsync();
                    }
                    // On success this shows after the popups have closed; on failure the popup
                    // stays open under the message.
                    mHelper.sData.ShortMessage(mailResult.Message);
                }

                btnSendEmail.IsEnabled = true;
                mHelper.sData.hideIndicator(indicator);
            }
        }
        /// <summary>
        /// Closes all open popups, not just this one, without sending anything.
        /// </summary>
        async void btnClose_Clicked(object sender, EventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }
    }
}
