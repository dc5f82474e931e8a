namespace IlRifiutologo.Net
{
	using System;
	using System.IO;
	using System.Net.Http;
	using System.Threading.Tasks;

	public static class GoogleServices
	{
		/// <summary>
		/// Downloads a Google Static Maps image centred on and marked at the point. Any failure is
		/// logged and returns null.
		/// </summary>
		public static async Task<MemoryStream> GetStaticMap(double latitude, double longitude, string apyKey, double? width = null, double? height = null)
		{
			try
			{
				// A custom size needs both dimensions; otherwise 440x440 is used.
				var resolution = width.HasValue && height.HasValue ? $"{(int)Math.Round(width.Value)}x{(int)Math.Round(height.Value)}" : "440x440";

				// Replace turns a decimal comma from cultures such as Italian into the dot the URL
				// needs, e.g. 45,46 becomes 45.46.
				// RIFIUTOLOGO_MAPS_URL points the map service elsewhere (the stand-in on this machine).
				var imageUrl = (Environment.GetEnvironmentVariable("RIFIUTOLOGO_MAPS_URL") ?? "https://maps.googleapis.com") + "/maps/api/staticmap?center="
								  + latitude.ToString().Replace(",", ".")
								  + "," + longitude.ToString().Replace(",", ".")
								  + "&zoom=16"
								  + $"&size={resolution}"
								  + "&maptype=roadmap"
								  + "&markers=color:green%7Clabel:.%7C" + Convert.ToString(latitude).Replace(",", ".") + "," + Convert.ToString(longitude).Replace(",", ".")
								  + "&sensor=false"
								  + "&key=" + apyKey;

				using (var httpClient = new HttpClient())
				{
					var response = await httpClient.GetByteArrayAsync(imageUrl);

					// The bytes are fully read before the client is disposed, so the stream
					// outlives it.
					return new MemoryStream(response);
				}
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.Current.GetConfigData());

				return null;
			}
		}
	}
}
