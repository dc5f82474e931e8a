// Stand-in of the app's back end: the host, the data and the helpers every call uses.
namespace Server
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public static class ServerApp
    {
        /// <summary>
        /// The host on 127.0.0.1:port (0: a free port, read back from app.Urls after Start).
        /// Each call is POST /{method} with one JSON object; the answer is JSON.
        /// </summary>
        public static WebApplication Build(string port)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.ClearProviders();
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            // The host (a test) may change the data through app.Services, e.g. App.Maintenance.
            builder.Services.AddSingleton(data);
            WebApplication app = builder.Build();
            DataCalls.Map(app, data);
            AccountCalls.Map(app, data);
            // Also the static-map service that GoogleServices.GetStaticMap asks (RIFIUTOLOGO_MAPS_URL): a blank 1x1 PNG.
            app.MapGet("/maps/api/staticmap", () => Results.Bytes(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="), "image/png"));
            return app;
        }

        /// <summary>
        /// Maps POST /{method} to a handler of the request body.
        /// </summary>
        public static void Post(WebApplication app, string method, Func<JObject, HttpContext, object> handler)
        {
            app.MapPost("/" + method, async (HttpContext context) =>
            {
                string text = await new StreamReader(context.Request.Body).ReadToEndAsync();
                JObject body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                object result = handler(body, context);
                if (result is IResult special)
                {
                    return special;
                }

                return Results.Content(JsonConvert.SerializeObject(result), "application/json");
            });
        }

        /// <summary>
        /// Metres between two positions (haversine).
        /// </summary>
        public static double Metres(double lat1, double lon1, double lat2, double lon2)
        {
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// The bearer token of the request, or null.
        /// </summary>
        public static string Token(HttpContext context)
        {
            string header = context.Request.Headers["Authorization"];
            return header != null && header.StartsWith("Bearer ") ? header.Substring(7) : null;
        }

        /// <summary>
        /// A property of the request, matched without regard to case.
        /// </summary>
        public static JToken Arg(JObject body, string name)
        {
            return body.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
