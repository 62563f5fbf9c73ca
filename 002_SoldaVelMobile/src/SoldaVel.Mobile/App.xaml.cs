/*
 * Starts the application by loading its XAML resources and opening a navigation stack rooted at a
 * LoginPage built with argument 0.
 */
using SoldaVel.Mobile.Views.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new LoginPage(0));
        }
    }
}
