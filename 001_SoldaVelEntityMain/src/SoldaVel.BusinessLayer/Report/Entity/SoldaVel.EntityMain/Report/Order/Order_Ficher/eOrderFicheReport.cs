/*
 * Holds rows for an order report. eOrderFicheReport groups a list of headers and a list of
 * eOrderFicheLines. Each line carries dates, account and stock identifiers, and decimal
 * quantities, prices, three discount rates, and net and currency amounts. No defaults are set, so
 * strings start as null.
 */
using System;
using System.Collections.Generic;

namespace SoldaVel.EntityMain.Report.Order.Orders
{
    /// <summary>
    /// Declares no members, so each header in FisBaslik carries no data.
    /// </summary>
    public class eOrderFicheHeader
    {

    }

    public class eOrderFicheLines
    {
        public DateTime Tarih { get; set; }
        public DateTime TerminTarih { get; set; }
        public int EtaRefNo { get; set; }
        public string CariKodu { get; set; }
        public string CariUnvan { get; set; }
        public string SaticiKodu { get; set; }
        public string StokKodu { get; set; }
        public string StokCins { get; set; }
        public string Birim { get; set; }
        public decimal Miktar { get; set; }
        public decimal Fiyat { get; set; }
        public decimal Tutar { get; set; }
        public decimal Isk1Oran { get; set; }
        public decimal Isk2Oran { get; set; }
        public decimal Isk3Oran { get; set; }
        public decimal NetFiyat { get; set; }
        public decimal NetTutar { get; set; }
        public string DovizKod { get; set; }
        public decimal DovizFiyat { get; set; }
        public decimal DovizTutar { get; set; }
    }

    public class eOrderFicheReport
    {
        public List<eOrderFicheHeader> FisBaslik { get; set; }
        public List<eOrderFicheLines> Hareketler { get; set; }
    }

}
