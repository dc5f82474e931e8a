/*
 * Holds the main website address as a shared read-only string.
 */
namespace IlRifiutologo
{
    public static class Urls
    {
        public static readonly string MainSite = "http://www.mainsite.example";
    }
}
