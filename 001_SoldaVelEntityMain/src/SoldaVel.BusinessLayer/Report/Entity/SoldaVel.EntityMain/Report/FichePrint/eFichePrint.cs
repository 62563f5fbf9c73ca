/*
 * Defines the data that is filled in for printing a document. eFichePrint pairs a list of
 * eTempFichePrintReport items with one eReportParameter. The Temp header and line classes derive
 * from eFicheHeader and eFicheLine, and their constructors only give each inherited field a
 * starting value. The discount and VAT total rows are plain property bags with no defaults, so
 * their strings start as null and their numbers as zero.
 */
using System;
using System.Collections.Generic;
using SoldaVel.EntityMain.Report.Order.TempFichePrint;
using SoldaVel.EntityMain.FicheGeneral;

namespace SoldaVel.EntityMain.Report.FichePrint
{
    public class eFichePrint
    {
        public List<eTempFichePrintReport> Fiche { get; set; }
        public eReportParameter Parameters { get; set; }
    }

    public class eTempFicheDiscounts
    {
        public string Aciklama { get; set; }
        public double Oran { get; set; }
        public double Tutar { get; set; }
    }

    public class eTempFicheHeader : eFicheHeader
    {
        public eTempFicheHeader()
        {
            // RefNo is a string here, so its starting value is the text "0", not a number.
            RefNo = "0";
            FisTarihi = DateTime.Now.Date;

            // Pads the hour to two digits by checking its string length. Hour 7 gives "7", which
            // has length 1, so it becomes "07", while hour 14 stays "14". Dakika follows the same
            // rule, so FisSaati reads like "07:05".
            string Saat = DateTime.Now.Hour.ToString().Length > 1 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString();
            string Dakika = DateTime.Now.Minute.ToString().Length > 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString();

            FisSaati = Saat + ":" + Dakika;
            DepoKodu = "";
            SaticiKodu = "";
            SaticiAdi = "";
            CariKodu = "";
            CariUnvan = "";
            Adres1 = "";
            Adres2 = "";
            Ulke = "";
            IL = "";
            Ilce = "";
            VergiDairesi = "";
            VergiNo = "";
            VadeTarihi = DateTime.Now.Date;
            EvrakSeri = "";
            EvrakNo = 0;
            OzelKod1 = "";
            OzelKod2 = "";
            OzelKod3 = "";
            Aciklama1 = "";
            Aciklama2 = "";
            Aciklama3 = "";
            Aciklama4 = "";
            Aciklama5 = "";
            KdvOran = 0;
            KdvTutar = 0;
            MalToplam = 0;
            AraToplam = 0;
            GenelToplam = 0;
            DovizKodu = " ";
            DovizKuru = 0;
            DovizTutar = 0;
            TeslimTarihi = DateTime.Now.Date;
            IskontoToplam = 0;
            NakliYekunToplam = 0;
            NakliYekunTutar = 0;
            Telefon1 = "";
            Telefon2 = "";
            Fax1 = "";
            OncekiBakiye = 0;
            YeniBakiye = 0;
            GenelToplamYazi = "";
            ProjeKodu = "";
            SorumlulukMerkezi = "";
            EMail = "";
        }
    }

    public class eTempFicheLines : eFicheLine
    {
        public eTempFicheLines()
        {
            DepoKodu = "";
            StokKodu = "";
            StokCinsi = "";
            Birim = "";
            BarkodKodu = "";
            // Quantities start at 1, and all prices, discounts, VAT and totals start at 0. A new
            // line therefore counts one unit with no amount until a caller fills it in.
            Miktar = 1;
            Miktar2 = 1;
            Miktar2Hesaplanmis = 1;
            Miktar3 = 1;
            Miktar3Hesaplanmis = 1;
            Fiyat = 0;
            Tutar = 0;
            Aciklama = "";
            KdvOran = 0;
            Isk1Oran = 0;
            Isk2Oran = 0;
            Isk3Oran = 0;
            Isk4Oran = 0;
            Isk5Oran = 0;
            Isk6Oran = 0;
            Isk1Tutar = 0;
            Isk2Tutar = 0;
            Isk3Tutar = 0;
            Isk4Tutar = 0;
            Isk5Tutar = 0;
            Isk6Tutar = 0;
            IskontoToplam = 0;
            KdvMatrah = 0;
            KdvTutar = 0;
            SatirToplam = 0;
            NetTutar = 0;
            NetFiyat = 0;
            TeslimTarihi = DateTime.Now.Date;
            Hacim = 0;
            Hacim2 = 0;
            Hacim3 = 0;
            Agirlik = 0;
            Agirlik2 = 0;
            Agirlik3 = 0;
            SaticiKodu = "";
            SiraNo = 0;
            DovizKodu = "";
            DovizKuru = 0;
            DovizFiyat = 0;
            DovizTutar = 0;
            RafKodu = "";
        }
    }

    /// <summary>
    /// Like eTempFicheDiscounts, this class has no constructor, so Aciklama is null and the three
    /// doubles are zero until they are set.
    /// </summary>
    public class eTempFicheVatTotals
    {
        public string Aciklama { get; set; }
        public double Matrah { get; set; }
        public double Tutar { get; set; }
        public double KdvOran { get; set; }
    }

}
