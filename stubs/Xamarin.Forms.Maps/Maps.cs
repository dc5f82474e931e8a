// Stand-in for Xamarin.Forms.Maps: the map view with its pins and visible region, positions,
// distances (compared by metres) and spans, and the geocoder. The geocoder stands in for a
// geocoding service: it asks the back-end stand-in at RIFIUTOLOGO_API_URL, which answers from the
// street addresses and positions it holds (POST /Geocode {"Address"} -> [{"Latitude","Longitude"}],
// POST /ReverseGeocode {"Latitude","Longitude"} -> ["address", ...]); an address it does not hold
// has no result. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
	public struct Position
	{
		public Position(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}

	public struct Distance
	{
		private Distance(double meters)
		{
			Meters = meters;
		}

		public double Meters { get; }

		public static Distance FromMeters(double meters) => new Distance(meters);

		public static bool operator ==(Distance left, Distance right) => left.Meters == right.Meters;
		public static bool operator !=(Distance left, Distance right) => left.Meters != right.Meters;
		public override bool Equals(object obj) => obj is Distance other && other == this;
		public override int GetHashCode() => Meters.GetHashCode();
	}

	public class MapSpan
	{
		private MapSpan(Position center, Distance radius)
		{
			Center = center;
			Radius = radius;
		}

		public Position Center { get; }
		public Distance Radius { get; }

		public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
	}

	public class Pin : Element
	{
		private Position _position;
		private string _label;
		private string _address;

		public Position Position
		{
			get => _position;
			set { _position = value; OnPropertyChanged(); }
		}

		public string Label
		{
			get => _label;
			set { _label = value; OnPropertyChanged(); }
		}

		public string Address
		{
			get => _address;
			set { _address = value; OnPropertyChanged(); }
		}
	}

	public class MapClickedEventArgs : EventArgs
	{
		public MapClickedEventArgs(Position position)
		{
			Position = position;
		}

		public Position Position { get; }
	}

	public class Map : View
	{
		private MapSpan _visibleRegion;

		public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

		public bool IsShowingUser { get; set; }

		/// <summary>Null until the map is first moved to a region.</summary>
		public MapSpan VisibleRegion
		{
			get => _visibleRegion;
			private set { _visibleRegion = value; OnPropertyChanged(); }
		}

		public event EventHandler<MapClickedEventArgs> MapClicked;

		public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan;

		/// <summary>The screen calls this when the user taps the map at position.</summary>
		public void SendMapClicked(Position position) => MapClicked?.Invoke(this, new MapClickedEventArgs(position));
	}

	public class Geocoder
	{
		private static readonly HttpClient Client = new HttpClient();

		public async Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
		{
			using (var json = await PostAsync("Geocode", new { Address = address }))
				return json.RootElement.EnumerateArray()
					.Select(p => new Position(p.GetProperty("Latitude").GetDouble(), p.GetProperty("Longitude").GetDouble()))
					.ToList();
		}

		public async Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
		{
			using (var json = await PostAsync("ReverseGeocode", new { position.Latitude, position.Longitude }))
				return json.RootElement.EnumerateArray().Select(a => a.GetString()).ToList();
		}

		private static async Task<JsonDocument> PostAsync(string method, object request)
		{
			var url = Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL");
			if (string.IsNullOrEmpty(url))
				throw new InvalidOperationException("RIFIUTOLOGO_API_URL is not set");
			var content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
			using (var response = await Client.PostAsync($"{url.TrimEnd('/')}/{method}", content))
			{
				response.EnsureSuccessStatusCode();
				return JsonDocument.Parse(await response.Content.ReadAsStringAsync());
			}
		}
	}
}

namespace Xamarin
{
	public static class FormsMaps
	{
		/// <summary>Android start-up call; the map draws nothing, so there is nothing to set up.</summary>
		public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
		{
		}
	}
}
