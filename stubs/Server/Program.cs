// Stand-in of the app's back end (the server that IlRifiutologo.Net.TorbetroServices talks to),
// which can't be had here. It answers every call from data.json and from what the calls store in
// memory. Start: dotnet run --project stubs/Server -- PORT (listens on 127.0.0.1 only).
namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServerApp.Build(args.Length > 0 ? args[0] : "0").Run();
        }
    }
}
