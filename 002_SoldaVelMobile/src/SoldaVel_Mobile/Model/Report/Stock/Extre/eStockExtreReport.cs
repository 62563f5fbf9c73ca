/*
 * Shapes the stock extre report. The header holds two DateTime values and the StokKodu/StokCinsi
 * pair, each row is one grid line with a date fixed on the left plus text, quantity, price and
 * currency columns, and the wrapper pairs one header with the list of rows.
 */
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.Report.Stock.Extre
{
    public class eStockExtreHeader
    {
        public DateTime BaslangicTarihi { get; set; }
        public DateTime BitisTarihi { get; set; }
        public string StokKodu { get; set; }
        public string StokCinsi { get; set; }
    }

    public class eStockExtreLines
    {
        [ReportAttribute(Caption = "Tarih",FixedStyle =DevExpress.Mobile.DataGrid.FixedStyle.Left, DisplayFormat ="dd-MM-yyyy")]
        public DateTime Tarih { get; set; }
        /// <summary>
        /// The caption "İ" with Width 40 makes IslemTipi a narrow column. The 40 overrides the
        /// default of 0 that columns without a Width keep.
        /// </summary>
        [ReportAttribute(Caption = "İ",Width =40)]
        public string IslemTipi { get; set; }
        [ReportAttribute(Caption = "Depo")]
        public string DepoKodu { get; set; }
        [ReportAttribute(Caption = "Cari Ünvan",Width =250)]
        public string CariUnvan { get; set; }
        [ReportAttribute(Caption = "Giriş", DisplayFormat = "{0:N2}")]
        public double Giris { get; set; }
        [ReportAttribute(Caption = "Çıkış", DisplayFormat = "{0:N2}")]
        public double Cikis { get; set; }
        /// <summary>
        /// No column in this row type has IsTotalSummary, so the rows get no totals. Bakiye is a
        /// stored value for each row, not a running figure computed here.
        /// </summary>
        [ReportAttribute(Caption = "Bakiye", DisplayFormat = "{0:N2}")]
        public double Bakiye { get; set; }
        [ReportAttribute(Caption = "Net Fiyat", DisplayFormat = "{0:N2}")]
        public double NetFiyat { get; set; }
        [ReportAttribute(Caption = "Döviz",Width =60)]
        public string DovizKodu { get; set; }
        [ReportAttribute(Caption = "Döv.Fiyat", DisplayFormat = "{0:N2}")]
        public double DovizFiyat { get; set; }
        [ReportAttribute(Caption = "Ref", Width = 60)]
        public int RefNo { get; set; }

    }

    public class eStockExtreReport
    {
        public eStockExtreHeader FisBaslik { get; set; }
        public List<eStockExtreLines>Hareketler { get; set; }
    }
}
