/*
 * Shows one stock card as four tabs: general, price, warehouse balance and graphics; a null card
 * gets a fixed title, and the warehouse tab then receives null.
 */
using SoldaVel.EntityMain.Stock;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Stock.StockDetail
{
    public class pageStockDetail : TabbedPage
    {
        public pageStockDetail(eStockCard Card)
        {
            Title = Card == null ? "Ürün Detayı" : Card.NAME;
            Children.Add(new sDetailGeneral(Card));
            Children.Add(new sDetailPrice(Card));
            Children.Add(new sDetailWarehouse(Card == null ? null : Card.WarehouseBalance));
            Children.Add(new sDetailGraphics(Card));
        }
    }
}
