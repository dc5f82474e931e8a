using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// Accounts, bookings, garden waste, smart-bin cards and the voice-assistant link, against the
    /// back-end stand-in (its data: stubs/Server/data.json).
    /// </summary>
    public class AccountAndBookingTests
    {
        const string Email = "mario.rossi@example.it";
        const string Password = "Password1";
        const string CodiceFiscale = "RSSMRA80A01L736U";

        // The area the first start leaves chosen (Via Roma 3, Valmarena) and its data.
        static void LoadArea()
        {
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101 };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1013 };
            AppHarness.Run(SyncManager.LoadData());
        }

        // Logs in as the login page keeps it, and returns the session's token.
        static string LogIn()
        {
            AppHarness.Run(LoggedUserSettings.SetLoginInfoAsync(AppHarness.Run(TorbetroServices.LoginAsync(Email, Password, App.ApplicationId))));
            return AppHarness.Run(DataManager.CheckIsAlreadyLogged());
        }

        [Fact]
        public void LoginKeepsTheSessionAndAWrongPasswordIsRefused()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            var root = new ContentPage();
            app.MainPage = new NavigationPage(root);
            AppHarness.Run(root.Navigation.PushAsync(new LoginPage(LoginKeys.SegnalazioniDecoro)));

            harness.Screen.Execute("type Email " + Email);
            harness.Screen.Execute("type Password sbagliata");
            Assert.Contains("Login non riuscito", harness.Screen.Execute("tap LOGIN"));
            harness.Screen.Execute("answer OK");
            harness.Screen.Execute("type Password " + Password);
            harness.Screen.Execute("tap LOGIN");

            Assert.Same(root, harness.Screen.TopPage);
            Assert.NotNull(AppHarness.Run(DataManager.CheckIsAlreadyLogged()));
            Assert.Equal("Mario Rossi", DataManager.LoginUserInfo.Nominativo);
        }

        [Fact]
        public void AnExpiredTokenIsRefusedUntilRefreshed()
        {
            using var harness = new AppHarness();
            harness.Start();
            UserLoginInfo login;
            Server.AccountCalls.TokenLifetime = TimeSpan.Zero;
            try
            {
                login = AppHarness.Run(TorbetroServices.LoginAsync(Email, Password, App.ApplicationId));
            }
            finally
            {
                Server.AccountCalls.TokenLifetime = TimeSpan.FromHours(1);
            }

            Assert.Throws<HttpRequestException>(() => AppHarness.Run(TorbetroServices.GetUserInfoAsync(login.AccessToken)));
            AppHarness.Run(LoggedUserSettings.SetLoginInfoAsync(login));

            string token = AppHarness.Run(DataManager.CheckIsAlreadyLogged());
            Assert.NotEqual(login.AccessToken, token);
            Assert.Equal(Email, AppHarness.Run(TorbetroServices.GetUserInfoAsync(token)).Email);
        }

        [Fact]
        public void RegistrationProfileAndPasswordRecovery()
        {
            using var harness = new AppHarness();
            harness.Start();
            const string email = "anna.bianchi@example.it";

            Assert.Equal(string.Empty, AppHarness.Run(TorbetroServices.RegisterAsync(email, "Password1", "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", null, null, App.ApplicationId, LoginKeys.RitiroIngombranti)));
            Assert.NotEmpty(AppHarness.Run(TorbetroServices.RegisterAsync(email, "Password1", "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", null, null, App.ApplicationId, LoginKeys.RitiroIngombranti)));

            // Recovery: an address without a profile is the 404 RecuperoPasswordViewModel tells apart; the code comes by mail.
            var unknown = Assert.Throws<HttpRequestException>(() => AppHarness.Run(TorbetroServices.InviaCodicePasswordAsync("nessuno@example.it")));
            Assert.Contains("404 (not found)", unknown.Message.ToLower());
            AppHarness.Run(TorbetroServices.InviaCodicePasswordAsync(email));
            AppHarness.Run(TorbetroServices.ResetPasswordAsync(Server.AccountCalls.ResetCodes[email], "Nuova1234"));
            Assert.Throws<LoginException>(() => AppHarness.Run(TorbetroServices.LoginAsync(email, "Password1", App.ApplicationId)));
            string token = AppHarness.Run(TorbetroServices.LoginAsync(email, "Nuova1234", App.ApplicationId)).AccessToken;

            // The recycling-centre profile needs the customer and contract codes.
            Assert.NotEmpty(AppHarness.Run(TorbetroServices.UpdateProfileAsync(email, "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", "", "", token, LoginKeys.PrenotazioneCDR)));
            Assert.Equal(string.Empty, AppHarness.Run(TorbetroServices.UpdateProfileAsync(email, "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", "C1", "K1", token, LoginKeys.PrenotazioneCDR)));
            Assert.Equal("K1", AppHarness.Run(TorbetroServices.GetUserInfoAsync(token)).CodiceContratto);

            AppHarness.Run(TorbetroServices.ChangePasswordAsync("Nuova1234", "Altra1234", token));
            AppHarness.Run(TorbetroServices.LoginAsync(email, "Altra1234", App.ApplicationId));
            AppHarness.Run(TorbetroServices.DeleteProfileAsync(token));
            Assert.Throws<LoginException>(() => AppHarness.Run(TorbetroServices.LoginAsync(email, "Altra1234", App.ApplicationId)));
        }

        [Fact]
        public void BulkyPickupIsBookedWithinTheLimits()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            string token = LogIn();
            Assert.Equal(string.Empty, AppHarness.Run(TorbetroServices.CanUserReserveAsync(1, false, token)));
            var config = AppHarness.Run(TorbetroServices.GetConfigurazioneRitiroASync(1, 101, 1013, false));

            List<int> tooMany = config.Prodotti.Take(config.LimiteProdotti + 1).Select(p => p.Id).ToList();
            Assert.Equal($"Ogni prenotazione può comprendere al massimo {config.LimiteProdotti} prodotti",
                AppHarness.Run(TorbetroServices.InviaPrenotazioneRitiroAsync("Mario Rossi", CodiceFiscale, "3331234567", 1, 101, 1013, "3", 0, tooMany, null, token)));
            Assert.Equal(string.Empty, AppHarness.Run(TorbetroServices.InviaPrenotazioneRitiroAsync("Mario Rossi", CodiceFiscale, "3331234567", 1, 101, 1013, "3", 0, new List<int> { 1, 2 }, "Citofono Rossi", token)));

            // The bookings page lists it among the active ones.
            var home = new HomePrenotazioniViewModel(app.MainPage.Navigation);
            AppHarness.Run(home.LoadData());
            var booking = Assert.Single(home.Prenotazioni);
            Assert.Equal("VIA ROMA 3", booking.Indirizzo);
            Assert.NotEmpty(AppHarness.Run(TorbetroServices.CanUserReserveAsync(1, false, token)));
        }

        [Fact]
        public void ARecyclingCentreSlotIsTakenUntilFullAndGivenBackOnRemoval()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            LoadArea();
            string token = LogIn();
            FasciaOraria slot = AppHarness.Run(TorbetroServices.GetAgendaCdrAsync(token, 1)).First().FasciaOraria.First();
            var prodotti = AppHarness.Run(TorbetroServices.GetProdottiCdrAsync(token, 1, 1, false)).Select(p => p.Id).Take(1).ToList();

            // As RiepilogoPrenotazioneCdrPage sends it.
            Task Book() => TorbetroServices.InviaPrenotazioneCdrAsync(1, slot.OraInizio.ToString("HH:mm:ss"), slot.OraFine.ToString("HH:mm:ss"), slot.OraInizio.ToString("yyyy-MM-dd"), prodotti, token);
            for (int i = 0; i < slot.PostiRimanenti; i++)
            {
                AppHarness.Run(Book());
            }

            Assert.Throws<HttpRequestException>(() => AppHarness.Run(Book()));

            // The user's bookings page lists them and removes one after asking.
            var home = new HomePrenotazioneCdrViewModel(app.MainPage.Navigation);
            AppHarness.Run(home.LoadData());
            Assert.Equal(slot.PostiRimanenti, home.PrenotazioniCdr.Count);
            home.RimuoviPrenotazioneCommand.Execute(home.PrenotazioniCdr[0].IdPrenotazione);
            harness.Screen.Settle();
            harness.Screen.Execute("answer OK");
            Assert.Equal(slot.PostiRimanenti - 1, home.PrenotazioniCdr.Count);
            Assert.Equal(1, AppHarness.Run(TorbetroServices.GetAgendaCdrAsync(token, 1)).First().FasciaOraria.First().PostiRimanenti);
        }

        [Fact]
        public void GardenWasteUserIsRecognisedAndSendsARequest()
        {
            using var harness = new AppHarness();
            App app = harness.Start();

            var page = new AttivazioneUtenzaViewModel(app.MainPage.Navigation) { NumeroCellulare = "3330000000", CodiceFiscale = CodiceFiscale };
            page.AttivaUtenzaCommand.Execute(null);
            harness.Screen.Settle();
            Assert.Contains("Verificare che i dati inseriti siano corretti", harness.Screen.Render());
            harness.Screen.Execute("answer OK");
            page.NumeroCellulare = "3331234567";
            page.AttivaUtenzaCommand.Execute(null);
            harness.Screen.Settle();
            Assert.Contains("zona 2", page.DescrizioneRitiro);
            var utenza = page.Biomasse;
            Assert.True(utenza.CanSendNewRequest);

            var updated = AppHarness.Run(TorbetroServices.SendBiomasseRequest(utenza.IdUtente, 2, null, 3, App.ApplicationId));
            Assert.False(updated.CanSendNewRequest);
            Assert.Equal(3, Assert.Single(updated.Richieste).NumeroSacchi);
        }

        [Fact]
        public void SmartBinCardIsActivatedWithItsCertificateDeliveriesAndBins()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            LoadArea();

            // As the add-card page activates it: an unknown number is refused with the server's reason.
            var page = new AggiungiCartaVirtualeViewModel(app.MainPage.Navigation) { NumeroCarta = "88999999999999", CodiceFiscale = CodiceFiscale };
            bool? added = null;
            page.OnClose += result => added = (bool)result;
            page.AttivaCartaCommand.Execute(null);
            harness.Screen.Settle();
            Assert.Contains("Carta non trovata", harness.Screen.Render());
            harness.Screen.Execute("answer OK");
            Assert.Null(added);
            page.NumeroCarta = "88000000000017";
            page.AttivaCartaCommand.Execute(null);
            harness.Screen.Settle();
            Assert.True(added);
            var card = Assert.Single(AppHarness.Run(TorbetroServices.GetListVirtualCards(App.ApplicationId)));
            Assert.Equal(1, card.Stato);

            CertificateManager.SaveCertificate(AppHarness.Run(TorbetroServices.GetNfcCertificate(App.ApplicationId, card.NumeroCarta)));
            Assert.True(Settings.Current.CertificateExpireDate > DateTime.Now.AddDays(1));
            Assert.Null(AppHarness.Run(TorbetroServices.GetNfcCertificate(App.ApplicationId, "88000000000025")));

            var deliveries = AppHarness.Run(TorbetroServices.GetListConferimenti(card.NumeroCarta, CodiceFiscale, new DateTime(2026, 1, 1), new DateTime(2026, 12, 31)));
            Assert.Equal(80, deliveries.Sum(d => d.VolumeConferimento));
            Assert.Equal("tessera_virtuale", deliveries[0].Icona);

            var bins = AppHarness.Run(TorbetroServices.GetListCassonettiSmartyAsync(1, 45.4071, 11.8779, "Piazza San Marco", 1000));
            Assert.Equal(3, bins.Count);
            Assert.Equal("Smarty Piazza San Marco", bins[0].Nome);
        }

        [Fact]
        public void TheVoiceAssistantLinkIsRecordedFromTheAppLink()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            Assert.False(AppHarness.Run(TorbetroServices.GetIsLinkedAsync(App.ApplicationId)));

            app.AlexaToken = "amazon-code";
            app.SendOnAppLinkRequestReceived(new Uri("https://www.sortingguide.example/auth?code=app-code"));
            harness.Screen.Settle();

            Assert.Contains("Link effettuato con successo", harness.Screen.Render());
            Assert.True(AppHarness.Run(TorbetroServices.GetIsLinkedAsync(App.ApplicationId)));
        }
    }
}
