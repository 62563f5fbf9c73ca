namespace SoldaVel.Mobile.Model.lorlarixProcess.Stock
{
    //Stok fişi satır tipi (LINETYPE): 0-Stok kartı
    public enum StockLineType
    {
        ClearStock = 0
    }
}
