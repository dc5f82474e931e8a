using System.Linq;
using IlRifiutologo.Data;
using Xamarin.Essentials;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// The jobs the page view models of issue 8 make work, driven on the screen from the home
    /// page of an area of stubs/Server/data.json (Valmarena, Via 101, number 1013).
    /// </summary>
    public class ViewModelJobTests
    {
        static AppHarness StartOnDashboard()
        {
            var harness = new AppHarness();
            Settings.Current.IsFirstRun = false;
            Settings.Current.TipoUtenza = TipoUtenza.Privato;
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101 };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1013 };
            Settings.Current.CategoriaAziendaSelezionata = null;
            App.IsLoaded = false;
            harness.Start();
            harness.Screen.Execute("tap chiudi");
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            return harness;
        }

        static string Do(AppHarness harness, params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
                screen = harness.Screen.Execute(command);
            return screen;
        }

        [Fact]
        public void HomeTilesOpenTheirPages()
        {
            using var harness = StartOnDashboard();
            var home = (DashboardViewModel)harness.Screen.TopPage.BindingContext;
            Assert.True(home.IsAlertTextVisible && home.IsPapVisible && home.ConferimentiPap.Any());

            Do(harness, "tap Cerca un rifiuto");
            Assert.IsType<ListaRifiutiPage>(harness.Screen.TopPage);
            Do(harness, "back", "tap Segnala un problema");
            Assert.IsType<SegnalazioniPage>(harness.Screen.TopPage);
            Do(harness, "back", "tap " + home.AlertText);
            Assert.IsType<AlertsPage>(harness.Screen.TopPage);
            Do(harness, "back", "tap Porta a porta");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);
            Do(harness, "back", "tap Spazzino di quartiere");
            Assert.IsType<SpazzinoQuartierePage>(harness.Screen.TopPage);
            Do(harness, "back", "tap " + home.TitoloPageAssistenza);
            Assert.IsType<InformativaTqrifPage>(harness.Screen.TopPage);
            Do(harness, "back", "tap Valmarena");
            Assert.IsType<ImpostazioniPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void LoginOpensThePageTheKeyAsksFor()
        {
            using var harness = StartOnDashboard();
            Do(harness, "tap Ritiro ingombranti e sfalci", "tap PRENOTA DA APP");
            Assert.IsType<LoginPage>(harness.Screen.TopPage);

            Assert.Contains("Inserire email e password", Do(harness, "tap LOGIN"));
            Assert.Contains("Login non riuscito", Do(harness, "answer OK", "type Email mario.rossi@example.it", "type Password sbagliata", "tap LOGIN"));
            Do(harness, "answer OK", "type Password Password1", "tap LOGIN");

            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);
            Assert.DoesNotContain(harness.Screen.TopPage.Navigation.NavigationStack, p => p is LoginPage);
            Assert.Equal("Mario Rossi", DataManager.LoginUserInfo.Nominativo);
        }

        [Fact]
        public void AReportIsSentAndThenListed()
        {
            using var harness = StartOnDashboard();
            Geolocation.Position = new Location(45.4066, 11.8770) { Accuracy = 5 };
            Do(harness, "tap Segnala un problema", "tap Cassonetti", "tap Cassonetto danneggiato");
            Assert.IsType<InvioSegnalazionePage>(harness.Screen.TopPage);

            Assert.Contains("Specificare il codice identificativo del bidone", Do(harness, "tap INVIA SEGNALAZIONE"));
            Do(harness, "answer OK", "type Inserisci codice identificativo bidone B-1234", "switch Consenso privacy on", "tap INVIA SEGNALAZIONE");
            Do(harness, "answer OK");
            Assert.IsType<SegnalazioniPage>(harness.Screen.TopPage);

            Do(harness, "tap home");
            var home = (DashboardViewModel)harness.Screen.TopPage.BindingContext;
            Do(harness, "tap " + home.AlertText);
            var alerts = (AlertsViewModel)harness.Screen.TopPage.BindingContext;
            Assert.Contains(alerts.Alerts, a => a.Segnalazione);
        }

        static SchedaBarcodeProdottoViewModel ScanBottle(AppHarness harness)
        {
            Do(harness, "tap Cerca un rifiuto", "tap barcode", "type NotUnderlinedEntry 8000000000017", "tap arrow_right_green");
            return (SchedaBarcodeProdottoViewModel)harness.Screen.TopPage.BindingContext;
        }

        [Fact]
        public void AScannedProductsSheetShowsItsParts()
        {
            using var harness = StartOnDashboard();
            var sheet = ScanBottle(harness);

            string screen = harness.Screen.Render();
            Assert.All(new[] { "Bottiglia", "Tappo", "Etichetta" }, part => Assert.Contains(part, screen));
            Assert.NotNull(sheet.Articolo.Parts[0].MacroProdotto.Conferimenti.First(c => c.Tipo == TipoConferimento.PortaAPorta).GoToConferimentoCommand);
        }

        [Fact]
        public void AWrongSheetReportReachesTheServer()
        {
            using var harness = StartOnDashboard();
            ScanBottle(harness);
            Do(harness, "tap segnalazione");
            Assert.IsType<SchedaProdottoErratoPage>(harness.Screen.TopPage);

            Assert.Contains("Selezionare il tipo di errore", Do(harness, "tap INVIA SEGNALAZIONE"));
            Do(harness, "answer OK", "tap MATERIALE SBAGLIATO", "type Dettaglio errore Il tappo è di metallo");
            Assert.Contains("Segnalazione inviata con successo.", Do(harness, "tap INVIA SEGNALAZIONE"));
            Do(harness, "answer OK");
            Assert.IsType<SchedaProdottoBarcodePage>(harness.Screen.TopPage);
        }
    }
}
