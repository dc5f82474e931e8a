using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using IlRifiutologo.Droid;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// Tests share static state (Application.Current, settings, the screen), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// Starts the app for a test as the phone would: the back-end stand-in on a free port of 127.0.0.1,
    /// a fresh data folder, Forms on this thread, the real App and the screen that shows it.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        public AppHarness()
        {
            Server = global::Server.ServerApp.Build("0");
            Server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", Server.Urls.First());
            Environment.SetEnvironmentVariable("RIFIUTOLOGO_MAPS_URL", Server.Urls.First());
            DataFolder = Path.Combine(Path.GetTempPath(), "rifiutologo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("RIFIUTOLOGO_DATA", DataFolder);
            // The caches of an earlier phone are closed; this one's open from its own folder.
            Akavache.BlobCache.Shutdown();
            // The phone's documents folder (where CertificateManager keeps the card's certificate) is the app's own.
            Directory.CreateDirectory(Path.Combine(DataFolder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            // The phone's locale.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("it-IT");
            Forms.Init();
            // The app's process holds its Android part from the start, so DependencyService finds
            // its registrations (CheckNfc, Logger...) whichever test runs first.
            _ = typeof(MainActivity).Assembly;
            ForgetTaps();
            // A new phone has no GPS fix until its test gives one.
            Xamarin.Essentials.Geolocation.Position = null;
            Screen = new Screen();
        }

        /// <summary>
        /// Clears NavigationExtensions' static 2-second guard against a second opening by the same
        /// caller: a new phone remembers no taps, and a user takes longer than that between two.
        /// </summary>
        public static void ForgetTaps()
        {
            object guard = typeof(NavigationExtensions).GetField("_lastClickTimeDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((System.Collections.IDictionary)guard.GetType().GetField("_cache", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(guard)).Clear();
        }

        public WebApplication Server { get; }

        public string DataFolder { get; }

        public Screen Screen { get; }

        /// <summary>Creates the real App, as MainActivity does, and shows its first screen.</summary>
        public App Start()
        {
            var app = new App();
            Screen.Settle();
            return app;
        }

        /// <summary>
        /// Starts the app as Android does: MainActivity on the intent, created and resumed, then the
        /// screen runs what it queued; the area's banner, if shown, is closed.
        /// </summary>
        public void Open(Intent intent)
        {
            var activity = new MainActivity { Intent = intent };
            activity.Create(null);
            activity.Resume();
            Screen.Settle();
            if (Screen.TopPage is BannerPage)
                Screen.Execute("tap chiudi");
        }

        /// <summary>A phone whose first start chose Valmarena, Via Roma 3 (stubs/Server/data.json), not started yet.</summary>
        public static AppHarness OnValmarena()
        {
            var harness = new AppHarness();
            Settings.Current.IsFirstRun = false;
            Settings.Current.TipoUtenza = TipoUtenza.Privato;
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101, Indirizzo = "Via Roma", IndirizzoGoogle = "Via Roma" };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1013, NumeroCivico = "3" };
            Settings.Current.CategoriaAziendaSelezionata = null;
            App.IsLoaded = false;
            return harness;
        }

        /// <summary>That phone started by Android, its area's banner closed: the home page.</summary>
        public static AppHarness StartOnDashboard()
        {
            var harness = OnValmarena();
            harness.Open(new Intent(Intent.ActionMain));
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            return harness;
        }

        /// <summary>Runs the screen's commands in turn, as a user who takes his time, and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
            {
                ForgetTaps();
                screen = Screen.Execute(command);
            }
            return screen;
        }

        /// <summary>Awaits a task of the app while the main thread runs its continuations, as the phone would.</summary>
        public static T Run<T>(Task<T> task)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!task.IsCompleted && clock.ElapsedMilliseconds < 30000)
                MainLooper.Instance.RunOne(10);
            Assert.True(task.IsCompleted, "the call did not end");
            return task.GetAwaiter().GetResult();
        }

        public static void Run(Task task) => Run(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }));

        public void Dispose()
        {
            // Off the main thread: the server's awaits must not queue behind the screen's main-thread queue.
            Task.Run(async () =>
            {
                await Server.StopAsync();
                await Server.DisposeAsync();
            }).GetAwaiter().GetResult();
            Directory.Delete(DataFolder, true);
        }
    }
}
