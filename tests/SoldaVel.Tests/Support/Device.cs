/*
 * Each test builds one Device, which owns a temporary folder split into phone and server
 * subfolders. It starts and stops the server and the phone against that folder and drives the
 * phone with text commands that return the rendered screen. StartServer must run before Store is
 * used, since Store is resolved from the running server. StartSession chains the server start,
 * phone start, settings, downloads and main page. Test parallelization is turned off for the
 * assembly because StartSession writes the phone's session into static sData fields.
 */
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
        /// <summary>
        /// CreateTempSubdirectory gives each Device its own folder, so tests never share files.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("soldavel-").FullName;
        public SoldaVel.Phone.PhoneDevice Phone { get; private set; }
        public WebApplication Server { get; private set; }
        public string Url { get; private set; }
        public ServerStore Store => Server.Services.GetRequiredService<ServerStore>();

        /// <summary>
        /// Disposes any running phone first; the new phone opens the same phone folder, so files
        /// from the previous start survive a restart.
        /// </summary>
        public string StartPhone()
        {
            Phone?.Dispose();
            Phone = new SoldaVel.Phone.PhoneDevice(Path.Combine(Folder, "phone"));
            return Phone.Start();
        }

        public void StartServer()
        {
            // The port is chosen once and kept, so a server restarted after StopServer listens at
            // the same address the phone's settings already hold.
            if (Url == null)
            {
                // Binding to port 0 makes the system pick a free port, which is read back and then
                // released for the server.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Server = ServerHost.Start(Url, Path.Combine(Folder, "server"));
        }

        public void StopServer()
        {
            // Blocks until the host has stopped. Server then becomes null, so Store cannot be read
            // until StartServer runs again.
            Server.StopAsync().Wait();
            Server = null;
        }

        /// <summary>
        /// The session as a successful login leaves it, behind the licence check that refuses every device:
        /// settings pointing at the server, the user the server builds, its company, the downloaded data,
        /// then MasterMainPage as the login page opens it.
        /// </summary>
        public string StartSession(string userCode = "demo")
        {
            // The server comes first because UserBuilder reads its store.
            StartServer();
            StartPhone();
            var user = UserBuilder.Build(Store, userCode);
            Phone.Invoke(() =>
            {
                using (var db = new SoldaVel.Mobile.SQLiteManager.LoginManager())
                {
                    var settings = db.Get();
                    settings.Wan3Adress = settings.PrinterWan3Adress = Url;
                    settings.ActiveAdress = "Wan3";
                    settings.Code = user.SysUser.Code;
                    settings.CompanyID = user.UserDetail.Company.ID;
                    settings.CompanyNumber = user.UserDetail.Company.CompanyNumber;
                    settings.SysDatabase = user.UserDetail.Company.SysDatabase;
                    settings.CompanyDatabase = user.UserDetail.Company.CompanyDatabase;
                    // The stored settings are deleted and the edited copy is inserted in their
                    // place.
                    db.Delete();
                    db.Insert(settings);
                    SoldaVel.Mobile.Helper.sData.LocalDb = settings;
                }
                SoldaVel.Mobile.Helper.sData.ActiveUser = user;
                SoldaVel.Mobile.Helper.sData.Company = user.UserDetail.Company;
            });
            // Downloads the modules the session needs through the phone's own transfer manager, as
            // a login would.
            Download("Stock", "Customer", "Currency", "lorlarix", "General", "Bank", "Cash", "Rota");
            Phone.Invoke(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new SoldaVel.Mobile.Views.Main.MasterMainPage()));
            return Phone.Run("show");
        }

        public void Download(params string[] modules)
        {
            // Invoke returns the async lambda's task; a null result skips the wait.
            var done = Phone.Invoke(async () =>
            {
                using (var manager = new SoldaVel.Mobile.Worker.Fiche.wFicheManager())
                    await manager.FileTransfer(new System.Collections.Generic.List<string>(modules), false);
            });
            // Waits at most 60 seconds and ignores a timeout; WaitIdle then lets the phone finish
            // pending work before the next command.
            done?.Wait(TimeSpan.FromSeconds(60));
            Phone.WaitIdle();
        }

        /// <summary>
        /// Runs the commands in order and returns only the last screen, or null when none are
        /// given.
        /// </summary>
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
            // A file still in use may keep the folder from being removed; that IOException is
            // swallowed so cleanup never fails a test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
