using System.Linq;
using System.Threading;
using Android.Content;
using IlRifiutologo.Droid;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// Jobs 20, 23 and 24 on a phone set to an area of stubs/Server/data.json (Valmarena, Via 101,
    /// number 1013, which has a banner): banners and the drawer's information, the start-up checks,
    /// and the links that open pages.
    /// </summary>
    public class StartAndInfoTests
    {
        static AppHarness ChosenValmarena()
        {
            var harness = new AppHarness();
            Settings.Current.IsFirstRun = false;
            Settings.Current.TipoUtenza = TipoUtenza.Privato;
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101 };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1013 };
            Settings.Current.CategoriaAziendaSelezionata = null;
            App.IsLoaded = false;
            return harness;
        }

        static void Do(AppHarness harness, params string[] commands)
        {
            foreach (string command in commands)
                harness.Screen.Execute(command);
        }

        [Fact]
        public void TheBannerShowsOnceAndTheDrawerOpensTheMaterials()
        {
            using var harness = ChosenValmarena();
            harness.Start();
            Assert.IsType<BannerPage>(harness.Screen.TopPage);
            // A tap on the banner opens its page and closes it.
            Do(harness, "tap feste.png");
            Assert.Equal("https://www.torbetro.example/feste", Launcher.Opened.Last());
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            App.IsLoaded = false;
            harness.Start();
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            Do(harness, "tap menu", "tap MATERIALI ILLUSTRATIVI", "tap Guida alla raccolta differenziata");
            Assert.IsType<MaterialiIllustrativiPage>(harness.Screen.TopPage);
            Assert.Equal("https://www.torbetro.example/materiali/guida.pdf", Launcher.Opened.Last());
        }

        [Fact]
        public void StartUpStopsForMaintenanceOrARequiredUpdateAndAsksAboutAnOptionalOne()
        {
            using var harness = ChosenValmarena();
            JToken app = harness.Server.Services.GetRequiredService<JObject>()["App"];
            int build = int.Parse(AppInfo.BuildString);
            const string store = "https://store.example/android/it.renleto.rifiutologo";

            app["Maintenance"] = true;
            harness.Start();
            Assert.IsType<MaintenancePage>(harness.Screen.TopPage);

            app["Maintenance"] = false;
            app["MinBuild"] = app["LatestBuild"] = build + 1;
            harness.Start();
            Assert.IsType<UpdateRequiredPage>(harness.Screen.TopPage);
            Do(harness, "tap AGGIORNA");
            Assert.Equal(store, Launcher.Opened.Last());

            app["MinBuild"] = build;
            harness.Start();
            Assert.Contains("C'è una nuova versione dell'app disponibile sullo store.", harness.Screen.Render());
            int opened = Launcher.Opened.Count;
            Do(harness, "answer Sì", "tap chiudi");
            Assert.Equal(store, Launcher.Opened.Skip(opened).Single());
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void ALinkToPickupBookingOpensTheLoginFirstThenTheBooking()
        {
            using var harness = ChosenValmarena();
            void OpenLink()
            {
                var activity = new MainActivity { Intent = new Intent(Intent.ActionView) { Data = Android.Net.Uri.Parse("rifiutologo://prenotaRitiro") } };
                activity.Create(null);
                activity.Resume();
                harness.Screen.Settle();
            }

            OpenLink();
            Do(harness, "tap chiudi");
            Assert.IsType<LoginPage>(harness.Screen.TopPage);
            Do(harness, "type Email mario.rossi@example.it", "type Password Password1", "tap LOGIN");
            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);

            // Later, past the 2 s in which the app ignores a second page change (NavigationExtensions.CanOpen).
            Thread.Sleep(2000);
            OpenLink();
            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);
        }
    }
}
