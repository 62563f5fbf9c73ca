/*
 * User-level server calls. CheckUser and CheckDeviceLicence post their argument directly, with no
 * company wrapper and with 30- and 15-second timeouts. SaveGPS wraps the track with the current
 * company as MyTrack. Each call returns the server's eOperationResult, or a Failed one when the
 * request throws.
 */
using SoldaVel.EntityMain.Common.Licence;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services.User
{
    public class UserService : WorkerBase
    {
        public async Task<eOperationResult<eUser>> CheckUser(UserSP Parameters)
        {
            ServiceObject<eUser> _Service = new ServiceObject<eUser>();
            return await _Service.GetData(30, "User/CheckUser", Parameters);
        }

        public async Task<eOperationResult<eDeviceLicence>> CheckDeviceLicence(eDeviceLicence Licence)
        {
            ServiceObject<eDeviceLicence> _Service = new ServiceObject<eDeviceLicence>();
            return await _Service.GetData(15, "User/CheckDeviceLicence", Licence);
        }

        public async Task<eOperationResult<bool>> SaveGPS(Model.GPS.eGpsTrack Track)
        {
            object _Parameters = new { MyCompany = sData.Company, MyTrack = Track };
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            return await _Service.GetData(30, "User/SaveGPS", _Parameters);
        }
    }
}
