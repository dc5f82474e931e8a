using System.Linq;
using IlRifiutologo.Data;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// The area settings, waste items, calendar, barcodes, maps and notifications, driven on the
    /// screen from the home page of an area of stubs/Server/data.json (Valmarena, Via Roma 3).
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void AreaAndUserTypeChangesAreSavedAfterTheQuestion()
        {
            using var harness = AppHarness.StartOnDashboard();
            // The saved house number is the one selected.
            Assert.Contains("Seleziona il tuo numero civico: 3 (", harness.Do("tap Valmarena"));
            Assert.IsType<ImpostazioniPage>(harness.Screen.TopPage);
            // With nothing changed, closing asks no question.
            Assert.DoesNotContain("Vuoi salvare le modifiche?", harness.Do("tap Chiudi"));
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            // Changing the street leaves no house number chosen, so closing asks whether to save.
            harness.Do("tap Valmarena", "tap Seleziona il tuo indirizzo", "tap Piazza S. Marco", "tap Chiudi");
            // A save that stops for the missing house number keeps the page and its changes.
            Assert.Contains("Selezionare il numero civico", harness.Do("answer Sì"));
            harness.Do("answer OK");
            Assert.IsType<ImpostazioniPage>(harness.Screen.TopPage);
            // Switching to BUSINESS first asks for a business category on its own page.
            harness.Do("pick Seleziona il tuo numero civico 4", "tap BUSINESS");
            Assert.IsType<SelezioneCategoriaAziendePage>(harness.Screen.TopPage);
            // The chosen category is shown in brackets once saved.
            Assert.Contains("[Bar e ristoranti]", harness.Do("pick Seleziona la categoria Bar e ristoranti", "tap SALVA"));
            Assert.Contains("Vuoi salvare le modifiche?", harness.Do("tap Chiudi"));
            string home = harness.Do("answer Sì");

            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            Assert.Equal(TipoUtenza.Azienda, Settings.Current.TipoUtenza);
            Assert.Equal("Piazza S. Marco", Settings.Current.IndirizzoSelezionato.Indirizzo);
            Assert.Equal("4", Settings.Current.NumeroCivicoSelezionato.NumeroCivico);
            Assert.Equal("Bar e ristoranti", Settings.Current.CategoriaAziendaSelezionata.Descrizione);
            // The home page returned after the save shows the new user type.
            Assert.Contains("[Azienda]", home);
        }

        [Fact]
        public void AWasteItemsDisposalOptionsOpenTheirPages()
        {
            using var harness = AppHarness.StartOnDashboard();
            // The yellow-bag door-to-door option leads to the collection calendar.
            harness.Do("tap Cerca un rifiuto", "type SearchBar bottiglia", "tap Bottiglia di plastica", "tap Porta a porta, sacco giallo");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);
            // Back on the item, its material category opens the category's description.
            Assert.Contains("Svuotare i contenitori.", harness.Do("back", "tap Plastica e lattine"));
            Assert.IsType<SchedaDescrizioneMacroprodottoPage>(harness.Screen.TopPage);

            // Two backs return to the search list for a new search.
            harness.Do("back", "back", "type SearchBar divano");
            // A disposal at the ecological station opens a map pinned on that station.
            Assert.Contains("pin Stazione ecologica di Valmarena", harness.Do("tap Divano", "tap Stazione ecologica"));
            Assert.IsType<ConferimentiMappaPage>(harness.Screen.TopPage);
            harness.Do("back", "tap Ritiro a domicilio su prenotazione");
            Assert.IsType<InformazioniRitiroPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void TheDoorToDoorCalendarShowsTheZonesDaysAndTakesTheReminderHours()
        {
            using var harness = AppHarness.StartOnDashboard();
            string calendar = harness.Do("tap Porta a porta");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);
            // Only the area's collection days are listed, with their waste, notes and time; the
            // last entry is the reminder hour picker, 0 to 12.
            foreach (string shown in new[] { "Lunedì", "Mercoledì", "Venerdì", "Umido organico", "Carta e cartone", "Secco non riciclabile",
                "Note: Cartone piegato accanto al contenitore.", "Esposizione: entro le 6:00", "Istruzioni porta a porta", "- (0 | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | 9 | 10 | 11 | 12)" })
                Assert.Contains(shown, calendar);
            // Tuesday has no collection here, so it is not listed.
            Assert.DoesNotContain("Martedì", calendar);

            // Choosing the hours turns the reminder on with them.
            Assert.Contains("(on)", harness.Do("pick OrePicker 3"));
            Assert.True(Settings.Current.PushNotificationsActive);
            Assert.Equal(3, Settings.Current.NumeroOrePrimaDellaSegnalazione);
        }

        [Fact]
        public void AnItemTheSearchDoesNotKnowIsSentToTheServer()
        {
            using var harness = AppHarness.StartOnDashboard();
            Assert.Contains("Il rifiuto \"lavatrice\" non è stato trovato.", harness.Do("tap Cerca un rifiuto", "type SearchBar lavatrice"));
            Assert.Contains("Segnalazione inviata con successo", harness.Do("tap SEGNALA"));
            harness.Do("answer OK");

            Assert.Contains(Server.DataCalls.Received, r => (string)r["Rifiuto"] == "lavatrice");
            // After the report the search box is emptied.
            Assert.Equal(string.Empty, ((ListaRifiutiViewModel)harness.Screen.TopPage.BindingContext).SearchText);
        }

        [Fact]
        public void AnUnknownBarcodeIsReportedAndAWrongLengthIsRefused()
        {
            using var harness = AppHarness.StartOnDashboard();
            harness.Do("tap Cerca un rifiuto", "tap barcode");
            // Length is checked first: three digits give a refusal, while thirteen reach the
            // lookup, which does not know the code.
            Assert.Contains("Il codice a barre rilevato non è un codice prodotto", harness.Do("type NotUnderlinedEntry 123", "tap arrow_right_green"));
            harness.Do("answer OK", "type NotUnderlinedEntry 8000000000099");
            Assert.Contains("non è ancora censito", harness.Do("tap arrow_right_green"));
            harness.Do("answer Segnala");
            Assert.IsType<SchedaProdottoNonTrovatoPage>(harness.Screen.TopPage);

            // An empty description is refused and nothing is sent; Single below finds only the
            // later report.
            Assert.Contains("Inserire una descrizione per il prodotto.", harness.Do("tap INVIA SEGNALAZIONE"));
            harness.Do("answer OK", "type Dettaglio prodotto Succo di mela 1 l");
            Assert.Contains("Segnalazione inviata con successo.", harness.Do("tap INVIA SEGNALAZIONE"));
            harness.Do("answer OK");

            Assert.IsType<BarcodeScannerPage>(harness.Screen.TopPage);
            JObject report = Assert.Single(Server.DataCalls.Received);
            // The 13 typed digits are sent as 14, with a leading zero.
            Assert.Equal("08000000000099", (string)report["Barcode"]);
            Assert.Contains("Succo di mela 1 l", report.ToString());
        }

        [Fact]
        public void TheMapsFiltersAndPinsOpenTheDetailsOfEachKindOfPlace()
        {
            using var harness = AppHarness.StartOnDashboard();
            // A GPS fix must be set before the map opens, since a new harness has none.
            Geolocation.Position = new Location(45.4066, 11.8770);
            // The home address is geocoded at start and pinned.
            Assert.Contains("pin Posizione casa", harness.Do("tap Punti d'interesse"));
            // Selecting a pin and then Dettaglio opens the page for that kind of place.
            harness.Do("tap Stazione ecologica di Valmarena", "tap Dettaglio");
            Assert.IsType<DettaglioStazioneEcologicaPage>(harness.Screen.TopPage);

            string map = harness.Do("back", "tap Distribuzione materiali");
            Assert.Contains("pin Sportello Torbetro Valmarena", map);
            // The distribution filter hides the other kinds of place.
            Assert.DoesNotContain("pin Stazione ecologica", map);
            Assert.Contains("Distribuzione di sacchi e bidoncini", harness.Do("tap Sportello Torbetro Valmarena", "tap Dettaglio"));
            Assert.IsType<DettaglioPuntoDiDistribuzionePage>(harness.Screen.TopPage);

            harness.Do("back", "tap Punti di raccolta itineranti/Ecomobili", "tap Ecomobile");
            Assert.Contains("Primo sabato del mese", harness.Do("tap Dettaglio"));
            Assert.IsType<DettaglioPuntoDiRaccoltaItinerantePage>(harness.Screen.TopPage);
        }

        [Fact]
        public void AnOpenedNotificationIsMarkedRead()
        {
            using var harness = AppHarness.StartOnDashboard();
            // Tapping the alert's text on the home page opens the alerts list.
            harness.Do("tap Raccolta posticipata");
            var alerts = (AlertsViewModel)harness.Screen.TopPage.BindingContext;
            Alert alert = Assert.Single(alerts.Alerts);
            Assert.False(alert.IsRead);

            Assert.Contains("Il 25 dicembre la raccolta dell'umido è posticipata al 26.", harness.Do("tap Festività di Natale"));
            Assert.IsType<DettaglioAlertPage>(harness.Screen.TopPage);
            harness.Do("back");
            // Coming back from the detail marks the alert read and keeps its id in the settings.
            Assert.True(alert.IsRead);
            Assert.Contains("A-101", Settings.Current.IdAlertLetti);

            harness.Do("back");
            // With every alert read, the home page hides its alert text.
            Assert.False(((DashboardViewModel)harness.Screen.TopPage.BindingContext).IsAlertTextVisible);
        }
    }
}
