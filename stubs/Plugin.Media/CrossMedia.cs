// Stand-in for Xam.Plugin.Media (Plugin.Media): the phone's camera. The stand-in phone has a
// camera; what it sees is the file of the Essentials stand-in's camera (MediaPicker.PhotoPath, by
// default a blank placeholder image). Taking a photo copies that file to
// Pictures/{Directory}/{Name} in the app's data folder (FileSystem.AppDataDirectory).
using System;
using System.IO;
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
	}

	public class MediaImplementation
	{
		public bool IsCameraAvailable => true;
		public bool IsTakePhotoSupported => true;

		public Task<bool> Initialize() => Task.FromResult(true);

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			var source = Xamarin.Essentials.MediaPicker.PhotoPath;
			var folder = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Pictures", options.Directory);
			Directory.CreateDirectory(folder);
			var path = Path.Combine(folder, options.Name);
			File.Copy(source, path, true);
			return Task.FromResult(new MediaFile(path));
		}
	}
}
