/*
 * Drives account, booking, garden-waste, smart-bin card and voice-assistant link flows end to end.
 * Each test builds its own AppHarness, which the using statement disposes at the end. A test works
 * either through the pages, with text commands passed to harness.Do, or by calling
 * TorbetroServices directly. harness.Do returns a string that the asserts search for alert texts
 * and rendered rows. Several values are static and outlive a single call: Settings.Current,
 * LoggedUserSettings, App.Logger, the server's account settings and the RIFIUTOLOGO_API_URL
 * variable. Tests that change one of them either restore it or point it somewhere new before they
 * go on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Plugin.NFC;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// Accounts, bookings, garden waste, smart-bin cards and the voice-assistant link, on the pages
    /// and against the back-end stand-in (its data: stubs/Server/data.json).
    /// </summary>
    public class AccountAndBookingTests
    {
        /// <summary>
        /// These are the credentials and tax code of the account the server's data already holds.
        /// The tax code is reused for pickup bookings, garden-waste recognition and smart-bin
        /// activation.
        /// </summary>
        const string Email = "mario.rossi@example.it";
        const string Password = "Password1";
        const string CodiceFiscale = "RSSMRA80A01L736U";

        // The area the first start leaves chosen (Via Roma 3, Valmarena) and its data.
        static void LoadArea()
        {
            // The three ids form one chain: municipality 1, address 101, house number 1013. They
            // match the ids passed to GetConfigurazioneRitiroASync elsewhere, and all three are
            // set before LoadData runs.
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101 };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1013 };
            AppHarness.Run(SyncManager.LoadData());
        }

        // Logs in as the login page keeps it, and returns the session's token.
        static string LogIn()
        {
            // LoginAsync yields the session's UserLoginInfo, and SetLoginInfoAsync stores it where
            // the app keeps it. CheckIsAlreadyLogged then reads it back.
            // AnExpiredTokenIsRefusedUntilRefreshed shows that this read may return a refreshed
            // token, not the one just issued.
            AppHarness.Run(LoggedUserSettings.SetLoginInfoAsync(AppHarness.Run(TorbetroServices.LoginAsync(Email, Password, App.ApplicationId))));
            return AppHarness.Run(DataManager.CheckIsAlreadyLogged());
        }

        [Fact]
        public void AnExpiredTokenIsRefusedUntilRefreshed()
        {
            using var harness = new AppHarness();
            harness.Start();
            UserLoginInfo login;
            // A zero lifetime makes the issued token expired from the start. The finally block
            // puts back one hour even if the login throws, so later logins get a token that is
            // still live.
            Server.AccountCalls.TokenLifetime = TimeSpan.Zero;
            try
            {
                login = AppHarness.Run(TorbetroServices.LoginAsync(Email, Password, App.ApplicationId));
            }
            finally
            {
                Server.AccountCalls.TokenLifetime = TimeSpan.FromHours(1);
            }

            // The server refuses the expired token, and the client surfaces that as
            // HttpRequestException.
            Assert.Throws<HttpRequestException>(() => AppHarness.Run(TorbetroServices.GetUserInfoAsync(login.AccessToken)));
            AppHarness.Run(LoggedUserSettings.SetLoginInfoAsync(login));

            // Asking for the stored login with an expired token gives back a different token. The
            // next asserts check that it differs and that the server accepts it for the same
            // email.
            string token = AppHarness.Run(DataManager.CheckIsAlreadyLogged());
            Assert.NotEqual(login.AccessToken, token);
            Assert.Equal(Email, AppHarness.Run(TorbetroServices.GetUserInfoAsync(token)).Email);
        }

        [Fact]
        public void AnAccountIsRegisteredRecoveredEditedAndDeletedOnItsPages()
        {
            using var harness = AppHarness.StartOnDashboard();
            const string email = "anna.bianchi@example.it";
            // The new account is registered from the dashboard's pickup booking entry. Its
            // confirmation password is left out on purpose, so that the first ATTIVA tap is
            // refused.
            harness.Do("tap Ritiro ingombranti e sfalci", "tap PRENOTA DA APP", "tap Registrati", "type Nome e Cognome Anna Bianchi",
                "type Codice Fiscale BNCNNA80A41L736X", "type Telefono Cellulare 3330001111", "type Email " + email, "type Password Password1");
            Assert.Contains("Confermare una password", harness.Do("tap ATTIVA"));
            // After the confirmation password is filled in, the privacy consent switch must also
            // be on before the activation succeeds.
            harness.Do("answer OK", "type Conferma Password Password1", "switch Consenso privacy on");
            Assert.Contains("Richiesta avvenuta con successo", harness.Do("tap ATTIVA"));
            harness.Do("answer OK");

            // Recovery: the code the server mailed sets a new password.
            harness.Do("tap Hai dimenticato la password?", "type Email " + email);
            Assert.Contains("Codice inviato", harness.Do("tap INVIA CODICE"));
            // ResetCodes is keyed by email and holds the code the server issued for the recovery
            // request. Typing it with a matching new password pair completes the reset.
            harness.Do("answer OK", "type Codice " + Server.AccountCalls.ResetCodes[email], "type Nuova password Nuova1234", "type Conferma nuova password Nuova1234");
            Assert.Contains("Password modificata con successo", harness.Do("tap ATTIVA"));
            harness.Do("answer OK", "type Email " + email, "type Password Nuova1234", "tap LOGIN");
            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);

            // The label is quoted because it contains a space, and the value is quoted because it
            // is empty. An empty phone number makes AGGIORNA refuse the update.
            harness.Do("tap profilo", "type \"Telefono Cellulare\" \"\"");
            Assert.Contains("Specificare un numero di cellulare", harness.Do("tap AGGIORNA"));
            harness.Do("answer OK", "type Telefono Cellulare 3339990000", "tap AGGIORNA");
            string token = AppHarness.Run(DataManager.CheckIsAlreadyLogged());
            Assert.Equal("3339990000", AppHarness.Run(TorbetroServices.GetUserInfoAsync(token)).Cellulare);

            // The back end can't be reached just after it took a new password: the next change starts from that one.
            var logger = App.Logger;
            // App.Logger is replaced through reflection with a logger that redirects the API URL
            // to "/offline" once the password change is reported as successful. The server has
            // then stored Prima1234, but the page's following step fails and shows "Errore nel
            // salvataggio".
            typeof(App).GetProperty(nameof(App.Logger)).SetValue(null, new BackEndFallsAfterThePasswordChange());
            harness.Do("tap CAMBIA PASSWORD", "type Password attuale Nuova1234", "type Nuova password Prima1234", "type Conferma nuova password Prima1234");
            Assert.Contains("Errore nel salvataggio", harness.Do("tap ATTIVA"));
            // The original logger and the server's real URL are restored before the next change.
            // That change must start from Prima1234, the password the server actually kept.
            typeof(App).GetProperty(nameof(App.Logger)).SetValue(null, logger);
            Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", harness.Server.Urls.First());
            harness.Do("answer OK", "type Password attuale Prima1234", "type Nuova password Altra1234", "type Conferma nuova password Altra1234");
            Assert.Contains("Password modificata con successo", harness.Do("tap ATTIVA"));
            harness.Do("answer OK");
            Assert.IsType<ProfiloUtentePage>(harness.Screen.TopPage);
            // This login must not throw, which confirms that Altra1234 is now the account's
            // password.
            AppHarness.Run(TorbetroServices.LoginAsync(email, "Altra1234", App.ApplicationId));

            harness.Do("tap ELIMINA ACCOUNT", "answer OK");
            Assert.Throws<LoginException>(() => AppHarness.Run(TorbetroServices.LoginAsync(email, "Altra1234", App.ApplicationId)));
        }

        [Fact]
        public void APickupOverTheLimitsOrBeyondTheOpenOnesIsRefused()
        {
            using var harness = new AppHarness();
            harness.Start();
            string token = LogIn();
            // The pickup configuration is read for the area ids of LoadArea, and its
            // LimiteProdotti sets the cap tested below.
            var config = AppHarness.Run(TorbetroServices.GetConfigurazioneRitiroASync(1, 101, 1013, false));

            // The list takes one product more than the limit. For example, a limit of 4 takes 5
            // ids, so the booking is refused with the limit named in the message.
            List<int> tooMany = config.Prodotti.Take(config.LimiteProdotti + 1).Select(p => p.Id).ToList();
            Assert.Equal($"Ogni prenotazione può comprendere al massimo {config.LimiteProdotti} prodotti",
                AppHarness.Run(TorbetroServices.InviaPrenotazioneRitiroAsync("Mario Rossi", CodiceFiscale, "3331234567", 1, 101, 1013, null, 0, tooMany, null, token)));
            // An empty string is how an accepted booking comes back. A refusal returns its message
            // instead.
            Assert.Equal(string.Empty, AppHarness.Run(TorbetroServices.InviaPrenotazioneRitiroAsync("Mario Rossi", CodiceFiscale, "3331234567", 1, 101, 1013, null, 0, new List<int> { 1, 2 }, "Citofono Rossi", token)));
            // After one booking, the two flag values get different answers: false returns a
            // non-empty message, while true returns an empty one.
            Assert.NotEmpty(AppHarness.Run(TorbetroServices.CanUserReserveAsync(1, false, token)));
            Assert.Equal(string.Empty, AppHarness.Run(TorbetroServices.CanUserReserveAsync(1, true, token)));
        }

        [Fact]
        public void PickupsAreBookedOnThePagesAtTheAddressChosenForThem()
        {
            using var harness = AppHarness.StartOnDashboard();
            harness.Do("tap Ritiro ingombranti e sfalci", "tap PRENOTA DA APP", "type Email " + Email, "type Password " + Password, "tap LOGIN", "tap PRENOTA UN RITIRO");

            // Bulky waste at a house number picked from the list, from an operator that limits
            // packages (colli) instead of items: the summary reads it.
            JToken ingombranti = harness.Server.Services.GetRequiredService<JObject>()["ConfigurazioniRitiro"][0];
            ingombranti["LimiteProdotti"] = 0;
            ingombranti["LimiteColli"] = 3;
            harness.Do("tap Numero Civico", "pick Numero civico 5A", "tap AVANTI", "tap Avanti", "tap Prenota", "pick Seleziona il prodotto Divano", "tap PRENOTA");
            // The alert after booking names the house number picked from the list, together with
            // the street and municipality.
            Assert.Contains("Via Roma 5A, Valmarena", harness.Do("answer OK"));
            Assert.IsType<RitiroRiepilogoOrdinePage>(harness.Screen.TopPage);

            // Garden waste at another street, with a typed house number.
            harness.Do("tap HOME", "tap PRENOTA UN RITIRO", "tap SFALCI E POTATURE", "tap Indirizzo", "tap Via Dei Mulini", "type Numero Civico 7",
                "tap AVANTI", "tap Avanti", "tap Prenota", "pick Seleziona il prodotto Sfalci", "tap PRENOTA");
            // The bookings home lists both pickups, with their addresses in upper case.
            string bookings = harness.Do("answer OK");
            Assert.IsType<HomePrenotazioniPage>(harness.Screen.TopPage);
            Assert.Contains("VIA ROMA 5A", bookings);
            Assert.Contains("VIA DEI MULINI 7", bookings);
        }

        [Fact]
        public void ARecyclingCentreSlotIsTakenUntilFullAndGivenBackOnRemoval()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            LoadArea();
            string token = LogIn();
            // The test uses the first time slot of the first agenda day of recycling centre 1, and
            // one product from that centre's list.
            FasciaOraria slot = AppHarness.Run(TorbetroServices.GetAgendaCdrAsync(token, 1)).First().FasciaOraria.First();
            var prodotti = AppHarness.Run(TorbetroServices.GetProdottiCdrAsync(token, 1, 1, false)).Select(p => p.Id).Take(1).ToList();

            // As RiepilogoPrenotazioneCdrPage sends it.
            Task Book() => TorbetroServices.InviaPrenotazioneCdrAsync(1, slot.OraInizio.ToString("HH:mm:ss"), slot.OraFine.ToString("HH:mm:ss"), slot.OraInizio.ToString("yyyy-MM-dd"), prodotti, token);
            // The loop books exactly the places left. For example, with 2 places left, two
            // bookings succeed and the third is refused.
            for (int i = 0; i < slot.PostiRimanenti; i++)
            {
                AppHarness.Run(Book());
            }

            Assert.Throws<HttpRequestException>(() => AppHarness.Run(Book()));

            // The user's bookings page lists them and removes one after asking.
            var home = new HomePrenotazioneCdrViewModel(app.MainPage.Navigation);
            AppHarness.Run(home.LoadData());
            // The page shows one booking per place taken, so the user must have had none before
            // this test.
            Assert.Equal(slot.PostiRimanenti, home.PrenotazioniCdr.Count);
            home.RimuoviPrenotazioneCommand.Execute(home.PrenotazioniCdr[0].IdPrenotazione);
            // Settle lets the confirmation dialog opened by the command appear, and answering OK
            // carries out the removal.
            harness.Screen.Settle();
            harness.Screen.Execute("answer OK");
            Assert.Equal(slot.PostiRimanenti - 1, home.PrenotazioniCdr.Count);
            // Exactly one place is free again, because every place was taken and only one booking
            // was removed.
            Assert.Equal(1, AppHarness.Run(TorbetroServices.GetAgendaCdrAsync(token, 1)).First().FasciaOraria.First().PostiRimanenti);
        }

        [Fact]
        public void GardenWasteUserIsRecognisedAndSendsARequest()
        {
            using var harness = new AppHarness();
            App app = harness.Start();

            // The first attempt uses a phone number that does not match the tax code, so the user
            // is not recognised and an alert asks to check the data.
            var page = new AttivazioneUtenzaViewModel(app.MainPage.Navigation) { NumeroCellulare = "3330000000", CodiceFiscale = CodiceFiscale };
            page.AttivaUtenzaCommand.Execute(null);
            harness.Screen.Settle();
            Assert.Contains("Verificare che i dati inseriti siano corretti", harness.Screen.Render());
            harness.Screen.Execute("answer OK");
            page.NumeroCellulare = "3331234567";
            page.AttivaUtenzaCommand.Execute(null);
            harness.Screen.Settle();
            // With the right number, the recognised user's description names its collection zone.
            Assert.Contains("zona 2", page.DescrizioneRitiro);
            var utenza = page.Biomasse;
            Assert.True(utenza.CanSendNewRequest);

            // The last argument is the number of bags, and the request comes back as the only one
            // on the updated user. After it, no new request can be sent.
            var updated = AppHarness.Run(TorbetroServices.SendBiomasseRequest(utenza.IdUtente, 2, null, 3, App.ApplicationId));
            Assert.False(updated.CanSendNewRequest);
            Assert.Equal(3, Assert.Single(updated.Richieste).NumeroSacchi);
        }

        [Fact]
        public void ASmartBinCardIsAddedHandedToABinAndItsDeliveriesAndNearBinsShown()
        {
            using var harness = AppHarness.StartOnDashboard();
            // A five-digit code fails the 14-character length check before any card lookup.
            harness.Do("tap Cassonetto smarty", "type Codice attivazione 88123", "type Codice Fiscale " + CodiceFiscale);
            Assert.Contains("Il codice carta è composto da 14 caratteri", harness.Do("tap ATTIVA"));
            // A 14-character code that matches no card gets "Carta non trovata".
            Assert.Contains("Carta non trovata", harness.Do("answer OK", "type Codice attivazione 88999999999999", "tap ATTIVA"));
            // A known card is activated, becomes the default card, and leads to the smart-bin
            // dashboard.
            Assert.Contains("Carta predefinita", harness.Do("answer OK", "type Codice attivazione 88000000000017", "tap ATTIVA"));
            Assert.IsType<DashboardCassonettoNfcPage>(harness.Screen.TopPage);

            // The default card's certificate, written to the bin's tag.
            Assert.True(Settings.Current.CertificateExpireDate > DateTime.Now);
            // The presented tag holds one record. Its payload must contain the card code's ASCII
            // bytes, and comparing hex strings makes this a byte-sequence search.
            NFCNdefRecord written = Assert.Single(CrossNFC.PresentTag());
            Assert.Contains(Convert.ToHexString(Encoding.ASCII.GetBytes("88000000000017")), Convert.ToHexString(written.Payload));

            // The filter keeps June to November 2026, so the late-November delivery appears and
            // the March one does not.
            string deliveries = harness.Do("tap LISTA CONFERIMENTI", "tap filtro", "pick Dal 01/06/2026", "pick Al 30/11/2026", "tap APPLICA");
            Assert.Contains("60 lt", deliveries);
            Assert.Contains("28/11/2026 07:55", deliveries);
            Assert.DoesNotContain("02/03/2026", deliveries);

            // The area is changed from the bin map. The rendered text then names the new address,
            // and its pins list the Piazza San Marco bin before the Via Roma one.
            string bins = harness.Do("back", "tap MAPPA DEI CASSONETTI", "tap chiudi", "tap Cambia", "tap Seleziona il tuo comune", "tap Valmarena",
                "tap Seleziona il tuo indirizzo", "tap Piazza S. Marco", "pick Seleziona il tuo numero civico 2", "tap Salva");
            Assert.IsType<MappaCassonettiSmartyPage>(harness.Screen.TopPage);
            Assert.Contains("Piazza S. Marco 2, Valmarena", bins);
            Assert.True(bins.IndexOf("pin Smarty Piazza San Marco") < bins.IndexOf("pin Smarty Via Roma"));
        }

        [Fact]
        public void TheVoiceAssistantLinkIsConfirmedAndRedirectedWithTheLinksCode()
        {
            using var harness = AppHarness.StartOnDashboard();
            // App link requests are delivered to the running App instance directly.
            var app = (App)Application.Current;

            // No assistant code waiting: the app asks, then hands the link's code and state back.
            app.SendOnAppLinkRequestReceived(new Uri("https://www.sortingguide.example/auth?code=app-code&state=s-1&redirect_uri=https://assistant.example/cb"));
            harness.Screen.Settle();
            Assert.IsType<AlexaConfirmationPage>(harness.Screen.TopPage);
            harness.Do("tap CONFERMA");
            Assert.Equal("https://assistant.example/cb?code=app-code&state=s-1&scope=all", Launcher.Opened.Last());
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            Assert.True(AppHarness.Run(TorbetroServices.GetIsLinkedAsync(App.ApplicationId)));

            // With the assistant's code waiting, the link is made at once.
            app.AlexaToken = "amazon-code";
            app.SendOnAppLinkRequestReceived(new Uri("https://www.sortingguide.example/auth?code=app-code"));
            harness.Screen.Settle();
            Assert.Contains("Link effettuato con successo", harness.Screen.Render());

            // A link from the assistant's app: once confirmed, the login code goes back to it; a back end
            // that can't be reached is told.
            harness.Do("answer OK");
            // This link carries no code. After confirmation, the redirect gets a generated
            // word-character code along with the given state and scope=all.
            var assistant = new Uri("https://www.sortingguide.example/xauth?redirect_uri=https://layla.amazon.com/spa/skill/account-linking-status.html&state=s-2");
            app.SendOnAppLinkRequestReceived(assistant);
            harness.Screen.Settle();
            harness.Do("tap CONFERMA");
            Assert.Matches("^https://layla.amazon.com/spa/skill/account-linking-status.html\\?code=\\w+&state=s-2&scope=all$", Launcher.Opened.Last());
            AppHarness.ForgetTaps();
            app.SendOnAppLinkRequestReceived(assistant);
            harness.Screen.Settle();
            // The API URL points at "/offline" before the second confirmation. The link therefore
            // fails, the user is told, and the dashboard is shown again.
            Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", harness.Server.Urls.First() + "/offline");
            Assert.Contains("Link fallito", harness.Do("tap CONFERMA"));
            harness.Do("answer OK");
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
        }

        /// <summary>The phone's logger, on a phone whose back end can't be reached once a new password is taken.</summary>
        sealed class BackEndFallsAfterThePasswordChange : IlRifiutologo.Droid.Logger
        {
            /// <summary>
            /// Only the successful password change event redirects the URL, and every other event
            /// is ignored. The suffix is appended to the current value, so the test restores the
            /// URL itself afterwards.
            /// </summary>
            public override void TrackEvent(string eventName, IDictionary<string, string> parameters)
            {
                if (eventName == "cambio_password_ok")
                    Environment.SetEnvironmentVariable("RIFIUTOLOGO_API_URL", Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL") + "/offline");
            }
        }
    }
}
