/*
 * Builds the root shell: a menu drawer as master and a navigation stack on the main page as
 * detail, both given this shell.
 */
using SoldaVel.Mobile.Views.Main;
using SoldaVel.Mobile.Views;

using Rg.Plugins.Popup.Extensions;


using Xamarin.Forms;


namespace SoldaVel.Mobile.Views.Main
{
    public class MasterMainPage : MasterDetailPage
    {
        public MasterMainPage()
        {
            Master = new MenuPage(this);
            Detail = new NavigationPage(new MainPage(this));
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Ana Sayfa";
        }

        /// <summary>
        /// Returning true consumes every hardware back press, so the app never closes or pops from
        /// here.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
           return true;
        }
    }
}
