// Stand-in for the company's SoldaVel server: command line start (--urls URL[;URL] --data FOLDER).
using System;
using Microsoft.Extensions.Hosting;

string url = "http://127.0.0.1:5080", data = "server-data";
for (int i = 0; i < args.Length; i++)
{
    string a = args[i], v = a.Contains('=') ? a.Substring(a.IndexOf('=') + 1) : (i + 1 < args.Length ? args[i + 1] : null);
    bool inline = a.Contains('=');
    if (a.StartsWith("--urls")) { url = v; if (!inline) i++; }
    else if (a.StartsWith("--data")) { data = v; if (!inline) i++; }
}
var app = SoldaVel.Server.ServerHost.Start(url, data);
Console.WriteLine("SoldaVel sunucusu (stand-in) dinliyor: " + url + "  veri: " + System.IO.Path.GetFullPath(data));
await app.WaitForShutdownAsync();
