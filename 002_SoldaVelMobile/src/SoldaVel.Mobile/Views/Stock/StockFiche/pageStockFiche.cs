/*
 * Three-tab stock fiche screen with item search, item list and totals; only a non-null fiche of
 * DocumentType.Split gets the count-fiche title, every other case the warehouse-fiche title.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Stock.StockFiche
{
    public class pageStockFiche : TabbedPage
    {
        public pageStockFiche(eTempStockFiche Fiche)
        {
            Title = Fiche != null && Fiche.DOCUMENTTYPE == (int)DocumentType.Split ? "Sayım Fişi" : "Depo Fişi";
            Children.Add(new SearchItem(2));
            Children.Add(new sfItemList());
            Children.Add(new sfFicheTotal(Fiche));
        }
    }
}
