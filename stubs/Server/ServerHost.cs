// Stand-in for the company's SoldaVel server: host, path table and request dispatch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SoldaVel.Server
{
    public delegate Answer Handler(ServerStore store, JToken body);

    public static class ServerHost
    {
        public static WebApplication Start(string url, string dataFolder)
        {
            var app = Build(url, dataFolder);
            Task.Run(() => app.StartAsync()).GetAwaiter().GetResult();
            return app;
        }

        public static WebApplication Build(string url, string dataFolder)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole(o => o.SingleLine = true);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton(_ => new ServerStore(dataFolder));
            var app = builder.Build();
            foreach (var u in url.Split(';', StringSplitOptions.RemoveEmptyEntries)) app.Urls.Add(u.Trim());
            var store = app.Services.GetRequiredService<ServerStore>();
            app.Lifetime.ApplicationStopped.Register(store.Dispose);
            var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("SoldaVel.Server");
            var table = Paths();
            app.Run(ctx => Dispatch(ctx, store, table, log));
            return app;
        }

        public static Dictionary<string, Handler> Paths()
        {
            var t = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
            GenelApi.Map(t);
            DeviceLicenceApi.Map(t);
            UserApi.Map(t);
            DataTransferApi.Map(t);
            CustomerApi.Map(t);
            FicheApi.Map(t);
            CommonFicheApi.Map(t);
            CollectionApi.Map(t);
            StockFicheApi.Map(t);
            StockApi.Map(t);
            PictureApi.Map(t);
            OrderApi.Map(t);
            ReportApi.Map(t);
            ManagerReportApi.Map(t);
            PrinterApi.Map(t);
            SendEmailApi.Map(t);
            GpsApi.Map(t);
            VisitApi.Map(t);
            EInvoiceApi.Map(t);
            return t;
        }

        static async Task Dispatch(HttpContext ctx, ServerStore store, Dictionary<string, Handler> table, ILogger log)
        {
            var parts = (ctx.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            string key = parts.Length == 0 ? "Genel/Test" : parts.Length >= 2 ? parts[^2] + "/" + parts[^1] : "";
            if (!table.TryGetValue(key, out var handler))
            {
                log.LogWarning("Bilinmeyen yol: {Method} {Path}", ctx.Request.Method, ctx.Request.Path.Value);
                ctx.Response.StatusCode = 404;
                return;
            }
            string text;
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8)) text = await reader.ReadToEndAsync();
            Answer answer;
            try
            {
                answer = handler(store, Body.Parse(text));
            }
            catch (JsonException ex)
            {
                answer = Answer.Fail("İstek okunamadı: " + ex.Message);
            }
            catch (Exception ex)
            {
                log.LogError(ex, "{Path}", key);
                answer = Answer.Fail("Sunucu hatası: " + ex.Message);
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            if (HttpMethods.IsHead(ctx.Request.Method)) return;
            await ctx.Response.WriteAsync(JsonConvert.SerializeObject(answer), Encoding.UTF8);
        }
    }

    public class Answer
    {
        public bool IsSucceeded { get; set; }
        public string Header { get; set; } = "";
        public string Message { get; set; } = "";
        public string ProcessName { get; set; } = "";
        public object ReturnData { get; set; }
        public string DocumentNumber { get; set; } = "";
        public string DorlariaRecNo { get; set; } = "";
        public bool IsWarning { get; set; }
        public string WarningMessage { get; set; } = "";

        public static Answer Ok(string message, object data) => new Answer { IsSucceeded = true, Header = "Bildiri !", Message = message, ReturnData = data };
        public static Answer Fail(string message) => new Answer { Header = "Hata !", Message = message };
    }

    public static class Body
    {
        public static JToken Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            var token = JToken.ReadFrom(reader);
            return token.Type == JTokenType.Null ? null : token;
        }

        public static T As<T>(JToken body, params string[] wrappers) where T : class
        {
            if (body == null) return null;
            if (body is JObject o)
                foreach (var w in wrappers)
                {
                    var inner = o.Properties().FirstOrDefault(p => string.Equals(p.Name, w, StringComparison.OrdinalIgnoreCase));
                    if (inner != null && inner.Value is JObject) return inner.Value.ToObject<T>();
                }
            return body.Type == JTokenType.Object ? body.ToObject<T>() : null;
        }

        static readonly JsonSerializer NoNulls = new JsonSerializer { NullValueHandling = NullValueHandling.Ignore };

        public static T Plain<T>(object row) => row == null ? default : JObject.FromObject(row, NoNulls).ToObject<T>();
    }
}
