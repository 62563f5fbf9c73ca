/*
 * Hands out an HttpClient that is disposed along with the worker. Each GetClient call creates a
 * new client, and Dispose releases only the most recent one.
 */
using System;
using System.Net.Http;
using SoldaVel.Mobile.Helper;

namespace SoldaVel.Mobile.Services
{
    public class HttpClientServices : WorkerBase
    {
        HttpClient _Client;

        public HttpClient GetClient()
        {
            _Client = new HttpClient();
            return _Client;
        }

        public override void Dispose()
        {
            _Client?.Dispose();
        }
    }
}
