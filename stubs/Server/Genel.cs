// Stand-in for the company's SoldaVel server: Genel/* (connection test).
using System.Collections.Generic;

namespace SoldaVel.Server
{
    public static class GenelApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Genel/Test"] = (store, body) => Answer.Ok("OK", "OK");
        }
    }
}
