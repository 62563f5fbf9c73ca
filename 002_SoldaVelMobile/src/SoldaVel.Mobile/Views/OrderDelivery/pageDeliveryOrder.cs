/*
 * Shows delivery tabs for an order fiche: its lines, an amount page that callers can switch to
 * through GotoAmountPage, and totals.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Views.OrderDelivery.Fiche;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.OrderDelivery
{
    public class pageDeliveryOrder : TabbedPage
    {
        readonly DeliveryAmount _AmountPage;

        public pageDeliveryOrder(FICHE Fiche)
        {
            // A null fiche or header gives a default title, and DeliveryItems then receives null
            // lines instead of the page throwing.
            Title = Fiche?.FicheHeader?.CUSTOMERNAME ?? "Sipariş Teslimatı";
            _AmountPage = new DeliveryAmount();
            Children.Add(new DeliveryItems(Fiche?.FicheLines));
            Children.Add(_AmountPage);
            Children.Add(new DeliveryTotal());
        }

        public void GotoAmountPage()
        {
            CurrentPage = _AmountPage;
        }
    }
}
