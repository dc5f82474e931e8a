using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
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

        static async Task<string> LogIn()
        {
            await LoggedUserSettings.SetLoginInfoAsync(await TorbetroServices.LoginAsync(Email, Password, App.ApplicationId));
            return await DataManager.CheckIsAlreadyLogged();
        }

        [Fact]
        public async Task LoginKeepsTheSessionAndAWrongPasswordIsRefused()
        {
            using var harness = new AppHarness();
            harness.Start();

            await Assert.ThrowsAsync<LoginException>(() => TorbetroServices.LoginAsync(Email, "sbagliata", App.ApplicationId));
            Assert.NotNull(await LogIn());
            Assert.Equal("Mario Rossi", DataManager.LoginUserInfo.Nominativo);
        }

        [Fact]
        public async Task AnExpiredTokenIsRefusedUntilRefreshed()
        {
            using var harness = new AppHarness();
            harness.Start();
            UserLoginInfo login;
            Server.AccountCalls.TokenLifetime = TimeSpan.Zero;
            try
            {
                login = await TorbetroServices.LoginAsync(Email, Password, App.ApplicationId);
            }
            finally
            {
                Server.AccountCalls.TokenLifetime = TimeSpan.FromHours(1);
            }

            await Assert.ThrowsAsync<HttpRequestException>(() => TorbetroServices.GetUserInfoAsync(login.AccessToken));
            await LoggedUserSettings.SetLoginInfoAsync(login);

            string token = await DataManager.CheckIsAlreadyLogged();
            Assert.NotEqual(login.AccessToken, token);
            Assert.Equal(Email, (await TorbetroServices.GetUserInfoAsync(token)).Email);
        }

        [Fact]
        public async Task RegistrationProfileAndPasswordRecovery()
        {
            using var harness = new AppHarness();
            harness.Start();
            const string email = "anna.bianchi@example.it";

            Assert.Equal(string.Empty, await TorbetroServices.RegisterAsync(email, "Password1", "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", null, null, App.ApplicationId, LoginKeys.RitiroIngombranti));
            Assert.NotEmpty(await TorbetroServices.RegisterAsync(email, "Password1", "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", null, null, App.ApplicationId, LoginKeys.RitiroIngombranti));

            // Recovery: an address without a profile is the 404 RecuperoPasswordViewModel tells apart; the code comes by mail.
            var unknown = await Assert.ThrowsAsync<HttpRequestException>(() => TorbetroServices.InviaCodicePasswordAsync("nessuno@example.it"));
            Assert.Contains("404 (not found)", unknown.Message.ToLower());
            await TorbetroServices.InviaCodicePasswordAsync(email);
            await TorbetroServices.ResetPasswordAsync(Server.AccountCalls.ResetCodes[email], "Nuova1234");
            await Assert.ThrowsAsync<LoginException>(() => TorbetroServices.LoginAsync(email, "Password1", App.ApplicationId));
            string token = (await TorbetroServices.LoginAsync(email, "Nuova1234", App.ApplicationId)).AccessToken;

            // The recycling-centre profile needs the customer and contract codes.
            Assert.NotEmpty(await TorbetroServices.UpdateProfileAsync(email, "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", "", "", token, LoginKeys.PrenotazioneCDR));
            Assert.Equal(string.Empty, await TorbetroServices.UpdateProfileAsync(email, "Anna Bianchi", "BNCNNA80A41L736X", "3330001111", "C1", "K1", token, LoginKeys.PrenotazioneCDR));
            Assert.Equal("K1", (await TorbetroServices.GetUserInfoAsync(token)).CodiceContratto);

            await TorbetroServices.ChangePasswordAsync("Nuova1234", "Altra1234", token);
            await TorbetroServices.LoginAsync(email, "Altra1234", App.ApplicationId);
            await TorbetroServices.DeleteProfileAsync(token);
            await Assert.ThrowsAsync<LoginException>(() => TorbetroServices.LoginAsync(email, "Altra1234", App.ApplicationId));
        }

        [Fact]
        public async Task BulkyPickupIsBookedWithinTheLimits()
        {
            using var harness = new AppHarness();
            harness.Start();
            string token = await LogIn();
            Assert.Equal(string.Empty, await TorbetroServices.CanUserReserveAsync(1, false, token));
            var config = await TorbetroServices.GetConfigurazioneRitiroASync(1, 101, 1013, false);

            List<int> tooMany = config.Prodotti.Take(config.LimiteProdotti + 1).Select(p => p.Id).ToList();
            Assert.Equal($"Ogni prenotazione può comprendere al massimo {config.LimiteProdotti} prodotti",
                await TorbetroServices.InviaPrenotazioneRitiroAsync("Mario Rossi", CodiceFiscale, "3331234567", 1, 101, 1013, "3", 0, tooMany, null, token));
            Assert.Equal(string.Empty, await TorbetroServices.InviaPrenotazioneRitiroAsync("Mario Rossi", CodiceFiscale, "3331234567", 1, 101, 1013, "3", 0, new List<int> { 1, 2 }, "Citofono Rossi", token));

            var booking = Assert.Single(await TorbetroServices.GetListaPrenotazioniAsync(token));
            Assert.True(booking.Stato < 3);
            Assert.Equal("VIA ROMA 3", booking.Indirizzo);
            Assert.NotEmpty(await TorbetroServices.CanUserReserveAsync(1, false, token));
        }

        [Fact]
        public async Task ARecyclingCentreSlotIsTakenUntilFullAndGivenBackOnRemoval()
        {
            using var harness = new AppHarness();
            harness.Start();
            string token = await LogIn();
            FasciaOraria slot = (await TorbetroServices.GetAgendaCdrAsync(token, 1)).First().FasciaOraria.First();
            var prodotti = (await TorbetroServices.GetProdottiCdrAsync(token, 1, 1, false)).Select(p => p.Id).Take(1).ToList();

            // As RiepilogoPrenotazioneCdrPage sends it.
            Task Book() => TorbetroServices.InviaPrenotazioneCdrAsync(1, slot.OraInizio.ToString("HH:mm:ss"), slot.OraFine.ToString("HH:mm:ss"), slot.OraInizio.ToString("yyyy-MM-dd"), prodotti, token);
            for (int i = 0; i < slot.PostiRimanenti; i++)
            {
                await Book();
            }

            await Assert.ThrowsAsync<HttpRequestException>(Book);
            var bookings = await TorbetroServices.GetListaPrenotazioniCdrAsync(token);
            Assert.Equal(slot.PostiRimanenti, bookings.Count);

            await TorbetroServices.RimuoviPrenotazioneCdrAsync(bookings[0].IdPrenotazione, token);
            Assert.Equal(1, (await TorbetroServices.GetAgendaCdrAsync(token, 1)).First().FasciaOraria.First().PostiRimanenti);
        }

        [Fact]
        public async Task GardenWasteUserIsRecognisedAndSendsARequest()
        {
            using var harness = new AppHarness();
            harness.Start();

            Assert.Null(await TorbetroServices.ActivateUtenzaBiomasse("3330000000", CodiceFiscale));
            var utenza = await TorbetroServices.ActivateUtenzaBiomasse("3331234567", CodiceFiscale);
            Assert.Equal("2", utenza.ZonaRitiro);
            Assert.True(utenza.CanSendNewRequest);

            var updated = await TorbetroServices.SendBiomasseRequest(utenza.IdUtente, 2, null, 3, App.ApplicationId);
            Assert.False(updated.CanSendNewRequest);
            Assert.Equal(3, Assert.Single(updated.Richieste).NumeroSacchi);
        }

        [Fact]
        public async Task SmartBinCardIsActivatedWithItsCertificateDeliveriesAndBins()
        {
            using var harness = new AppHarness();
            harness.Start();

            var unknown = await TorbetroServices.ActivateNfcVirtualCard(App.ApplicationId, "88999999999999", CodiceFiscale, "Carta");
            Assert.False(unknown.Success);
            Assert.False(string.IsNullOrEmpty(unknown.Message));
            Assert.True((await TorbetroServices.ActivateNfcVirtualCard(App.ApplicationId, "88000000000017", CodiceFiscale, "Carta di casa")).Success);
            var card = Assert.Single(await TorbetroServices.GetListVirtualCards(App.ApplicationId));
            Assert.Equal(1, card.Stato);

            CertificateManager.SaveCertificate(await TorbetroServices.GetNfcCertificate(App.ApplicationId, card.NumeroCarta));
            Assert.True(Settings.Current.CertificateExpireDate > DateTime.Now.AddDays(1));
            Assert.Null(await TorbetroServices.GetNfcCertificate(App.ApplicationId, "88000000000025"));

            var deliveries = await TorbetroServices.GetListConferimenti(card.NumeroCarta, CodiceFiscale, new DateTime(2026, 1, 1), new DateTime(2026, 12, 31));
            Assert.Equal(80, deliveries.Sum(d => d.VolumeConferimento));
            Assert.Equal("tessera_virtuale", deliveries[0].Icona);

            var bins = await TorbetroServices.GetListCassonettiSmartyAsync(1, 45.4071, 11.8779, "Piazza San Marco", 1000);
            Assert.Equal(3, bins.Count);
            Assert.Equal("Smarty Piazza San Marco", bins[0].Nome);
        }

        [Fact]
        public async Task TheVoiceAssistantLinkIsRecordedFromTheAppLink()
        {
            using var harness = new AppHarness();
            App app = harness.Start();
            Assert.False(await TorbetroServices.GetIsLinkedAsync(App.ApplicationId));

            app.AlexaToken = "amazon-code";
            app.SendOnAppLinkRequestReceived(new Uri("https://www.sortingguide.example/auth?code=app-code"));
            harness.Screen.Settle();

            Assert.Contains("Link effettuato con successo", harness.Screen.Render());
            Assert.True(await TorbetroServices.GetIsLinkedAsync(App.ApplicationId));
        }
    }
}
