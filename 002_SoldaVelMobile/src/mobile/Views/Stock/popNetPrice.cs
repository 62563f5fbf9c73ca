/*
 * Popup that shows a passed-in net price and lets the user enter a new one. When it closes, it
 * sends the entered value through MessagingCenter under "popPrice", or 0 if the switch is off.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popNetPrice : PopupPage
    {
        double Result;
        public popNetPrice(double NetPrice)
        {
            InitializeComponent();
            lblNetPrice.Text = NetPrice.ToString();
            txtNetPrice.Text = "0";
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            txtNetPrice.IsEditable = true;
        }

        protected override void OnDisappearing()
        {
            // Blank input counts as 0; otherwise the text is parsed by the shared helper.
            Result = string.IsNullOrWhiteSpace(txtNetPrice.Text) ? 0 : Helper.sData.convertDoubleFromString(txtNetPrice.Text);
            if (swNetPrice.IsToggled == false)
            {
                Result = 0;
            }
            // Subscribers receive a double: 0 when nothing usable was entered.
            MessagingCenter.Send(this, "popPrice", Result);
            base.OnDisappearing();

        }

        protected override void OnSizeAllocated(double width, double height)
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // On tablets each side gets a sixth of the width, so width 900 leaves 600 for
                // content.
                stackPage.Margin = new Thickness(width / 6, 0, width / 6, 0);
            }
            base.OnSizeAllocated(width, height);
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }

        private async void BtnCalculate_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(50);
            // Closing triggers OnDisappearing, which sends the result.
            await Navigation.PopPopupAsync();
        }
    }
}
