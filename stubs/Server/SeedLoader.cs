// Stand-in for the company's SoldaVel server: fills a new store from the seed files (data/<table>.json, embedded).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SQLite;

namespace SoldaVel.Server
{
    public static class SeedLoader
    {
        public static void Load(SQLiteConnection db)
        {
            var asm = typeof(SeedLoader).Assembly;
            foreach (var t in ServerStore.Tables)
            {
                using var stream = asm.GetManifestResourceStream("data/" + db.GetMapping(t).TableName + ".json");
                if (stream == null) continue;
                using var reader = new StreamReader(stream);
                var rows = (IEnumerable)JsonConvert.DeserializeObject(reader.ReadToEnd(), typeof(List<>).MakeGenericType(t));
                db.InsertAll(rows, t, false);
            }
        }
    }
}
