/*
 * Static holder whose nested eStatus gives four fiche states, numbered 0 through 3.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public static class eFiche
    {
        //eTempFiche.STATUS (eFicheStatus ile aynı değerler)
        public enum eStatus
        {
            ACTIVE = 0,
            WAITING = 1,
            SAVED = 2,
            TRANSFERRED = 3
        }
    }
}
