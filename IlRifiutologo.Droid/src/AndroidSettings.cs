using Android.App;
using Android.Content;

namespace IlRifiutologo.Droid
{
    /// <summary>
    /// Opens the app's "Open by default" settings, where the user lets the app open its links.
    /// </summary>
    public class AndroidSettings : IAndroidSettings
    {
        public void OpenDefaultSettings()
        {
            var intent = new Intent(Android.Provider.Settings.ActionAppOpenByDefaultSettings,
                Android.Net.Uri.Parse("package:" + Application.Context.PackageName));
            // Started from the application context, so it needs a new task.
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}
