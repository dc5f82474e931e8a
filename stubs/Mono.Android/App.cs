// Stand-in for Mono.Android's Android.App: activities, services, the application context,
// notifications and the manifest attributes. The host (stubs/Launcher, tests) plays the OS: it
// calls Create/Resume/Pause/NewIntent/OnBackPressed on an Activity, OnCreate/ProcessCommandApdu on
// a service, and reads NotificationManager.Posted.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string DataPathPattern { get; set; }
        public bool AutoVerify { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) => Name = name;

        public string Name { get; }
        public string Resource { get; set; }
    }

    public class Application : Context
    {
        // The process's application context.
        public static Context Context { get; } = new Application();

        // The app's private data folder: the one named by the environment variable RIFIUTOLOGO_DATA,
        // else "IlRifiutologo" under the user's local application data.
        public static string FilesDir
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("RIFIUTOLOGO_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IlRifiutologo");
                System.IO.Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        // The intent that started the activity; the host sets it before Create.
        public Intent Intent { get; set; } = new Intent();

        public bool IsFinishing { get; private set; }

        // The host draws no pixels, so the theme is not kept.
        public void SetTheme(int resId)
        {
        }

        public void Finish() => IsFinishing = true;

        // What the OS calls, in the order it calls them.
        public void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void Resume() => OnResume();

        public void Pause() => OnPause();

        public void NewIntent(Intent intent) => OnNewIntent(intent);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        // With nothing else to go back to, back closes the activity.
        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }

    public class Service : Context
    {
        public virtual void OnCreate()
        {
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000,
        Immutable = 0x4000000,
        OneShot = 0x40000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent, PendingIntentFlags flags)
        {
            Intent = intent;
            Flags = flags;
        }

        // The activity intent that tapping the notification starts.
        public Intent Intent { get; }

        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(intent, flags);
    }

    public enum NotificationImportance
    {
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        // Channels and their lights only change how the bar sorts and draws notifications.
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
        }

        public int LightColor { get; set; }

        public void EnableLights(bool lights)
        {
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal Notification(string title, string text, PendingIntent contentIntent)
        {
            Title = title;
            Text = text;
            ContentIntent = contentIntent;
        }

        public int Id { get; internal set; }
        public string Title { get; }
        public string Text { get; }
        public PendingIntent ContentIntent { get; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager Instance = new NotificationManager();

        // Every notification posted, oldest first; the host shows and taps them. On the bar one
        // with the id of an earlier one takes its place (Notification.Id).
        public static List<Notification> Posted { get; } = new List<Notification>();

        public static NotificationManager FromContext(Context context) => Instance;

        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            Posted.Add(notification);
        }
    }
}
