/*
 * Looks up the e-document user record for a tax number and returns it as an eMainDocument rather
 * than as an operation result.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.eInvoice;

namespace SoldaVel.Mobile.Services
{
    public class eInvoiceServices : WorkerBase
    {
        public async Task<eMainDocument> GetData(int timeout, string TaxNumber)
        {
            object _Parameters = new { MyCompany = sData.Company, TaxNumber = TaxNumber };
            var result = await new ServiceObject<object>().GetData(timeout, "eInvoice/EDocumentUser", _Parameters);
            // A null result, a failed call or missing data yields a document whose OperationResult
            // is failed, titled 'e-Fatura', carrying the server message (empty when there was no
            // result).
            if (result == null || !result.IsSucceeded || result.ReturnData == null)
                return new eMainDocument { OperationResult = new OperationResult { IsSucceeded = false, Title = "e-Fatura", Message = result == null ? "" : result.Message } };
            return JsonConvert.DeserializeObject<eMainDocument>(result.ReturnData.ToString());
        }
    }
}
