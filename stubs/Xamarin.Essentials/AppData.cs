// Stand-in for Xamarin.Essentials FileSystem (the phone's device services): the app's private data
// folder, FileSystem.AppDataDirectory, where Preferences and SecureStorage (AppData) and the other
// stand-ins keep their files. As on Android, it is the app's files folder (the Mono.Android
// stand-in's Application.FilesDir: RIFIUTOLOGO_DATA, else "IlRifiutologo" under the user's local
// application data).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Android.App.Application.FilesDir;
    }

    internal static class AppData
    {
        static readonly object gate = new object();

        // One JSON object of string values per file, read on each access so a second start (or
        // another folder) sees what is on disk.
        public static string Get(string file, string key)
        {
            lock (gate)
                return Load(file).TryGetValue(key, out var value) ? value : null;
        }

        public static void Set(string file, string key, string value)
        {
            lock (gate)
            {
                var values = Load(file);
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, file), JsonSerializer.Serialize(values));
            }
        }

        static Dictionary<string, string> Load(string file)
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, file);
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }
    }
}
