// Stand-in of the app's back end: accounts, bookings, garden waste, smart-bin cards and the voice-assistant link (see ServerApp).
namespace Server
{
    using Microsoft.AspNetCore.Builder;
    using Newtonsoft.Json.Linq;

    public static class AccountCalls
    {
        public static void Map(WebApplication app, JObject data)
        {
        }
    }
}
