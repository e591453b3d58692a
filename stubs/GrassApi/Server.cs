// Stand-in for the app's one REST backend (the service IGrassAPI calls, under the base path /rest): an ASP.NET Core
// host on loopback serving the app's calls from the seed data in data/ with the state in memory. Program.cs runs it
// on its own; tests start it in-process with Server.StartAsync.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GrassApi
{
    public sealed class Server
    {
        readonly WebApplication _app;

        /// <summary>
        /// The address it listens on, e.g. http://127.0.0.1:5080; the app's API_ENDPOINT is this plus "/rest".
        /// </summary>
        public string BaseUrl { get; }
        public string ApiUrl => BaseUrl + "/rest";
        public Store Store { get; }

        Server(WebApplication app, Store store, string baseUrl)
        {
            _app = app;
            Store = store;
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// Starts on a loopback url (port 0 takes a free port) with the seed files of dataDir (default: the ones
        /// shipped beside this assembly).
        /// </summary>
        public static async Task<Server> StartAsync(string url = "http://127.0.0.1:0", string dataDir = null)
        {
            foreach (var u in url.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Uri.TryCreate(u, UriKind.Absolute, out var uri) || !uri.IsLoopback)
                    throw new ArgumentException("GrassApi listens on loopback only, not on " + u);
            }
            var store = Store.Load(dataDir ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "GrassApiData"));

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            app.Use(async (ctx, next) =>
            {
                await next();
                Console.WriteLine($"[http] {ctx.Request.Method} {ctx.Request.Path} {ctx.Response.StatusCode}");
            });
            var rest = app.MapGroup("/rest");
            AuthRoutes.Map(rest, store);
            HomeRoutes.Map(rest, store);
            AccountRoutes.Map(rest, store);
            DepositRoutes.Map(rest, store);
            PpobRoutes.Map(rest, store, app);
            ShipRoutes.Map(rest, store, app);
            LocationRoutes.Map(rest, store);
            PaymentRoutes.Map(store, app);
            FlightRoutes.Map(rest, store, app);
            FlightAfterSalesRoutes.Map(rest, store, app);
            AcademyRoutes.Map(rest, store, app);
            HotelRoutes.Map(rest, store, app);
            ShopRoutes.Map(rest, store, app);
            TrainRoutes.Map(rest, store, app);

            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new Server(app, store, address.TrimEnd('/'));
        }

        /// <summary>
        /// The code of the last OTP sent to a phone, as the phone would read it.
        /// </summary>
        public string LastOtp(string phone) => Store.LastOtp(phone);

        /// <summary>
        /// Waits until the process is asked to stop (Ctrl+C, SIGTERM).
        /// </summary>
        public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

        public async Task StopAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }

    /// <summary>
    /// The app's reply shapes: {status:{code, confirm, message[]}, details}.
    /// </summary>
    internal static class Wire
    {
        static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public const string SessionEndedMessage = "Sesi berakhir, silahkan login ulang";

        public static JsonObject Status(long code, string message)
        {
            return new JsonObject
            {
                ["code"] = code,
                ["confirm"] = code == 200 ? "success" : "failed",
                ["message"] = new JsonArray(message),
            };
        }

        /// <summary>
        /// A reply whose body carries the code; the HTTP status is 200 unless given.
        /// </summary>
        public static IResult Reply(long code, string message, JsonNode details = null, int http = 200)
        {
            var body = new JsonObject { ["status"] = Status(code, message), ["details"] = details ?? new JsonObject() };
            return Results.Text(body.ToJsonString(Out), "application/json; charset=utf-8", null, http);
        }

        /// <summary>
        /// HTTP 401 for a call without a valid access token.
        /// </summary>
        public static IResult SessionEnded()
        {
            return Reply(401, SessionEndedMessage, null, StatusCodes.Status401Unauthorized);
        }

        /// <summary>
        /// The session of "Authorization: Bearer TOKEN", or null.
        /// </summary>
        public static Store.Session Authorize(HttpRequest req, Store store)
        {
            var h = req.Headers.Authorization.ToString();
            return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? store.ByAccess(h.Substring(7).Trim()) : null;
        }

        /// <summary>
        /// Maps a POST for a signed-in user: handle gets the session, the body and the request under the store's
        /// lock; without a valid token the reply is HTTP 401.
        /// </summary>
        public static void MapSignedIn(this RouteGroupBuilder rest, string path, Store store, Func<Store.Session, JsonObject, HttpRequest, IResult> handle)
        {
            rest.MapPost(path, async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (store.Sync)
                {
                    var s = Authorize(req, store);
                    return s == null ? SessionEnded() : handle(s, b, req);
                }
            });
        }

        /// <summary>
        /// The JSON object posted, or an empty one when there is no body or it isn't an object.
        /// </summary>
        public static async Task<JsonObject> Body(HttpRequest req)
        {
            try
            {
                return await JsonNode.ParseAsync(req.Body) as JsonObject ?? new JsonObject();
            }
            catch (JsonException)
            {
                return new JsonObject();
            }
        }

        /// <summary>
        /// A field as text (strings, numbers and booleans alike), or null.
        /// </summary>
        public static string Str(JsonObject o, string key)
        {
            return o[key] is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;
        }

        public static string Time(DateTimeOffset t) => t.ToString("yyyy-MM-dd'T'HH:mm:sszzz");

        /// <summary>
        /// A date as the app's forms send it ("yyyy-MM-dd"); false for null or another form.
        /// </summary>
        public static bool TryDate(string s, out DateTime d)
        {
            return DateTime.TryParseExact(s, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d);
        }

        /// <summary>
        /// name@host.domain; false for null.
        /// </summary>
        public static bool IsEmail(string s) => s != null && Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// A mobile number as 08 and 8 to 11 digits; false for null.
        /// </summary>
        public static bool IsPhone(string s) => s != null && Regex.IsMatch(s, @"^08\d{8,11}$");

        /// <summary>
        /// 1250000 as "Rp 1.250.000".
        /// </summary>
        public static string Rupiah(decimal amount)
        {
            return "Rp " + decimal.Round(amount).ToString("#,0", System.Globalization.CultureInfo.InvariantCulture).Replace(",", ".");
        }

        /// <summary>
        /// A one-page PDF (Helvetica) with the lines given: the receipts, e-tickets and vouchers made from a record.
        /// </summary>
        public static byte[] Pdf(IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 50 800 Td 16 TL\n");
            foreach (var line in lines)
                text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            text.Append("ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                $"<< /Length {Encoding.Latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets)
                pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }
}
