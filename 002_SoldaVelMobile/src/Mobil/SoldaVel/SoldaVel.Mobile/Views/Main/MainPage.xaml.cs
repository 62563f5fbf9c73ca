using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Main {
    /// <summary>
    /// ANASAYFA
    /// </summary>
    public partial class MainPage : ContentPage {
    }
}
