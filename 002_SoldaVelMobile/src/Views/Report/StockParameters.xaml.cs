/*
 * Holds a code and a name as two settable, initially null strings.
 */
namespace SoldaVel.Mobile.Views.Report
{
    class StockCost
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
