/*
 * Holds one line record as a flat set of settable values: strings, quantities, prices, amounts,
 * six numbered rate and amount pairs, totals, a date, three pairs of doubles and currency values.
 * Every getter returns its field and every setter stores the value unchanged, so no figure is
 * derived from another here. Callers that change a quantity, rate or price must update any total
 * they keep alongside it. The constructor gives every field a value, so no string starts null.
 */
using System;

namespace SoldaVel.EntityMain.FicheGeneral
{
    public class eFicheLine
    {
        /// <summary>
        /// Miktar, Miktar2, Miktar3, Miktar2Hesaplanmis and Miktar3Hesaplanmis start at 1, while
        /// every other number starts at 0. A new line therefore has quantity 1 in all five slots
        /// but zero in every price, rate and total field.
        /// </summary>
        public eFicheLine()
        {
            // The constructor can assign fields declared below it because declaration order inside
            // a C# class body does not matter.
            _DepoKodu = "";
            _StokKodu = "";
            _StokCinsi = "";
            _Birim = "";
            _BarkodKodu = "";
            _Miktar = 1;
            _Miktar2 = 1;
            _Miktar3 = 1;
            _Miktar2Hesaplanmis = 1;
            _Miktar3Hesaplanmis = 1;
            _Fiyat = 0;
            _Tutar = 0;
            _Aciklama = "";
            _KdvOran = 0;
            _Isk1Oran = 0;
            _Isk2Oran = 0;
            _Isk3Oran = 0;
            _Isk4Oran = 0;
            _Isk5Oran = 0;
            _Isk6Oran = 0;
            _Isk1Tutar = 0;
            _Isk2Tutar = 0;
            _Isk3Tutar = 0;
            _Isk4Tutar = 0;
            _Isk5Tutar = 0;
            _Isk6Tutar = 0;
            _IskontoToplam = 0;
            _KdvMatrah = 0;
            _KdvTutar = 0;
            _SatirToplam = 0;
            _NetTutar = 0;
            _NetFiyat = 0;
            // DateTime.Now.Date takes local today at midnight, so TeslimTarihi starts with no time
            // part.
            _TeslimTarihi = DateTime.Now.Date;
            _Hacim = 0;
            _Agirlik = 0;
            _Hacim2 = 0;
            _Agirlik2 = 0;
            _Agirlik3 = 0;
            _Hacim3 = 0;
            // SaticiKodu and SiraNo are auto-properties with no backing field declared here, so
            // they are set through the properties. DovizKodu through Resim also go through their
            // setters, which write the fields declared below.
            SaticiKodu = "";
            SiraNo = 0;
            DovizKodu = "";
            DovizKuru = 0;
            DovizFiyat = 0;
            DovizTutar = 0;
            RafKodu = "";
            Resim = "";
        }

        /// <summary>
        /// These are the backing fields for the properties below, and each property reads and
        /// writes exactly one of them.
        /// </summary>
        private string _DepoKodu;
        private string _StokKodu;
        private string _StokCinsi;
        private string _Birim;
        private string _BarkodKodu;
        private double _Miktar;
        private double _Miktar2;
        private double _Miktar3;
        /// <summary>
        /// Miktar2Hesaplanmis and Miktar3Hesaplanmis are stored apart from Miktar2 and Miktar3, and
        /// nothing here keeps the pairs in step.
        /// </summary>
        private double _Miktar2Hesaplanmis;
        private double _Miktar3Hesaplanmis;
        private double _Fiyat;
        private double _Tutar;
        private string _Aciklama;
        private double _KdvOran;
        /// <summary>
        /// The six rate fields match the six amount fields by number. The class never turns a rate
        /// into its amount, so the caller must set both.
        /// </summary>
        private double _Isk1Oran;
        private double _Isk2Oran;
        private double _Isk3Oran;
        private double _Isk4Oran;
        private double _Isk5Oran;
        private double _Isk6Oran;
        private double _Isk1Tutar;
        private double _Isk2Tutar;
        private double _Isk3Tutar;
        private double _Isk4Tutar;
        private double _Isk5Tutar;
        private double _Isk6Tutar;
        /// <summary>
        /// IskontoToplam is a separate stored double, and nothing in this class sums Isk1Tutar to
        /// Isk6Tutar into it. A caller changing one of those amounts must update this total as
        /// well.
        /// </summary>
        private double _IskontoToplam;
        private double _KdvMatrah;
        private double _KdvTutar;
        /// <summary>
        /// KdvMatrah, KdvTutar, SatirToplam, NetTutar and NetFiyat are likewise stored, not
        /// computed. For example, setting Fiyat to 10 and Miktar to 3 leaves Tutar at whatever it
        /// held, which is 0 for a fresh line.
        /// </summary>
        private double _SatirToplam;
        private double _NetTutar;
        private double _NetFiyat;
        private DateTime _TeslimTarihi;
        private double _Hacim;
        private double _Agirlik;
        private double _Hacim2;
        private double _Agirlik2;
        private double _Hacim3;
        private double _Agirlik3;
        private string _DovizKodu;
        private double _DovizKuru;
        private double _DovizFiyat;
        private double _DovizTutar;
        private string _RafKodu;
        private string _Resim;
     

        public string DepoKodu
        {
            get { return _DepoKodu; }
            set { _DepoKodu = value; }
        }

        public string StokKodu
        {
            get { return _StokKodu; }
            set { _StokKodu = value; }
        }

        public string StokCinsi
        {
            get { return _StokCinsi; }
            set { _StokCinsi = value; }
        }

        public string Birim
        {
            get { return _Birim; }
            set { _Birim = value; }
        }

        public string BarkodKodu
        {
            get { return _BarkodKodu; }
            set { _BarkodKodu = value; }
        }

        /// <summary>
        /// Plain storage: zero or negative quantities are accepted, since no setter in this class
        /// checks a range.
        /// </summary>
        public double Miktar
        {
            get { return _Miktar; }
            set { _Miktar = value; }
        }

        public double Miktar2
        {
            get { return _Miktar2; }
            set { _Miktar2 = value; }
        }

        public double Miktar3
        {
            get { return _Miktar3; }
            set { _Miktar3 = value; }
        }

        public double Miktar2Hesaplanmis
        {
            get { return _Miktar2Hesaplanmis; }
            set { _Miktar2Hesaplanmis = value; }
        }

        public double Miktar3Hesaplanmis
        {
            get { return _Miktar3Hesaplanmis; }
            set { _Miktar3Hesaplanmis = value; }
        }

        public double Fiyat
        {
            get { return _Fiyat; }
            set { _Fiyat = value; }
        }

        public double Tutar
        {
            get { return _Tutar; }
            set { _Tutar = value; }
        }

        public string Aciklama
        {
            get { return _Aciklama; }
            set { _Aciklama = value; }
        }

        public double KdvOran
        {
            get { return _KdvOran; }
            set { _KdvOran = value; }
        }

        public double Isk1Oran
        {
            get { return _Isk1Oran; }
            set { _Isk1Oran = value; }
        }

        public double Isk2Oran
        {
            get { return _Isk2Oran; }
            set { _Isk2Oran = value; }
        }

        public double Isk3Oran
        {
            get { return _Isk3Oran; }
            set { _Isk3Oran = value; }
        }

        public double Isk4Oran
        {
            get { return _Isk4Oran; }
            set { _Isk4Oran = value; }
        }

        public double Isk5Oran
        {
            get { return _Isk5Oran; }
            set { _Isk5Oran = value; }
        }

        public double Isk6Oran
        {
            get { return _Isk6Oran; }
            set { _Isk6Oran = value; }
        }

        public double Isk1Tutar
        {
            get { return _Isk1Tutar; }
            set { _Isk1Tutar = value; }
        }

        public double Isk2Tutar
        {
            get { return _Isk2Tutar; }
            set { _Isk2Tutar = value; }
        }

        public double Isk3Tutar
        {
            get { return _Isk3Tutar; }
            set { _Isk3Tutar = value; }
        }

        public double Isk4Tutar
        {
            get { return _Isk4Tutar; }
            set { _Isk4Tutar = value; }
        }

        public double Isk5Tutar
        {
            get { return _Isk5Tutar; }
            set { _Isk5Tutar = value; }
        }

        public double Isk6Tutar
        {
            get { return _Isk6Tutar; }
            set { _Isk6Tutar = value; }
        }

        public double IskontoToplam
        {
            get { return _IskontoToplam; }
            set { _IskontoToplam = value; }
        }

        public double KdvMatrah
        {
            get { return _KdvMatrah; }
            set { _KdvMatrah = value; }
        }

        public double KdvTutar
        {
            get { return _KdvTutar; }
            set { _KdvTutar = value; }
        }

        public double SatirToplam
        {
            get { return _SatirToplam; }
            set { _SatirToplam = value; }
        }

        public double NetTutar
        {
            get { return _NetTutar; }
            set { _NetTutar = value; }
        }

        public double NetFiyat
        {
            get { return _NetFiyat; }
            set { _NetFiyat = value; }
        }

        /// <summary>
        /// Accepts any DateTime, including one with a time part, even though the constructor starts
        /// it at midnight.
        /// </summary>
        public DateTime TeslimTarihi
        {
            get { return _TeslimTarihi; }
            set { _TeslimTarihi = value; }
        }

        /// <summary>
        /// An auto-property set to empty in the constructor. SiraNo below starts at 0 and accepts
        /// any int, with no check for duplicates across lines.
        /// </summary>
        public string SaticiKodu { get; set; }

        public int SiraNo { get; set; }

        /// <summary>
        /// Hacim, Agirlik and their 2 and 3 variants are six independent doubles, all starting at
        /// 0, with no link between them here.
        /// </summary>
        public double Hacim
        {
            get { return _Hacim; }
            set { _Hacim = value; }
        }

        public double Agirlik
        {
            get { return _Agirlik; }
            set { _Agirlik = value; }
        }

        public double Hacim2
        {
            get { return _Hacim2; }
            set { _Hacim2 = value; }
        }

        public double Agirlik2
        {
            get { return _Agirlik2; }
            set { _Agirlik2 = value; }
        }

        public double Hacim3
        {
            get { return _Hacim3; }
            set { _Hacim3 = value; }
        }

        public double Agirlik3
        {
            get { return _Agirlik3; }
            set { _Agirlik3 = value; }
        }

        public string DovizKodu
        {
            get { return _DovizKodu; }
            set { _DovizKodu = value; }
        }

        /// <summary>
        /// DovizKuru starts at 0. Neither DovizFiyat nor DovizTutar is derived from it or from
        /// Fiyat, so all three are set separately.
        /// </summary>
        public double DovizKuru
        {
            get { return _DovizKuru; }
            set { _DovizKuru = value; }
        }

        public double DovizFiyat
        {
            get { return _DovizFiyat; }
            set { _DovizFiyat = value; }
        }

        public double DovizTutar
        {
            get { return _DovizTutar; }
            set { _DovizTutar = value; }
        }

        public string RafKodu
        {
            get { return _RafKodu; }
            set { _RafKodu = value; }
        }

        /// <summary>
        /// Resim holds a string exactly as given and starts empty, and the class does nothing else
        /// with it.
        /// </summary>
        public string Resim
        {
            get { return _Resim; }
            set { _Resim = value; }
        }
    }
}
