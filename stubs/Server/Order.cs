// Stand-in for the company's SoldaVel server: Order/* (open orders for delivery and order tracking, and an order with what is left to deliver).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public static class OrderApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Order/NotDeliveredOrderList"] = NotDelivered;
            t["Order/GetOrderDeliveryFiche"] = DeliveryFiche;
        }

        static string OpenLine(SQLiteConnection db, string alias)
        {
            bool confirmedOnly = db.Table<eGeneralSettings>().FirstOrDefault()?.DeliveryCheckedOrders == true;
            return alias + "isCONFIRMED " + (confirmedOnly ? "= 1" : "<> 2") + " AND " + alias + "REMAINED_AMOUNT > 0";
        }

        static Answer NotDelivered(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = FicheApi.Params(body);
            p.FicheSource = 3;
            p.ForReport = false;
            return store.Use(db => Answer.Ok("", FicheApi.Query(db, company, p,
                " AND ORDER_STATUS = 1 AND EXISTS (SELECT 1 FROM eTempItemLine l WHERE l.FICHE_ID = eTempFiche.ID AND " + OpenLine(db, "l.") + ")")));
        }

        static Answer DeliveryFiche(ServerStore store, JToken body)
        {
            Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = FicheApi.Params(body);
            p.FicheSource = 3;
            return store.Use(db =>
            {
                var h = FicheApi.Find(db, p);
                if (h == null || h.SOURCE != 3) return Answer.Fail("Sipariş bulunamadı.");
                if (h.ORDER_STATUS != 1) return Answer.Fail("Sipariş kapanmış, teslim edilecek satır yok.");
                var fiche = FicheApi.Load(db, h);
                var open = new HashSet<int>(db.QueryScalars<int>("SELECT ID FROM eTempItemLine WHERE FICHE_ID = ? AND " + OpenLine(db, ""), h.ID));
                fiche.FicheLines = fiche.FicheLines.Where(l => open.Contains(l.ID)).ToList();
                if (fiche.FicheLines.Count == 0) return Answer.Fail("Siparişin teslim edilecek satırı yok.");
                return Answer.Ok("", fiche);
            });
        }
    }
}
