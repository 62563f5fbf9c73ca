/*
 * Routes user login and device licence checks to the remote UserService, the local lorlarixLocalDB
 * store, or both, based on sData.LocalDb.UsageType. Mode 0 needs the server, mode 1 reads only the
 * local store, and mode 2 uses the server when sData.isServerConnected() reports a connection and
 * the local store otherwise. Server replies arrive as eOperationResult objects whose ReturnData is
 * JSON text, which Json.NET turns into the entity types. The device approval methods ignore the
 * usage mode and need a server connection, calling ServiceObject.GetData with a DeviceLicence
 * route. Problems are shown to the user through sData.ShortMessage and reach callers as null or
 * false.
 */
namespace SoldaVel.Mobile.Worker.User
{
    using SoldaVel.EntityMain.User;
    using SoldaVel.Mobile.Model;
    using SoldaVel.Mobile.Services.User;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using SoldaVel.Mobile.Helper;
    using SoldaVel.EntityMain.Common.Licence;
    using SoldaVel.Mobile.SQLiteManager.lorlarix;
    using SoldaVel.Mobile.Services;

    public class wUserManager : WorkerBase
    {
        /// <summary>
        /// Kullanıcı kontrol methodu
        /// </summary>
        /// <param name="Parameters">kullanıcı parametreleri</param>
        /// <returns></returns>
        public async Task<eUser> CheckUser(UserSP Parameters)
        {
            // Both stay null when UsageType is none of 0, 1 or 2, so such a value ends in a null
            // return with no message.
            eUser user = null;
            eOperationResult<eUser> result = null;

            switch (sData.LocalDb.UsageType)
            {
                // uygulama çevrimiçi çalışıyorsa
                case 0:

                    //sunucu bağlantısı varsa 
                    if (await sData.isServerConnected())
                    {
                        using (UserService userSrv = new UserService())
                        {
                            // On success ReturnData holds the user as JSON, and ToString() hands
                            // that text to Json.NET. On failure the server's own message is shown
                            // and user stays null.
                            result = await userSrv.CheckUser(Parameters);
                            if (result.IsSucceeded)
                                user = JsonConvert.DeserializeObject<eUser>(result.ReturnData.ToString());
                            else
                                sData.ShortMessage(result.Message);
                        }
                    }
                    else
                    {
                        // Mode 0 has no local fallback, so without a connection the caller gets
                        // null after this message.
                        await Task.Delay(50); sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }

                    break;

                // uygulama çevrimdışı çalışıyorsa
                case 1:

                    // lietiyoruz.
                    using (lorlarixLocalDB srv = new lorlarixLocalDB())
                    {
                        // The local store fills result through the out parameter. A failed lookup
                        // shows its message, but whatever UserInfo returned is still kept in user.
                        user = srv.UserInfo(Parameters, out result);
                        if (!result.IsSucceeded)
                            sData.ShortMessage(result.Message);
                    }
                    break;

                // uygulama senkron çalışıyorsa
                case 2:

                    // Mode 2 tries the server first. Only a missing connection falls back to the
                    // local store; a login the server rejects is not retried locally.
                    if (await sData.isServerConnected())
                    {
                        using (UserService userSrv = new UserService())
                        {
                            result = await userSrv.CheckUser(Parameters);
                            if (result.IsSucceeded)
                                user = JsonConvert.DeserializeObject<eUser>(result.ReturnData.ToString());
                            else
                                sData.ShortMessage(result.Message);
                        }

                    }
                    else
                    {
                        using (lorlarixLocalDB srv = new lorlarixLocalDB())
                        {
                            user = srv.UserInfo(Parameters, out result);
                            if (!result.IsSucceeded)
                                sData.ShortMessage(result.Message);
                        }
                    }

                    break;
            }

            // A user found in either source must also carry AuthorizationDetail and
            // GeneralSettings, or the login is refused with a message and null is returned.
            // AuthorizationDetail is checked first, so when both are missing only its message is
            // shown.
            if (user != null)//user login kontrolu admin kontrolu hariç
            {
                if (user.AuthorizationDetail == null)
                {
                    sData.ShortMessage("Kullanıcı yetkilerine ulaşılamadı..");
                    return null;
                }
                else if (user.GeneralSettings == null)
                {
                    sData.ShortMessage("Şirket genel parametrelerine ulaşılamadı..");
                    return null;
                }
            }

            return user;
        }

        /// <summary>
        /// Lisanas Kontrol ederek Aprove edilip edilmediğine bakar
        /// </summary>
        /// <param name="licence"></param>
        /// <returns></returns>
        public async Task<eOperationResult<eDeviceLicence>> CheckLicence(eDeviceLicence licence)
        {
            // Unlike CheckUser, this returns the whole operation result so callers can read
            // IsSucceeded and Message. The result is null when mode 0 has no connection or
            // UsageType is outside 0 to 2, so callers must null-check it.
            eDeviceLicence licenceModel = null;
            eOperationResult<eDeviceLicence> licenceOperationResult = null;
            switch (sData.LocalDb.UsageType)
            {
                // uygulama çevrimiçi çalışıyorsa
                case 0:

                    //sunucu bağlantısı varsa 
                    if (await sData.isServerConnected())
                    {
                        using (UserService userSrv = new UserService())
                        {
                            licenceOperationResult = await userSrv.CheckDeviceLicence(licence);
                            // ReturnData is replaced with the deserialized eDeviceLicence so
                            // callers get a typed object instead of raw JSON. A failed result is
                            // returned unchanged and no message is shown here.
                            if (licenceOperationResult.IsSucceeded) { licenceModel = JsonConvert.DeserializeObject<eDeviceLicence>(licenceOperationResult.ReturnData.ToString()); licenceOperationResult.ReturnData = licenceModel; }
                        }
                    }
                    else
                    {
                        await Task.Delay(50); sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                    }

                    break;

                // uygulama çevrimdışı çalışıyorsa
                case 1:

                    // lietiyoruz.
                    using (lorlarixLocalDB srv = new lorlarixLocalDB())
                    {
                        // The local lookup uses only licence.DeviceIdentifier; the other fields of
                        // the passed licence play no part offline.
                        licenceModel = srv.GetLicence(licence.DeviceIdentifier, out licenceOperationResult);
                        if (licenceOperationResult.IsSucceeded) { licenceOperationResult.ReturnData = licenceModel; }
                    }
                    break;

                // uygulama senkron çalışıyorsa
                case 2:

                    // As in CheckUser, only a missing connection falls back to the local licence
                    // record.
                    if (await sData.isServerConnected())
                    {
                        using (UserService userSrv = new UserService())
                        {
                            licenceOperationResult = await userSrv.CheckDeviceLicence(licence);
                            if (licenceOperationResult.IsSucceeded) { licenceModel = JsonConvert.DeserializeObject<eDeviceLicence>(licenceOperationResult.ReturnData.ToString()); licenceOperationResult.ReturnData = licenceModel; }
                        }
                    }
                    else
                    {
                        using (lorlarixLocalDB srv = new lorlarixLocalDB())
                        {
                            licenceModel = srv.GetLicence(licence.DeviceIdentifier, out licenceOperationResult);
                            if (licenceOperationResult.IsSucceeded) { licenceOperationResult.ReturnData = licenceModel; }
                        }
                    }

                    break;
            }

            return licenceOperationResult;
        }

        /// <summary>
        /// Fetches device licences from DeviceLicence/ApproveList with no payload, whatever the
        /// UsageType. Returns null when the server is unreachable or the call fails, and any failed
        /// result is reported to the user as no device awaiting approval.
        /// </summary>
        public async Task<IList<eDeviceLicence>> ApproveList()
        {
            List<eDeviceLicence> ReturnValue = null;

            if (await sData.isServerConnected())
            {
                eOperationResult<eDeviceLicence> licenceOperationResult = new eOperationResult<eDeviceLicence>();
                ServiceObject<eDeviceLicence> ServiceClass = new ServiceObject<eDeviceLicence>();

                licenceOperationResult = await ServiceClass.GetData(Convert.ToDouble(20), "DeviceLicence/ApproveList", null);
                if (licenceOperationResult.IsSucceeded)
                    ReturnValue = JsonConvert.DeserializeObject<List<eDeviceLicence>>(licenceOperationResult.ReturnData.ToString());
                else
                {
                    await Task.Delay(50); sData.ShortMessage("Onay bekleyen cihaz bulunamadı.");
                }
            }
            else
            {
                await Task.Delay(50); sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            }

            return ReturnValue;
        }

        /// <summary>
        /// Sends the licence to DeviceLicence/SaveApprove and returns the call's IsSucceeded.
        /// Without a connection it returns false after a message, but a failed server call returns
        /// false silently, so the caller must report that case itself.
        /// </summary>
        public async Task<bool> SaveApprove(eDeviceLicence licence)
        {
            bool Result = false;

            if (await sData.isServerConnected())
            {
                eOperationResult<eDeviceLicence> licenceOperationResult = new eOperationResult<eDeviceLicence>();
                ServiceObject<eDeviceLicence> ServiceClass = new ServiceObject<eDeviceLicence>();

                licenceOperationResult = await ServiceClass.GetData(Convert.ToDouble(20), "DeviceLicence/SaveApprove", licence);
                if (licenceOperationResult.IsSucceeded)
                    return true;
                else
                    return false;
            }
            else
            {
                await Task.Delay(50); sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
            }

            return Result;
        }

        /// <summary>
        /// Wraps the single licence in a one-item list before sending it to
        /// DeviceLicence/DeleteApprove. A null licence returns false at once, with no server call
        /// and no message.
        /// </summary>
        public async Task<bool> DeleteApprove(eDeviceLicence licence)
        {
            bool Result = false;

            if (licence != null)
            {
                List<eDeviceLicence> LicList = new List<eDeviceLicence>();
                LicList.Add(licence);

                if (await sData.isServerConnected())
                {
                    eOperationResult<eDeviceLicence> licenceOperationResult = new eOperationResult<eDeviceLicence>();
                    ServiceObject<eDeviceLicence> ServiceClass = new ServiceObject<eDeviceLicence>();

                    licenceOperationResult = await ServiceClass.GetData(Convert.ToDouble(20), "DeviceLicence/DeleteApprove", LicList);
                    if (licenceOperationResult.IsSucceeded)
                        return true;
                    else
                        return false;
                }
                else
                {
                    await Task.Delay(50); sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                }
            }

            return Result;
        }
    }
}
