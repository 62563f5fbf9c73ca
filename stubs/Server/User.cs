// Stand-in for the company's SoldaVel server: User/* (login and the device registration check).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Licence;
using SoldaVel.EntityMain.User;

namespace SoldaVel.Server
{
    public static class UserApi
    {
        public const string WrongUser = "Kullanıcı adı veya şifre hatalı.";
        public const string NoLicence = "Cihazınız için tanımlı bir lisans bulunamadı. Giriş yapılamaz.";

        public static void Map(Dictionary<string, Handler> t)
        {
            t["User/CheckUser"] = CheckUser;
            t["User/CheckDeviceLicence"] = CheckDeviceLicence;
        }

        static Answer CheckUser(ServerStore store, JToken body)
        {
            var sp = Body.As<UserSP>(body, "MyParameters", "Parameters");
            if (sp == null || sp.UserName.Trim() == "") return Answer.Fail(WrongUser);
            var user = UserBuilder.Build(store, sp.UserName.Trim());
            if (user == null || !user.SysUser.isActive || user.SysUser.UserPassword != sp.Password.Trim()) return Answer.Fail(WrongUser);
            return Answer.Fail(NoLicence);
        }

        static Answer CheckDeviceLicence(ServerStore store, JToken body)
        {
            string id = body is JValue v ? v.ToString() : Body.As<eDeviceLicence>(body, "Model")?.DeviceIdentifier;
            var found = string.IsNullOrWhiteSpace(id) ? null : DeviceLicenceApi.Find(store, id.Trim());
            return found == null ? Answer.Fail("Cihazınız sistemde kayıtlı değil.") : Answer.Ok("Cihazınız sisteme kayıtlı.", Body.Plain<eDeviceLicence>(found));
        }
    }
}
