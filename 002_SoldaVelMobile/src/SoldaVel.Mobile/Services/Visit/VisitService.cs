/*
 * Visit calls. SaveVisit wraps the visit as MyVisit and VisitList wraps the filter as
 * MyParameters, each together with the current company as MyCompany. Both post with a 60-second
 * timeout, and SaveVisit's result is typed as an eVisit.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.Visit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services.Visit
{
    public class VisitService : WorkerBase
    {
        public async Task<eOperationResult<eVisit>> SaveVisit(eVisit Visit)
        {
            object _Parameters = new { MyCompany = sData.Company, MyVisit = Visit };
            ServiceObject<eVisit> _Service = new ServiceObject<eVisit>();
            return await _Service.GetData(60, "Visit/SaveVisit", _Parameters);
        }

        public async Task<eOperationResult<List<eVisit>>> VisitList(eVisitSP Parameters)
        {
            object _Parameters = new { MyCompany = sData.Company, MyParameters = Parameters };
            ServiceObject<List<eVisit>> _Service = new ServiceObject<List<eVisit>>();
            return await _Service.GetData(60, "Visit/VisitList", _Parameters);
        }
    }
}
