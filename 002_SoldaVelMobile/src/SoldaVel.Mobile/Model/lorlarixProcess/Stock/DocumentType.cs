namespace SoldaVel.Mobile.Model.lorlarixProcess.Stock
{
    //Stok fişi DOCUMENTTYPE değerleri (25-Ambar, 50-Sayım)
    public enum DocumentType
    {
        ClearOut = 25,
        Split = 50
    }
}
