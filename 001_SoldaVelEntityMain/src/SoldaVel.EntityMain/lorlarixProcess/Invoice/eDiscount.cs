/*
 * Carries three plain values, a FICHE_ID with a DISCPER and a TOTAL, and has no logic.
 */
namespace SoldaVel.EntityMain.lorlarixProcess.Fiche 
{
    public class eDiscount
    {
        public int FICHE_ID { get; set; }
        public double DISCPER { get; set; }
        public double TOTAL { get; set; }
    }
}
