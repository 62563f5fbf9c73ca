using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SoldaVel.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoldaVel.Tests.Support
{
    /// <summary>A phone in a fresh data folder, and a server stand-in on a free loopback port.</summary>
    public sealed class Device : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("soldavel-").FullName;
        public SoldaVel.Phone.PhoneDevice Phone { get; private set; }
        public WebApplication Server { get; private set; }
        public string Url { get; private set; }
        public ServerStore Store => Server.Services.GetRequiredService<ServerStore>();

        public string StartPhone()
        {
            Phone?.Dispose();
            Phone = new SoldaVel.Phone.PhoneDevice(Path.Combine(Folder, "phone"));
            return Phone.Start();
        }

        public void StartServer()
        {
            if (Url == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Server = ServerHost.Start(Url, Path.Combine(Folder, "server"));
        }

        public void StopServer()
        {
            Server.StopAsync().Wait();
            Server = null;
        }

        public string Run(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = Phone.Run(command);
            return screen;
        }

        public void Dispose()
        {
            Phone?.Dispose();
            if (Server != null)
                StopServer();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
