/*
 * Starts the app on Android: this launcher activity sets up NFC, notification permission, push
 * tokens and Xamarin.Forms, then hands control to App. OnCreate copies push-notification extras
 * and the deep-link authority from the launching Intent into static App properties. It then
 * initialises the UI libraries, measures the screen and requests a messaging token, which arrives
 * later in OnComplete. Current holds the most recently constructed instance, and OnResume and
 * OnPause toggle IsInForeground. A back press asks before exiting only when no page can be popped
 * and the dashboard tab is showing.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using IlRifiutologo.Net;
using Plugin.NFC;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Essentials;
using GoogleVisionBarCodeScanner.Droid;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Forms.Platform;

namespace IlRifiutologo.Droid
{
    /// <summary>
    /// Every filter routes into this single activity: a custom action, the rifiutologo URL scheme,
    /// and auto-verified http/https links for three path prefixes.
    /// </summary>
    [Activity(Label = "Il Rifiutologo", Theme = "@style/MainTheme", MainLauncher = true, Exported = true)]
    [IntentFilter(new string[] { "it.renleto.rifiutologo.MESSAGE" },
        Categories = new[] { "android.intent.category.DEFAULT" })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataScheme = "rifiutologo",
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataSchemes = new[] { "http", "https" },
        DataHost = "www.sortingguide.example",
        DataPathPattern = "/alexa.*",
        AutoVerify = true,
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataSchemes = new[] { "http", "https" },
        DataHost = "www.sortingguide.example",
        DataPathPattern = "/xauth.*",
        AutoVerify = true,
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataSchemes = new[] { "http", "https" },
        DataHost = "www.sortingguide.example",
        DataPathPattern = "/auth.*",
        AutoVerify = true,
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault })]
    public class MainActivity : FormsAppCompatActivity, IOnCompleteListener
    {
        // members
        public static MainActivity Current { get; private set; }
        // A later instance, for example after the activity is recreated, replaces the earlier one
        // in Current.
        public MainActivity()
        {
            Current = this;
        }
        // False until the first OnResume, then follows the resume/pause cycle.
        public bool IsInForeground { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The NFC plugin is bound to this activity here so that OnResume and OnNewIntent can
            // forward events to it later.
            CrossNFC.Init(this);
            // Android requires window features to be requested before content is set, which
            // happens later in base.OnCreate and LoadApplication.
            Window.RequestFeature(WindowFeatures.ActionBar);
            SetTheme(Resource.Style.MainTheme);
            base.OnCreate(savedInstanceState);
            // Notification permission is a runtime permission only from API 33; the answer comes
            // back through OnRequestPermissionsResult with request code 0.
            if ((int)Build.VERSION.SdkInt >= 33)
            {
                if (ContextCompat.CheckSelfPermission(this, "android.permission.POST_NOTIFICATIONS") != Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this, new[] { "android.permission.POST_NOTIFICATIONS" }, 0);
                }
            }

            // The handler accepts a certificate only when the platform reported no SSL policy
            // errors. The event is static, so each OnCreate adds another handler with the same
            // rule.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += (o, cert, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;
            // Extras are present when the activity is launched from a notification. Only the keys
            // found are copied, so absent keys leave earlier App values untouched.
            if (Intent.Extras != null)
            {
                if (Intent.Extras.ContainsKey("idSegnalazione"))
                {
                    App.IdSegnalazionePush = Intent.Extras.GetString("idSegnalazione");
                }

                if (Intent.Extras.ContainsKey("idAlert"))
                {
                    App.IdAlertPush = Intent.Extras.GetString("idAlert");
                }

                if (Intent.Extras.ContainsKey("idPrenotazione"))
                {
                    App.IdPrenotazionePush = Intent.Extras.GetString("idPrenotazione");
                }

                if (Intent.Extras.ContainsKey("idPrenotazioneCdr"))
                {
                    App.IdPrenotazioneCdrPush = Intent.Extras.GetString("idPrenotazioneCdr");
                }

                if (Intent.Extras.ContainsKey("papMessage"))
                {
                    App.PapPushMessage = Intent.Extras.GetString("papMessage");
                }
            }

            if (Intent.Data?.EncodedAuthority is string authority && !string.IsNullOrEmpty(authority))
            {
                App.IsOpenedFromUrlKeyword = authority;
            }

            // These static layout resources must be set before LoadApplication builds the tabbed
            // and navigation pages.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            LabelHtml.Forms.Plugin.Droid.HtmlLabelRenderer.Initialize();
            Rg.Plugins.Popup.Popup.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            RendererInitializer.Init();
            CachedImageRenderer.Init(true);

            Logger.GetInstance().Init(this);
            // Converts pixels to density-independent units, truncated toward zero. For example,
            // 2400 px at density 3.0 gives 800.
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);

            this.Window.AddFlags(WindowManagerFlags.Fullscreen);
            // Display-cutout mode exists only from API 28, so content is extended under the notch
            // only there.
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                this.Window.AddFlags(WindowManagerFlags.TranslucentStatus);
                this.Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
            }

            try
            {
                // If the accessibility service lookup or cast fails, the flag falls back to false.
                App.HasActivatedSomethingForCecati = ((Android.Views.Accessibility.AccessibilityManager)this.GetSystemService(Android.Content.Context.AccessibilityService)).IsEnabled;
            }
            catch
            {
                App.HasActivatedSomethingForCecati = false;
            }

            // Because this activity implements IOnCompleteListener, the token result arrives
            // asynchronously in OnComplete.
            Firebase.Messaging.FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(this);

            LoadApplication(new App());
        }

        // A failed token task is ignored, and nothing is retried here.
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            if (!task.IsSuccessful)
            {
                return;
            }

            var newToken = task.Result.ToString();
            // Registration happens only for a non-empty token that differs from the stored one, so
            // relaunching with the same token sends nothing. The call runs on a thread-pool task
            // that OnComplete does not await.
            if (!string.IsNullOrEmpty(newToken) && App.DeviceToken != newToken)
            {
                App.DeviceToken = newToken;
                System.Threading.Tasks.Task.Run(async () => { await TorbetroServices.RegisterToPush(App.ApplicationId, App.DeviceToken, DeviceInfo.Platform.ToString(), AppInfo.VersionString, DeviceInfo.Model, DeviceInfo.VersionString); });
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials needs these results so that its pending permission requests can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        public void DoOnUnregistered()
        {
            // Without internet access nothing is sent and no retry is scheduled.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                System.Threading.Tasks.Task.Run(async () => { await TorbetroServices.UnregisterFromPush(App.ApplicationId); });
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            Xamarin.Essentials.Platform.OnResume(null);
            CrossNFC.OnResume();
            IsInForeground = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            IsInForeground = false;
        }

        // Back navigation falls through to the default handling when a page can be popped, a modal
        // is open, or a tab other than the dashboard is selected. Otherwise it asks before
        // leaving. Any exception is caught and ignored, and in that case the press does nothing.
        public override async void OnBackPressed()
        {
            try
            {
                if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count > 1 ||
                    Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 0 ||
                    MainTabbedPage.Instance.Navigation.NavigationStack.Count > 1 ||
                    MainTabbedPage.Instance.CurrentPage is not DashboardPage)
                {
                    base.OnBackPressed();
                }
                else
                {
                    if (await App.DisplayQuestion("Vuoi uscire dal Rifiutologo?", string.Empty, "Sì", "No"))
                    {
                        base.OnBackPressed();
                    }
                }
            }
            catch
            {
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Forwarding lets the NFC plugin receive tag intents delivered to the already running
            // activity.
            CrossNFC.OnNewIntent(intent);
        }
    }

}
