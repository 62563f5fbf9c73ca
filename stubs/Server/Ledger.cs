// Stand-in for the company's SoldaVel server: what the document endpoints share (request parts, company, numbering, stock, customer and cash/bank balances).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SQLite;

namespace SoldaVel.Server
{
    public static class Ledger
    {
        public static string Today => DateTime.Today.ToString("yyyy-MM-dd");
        public static string Time => DateTime.Now.ToString("HH:mm");

        public static JToken Prop(JToken body, string name)
        {
            return body is JObject o ? o.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value : null;
        }

        public static T Part<T>(JToken body, string name) where T : class
        {
            return Prop(body, name) is JObject o ? o.ToObject<T>() : null;
        }

        public static eCompanyInfo Company(ServerStore store, JToken body, out string error)
        {
            error = null;
            var all = store.All<eCompanyInfo>();
            var sent = Part<eCompanyInfo>(body, "MyCompany") ?? Part<eCompanyInfo>(body, "Company");
            if (sent == null) return all.OrderBy(c => c.ID).FirstOrDefault();
            var found = all.FirstOrDefault(c => sent.ID != 0 && c.ID == sent.ID)
                ?? all.FirstOrDefault(c => c.CompanyNumber == sent.CompanyNumber && string.Equals(c.CompanyDatabase, sent.CompanyDatabase, StringComparison.OrdinalIgnoreCase));
            if (found == null) error = "Firma bulunamadı.";
            return found;
        }

        public static T Clean<T>(T item)
        {
            if (item == null) return item;
            foreach (var p in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.PropertyType == typeof(string) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetValue(item) == null) p.SetValue(item, "");
            return item;
        }

        public static string Fold(string s)
        {
            var b = new StringBuilder();
            foreach (char c in s ?? "")
                b.Append(c switch { 'ı' or 'i' or 'İ' => 'I', 'ü' or 'Ü' => 'U', 'ö' or 'Ö' => 'O', 'ç' or 'Ç' => 'C', 'ş' or 'Ş' => 'S', 'ğ' or 'Ğ' => 'G', _ => char.ToUpperInvariant(c) });
            return b.ToString();
        }

        public static string Module(int source, int purchaseOrSales)
        {
            string kind = source switch { 1 => "Invoice", 2 => "Waybill", 3 => "Order", 5 => "Offer", _ => null };
            return kind == null ? null : (purchaseOrSales == 1 ? "Sales" : "Purch") + kind;
        }

        public static UserDetailRow UserRow(SQLiteConnection db, string userCode, string salesmanCode)
        {
            var rows = db.Table<UserDetailRow>().ToList();
            return rows.FirstOrDefault(r => !string.IsNullOrWhiteSpace(userCode) && string.Equals(r.UserCode, userCode.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? rows.FirstOrDefault(r => !string.IsNullOrWhiteSpace(salesmanCode) && (r.SalesmanCode == salesmanCode.Trim() || r.PurchasemanCode == salesmanCode.Trim()));
        }

        public static string Serial(UserDetailRow user, string module)
        {
            if (user == null || module == null) return "";
            return (user.Serials ?? "").Split(',').Select(s => s.Split(':')).Where(p => p.Length > 1 && p[0].Trim() == module).Select(p => p[1].Trim()).FirstOrDefault() ?? "";
        }

        public static int NextNumber(SQLiteConnection db, string table, string where, params object[] args)
        {
            return db.ExecuteScalar<int>("SELECT IFNULL(MAX(DOCUMENT_NUMBER), 0) FROM \"" + table + "\" WHERE " + where, args) + 1;
        }

        public static double Rate(SQLiteConnection db, int currencyNo)
        {
            if (currencyNo == 0 || currencyNo == 255) return 1;
            double r = db.ExecuteScalar<double>("SELECT IFNULL((SELECT CURVALUE FROM eCurrencyRate WHERE CURNUMBER = ? AND CURVALUE > 0 ORDER BY CURDATE DESC LIMIT 1), 1)", currencyNo);
            return r > 0 ? r : 1;
        }

        public static HashSet<string> Items(SQLiteConnection db)
        {
            return new HashSet<string>(db.Table<eStockCard>().ToList().Where(s => s.CARDTYPE != TransferModules.ServiceCardType).Select(s => s.CODE));
        }

        public static double Balance(SQLiteConnection db, string code, int warehouse)
        {
            return db.ExecuteScalar<double>("SELECT IFNULL(SUM(BALANCE), 0) FROM eStockBalance WHERE STOCKCODE = ? AND WAREHOUESE_NR = ?", code, warehouse);
        }

        public static void MoveStock(SQLiteConnection db, string code, int warehouse, double delta)
        {
            if (delta == 0 || string.IsNullOrWhiteSpace(code)) return;
            if (db.Execute("UPDATE eStockBalance SET BALANCE = BALANCE + ? WHERE STOCKCODE = ? AND WAREHOUESE_NR = ?", delta, code, warehouse) == 0)
                TableWriter.Insert(db, typeof(eStockBalance), new[] { new eStockBalance { STOCKCODE = code, WAREHOUESE_NR = warehouse, BALANCE = delta, WAREHOUSE_NAME = "" } });
        }

        public static void CustomerBalance(SQLiteConnection db, string code, double delta)
        {
            if (delta == 0) return;
            var settings = db.Table<eGeneralSettings>().FirstOrDefault() ?? new eGeneralSettings();
            db.Execute("UPDATE eCustomerCardDefination SET MAINBALANCE = ROUND(MAINBALANCE + ?, 2), ALTERNATIVEBALANCE = ROUND((MAINBALANCE + ?) / ?, 2), "
                + "CURRENCY1BALANCE = CASE WHEN CURRENCY1NO = ? THEN ROUND(CURRENCY1BALANCE + ?, 2) ELSE CURRENCY1BALANCE END WHERE CODE = ?",
                delta, delta, Rate(db, settings.AlternativeCurrencyNo), settings.MainCurrencyNo, delta, code);
        }

        public static void CardBalance(SQLiteConnection db, string card, double delta)
        {
            if (delta == 0 || string.IsNullOrWhiteSpace(card)) return;
            if (db.Execute("UPDATE eCashCard SET BALANCE = ROUND(BALANCE + ?, 2), CURRENCYBALANCE = ROUND(CURRENCYBALANCE + ? / IFNULL((SELECT CURVALUE FROM eCurrencyRate r WHERE r.CURNUMBER = eCashCard.CURRENCY AND r.CURVALUE > 0 ORDER BY r.CURDATE DESC LIMIT 1), 1), 2) WHERE CODE = ?", delta, delta, card) == 0)
                db.Execute("UPDATE eBankCard SET BALANCE = ROUND(BALANCE + ? / IFNULL((SELECT CURVALUE FROM eCurrencyRate r WHERE r.CURNUMBER = eBankCard.CURRENCY AND r.CURVALUE > 0 ORDER BY r.CURDATE DESC LIMIT 1), 1), 2) WHERE CODE = ?", delta, card);
        }

        public static void RecomputeReserved(SQLiteConnection db, IEnumerable<string> codes)
        {
            string open = "SELECT IFNULL(SUM(l.REMAINED_AMOUNT), 0) FROM eTempItemLine l JOIN eTempFiche f ON f.ID = l.FICHE_ID WHERE f.SOURCE = 3 AND f.ORDER_STATUS = 1 "
                + "AND l.isCONFIRMED <> 2 AND l.STOCK_CODE = eStockBalance.STOCKCODE AND l.WAREHOUSENO = eStockBalance.WAREHOUESE_NR AND f.PURCHASEORSALES = ";
            var list = codes?.Where(c => !string.IsNullOrWhiteSpace(c)).Distinct().ToList();
            string where = list == null ? "" : " WHERE STOCKCODE IN (" + string.Join(",", list.Select(_ => "?")) + ")";
            if (list != null && list.Count == 0) return;
            db.Execute("UPDATE eStockBalance SET SALESRESERVED = (" + open + "1), PURCHASERESERVED = (" + open + "0)" + where, list?.Cast<object>().ToArray() ?? new object[0]);
        }
    }
}
