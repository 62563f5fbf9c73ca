using System.Linq;
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;
using SoldaVel.EntityMain.Report.Collection;
using SoldaVel.EntityMain.Report.FichePrint;
using Xunit;

namespace SoldaVel.Tests
{
    public class PrintFieldTests
    {
        [Theory]
        [InlineData(ePrintProcessType.FicheDetail, typeof(eTempFicheHeader))]
        [InlineData(ePrintProcessType.LineDetail, typeof(eTempFicheLines))]
        [InlineData(ePrintProcessType.VatDetail, typeof(eTempFicheVatTotals))]
        [InlineData(ePrintProcessType.GeneralDiscounts, typeof(eTempFicheDiscounts))]
        [InlineData(ePrintProcessType.CollectionHeader, typeof(eCollectionHeader))]
        [InlineData(ePrintProcessType.CollectionLines, typeof(eCollectionLine))]
        public void FisFieldList_gives_the_fields_of_the_print_model(ePrintProcessType type, System.Type model)
        {
            var fields = eFields.FisFieldList((int)type).Select(f => f.FieldName).ToList();
            Assert.Equal(model.GetProperties().Select(p => p.Name), fields);
        }

        [Fact]
        public void FisFieldList_of_a_text_step_is_empty_and_every_step_is_listed()
        {
            Assert.Empty(eFields.FisFieldList((int)ePrintProcessType.TextPrint));
            Assert.Equal(22, eProcessType.ProcessList().Select(p => p.ProcessNumber).Distinct().Count());
        }
    }
}
