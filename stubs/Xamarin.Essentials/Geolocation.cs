// Stand-in for Xamarin.Essentials Geolocation: the device's position is what the host sets (the
// launcher's "gps LAT LON"), starting from the environment variable RIFIUTOLOGO_POSITION=lat,lon.
// Null while the device has no fix, as on a phone without one.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Medium,
        Best,
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        // Metres; null when the fix does not say.
        public double? Accuracy { get; set; }
    }

    public class GeolocationRequest
    {
        // The fix is the host's position at once, whatever accuracy and timeout are asked.
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public static class Geolocation
    {
        // Host hook: the device's current position.
        public static Location Position { get; set; } = FromEnvironment();

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Position);

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Position);

        static Location FromEnvironment()
        {
            var parts = Environment.GetEnvironmentVariable("RIFIUTOLOGO_POSITION")?.Split(',');
            if (parts?.Length != 2)
                return null;
            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
