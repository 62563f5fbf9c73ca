/*
 * Order calls to the server. Each method wraps the fiche parameters together with the current
 * company as MyCompany and MyFicheParameters, then posts them through ServiceObject to an Order
 * endpoint. The undelivered-order list uses a 120-second timeout and the delivery fiche uses 60
 * seconds. Failures come back as a Failed result, not as an exception.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services.Order
{
    public class OrderService : WorkerBase
    {
        public async Task<eOperationResult<eTempFiche>> NotDeliveredOrderList(eTempFicheParameters Parameters)
        {
            ServiceObject<eTempFiche> _Service = new ServiceObject<eTempFiche>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters };
            return await _Service.GetData(120, "Order/NotDeliveredOrderList", _Parameters);
        }

        public async Task<eOperationResult<FICHE>> GetOrderDeliveryFiche(eTempFicheParameters Parameters)
        {
            ServiceObject<FICHE> _Service = new ServiceObject<FICHE>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters };
            return await _Service.GetData(60, "Order/GetOrderDeliveryFiche", _Parameters);
        }
    }
}
