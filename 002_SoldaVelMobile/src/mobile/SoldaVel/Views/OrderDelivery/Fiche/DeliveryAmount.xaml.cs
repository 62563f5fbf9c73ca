/*
 * Fills the second-unit delivery quantity when the first quantity field loses focus, scaling it by
 * the stock card's UNIT2MULTIPLE.
 */
using SoldaVel.EntityMain.Stock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche 
{
    public partial class DeliveryAmount : CustomControls.mCntPage
    {
        private void TxtDeliveryAmount_Unfocused(object sender, FocusEventArgs e)
        {
            // Blank text counts as zero instead of being parsed.
            double qty1 = string.IsNullOrWhiteSpace(txtDeliveryAmount.Text) ? 0 : Helper.sData.convertDoubleFromString(txtDeliveryAmount.Text);

            // A zero factor leaves the second field unchanged.
            if (_stockCard.UNIT2MULTIPLE != 0)
            {
                double qty2 = 0;
                if (_stockCard.UNIT2MULTIPLE > 0)
                {
                    qty2 = qty1 * _stockCard.UNIT2MULTIPLE;
                }
                else
                {
                    // A negative factor divides instead: factor -4 turns 8 into 8 / -4 * -1 = 2,
                    // while factor 4 would give 32.
                    qty2 = qty1 / _stockCard.UNIT2MULTIPLE * -1;
                }

                txtDeliveryAmount2.Text = SoldaVel.Mobile.Helper.sData.convertStringFromDouble(Helper.sData.UnitDecimal(), qty2);
            }
        }

    }
}
