// Stand-in for AndroidX (Xamarin.AndroidX.AppCompat and Xamarin.AndroidX.Core): the AppCompat
// activity base, run-time permissions (the stand-in phone's user grants them) and notification
// building.
using Android.App;
using Android.Content;
using Android.Content.PM;
using System.Linq;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // The user answers the permission dialog at once, allowing every permission.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray());
    }

    public static class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }

            public BigTextStyle BigText(string cs)
            {
                Text = cs;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            string title, text;
            PendingIntent contentIntent;

            public Builder(Context context, string channelId)
            {
            }

            // The icon and colour tints only change how the bar draws it.
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title) { this.title = title; return this; }

            public Builder SetContentText(string text) { this.text = text; return this; }

            // The notification is dismissed when tapped; the host's tap always dismisses it.
            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentIntent(PendingIntent intent) { contentIntent = intent; return this; }

            // Expanded text and colour tints only change how the bar draws it.
            public Builder SetStyle(Style style) => this;

            public Builder SetColorized(bool colorize) => this;

            public Builder SetColor(int argb) => this;

            public Notification Build() => new Notification(title, text, contentIntent);
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        // Every permission the app asks for has been allowed on the stand-in phone.
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;

        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }
}
