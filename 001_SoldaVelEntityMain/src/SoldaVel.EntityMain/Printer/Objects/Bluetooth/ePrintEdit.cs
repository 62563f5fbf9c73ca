/*
 * Supplies two fixed lookup lists for print configuration. The first is the set of field names
 * available for a given print process type, read by reflection from the matching fiche header,
 * line, VAT, discount or collection entity. The second is the catalogue of process types with
 * their display labels. Neither list comes from a database, and both are rebuilt on every call, so
 * each caller gets its own list to change. FisFieldList is keyed by the same enum values that
 * ProcessList exposes, but only six of those values yield fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SoldaVel.EntityMain.Report.Collection;
using ePrintFicheHeader = SoldaVel.EntityMain.Report.FichePrint.eTempFicheHeader;
using ePrintFicheLines = SoldaVel.EntityMain.Report.FichePrint.eTempFicheLines;
using ePrintFicheVatTotals = SoldaVel.EntityMain.Report.FichePrint.eTempFicheVatTotals;
using ePrintFicheGeneralDiscount = SoldaVel.EntityMain.Report.FichePrint.eTempFicheDiscounts;

namespace SoldaVel.EntityMain.Printer.Objects.Bluetooth
{
    /// <summary>
    /// Yazdırma Alan Düzenleme Sınıfı
    /// Bu sınıf yazıcı işleminin hangi alandan devam edeceğini gösterir
    /// </summary>
    public class eFields
    {
        /// <summary>
        /// Holds the name of a public property on the entity chosen in FisFieldList, which fills
        /// it.
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// FisFieldList never sets this, so every entry it returns carries null here.
        /// </summary>
        public string FieldDetail { get; set; }
        /// <summary>
        /// Fis Alan Atamaları. Sabit !!
        /// </summary>
        public static List<eFields> FisFieldList(int Tip)//sabit databse atanmıyor.
        {


            // The list is created before the switch so that an unmatched Tip still returns an
            // empty list.
            List<eFields> _lstFields = new List<eFields>();
            switch (Tip)
            {
                case (int)ePrintProcessType.FicheDetail:
                    // The instance is used only for GetType, so its constructor defaults do not
                    // affect the names collected.
                    ePrintFicheHeader _fhObject = new ePrintFicheHeader();

                    // GetProperties with no arguments returns public instance and static
                    // properties, including inherited ones. Reflection does not promise
                    // declaration order, so do not rely on list order as a field order.
                    List<string> _fhPropertyNames
=             new List<string>(_fhObject.GetType().GetProperties().Select(x => x.Name));
                    foreach (var item in _fhPropertyNames)
                    {
                        eFields _f = new eFields();
                        _f.FieldName = item;
                        _lstFields.Add(_f);
                    }
                    break;
                // Same pattern as the header case, applied to the line entity. The six cases
                // differ only in the type inspected.
                case (int)ePrintProcessType.LineDetail:
                    ePrintFicheLines _lObject = new ePrintFicheLines();
                    List<string> _lPropertyNames
= new List<string>(_lObject.GetType().GetProperties().Select(x => x.Name));
                    foreach (var item in _lPropertyNames)
                    {
                        eFields _f = new eFields();
                        _f.FieldName = item;
                        _lstFields.Add(_f);
                    }
                    break;
                case (int)ePrintProcessType.VatDetail:
                    ePrintFicheVatTotals _vObject = new ePrintFicheVatTotals();
                    List<string> _vPropertyNames
= new List<string>(_vObject.GetType().GetProperties().Select(x => x.Name));
                    foreach (var item in _vPropertyNames)
                    {
                        eFields _f = new eFields();
                        _f.FieldName = item;
                        _lstFields.Add(_f);
                    }
                    break;
                case (int)ePrintProcessType.GeneralDiscounts:
                    ePrintFicheGeneralDiscount _gObject = new ePrintFicheGeneralDiscount();
                    List<string> _gPropertyNames
= new List<string>(_gObject.GetType().GetProperties().Select(x => x.Name));
                    foreach (var item in _gPropertyNames)
                    {
                        eFields _f = new eFields();
                        _f.FieldName = item;
                        _lstFields.Add(_f);
                    }
                    break;
                // The two collection cases read from the entities imported from Report.Collection,
                // not from the fiche print aliases.
                case (int)ePrintProcessType.CollectionHeader:
                    eCollectionHeader _chObject = new eCollectionHeader();
                    List<string> _chPropertyNames
= new List<string>(_chObject.GetType().GetProperties().Select(x => x.Name));
                    foreach (var item in _chPropertyNames)
                    {
                        eFields _f = new eFields();
                        _f.FieldName = item;
                        _lstFields.Add(_f);
                    }
                    break;
                case (int)ePrintProcessType.CollectionLines:
                    eCollectionLine _clObject = new eCollectionLine();
                    List<string> _clPropertyNames
= new List<string>(_clObject.GetType().GetProperties().Select(x => x.Name));
                    foreach (var item in _clPropertyNames)
                    {
                        eFields _f = new eFields();
                        _f.FieldName = item;
                        _lstFields.Add(_f);
                    }
                    break;
            }
            // A new list is returned on each call, and nothing is cached between calls.
            return _lstFields;

        }
    }
    /// <summary>
    /// Yazdırma İşlem Tipi - Parametre Nesnesi
    /// </summary>
    public class eProcessType
    {
        /// <summary>
        /// Holds the int value of an ePrintProcessType member, so it can be compared directly with
        /// the Tip argument of FisFieldList.
        /// </summary>
        public int ProcessNumber { get; set; }
        /// <summary>
        /// Display label paired with ProcessNumber. Nothing in this file reads it back.
        /// </summary>
        public string ProcessDetail { get; set; }
        /// <summary>
        /// İşlem Tipleri
        /// </summary>
        public static List<eProcessType> ProcessList()//sabit databse atanmıyor.
        {
            return new List<eProcessType>()
            {
                new eProcessType(){ProcessNumber=(int)ePrintProcessType.TextPrint,ProcessDetail="Metin Yazdırma"}
                ,
                new eProcessType(){ProcessNumber=(int)ePrintProcessType.LineForwarding,ProcessDetail="Satır İlerleme"},
                new eProcessType(){ProcessNumber=(int)ePrintProcessType.LineNumberForwarding,ProcessDetail="nn No'lu Satıra İlerleme"},
                new eProcessType(){ProcessNumber=(int)ePrintProcessType.ColumnForwarding,ProcessDetail="Kolon / Karekter İlerleme"},
                  new eProcessType(){ProcessNumber=(int)ePrintProcessType.DocumentTotalWithText,ProcessDetail="Fatura Genel Toplamı-Yazı ile"},
                 new eProcessType(){ProcessNumber=(int)ePrintProcessType._PRINTLOGO,ProcessDetail="Firma Logosu"},

                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.LineIterationStarted,ProcessDetail="Stok Kalem Döngü Başı"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.LineIterationFinished,ProcessDetail="Stok Kalem Döngü Sonu"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.NaklYekunOneIterationStarted,ProcessDetail="Nakli Yekün1 Döngü Başı"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.NaklYekunOneIterationFinished,ProcessDetail="Nakli Yekün1 Döngü Sonu"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.NaklYekunTwoIterationStarted,ProcessDetail="Nakli Yekün2 Döngü Başı"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.NaklYekunTwoIterationFinished,ProcessDetail="Nakli Yekün2 Döngü Sonu"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.VatDetailIterationStarted,ProcessDetail="Kdv Detay Döngü Başı"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.VatDetailIterationFinished,ProcessDetail="Kdv Detay Döngü Sonu"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.GeneralDiscountsIterationStarted,ProcessDetail="Genel İndirim Döngü Başı"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.GeneralDiscountsIterationFinished,ProcessDetail="Genel İndirim Döngü Sonu"},

                new eProcessType(){ProcessNumber=(int)ePrintProcessType.FicheDetail,ProcessDetail="Fiş Bilgisi"},
                  new eProcessType(){ProcessNumber=(int)ePrintProcessType.LineDetail,ProcessDetail="Hareket Bilgisi"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.VatDetail,ProcessDetail="Kdv Detay Bilgisi"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.GeneralDiscounts,ProcessDetail="Genel İndirim Bilgisi"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.CollectionHeader,ProcessDetail="Tahsilat Fiş Bilgisi"},
                      new eProcessType(){ProcessNumber=(int)ePrintProcessType.CollectionLines,ProcessDetail="Tahsilat Hareket Bilgisi"}
            };
        }
    }
}
