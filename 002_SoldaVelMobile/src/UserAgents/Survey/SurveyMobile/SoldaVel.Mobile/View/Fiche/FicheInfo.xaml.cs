/*
 * A page that binds its XAML controls to the given eTempFiche and sets the tab title and icon.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FicheInfo : mCntPage
    {
        eTempFiche _TempFiche;

        public FicheInfo(eTempFiche TempFiche)
        {
            _TempFiche = TempFiche;
            InitializeComponent();

            Title = "Fiş Bilgisi";
            IconImageSource = "infoFiche.png";
            BindingContext = _TempFiche;

            // Any value other than 1, such as 0 or 2, hides the image.
            imgEInvoice.IsVisible = _TempFiche.IS_EINVOCE_CUSTOMER == 1;
        }
    }
}
