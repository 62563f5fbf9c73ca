/*
 * Requests the daily summary report. The parameters are wrapped with the current company and
 * posted with a 60-second timeout, and the reply is typed as a list of eDailySummary.
 */
using SoldaVel.EntityMain.Report.DailySummary;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services.Report
{
    public class ReportService : WorkerBase
    {
        public async Task<eOperationResult<List<eDailySummary>>> DailySummary(eDailySummarySP Parameters)
        {
            object _Parameters = new { MyCompany = sData.Company, MyParameters = Parameters };
            ServiceObject<List<eDailySummary>> _Service = new ServiceObject<List<eDailySummary>>();
            return await _Service.GetData(60, "Report/DailySummary", _Parameters);
        }
    }
}
