/*
 * Describes one stock report row: a code, a text and four double figures, each tagged with a
 * Report caption.
 */
namespace SoldaVel.Mobile.Model.Report.Customer.TopStock
{
    public class eCTopStockLines
    {
        [Report(Caption = "Kod")]
        public string StokKodu { get; set; }

        /// <summary>
        /// StokCinsi is the only column here that sets a Width, 250.
        /// </summary>
        [Report(Caption = "Cinsi",Width =250)]
        public string StokCinsi { get; set; }

        /// <summary>
        /// The "{0:N2}" format gives group separators and two decimals, so 1234.5 shows as 1,234.50
        /// under an en-US culture.
        /// </summary>
        [Report(Caption = "Miktar",DisplayFormat = "{0:N2}")]
        public double Miktar { get; set; }

        [Report(Caption = "Bakiye", DisplayFormat = "{0:N2}")]
        public double Bakiye { get; set; }

        [Report(Caption = "Fiyat", DisplayFormat = "{0:N2}")]
        public double Fiyat { get; set; }

        [Report(Caption = "Tutar", DisplayFormat = "{0:N2}")]
        public double Tutar { get; set; }

        
    }
}
