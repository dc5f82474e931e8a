/*
 * Thin async wrappers over the service, each making one PostAsync call. Each one builds a request
 * body, either a named request type or an anonymous object, and passes its own name through
 * nameof, so renaming a method changes what PostAsync receives. Only two methods handle errors
 * themselves: LoginAsync turns 400 and 401 into LoginException, and GetNfcCertificate turns a
 * not-found answer into null. Every other failure reaches the caller as PostAsync raises it.
 * Registration and pickup booking answer with a string that is empty on success.
 */
namespace IlRifiutologo.Net
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Accounts, pickup and recycling-centre bookings, garden waste, smart-bin cards and the
    /// voice-assistant link. Calls that take a token send it as the bearer token.
    /// </summary>
    public static partial class TorbetroServices
    {
        /// <summary>
        /// OAuth password grant. No client id or secret exists for this app, so none is sent.
        /// Refused credentials throw LoginException; ExpireDate is set from ExpiresIn, because
        /// callers store the result as it is and DataManager.CheckIsAlreadyLogged reads it.
        /// </summary>
        public static async Task<UserLoginInfo> LoginAsync(string username, string password, string applicationId)
        {
            UserLoginInfo info;
            try
            {
                // GrantType "password" marks the password grant; RefreshTokenAsync below sends
                // "refresh_token" and gets the same result type.
                info = await PostAsync<UserLoginInfo>(nameof(LoginAsync), new LoginRequest { Username = username, Password = password, ApplicationId = applicationId, GrantType = "password" });
            }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized || ex.StatusCode == HttpStatusCode.BadRequest)
            {
                // Only 401 and 400 become LoginException, with the original kept as inner
                // exception; a server error or a network failure passes through unchanged, which
                // lets callers tell refused credentials from an outage.
                throw new LoginException(ex.Message, ex);
            }

            // Example: ExpiresIn 3600 at 10:00 local time gives an ExpireDate of 11:00; the time
            // is local, so checks against it must use DateTime.Now as well.
            info.ExpireDate = DateTime.Now + TimeSpan.FromSeconds(info.ExpiresIn);
            return info;
        }

        public static Task<UserLoginInfo> RefreshTokenAsync(string refreshToken)
        {
            // Unlike LoginAsync, this leaves ExpireDate as the decoded answer has it; a caller
            // that stores the result sets it from ExpiresIn itself.
            return PostAsync<UserLoginInfo>(nameof(RefreshTokenAsync), new RefreshTokenRequest { RefreshToken = refreshToken, GrantType = "refresh_token" });
        }

        public static Task<UserInfo> GetUserInfoAsync(string accessToken)
        {
            // The body is empty: the token alone says whose data comes back.
            return PostAsync<UserInfo>(nameof(GetUserInfoAsync), new { }, accessToken);
        }

        /// <summary>
        /// Returns the server's error text, empty on success.
        /// </summary>
        public static Task<string> RegisterAsync(string email, string password, string nominativo, string codiceFiscale, string cellulare, string codiceCliente, string codiceContratto, string applicationId, string tipoRegistrazione)
        {
            // The email fills both UserName and Email, so the account's user name is its email.
            return PostAsync<string>(nameof(RegisterAsync), new RegistrationRequest
            {
                UserName = email,
                Password = password,
                Email = email,
                Nominativo = nominativo,
                CodiceFiscale = codiceFiscale,
                Cellulare = cellulare,
                CodiceCliente = codiceCliente,
                CodiceContratto = codiceContratto,
                ApplicationId = applicationId,
                TipoRegistrazione = tipoRegistrazione,
            });
        }

        public static Task<string> UpdateProfileAsync(string email, string nominativo, string codiceFiscale, string cellulare, string codiceCliente, string codiceContratto, string token, string tipoProfilo)
        {
            // The token says whose profile changes; the body carries only the new values.
            return PostAsync<string>(nameof(UpdateProfileAsync), new { Email = email, Nominativo = nominativo, CodiceFiscale = codiceFiscale, Cellulare = cellulare, CodiceCliente = codiceCliente, CodiceContratto = codiceContratto, TipoProfilo = tipoProfilo }, token);
        }

        public static Task DeleteProfileAsync(string token)
        {
            // The token alone identifies the account to delete; an empty object still goes as the
            // body.
            return PostAsync(nameof(DeleteProfileAsync), new { }, token);
        }

        public static Task ChangePasswordAsync(string oldPassword, string newPassword, string token)
        {
            // The old password is sent as well as the token.
            return PostAsync(nameof(ChangePasswordAsync), new ChangePasswordRequest { OldPassword = oldPassword, NewPassword = newPassword }, token);
        }

        /// <summary>
        /// An address without a profile is a 404, whose message RecuperoPasswordViewModel reads.
        /// </summary>
        public static Task InviaCodicePasswordAsync(string email)
        {
            // Sent without a token: only the email identifies the account.
            return PostAsync(nameof(InviaCodicePasswordAsync), new InviaCodicePasswordRequest { Email = email });
        }

        public static Task ResetPasswordAsync(string code, string password)
        {
            // The code from the InviaCodicePasswordAsync step takes the place of a token.
            return PostAsync(nameof(ResetPasswordAsync), new CambiaPasswordRequest { Code = code, Password = password });
        }

        /// <summary>
        /// The reason the user may not book, empty when he may.
        /// </summary>
        public static Task<string> CanUserReserveAsync(int idComune, bool isSfalci, string token)
        {
            // Sends the same cuttings flag as the booking itself, which
            // InviaPrenotazioneRitiroAsync carries as an int.
            return PostAsync<string>(nameof(CanUserReserveAsync), new { IdComune = idComune, IsSfalci = isSfalci }, token);
        }

        public static Task<ConfigurazionePrenotazioneRitiro> GetConfigurazioneRitiroASync(int idComune, int idIndirizzo, int? idCivico, bool isSfalci)
        {
            // Sent without a token: the configuration depends only on area, street, optional house
            // number and the cuttings flag.
            return PostAsync<ConfigurazionePrenotazioneRitiro>(nameof(GetConfigurazioneRitiroASync), new { IdComune = idComune, IdIndirizzo = idIndirizzo, IdCivico = idCivico, IsSfalci = isSfalci });
        }

        /// <summary>
        /// Returns the server's reason for refusing the booking, empty when it is stored.
        /// </summary>
        public static Task<string> InviaPrenotazioneRitiroAsync(string nominativo, string codiceFiscale, string telefono, int idComune, int idIndirizzo, int? idCivico, string civico, int isSfalci, List<int> idProdotti, string note, string token)
        {
            // Here isSfalci is an int, while the other booking calls take a bool; the request type
            // decides how it is serialized. The house number goes both as an optional id and as
            // text.
            return PostAsync<string>(nameof(InviaPrenotazioneRitiroAsync), new PrenotazioneRitiroRequest
            {
                Nominativo = nominativo,
                CodiceFiscale = codiceFiscale,
                Telefono = telefono,
                IsSfalci = isSfalci,
                IdComune = idComune,
                IdIndirizzo = idIndirizzo,
                IdCivico = idCivico,
                Civico = civico,
                IdProdotti = idProdotti,
                Note = note,
            }, token);
        }

        public static Task<List<Prenotazione>> GetListaPrenotazioniAsync(string token)
        {
            return PostAsync<List<Prenotazione>>(nameof(GetListaPrenotazioniAsync), new { }, token);
        }

        public static Task<List<AgendaCdr>> GetAgendaCdrAsync(string token, int idCdr)
        {
            return PostAsync<List<AgendaCdr>>(nameof(GetAgendaCdrAsync), new { IdCdr = idCdr }, token);
        }

        public static Task<List<ProdottoCdr>> GetProdottiCdrAsync(string token, int idCdr, int idComune, bool isBusiness)
        {
            return PostAsync<List<ProdottoCdr>>(nameof(GetProdottiCdrAsync), new { IdCdr = idCdr, IdComune = idComune, IsBusiness = isBusiness }, token);
        }

        /// <summary>
        /// A slot with no places left is refused (409 Conflict).
        /// </summary>
        public static Task InviaPrenotazioneCdrAsync(int idCdr, string oraInizio, string oraFine, string data, List<int> idProdotti, string token)
        {
            // Date and times go as strings in the format the caller builds; nothing here checks
            // them.
            return PostAsync(nameof(InviaPrenotazioneCdrAsync), new PrenotazioneCdrRequest { IdCdr = idCdr, OraInizio = oraInizio, OraFine = oraFine, Data = data, IdProdotti = idProdotti }, token);
        }

        public static Task<List<PrenotazioneCdr>> GetListaPrenotazioniCdrAsync(string token)
        {
            return PostAsync<List<PrenotazioneCdr>>(nameof(GetListaPrenotazioniCdrAsync), new { }, token);
        }

        public static Task RimuoviPrenotazioneCdrAsync(int idPrenotazione, string token)
        {
            return PostAsync(nameof(RimuoviPrenotazioneCdrAsync), new RimozionePrenotazioneCdrRequest { IdPrenotazione = idPrenotazione }, token);
        }

        /// <summary>
        /// Null when the phone number and tax code belong to no user of the service.
        /// </summary>
        public static Task<BiomasseResponse> ActivateUtenzaBiomasse(string telefono, string codiceFiscale)
        {
            return PostAsync<BiomasseResponse>(nameof(ActivateUtenzaBiomasse), new ActivateUserRequest { Telefono = telefono, CodiceFiscale = codiceFiscale });
        }

        public static Task<BiomasseResponse> SendBiomasseRequest(string idUtente, int? numeroBidoni, int? numeroFascine, int? numeroSacchi, string applicationId)
        {
            // The three counts are nullable, so a quantity that is not requested can go as null
            // rather than 0.
            return PostAsync<BiomasseResponse>(nameof(SendBiomasseRequest), new BiomasseSendRequestRequest { IdUtente = idUtente, NumeroBidoni = numeroBidoni, NumeroFascine = numeroFascine, NumeroSacchi = numeroSacchi, ApplicationId = applicationId });
        }

        public static Task<List<VirtualCard>> GetListVirtualCards(string applicationId)
        {
            return PostAsync<List<VirtualCard>>(nameof(GetListVirtualCards), new { ApplicationId = applicationId });
        }

        public static Task<ActivateCardResponse> ActivateNfcVirtualCard(string applicationId, string cardNumber, string codiceFiscale, string description)
        {
            return PostAsync<ActivateCardResponse>(nameof(ActivateNfcVirtualCard), new ActivateCardRequest { ApplicationId = applicationId, DeviceId = applicationId, CardNumber = cardNumber, CodiceFiscale = codiceFiscale, Description = description });
        }

        /// <summary>
        /// The card's certificate (first 7 bytes: its expiry), null when the card is not active on
        /// this installation.
        /// </summary>
        public static async Task<byte[]> GetNfcCertificate(string applicationId, string cardNumber)
        {
            try
            {
                return await PostAsync<byte[]>(nameof(GetNfcCertificate), new { ApplicationId = applicationId, CardNumber = cardNumber });
            }
            catch (HttpRequestException ex) when (IsNotFound(ex))
            {
                // Only a not-found answer means the card is inactive; any other failure still
                // throws, so callers can tell an offline device from an inactive card.
                return null;
            }
        }

        public static Task<byte[]> GetNfcDeviceIdPadded(string applicationId)
        {
            return PostAsync<byte[]>(nameof(GetNfcDeviceIdPadded), new { ApplicationId = applicationId });
        }

        public static Task LogCardEventAsync(string message, DateTime dataOra, string cardNumber, string idSessione, int tipo, string applicationId, string deviceOs, string versioneApp, string nomeDevice, string versioneSistemaOperativo)
        {
            // Sent without a token and keyed by application id, so card events can be logged with
            // no one logged in.
            return PostAsync(nameof(LogCardEventAsync), new LogCardEventRequest
            {
                Message = message,
                DataOra = dataOra,
                CardNumber = cardNumber,
                IdSessione = idSessione,
                Tipo = tipo,
                ApplicationId = applicationId,
                DeviceOS = deviceOs,
                VersioneApp = versioneApp,
                NomeDevice = nomeDevice,
                VersioneSistemaOperativo = versioneSistemaOperativo,
            });
        }

        public static Task<IList<ConferimentoCassonettoNfc>> GetListConferimenti(string numeroCarta, string codiceFiscale, DateTime dataInizio, DateTime dataFine)
        {
            return PostAsync<IList<ConferimentoCassonettoNfc>>(nameof(GetListConferimenti), new { NumeroCarta = numeroCarta, CodiceFiscale = codiceFiscale, DataInizio = dataInizio, DataFine = dataFine });
        }

        public static Task<IList<ConferimentoCassonettoNfc>> GetListConferimentiFromAllServices(string numeroCarta, string codiceFiscale, DateTime dataInizio, DateTime dataFine)
        {
            // Same body as GetListConferimenti; only the name passed to PostAsync differs.
            return PostAsync<IList<ConferimentoCassonettoNfc>>(nameof(GetListConferimentiFromAllServices), new { NumeroCarta = numeroCarta, CodiceFiscale = codiceFiscale, DataInizio = dataInizio, DataFine = dataFine });
        }

        public static Task<List<BatteriaCassonettiSmarty>> GetListCassonettiSmartyAsync(int idComune, double latitude, double longitude, string indirizzo, int raggioMetri)
        {
            return PostAsync<List<BatteriaCassonettiSmarty>>(nameof(GetListCassonettiSmartyAsync), new { IdComune = idComune, Latitude = latitude, Longitude = longitude, Indirizzo = indirizzo, RaggioMetri = raggioMetri });
        }

        public static Task<bool> GetIsLinkedAsync(string applicationId)
        {
            // The answer is decoded straight into a bool.
            return PostAsync<bool>(nameof(GetIsLinkedAsync), new LinkToAppRequest { ApplicationId = applicationId });
        }

        public static Task LinkAccount(string applicationId)
        {
            // Posts the same LinkToAppRequest as GetIsLinkedAsync under its own name and returns
            // no value.
            return PostAsync(nameof(LinkAccount), new LinkToAppRequest { ApplicationId = applicationId });
        }
    }
}
