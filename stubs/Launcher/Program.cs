// The host's part, as Android starts the app: it starts the back-end stand-in (stubs/Server) on
// 127.0.0.1 unless RIFIUTOLOGO_API_URL is given, creates MainActivity with an Intent (arguments
// KEY=VALUE are extras, as a notification gives them; an argument with "://" is the data of a VIEW
// intent, as a link gives it), calls OnCreate and OnResume, and then takes one command a line from
// standard input: the screen's commands (show, tap, type, pick, switch, answer, back) and the
// device's (scan, gps, tag, apdu, push, link, quit). The phone's locale is Italian (it-IT).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Firebase.Messaging;
using GoogleVisionBarCodeScanner;
using IlRifiutologo.Droid;
using Plugin.NFC;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using AUri = Android.Net.Uri;

namespace Launcher
{
    public static class Program
    {
        static int s_notifications;
        static int s_opened;
        static int s_started;

        public static void Main(string[] args)
        {
            // The phone's locale.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("it-IT");
            Microsoft.AspNetCore.Builder.WebApplication server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL")))
            {
                server = Server.ServerApp.Build("0");
                server.StartAsync().GetAwaiter().GetResult();
                Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", server.Urls.First());
            }
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RIFIUTOLOGO_MAPS_URL")))
                Environment.SetEnvironmentVariable("RIFIUTOLOGO_MAPS_URL", Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL"));
            string data = FileSystem.AppDataDirectory;
            // The phone's documents folder (where CertificateManager keeps the card's certificate) is the app's own.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", data);
            var intent = new Intent(Intent.ActionMain);
            foreach (string arg in args)
            {
                if (arg.Contains("://"))
                {
                    intent.Action = Intent.ActionView;
                    intent.Data = AUri.Parse(arg);
                }
                else if (arg.Contains('='))
                    intent.PutExtra(arg.Substring(0, arg.IndexOf('=')), arg.Substring(arg.IndexOf('=') + 1));
            }
            MainActivity activity = Start(intent);
            var screen = new Screen();
            Print(screen.Execute("show"));
            CardService card = null;
            RifiutologoFirebaseMessagingService messaging = null;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                string said = null;
                switch (words[0].ToLowerInvariant())
                {
                    case "quit":
                        Stop(server);
                        return;
                    case "scan":
                        said = CameraView.Show(string.Join(" ", words.Skip(1))) ? null : "no camera on screen";
                        break;
                    case "gps":
                        // gps LAT LON [ACCURACY]: the accuracy in metres, 10 unless given.
                        Geolocation.Position = new Location(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture))
                        {
                            Accuracy = words.Length > 3 ? double.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture) : 10,
                        };
                        break;
                    case "tag":
                        var written = CrossNFC.PresentTag();
                        said = written == null ? "tag: nothing written" : string.Join("\n", written.Select(r => "tag: " + r.TypeFormat + " " + r.MimeType + " " + Convert.ToHexString(r.Payload ?? new byte[0])));
                        break;
                    case "apdu":
                        if (card == null)
                        {
                            card = new CardService();
                            card.OnCreate();
                        }
                        said = "apdu: " + Convert.ToHexString(card.ProcessCommandApdu(Convert.FromHexString(string.Concat(words.Skip(1))), null));
                        break;
                    case "push":
                        if (messaging == null)
                        {
                            messaging = new RifiutologoFirebaseMessagingService();
                            messaging.OnCreate();
                        }
                        messaging.OnMessageReceived(new RemoteMessage(words.Skip(1).Where(w => w.Contains('=')).ToDictionary(w => w.Substring(0, w.IndexOf('=')), w => w.Substring(w.IndexOf('=') + 1))));
                        break;
                    case "link":
                        // As the OS does: a single-top activity that is open gets the intent, else a new one starts.
                        var view = new Intent(Intent.ActionView) { Data = AUri.Parse(words[1]) };
                        if (!activity.IsFinishing && typeof(MainActivity).GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop)
                            activity.NewIntent(view);
                        else
                        {
                            activity.Pause();
                            activity = Start(view);
                        }
                        break;
                    default:
                        Print(screen.Execute(line));
                        continue;
                }
                if (said != null)
                    Console.WriteLine(said);
                Print(screen.Execute("show"));
            }
            Stop(server);
        }

        static MainActivity Start(Intent intent)
        {
            var activity = new MainActivity { Intent = intent };
            activity.Create(null);
            activity.Resume();
            return activity;
        }

        // Off the main thread: the server's awaits must not queue behind the screen's main-thread queue.
        static void Stop(Microsoft.AspNetCore.Builder.WebApplication server)
        {
            if (server != null)
                System.Threading.Tasks.Task.Run(() => server.StopAsync()).GetAwaiter().GetResult();
        }

        // The screen, after what the phone showed outside the app: new notifications and what other apps opened.
        static void Print(string screen)
        {
            for (; s_notifications < NotificationManager.Posted.Count; s_notifications++)
                Console.WriteLine("notification: " + NotificationManager.Posted[s_notifications].Title + " - " + NotificationManager.Posted[s_notifications].Text);
            for (; s_opened < Xamarin.Essentials.Launcher.Opened.Count; s_opened++)
                Console.WriteLine("opened: " + Xamarin.Essentials.Launcher.Opened[s_opened]);
            for (; s_started < Context.Started.Count; s_started++)
                Console.WriteLine("started: " + Context.Started[s_started].Action);
            Console.WriteLine(screen);
            Console.Out.Flush();
        }
    }
}
