namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    //Alış fişlerinin DOCUMENTTYPE değerleri (wMenuManager ile aynı)
    public enum eDocumentType
    {
        Invoice = 0,
        Order = 1
    }
}
