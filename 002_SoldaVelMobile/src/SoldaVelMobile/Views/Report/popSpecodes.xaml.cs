/*
 * A popup page for searching the local specode list and picking one entry. Each search text is
 * written into the shared parameter object, and the list is then reloaded from CustomerLocalDB.
 * The chosen item, or null on close, is kept in a field. It is published through MessagingCenter
 * under "popSpecode" when the page disappears.
 */
using System;
using System.Collections.Generic;
using SoldaVel.EntityMain.Common.Specodes;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Customer;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popSpecodes : PopupPage
    {
        /// <summary>
        /// Holds the result sent on disappearing; it stays null unless Select succeeds.
        /// </summary>
        eSpecodes specodes = null;
        IList<eSpecodes> _specodeList = null;
        eSpecodeSP _Parameters = null;
        public popSpecodes(eSpecodeSP Parameters)
        {
            // The caller's parameter object is kept and changed: GetSpecodeList overwrites its
            // Specode with the search text.
            _Parameters = Parameters;
            InitializeComponent();

            if (!string.IsNullOrWhiteSpace(Parameters.Specode))
            {
                // Leading spaces are trimmed before the search bar is prefilled.
                txtSearchBar.Text = Parameters.Specode.TrimStart();
            }
            GetSpecodeList();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps a tap outside the popup from closing it, so only the buttons
            // close it.
            return false;
        }

        protected override void OnAppearing()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                txtSearchBar.Focus();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Sent on every disappearance, so listeners get null after Close.
            MessagingCenter.Send(this, "popSpecode", specodes);
            base.OnDisappearing();
        }


        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            GetSpecodeList();
        }

        /// <summary>
        /// Being async void, calls can overlap while typing, and whichever finishes last sets
        /// ItemsSource.
        /// </summary>
        private async void GetSpecodeList()
        {
            using (CustomerLocalDB w = new CustomerLocalDB())
            {
                _Parameters.Specode = txtSearchBar.Text;
                _specodeList = await w.SpecodeList(_Parameters, fromAutoComplete: true);
                lstSpecodeList.ItemsSource = _specodeList;
            }
        }

        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            if (lstSpecodeList.SelectedItem == null)
            {
                await System.Threading.Tasks.Task.Delay(50);
                sData.ShortMessage("Seçim yapın.");
            }
            else
            {
                specodes = lstSpecodeList.SelectedItem as eSpecodes;
                await System.Threading.Tasks.Task.Delay(100);
                // Removes every popup on the stack, not only this one.
                await Navigation.PopAllPopupAsync();
            }
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            specodes = null;
            await System.Threading.Tasks.Task.Delay(100);
            await Navigation.PopAllPopupAsync();
        }
    }
}
