/*
 * Holds the string key used to log data update failures.
 */
namespace IlRifiutologo
{
    public static class LoggerKeys
    {
        public static readonly string DataUpdateFailure = "DataUpdateFailure";
    }
}
