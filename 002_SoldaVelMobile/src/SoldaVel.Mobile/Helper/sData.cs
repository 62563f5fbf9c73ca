/*
 * Holds app-wide session state (user, company, local login settings, active document) in static
 * properties and offers helpers that read it: toasts and busy indicators, server address choice
 * and reachability tests, per-company folders, number formats driven by the user's decimal
 * settings, date conversion between screen and database formats, a working-hours check, SHA-256
 * hashing and Turkish amount-to-words text. Most helpers fall back to a default while the session
 * fields are still null. Formatted numbers always use invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.Model.lorlarixProcess;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Helper
{
    /// <summary>
    /// Uygulama geneli oturum bilgileri ve yardımcı metotlar
    /// </summary>
    public static partial class sData
    {
        public enum eStatus
        {
            LoadFormat = 1,
            eTransfer = 2
        }

        public static eUser ActiveUser { get; set; }
        public static eCompanyInfo Company { get; set; }
        public static LoginSettings LocalDb { get; set; }
        public static eActiveFiche ActiveFiche { get; set; }
        public static bool TransactionProgressbar { get; set; }
        /// <summary>
        /// Invariant culture makes "." the decimal separator and "," the group separator in every
        /// formatted number, whatever the device locale.
        /// </summary>
        public static IFormatProvider numberFormat = CultureInfo.InvariantCulture;
        /// <summary>
        /// Reads Application.Current on every access, so it needs a running application.
        /// </summary>
        public static ResourceDictionary AppResource { get { return Application.Current.Resources; } }

        #region Mesajlar
        public static void ShortMessage(string message)
        {
            // Short toasts last 2 seconds and long ones 5.
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(2));
        }

        public static void LongMessage(string message)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Both indicator helpers ignore null; showing sets visibility before busy, and hiding
        /// clears them in reverse order.
        /// </summary>
        public static void showIndicator(SfBusyIndicator indicator)
        {
            if (indicator != null)
            {
                indicator.IsVisible = true;
                indicator.IsBusy = true;
            }
        }

        public static void hideIndicator(SfBusyIndicator indicator)
        {
            if (indicator != null)
            {
                indicator.IsBusy = false;
                indicator.IsVisible = false;
            }
        }
        #endregion

        #region Sunucu
        /// <summary>
        /// LocalDb.ActiveAdress names which of the configured address pairs is current; without
        /// settings the result is empty.
        /// </summary>
        public static string ActiveAddress()
        {
            return AddressOf(LocalDb == null ? "" : LocalDb.ActiveAdress, false);
        }

        public static string PrinterAddress()
        {
            return AddressOf(LocalDb == null ? "" : LocalDb.ActiveAdress, true);
        }

        /// <summary>
        /// Maps "Lan", "Wan1" and "Wan2" to their address fields; any other value, including empty,
        /// falls to the Wan3 pair. The printer flag picks the printer address of the same pair.
        /// Spaces are removed anywhere in the result, and a null address gives empty.
        /// </summary>
        static string AddressOf(string active, bool printer)
        {
            if (LocalDb == null)
                return "";
            string address;
            switch (active)
            {
                case "Lan": address = printer ? LocalDb.PrinterLocalAdress : LocalDb.LocalAdress; break;
                case "Wan1": address = printer ? LocalDb.PrinterWan1Adress : LocalDb.Wan1Adress; break;
                case "Wan2": address = printer ? LocalDb.PrinterWan2Adress : LocalDb.Wan2Adress; break;
                default: address = printer ? LocalDb.PrinterWan3Adress : LocalDb.Wan3Adress; break;
            }
            return (address ?? "").Replace(" ", "").Trim();
        }

        public static Task<bool> isServerConnected()
        {
            return isConnected(ActiveAddress());
        }

        public static Task<bool> isPrinterServerConnected()
        {
            return isConnected(PrinterAddress());
        }

        /// <summary>
        /// Sends a GET to the address plus "/Genel/Test" with a 5-second timeout and treats the
        /// server as reachable only when the reply parses as an operation result with IsSucceeded
        /// true. Any exception, including one from an empty or malformed address, gives false.
        /// </summary>
        static async Task<bool> isConnected(string address)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    var response = await client.GetStringAsync(address.TrimEnd('/') + "/Genel/Test");
                    var result = JsonConvert.DeserializeObject<eOperationResult<string>>(response);
                    return result != null && result.IsSucceeded;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Klasörler
        /// <summary>
        /// Personal folder, created if missing; CompanyDBPath builds each company folder under it.
        /// </summary>
        public static string LoginDBPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        }

        public static string CompanyInfo()
        {
            // Without a company the folder name is "Company"; otherwise the database and number
            // are joined by an underscore, for example database "DB1" and number 5 give "DB1_5".
            return Company == null ? "Company" : Company.CompanyDatabase + "_" + Company.CompanyNumber;
        }

        public static string CompanyDBPath()
        {
            string path = Path.Combine(LoginDBPath(), CompanyInfo());
            // CreateDirectory does nothing when the folder already exists, so repeated calls just
            // return the path.
            Directory.CreateDirectory(path);
            return path;
        }
        #endregion

        #region Sayı ve tarih
        /// <summary>
        /// Falls back to 2 decimals while no user or general settings are loaded.
        /// </summary>
        static int Decimals(Func<eGeneralSettings, int> field)
        {
            return ActiveUser == null || ActiveUser.GeneralSettings == null ? 2 : field(ActiveUser.GeneralSettings);
        }

        /// <summary>
        /// Each helper returns a standard numeric format string such as "N3", ready for
        /// convertStringFromDouble.
        /// </summary>
        public static string UnitDecimal() { return "N" + Decimals(g => g.UnitDecimal); }
        public static string PriceDecimal() { return "N" + Decimals(g => g.PriceDecimal); }
        public static string TotalDecimal() { return "N" + Decimals(g => g.TotalDecimal); }
        public static string CurrencyDecimal() { return "N" + Decimals(g => g.CurrencyDecimal); }

        public static string convertStringFromDouble(string format, double value)
        {
            return value.ToString(format, numberFormat);
        }

        /// <summary>
        /// Accepts either separator style. When both "," and "." occur, whichever comes last is the
        /// decimal point and the other is dropped: "1.234,5" and "1,234.5" both give 1234.5. With
        /// commas only, they become dots, so "12,5" gives 12.5 but "1,234" gives 1.234 and
        /// "1,234,567" fails to parse. Blank or unparseable text gives 0.
        /// </summary>
        public static double convertDoubleFromString(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            text = text.Trim();
            if (text.Contains(",") && text.Contains("."))
                text = text.LastIndexOf(',') > text.LastIndexOf('.') ? text.Replace(".", "").Replace(",", ".") : text.Replace(",", "");
            else
                text = text.Replace(",", ".");
            double value;
            return double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static string DateStringFormatForScreen() { return "dd.MM.yyyy"; }
        public static string DateStringFormatForDatabase() { return "yyyy-MM-dd"; }

        /// <summary>
        /// Tries dd.MM.yyyy first, then yyyy-MM-dd on the first 10 characters, so a trailing time
        /// is ignored. Null, or text matching neither format, throws instead of falling back,
        /// unlike DateTimeFromDatabase.
        /// </summary>
        public static DateTime DateTimeFromScreen(string screenDate)
        {
            DateTime date;
            if (DateTime.TryParseExact(screenDate, DateStringFormatForScreen(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.ParseExact((screenDate ?? "").Length > 10 ? screenDate.Substring(0, 10) : screenDate, DateStringFormatForDatabase(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Cuts the text to 10 characters and tries yyyy-MM-dd, then a general invariant parse, and
        /// finally returns today's date instead of throwing; null also ends in today.
        /// </summary>
        public static DateTime DateTimeFromDatabase(string dbDate)
        {
            DateTime date;
            if (DateTime.TryParseExact((dbDate ?? "").Length > 10 ? dbDate.Substring(0, 10) : dbDate, DateStringFormatForDatabase(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.TryParse(dbDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.Now.Date;
        }

        /// <summary>
        /// Throws on bad input through DateTimeFromScreen, while DateStringFromDatabase below never
        /// throws.
        /// </summary>
        public static string DateStringForDatabase(string screenDate)
        {
            return DateTimeFromScreen(screenDate).ToString(DateStringFormatForDatabase());
        }

        public static string DateStringFromDatabase(string dbDate)
        {
            return DateTimeFromDatabase(dbDate).ToString(DateStringFormatForScreen());
        }

        /// <summary>
        /// List positions match the period indexes of GetDateStringForReport: 0 today, 1 this week,
        /// 2 this month, 3 this year.
        /// </summary>
        public static List<string> DatePeriods()
        {
            return new List<string> { "Bugün", "Bu Hafta", "Bu Ay", "Bu Yıl" };
        }

        /// <summary>
        /// Any index other than 1 to 3, including 0, makes both dates today; date2 is always today.
        /// </summary>
        public static void GetDateStringForReport(int periodIndex, out string date1, out string date2)
        {
            DateTime today = DateTime.Now.Date;
            DateTime begin = today;
            switch (periodIndex)
            {
                // Steps back to Monday: DayOfWeek counts from Sunday as 0, so on a Sunday (0 + 6)
                // % 7 = 6 days are subtracted, and on a Monday 0.
                case 1: begin = today.AddDays(-(((int)today.DayOfWeek + 6) % 7)); break;
                case 2: begin = new DateTime(today.Year, today.Month, 1); break;
                case 3: begin = new DateTime(today.Year, 1, 1); break;
            }
            date1 = begin.ToString(DateStringFormatForScreen());
            date2 = today.ToString(DateStringFormatForScreen());
        }

        /// <summary>
        /// Passes with no user, no user detail, or hour checking turned off. Otherwise the current
        /// day's entry is found by comparing Day with the English weekday name, such as "Monday",
        /// and the current time must lie within StartTime to EndTime inclusive. A missing day, a
        /// day marked unavailable, or a time outside the window fails with a message.
        /// </summary>
        public static bool isWorkingDateCorrect(out eOperationResult<bool> result)
        {
            // Starts as a success so the early true return still hands back a filled result.
            result = new eOperationResult<bool>(eOperationResultType.Succeeded, "WorkingDate", "");
            if (ActiveUser == null || ActiveUser.UserDetail == null || !ActiveUser.UserDetail.CheckOfWorkingHours)
                return true;
            DateTime now = DateTime.Now;
            var day = ActiveUser.UserDetail.WorkTimeList?.FirstOrDefault(w => w.Day == now.DayOfWeek.ToString());
            if (day == null || !day.IsDayAwaliable
                || now.TimeOfDay < TimeSpan.Parse(day.StartTime, CultureInfo.InvariantCulture)
                || now.TimeOfDay > TimeSpan.Parse(day.EndTime, CultureInfo.InvariantCulture))
            {
                result = new eOperationResult<bool>(eOperationResultType.Failed, "WorkingDate", "Çalışma saatleri dışında işlem yapılamaz.");
                return false;
            }
            return true;
        }
        #endregion

        #region Diğer
        public static string GUID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Produces a one-way SHA-256 hash of the UTF-8 text, Base64-encoded to 44 characters, so
        /// the result cannot be turned back into the text; null is hashed like empty.
        /// </summary>
        public static string Encrypt(string plain)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(plain ?? "")));
            }
        }

        public static void RemoveNavigationPage(INavigation navigation, List<string> pageTypeFullNames)
        {
            // Loops over a ToList copy because RemovePage changes NavigationStack during the loop;
            // pages are matched by full type name.
            foreach (var page in navigation.NavigationStack.ToList())
            {
                if (pageTypeFullNames.Contains(page.GetType().FullName))
                    navigation.RemovePage(page);
            }
        }

        /// <summary>
        /// Indexed by digit value; index 0 is empty, so a zero digit adds no word.
        /// </summary>
        static readonly string[] Ones = { "", "BİR", "İKİ", "ÜÇ", "DÖRT", "BEŞ", "ALTI", "YEDİ", "SEKİZ", "DOKUZ" };
        static readonly string[] Tens = { "", "ON", "YİRMİ", "OTUZ", "KIRK", "ELLİ", "ALTMIŞ", "YETMİŞ", "SEKSEN", "DOKSAN" };
        /// <summary>
        /// One scale word per three-digit group, up to trillions, so the whole part must stay below
        /// 10^15.
        /// </summary>
        static readonly string[] Groups = { "", "BİN", "MİLYON", "MİLYAR", "TRİLYON" };

        /// <summary>
        /// Writes 0 to 999 as words joined without spaces; a hundreds digit of 1 gives plain "YÜZ":
        /// 215 gives "İKİYÜZONBEŞ" and 115 gives "YÜZONBEŞ".
        /// </summary>
        static string ThreeDigits(int n)
        {
            string text = n / 100 == 0 ? "" : (n / 100 == 1 ? "" : Ones[n / 100]) + "YÜZ";
            return text + Tens[n / 10 % 10] + Ones[n % 10];
        }

        /// <summary>
        /// Takes three-digit groups from the right, prepends each with its scale word and skips
        /// zero groups; a thousands group of exactly 1 drops its number word: 1500 gives "BİN" +
        /// "BEŞYÜZ", and 2000 gives "İKİBİN".
        /// </summary>
        static string WholeToText(long n)
        {
            if (n == 0)
                return "SIFIR";
            string text = "";
            for (int g = 0; n > 0; g++, n /= 1000)
            {
                int part = (int)(n % 1000);
                if (part == 0)
                    continue;
                text = (g == 1 && part == 1 ? "" : ThreeDigits(part)) + Groups[g] + text;
            }
            return text;
        }

        /// <summary>
        /// Rounds the absolute amount to whole hundredths, writes the whole part plus currencyMain
        /// and, only when the hundredths are nonzero, those plus currencySub; negatives get "EKSİ"
        /// in front. With "TL" and "KR", -12.5 becomes 1250 hundredths and then
        /// "EKSİONİKİTLELLİKR"; 0.004 rounds to 0 and gives "SIFIRTL".
        /// </summary>
        public static string NumberToText(double amount, string currencyMain, string currencySub)
        {
            long kurus = (long)Math.Round(Math.Abs(amount) * 100);
            string text = WholeToText(kurus / 100) + currencyMain;
            if (kurus % 100 > 0)
                text += WholeToText(kurus % 100) + currencySub;
            return (amount < 0 ? "EKSİ" : "") + text;
        }
        #endregion
    }
}
