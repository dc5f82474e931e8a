using System.Linq;
using Xunit;

namespace IlRifiutologo.Tests
{
    public class FirstStartTests
    {
        [Fact]
        public void FirstStartShowsTheTutorialThenTheUserTypeChoice()
        {
            using var harness = new AppHarness();
            harness.Start();

            var tutorial = Assert.IsType<TutorialPage>(harness.Screen.TopPage);
            Assert.IsType<StartTutorialViewModel>(tutorial.BindingContext);

            harness.Screen.Execute("tap SALTA");

            Assert.IsType<SelezioneTipoUtenzaPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void FirstStartLoadsTheMunicipalitiesFromTheServerAgainAfterAFailedLoad()
        {
            using var harness = new AppHarness();
            harness.Start();
            string server = System.Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL");
            System.Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", server + "/nowhere");
            harness.Screen.Execute("tap SALTA");

            Assert.Contains("controllare la connessione alla rete", harness.Screen.Execute("tap CASA"));
            var page = Assert.IsType<SelezioneComunePage>(harness.Screen.TopPage);
            var viewModel = Assert.IsType<PrimaSelezioneComuneViewModel>(page.BindingContext);
            Assert.Empty(viewModel.Comuni);

            System.Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", server);
            harness.Screen.Execute("answer OK");
            harness.Screen.Execute("tap Seleziona il tuo comune");
            harness.Screen.Execute("back");

            Assert.Same(page, harness.Screen.TopPage);
            Assert.Equal(new[] { "Valmarena", "Lagosecco" }, viewModel.Comuni.Select(c => c.Name));
        }
    }
}
