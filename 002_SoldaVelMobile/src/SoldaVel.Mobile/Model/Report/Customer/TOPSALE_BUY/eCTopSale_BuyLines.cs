/*
 * Describes one report row: two strings and two numbers, each tagged with a Report attribute that
 * gives its caption.
 */
namespace SoldaVel.Mobile.Model.Report.Customer.TOPSALE_BUY
{
    public class eCTopSale_BuyLines
    {
        [Report(Caption = "Kod")]
        public string CariKodu { get; set; }

        /// <summary>
        /// CariUnvan is the only column here that sets a Width, 250.
        /// </summary>
        [Report(Caption = "Ünvan",Width =250)]
        public string CariUnvan { get; set; }

        [Report(Caption = "Tutar", DisplayFormat = "{0:N2}")]
        public double Tutar { get; set; }

        [Report(Caption = "Har.Adet", DisplayFormat = "{0:N2}")]
        public int HareketAdet { get; set; }
    }
}
