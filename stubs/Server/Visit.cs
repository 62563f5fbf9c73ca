// Stand-in for the company's SoldaVel server: Visit/SaveVisit and Visit/VisitList (the salesmen's customer visits; a route visit ticks the route point off).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using SQLite;

namespace SoldaVel.Server
{
    [Table("eVisit")]
    public class VisitRow
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
        public int LocalID { get; set; }
        public int Status { get; set; }
        public string StartDate { get; set; } = "";
        public string StartTime { get; set; } = "";
        public string EndDate { get; set; } = "";
        public string EndTime { get; set; } = "";
        public int CompanyID { get; set; }
        public string SalesmanCode { get; set; } = "";
        public string SalesmanName { get; set; } = "";
        public string CustomerCode { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string City { get; set; } = "";
        public string Town { get; set; } = "";
        public string Country { get; set; } = "";
        public string Address { get; set; } = "";
        public string Latitude { get; set; } = "";
        public string Longtitude { get; set; } = "";
        public string Department { get; set; } = "";
        public string AuthorizedPerson { get; set; } = "";
        public string VisitType { get; set; } = "";
        public string Notes { get; set; } = "";
        public string Attacments { get; set; } = "";
        public bool RootEnable { get; set; }
        public bool RootOrderEnable { get; set; }
        public int RootOrderNumber { get; set; }
        public string RootUserCode { get; set; } = "";
    }

    public class VisitSP
    {
        public int Status { get; set; }
        public DateTime Date1 { get; set; }
        public DateTime Date2 { get; set; }
        public int CompanyID { get; set; }
        public string SalesmanCode { get; set; } = "";
        public string CustomerCode { get; set; } = "";
        public bool OnlyOwnFiches { get; set; }
    }

    public static class VisitApi
    {
        static readonly string[] Formats = { "yyyy-MM-dd", "dd.MM.yyyy", "dd/MM/yyyy", "dd-MM-yyyy", "yyyy-MM-ddTHH:mm:ss" };

        public static void Map(Dictionary<string, Handler> t)
        {
            t["Visit/SaveVisit"] = SaveVisit;
            t["Visit/VisitList"] = VisitList;
        }

        static string Day(string s) => DateTime.TryParseExact((s ?? "").Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("yyyy-MM-dd") : "";

        static Answer SaveVisit(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var wire = Ledger.Prop(body, "MyVisit") as JObject;
            if (wire == null) return Answer.Fail("Ziyaret bilgileri bulunamadı.");
            var v = Ledger.Clean(wire.ToObject<VisitRow>());
            v.LocalID = v.ID;
            v.ID = 0;
            if (v.CustomerName.Trim() == "") return Answer.Fail("Cari ünvanı boş bırakılamaz.");
            if (v.SalesmanCode.Trim() == "" && v.RootUserCode.Trim() == "") return Answer.Fail("Ziyaret bilgisi eksik: satış temsilcisi kodu boş.");
            v.StartDate = Day(v.StartDate);
            if (v.StartDate == "") return Answer.Fail("Ziyaret başlangıç tarihi okunamadı.");
            v.CompanyID = company.ID;
            v.Status = 2;
            return store.Use(db =>
            {
                var twice = db.Table<VisitRow>().Where(x => x.LocalID == v.LocalID && x.RootUserCode == v.RootUserCode && x.SalesmanCode == v.SalesmanCode
                    && x.StartDate == v.StartDate && x.StartTime == v.StartTime && x.CustomerName == v.CustomerName).FirstOrDefault();
                if (twice != null) return Answer.Ok("Ziyaret daha önce kaydedilmiş.", twice);
                db.RunInTransaction(() =>
                {
                    db.Insert(v);
                    bool done = db.Table<RouteCompletion>().Where(r => r.UserCode == v.RootUserCode && r.RootDate == v.StartDate && r.CustomerCode == v.CustomerCode).Count() > 0;
                    if (v.RootEnable && v.RootOrderNumber > 0 && v.CustomerCode.Trim() != "" && v.RootUserCode.Trim() != "" && !done)
                        db.Insert(new RouteCompletion { UserCode = v.RootUserCode, RootDate = v.StartDate, CustomerCode = v.CustomerCode });
                });
                return Answer.Ok("Ziyaret kaydedildi.", v);
            });
        }

        static Answer VisitList(ServerStore store, JToken body)
        {
            var company = Ledger.Company(store, body, out string error);
            if (error != null) return Answer.Fail(error);
            var p = Ledger.Part<VisitSP>(ReportApi.PhoneDates(body), "MyParameters") ?? new VisitSP();
            string d1 = p.Date1 == default ? "" : p.Date1.ToString("yyyy-MM-dd"), d2 = p.Date2 == default ? "9999-12-31" : p.Date2.ToString("yyyy-MM-dd");
            int companyId = p.CompanyID != 0 ? p.CompanyID : company.ID;
            string salesman = (p.SalesmanCode ?? "").Trim(), customer = (p.CustomerCode ?? "").Trim();
            var list = store.Use(db => db.Table<VisitRow>().Where(x => x.CompanyID == companyId).ToList())
                .Where(x => string.CompareOrdinal(x.StartDate, d1) >= 0 && string.CompareOrdinal(x.StartDate, d2) <= 0
                    && (p.Status <= 1 || x.Status == p.Status) && (!p.OnlyOwnFiches || x.SalesmanCode == salesman) && (customer == "" || x.CustomerCode == customer))
                .OrderBy(x => x.StartDate).ThenBy(x => x.StartTime).ThenBy(x => x.ID).ToList();
            return Answer.Ok(list.Count == 0 ? "Seçilen tarihlerde ziyaret bulunamadı." : list.Count + " ziyaret.", list);
        }
    }
}
