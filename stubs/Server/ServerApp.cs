// Stand-in of the app's back end: the host, the data and the helpers every call uses.
namespace Server
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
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
            WebApplication app = builder.Build();
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            DataCalls.Map(app, data);
            AccountCalls.Map(app, data);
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
