/*
 * Reads the company-level lorlarix.db3 SQLite file to log a user in and to load printers, designs,
 * companies and system users. UserInfo runs the login in order: device licence, then user
 * credentials and company membership, then an optional working-hours window, then general settings
 * and the authorization record. Several records are stored as binary XML content, which wXML turns
 * back into full objects. All queries share one instance lock. Failures come back either as null
 * lists or as an eOperationResult holding a message.
 */
using SoldaVel.EntityMain.Common.Licence;
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;
using SoldaVel.EntityMain.Printer.Objects.Local;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Worker.XML;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SoldaVel.Mobile.Helper;
using SoldaVel.EntityMain.Common.Company;

namespace SoldaVel.Mobile.SQLiteManager.lorlarix
{
    public class lorlarixLocalDB : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Per instance, so only calls on the same lorlarixLocalDB object are serialized by it.
        /// </summary>
        private Object locker = new object();
        public lorlarixLocalDB()
        {
            string DatabaseName = "lorlarix.db3";
            // No table is created here, so every query depends on tables already present in the
            // company database.
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(sData.CompanyDBPath(), DatabaseName);
        }
        public eUser UserInfo(UserSP Parameters, out eOperationResult<eUser> Result)
        {
            // The licence is checked before any user lookup, and its failure message is passed
            // through unchanged.
            eOperationResult<eDeviceLicence> __tmp;
            this.GetLicence(Parameters.DeviceCode, out __tmp);
            if (!__tmp.IsSucceeded)
            {
                Result = new eOperationResult<eUser>(eOperationResultType.Failed, "deviceLicence", __tmp.Message);
                return null;
            }

            eOperationResult<eUser> __tmp1;
            eUser __tmp2 = geti2bUser(Parameters, out __tmp1);
            if (!__tmp1.IsSucceeded)
            {
                Result = new eOperationResult<eUser>(eOperationResultType.Failed, "", __tmp1.Message);
                return null;
            }
            else
            {
                // The returned user carries the password as typed, not the encrypted form
                // geti2bUser compares against.
                __tmp2.SysUser.UserPassword = Parameters.Password;
            }
            ////////////////////Çalışma saatleri kontrolü////////////////////////////
            if (__tmp2.UserDetail.CheckOfWorkingHours)
            {
                // Each working-hours rejection reuses the same wrong-credentials message with
                // "Error 5", so the user cannot tell these failures apart from a bad password.
                if (__tmp2.UserDetail.WorkTimeList == null)
                {
                    Result = new eOperationResult<eUser>(eOperationResultType.Failed, "", "Kullanıcı adı veya şifre hatalı.(Error 5)");
                    return null;
                }
                // DayOfWeek.ToString gives English names such as "Monday", so WorkTimeList entries
                // must store Day in that form to match.
                String _today = System.DateTime.Now.DayOfWeek.ToString();
                eWorkTime __worktime = __tmp2.UserDetail.WorkTimeList.
                    FirstOrDefault(s => s.Day == _today);
                if (__worktime == null)
                {
                    Result = new eOperationResult<eUser>(eOperationResultType.Failed, "", "Kullanıcı adı veya şifre hatalı.(Error 5)");
                    return null;
                }
                else
                {
                    if (!__worktime.IsDayAwaliable)
                    {
                        Result = new eOperationResult<eUser>(eOperationResultType.Failed, "", "Kullanıcı adı veya şifre hatalı.(Error 5)");
                        return null;
                    }
                }
                ////Saat kontrolü////
                TimeSpan _now = System.DateTime.Now.TimeOfDay;  //sistem zamanı
                // StartTime and EndTime must have exactly three colon-separated numeric parts;
                // "08:30:00" becomes 8h 30m 0s. This parsing is outside any try block, so a
                // malformed value throws to the caller.
                String[] _startTimeStr = __worktime.StartTime.Split(':');
                String[] _endTimeStr = __worktime.EndTime.Split(':');
                TimeSpan _startTime = new TimeSpan(Convert.ToInt32(_startTimeStr[0]), Convert.ToInt32(_startTimeStr[1]), Convert.ToInt32(_startTimeStr[2]));
                TimeSpan _endTime = new TimeSpan(Convert.ToInt32(_endTimeStr[0]), Convert.ToInt32(_endTimeStr[1]), Convert.ToInt32(_endTimeStr[2]));

                // The window is inclusive at both ends. With 08:00:00 to 17:00:00, a login at
                // 17:00:00 passes and one at 17:00:01 fails. A window whose end is earlier than
                // its start, such as 22:00:00 to 06:00:00, admits no time at all.
                if (!(_now >= _startTime && _now <= _endTime))
                {
                    Result = new eOperationResult<eUser>(eOperationResultType.Failed, "", "Kullanıcı adı veya şifre hatalı.(Error 5)");
                    return null;
                }
            }
            ////////////////////Çalışma saatleri kontrolü////////////////////////////

            __tmp2.GeneralSettings = geti2bGeneralSettings(out __tmp1);
            // The AuthCode comes from the deserialized user and is replaced by the full
            // authorization record. Both calls overwrite __tmp1, and neither result is checked.
            __tmp2.AuthorizationDetail = geti2bAuthorization(__tmp2.AuthorizationDetail.AuthCode, out __tmp1);

            // Success is reported even if the settings or authorization above came back null.
            Result = new eOperationResult<eUser>(eOperationResultType.Succeeded, "UserInfo", "OK");
            return __tmp2;
        }
        public List<eBluetoothDesign> GetBluetoothDesingDetail(string DesignName, string BranchCode)
        {
            try
            {
                lock (locker)
                {
                    // Returns the lines of one design for one branch in OrderNumber order. Null
                    // means an error occurred.
                    return _sqLiteConnection.Table<eBluetoothDesign>()
                               .Where(s => s.DesignName == DesignName && s.BranchCode == BranchCode)
                               .OrderBy(z => z.OrderNumber)
                               .ToList();
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public eDeviceLicence GetLicence(string DeviceCode, out eOperationResult<eDeviceLicence> Result)
        {
            try
            {
                eDeviceLicence __tmp = null;
                lock (locker)
                {
                    // A missing device row and a query exception end in the same "device not
                    // registered" failure.
                    __tmp = _sqLiteConnection.Get<eDeviceLicence>(s => s.DeviceIdentifier == DeviceCode);
                }

                if (__tmp != null)
                {
                    Result = new eOperationResult<eDeviceLicence>(eOperationResultType.Succeeded, "", "ok");
                    return __tmp;
                }
                else
                {
                    Result = new eOperationResult<eDeviceLicence>(eOperationResultType.Failed, "Lisans", "Cihazınız sistemde kayıtlı değil");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<eDeviceLicence>(eOperationResultType.Failed, "Lisans", "Cihazınız sistemde kayıtlı değil");
                return null;
            }
        }
        /// <summary>
        /// Looks up the active system user by code and encrypted password, then finds the eUser row
        /// linking that user to the selected company. When that row carries content, the row is
        /// replaced by the object deserialized from that content.
        /// </summary>
        private eUser geti2bUser(UserSP Parameters, out eOperationResult<eUser> Result)
        {
            string _password;
            String _message = "";
            using (wXML __xml = new wXML())
            {
                try
                {

                    // Stored UserPassword values must be in the same form sData.Encrypt produces,
                    // or no row will match.
                    _password = sData.Encrypt(Parameters.Password);
                    eUser _user = null;
                    lock (locker)
                    {
                        // _message is set before each step, so the catch reports the step that was
                        // reached: bad credentials first, then not authorized for the company.
                        _message = "Kullanıcı adı veya şifre hatalı.";

                        eSysUsers sysUser = _sqLiteConnection.Get<eSysUsers>(s => s.Code == Parameters.UserName && s.UserPassword == _password && s.isActive == true);
                        if (sysUser == null)
                        {
                            Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Kullanıcı Girişi", _message);
                            Result.ReturnData = null;
                            return null;
                        }

                        _message = "Seçili firmada kullanıcı yetkili değil.";
                        List<eUser> temp = _sqLiteConnection.Table<eUser>().ToList();
                        // Matching on both UserID and Company.ID means a valid login still fails
                        // for a company the user is not linked to.
                        _user = _sqLiteConnection.Get<eUser>(s => s.UserID == sysUser.ID && s.CompanyID == Parameters.Company.ID);

                        if (_user != null)
                        {
                            // Without UserContent, the raw table row is returned as it is.
                            if (_user.UserContent != null)
                                _user = __xml.DeSerialize<eUser>(__xml.ConvertFromBinaryData(_user.UserContent));
                            Result = new eOperationResult<eUser>(eOperationResultType.Succeeded, "", "ok");
                            Result.ReturnData = _user;
                        }
                        else
                        {
                            Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Kullanıcı Girişi", _message);
                            Result.ReturnData = null;
                            return null;
                        }
                        return _user;
                    }
                }
                catch (Exception ex)
                {
                    Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Kullanıcı Girişi", _message);
                    return null;
                }
            }
        }
        public eAuthorization geti2bAuthorization(String AuthCode, out eOperationResult<eUser> Result)
        {
            using (wXML __xml = new wXML())
            {
                try
                {
                    eAuthorization _authorization = null;
                    lock (locker)
                    {
                        _authorization = _sqLiteConnection.Get<eAuthorization>(s => s.AuthCode == AuthCode);

                        // A missing record makes this dereference fail, which lands in the catch
                        // with the same "permissions not defined" failure.
                        if (_authorization.AuthContent != null)
                        {
                            _authorization = __xml.DeSerialize<eAuthorization>(__xml.ConvertFromBinaryData(_authorization.AuthContent));
                            Result = new eOperationResult<eUser>(eOperationResultType.Succeeded, "", "ok");
                            return _authorization;
                        }
                        else
                        {
                            Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Kullanıcı Yetkileri", "Kullanıcı yetkileri tanımlanmamış.");
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Kullanıcı Yetkileri", "Kullanıcı yetkileri tanımlanmamış.");
                    return null;
                }
            }
        }
        public eGeneralSettings geti2bGeneralSettings(out eOperationResult<eUser> Result)
        {
            using (wXML __xml = new wXML())
            {
                try
                {
                    eGeneralSettings __generalsettings = null;
                    lock (locker)
                    {
                        // Only the first row of the table is used. An empty table also ends in the
                        // catch with the settings failure.
                        __generalsettings = _sqLiteConnection.Table<eGeneralSettings>().FirstOrDefault();

                        if (__generalsettings.Content != null)
                        {
                            __generalsettings = __xml.DeSerialize<eGeneralSettings>(__xml.ConvertFromBinaryData(__generalsettings.Content));
                            Result = new eOperationResult<eUser>(eOperationResultType.Succeeded, "", "ok");
                            return __generalsettings;
                        }
                        else
                        {
                            Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Genel Ayarlar", "Sistem genel ayarlarına ulaşılamadı.");
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Result = new eOperationResult<eUser>(eOperationResultType.Failed, "Genel Ayarlar", "Sistem genel ayarlarına ulaşılamadı.");
                    return null;
                }
            }
        }
        /// <summary>
        /// This list query and the ones that follow return null on error and an empty list when
        /// nothing matches.
        /// </summary>
        public List<eCompanyInfo> geti2bMobileCompany()
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eCompanyInfo>().ToList();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public List<eSysUsers> GetSysUsers()
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eSysUsers>().ToList();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public List<ePrinter> geti2bPrinters(String SectionCode)
        {
            try
            {
                lock (locker)
                {
                    // Printers and designs are filtered by WhCode, using the value passed in as
                    // SectionCode.
                    return _sqLiteConnection.Table<ePrinter>().Where(s => s.WhCode == SectionCode).ToList();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public List<eDesign> geti2bDesigns(String SectionCode)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Table<eDesign>().Where(s => s.WhCode == SectionCode).ToList();
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public List<eBluetoothDesign> geti2bBluetoothDesigns(String BranchCode)
        {
            try
            {
                lock (locker)
                {
                    // Where is translated to SQL, while GroupBy runs in memory on the results and
                    // keeps one row per DesignName. For example, rows (A, 1), (A, 2), (B, 1) yield
                    // A's first row and B's row.
                    return _sqLiteConnection.Table<eBluetoothDesign>().Where(s => s.BranchCode == BranchCode).GroupBy(test => test.DesignName).Select(grp => grp.First()).ToList();
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
