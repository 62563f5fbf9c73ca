/*
 * Shows one customer card as six tabs: general, address, authorized people, analysis, graphics and
 * process. Each tab is fed from its own part of the given eCustomerCard.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
    public class pageCustomerDetail : TabbedPage
    {
        public pageCustomerDetail(eCustomerCard CardDetail)
        {
            // A missing CardDefination gives a generic title, and the general tab then binds to
            // null with its labels left unfilled.
            Title = CardDetail.CardDefination == null ? "Cari Detay" : CardDetail.CardDefination.DEFINITION_;

            var general = new DetailGeneral { BindingContext = CardDetail.CardDefination };
            // Only the visibility of the balance block depends on the user's authorization; the
            // balance text is still filled whenever a definition exists.
            general.stackCustomerBalance.IsVisible = sData.ActiveUser.AuthorizationDetail.ShowCustomerBalance;
            if (CardDetail.CardDefination != null)
            {
                general.lblBakiye.Text = sData.convertStringFromDouble(sData.TotalDecimal(), CardDetail.CardDefination.MAINBALANCE);
                general.lblEfatura.Text = CardDetail.CardDefination.CAREFATFLAG == 1 ? "EVET" : "HAYIR";
            }

            Children.Add(general);
            Children.Add(new DetailAddress(CardDetail.Address));
            Children.Add(new DetailAuthorized(CardDetail.Authorized));
            Children.Add(new DetailAnalyze(CardDetail.CustomerAnalyzeList));
            Children.Add(new DetailGraphics(CardDetail));
            Children.Add(new DetailProcess(CardDetail));
        }
    }
}
