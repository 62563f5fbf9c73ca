/*
 * Holds the header fields of a collection document for reporting, as plain get/set properties over
 * private backing fields with no logic beyond defaults. The constructor gives each string it
 * assigns an empty string, the date today's date and the number zero, so a new header can be bound
 * without null checks. The getters of SaticiKodu and SaticiAdi also guard against null. The other
 * strings return null if a caller later assigns null.
 */
using System;

namespace SoldaVel.EntityMain.Report.Collection
{
    public class eCollectionHeader
    {
        private string _Aciklama1;
        private string _Aciklama2;
        private string _Aciklama3;
        private string _Aciklama4;
        private string _Aciklama5;
        private DateTime _FisTarihi;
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
        private string _EvrakSeri;
        private int _EvrakNo;
        private string _SaticiKodu;
        private string _SaticiAdi;

        /// <summary>
        /// Assigns through the public setters rather than the fields. SaticiAdi is the only
        /// property left unassigned here, and it still reads as an empty string because its getter
        /// turns a null field into "".
        /// </summary>
        public eCollectionHeader()
        {
            Aciklama1 = "";
            Aciklama2 = "";
            Aciklama3 = "";
            Aciklama4 = "";
            Aciklama5 = "";
            // DateTime.Now.Date keeps only the local calendar day with a midnight time, so a
            // header built at 14:35 carries that day at 00:00.
            FisTarihi = DateTime.Now.Date;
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
            EvrakSeri = "";
            EvrakNo = 0;
            SaticiKodu = "";
        }

        public string Aciklama1
        {
            get { return _Aciklama1; }
            set { _Aciklama1 = value; }
        }

        public string Aciklama2
        {
            get { return _Aciklama2; }
            set { _Aciklama2 = value; }
        }

        public string Aciklama3
        {
            get { return _Aciklama3; }
            set { _Aciklama3 = value; }
        }

        public string Aciklama4
        {
            get { return _Aciklama4; }
            set { _Aciklama4 = value; }
        }

        public string Aciklama5
        {
            get { return _Aciklama5; }
            set { _Aciklama5 = value; }
        }

        public DateTime FisTarihi
        {
            get { return _FisTarihi; }
            set { _FisTarihi = value; }
        }

        public string CariKodu
        {
            get { return _CariKodu; }
            set { _CariKodu = value; }
        }

        public string CariUnvan
        {
            get { return _CariUnvan; }
            set { _CariUnvan = value; }
        }

        public string Adres1
        {
            get { return _Adres1; }
            set { _Adres1 = value; }
        }

        public string Adres2
        {
            get { return _Adres2; }
            set { _Adres2 = value; }
        }

        public string Adres3
        {
            get { return _Adres3; }
            set { _Adres3 = value; }
        }

        public string Ulke
        {
            get { return _Ulke; }
            set { _Ulke = value; }
        }

        public string IL
        {
            get { return _IL; }
            set { _IL = value; }
        }

        public string Ilce
        {
            get { return _Ilce; }
            set { _Ilce = value; }
        }

        public string VergiDairesi
        {
            get { return _VergiDairesi; }
            set { _VergiDairesi = value; }
        }

        public string VergiNo
        {
            get { return _VergiNo; }
            set { _VergiNo = value; }
        }

        public string EvrakSeri
        {
            get { return _EvrakSeri; }
            set { _EvrakSeri = value; }
        }

        /// <summary>
        /// Zero is the constructor default, so a header that is never given a number reports
        /// EvrakNo as 0.
        /// </summary>
        public int EvrakNo
        {
            get { return _EvrakNo; }
            set { _EvrakNo = value; }
        }

        /// <summary>
        /// Returns "" while the field is null but does not store it, so the field itself stays null
        /// until a value is set.
        /// </summary>
        public string SaticiKodu
        {
            get { if (_SaticiKodu != null) return _SaticiKodu; return ""; }
            set { _SaticiKodu = value; }
        }

        public string SaticiAdi
        {
            get { if (_SaticiAdi != null) return _SaticiAdi; return ""; }
            set { _SaticiAdi = value; }
        }

    }

}
