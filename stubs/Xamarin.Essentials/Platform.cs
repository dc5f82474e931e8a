// Stand-in for Xamarin.Essentials' Android-only members (Platform, WebAuthenticatorCallbackActivity).
// On a phone they hand Essentials the activity, the answers to its permission dialogs and the
// browser's redirect; the stand-in asks no dialog and opens no browser (Permissions grants,
// WebAuthenticator answers at once), so there is nothing for them to hand over.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public static void OnResume(Activity activity = null)
        {
        }
    }

    public abstract class WebAuthenticatorCallbackActivity : Activity
    {
    }
}
