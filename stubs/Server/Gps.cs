// Stand-in for the company's SoldaVel server: User/SaveGPS and User/GpsTrackingList (the salesmen's GPS points).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    [Table("eGpsTrack")]
    public class GpsTrackRow : eGpsTrack
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    public static class GpsApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["User/SaveGPS"] = SaveGps;
            t["User/GpsTrackingList"] = TrackingList;
        }

        static IEnumerable<JObject> Points(JToken body)
        {
            if (body is JArray a) return a.OfType<JObject>();
            if (body is not JObject o) return Enumerable.Empty<JObject>();
            foreach (var name in new[] { "MyTrack", "Track", "MyParameters", "Parameters", "Tracks" })
            {
                var p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (p != null) return Points(p.Value);
            }
            return new[] { o };
        }

        static Answer SaveGps(ServerStore store, JToken body)
        {
            var rows = Points(ReportApi.PhoneDates(body)).Select(p => p.ToObject<GpsTrackRow>()).ToList();
            if (rows.Count == 0 || rows.Any(r => string.IsNullOrWhiteSpace(r.UserName))) return Answer.Fail("GPS bilgisi eksik: kullanıcı (satış temsilcisi) kodu boş.");
            foreach (var r in rows)
            {
                r.ID = 0;
                r.IsTransferred = true;
                r.TrackDate = r.TrackDate.Date;
            }
            store.Use(db => db.RunInTransaction(() => { foreach (var r in rows) db.Insert(r); }));
            return Answer.Ok(rows.Count + " GPS noktası kaydedildi.", true);
        }

        static Answer TrackingList(ServerStore store, JToken body)
        {
            var p = ReportApi.Params(body);
            if (p == null || string.IsNullOrWhiteSpace(p.SalesmanCode)) return Answer.Fail("Satış temsilcisi seçiniz.");
            DateTime d1 = p.Date1.Date, d2 = d1.AddDays(1);
            string code = p.SalesmanCode.Trim();
            var list = store.Use(db => db.Table<GpsTrackRow>().Where(r => r.UserName == code && r.TrackDate >= d1 && r.TrackDate < d2).ToList())
                .OrderBy(r => r.TrackDate).ThenBy(r => Minutes(r.TrackTime)).ThenBy(r => r.ID).ToList();
            return Answer.Ok(list.Count == 0 ? "Seçilen tarihlerde GPS kaydı bulunamadı." : list.Count + " GPS noktası.", list);
        }

        static int Minutes(string time)
        {
            var parts = (time ?? "").Split(':');
            return parts.Length >= 2 && int.TryParse(parts[0], out int h) && int.TryParse(parts[1], out int m) ? h * 60 + m : 0;
        }
    }
}
