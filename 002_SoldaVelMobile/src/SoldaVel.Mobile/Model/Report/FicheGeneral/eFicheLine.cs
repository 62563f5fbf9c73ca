/*
 * Models a business document in two plain data holders: eFicheLine stores one line's warehouse,
 * stock, unit, quantity, price, discount, VAT and total values, and eTempFiche stores the header
 * with customer, address, salesman, numbering, currency, totals and status flags. Neither class
 * computes any value from another, so code that fills a line or header must keep discounts, VAT
 * and totals consistent itself. The constructors start most fields at empty strings, zeros or
 * today's date. Many eTempFiche string getters also turn a null into an empty string, and Report
 * attributes mark which header fields appear as grid columns and which are hidden.
 */
using System;

namespace SoldaVel.Mobile.Model.Report.FicheGeneral
{
    /// <summary>
    /// One document line. Every property is a plain get/set over a private field, so assigned
    /// values are stored as given, with no rounding, no range checks and no change notification.
    /// </summary>
    public class eFicheLine
    {
        private string _DepoKodu;

        public string DepoKodu
        {
            get { return _DepoKodu; }
            set { _DepoKodu = value; }
        }
        private string _StokKodu;

        public string StokKodu
        {
            get { return _StokKodu; }
            set { _StokKodu = value; }
        }
        private string _StokCinsi;

        public string StokCinsi
        {
            get { return _StokCinsi; }
            set { _StokCinsi = value; }
        }
        private string _Birim;

        public string Birim
        {
            get { return _Birim; }
            set { _Birim = value; }
        }
        private string _BarkodKodu;

        public string BarkodKodu
        {
            get { return _BarkodKodu; }
            set { _BarkodKodu = value; }
        }
        /// <summary>
        /// Miktar and Miktar2 are two separate stored quantities; neither is derived from the other
        /// here, and negative or zero values are accepted.
        /// </summary>
        private double _Miktar;

        public double Miktar
        {
            get { return _Miktar; }
            set { _Miktar = value; }
        }
        private double _Miktar2;

        public double Miktar2
        {
            get { return _Miktar2; }
            set { _Miktar2 = value; }
        }
        /// <summary>
        /// Fiyat and Tutar are stored independently: setting Miktar or Fiyat does not update Tutar,
        /// so Tutar matches them only if the caller assigns it again after either changes.
        /// </summary>
        private double _Fiyat;

        public double Fiyat
        {
            get { return _Fiyat; }
            set { _Fiyat = value; }
        }
        private double _Tutar;

        public double Tutar
        {
            get { return _Tutar; }
            set { _Tutar = value; }
        }
        private string _Aciklama;

        public string Aciklama
        {
            get { return _Aciklama; }
            set { _Aciklama = value; }
        }
        /// <summary>
        /// Stored as a double with no range check; nothing in this class fixes whether it holds a
        /// percentage such as 18 or a fraction such as 0.18.
        /// </summary>
        private double _KdvOran;

        public double KdvOran
        {
            get { return _KdvOran; }
            set { _KdvOran = value; }
        }
        /// <summary>
        /// The three discount rates (Isk1Oran to Isk3Oran) each pair with an amount field further
        /// down (Isk1Tutar to Isk3Tutar); rates and amounts are set separately and never reconciled
        /// here.
        /// </summary>
        private double _Isk1Oran;

        public double Isk1Oran
        {
            get { return _Isk1Oran; }
            set { _Isk1Oran = value; }
        }
        private double _Isk2Oran;

        public double Isk2Oran
        {
            get { return _Isk2Oran; }
            set { _Isk2Oran = value; }
        }
        private double _Isk3Oran;

        public double Isk3Oran
        {
            get { return _Isk3Oran; }
            set { _Isk3Oran = value; }
        }
        private double _Isk1Tutar;

        public double Isk1Tutar
        {
            get { return _Isk1Tutar; }
            set { _Isk1Tutar = value; }
        }
        private double _Isk2Tutar;

        public double Isk2Tutar
        {
            get { return _Isk2Tutar; }
            set { _Isk2Tutar = value; }
        }
        private double _Isk3Tutar;

        public double Isk3Tutar
        {
            get { return _Isk3Tutar; }
            set { _Isk3Tutar = value; }
        }
        /// <summary>
        /// Kept apart from the three per-line discount amounts; nothing here adds it into them or
        /// into IskontoToplam.
        /// </summary>
        private double _GenelIskontoTutar;

        public double GenelIskontoTutar
        {
            get { return _GenelIskontoTutar; }
            set { _GenelIskontoTutar = value; }
        }
        /// <summary>
        /// Not summed from Isk1Tutar, Isk2Tutar, Isk3Tutar or GenelIskontoTutar; it holds whatever
        /// total the caller assigns, so it can differ from their sum.
        /// </summary>
        private double _IskontoToplam;

        public double IskontoToplam
        {
            get { return _IskontoToplam; }
            set { _IskontoToplam = value; }
        }
        /// <summary>
        /// KdvMatrah and KdvTutar are independent stores; KdvTutar is not worked out from KdvMatrah
        /// and KdvOran in this class.
        /// </summary>
        private double _KdvMatrah;

        public double KdvMatrah
        {
            get { return _KdvMatrah; }
            set { _KdvMatrah = value; }
        }
        private double _KdvTutar;

        public double KdvTutar
        {
            get { return _KdvTutar; }
            set { _KdvTutar = value; }
        }
        /// <summary>
        /// SatirToplam, NetTutar and NetFiyat are plain stored results as well, set by the caller
        /// rather than calculated from the price, discount and VAT fields above.
        /// </summary>
        private double _SatirToplam;

        public double SatirToplam
        {
            get { return _SatirToplam; }
            set { _SatirToplam = value; }
        }
        private double _NetTutar;

        public double NetTutar
        {
            get { return _NetTutar; }
            set { _NetTutar = value; }
        }
        private double _NetFiyat;

        public double NetFiyat
        {
            get { return _NetFiyat; }
            set { _NetFiyat = value; }
        }
        /// <summary>
        /// A full DateTime, so a time part can be stored even though the constructor only ever sets
        /// a date at midnight.
        /// </summary>
        private DateTime _TeslimTarihi;

        public DateTime TeslimTarihi
        {
            get { return _TeslimTarihi; }
            set { _TeslimTarihi = value; }
        }

        /// <summary>
        /// Gives each field declared above a non-null start: every string becomes "", every double
        /// 0, and TeslimTarihi today's date, so a new line can be read or displayed without null
        /// checks on those fields.
        /// </summary>
        public eFicheLine()
        {
            DepoKodu = "";
            StokKodu = "";
            StokCinsi = "";
            Birim = "";
            BarkodKodu = "";
            Miktar = 0;
            Miktar2 = 0;
            Fiyat = 0;
            Tutar = 0;
            Aciklama = "";
            KdvOran = 0;
            Isk1Oran = 0;
            Isk2Oran = 0;
            Isk3Oran = 0;
            Isk1Tutar = 0;
            Isk2Tutar = 0;
            Isk3Tutar = 0;
            GenelIskontoTutar = 0;
            IskontoToplam = 0;
            KdvMatrah = 0;
            KdvTutar = 0;
            SatirToplam = 0;
            NetTutar = 0;
            NetFiyat = 0;
            // DateTime.Now.Date is today's local date with a zero time part, so the value follows
            // the device clock and time zone at construction.
            TeslimTarihi = DateTime.Now.Date;
        }

        /// <summary>
        /// These two auto-properties are not touched by the constructor, so SaticiKodu starts null,
        /// unlike the other strings, and SiraNo starts at 0.
        /// </summary>
        public string SaticiKodu { get; set; }
        public int SiraNo { get; set; }
    }

    /// <summary>
    /// Document header. Visible properties carry a Report caption; the rest are marked IsVisible =
    /// false. Numeric and flag properties are plain stores, while most string properties guard
    /// against null on read.
    /// </summary>
    public class eTempFiche
    {
        private string _DATE;

        /// <summary>
        /// Stored as a string; the constructor fills it as yyyy-MM-dd. The attribute requests a
        /// column fixed at the left.
        /// </summary>
        [Report(Caption = "Tarih", FixedStyle = DevExpress.Mobile.DataGrid.FixedStyle.Left, DisplayFormat = "dd-MM-yyyy")]
        public string DATE
        {
            get { return _DATE; }
            set { _DATE = value; }
        }
        private string _CUSTOMERCODE;

        /// <summary>
        /// Null-guard pattern used by many string properties here: the getter replaces a null field
        /// with "" and keeps it, so setting null and reading back yields "".
        /// </summary>
        [Report(Caption = "Kod")]
        public string CUSTOMERCODE
        {
            get {
                // Writing "" back into the field means the branch runs only on the first read
                // after a null was set; later reads return the stored empty string.
                if (_CUSTOMERCODE == null)
                {
                    _CUSTOMERCODE = "";
                }
                return _CUSTOMERCODE; }
            set { _CUSTOMERCODE = value; }
        }
        private string _CUSTOMERNAME;

        /// <summary>
        /// Same null guard as CUSTOMERCODE; this column also requests a Width of 250.
        /// </summary>
        [Report(Caption = "Ünvan",Width =250)]
        public string CUSTOMERNAME
        {
            get {
                if(_CUSTOMERNAME == null)
                {
                    _CUSTOMERNAME = "";
                }
                return _CUSTOMERNAME; }
            set { _CUSTOMERNAME = value; }
        }
        private string _SALESMAN_NAME;

        /// <summary>
        /// Guarded against null, while the related SALESMAN_CODE below has no guard and returns
        /// null if one is assigned.
        /// </summary>
        [Report(Caption = "Plasiyer")]
        public string SALESMAN_NAME
        {
            get {
                if (_SALESMAN_NAME == null)
                {
                    _SALESMAN_NAME = "";
                }
                return _SALESMAN_NAME; }
            set { _SALESMAN_NAME = value; }
        }

        private string _DOCUMENT_SERIAL;

        /// <summary>
        /// Guarded string serial; DOCUMENT_NUMBER below is an int, so an unset number reads as 0
        /// rather than empty.
        /// </summary>
        [Report(Caption = "EvrakSeri")]
        public string DOCUMENT_SERIAL
        {
            get {
                if (_DOCUMENT_SERIAL == null)
                {
                    _DOCUMENT_SERIAL = "";
                }
                return _DOCUMENT_SERIAL; }
            set { _DOCUMENT_SERIAL = value; }
        }
        private int _DOCUMENT_NUMBER;

        [Report(Caption = "EvrakNo")]
        public int DOCUMENT_NUMBER
        {
            get {
                return _DOCUMENT_NUMBER; }
            set { _DOCUMENT_NUMBER = value; }
        }
        private double _GENERAL_TOTAL;

        /// <summary>
        /// Plain stored total; the attribute asks for a Sum total summary under this column.
        /// Nothing in this class derives it from PRODUCT_TOTAL, LINE_DISCOUNTS, SUBTOTAL or
        /// VAT_TOTAL.
        /// </summary>
        [Report(Caption = "Gen.Topl.", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double GENERAL_TOTAL
        {
            get { return _GENERAL_TOTAL; }
            set { _GENERAL_TOTAL = value; }
        }
        private string _DOCUMENT_CURRENCY_CODE;

        /// <summary>
        /// No null guard: the constructor sets "", but a later null assignment is returned as null.
        /// </summary>
        [Report(Caption = "Döviz")]
        public string DOCUMENT_CURRENCY_CODE
        {
            get { return _DOCUMENT_CURRENCY_CODE; }
            set { _DOCUMENT_CURRENCY_CODE = value; }
        }
        private double _DOCUMENT_CURRENCY_CURR;

        /// <summary>
        /// The constructor starts this rate at 1, while ALT_CURRENCY_CURR starts at 0.
        /// </summary>
        [Report(Caption = "Kur")]
        public double DOCUMENT_CURRENCY_CURR
        {
            get { return _DOCUMENT_CURRENCY_CURR; }
            set { _DOCUMENT_CURRENCY_CURR = value; }
        }
        private double _DOCUMENT_CURRENCY_TOTAL;

        /// <summary>
        /// Summed like GENERAL_TOTAL, but not calculated from it and DOCUMENT_CURRENCY_CURR here;
        /// both totals are set independently.
        /// </summary>
        [Report(Caption = "Döv.Tutar", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = DevExpress.Mobile.DataGrid.SummaryType.Sum)]
        public double DOCUMENT_CURRENCY_TOTAL
        {
            get { return _DOCUMENT_CURRENCY_TOTAL; }
            set { _DOCUMENT_CURRENCY_TOTAL = value; }
        }
        private string _COUNTRY;

        /// <summary>
        /// COUNTRY, CITY and TOWN all use the null-to-empty getter pattern.
        /// </summary>
        [Report(Caption = "Ülke")]
        public string COUNTRY
        {
            get {
                if (_COUNTRY == null)
                {
                    _COUNTRY = "";
                }
                return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        private string _CITY;

        [Report(Caption = "İL")]
        public string CITY
        {
            get {
                if (_CITY == null)
                {
                    _CITY = "";
                }
                return _CITY; }
            set { _CITY = value; }
        }
        private string _TOWN;

        [Report(Caption = "İLÇE")]
        public string TOWN
        {
            get {
                if (_TOWN == null)
                {
                    _TOWN = "";
                }
                return _TOWN; }
            set { _TOWN = value; }
        }
        private string _DORLARIA_REC_REFNO;

        /// <summary>
        /// Unlike the other guarded strings, this getter returns "" without storing it, so the
        /// field itself stays null if null was assigned. The column requests a Width of 60.
        /// </summary>
        [Report(Caption = "Ref",Width =60)]
        public string DORLARIA_REC_REFNO
        {
            get {
                if (_DORLARIA_REC_REFNO != null)
                {
                    return _DORLARIA_REC_REFNO;
                }
                else
                {
                    return "";
                }
                }
            set { _DORLARIA_REC_REFNO = value; }
        }
        private string _GUID;

        /// <summary>
        /// Hidden and unguarded; starts as "" from the constructor and can be set back to null.
        /// </summary>
        [Report(IsVisible = false)]
        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }
        private int _STATUS;

        [Report(IsVisible = false)]
        public int STATUS
        {
            get { return _STATUS; }
            set { _STATUS = value; }
        }
        private int _SOURCE;

        [Report(IsVisible = false)]
        public int SOURCE
        {
            get { return _SOURCE; }
            set { _SOURCE = value; }
        }
        private int _DOCUMENTTYPE;

        [Report(IsVisible = false)]
        public int DOCUMENTTYPE
        {
            get { return _DOCUMENTTYPE; }
            set { _DOCUMENTTYPE = value; }
        }
        /// <summary>
        /// Hidden date string in yyyy-MM-dd, set to today by the constructor.
        /// </summary>
        private string _DELIVERYDATE;

        [Report(IsVisible = false)]
        public string DELIVERYDATE
        {
            get {
                // If null is assigned later, each read returns today's date formatted as
                // yyyy-MM-dd instead of storing it, so two reads on either side of midnight give
                // different values.
                if (_DELIVERYDATE != null)
                {
                    return _DELIVERYDATE;
                }
                else
                {
                    return DateTime.Now.Date.ToString("yyyy-MM-dd");
                }
                 }
            set { _DELIVERYDATE = value; }
        }
        private string _TIME;

        /// <summary>
        /// Hours and minutes as HH:mm text, built in the constructor; no guard, so a null
        /// assignment is returned as null.
        /// </summary>
        [Report(IsVisible = false)]
        public string TIME
        {
            get { return _TIME; }
            set { _TIME = value; }
        }
        private int _BRANCH_NR;

        [Report(IsVisible = false)]
        public int BRANCH_NR
        {
            get { return _BRANCH_NR; }
            set { _BRANCH_NR = value; }
        }
        private int _FIRM_NR;

        [Report(IsVisible = false)]
        public int FIRM_NR
        {
            get { return _FIRM_NR; }
            set { _FIRM_NR = value; }
        }
        private int _WAREHOUSE_NO;

        /// <summary>
        /// WAREHOUSE_NO is a plain int, while WAREHOUSE_NAME below is null-guarded; the two are not
        /// linked.
        /// </summary>
        [Report(IsVisible = false)]
        public int WAREHOUSE_NO
        {
            get { return _WAREHOUSE_NO; }
            set { _WAREHOUSE_NO = value; }
        }
        private string _WAREHOUSE_NAME;

        [Report(IsVisible = false)]
        public string WAREHOUSE_NAME
        {
            get {
                if(_WAREHOUSE_NAME == null)
                {
                    _WAREHOUSE_NAME = "";
                }
                return _WAREHOUSE_NAME; }
            set { _WAREHOUSE_NAME = value; }
        }
        private string _SALESMAN_CODE;

        /// <summary>
        /// No null guard, unlike SALESMAN_NAME.
        /// </summary>
        [Report(IsVisible = false)]
        public string SALESMAN_CODE
        {
            get { return _SALESMAN_CODE; }
            set { _SALESMAN_CODE = value; }
        }
        private int _ADDRESSNO;

        [Report(IsVisible = false)]
        public int ADDRESSNO
        {
            get { return _ADDRESSNO; }
            set { _ADDRESSNO = value; }
        }
        private string _ADDRESS1;

        [Report(IsVisible = false)]
        public string ADDRESS1
        {
            get {
                if (_ADDRESS1 == null)
                {
                    _ADDRESS1 = "";
                }
                return _ADDRESS1; }
            set { _ADDRESS1 = value; }
        }
        private string _ADDRESS2;

        [Report(IsVisible = false)]
        public string ADDRESS2
        {
            get {
                if (_ADDRESS2 == null)
                {
                    _ADDRESS2 = "";
                }
                return _ADDRESS2; }
            set { _ADDRESS2 = value; }
        }
        private string _TAXOFFICE;

        [Report(IsVisible = false)]
        public string TAXOFFICE
        {
            get {
                if (_TAXOFFICE == null)
                {
                    _TAXOFFICE = "";
                }
                return _TAXOFFICE; }
            set { _TAXOFFICE = value; }
        }
        private string _TAXNUMBER;

        /// <summary>
        /// Same null-to-empty pattern as the other address fields.
        /// </summary>
        [Report(IsVisible = false)]
        public string TAXNUMBER
        {
            get {
                if (_TAXNUMBER == null)
                {
                    _TAXNUMBER = "";
                }
               
                return _TAXNUMBER; }
            set { _TAXNUMBER = value; }
        }
        private int _PAYMENT_NO;

        [Report(IsVisible = false)]
        public int PAYMENT_NO
        {
            get { return _PAYMENT_NO; }
            set { _PAYMENT_NO = value; }
        }
        private string _SPECODE1;

        /// <summary>
        /// SPECODE1 and SPECODE2 both use the null-to-empty getter.
        /// </summary>
        [Report(IsVisible = false)]
        public string SPECODE1
        {
            get {
                if (_SPECODE1 == null)
                {
                    _SPECODE1 = "";
                }
                return _SPECODE1; }
            set { _SPECODE1 = value; }
        }
        private string _SPECODE2;

        [Report(IsVisible = false)]
        public string SPECODE2
        {
            get {
                if (_SPECODE2 == null)
                {
                    _SPECODE2 = "";
                }
                return _SPECODE2; }
            set { _SPECODE2 = value; }
        }
        private string _GEN_EXPL1;

        [Report(IsVisible = false)]
        public string GEN_EXPL1
        {
            get {
                if (_GEN_EXPL1 == null)
                {
                    _GEN_EXPL1 = "";
                }
                return _GEN_EXPL1; }
            set { _GEN_EXPL1 = value; }
        }
        private string _GEN_EXPL2;

        [Report(IsVisible = false)]
        public string GEN_EXPL2
        {
            get {
                if (_GEN_EXPL2 == null)
                {
                    _GEN_EXPL2 = "";
                }
                return _GEN_EXPL2; }
            set { _GEN_EXPL2 = value; }
        }
        private string _GEN_EXPL3;

        [Report(IsVisible = false)]
        public string GEN_EXPL3
        {
            get {
                if (_GEN_EXPL3 == null)
                {
                    _GEN_EXPL3 = "";
                }
                return _GEN_EXPL3; }
            set { _GEN_EXPL3 = value; }
        }
        private string _GEN_EXPL4;

        /// <summary>
        /// GEN_EXPL4 and GEN_EXPL5 are not set by the constructor, but their getters still return
        /// "" on the first read because the fields start null.
        /// </summary>
        [Report(IsVisible = false)]
        public string GEN_EXPL4
        {
            get {
                if(_GEN_EXPL4 == null)
                {
                    _GEN_EXPL4 = "";
                }
                return _GEN_EXPL4; }
            set { _GEN_EXPL4 = value; }
        }
        private string _GEN_EXPL5;

        [Report(IsVisible = false)]
        public string GEN_EXPL5
        {
            get {
                if(_GEN_EXPL5 == null)
                {
                    _GEN_EXPL5 = "";
                }
                return _GEN_EXPL5; }
            set { _GEN_EXPL5 = value; }
        }
        private double _VAT_RATE;

        /// <summary>
        /// A single stored rate for the header; it is not tied to the KdvOran values on any
        /// eFicheLine.
        /// </summary>
        [Report(IsVisible = false)]
        public double VAT_RATE
        {
            get { return _VAT_RATE; }
            set { _VAT_RATE = value; }
        }
        private double _PRODUCT_TOTAL;

        /// <summary>
        /// PRODUCT_TOTAL, LINE_DISCOUNTS, SUBTOTAL and VAT_TOTAL are independent stores with no
        /// arithmetic between them in this class.
        /// </summary>
        [Report(IsVisible = false)]
        public double PRODUCT_TOTAL
        {
            get { return _PRODUCT_TOTAL; }
            set { _PRODUCT_TOTAL = value; }
        }
        private double _LINE_DISCOUNTS;

        [Report(IsVisible = false)]
        public double LINE_DISCOUNTS
        {
            get { return _LINE_DISCOUNTS; }
            set { _LINE_DISCOUNTS = value; }
        }
        private double _SUBTOTAL;

        [Report(IsVisible = false)]
        public double SUBTOTAL
        {
            get { return _SUBTOTAL; }
            set { _SUBTOTAL = value; }
        }
        private double _VAT_TOTAL;

        [Report(IsVisible = false)]
        public double VAT_TOTAL
        {
            get { return _VAT_TOTAL; }
            set { _VAT_TOTAL = value; }
        }
        private int _IS_EINVOCE_CUSTOMER;

        /// <summary>
        /// Held as an int rather than a bool; the constructor starts it at 0.
        /// </summary>
        [Report(IsVisible = false)]
        public int IS_EINVOCE_CUSTOMER
        {
            get { return _IS_EINVOCE_CUSTOMER; }
            set { _IS_EINVOCE_CUSTOMER = value; }
        }
        private string _EMAIL;

        [Report(IsVisible = false)]
        public string EMAIL
        {
            get {
                if (_EMAIL == null)
                {
                    _EMAIL = "";
                }
                return _EMAIL; }
            set { _EMAIL = value; }
        }
        private string _TRANSFER_ERROR;

        /// <summary>
        /// Guarded string, so an unset error reads as "" rather than null.
        /// </summary>
        [Report(IsVisible = false)]
        public string TRANSFER_ERROR
        {
            get {
                if(_TRANSFER_ERROR == null)
                {
                    _TRANSFER_ERROR = "";
                }
                return _TRANSFER_ERROR; }
            set { _TRANSFER_ERROR = value; }
        }
        private bool _CREATE_INVOICE_AFTERORDER;

        /// <summary>
        /// The bool flags here all start false in the constructor.
        /// </summary>
        [Report(IsVisible = false)]
        public bool CREATE_INVOICE_AFTERORDER
        {
            get { return _CREATE_INVOICE_AFTERORDER; }
            set { _CREATE_INVOICE_AFTERORDER = value; }
        }
        private bool _CREATE_WAYBILL_AFTERORDER;

        [Report(IsVisible = false)]
        public bool CREATE_WAYBILL_AFTERORDER
        {
            get { return _CREATE_WAYBILL_AFTERORDER; }
            set { _CREATE_WAYBILL_AFTERORDER = value; }
        }
        private int _COMMON_REFNO;

        [Report(IsVisible = false)]
        public int COMMON_REFNO
        {
            get { return _COMMON_REFNO; }
            set { _COMMON_REFNO = value; }
        }
        private string _CLOSING_CASHBANK_CODE;

        [Report(IsVisible = false)]
        public string CLOSING_CASHBANK_CODE
        {
            get { return _CLOSING_CASHBANK_CODE; }
            set { _CLOSING_CASHBANK_CODE = value; }
        }
        private int _NORMALRETURN;

        /// <summary>
        /// Not set by the constructor; it keeps the int default of 0, as do ORDER_STATUS and
        /// CUSTOMERGROUPNO.
        /// </summary>
        [Report(IsVisible = false)]
        public int NORMALRETURN
        {
            get { return _NORMALRETURN; }
            set { _NORMALRETURN = value; }
        }
        private int _SHIPPED_TYPE;

        [Report(IsVisible = false)]
        public int SHIPPED_TYPE
        {
            get { return _SHIPPED_TYPE; }
            set { _SHIPPED_TYPE = value; }
        }
        private bool _isORDER_CONFIRMED;

        [Report(IsVisible = false)]
        public bool isORDER_CONFIRMED
        {
            get { return _isORDER_CONFIRMED; }
            set { _isORDER_CONFIRMED = value; }
        }
        private bool _ROOT_ENABLE;

        [Report(IsVisible = false)]
        public bool ROOT_ENABLE
        {
            get { return _ROOT_ENABLE; }
            set { _ROOT_ENABLE = value; }
        }
        private bool _ROOT_ORDER_ENABLE;

        [Report(IsVisible = false)]
        public bool ROOT_ORDER_ENABLE
        {
            get { return _ROOT_ORDER_ENABLE; }
            set { _ROOT_ORDER_ENABLE = value; }
        }
        private int _ROOT_ORDER_NUMBER;

        [Report(IsVisible = false)]
        public int ROOT_ORDER_NUMBER
        {
            get { return _ROOT_ORDER_NUMBER; }
            set { _ROOT_ORDER_NUMBER = value; }
        }
        private string _ROOT_USERCODE;

        [Report(IsVisible = false)]
        public string ROOT_USERCODE
        {
            get { return _ROOT_USERCODE; }
            set { _ROOT_USERCODE = value; }
        }
        private int _ORDER_STATUS;

        [Report(IsVisible = false)]
        public int ORDER_STATUS
        {
            get { return _ORDER_STATUS; }
            set { _ORDER_STATUS = value; }
        }

        private int _PURCHASEORSALES;

        [Report(IsVisible = false)]
        public int PURCHASEORSALES
        {
            get { return _PURCHASEORSALES; }
            set { _PURCHASEORSALES = value; }
        }
        private int _CLOSINGTYPE;

        [Report(IsVisible = false)]
        public int CLOSINGTYPE
        {
            get { return _CLOSINGTYPE; }
            set { _CLOSINGTYPE = value; }
        }
        private int _DOCUMENT_CURRENCY_NO;

        /// <summary>
        /// The currency numbers DOCUMENT_CURRENCY_NO, MAIN_CURRENCY_NO and ALT_CURRENCY_NO all
        /// start at 0.
        /// </summary>
        [Report(IsVisible = false)]
        public int DOCUMENT_CURRENCY_NO
        {
            get { return _DOCUMENT_CURRENCY_NO; }
            set { _DOCUMENT_CURRENCY_NO = value; }
        }
        private int _MAIN_CURRENCY_NO;

        [Report(IsVisible = false)]
        public int MAIN_CURRENCY_NO
        {
            get { return _MAIN_CURRENCY_NO; }
            set { _MAIN_CURRENCY_NO = value; }
        }
        private int _ALT_CURRENCY_NO;

        [Report(IsVisible = false)]
        public int ALT_CURRENCY_NO
        {
            get { return _ALT_CURRENCY_NO; }
            set { _ALT_CURRENCY_NO = value; }
        }
        private double _ALT_CURRENCY_CURR;

        /// <summary>
        /// Starts at 0 in the constructor, unlike DOCUMENT_CURRENCY_CURR, which starts at 1.
        /// </summary>
        [Report(IsVisible = false)]
        public double ALT_CURRENCY_CURR
        {
            get { return _ALT_CURRENCY_CURR; }
            set { _ALT_CURRENCY_CURR = value; }
        }
        private int _CUSTOMERGROUPNO;

        [Report(IsVisible = false)]
        public int CUSTOMERGROUPNO
        {
            get { return _CUSTOMERGROUPNO; }
            set { _CUSTOMERGROUPNO = value; }
        }
        private int _DOCUMENT_POSITION;

        [Report(IsVisible = false)]
        public int DOCUMENT_POSITION
        {
            get { return _DOCUMENT_POSITION; }
            set { _DOCUMENT_POSITION = value; }
        }
        private string _RESP_CENTER;

        [Report(IsVisible = false)]
        public string RESP_CENTER
        {
            get { return _RESP_CENTER; }
            set { _RESP_CENTER = value; }
        }
        private int _TRADENO;

        /// <summary>
        /// The constructor gives this property 6; it is the only int property with a nonzero
        /// default.
        /// </summary>
        [Report(IsVisible = false)]
        public int TRADENO
        {
            get { return _TRADENO; }
            set { _TRADENO = value; }
        }
        private int _TRADETYPE;

        [Report(IsVisible = false)]
        public int TRADETYPE
        {
            get { return _TRADETYPE; }
            set { _TRADETYPE = value; }
        }
        private string _PROJECT_CODE;

        [Report(IsVisible = false)]
        public string PROJECT_CODE
        {
            get { return _PROJECT_CODE; }
            set { _PROJECT_CODE = value; }
        }
        private string _DISCOUNT_CODE;

        [Report(IsVisible = false)]
        public string DISCOUNT_CODE
        {
            get { return _DISCOUNT_CODE; }
            set { _DISCOUNT_CODE = value; }
        }
        private int _CASH_SERVICE;

        [Report(IsVisible = false)]
        public int CASH_SERVICE
        {
            get { return _CASH_SERVICE; }
            set { _CASH_SERVICE = value; }
        }
        private int _CUSTOMER_PRICE_LIST_NO;

        [Report(IsVisible = false)]
        public int CUSTOMER_PRICE_LIST_NO
        {
            get { return _CUSTOMER_PRICE_LIST_NO; }
            set { _CUSTOMER_PRICE_LIST_NO = value; }
        }

        /// <summary>
        /// Builds a new header with every string it sets non-null, date and time stamped from the
        /// device clock, and numeric and flag fields at their defaults. Several properties are left
        /// untouched and keep language defaults.
        /// </summary>
        public eTempFiche()
        {
            this.GUID = "";
            this.STATUS = 0;
            this.SOURCE = 0;
            this.DORLARIA_REC_REFNO = "";
            this.COMMON_REFNO = 0;

            // DATE and DELIVERYDATE both become today's local date in yyyy-MM-dd form.
            this.DATE= DateTime.Now.Date.ToString("yyyy-MM-dd");

            this.DELIVERYDATE= DateTime.Now.Date.ToString("yyyy-MM-dd");

            string Saat;
            string Dakika;

            // Hour is 0 to 23, so a single-digit hour gets a leading zero: 7 becomes "07", while
            // 14 stays "14".
            if (DateTime.Now.Hour.ToString().Length <= 1)
            {
                Saat = "0" + DateTime.Now.Hour.ToString();
            }
            else
            {
                Saat = DateTime.Now.Hour.ToString();
            }

            // Minute works the same way: 5 becomes "05", 42 stays "42", so 7:05 yields TIME
            // "07:05".
            if (DateTime.Now.Minute.ToString().Length <= 1)
            {
                Dakika = "0" + DateTime.Now.Minute.ToString();
            }
            else
            {
                Dakika = DateTime.Now.Minute.ToString();
            }

            this.TIME = Saat + ":" + Dakika;

            // Identification - Document Type
            this.DOCUMENTTYPE = 0;

            // Header
            this.WAREHOUSE_NO = 0;
            this.WAREHOUSE_NAME = "";
            this.SALESMAN_CODE = "";

            // Address Data
            this.CUSTOMERCODE = "";
            // These assignments pass through the guarded setters; the getters would already return
            // "" for the string fields, but assigning them here fills the backing fields
            // themselves.
            this.CUSTOMERNAME = "";
            this.ADDRESSNO = 0;
            this.ADDRESS1 = "";
            this.ADDRESS2 = "";
            this.COUNTRY = "";
            this.CITY = "";
            this.TOWN = "";
            this.TAXOFFICE = "";
            this.TAXNUMBER = "";

            // Payment Plan
            this.PAYMENT_NO = 0;
            //Special Codes
            this.DOCUMENT_SERIAL = "";
            this.DOCUMENT_NUMBER = 0;
            this.SPECODE1 = "";
            this.SPECODE2 = "";

            // Document Explanations
            this.GEN_EXPL1 = "";
            this.GEN_EXPL2 = "";
            this.GEN_EXPL3 = "";

            // Document Total Info
            this.VAT_RATE = 0;
            // All document totals start at 0 and stay so until a caller assigns them; nothing here
            // sums the lines.
            this.VAT_TOTAL = 0;
            this.PRODUCT_TOTAL = 0;
            this.SUBTOTAL = 0;
            this.LINE_DISCOUNTS = 0;
            this.GENERAL_TOTAL = 0;

            // Additional
            this.IS_EINVOCE_CUSTOMER = 0;
            this.EMAIL = "";
            this.FIRM_NR = 0;
            this.BRANCH_NR = 0;
            // TRANSFER_ERROR starts as ""; its getter would also return "" if it were left unset.
            this.TRANSFER_ERROR = "";
            
            this.CREATE_INVOICE_AFTERORDER = false;
            this.CREATE_WAYBILL_AFTERORDER = false;
            this.CLOSING_CASHBANK_CODE = "";
            this.SHIPPED_TYPE = 0;
            this.isORDER_CONFIRMED = false;
            this.ROOT_ENABLE = false;
            this.ROOT_ORDER_ENABLE = false;
            this.ROOT_ORDER_NUMBER = 0;
            this.ROOT_USERCODE = "";
            this.PURCHASEORSALES = 0;
            this.CLOSINGTYPE = 0;
            this.DOCUMENT_CURRENCY_NO = 0;
            // The document currency rate starts at 1, while the currency number starts at 0 and
            // the code as "".
            this.DOCUMENT_CURRENCY_CURR = 1;
            this.DOCUMENT_CURRENCY_TOTAL = 0;
            this.DOCUMENT_CURRENCY_CODE = "";
            this.MAIN_CURRENCY_NO = 0;
            this.ALT_CURRENCY_NO = 0;
            this.ALT_CURRENCY_CURR = 0;
            this.DOCUMENT_POSITION = 0;
            
            this.RESP_CENTER = "";
            // 6 is kept as given; every other int set here starts at 0.
            this.TRADENO = 6;
            this.TRADETYPE = 0;
            this.PROJECT_CODE = "";
            this.DISCOUNT_CODE = "";
           
            // Last defaults: the two remaining ints start at 0; NORMALRETURN, ORDER_STATUS and
            // CUSTOMERGROUPNO are never set here and stay 0.
            this.CASH_SERVICE = 0;
            this.CUSTOMER_PRICE_LIST_NO = 0;
        }

    }

    
}
