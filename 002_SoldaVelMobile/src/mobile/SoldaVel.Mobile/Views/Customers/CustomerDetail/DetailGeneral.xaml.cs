/*
 * Code-behind for a compiled XAML page derived from mCntPage, with no logic of its own.
 */
using SoldaVel.Mobile.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DetailGeneral : mCntPage
  {
    public DetailGeneral()
    {
      // Builds the controls declared in the paired XAML; named elements are null until this runs.
      InitializeComponent();
    }
  }
}
