/*
 * Holds the header values of a document as a mutable set of fields behind public get/set
 * properties, with no behaviour beyond defaults. The constructor gives every member a starting
 * value, so a new instance holds no null strings: text is empty, amounts and counters are zero,
 * the three dates are today's local date at midnight, and the time field holds the current hour
 * and minute. No property derives its value from another, so totals, rates and balances stay
 * exactly as callers set them.
 */
using System;

namespace SoldaVel.EntityMain.FicheGeneral
{
    public class eFicheHeader
    {
        /// <summary>
        /// Backing fields are reached only through the properties below. A string field can still
        /// become null when a caller assigns null, and only some getters replace that null with an
        /// empty string.
        /// </summary>
        private string _RefNo;
        private DateTime _FisTarihi;
        private string _FisSaati;
        private string _DepoKodu;
        private string _SaticiKodu;
        private string _SaticiAdi;
        private string _CariKodu;
        private string _CariUnvan;
        private string _Adres1;
        private string _Adres2;
        private string _Ulke;
        private string _IL;
        private string _Ilce;
        private string _VergiDairesi;
        private string _VergiNo;
        private DateTime _VadeTarihi;
        private string _EvrakSeri;
        private int _EvrakNo;
        private string _OzelKod1;
        private string _OzelKod2;
        private string _OzelKod3;
        private string _Aciklama1;
        private string _Aciklama2;
        private string _Aciklama3;
        private string _Aciklama4;
        private string _Aciklama5;
        private double _KdvOran;
        private double _KdvTutar;
        private double _MalToplam;
        private double _IskontoToplam;
        private double _AraToplam;
        private double _GenelToplam;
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
        private string _ProjeKodu;
        private string _SorumlulukMerkezi;
        private string _EMail;
        /// <summary>
        /// RefNo is text, not a number, and starts as "0". Its getter has no null fallback, so
        /// assigning null reads back as null.
        /// </summary>
        public string RefNo { get { return _RefNo; } set { _RefNo = value; } }

        /// <summary>
        /// Fills every member through its property. Each setter here is a plain assignment, so the
        /// effect equals writing the fields directly.
        /// </summary>
        public eFicheHeader()
        {
            RefNo = "0";
            // DateTime.Now.Date drops the time of day, so FisTarihi, VadeTarihi and TeslimTarihi
            // all default to local midnight of the current day.
            FisTarihi = DateTime.Now.Date;
            // Zero-pads the hour to two digits by checking the string length: at 9 o'clock "9" has
            // length 1 and becomes "09", while 14 stays "14". The minute on the next line is
            // padded the same way.
            string Hour = DateTime.Now.Hour.ToString().Length > 1 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString();
            string Minute = DateTime.Now.Minute.ToString().Length > 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString();
            // Joins the padded parts with a colon into a 24-hour "HH:mm" string, so at 9:05 the
            // result is "09:05".
            FisSaati = Hour + ":" + Minute;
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
            // EvrakNo is an int, unlike RefNo, so its zero default is numeric rather than text.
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
            // DovizKodu starts as a single space, not an empty string. A check against "" or
            // string.IsNullOrEmpty therefore treats the default as set, while
            // string.IsNullOrWhiteSpace does not.
            DovizKodu = " ";
            // The exchange rate defaults to zero here, unlike the collection classes in this
            // document, which start their rates at 1.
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

        /// <summary>
        /// Each date, number and most string properties below are plain pass-throughs, so a null
        /// assigned to a string such as CariKodu reads back as null.
        /// </summary>
        public DateTime FisTarihi { get { return _FisTarihi; } set { _FisTarihi = value; } }
        public string FisSaati { get { return _FisSaati; } set { _FisSaati = value; } }
        public string DepoKodu { get { return _DepoKodu; } set { _DepoKodu = value; } }
        public string SaticiKodu { get { return _SaticiKodu; } set { _SaticiKodu = value; } }
        public string SaticiAdi { get { return _SaticiAdi; } set { _SaticiAdi = value; } }
        public string CariKodu { get { return _CariKodu; } set { _CariKodu = value; } }
        public string CariUnvan { get { return _CariUnvan; } set { _CariUnvan = value; } }
        public string Adres1 { get { return _Adres1; } set { _Adres1 = value; } }
        public string Adres2 { get { return _Adres2; } set { _Adres2 = value; } }
        public string Ulke { get { return _Ulke; } set { _Ulke = value; } }
        public string IL { get { return _IL; } set { _IL = value; } }
        public string Ilce { get { return _Ilce; } set { _Ilce = value; } }
        public string VergiDairesi { get { return _VergiDairesi; } set { _VergiDairesi = value; } }
        public string VergiNo { get { return _VergiNo; } set { _VergiNo = value; } }
        public DateTime VadeTarihi { get { return _VadeTarihi; } set { _VadeTarihi = value; } }
        public string EvrakSeri { get { return _EvrakSeri; } set { _EvrakSeri = value; } }
        public int EvrakNo { get { return _EvrakNo; } set { _EvrakNo = value; } }
        public string OzelKod1 { get { return _OzelKod1; } set { _OzelKod1 = value; } }
        public string OzelKod2 { get { return _OzelKod2; } set { _OzelKod2 = value; } }
        public string OzelKod3 { get { return _OzelKod3; } set { _OzelKod3 = value; } }
        public string Aciklama1 { get { return _Aciklama1; } set { _Aciklama1 = value; } }
        public string Aciklama2 { get { return _Aciklama2; } set { _Aciklama2 = value; } }
        public string Aciklama3 { get { return _Aciklama3; } set { _Aciklama3 = value; } }
        public string Aciklama4 { get { return _Aciklama4; } set { _Aciklama4 = value; } }
        public string Aciklama5 { get { return _Aciklama5; } set { _Aciklama5 = value; } }
        /// <summary>
        /// KdvOran, KdvTutar, MalToplam, IskontoToplam, AraToplam and GenelToplam are independent
        /// doubles. Setting one never updates another, so callers must keep them consistent.
        /// </summary>
        public double KdvOran { get { return _KdvOran; } set { _KdvOran = value; } }
        public double KdvTutar { get { return _KdvTutar; } set { _KdvTutar = value; } }
        public double MalToplam { get { return _MalToplam; } set { _MalToplam = value; } }
        public double IskontoToplam { get { return _IskontoToplam; } set { _IskontoToplam = value; } }
        public double AraToplam { get { return _AraToplam; } set { _AraToplam = value; } }
        public double GenelToplam { get { return _GenelToplam; } set { _GenelToplam = value; } }
        public string DovizKodu { get { return _DovizKodu; } set { _DovizKodu = value; } }
        public double DovizKuru { get { return _DovizKuru; } set { _DovizKuru = value; } }
        public double DovizTutar { get { return _DovizTutar; } set { _DovizTutar = value; } }
        public DateTime TeslimTarihi { get { return _TeslimTarihi; } set { _TeslimTarihi = value; } }
        public double NakliYekunTutar { get { return _NakliYekunTutar; } set { _NakliYekunTutar = value; } }
        public double NakliYekunToplam { get { return _NakliYekunToplam; } set { _NakliYekunToplam = value; } }
        /// <summary>
        /// From here, the getters of Telefon1, Telefon2, Fax1, GenelToplamYazi, ProjeKodu,
        /// SorumlulukMerkezi and EMail return an empty string when the field is null. They do not
        /// store that string, so the field stays null until a non-null value is assigned.
        /// </summary>
        public string Telefon1 { get { if (_Telefon1 != null) { return _Telefon1; } else { return ""; } } set { _Telefon1 = value; } }
        public string Telefon2 { get { if (_Telefon2 != null) { return _Telefon2; } else { return ""; } } set { _Telefon2 = value; } }
        public string Fax1 { get { if (_Fax1 != null) { return _Fax1; } else { return ""; } } set { _Fax1 = value; } }
        /// <summary>
        /// OncekiBakiye and YeniBakiye are not linked by any calculation here. YeniBakiye does not
        /// follow from OncekiBakiye plus GenelToplam unless a caller sets it that way.
        /// </summary>
        public double OncekiBakiye { get { return _OncekiBakiye; } set { _OncekiBakiye = value; } }
        public double YeniBakiye { get { return _YeniBakiye; } set { _YeniBakiye = value; } }
        public string GenelToplamYazi { get { if (_GenelToplamYazi != null) { return _GenelToplamYazi; } else { return ""; } } set { _GenelToplamYazi = value; } }
        public string ProjeKodu { get { if (_ProjeKodu != null) { return _ProjeKodu; } else { return ""; } } set { _ProjeKodu = value; } }
        public string SorumlulukMerkezi { get { if (_SorumlulukMerkezi != null) { return _SorumlulukMerkezi; } else { return ""; } } set { _SorumlulukMerkezi = value; } }
        public string EMail { get { if (_EMail != null) { return _EMail; } else { return ""; } } set { _EMail = value; } }
    }
}
