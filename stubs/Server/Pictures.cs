// Stand-in for the company's SoldaVel server: Stock picture paths (incremental picture sync over the server's eStockPicture rows).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Picture;
using SoldaVel.EntityMain.Stock;
using SQLite;

namespace SoldaVel.Server
{
    public static class PictureApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Stock/SavePictureRefFromDevice"] = SaveRefs;
            t["Stock/GetPictureCount"] = (store, body) => Params(body, out var sp) ?? Answer.Ok("", Missing(store, sp).Count);
            t["Stock/StockPictureList"] = (store, body) => Params(body, out var sp)
                ?? Answer.Ok("", Missing(store, sp).Skip(System.Math.Max(sp.START_ROWNUMBER, 1) - 1).Take(System.Math.Max(sp.END_ROWNUMBER - System.Math.Max(sp.START_ROWNUMBER, 1) + 1, 0)).ToList());
            t["Stock/GetPictureRefFromServer"] = (store, body) => Answer.Ok("", Pictures(store).Select(p => new ePictureServerTemp { ID = p.ID, PICTURESOURCE = p.PICTURESOURCE }).ToList());
        }

        static Answer Params(JToken body, out eStockPictureSP sp)
        {
            sp = Body.As<eStockPictureSP>(body, "MyParameters");
            return string.IsNullOrWhiteSpace(sp?.DEVICE_ID) ? Answer.Fail("Cihaz kimliği boş.") : null;
        }

        static List<eStockPicture> Pictures(ServerStore store)
        {
            var cards = store.All<eStockCard>().GroupBy(s => s.CODE).ToDictionary(g => g.Key, g => g.First());
            var list = store.All<eStockPicture>().Where(p => cards.ContainsKey(p.STOCKCODE)).OrderBy(p => p.PICTURESOURCE).ThenBy(p => p.STOCKCODE).ThenBy(p => p.ORDERNR).ThenBy(p => p.ID).ToList();
            foreach (var p in list)
            {
                var card = cards[p.STOCKCODE];
                p.STOCKREF = card.RECNO;
                p.STOCKNAME = card.NAME;
                p.MAINGROUPCODE = card.MAINGROUPCODE;
                p.SUBGROUPCODE = card.SUBGROUPCODE;
            }
            return list;
        }

        static List<eStockPicture> Missing(ServerStore store, eStockPictureSP sp)
        {
            var have = new HashSet<string>(store.Use(db => db.Table<PictureDeviceRef>().Where(r => r.DeviceId == sp.DEVICE_ID && r.Source == sp.PICTURESOURCE).ToList()).Select(r => r.PictureId));
            return Pictures(store).Where(p => p.PICTURESOURCE == sp.PICTURESOURCE && !have.Contains(p.ID)).ToList();
        }

        static Answer SaveRefs(ServerStore store, JToken body)
        {
            var p = body?["MyParameters"] as JObject;
            string device = (string)p?["DEVICE_ID"];
            if (string.IsNullOrWhiteSpace(device)) return Answer.Fail("Cihaz kimliği boş.");
            int source = (int?)p["PICTURESOURCE"] ?? 0;
            var refs = (p["RefNumbers"] as JArray)?.Select(r => (string)r).Where(r => !string.IsNullOrEmpty(r)).Distinct().ToList() ?? new List<string>();
            store.Use(db => db.RunInTransaction(() =>
            {
                db.Execute("DELETE FROM PictureDeviceRef WHERE DeviceId = ? AND Source = ?", device, source);
                db.InsertAll(refs.Select(r => new PictureDeviceRef { DeviceId = device, Source = source, PictureId = r }));
            }));
            return Answer.Ok(refs.Count + " resim referansı kaydedildi.", true);
        }
    }

    public class PictureDeviceRef
    {
        [Indexed] public string DeviceId { get; set; }
        public int Source { get; set; }
        public string PictureId { get; set; }
    }
}
