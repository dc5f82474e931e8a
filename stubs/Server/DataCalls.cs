// Stand-in of the app's back end: area, data, products, places and reports (see ServerApp).
namespace Server
{
    using Microsoft.AspNetCore.Builder;
    using Newtonsoft.Json.Linq;

    public static class DataCalls
    {
        public static void Map(WebApplication app, JObject data)
        {
        }
    }
}
