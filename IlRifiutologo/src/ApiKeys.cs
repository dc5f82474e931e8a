/*
 * Holds the analytics tracking ID and the Google Maps API key as shared read-only strings.
 */
namespace IlRifiutologo
{
    public static class ApiKeys
    {
        public static readonly string AnalyticsTrackingId = "UA-XXXXXXXXX-X";

        public static readonly string GoogleMapsApyKey = "YOUR_GOOGLE_MAPS_API_KEY";
    }
}
