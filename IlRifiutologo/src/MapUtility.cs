/*
 * Location helpers for the map: reading the device position, picking the pin nearest the user, and
 * geocoding the home address. GetNearestPin prefers the saved home coordinates from Settings,
 * falls back to GetPosition, and then ranks pins by great-circle distance. Errors other than a
 * missing permission are reported to the logger and turned into null results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;

namespace IlRifiutologo
{
    public static class MapUtility
    {
        public static async Task<Location> GetPosition(double timeout = 5, GeolocationAccuracy accuracy = GeolocationAccuracy.Best, bool useLastKnown = false)
        {
            try
            {
                // With useLastKnown set, a cached fix is returned when one exists. If the cache is
                // empty, one fresh request is made with the same timeout and accuracy.
                if (useLastKnown)
                {
                    var result = await Geolocation.GetLastKnownLocationAsync();

                    if (result == null)
                    {
                        return await GetPosition(timeout, accuracy, false);
                    }

                    return result;
                }
                else
                {
                    return await Geolocation.GetLocationAsync(new GeolocationRequest(accuracy, TimeSpan.FromSeconds(timeout)));
                }
            }
            catch (PermissionException)
            {
                // Permission failures propagate so the caller can react to them. Every other
                // exception is logged and yields null.
                throw;
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
                return null;
            }
        }

        private static double ToRadiant(double x)
        {
            return x * Math.PI / 180;
        }

        public async static Task<CustomPin> GetNearestPin(IList<CustomPin> pins)
        {
            try
            {
                Location myLocation;

                // The property pattern matches any non-null value, so a saved home coordinate
                // always takes precedence over the device position.
                if (Settings.Current.CoordinateIndirizzoCasaSelezionato is { Latitude: _, Longitude: _ } coordinateIndirizzoCasaSelezionato)
                {
                    myLocation = new Location(coordinateIndirizzoCasaSelezionato.Latitude, coordinateIndirizzoCasaSelezionato.Longitude);
                }
                else
                {
                    // If no position is available this is null, and reading its Latitude below
                    // throws, which ends in the catch that logs and returns null.
                    myLocation = await GetPosition();
                }

                int radius = 6371; // Earth radius in kilometers
                Dictionary<CustomPin, double> distances = new Dictionary<CustomPin, double>(pins.Count);
                foreach (var pin in pins)
                {
                    var lat_d = pin.Position.Latitude;
                    var lon_d = pin.Position.Longitude;

                    // This is the haversine formula with a 6371 km radius. Two points one degree
                    // of latitude apart on the same meridian give dLat ≈ 0.01745, a ≈ 7.6e-5, c ≈
                    // 0.01745 and a distance of about 111.2 km.
                    double dLat = ToRadiant(lat_d - myLocation.Latitude);
                    double dLon = ToRadiant(lon_d - myLocation.Longitude);

                    double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                                Math.Cos(ToRadiant(myLocation.Latitude)) * Math.Cos(ToRadiant(lat_d)) *
                                Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
                    double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
                    double distanza = radius * c;
                    // Add throws on a pin that compares equal to one already in the dictionary,
                    // which also ends in the catch.
                    distances.Add(pin, distanza);
                }

                if (!distances.Any())
                {
                    return null;
                }

                var minDistance = distances.Values.Min(x => x);
                // When several pins tie, the first matching entry in the dictionary's enumeration
                // is kept.
                CustomPin nearestPin = distances.First(x => x.Value <= minDistance).Key;
                return nearestPin;
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
                return null;
            }
        }

        /// <summary>
        /// Returns the first geocoder match for the address, else for the chosen home address, or
        /// null when there is no address or nothing is found.
        /// </summary>
        public static async Task<Position?> GetHomePosition(string indirizzo = null)
        {
            Position? homePosition = null;
            var geocoder = new Geocoder();
            // Builds "IndirizzoGoogle civic, municipality", e.g. "Via Roma 12, Bologna". A missing
            // civic number or municipality leaves its slot empty.
            if (string.IsNullOrEmpty(indirizzo) && Settings.Current.IndirizzoSelezionato != null)
                indirizzo = $"{Settings.Current.IndirizzoSelezionato.IndirizzoGoogle} {Settings.Current.NumeroCivicoSelezionato?.NumeroCivico}, {Settings.Current.ComuneSelezionato?.Name}";
            if (!string.IsNullOrEmpty(indirizzo))
            {
                var approximateLocations = await geocoder.GetPositionsForAddressAsync(indirizzo);
                if (approximateLocations != null)
                {
                    foreach (var approximateLocation in approximateLocations)
                    {
                        homePosition = approximateLocation;
                        break;
                    }
                }
            }

            return homePosition;
        }
    }
}
