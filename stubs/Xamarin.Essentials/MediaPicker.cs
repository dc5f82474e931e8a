// Stand-in for Xamarin.Essentials MediaPicker: the camera "takes" the picture at MediaPicker.PhotoPath,
// the blank placeholder camera-placeholder.png in the app's data folder (Plugin.Media's stand-in
// hands out the same file).
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MediaPicker
    {
        static readonly byte[] BlankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x00, 0x00, 0x00, 0x00, 0x3A, 0x7E, 0x9B,
            0x55, 0x00, 0x00, 0x00, 0x0A, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0xF8, 0x0F, 0x00, 0x01,
            0x01, 0x01, 0x00, 0xB1, 0x38, 0xF6, 0x14, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE,
            0x42, 0x60, 0x82,
        };

        // The file the camera sees: a blank placeholder, written once into the app's data folder.
        public static string PhotoPath
        {
            get
            {
                var blank = Path.Combine(FileSystem.AppDataDirectory, "camera-placeholder.png");
                if (!File.Exists(blank))
                    File.WriteAllBytes(blank, BlankPng);
                return blank;
            }
        }

        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(new FileResult(PhotoPath));
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}
