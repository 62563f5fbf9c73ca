// Stand-in for the company's SoldaVel server: builds the eUser that a successful login returns.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.User;

namespace SoldaVel.Server
{
    public static class UserBuilder
    {
        public static readonly string[] Days = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

        public static string Encrypt(string plain)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(plain ?? "")));
        }

        public static eUser Build(ServerStore store, string userCode)
        {
            string code = (userCode ?? "").Trim().ToLowerInvariant();
            return store.Use(db =>
            {
                var sys = db.Table<eSysUsers>().ToList().FirstOrDefault(u => u.Code.ToLowerInvariant() == code);
                if (sys == null) return null;
                var row = db.Table<UserDetailRow>().ToList().FirstOrDefault(r => r.UserCode.ToLowerInvariant() == code) ?? new UserDetailRow { UserCode = sys.Code, CompanyID = 1 };
                var company = db.Table<eCompanyInfo>().Where(c => c.ID == row.CompanyID).FirstOrDefault() ?? new eCompanyInfo();
                var detail = Body.Plain<eUserDetail>(row);
                detail.Company = company;
                detail.Branch = db.Table<eBranch>().Where(b => b.NR == row.BranchNr && b.FIRMNR == company.CompanyNumber).FirstOrDefault() ?? new eBranch();
                detail.Warehouse = db.Table<eWareHouse>().Where(w => w.NR == row.WarehouseNr && w.FIRMNR == company.CompanyNumber).FirstOrDefault() ?? new eWareHouse();
                detail.Salesman = db.Table<eSalesman>().Where(s => s.CODE == row.SalesmanCode).FirstOrDefault() ?? new eSalesman();
                detail.Purchaseman = db.Table<ePurchaseman>().Where(s => s.CODE == row.PurchasemanCode).FirstOrDefault() ?? new ePurchaseman();
                var workDays = (row.WorkDays ?? "").Split(',').Select(d => d.Trim()).ToList();
                detail.WorkTimeList = Days.Select(d => new eWorkTime { Day = d, IsDayAwaliable = workDays.Contains(d),
                    StartTime = row.WorkStart ?? "00:00:00", EndTime = row.WorkEnd ?? "23:59:59" }).ToList();
                detail.DocumentSerials = (row.Serials ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':'))
                    .Select(p => new eDocumentSerial { Module = p[0].Trim(), Serial = p.Length > 1 ? p[1].Trim() : "" }).ToList();
                var auth = db.Table<eAuthorization>().Where(a => a.AuthCode == row.AuthCode).FirstOrDefault();
                var settings = db.Table<eGeneralSettings>().FirstOrDefault();
                var sysUser = Body.Plain<eSysUsers>(sys);
                sysUser.ActiveCompany = company.ID;
                sysUser.CompanyName = company.CompanyName;
                return new eUser
                {
                    CompanyID = company.ID, UserID = sys.ID, SysUser = sysUser, UserDetail = detail,
                    AuthorizationDetail = auth, GeneralSettings = settings, LoginMessage = "", AllowLogin = true, ProcessType = "",
                };
            });
        }
    }
}
