// Stand-in for Xamarin.Essentials Preferences and SecureStorage: the phone's app settings and its
// secure store, each a file in the app's data folder (AppData), so a second start remembers the first.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        const string File = "preferences.json";

        public static string Get(string key, string defaultValue) => AppData.Get(File, key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            AppData.Get(File, key) is string value ? bool.Parse(value) : defaultValue;

        public static int Get(string key, int defaultValue) =>
            AppData.Get(File, key) is string value ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static DateTime Get(string key, DateTime defaultValue) =>
            AppData.Get(File, key) is string value ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        // A null string removes the key, as on the phone.
        public static void Set(string key, string value) => AppData.Set(File, key, value);

        public static void Set(string key, bool value) => AppData.Set(File, key, value.ToString());

        public static void Set(string key, int value) => AppData.Set(File, key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, DateTime value) => AppData.Set(File, key, value.ToString("o", CultureInfo.InvariantCulture));
    }

    public static class SecureStorage
    {
        const string File = "secure_storage.json";

        // Null when nothing is stored under the key.
        public static Task<string> GetAsync(string key) => Task.FromResult(AppData.Get(File, key));

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            AppData.Set(File, key, value);
            return Task.CompletedTask;
        }
    }
}
