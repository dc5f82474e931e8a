/*
 * Handles Firebase Cloud Messaging for the Android app by turning incoming data messages into tray
 * notifications and in-app navigation, and by registering refreshed device tokens with the
 * backend. OnMessageReceived picks one branch by the first payload key it finds. That branch
 * either navigates right away, when the app is running with a comune selected, or puts the id into
 * the Intent that starts MainActivity. It then hands off to SendNotification, which builds the
 * channel, the pending intent and the notification. A second class is the activity that receives
 * the web authentication redirect.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using Android.Util;
using Android.Widget;
using Firebase.Messaging;
using IlRifiutologo.Net;
using Xamarin.Essentials;

namespace IlRifiutologo.Droid
{
    /// <summary>
    /// Exported = false stops other apps from starting this service, and the two intent filters
    /// route Firebase message and token events to it.
    /// </summary>
    [Service(Name = "it.renleto.rifiutologo.RifiutologoFirebaseMessagingService", Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class RifiutologoFirebaseMessagingService : FirebaseMessagingService
    {
        // Only the data payload is read, and a message without both Title and Body is dropped.
        // Keys are checked in a fixed order and the first match wins, so a payload carrying both
        // IdAlert and IsPap is handled only as an alert. The method is async void, so nothing can
        // await it or catch its exceptions; only the IdSmarty branch catches its own.
        public override async void OnMessageReceived(RemoteMessage message)
        {
            if (!message.Data.ContainsKey("Title")
                || !message.Data.ContainsKey("Body"))
            {
                return;
            }
            
            
            var title = message.Data["Title"];
            var body = message.Data["Body"];
            
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop finishes any activities above an existing MainActivity in the task instead
            // of stacking another copy on top.
            intent.AddFlags(ActivityFlags.ClearTop);




            if (message.Data.ContainsKey("IdSegnalazione"))
            {
                var idSegnalazione = message.Data["IdSegnalazione"];

                // When the app is in memory and a comune is already chosen, navigation runs at
                // once on the UI thread; otherwise the id rides in the launch Intent. Either way
                // the notification is still posted below.
                if (MainActivity.Current != null && Settings.Current.ComuneSelezionato != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await App.GoToSegnalazione(idSegnalazione);
                    });
                }
                else
                {
                    intent.PutExtra("idSegnalazione", idSegnalazione);
                }

                SendNotification(intent, title, body, "segnalazione", "Segnalazione ambientale");

                return;
            }
            
            if (message.Data.ContainsKey("IdAlert"))
            {
                var idAlert = message.Data["IdAlert"];
                
                if (MainActivity.Current != null && Settings.Current.ComuneSelezionato != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await App.GoToAlert(idAlert);
                    });
                }
                else 
                {
                    intent.PutExtra("idAlert", idAlert);
                }
                
                SendNotification(intent, title, body, "avviso", "Avviso");
                
                return;
            }

            // Only the presence of IsPap matters, not its value, and the Body text itself is what
            // gets passed on as the reminder message.
            if (message.Data.ContainsKey("IsPap"))
            {

                if (MainActivity.Current != null && Settings.Current.ComuneSelezionato != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await App.GoToPap(body);
                    });
                }
                else
                {
                    intent.PutExtra("papMessage", body);
                }

                SendNotification(intent, title, body, "pap", "Promemoria Porta a porta");
                
                return;
            }
            
            if (message.Data.ContainsKey("IdPrenotazione"))
            {
                var idPrenotazione = message.Data["IdPrenotazione"];
                
                if (MainActivity.Current != null && Settings.Current.ComuneSelezionato != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await App.GoToPrenotazione(idPrenotazione);
                    });
                }
                else
                {
                    intent.PutExtra("idPrenotazione", idPrenotazione);
                }
                
                SendNotification(intent, title, body, "prenotazione", "Prenotazione ritiro");
                
                return;
            }
            
            if (message.Data.ContainsKey("IdPrenotazioneCdr"))
            {
                var idPrenotazioneCdr = message.Data["IdPrenotazioneCdr"];
                
                if (MainActivity.Current != null && Settings.Current.ComuneSelezionato != null)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await App.GoToPrenotazioneCdr(idPrenotazioneCdr);
                    });
                }
                else
                {
                    intent.PutExtra("idPrenotazioneCdr", idPrenotazioneCdr);
                }
                
                // This channel id is the same one used for IdPrenotazione, so both kinds share a
                // single user-visible channel and its settings.
                SendNotification(intent, title, body, "prenotazione", "Prenotazione");
                
                return;
            }

            // This branch posts no notification: it fetches a fresh NFC certificate for the
            // default card and stores it. With no default card set, it returns silently.
            if (message.Data.ContainsKey("IdSmarty"))
            {
                Log.Info(App.AppTag, "push smarty arrivata");
                // aggiorna il certificato nfc

                try
                {
                    var card = Settings.Current.DefaultCardNumber;
                    if (string.IsNullOrEmpty(card))
                    {
                        return;
                    }

                    byte[] cert = await TorbetroServices.GetNfcCertificate(App.ApplicationId, card);
                    if (cert != null)
                    {
                        CertificateManager.SaveCertificate(cert);
                    }
                    Log.Info(App.AppTag, "certificato aggiornato");
                }
                catch (System.Exception ex)
                {
                    // Errors are reported and logged but not rethrown, which matters here because
                    // the enclosing method is async void.
                    App.Logger?.Report(ex, Settings.Current.GetConfigData());
                    Log.Error(App.AppTag, $"errore aggiornamento certificato: {AbstractLogger.FormatException(ex)}");
                }
                
                return;
            }
            
            // Payloads with Title and Body but none of the known keys fall through to a generic
            // notification that just opens MainActivity.
            SendNotification(intent, title, body, "notifica", "Notifica");
        }

        private void SendNotification(Intent intent, string title, string body, string channelId, string channelName)
        {
            // The request code is always 0, so each new pending intent matches the previous one and
            // replaces its extras; with OneShot only the first tap launches the activity.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent,
                PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            var notificationManager = NotificationManager.FromContext(this);

            // Notification channels exist only from Android O onward. Creating a channel whose id
            // already exists does not reset the user's choices for it, so this runs on every
            // message without undoing them.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(channelId, channelName, NotificationImportance.High);
                channel.EnableLights(true);
                channel.LightColor = 17170452;
                notificationManager.CreateNotificationChannel(channel);
            }
            
            // On versions below O, the channel id passed here is ignored.
            var notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(this, channelId)
                .SetSmallIcon(Resource.Drawable.logo_notifica)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);
            
            // BigTextStyle lets a long body expand past the single collapsed line.
            notificationBuilder.SetStyle(new AndroidX.Core.App.NotificationCompat.BigTextStyle().BigText(body));

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                notificationBuilder.SetColorized(true);
                // API 21 per assegnare un colore ad un icona di notifica
                notificationBuilder.SetColor(ContextCompat.GetColor(this, Resource.Color.colorPrimary));
            }
            
            // Because the notification id is always 0, each new notification replaces the one
            // already shown, so only the latest message stays visible.
            notificationManager.Notify(0, notificationBuilder.Build());
        }
        
        // Registration runs only for a non-empty token that differs from the cached
        // App.DeviceToken, so repeated deliveries of the same token cause no network call. The
        // cache is updated before the call and Task.Run is not awaited, so a failed registration
        // is not retried here.
        public override void OnNewToken(string newToken)
        {
            if (!string.IsNullOrEmpty(newToken)
                && App.DeviceToken != newToken)
            {
                App.DeviceToken = newToken;
                Task.Run(async () =>
                {
                    await TorbetroServices.RegisterToPush(App.ApplicationId, App.DeviceToken, DeviceInfo.Platform.ToString(), 
                        AppInfo.VersionString, DeviceInfo.Model, DeviceInfo.VersionString);
                });
            }
        }
    }
    
    /// <summary>
    /// Receives the redirect that ends a web authentication flow (the callback address that App
    /// gives WebAuthenticator); NoHistory keeps it off the back stack.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        DataScheme = "https",
        DataHost = "www.app.example",
        DataPathPattern = "/auth",
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault })]
    public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
    {
    }
}
