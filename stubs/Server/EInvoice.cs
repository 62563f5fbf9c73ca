// Stand-in for the company's SoldaVel server: eInvoice/EDocumentUser (the registered e-document users, looked up by tax number, with their aliases).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SQLite;

namespace SoldaVel.Server
{
    [Table("EDocumentUser")]
    public class EDocumentUserRow
    {
        [PrimaryKey] public string TaxNumber { get; set; }
        public string Title { get; set; }
        public string Aliases { get; set; }
    }

    public static class EInvoiceApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["eInvoice/EDocumentUser"] = EDocumentUser;
        }

        static Answer EDocumentUser(ServerStore store, JToken body)
        {
            string tax = (Ledger.Prop(body, "TaxNumber")?.ToString() ?? "").Replace(" ", "");
            if (tax == "") return Answer.Fail("Vergi/TCK numarası boş.");
            var user = store.Use(db => db.Find<EDocumentUserRow>(tax));
            if (user == null) return Answer.Fail(tax + " numaralı kayıtlı e-belge kullanıcısı bulunamadı.");
            var aliases = (user.Aliases ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim().Split(':', 3)).Select(a => new { DocumentType = a[0], AliasType = a[1], Name = a[2] }).ToArray();
            return Answer.Ok("E-belge kullanıcısı bulundu.", new
            {
                OperationResult = new { IsSucceeded = true, Title = "e-Fatura", Message = user.Title + " e-fatura kullanıcısıdır." },
                EDocumentUser = new { Header = new { user.Title }, Aliases = aliases },
            });
        }
    }
}
