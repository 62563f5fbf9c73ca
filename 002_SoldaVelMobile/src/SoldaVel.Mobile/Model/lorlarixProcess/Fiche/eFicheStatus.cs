namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    //eTempFiche.STATUS (0-Aktif, 1-Bekleyen, 2-Transfer edilmeyen, 3-Transfer edilen)
    public enum eFicheStatus
    {
        notStarted = 0,
        Wait = 1,
        inProgress = 1,
        Saved = 2,
        Transferred = 3
    }
}
