/*
 * Assembles the tabs for editing one temporary fiche (info, item search, item list and totals),
 * with a title built from the fiche's source and direction.
 */
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Views.Stock;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Fiche
{
    public class pageFiche : TabbedPage
    {
        public pageFiche(eTempFiche Fiche)
        {
            Title = FicheTitle(Fiche);
            Children.Add(new FicheInfo(Fiche));
            Children.Add(new SearchItem(Model.ProcessType.FICHE));
            Children.Add(new ItemList());
            Children.Add(new FicheTotal());
        }

        static string FicheTitle(eTempFiche Fiche)
        {
            // SOURCE 1, 2, 3 and 5 each pick a word and any other value gives "FİŞİ"; for example,
            // SOURCE 2 with PURCHASEORSALES 1 gives "SATIŞ İRSALİYESİ", and only 0 means "ALIŞ".
            string kind = Fiche.SOURCE == 1 ? "FATURASI" : Fiche.SOURCE == 2 ? "İRSALİYESİ" : Fiche.SOURCE == 3 ? "SİPARİŞİ" : Fiche.SOURCE == 5 ? "TEKLİFİ" : "FİŞİ";
            return (Fiche.PURCHASEORSALES == 0 ? "ALIŞ " : "SATIŞ ") + kind;
        }
    }
}
