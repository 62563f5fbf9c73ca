/*
 * Carries one fiche header for printing as a flat set of properties: an int RefNo, several
 * DateTime fields, many strings for codes, address, tax identifiers, notes and phones, and doubles
 * for tax, discounts, totals, currency and balances. Apart from one sum in the constructor,
 * nothing here computes an amount. Each figure is whatever the filling code assigns, so the
 * printed totals agree with each other only if that code keeps them consistent. The constructor
 * gives most strings "" and most numbers 0, with the exceptions noted below.
 */
using System;

namespace SoldaVel.Mobile.Model.Report.FicheGeneral
{
    public class eFicheHeader
    {
        /// <summary>
        /// These are the backing fields for the properties below. Each property reads and writes
        /// its field directly, and only four string getters guard against null.
        /// </summary>
        private int _RefNo;
        private DateTime _FisTarihi;
        private string _FisSaati;
        private string _DepoKodu;
        private string _SaticiKodu;
        private string _SaticiAdi;
        private string _CariKodu;
        private string _CariUnvan;
        private string _Adres1;
        private string _Adres2;
        private string _Adres3;
        private string _Ulke;
        private string _IL;
        private string _Ilce;
        private string _VergiDairesi;
        private string _VergiNo;
        private string _TCKNo;
        private DateTime _VadeTarihi;
        private string _EvrakNo;
        private string _OzelKod1;
        private string _OzelKod2;
        private string _OzelKod3;
        private string _Aciklama1;
        private string _Aciklama2;
        private string _Aciklama3;
        private double _KdvOran;
        private double _KdvTutar;
        private double _MalToplam;
        private double _KalemIskontoToplam;
        private double _IskontolarToplam;
        private double _AraToplam;
        private double _GenelIndirimToplam;
        private double _GenelIndirimOran;
        private double _GenelToplam;
        private DateTime _DovizTarihi;
        private string _DovizKodu;
        private double _DovizKuru;
        private double _DovizTutar;
        private DateTime _TeslimTarihi;
        private double _NakliYekunTutar;
        private double _NakliYekunToplam;
        private string _Telefon1;
        private string _Telefon2;
        private string _Fax1;
        private double _OncekiBakiye;
        private double _YeniBakiye;
        private string _GenelToplamYazi;

        public eFicheHeader()
        {
            RefNo = 0;
            // The dates start at DateTime.Now.Date, the local date at midnight when the object is
            // built, so an unfilled header holds that day rather than DateTime.MinValue.
            FisTarihi = DateTime.Now.Date;
            FisSaati = "";
            DepoKodu = "";
            SaticiKodu = "";
            SaticiAdi = "";
            CariKodu = "";
            CariUnvan = "";
            Adres1 = "";
            Adres2 = "";
            Adres3 = "";
            Ulke = "";
            IL = "";
            Ilce = "";
            VergiDairesi = "";
            VergiNo = "";
            VadeTarihi = DateTime.Now.Date;
            EvrakNo = "";
            OzelKod1 = "";
            OzelKod2 = "";
            OzelKod3 = "";
            Aciklama1 = "";
            Aciklama2 = "";
            Aciklama3 = "";
            KdvOran = 0;
            KdvTutar = 0;
            MalToplam = 0;
            KalemIskontoToplam = 0;
            AraToplam = 0;
            GenelIndirimToplam = 0;
            GenelIndirimOran = 0;
            GenelToplam = 0;
            DovizTarihi = DateTime.Now.Date;
            // DovizKodu starts as a single space, not "". string.IsNullOrEmpty therefore reports
            // it as having a value, while string.IsNullOrWhiteSpace treats it as blank.
            DovizKodu = " ";
            DovizKuru = 0;
            DovizTutar = 0;
            TeslimTarihi = DateTime.Now.Date;
            // IskontolarToplam is computed once here from KalemIskontoToplam and
            // GenelIndirimToplam, which were both just set to 0, so it starts at 0 + 0 = 0. Their
            // setters do not touch it, so after either one changes, IskontolarToplam keeps its old
            // value until it is assigned directly.
            IskontolarToplam = KalemIskontoToplam + GenelIndirimToplam;
            NakliYekunToplam = 0;
            NakliYekunTutar = 0;
            Telefon1 = "";
            Telefon2 = "";
            Fax1 = "";
            OncekiBakiye = 0;
            YeniBakiye = 0;
            GenelToplamYazi = "";
        }

        public int RefNo { get => _RefNo; set => _RefNo = value; }
        public DateTime FisTarihi { get => _FisTarihi; set => _FisTarihi = value; }
        public string FisSaati { get => _FisSaati; set => _FisSaati = value; }
        public string DepoKodu { get => _DepoKodu; set => _DepoKodu = value; }
        public string SaticiKodu { get => _SaticiKodu; set => _SaticiKodu = value; }
        public string SaticiAdi { get => _SaticiAdi; set => _SaticiAdi = value; }
        public string CariKodu { get => _CariKodu; set => _CariKodu = value; }
        public string CariUnvan { get => _CariUnvan; set => _CariUnvan = value; }
        public string Adres1 { get => _Adres1; set => _Adres1 = value; }
        public string Adres2 { get => _Adres2; set => _Adres2 = value; }
        public string Adres3 { get => _Adres3; set => _Adres3 = value; }
        public string Ulke { get => _Ulke; set => _Ulke = value; }
        public string IL { get => _IL; set => _IL = value; }
        public string Ilce { get => _Ilce; set => _Ilce = value; }
        public string VergiDairesi { get => _VergiDairesi; set => _VergiDairesi = value; }
        public string VergiNo { get => _VergiNo; set => _VergiNo = value; }
        /// <summary>
        /// The constructor does not set TCKNo, so it is null on a new instance, and unlike Telefon1
        /// its getter returns that null.
        /// </summary>
        public string TCKNo { get => _TCKNo; set => _TCKNo = value; }
        public DateTime VadeTarihi { get => _VadeTarihi; set => _VadeTarihi = value; }
        public string EvrakNo { get => _EvrakNo; set => _EvrakNo = value; }
        public string OzelKod1 { get => _OzelKod1; set => _OzelKod1 = value; }
        public string OzelKod2 { get => _OzelKod2; set => _OzelKod2 = value; }
        public string OzelKod3 { get => _OzelKod3; set => _OzelKod3 = value; }
        public string Aciklama1 { get => _Aciklama1; set => _Aciklama1 = value; }
        public string Aciklama2 { get => _Aciklama2; set => _Aciklama2 = value; }
        public string Aciklama3 { get => _Aciklama3; set => _Aciklama3 = value; }
        public double KdvOran { get => _KdvOran; set => _KdvOran = value; }
        public double KdvTutar { get => _KdvTutar; set => _KdvTutar = value; }
        /// <summary>
        /// MalToplam, AraToplam and GenelToplam are independent stored values. No getter derives
        /// one from another or from KdvTutar, KdvOran, GenelIndirimOran or the discount fields.
        /// </summary>
        public double MalToplam { get => _MalToplam; set => _MalToplam = value; }
        public double KalemIskontoToplam { get => _KalemIskontoToplam; set => _KalemIskontoToplam = value; }
        public double IskontolarToplam { get => _IskontolarToplam; set => _IskontolarToplam = value; }
        public double AraToplam { get => _AraToplam; set => _AraToplam = value; }
        public double GenelIndirimToplam { get => _GenelIndirimToplam; set => _GenelIndirimToplam = value; }
        public double GenelIndirimOran { get => _GenelIndirimOran; set => _GenelIndirimOran = value; }
        public double GenelToplam { get => _GenelToplam; set => _GenelToplam = value; }
        public DateTime DovizTarihi { get => _DovizTarihi; set => _DovizTarihi = value; }
        public string DovizKodu { get => _DovizKodu; set => _DovizKodu = value; }
        /// <summary>
        /// DovizKuru and DovizTutar are stored as given, and nothing here multiplies or divides
        /// them with GenelToplam.
        /// </summary>
        public double DovizKuru { get => _DovizKuru; set => _DovizKuru = value; }
        public double DovizTutar { get => _DovizTutar; set => _DovizTutar = value; }
        public DateTime TeslimTarihi { get => _TeslimTarihi; set => _TeslimTarihi = value; }
        public double NakliYekunTutar { get => _NakliYekunTutar; set => _NakliYekunTutar = value; }
        public double NakliYekunToplam { get => _NakliYekunToplam; set => _NakliYekunToplam = value; }
        /// <summary>
        /// Telefon1, Telefon2, Fax1 and GenelToplamYazi map a null backing field to "", so a null
        /// assigned from a data source reads back as empty. The other string properties return null
        /// if null is assigned.
        /// </summary>
        public string Telefon1 { get => _Telefon1 ?? ""; set => _Telefon1 = value; }
        public string Telefon2 { get => _Telefon2 ?? ""; set => _Telefon2 = value; }
        public string Fax1 { get => _Fax1 ?? ""; set => _Fax1 = value; }
        /// <summary>
        /// OncekiBakiye and YeniBakiye are both stored as given. The class does not derive one from
        /// the other using GenelToplam.
        /// </summary>
        public double OncekiBakiye { get => _OncekiBakiye; set => _OncekiBakiye = value; }
        public double YeniBakiye { get => _YeniBakiye; set => _YeniBakiye = value; }
        public string GenelToplamYazi { get => _GenelToplamYazi ?? ""; set => _GenelToplamYazi = value; }
    }
}
