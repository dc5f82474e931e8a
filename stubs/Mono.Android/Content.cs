// Stand-in for Mono.Android's Android.Content, Android.Content.PM, Android.Content.Res, Android.Net
// and Android.OS: contexts, intents with extras and data, bundles, display metrics and the OS
// version of the stand-in phone (Android 13, 1080x2400 pixels at density 3).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Nfc;
using Android.Util;
using Android.Views.Accessibility;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NfcService = "nfc";
        public const string AccessibilityService = "accessibility";

        static readonly NfcManager nfc = new NfcManager();
        static readonly AccessibilityManager accessibility = new AccessibilityManager();

        // Activities the app asked the OS to start, oldest first (the host shows "opened: ...").
        public static List<Intent> Started { get; } = new List<Intent>();

        public Res.Resources Resources { get; } = new Res.Resources();

        // The package named in the app's AndroidManifest.xml.
        public string PackageName => (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package");

        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            NfcService => nfc,
            AccessibilityService => accessibility,
            _ => null,
        };

        public void StartActivity(Intent intent) => Started.Add(intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        public Intent()
        {
        }

        public Intent(string action) => Action = action;

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        // The class the intent names is not kept: the host starts the app's only activity.
        public Intent(Context packageContext, Type type)
        {
        }

        public string Action { get; set; }

        public ActivityFlags Flags { get; private set; }

        // Null until an extra is put, as on a phone.
        public OS.Bundle Extras { get; private set; }

        public Net.Uri Data { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new OS.Bundle()).PutString(name, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        static Dictionary<int, int> colors;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 2400, Density = 3f };

        // A colour resource: its id is a constant of the app's Resource.Color class and its value
        // is in the app's res/values/*.xml (aapt's job on a real build).
        public int GetColor(int id)
        {
            if (colors == null)
            {
                var names = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetExportedTypes().Where(t => t.FullName.EndsWith(".Resource+Color")))
                    .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    .ToDictionary(f => f.Name, f => (int)f.GetValue(null));
                var values = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "res", "values"), "*.xml")
                    .SelectMany(f => XDocument.Load(f).Root.Elements("color"))
                    .ToDictionary(e => (string)e.Attribute("name"), e => ParseColor(e.Value));
                colors = values.Where(v => names.ContainsKey(v.Key)).ToDictionary(v => names[v.Key], v => v.Value);
            }
            return colors.TryGetValue(id, out var color) ? color : throw new NotFoundException($"Resource ID #0x{id:x}");
        }

        // #RRGGBB is opaque; #AARRGGBB carries its alpha.
        static int ParseColor(string hex)
        {
            var argb = Convert.ToUInt32(hex.TrimStart('#'), 16);
            return unchecked((int)(hex.Length == 7 ? argb | 0xFF000000 : argb));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri uri;

        Uri(System.Uri uri) => this.uri = uri;

        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));

        // "segnalazioni" in rifiutologo://segnalazioni
        public string EncodedAuthority => uri.Authority;

        public override string ToString() => uri.OriginalString;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;

        public void PutString(string key, string value) => values[key] = value;
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
