/*
 * Drives a first start on the screen from the tutorial through town, street and house number to
 * the home page, and checks that a municipality list that failed to load is fetched again when its
 * chooser opens.
 */
using System.Linq;
using Xunit;

namespace IlRifiutologo.Tests
{
    public class FirstStartTests
    {
        [Fact]
        public void AFirstStartChoosesTheAreaLoadsItsDataAndReachesTheHomePage()
        {
            using var harness = new AppHarness();
            // Start creates App directly, with no intent; a fresh phone opens on the tutorial.
            harness.Start();
            Assert.IsType<TutorialPage>(harness.Screen.TopPage);
            harness.Do("tap SALTA", "tap CASA");
            Assert.IsType<SelezioneComunePage>(harness.Screen.TopPage);

            // Each INIZIA with a choice missing shows an alert naming it, answered with OK before
            // going on.
            Assert.Contains("Inserire il proprio comune di residenza", harness.Do("tap INIZIA"));
            harness.Do("answer OK", "tap Seleziona il tuo comune", "tap Valmarena");
            Assert.Contains("Inserire il proprio indirizzo di residenza", harness.Do("tap INIZIA"));
            harness.Do("answer OK", "tap Seleziona il tuo indirizzo", "tap Via Roma");
            Assert.Contains("Selezionare il numero civico", harness.Do("tap INIZIA"));
            harness.Do("answer OK", "pick Seleziona il tuo numero civico 5A", "tap Valmarena", "tap Lagosecco");
            // Another town drops the street and number chosen in the first one.
            Assert.Contains("Inserire il proprio indirizzo di residenza", harness.Do("tap INIZIA"));
            // Back in Valmarena the street and 5A are chosen anew; chiudi then closes the area's
            // banner.
            harness.Do("answer OK", "tap Lagosecco", "tap Valmarena", "tap Seleziona il tuo indirizzo", "tap Via Roma", "pick Seleziona il tuo numero civico 5A", "tap INIZIA", "tap chiudi");

            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            Assert.Contains("Prossima esposizione", harness.Screen.Render());
            Assert.Equal("5A", Settings.Current.NumeroCivicoSelezionato.NumeroCivico);
            // The home address is placed on the map.
            Assert.Equal(45.4068, Settings.Current.CoordinateIndirizzoCasaSelezionato.Value.Latitude, 4);
        }

        [Fact]
        public void FirstStartLoadsTheMunicipalitiesFromTheServerAgainAfterAFailedLoad()
        {
            using var harness = new AppHarness();
            harness.Start();
            string server = System.Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL");
            // The test relies on the server address being read again at each call, so a wrong path
            // makes the next load fail.
            System.Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", server + "/nowhere");
            harness.Screen.Execute("tap SALTA");

            Assert.Contains("controllare la connessione alla rete", harness.Screen.Execute("tap CASA"));
            var page = Assert.IsType<SelezioneComunePage>(harness.Screen.TopPage);
            var viewModel = Assert.IsType<PrimaSelezioneComuneViewModel>(page.BindingContext);
            // The failed load still leaves the page open, with an empty list.
            Assert.Empty(viewModel.Comuni);

            System.Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", server);
            harness.Screen.Execute("answer OK");
            harness.Screen.Execute("tap Seleziona il tuo comune");
            harness.Screen.Execute("back");

            // Back from the chooser returns to the same page instance, now holding the reloaded
            // municipalities in the server's order.
            Assert.Same(page, harness.Screen.TopPage);
            Assert.Equal(new[] { "Valmarena", "Lagosecco" }, viewModel.Comuni.Select(c => c.Name));
        }
    }
}
