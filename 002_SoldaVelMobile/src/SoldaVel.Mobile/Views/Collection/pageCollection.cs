/*
 * Opens the collection or payment tabs for one fiche from the local collection database. An
 * already active fiche is reused; otherwise one is prepared for the given customer. The page then
 * gets a detail tab for that fiche and a totals tab.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.SQLiteManager.Collection;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Collection
{
    public class pageCollection : TabbedPage
    {
        public pageCollection(eCustomerCardDefination CustomerCard, int CollectionType)
        {
            eCollectionFiche Fiche;
            eOperationResult<eCollectionFiche> Result;
            using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
            {
                Fiche = CollectionLDB.GetActiveFiche();
                // A new fiche is prepared only when none is active and a card was given, so a null
                // card with no active fiche ends in the message branch below.
                if (Fiche == null && CustomerCard != null)
                    Fiche = CollectionLDB.PrepareCollectionFiche(CustomerCard, CollectionType, out Result);
            }

            if (Fiche == null)
            {
                Title = "Tahsilat";
                sData.ShortMessage("Tahsilat/Ödeme fişi oluşturulamadı.");
                return;
            }

            // The title and the detail tab use the fiche's own COLLECTIONTYPE, which for a reused
            // fiche can differ from the CollectionType argument.
            Title = Fiche.CUSTOMER_NAME + " - " + (Fiche.COLLECTIONTYPE == (int)eCollectionType.ÖDEME ? "ÖDEME" : "TAHSİLAT");
            Children.Add(new CollectionDetail(Fiche, Fiche.COLLECTIONTYPE));
            Children.Add(new CollectionTotal());
        }
    }
}
