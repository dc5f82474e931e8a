/*
 * Walks the app from the dashboard of the stub area with harness commands such as tap, type,
 * answer, switch and back. Each test checks which page ends up on top and what the screen shows.
 * Do returns the screen's text, and the assertions search it for dialog messages, so each dialog
 * is answered with "answer OK" before the next step. Side effects are read from Launcher.Opened
 * and Server.DataCalls.Received. ScanBottle is shared by the two barcode tests: it enters a code
 * in the waste search's barcode field and returns the product sheet's view model.
 */
using System.Linq;
using IlRifiutologo.Data;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// The jobs the page view models make work, driven on the screen from the home
    /// page of an area of stubs/Server/data.json (Valmarena, Via 101, number 1013).
    /// </summary>
    public class ViewModelJobTests
    {
        [Fact]
        public void HomeTilesOpenTheirPages()
        {
            using var harness = AppHarness.StartOnDashboard();
            // The view model is read once; its AlertText and TitoloPageAssistenza give the labels
            // of two tiles, so those taps are built from them.
            var home = (DashboardViewModel)harness.Screen.TopPage.BindingContext;
            // Precondition: the alert and door-to-door tiles are visible and the door-to-door list
            // is not empty.
            Assert.True(home.IsAlertTextVisible && home.IsPapVisible && home.ConferimentiPap.Any());

            harness.Do("tap Cerca un rifiuto");
            Assert.IsType<ListaRifiutiPage>(harness.Screen.TopPage);
            // Each step starts with back, so every tile is tapped from the dashboard.
            harness.Do("back", "tap Segnala un problema");
            Assert.IsType<SegnalazioniPage>(harness.Screen.TopPage);
            // Without a GPS fix the reports page asks to try again.
            harness.Do("back", "answer Annulla", "tap " + home.AlertText);
            Assert.IsType<AlertsPage>(harness.Screen.TopPage);
            harness.Do("back", "tap Porta a porta");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);
            harness.Do("back", "tap Spazzino di quartiere");
            Assert.IsType<SpazzinoQuartierePage>(harness.Screen.TopPage);
            harness.Do("back", "tap " + home.TitoloPageAssistenza);
            Assert.IsType<InformativaTqrifPage>(harness.Screen.TopPage);
            // Tapping the area's name opens the settings page.
            harness.Do("back", "tap Valmarena");
            Assert.IsType<ImpostazioniPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void LoginOpensThePageTheKeyAsksFor()
        {
            using var harness = AppHarness.StartOnDashboard();
            // Booking from the app needs a login, so the login page comes first.
            harness.Do("tap Ritiro ingombranti e sfalci", "tap PRENOTA DA APP");
            Assert.IsType<LoginPage>(harness.Screen.TopPage);

            // With both fields empty, the message asks for email and password.
            Assert.Contains("Inserire email e password", harness.Do("tap LOGIN"));
            // A wrong password gives a failure dialog, which is answered before the password is
            // typed again.
            Assert.Contains("Login non riuscito", harness.Do("answer OK", "type Email mario.rossi@example.it", "type Password sbagliata", "tap LOGIN"));
            harness.Do("answer OK", "type Password Password1", "tap LOGIN");

            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);
            // After a successful login the login page is gone from the stack, so back cannot
            // return to it.
            Assert.DoesNotContain(harness.Screen.TopPage.Navigation.NavigationStack, p => p is LoginPage);
            Assert.Equal("Mario Rossi", DataManager.LoginUserInfo.Nominativo);
        }

        [Fact]
        public void AReportIsSentThenFollowedFromTheList()
        {
            using var harness = AppHarness.StartOnDashboard();
            // The position is set before the reports page opens so that a fix exists; its accuracy
            // of 5 appears later as "Accuratezza 5 m".
            Geolocation.Position = new Location(45.4066, 11.8770) { Accuracy = 5 };
            harness.Do("tap Segnala un problema", "tap Cassonetti", "tap Cassonetto danneggiato");
            Assert.IsType<InvioSegnalazionePage>(harness.Screen.TopPage);

            // This service requires the bin code, like the CASS_ROTTO service whose code the
            // lookups mark as mandatory.
            Assert.Contains("Specificare il codice identificativo del bidone", harness.Do("tap INVIA SEGNALAZIONE"));
            harness.Do("answer OK", "type Note Coperchio rotto", "type Inserisci codice identificativo bidone B-1234");
            // Ticking the privacy box opens the notice.
            harness.Do("switch Consenso privacy on");
            // Only the start of the opened address is compared.
            Assert.StartsWith("https://www.wasteguide.example/pdf/informativa.php", Launcher.Opened.Last());
            // Answering the confirmation returns the app to the reports page.
            harness.Do("tap INVIA SEGNALAZIONE", "answer OK");
            Assert.IsType<SegnalazioniPage>(harness.Screen.TopPage);

            // The report is listed with the notifications and opens with its own details.
            harness.Do("tap home");
            // The report appears on the dashboard with its address, and a tap on it opens the
            // alerts list.
            Assert.Contains("Via Roma 3, Valmarena", harness.Do("tap Cassonetto danneggiato"));
            Assert.IsType<AlertsPage>(harness.Screen.TopPage);
            // A second tap on the same label, now in the alerts list, opens the report's detail.
            string detail = harness.Do("tap Cassonetto danneggiato");
            Assert.IsType<DettaglioSegnalazionePage>(harness.Screen.TopPage);
            // The detail joins category and service with " > ".
            foreach (string shown in new[] { "Cassonetti > Cassonetto danneggiato", "Coperchio rotto", "Via Roma 3, Valmarena", "Accuratezza 5 m" })
                Assert.Contains(shown, detail);
        }

        [Fact]
        public void TheSweeperIsWrittenToOnceTheFieldsAreFilled()
        {
            using var harness = AppHarness.StartOnDashboard();
            // Email and message are filled but privacy consent is not.
            harness.Do("tap Spazzino di quartiere", "type La tua email utente@example.it", "type Il tuo messaggio Cestino pieno in Via Roma");
            // Without consent, sending stops at the mandatory-fields message.
            Assert.Contains("Campi obbligatori", harness.Do("tap INVIA"));
            harness.Do("answer OK", "switch Consenso privacy on");
            Assert.Contains("Messaggio inviato correttamente.", harness.Do("tap INVIA"));

            // Exactly one call must reach the server, and its body carries both the message and
            // the sender's email.
            JObject mail = Assert.Single(Server.DataCalls.Received);
            Assert.Contains("Cestino pieno in Via Roma", mail.ToString());
            Assert.Contains("utente@example.it", mail.ToString());
        }

        static SchedaBarcodeProdottoViewModel ScanBottle(AppHarness harness)
        {
            // The code is typed into the barcode entry and confirmed with the arrow, which opens
            // the product sheet.
            harness.Do("tap Cerca un rifiuto", "tap barcode", "type NotUnderlinedEntry 8000000000017", "tap arrow_right_green");
            return (SchedaBarcodeProdottoViewModel)harness.Screen.TopPage.BindingContext;
        }

        [Fact]
        public void AScannedProductsSheetShowsItsParts()
        {
            using var harness = AppHarness.StartOnDashboard();
            var sheet = ScanBottle(harness);

            string screen = harness.Screen.Render();
            Assert.All(new[] { "Bottiglia", "Tappo", "Etichetta" }, part => Assert.Contains(part, screen));
            // The first part's door-to-door disposal has a command set, so it can open its page.
            Assert.NotNull(sheet.Articolo.Parts[0].MacroProdotto.Conferimenti.First(c => c.Tipo == TipoConferimento.PortaAPorta).GoToConferimentoCommand);
        }

        [Fact]
        public void AWrongSheetReportReachesTheServer()
        {
            using var harness = AppHarness.StartOnDashboard();
            ScanBottle(harness);
            // The report icon on the product sheet opens the wrong-sheet form.
            harness.Do("tap segnalazione");
            Assert.IsType<SchedaProdottoErratoPage>(harness.Screen.TopPage);

            // Sending without an error type is refused with this message.
            Assert.Contains("Selezionare il tipo di errore", harness.Do("tap INVIA SEGNALAZIONE"));
            harness.Do("answer OK", "tap MATERIALE SBAGLIATO", "type Dettaglio errore Il tappo è di metallo");
            Assert.Contains("Segnalazione inviata con successo.", harness.Do("tap INVIA SEGNALAZIONE"));
            harness.Do("answer OK");
            // After the confirmation is answered, the app returns to the product sheet.
            Assert.IsType<SchedaProdottoBarcodePage>(harness.Screen.TopPage);
        }
    }
}
