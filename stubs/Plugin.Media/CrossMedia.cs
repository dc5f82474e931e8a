// Stand-in for Xam.Plugin.Media (Plugin.Media): the phone's camera. The stand-in phone has a
// camera; what it sees is an image file the host supplies (CrossMedia.Photo), by default a blank
// placeholder image made on first use in the app's data folder (RIFIUTOLOGO_DATA, else
// "IlRifiutologo" under the user's local application data). Taking a photo copies that file to
// Pictures/{Directory}/{Name} in the data folder.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
	public enum PhotoSize
	{
		Medium,
	}

	public class StoreCameraMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
		public PhotoSize PhotoSize { get; set; }
		public int CompressionQuality { get; set; }
		public bool SaveMetaData { get; set; }
	}

	public class MediaFile
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; }
	}

	/// <summary>The user denied the camera permission.</summary>
	public class MediaPermissionException : Exception
	{
	}
}

namespace Plugin.Media
{
	public static class CrossMedia
	{
		public static MediaImplementation Current { get; } = new MediaImplementation();

		/// <summary>Host side: the image file the camera sees; null for the blank placeholder.</summary>
		public static string Photo { get; set; }

		internal static string DataFolder
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable("RIFIUTOLOGO_DATA");
				return string.IsNullOrEmpty(folder)
					? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IlRifiutologo")
					: folder;
			}
		}
	}

	public class MediaImplementation
	{
		public bool IsCameraAvailable => true;
		public bool IsTakePhotoSupported => true;

		public Task<bool> Initialize() => Task.FromResult(true);

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			var source = CrossMedia.Photo ?? Placeholder();
			var folder = Path.Combine(CrossMedia.DataFolder, "Pictures", options.Directory);
			Directory.CreateDirectory(folder);
			var path = Path.Combine(folder, options.Name);
			File.Copy(source, path, true);
			return Task.FromResult(new MediaFile(path));
		}

		/// <summary>A blank white 1x1 PNG, written once into the data folder.</summary>
		private static string Placeholder()
		{
			var path = Path.Combine(CrossMedia.DataFolder, "camera-placeholder.png");
			if (File.Exists(path))
				return path;
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(new byte[] { 0, 255, 255, 255 }, 0, 4); // filter 0, one RGB pixel
			Directory.CreateDirectory(CrossMedia.DataFolder);
			using (var png = File.Create(path))
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
				Chunk(png, "IDAT", pixels.ToArray());
				Chunk(png, "IEND", new byte[0]);
			}
			return path;
		}

		private static void Chunk(Stream png, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			WriteUInt32(png, (uint)data.Length);
			png.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (var b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteUInt32(png, ~crc);
		}

		private static void WriteUInt32(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
	}
}
