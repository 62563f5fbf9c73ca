/*
 * Loads a visit list from the remote VisitService, the local VisitLocalDB store, or the server
 * with a local fallback, chosen by sData.LocalDb.UsageType values 0, 1 and 2. Server replies carry
 * JSON in eOperationResult.ReturnData, which Json.NET turns into eVisit objects, while the local
 * store returns the list directly.
 */
namespace SoldaVel.Mobile.Worker.Visit
{
    using SoldaVel.Mobile.Model;
    using SoldaVel.Mobile.Model.Visit;
    using SoldaVel.Mobile.Services.Visit;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using SoldaVel.Mobile.Services;
    using SoldaVel.Mobile.Helper;
    using SoldaVel.Mobile.SQLiteManager.Visit;
    using SoldaVel.Mobile.SQLiteManager.lorlarix;

    public class wVisitManager : WorkerBase
    {
        /// <summary>
        /// ziyaret listesi kontrol methodu tüm veri kaynakları içindir.
        /// </summary>
        /// <param name="Parameters">ziyaret listesi için parametre sp</param>
        /// <returns>geriye eziyaret nesnesi liste olarak döner.</returns>
        public async Task<List<eVisit>> VisitList(eVisitSP Parameters)
        {
            // visitList stays null for an unknown UsageType, an unreachable server in mode 0, or a
            // failed server reply. A failed reply shows no message, so callers see only the null.
            List<eVisit> visitList = null;
            eOperationResult<List<eVisit>> result = null;

            switch (sData.LocalDb.UsageType)
            {
                // uygulama çevrimiçi çalışıyorsa
                case 0:

                    //sunucu bağlantısı varsa 
                    if (await sData.isServerConnected())
                    {
                        using (VisitService VisitSrv = new VisitService())
                        {
                            result = await VisitSrv.VisitList(Parameters);
                            if (result.IsSucceeded) { visitList = JsonConvert.DeserializeObject<List<eVisit>>(result.ReturnData.ToString()); }
                        }
                    }
                    else
                    {
                        await Task.Delay(50); sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }

                    break;

                // uygulama çevrimdışı çalışıyorsa
                case 1:

                    // lietiyoruz.
                    using (VisitLocalDB srv = new VisitLocalDB())
                    {
                        // The same eVisitSP parameters that would go to the server are handed to
                        // the local store.
                        visitList = srv.GetList(Parameters);
                    }

                    break;
                // uygulama senkron çalışıyorsa
                case 2:

                    //sunucu bağlantısı varsa 
                    if (await sData.isServerConnected())
                    {
                        using (VisitService VisitSrv = new VisitService())
                        {
                            result = await VisitSrv.VisitList(Parameters);
                            if (result.IsSucceeded) { visitList = JsonConvert.DeserializeObject<List<eVisit>>(result.ReturnData.ToString()); }
                        }
                    }
                    else
                    {
                        // Only a missing connection triggers this fallback, and the user is told
                        // they are working offline. A failed server reply above returns null
                        // instead of falling back.
                        using (VisitLocalDB srv = new VisitLocalDB())
                        {
                            visitList = srv.GetList(Parameters);
                            sData.ShortMessage("Offline çalışıyorsunuz.");
                        }
                    }

                    break;
            }
            return visitList;
        }

    }
}
