// Stand-in for the company's SoldaVel server: DeviceLicence/* (device registration; it holds no licence, so nothing is approved).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SoldaVel.EntityMain.Common.Licence;

namespace SoldaVel.Server
{
    public static class DeviceLicenceApi
    {
        public const string NoFreeLicence = "Tanımlı boş lisans bulunamadı. Cihaz onaylanamadı.";

        public static void Map(Dictionary<string, Handler> t)
        {
            t["DeviceLicence/SaveDevice"] = SaveDevice;
            t["DeviceLicence/ApproveList"] = ApproveList;
            t["DeviceLicence/SaveApprove"] = (store, body) => Answer.Fail(NoFreeLicence);
            t["DeviceLicence/DeleteApprove"] = DeleteApprove;
        }

        public static DeviceRegistration Find(ServerStore store, string identifier)
        {
            return store.Use(db => db.Table<DeviceRegistration>().Where(d => d.DeviceIdentifier == identifier).FirstOrDefault());
        }

        static Answer SaveDevice(ServerStore store, JToken body)
        {
            var lic = Body.As<eDeviceLicence>(body, "Model");
            string id = lic?.DeviceIdentifier?.Trim();
            if (string.IsNullOrEmpty(id)) return Answer.Fail("Cihaz kimliği boş. Cihaz kaydı yapılamadı.");
            bool updated = store.Use(db => db.Execute("UPDATE DeviceRegistration SET UserName = ?, LicenceOrder = ?, LicenceCount = ?, DeviceNumber = ? WHERE DeviceIdentifier = ?",
                lic.UserName ?? "", lic.LicenceOrder, lic.LicenceCount, lic.DeviceNumber, id) > 0);
            if (!updated)
                store.Use(db => db.Insert(new DeviceRegistration { DeviceIdentifier = id, UserName = lic.UserName ?? "", LicenceOrder = lic.LicenceOrder,
                    LicenceCount = lic.LicenceCount, DeviceNumber = lic.DeviceNumber, RegisteredAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }));
            return Answer.Ok(updated ? "Cihaz kaydı güncellendi. Onay bekleniyor." : "Cihaz kaydı yapıldı. Onay bekleniyor.", true);
        }

        static Answer ApproveList(ServerStore store, JToken body)
        {
            var list = store.Use(db => db.Table<DeviceRegistration>().OrderBy(d => d.RegisteredAt).ToList()).Select(Body.Plain<eDeviceLicence>).ToList();
            return list.Count == 0 ? Answer.Fail("Onay bekleyen cihaz bulunamadı.") : Answer.Ok("", list);
        }

        static Answer DeleteApprove(ServerStore store, JToken body)
        {
            var items = body is JArray a ? a.OfType<JObject>() : body is JObject o ? new[] { o } : Enumerable.Empty<JObject>();
            var ids = items.Select(i => Body.As<eDeviceLicence>(i, "Model")?.DeviceIdentifier).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
            if (ids.Count == 0) return Answer.Fail("Silinecek cihaz seçilmedi.");
            int n = store.Use(db => ids.Sum(id => db.Execute("DELETE FROM DeviceRegistration WHERE DeviceIdentifier = ?", id.Trim())));
            return Answer.Ok(n + " cihaz kaydı silindi.", true);
        }
    }
}
