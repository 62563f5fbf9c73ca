/*
 * Fiche progress states with explicit values 0 to 2.
 */
namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public enum FicheStatus
    {
        Active = 0,
        Waiting = 1,
        Completed = 2
    }
}
