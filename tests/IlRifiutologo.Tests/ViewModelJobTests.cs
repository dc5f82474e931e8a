using System.Linq;
using IlRifiutologo.Data;
using Xunit;
using Xunit.Abstractions;

namespace IlRifiutologo.Tests
{
    public class ViewModelJobTests
    {
        readonly ITestOutputHelper _out;
        public ViewModelJobTests(ITestOutputHelper output) { _out = output; }

        static AppHarness StartOnDashboard()
        {
            var harness = new AppHarness();
            Settings.Current.IsFirstRun = false;
            Settings.Current.TipoUtenza = TipoUtenza.Privato;
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101, Indirizzo = "Via Roma" };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1013, NumeroCivico = "1" };
            Settings.Current.CategoriaAziendaSelezionata = null;
            App.IsLoaded = false;
            harness.Start();
            return harness;
        }

        [Fact]
        public void Explore()
        {
            using var harness = StartOnDashboard();
            _out.WriteLine(harness.Screen.Render());
            _out.WriteLine(harness.Screen.Execute("back"));
            _out.WriteLine(harness.Screen.Execute("tap Ritiro ingombranti"));
        }
    }
}
