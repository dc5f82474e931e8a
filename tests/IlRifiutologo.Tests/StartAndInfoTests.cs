using System.Linq;
using Android.Content;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// A phone set to an area of stubs/Server/data.json (Valmarena, Via 101,
    /// number 1013, which has a banner): banners and the drawer's information, the start-up checks,
    /// and the links that open pages.
    /// </summary>
    public class StartAndInfoTests
    {
        [Fact]
        public void TheBannerShowsOnceAndTheDrawerOpensTheMaterials()
        {
            using var harness = AppHarness.OnValmarena();
            harness.Start();
            Assert.IsType<BannerPage>(harness.Screen.TopPage);
            // A tap on the banner opens its page and closes it.
            harness.Do("tap feste.png");
            Assert.Equal("https://www.torbetro.example/feste", Launcher.Opened.Last());
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            App.IsLoaded = false;
            harness.Start();
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            harness.Do("tap menu", "tap MATERIALI ILLUSTRATIVI", "tap Guida alla raccolta differenziata");
            Assert.IsType<MaterialiIllustrativiPage>(harness.Screen.TopPage);
            Assert.Equal("https://www.torbetro.example/materiali/guida.pdf", Launcher.Opened.Last());
        }

        [Fact]
        public void StartUpStopsForMaintenanceOrARequiredUpdateAndAsksAboutAnOptionalOne()
        {
            using var harness = AppHarness.OnValmarena();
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
            harness.Do("tap AGGIORNA");
            Assert.Equal(store, Launcher.Opened.Last());

            app["MinBuild"] = build;
            harness.Start();
            Assert.Contains("C'è una nuova versione dell'app disponibile sullo store.", harness.Screen.Render());
            int opened = Launcher.Opened.Count;
            harness.Do("answer Sì", "tap chiudi");
            Assert.Equal(store, Launcher.Opened.Skip(opened).Single());
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void ALinkToPickupBookingOpensTheLoginFirstThenTheBooking()
        {
            using var harness = AppHarness.OnValmarena();
            void OpenLink() => harness.Open(new Intent(Intent.ActionView) { Data = Android.Net.Uri.Parse("rifiutologo://prenotaRitiro") });

            // The area's banner first, closed by Open, then the login the booking needs.
            OpenLink();
            Assert.IsType<LoginPage>(harness.Screen.TopPage);
            harness.Do("type Email mario.rossi@example.it", "type Password Password1", "tap LOGIN");
            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);

            // Later, past the 2 s in which the app ignores a second page change (NavigationExtensions.CanOpen).
            AppHarness.ForgetTaps();
            OpenLink();
            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);
        }
    }
}
