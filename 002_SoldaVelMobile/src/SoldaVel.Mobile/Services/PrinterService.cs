/*
 * Posts print data to sData.PrinterAddress() instead of the active server address, and sends the
 * item as given, with no company wrapper.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services
{
    public class PrinterService<T>
    {
        public async Task<eOperationResult<T>> PrintData(double timeout, string serviceType, object item)
        {
            return await ServiceObject<T>.Post(sData.PrinterAddress(), timeout, serviceType, item);
        }
    }
}
