/*
 * Every service call shown here ends in Post. It serializes the item to JSON, posts it to the
 * address joined with the service path, and reads the reply body as eOperationResult<T>. GetData
 * uses sData.ActiveAddress(); timeouts are in seconds.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;

namespace SoldaVel.Mobile.Services
{
    /// <summary>
    /// SoldaVel sunucusuna istek gönderir: item JSON olarak <aktif adres>/<serviceType> adresine POST edilir.
    /// </summary>
    public class ServiceObject<T>
    {
        public async Task<eOperationResult<T>> GetData(double timeout, string serviceType, object item)
        {
            return await Post(sData.ActiveAddress(), timeout, serviceType, item);
        }

        internal static async Task<eOperationResult<T>> Post(string address, double timeout, string serviceType, object item)
        {
            try
            {
                using (HttpClientServices httpService = new HttpClientServices())
                {
                    var httpClient = httpService.GetClient();
                    httpClient.Timeout = TimeSpan.FromSeconds(timeout);
                    var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
                    // TrimEnd keeps the join to a single slash: both 'base/' and 'base' plus
                    // 'User/CheckUser' become 'base/User/CheckUser'.
                    var response = await httpClient.PostAsync(address.TrimEnd('/') + "/" + serviceType, content);
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<eOperationResult<T>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                // Any failure ends here as a Failed result: no connection, a timeout, a
                // non-success status or JSON that can't be read. Callers must therefore check
                // IsSucceeded rather than catch exceptions.
                return new eOperationResult<T>(eOperationResultType.Failed, serviceType, "Sunucu bağlantısı sağlanamadı.");
            }
        }
    }
}
