// Stand-in for the company's SoldaVel server: tables whose app classes live in the mobile project or need keys (columns mirrored from the app's reads), and the route plan.
using SoldaVel.EntityMain.Currency;
using SQLite;

namespace SoldaVel.Server
{
    [Table("eCurrencyRate")]
    public class CurrencyRateRow : eCurrencyRate
    {
        [PrimaryKey, AutoIncrement] public new int ID { get; set; }
    }

    [Table("eRoot")]
    public class RootRow
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
        public int CompanyID { get; set; }
        public int OrderNumber { get; set; }
        public string RootDate { get; set; } = "";
        public string UserCode { get; set; } = "";
        public string UserName { get; set; } = "";
        public string CustomerCode { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public bool isCompleted { get; set; }
    }

    [Table("RoutePlan")]
    public class RoutePlan
    {
        public string UserCode { get; set; } = "";
        public string Days { get; set; } = "";
        public int OrderNumber { get; set; }
        public string CustomerCode { get; set; } = "";
    }

    [Table("RouteCompletion")]
    public class RouteCompletion
    {
        public string UserCode { get; set; } = "";
        public string RootDate { get; set; } = "";
        public string CustomerCode { get; set; } = "";
    }
}
