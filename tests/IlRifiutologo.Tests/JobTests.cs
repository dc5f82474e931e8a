using System.Linq;
using System.Threading;
using IlRifiutologo.Data;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// Jobs 2, 3, 4, 6, 8 and 12 of JOBS.md, driven on the screen from the home page of an area of
    /// stubs/Server/data.json (Valmarena, Via Roma 1).
    /// </summary>
    public class JobTests
    {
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
            // The area's banner shows once over the home page.
            if (harness.Screen.TopPage is BannerPage)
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

        /// <summary>The app ignores a second opening through the same command within 2 seconds.</summary>
        static void WaitForDoubleTapGuard() => Thread.Sleep(2100);

        [Fact]
        public void AreaAndUserTypeChangesAreSavedAfterTheQuestion()
        {
            using var harness = StartOnDashboard();
            Do(harness, "tap Valmarena");
            Assert.IsType<ImpostazioniPage>(harness.Screen.TopPage);
            Assert.DoesNotContain("Vuoi salvare le modifiche?", Do(harness, "tap Chiudi"));
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            WaitForDoubleTapGuard();
            Do(harness, "tap Valmarena", "tap Seleziona il tuo indirizzo", "tap Piazza S. Marco", "pick Seleziona il tuo numero civico 4", "tap BUSINESS");
            Assert.IsType<SelezioneCategoriaAziendePage>(harness.Screen.TopPage);
            Do(harness, "pick Seleziona la categoria Bar e ristoranti", "tap SALVA");
            Assert.Contains("Vuoi salvare le modifiche?", Do(harness, "tap Chiudi"));
            string home = Do(harness, "answer Sì");

            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            Assert.Equal(TipoUtenza.Azienda, Settings.Current.TipoUtenza);
            Assert.Equal("Piazza S. Marco", Settings.Current.IndirizzoSelezionato.Indirizzo);
            Assert.Equal("4", Settings.Current.NumeroCivicoSelezionato.NumeroCivico);
            Assert.Equal("Bar e ristoranti", Settings.Current.CategoriaAziendaSelezionata.Descrizione);
            Assert.Contains("[Azienda]", home);
        }

        [Fact]
        public void AWasteItemsDisposalOptionsOpenTheirPages()
        {
            using var harness = StartOnDashboard();
            Do(harness, "tap Cerca un rifiuto", "type SearchBar bottiglia", "tap Bottiglia di plastica", "tap Porta a porta, sacco giallo");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);
            Assert.Contains("Svuotare i contenitori.", Do(harness, "back", "tap Plastica e lattine"));
            Assert.IsType<SchedaDescrizioneMacroprodottoPage>(harness.Screen.TopPage);

            Do(harness, "back", "back", "type SearchBar divano");
            WaitForDoubleTapGuard();
            Assert.Contains("pin Stazione ecologica di Valmarena", Do(harness, "tap Divano", "tap Stazione ecologica"));
            Assert.IsType<ConferimentiMappaPage>(harness.Screen.TopPage);
            WaitForDoubleTapGuard();
            Do(harness, "back", "tap Ritiro a domicilio su prenotazione");
            Assert.IsType<InformazioniRitiroPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void AnItemTheSearchDoesNotKnowIsSentToTheServer()
        {
            using var harness = StartOnDashboard();
            Assert.Contains("Il rifiuto \"lavatrice\" non è stato trovato.", Do(harness, "tap Cerca un rifiuto", "type SearchBar lavatrice"));
            Assert.Contains("Segnalazione inviata con successo", Do(harness, "tap SEGNALA"));
            Do(harness, "answer OK");

            Assert.Contains(Server.DataCalls.Received, r => (string)r["Rifiuto"] == "lavatrice");
            Assert.Equal(string.Empty, ((ListaRifiutiViewModel)harness.Screen.TopPage.BindingContext).SearchText);
        }

        [Fact]
        public void AnUnknownBarcodeIsReportedAndAWrongLengthIsRefused()
        {
            using var harness = StartOnDashboard();
            Do(harness, "tap Cerca un rifiuto", "tap barcode");
            Assert.Contains("Il codice a barre rilevato non è un codice prodotto", Do(harness, "type NotUnderlinedEntry 123", "tap arrow_right_green"));
            Do(harness, "answer OK", "type NotUnderlinedEntry 8000000000099");
            Assert.Contains("non è ancora censito", Do(harness, "tap arrow_right_green"));
            Do(harness, "answer Segnala");
            Assert.IsType<SchedaProdottoNonTrovatoPage>(harness.Screen.TopPage);

            Assert.Contains("Inserire una descrizione per il prodotto.", Do(harness, "tap INVIA SEGNALAZIONE"));
            Do(harness, "answer OK", "type Dettaglio prodotto Succo di mela 1 l");
            Assert.Contains("Segnalazione inviata con successo.", Do(harness, "tap INVIA SEGNALAZIONE"));
            Do(harness, "answer OK");

            Assert.IsType<BarcodeScannerPage>(harness.Screen.TopPage);
            JObject report = Assert.Single(Server.DataCalls.Received);
            Assert.Equal("08000000000099", (string)report["Barcode"]);
            Assert.Contains("Succo di mela 1 l", report.ToString());
        }

        [Fact]
        public void TheMapsFiltersAndPinsOpenTheDetailsOfEachKindOfPlace()
        {
            using var harness = StartOnDashboard();
            Geolocation.Position = new Location(45.4066, 11.8770);
            Do(harness, "tap Punti d'interesse", "tap Stazione ecologica di Valmarena", "tap Dettaglio");
            Assert.IsType<DettaglioStazioneEcologicaPage>(harness.Screen.TopPage);

            string map = Do(harness, "back", "tap Distribuzione materiali");
            Assert.Contains("pin Sportello Torbetro Valmarena", map);
            Assert.DoesNotContain("pin Stazione ecologica", map);
            WaitForDoubleTapGuard();
            Assert.Contains("Distribuzione di sacchi e bidoncini", Do(harness, "tap Sportello Torbetro Valmarena", "tap Dettaglio"));
            Assert.IsType<DettaglioPuntoDiDistribuzionePage>(harness.Screen.TopPage);

            Do(harness, "back", "tap Punti di raccolta itineranti/Ecomobili", "tap Ecomobile");
            WaitForDoubleTapGuard();
            Assert.Contains("Primo sabato del mese", Do(harness, "tap Dettaglio"));
            Assert.IsType<DettaglioPuntoDiRaccoltaItinerantePage>(harness.Screen.TopPage);
        }

        [Fact]
        public void AnOpenedNotificationIsMarkedRead()
        {
            using var harness = StartOnDashboard();
            Do(harness, "tap Raccolta posticipata");
            var alerts = (AlertsViewModel)harness.Screen.TopPage.BindingContext;
            Alert alert = Assert.Single(alerts.Alerts);
            Assert.False(alert.IsRead);

            Assert.Contains("Il 25 dicembre la raccolta dell'umido è posticipata al 26.", Do(harness, "tap Festività di Natale"));
            Assert.IsType<DettaglioAlertPage>(harness.Screen.TopPage);
            Do(harness, "back");
            Assert.True(alert.IsRead);
            Assert.Contains("A-101", Settings.Current.IdAlertLetti);

            Do(harness, "back");
            Assert.False(((DashboardViewModel)harness.Screen.TopPage.BindingContext).IsAlertTextVisible);
        }
    }
}
