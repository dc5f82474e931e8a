/*
 * Wraps each back-end operation as a static call that POSTs one JSON body and turns the answer
 * into the caller's type. Every public method goes through PostAsync, which builds the URL from
 * BaseUrl and the operation name and checks the status. The typed overload turns an empty body
 * into default(T). GetOrNullAsync and the try/catch methods turn selected HTTP statuses into null
 * or into the app's own exceptions; any other failure reaches the caller as HttpRequestException.
 * The endpoint name is always nameof of the public method, so renaming a method changes the URL it
 * posts to.
 */
namespace IlRifiutologo.Net
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// Client of the app's back end. Every call is a POST of one JSON object to
    /// {RIFIUTOLOGO_API_URL}/{method name}, answered with the JSON of the type the callers use.
    /// </summary>
    public static partial class TorbetroServices
    {
        /// <summary>
        /// One client is shared by all calls and never disposed, so it reuses connections. Per-call
        /// data such as the bearer token goes on each request message, not on the client's default
        /// headers, so concurrent calls with different tokens don't mix.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// The one setting that points the app at its back end.
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                // The variable is read again on every access, so each request uses its current
                // value.
                string url = Environment.GetEnvironmentVariable("RIFIUTOLOGO_API_URL");
                if (string.IsNullOrEmpty(url))
                {
                    throw new InvalidOperationException("RIFIUTOLOGO_API_URL is not set");
                }

                // Trailing slashes are removed so that the join in PostAsync has exactly one
                // separator: "base/" becomes "base", and GetComuni then posts to "base/GetComuni".
                return url.TrimEnd('/');
            }
        }

        /// <summary>
        /// Posts the request; a status other than success throws the HttpRequestException of
        /// EnsureSuccessStatusCode, whose message carries the status, e.g. "404 (Not Found)".
        /// </summary>
        private static async Task<string> PostAsync(string method, object request, string token = null)
        {
            using (var message = new HttpRequestMessage(HttpMethod.Post, $"{BaseUrl}/{method}"))
            {
                // Newtonsoft writes anonymous and request objects with their property names as the
                // JSON keys, and null properties are written as null, not left out.
                message.Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                // No token, or an empty one, sends the request with no Authorization header.
                if (!string.IsNullOrEmpty(token))
                {
                    message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }

                using (var response = await Client.SendAsync(message))
                {
                    // The body is read before the status check; on a failing status it is
                    // discarded, and only the status reaches the caller through the exception.
                    string body = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                    return body;
                }
            }
        }

        private static async Task<T> PostAsync<T>(string method, object request, string token = null)
        {
            string body = await PostAsync(method, request, token);
            // An empty or whitespace body gives default(T): null for reference types, and false
            // for bool. SendWrongArticleReport therefore reads an empty answer as a failed report.
            return string.IsNullOrWhiteSpace(body) ? default(T) : JsonConvert.DeserializeObject<T>(body);
        }

        private static bool IsNotFound(HttpRequestException ex)
        {
            // StatusCode is null when no response arrived, for example on a network failure. That
            // compares unequal to NotFound, so such errors are not treated as 404 and propagate.
            return ex.StatusCode == HttpStatusCode.NotFound;
        }

        /// <summary>
        /// Only a 404 becomes null; every other failing status still throws. The class constraint
        /// is what lets null be returned.
        /// </summary>
        private static async Task<T> GetOrNullAsync<T>(string method, object request) where T : class
        {
            try
            {
                return await PostAsync<T>(method, request);
            }
            catch (HttpRequestException ex) when (IsNotFound(ex))
            {
                return null;
            }
        }

        public static Task<UpdateAvailableResponse> IsUpdateAvailable(string platform, string build)
        {
            return PostAsync<UpdateAvailableResponse>(nameof(IsUpdateAvailable), new { Platform = platform, Build = build });
        }

        /// <summary>
        /// The area's data and the lookups. GetDataRequest has no field for the business category,
        /// so it is not sent. An area the server doesn't know throws NotFoundException.
        /// </summary>
        public static async Task<GetDataResponse> GetUserData(int idComune, int idIndirizzo, int? idCivico, int? idCategoriaAzienda, bool isBusiness, DateTime lastSync)
        {
            try
            {
                // The address id is sent as IdZona and lastSync as DataUltimoAggiornamento; these
                // are the request type's names for them.
                return await PostAsync<GetDataResponse>(nameof(GetUserData), new GetDataRequest { IdComune = idComune, IdZona = idIndirizzo, IdCivico = idCivico, IsBusiness = isBusiness, DataUltimoAggiornamento = lastSync });
            }
            catch (HttpRequestException ex) when (IsNotFound(ex))
            {
                // The HttpRequestException is kept as the inner exception, so the 404 status stays
                // available to the caller.
                throw new NotFoundException("Comune, indirizzo o civico non trovati", ex);
            }
        }

        public static Task<List<Comune>> GetComuni()
        {
            // Passes null, which is serialized as TipoServizio: null, the same as asking for all
            // municipalities.
            return GetComuni(null);
        }

        /// <summary>
        /// tipoServizio: a TipoServizioComune value, or null for all municipalities.
        /// </summary>
        public static Task<List<Comune>> GetComuni(string tipoServizio)
        {
            return PostAsync<List<Comune>>(nameof(GetComuni), new { TipoServizio = tipoServizio });
        }

        public static async Task<List<Address>> GetIndirizzi(int idComune)
        {
            var response = await PostAsync<GetIndirizziResponse>(nameof(GetIndirizzi), new GetIndirizziRequest { IdComune = idComune });
            // A null response, or one without Indirizzi, yields null rather than an empty list, so
            // callers must check for null.
            return response?.Indirizzi?.ToList();
        }

        public static Task<List<HouseNumber>> GetCivici(int idIndirizzo)
        {
            return PostAsync<List<HouseNumber>>(nameof(GetCivici), new { IdIndirizzo = idIndirizzo });
        }

        public static Task<List<CategoriaAzienda>> GetCategorieAziende(int idIndirizzo, int? idCivico)
        {
            return PostAsync<List<CategoriaAzienda>>(nameof(GetCategorieAziende), new { IdIndirizzo = idIndirizzo, IdCivico = idCivico });
        }

        public static Task RegisterToPush(string applicationId, string deviceToken, string platform, string appVersion, string deviceModel, string osVersion,
            int? idComune = null, int? idIndirizzo = null, int? idCivico = null, bool isAzienda = false, int? idAzienda = null, int? idCategoriaAzienda = null)
        {
            // The optional ids default to null and isAzienda to false, and these are sent as such;
            // the answer body, if any, is ignored.
            return PostAsync(nameof(RegisterToPush), new
            {
                ApplicationId = applicationId, DeviceToken = deviceToken, Platform = platform, AppVersion = appVersion, DeviceModel = deviceModel, OsVersion = osVersion,
                IdComune = idComune, IdIndirizzo = idIndirizzo, IdCivico = idCivico, IsAzienda = isAzienda, IdAzienda = idAzienda, IdCategoriaAzienda = idCategoriaAzienda,
            });
        }

        public static Task UnregisterFromPush(string applicationId)
        {
            return PostAsync(nameof(UnregisterFromPush), new { ApplicationId = applicationId });
        }

        public static Task SubscribePushNotifications(string applicationId, int idComune, int idIndirizzo, int? idCivico, int? idCategoriaAzienda, bool isBusiness, int numeroOrePrimaDaSegnalare)
        {
            // The installation id is sent both as ApplicationId and as DeviceId.
            return PostAsync(nameof(SubscribePushNotifications), new SubscribeAlertRequest
            {
                ApplicationId = applicationId, DeviceId = applicationId, IdComune = idComune, IdIndirizzo = idIndirizzo, IdCivico = idCivico,
                IdCategoriaAzienda = idCategoriaAzienda, IsBusiness = isBusiness, NumeroOrePrimaDaSegnalare = numeroOrePrimaDaSegnalare,
            });
        }

        public static Task UnsubscribePushNotifications(string applicationId)
        {
            // Unsubscribing sends the same id twice, matching SubscribePushNotifications, so the
            // server can find that subscription.
            return PostAsync(nameof(UnsubscribePushNotifications), new UnsubscribeAlertRequest { ApplicationId = applicationId, DeviceId = applicationId });
        }

        /// <summary>
        /// The collection days of the next two weeks from dataInizio (null: today).
        /// </summary>
        public static Task<List<GiornataPap>> GetCalendarioPap(int idComune, int idIndirizzo, int? idCivico, int? idCategoriaAzienda, bool isAzienda, DateTime? dataInizio)
        {
            return PostAsync<List<GiornataPap>>(nameof(GetCalendarioPap), new
            {
                IdComune = idComune, IdIndirizzo = idIndirizzo, IdCivico = idCivico, IdCategoriaAzienda = idCategoriaAzienda, IsAzienda = isAzienda, DataInizio = dataInizio,
            });
        }

        /// <summary>
        /// The area's notices and the installation's own reports (Segnalazione = true).
        /// </summary>
        public static Task<List<Alert>> GetAlerts(string applicationId, int idComune, int idIndirizzo, bool isAzienda, int idAzienda, int? idCategoriaAzienda, int? idCivico)
        {
            return PostAsync<List<Alert>>(nameof(GetAlerts), new
            {
                ApplicationId = applicationId, IdComune = idComune, IdIndirizzo = idIndirizzo, IsAzienda = isAzienda, IdAzienda = idAzienda, IdCategoriaAzienda = idCategoriaAzienda, IdCivico = idCivico,
            });
        }

        public static Task<Alert> GetAlertASync(string idAlert)
        {
            // An unknown alert id answers 404 and gives null here, not an exception.
            return GetOrNullAsync<Alert>(nameof(GetAlertASync), new { IdAlert = idAlert });
        }

        /// <summary>
        /// The server answers 404 for an unknown barcode and 422 for a product that can't be told
        /// from its barcode; both reach the caller as BarcodeErrorException.
        /// </summary>
        public static async Task<Articolo> GetProduct(string barcode, int idComune, int idIndirizzo, int? idCivico, bool isAzienda, string devicePlatform, string osVersion, string applicationId, string deviceId)
        {
            try
            {
                return await PostAsync<Articolo>(nameof(GetProduct), new
                {
                    Barcode = barcode, IdComune = idComune, IdIndirizzo = idIndirizzo, IdCivico = idCivico, IsAzienda = isAzienda,
                    DevicePlatform = devicePlatform, OsVersion = osVersion, ApplicationId = applicationId, DeviceId = deviceId,
                });
            }
            catch (HttpRequestException ex) when (IsNotFound(ex) || ex.StatusCode == HttpStatusCode.UnprocessableEntity)
            {
                // The exception's message, such as one ending in "404 (Not Found)", is passed on.
                // 404 becomes NotFound and 422 becomes InvalidProduct; any other status escapes as
                // HttpRequestException.
                throw new BarcodeErrorException(ex.Message, ex, IsNotFound(ex) ? BarcodeErrorType.NotFound : BarcodeErrorType.InvalidProduct);
            }
        }

        public static Task SendDescriptionNewArticle(string rifiuto, string deviceOs)
        {
            return PostAsync(nameof(SendDescriptionNewArticle), new SegnalazioneProdottoNonTrovatoRequest { Rifiuto = rifiuto, DeviceOs = deviceOs });
        }

        /// <summary>
        /// tipoErrore: an ErrorTypes value.
        /// </summary>
        public static Task<bool> SendWrongArticleReport(string barcode, string descrizione, string tipoErrore, bool richiestaFeedback, string applicationId, string deviceId, string osVersion, string deviceOs)
        {
            // The bool feedback flag is sent as 1 or 0. The bool answer is false on an empty body,
            // see the typed PostAsync.
            return PostAsync<bool>(nameof(SendWrongArticleReport), new SegnalazioneBarcodeRequest
            {
                Barcode = barcode, Descrizione = descrizione, TipoErrore = tipoErrore, RichiestaFeedback = richiestaFeedback ? 1 : 0,
                ApplicationId = applicationId, DeviceId = deviceId, OsVersion = osVersion, DeviceOs = deviceOs,
            });
        }

        /// <summary>
        /// GetAvailableServicesRequest plus the installation's id, which the daily limit of reports
        /// counts by.
        /// </summary>
        public static Task<GetAvailableServicesResponse> GetAvailableServicesV2(double latitude, double longitude, string applicationId)
        {
            // The position is sent as raw latitude and longitude numbers, with no rounding.
            return PostAsync<GetAvailableServicesResponse>(nameof(GetAvailableServicesV2), new { Latitude = latitude, Longitude = longitude, ApplicationId = applicationId });
        }

        /// <summary>
        /// Sends a report; the answer is the new report's id.
        /// </summary>
        public static Task<string> SendSegnalazioneAsync(SegnalazioneRequest request)
        {
            // The request object is serialized as it is, so the JSON keys are exactly its property
            // names.
            return PostAsync<string>(nameof(SendSegnalazioneAsync), request);
        }

        public static Task<Segnalazione> GetSegnalazioneAsync(string id)
        {
            // A 404 for an unknown id comes back as null, so a caller can tell a missing report
            // from a network failure.
            return GetOrNullAsync<Segnalazione>(nameof(GetSegnalazioneAsync), new { Id = id });
        }

        public static Task<StazioneEcologica> GetDettaglioStazioneEcologica(int id, int idComune, bool isAzienda)
        {
            // A 404 gives null; any other failing status throws.
            return GetOrNullAsync<StazioneEcologica>(nameof(GetDettaglioStazioneEcologica), new { Id = id, IdComune = idComune, IsAzienda = isAzienda });
        }

        public static Task<PuntoDiDistribuzione> GetDettaglioPuntoDiDistribuzione(int id)
        {
            return GetOrNullAsync<PuntoDiDistribuzione>(nameof(GetDettaglioPuntoDiDistribuzione), new { Id = id });
        }

        public static Task<SpazzinoQuartiere> GetDataSpazzinoQuartiere(int idComune, int idIndirizzo, int? idCivico, bool isAzienda)
        {
            // Unlike the detail lookups above, a 404 here is not mapped and throws
            // HttpRequestException.
            return PostAsync<SpazzinoQuartiere>(nameof(GetDataSpazzinoQuartiere), new { IdComune = idComune, IdIndirizzo = idIndirizzo, IdCivico = idCivico, IsAzienda = isAzienda });
        }

        public static Task InviaMailSpazzino(string emailSpazzino, string emailUtente, string messaggio)
        {
            // The answer body is ignored; only a failing status, which throws, signals an error.
            return PostAsync(nameof(InviaMailSpazzino), new InviaMailSpazzinoQuartiereRequest { EmailSpazzino = emailSpazzino, EmailUtente = emailUtente, Messaggio = messaggio });
        }
    }
}
