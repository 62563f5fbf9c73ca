// Stand-in for the company's SoldaVel server: fills a new store from the seed files (data/<table>.json, embedded; "@today-N" becomes a date relative to the first start).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SQLite;

namespace SoldaVel.Server
{
    public static class SeedLoader
    {
        public static string Dates(string json)
        {
            return Regex.Replace(json, @"@today(?<d>[+-]\d+)?", m => DateTime.Today.AddDays(m.Groups["d"].Success ? int.Parse(m.Groups["d"].Value) : 0).ToString("yyyy-MM-dd"));
        }

        public static void Load(SQLiteConnection db)
        {
            var asm = typeof(SeedLoader).Assembly;
            foreach (var t in ServerStore.Tables)
            {
                using var stream = asm.GetManifestResourceStream("data/" + db.GetMapping(t).TableName + ".json");
                if (stream == null) continue;
                using var reader = new StreamReader(stream);
                var rows = (IEnumerable)JsonConvert.DeserializeObject(Dates(reader.ReadToEnd()), typeof(List<>).MakeGenericType(t));
                TableWriter.Insert(db, t, rows);
            }
        }
    }
}
