/*
 * Enumerates print step kinds, including paired Started and Finished markers around repeated
 * sections such as lines, VAT details and general discounts.
 */
namespace SoldaVel.EntityMain.Printer.Objects.Bluetooth
{
    /// <summary>
    /// Yazdırma İşlem Tipleri
    /// </summary>
    public enum ePrintProcessType
    {
        /// <summary>
        /// TextPrint is 1 and every later member counts up from it, so no member has the value 0
        /// and default(ePrintProcessType) matches none of them.
        /// </summary>
        TextPrint = 1,
        LineForwarding,
        LineNumberForwarding,
        ColumnForwarding,
        DocumentTotalWithText,
        _PRINTLOGO,
        LineIterationStarted,
        LineIterationFinished,
        NaklYekunOneIterationStarted,
        NaklYekunOneIterationFinished,
        NaklYekunTwoIterationStarted,
        NaklYekunTwoIterationFinished,
        VatDetailIterationStarted,
        VatDetailIterationFinished,
        GeneralDiscountsIterationStarted,
        GeneralDiscountsIterationFinished,
        FicheDetail,
        LineDetail,
        VatDetail,
        GeneralDiscounts,
        CollectionHeader,
        CollectionLines
    }
}
