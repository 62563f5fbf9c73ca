/*
 * Declares a ContentPage subclass that adds nothing of its own.
 */
using Xamarin.Forms;

namespace SoldaVel.Mobile.CustomControls
{
    public class mCntPage : ContentPage
    {
    }
}
