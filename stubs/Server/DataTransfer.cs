// Stand-in for the company's SoldaVel server: Genel/DatabaseTransfer (one .db3 per requested module, zipped, base64 in ReturnData).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.CreateSQLITE;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public static class DataTransferApi
    {
        public static void Map(Dictionary<string, Handler> t)
        {
            t["Genel/DatabaseTransfer"] = DatabaseTransfer;
        }

        static Answer DatabaseTransfer(ServerStore store, JToken body)
        {
            var request = Body.As<eDataTransfer>(body, "Model", "Parameters");
            var modules = (request?.ModuleName ?? new List<string>()).Where(m => !string.IsNullOrWhiteSpace(m)).Select(m => m.Trim()).ToList();
            if (modules.Count == 0) return Answer.Fail("Aktarılacak modül seçilmedi.");
            var unknown = modules.FirstOrDefault(m => !TransferModules.Builders.ContainsKey(m));
            if (unknown != null) return Answer.Fail("Bilinmeyen modül: " + unknown);
            var ctx = TransferContext.Create(store, request, out string error);
            if (ctx == null) return Answer.Fail(error);
            return Answer.Ok("Veritabanı hazırlandı.", Convert.ToBase64String(BuildZip(ctx, modules)));
        }

        public static byte[] BuildZip(TransferContext ctx, IEnumerable<string> modules)
        {
            string dir = Path.Combine(ctx.Store.DataFolder, "transfer", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using var ms = new MemoryStream();
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var name in modules.Select(m => TransferModules.Builders.Keys.First(k => string.Equals(k, m, StringComparison.OrdinalIgnoreCase))).Distinct())
                    {
                        string file = Path.Combine(dir, name + ".db3");
                        using (var db = new SQLiteConnection(file))
                            db.RunInTransaction(() => TransferModules.Builders[name](ctx, db));
                        zip.CreateEntryFromFile(file, name + ".db3", CompressionLevel.Optimal);
                    }
                return ms.ToArray();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }

    public class TransferContext
    {
        public ServerStore Store { get; private set; }
        public eCompanyInfo Company { get; private set; }
        public eUser User { get; private set; }
        public eGeneralSettings Settings => User.GeneralSettings ?? new eGeneralSettings();
        public DateTime Today { get; private set; }

        public static TransferContext Create(ServerStore store, eDataTransfer request, out string error)
        {
            error = null;
            string code = request?.User?.SysUser?.Code?.Trim();
            var user = string.IsNullOrEmpty(code) ? null : UserBuilder.Build(store, code);
            if (user == null || !user.SysUser.isActive)
            {
                error = "Kullanıcı bulunamadı veya aktif değil.";
                return null;
            }
            var sent = request.Company;
            var company = sent == null ? user.UserDetail.Company : store.All<eCompanyInfo>().FirstOrDefault(c => c.ID == sent.ID
                || (c.CompanyNumber == sent.CompanyNumber && string.Equals(c.CompanyDatabase, sent.CompanyDatabase, StringComparison.OrdinalIgnoreCase)));
            if (company == null || company.ID == 0)
            {
                error = "Firma bulunamadı.";
                return null;
            }
            if (user.CompanyID != company.ID)
            {
                error = "Seçili firmada kullanıcı yetkili değil.";
                return null;
            }
            return new TransferContext { Store = store, Company = company, User = user, Today = DateTime.Today };
        }

        public List<eCustomerCardDefination> Customers()
        {
            var d = User.UserDetail;
            string sql = "SELECT * FROM eCustomerCardDefination WHERE 1=1";
            var args = new List<object>();
            if (d.isActiveCCriterias)
            {
                foreach (var (column, value) in new[] { ("DELEGATECODE", d.DelegateCode), ("GROUPCODE", d.GroupCode), ("SECTORCODE", d.SectorCode), ("AREACODE", d.AreaCode) })
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        sql += " AND " + column + " = ?";
                        args.Add(value.Trim());
                    }
                if (!string.IsNullOrWhiteSpace(d.CSqlQuery)) sql += " AND (" + d.CSqlQuery + ")";
            }
            return Store.Use(db => db.Query<eCustomerCardDefination>(sql + " ORDER BY CODE", args.ToArray()));
        }

        public static HashSet<string> Codes(params string[] lists)
        {
            return new HashSet<string>(lists.SelectMany(l => (l ?? "").Split(',')).Select(s => s.Trim()).Where(s => s != ""), StringComparer.OrdinalIgnoreCase);
        }
    }
}
