// Stand-in of the app's back end: accounts, bookings, garden waste, smart-bin cards and the voice-assistant link (see ServerApp).
namespace Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Newtonsoft.Json.Linq;

    public static class AccountCalls
    {
        /// <summary>
        /// Lifetime of the access tokens given from now on (a test may shorten it to see a token expire).
        /// </summary>
        public static TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        /// <summary>
        /// The user's mailbox: the last password reset code sent to each address.
        /// </summary>
        public static readonly Dictionary<string, string> ResetCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private static readonly string[] Giorni = { "Domenica", "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato" };
        private static readonly object Gate = new object();
        private static readonly byte[] CertificateKey = RandomNumberGenerator.GetBytes(32);
        private static readonly Dictionary<string, (string Email, DateTime Expiry)> AccessTokens = new Dictionary<string, (string, DateTime)>();
        private static readonly Dictionary<string, string> RefreshTokens = new Dictionary<string, string>();
        private static readonly List<JObject> Bookings = new List<JObject>(), CdrBookings = new List<JObject>(), BiomasseRequests = new List<JObject>(), CardEvents = new List<JObject>(), AlexaLinks = new List<JObject>();
        private static readonly Dictionary<string, JObject> ActiveCards = new Dictionary<string, JObject>();
        private static readonly HashSet<string> LinkedApps = new HashSet<string>();
        private static List<JObject> accounts;
        private static int nextId;

        public static void Map(WebApplication app, JObject data)
        {
            // Each server starts from its data alone.
            accounts = data["Accounts"].Select(x => (JObject)x.DeepClone()).ToList();
            new[] { Bookings, CdrBookings, BiomasseRequests, CardEvents, AlexaLinks }.ToList().ForEach(list => list.Clear());
            AccessTokens.Clear();
            RefreshTokens.Clear();
            ResetCodes.Clear();
            ActiveCards.Clear();
            LinkedApps.Clear();

            Post(app, "LoginAsync", b =>
            {
                JObject account = Find(accounts, "Email", Str(b, "username"));
                return account != null && (string)account["Password"] == Str(b, "password") ? Tokens((string)account["Email"]) : Results.StatusCode(401);
            });
            Post(app, "RefreshTokenAsync", b =>
            {
                string token = Str(b, "refresh_token") ?? string.Empty;
                if (!RefreshTokens.Remove(token, out string email))
                {
                    return Results.StatusCode(401);
                }

                return Tokens(email);
            });
            PostUser(app, "GetUserInfoAsync", (b, user) =>
            {
                JObject info = (JObject)user.DeepClone();
                info.Remove("Password");
                info["Username"] = user["Email"];
                return info;
            });
            Post(app, "RegisterAsync", b =>
            {
                if (string.IsNullOrWhiteSpace(Str(b, "Email")) || string.IsNullOrEmpty(Str(b, "Password")))
                {
                    return "Specificare email e password";
                }

                if (Find(accounts, "Email", Str(b, "Email")) != null)
                {
                    return "Esiste già un profilo registrato con questa email";
                }

                string error = ProfileError(b, Str(b, "TipoRegistrazione"));
                if (error == string.Empty)
                {
                    accounts.Add(Copy(b, "Email", "Password", "Nominativo", "CodiceFiscale", "Cellulare", "CodiceCliente", "CodiceContratto", "TipoRegistrazione"));
                }

                return error;
            });
            PostUser(app, "UpdateProfileAsync", (b, user) =>
            {
                string error = ProfileError(b, Str(b, "TipoProfilo"));
                if (error == string.Empty)
                {
                    user.Merge(Copy(b, "Nominativo", "CodiceFiscale", "Cellulare", "CodiceCliente", "CodiceContratto"));
                }

                return error;
            });
            PostUser(app, "DeleteProfileAsync", (b, user) =>
            {
                accounts.Remove(user);
                return Results.Ok();
            });
            PostUser(app, "ChangePasswordAsync", (b, user) =>
            {
                if ((string)user["Password"] != Str(b, "OldPassword") || string.IsNullOrEmpty(Str(b, "NewPassword")))
                {
                    return Results.BadRequest();
                }

                user["Password"] = Str(b, "NewPassword");
                return Results.Ok();
            });
            Post(app, "InviaCodicePasswordAsync", b =>
            {
                JObject account = Find(accounts, "Email", Str(b, "Email"));
                if (account == null)
                {
                    return Results.NotFound();
                }

                ResetCodes[(string)account["Email"]] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                return Results.Ok();
            });
            Post(app, "ResetPasswordAsync", b =>
            {
                string email = ResetCodes.FirstOrDefault(x => x.Value == Str(b, "Code")).Key;
                if (email == null || string.IsNullOrEmpty(Str(b, "Password")))
                {
                    return Results.BadRequest();
                }

                ResetCodes.Remove(email);
                Find(accounts, "Email", email)["Password"] = Str(b, "Password");
                return Results.Ok();
            });
            app.MapGet("/Mailbox/{email}", (string email) =>
            {
                lock (Gate)
                {
                    return ResetCodes.TryGetValue(email, out string code) ? Results.Text($"Codice per reimpostare la password: {code}") : Results.NotFound();
                }
            });

            // Bulky and garden-waste pickup
            PostUser(app, "CanUserReserveAsync", (b, user) => ReserveError(data, user, (bool)Arg(b, "IsSfalci")));
            Post(app, "GetConfigurazioneRitiroASync", b => (object)Configurazione(data, (bool)Arg(b, "IsSfalci")) ?? Results.NotFound());
            PostUser(app, "InviaPrenotazioneRitiroAsync", (b, user) =>
            {
                bool isSfalci = (int)Arg(b, "IsSfalci") == 1;
                JObject config = Configurazione(data, isSfalci);
                List<int> ids = Arg(b, "IdProdotti").Values<int>().ToList();
                List<JToken> prodotti = ids.Select(id => config["Prodotti"].FirstOrDefault(p => (int)p["Id"] == id)).ToList();
                int limiteProdotti = (int)config["LimiteProdotti"], limiteColli = (int)config["LimiteColli"], limiteVolume = (int)config["LimiteVolume"];
                if (ids.Count == 0 || prodotti.Any(p => p == null))
                {
                    return "Selezionare i prodotti da ritirare";
                }

                if (limiteProdotti > 0 ? ids.Count > limiteProdotti : prodotti.Sum(p => (double)p["NumeroColli"]) > limiteColli)
                {
                    return limiteProdotti > 0 ? $"Ogni prenotazione può comprendere al massimo {limiteProdotti} prodotti" : $"Ogni prenotazione può comprendere un numero di colli non superiore a {limiteColli}";
                }

                if (prodotti.Sum(p => (double)p["Volume"]) > limiteVolume)
                {
                    return $"Ogni prenotazione può comprendere prodotti per un volume complessivo non superiore a {limiteVolume}";
                }

                string error = ReserveError(data, user, isSfalci);
                if (error == string.Empty)
                {
                    int id = ++nextId;
                    JObject booking = Copy(b, "Nominativo", "CodiceFiscale", "Telefono", "Note");
                    booking.Merge(new JObject
                    {
                        ["IdPrenotazione"] = id,
                        ["Email"] = user["Email"],
                        ["IsSfalci"] = isSfalci,
                        ["Indirizzo"] = $"{Find(data, "Indirizzi", (int)Arg(b, "IdIndirizzo"))?["Indirizzo"]} {Find(data, "Civici", Arg(b, "IdCivico"))?["NumeroCivico"] ?? Arg(b, "Civico")}".Trim(),
                        ["Prodotti"] = new JArray(prodotti.GroupBy(p => (string)p["Descrizione"]).Select(g => new JObject { ["Categoria"] = g.Key, ["NumeroProdotti"] = g.Count() })),
                        ["CodiceRds"] = $"RDS{id:D6}",
                        ["DataCreazione"] = DateTime.Now,
                        ["Stato"] = 1,
                        ["StatusMessage"] = "In attesa di pianificazione",
                    });
                    Bookings.Add(booking);
                }

                return error;
            });
            PostUser(app, "GetListaPrenotazioniAsync", (b, user) => Bookings.Where(x => (string)x["Email"] == (string)user["Email"]).Reverse());

            // Recycling-centre slots: each booking takes a place of its slot, a removal gives it back
            PostUser(app, "GetAgendaCdrAsync", (b, user) =>
            {
                int idCdr = (int)Arg(b, "IdCdr");
                return Slots(data, idCdr)?.GroupBy(s => s.Start.Date).Select(day => new JObject
                {
                    ["Giorno"] = $"{Giorni[(int)day.Key.DayOfWeek]} {day.Key:dd/MM/yyyy}",
                    ["FasciaOraria"] = new JArray(day.Select(s => new JObject
                    {
                        ["OraInizio"] = s.Start,
                        ["OraFine"] = s.End,
                        ["Orario"] = $"{s.Start:HH:mm} - {s.End:HH:mm}",
                        ["PostiRimanenti"] = (int)data["AgendaCdr"]["PostiPerFascia"] - CdrBookings.Count(x => (int)x["IdCdr"] == idCdr && (DateTime)x["Inizio"] == s.Start),
                    })),
                }) ?? (object)Results.NotFound();
            });
            PostUser(app, "GetProdottiCdrAsync", (b, user) => data["ProdottiCdr"].Where(p => p["PerAziende"] == null || (bool)p["PerAziende"] == (bool)Arg(b, "IsBusiness")));
            PostUser(app, "InviaPrenotazioneCdrAsync", (b, user) =>
            {
                int idCdr = (int)Arg(b, "IdCdr");
                DateTime start = DateTime.Parse(Str(b, "Data")) + TimeSpan.Parse(Str(b, "OraInizio"));
                DateTime end = start.Date + TimeSpan.Parse(Str(b, "OraFine"));
                if (Slots(data, idCdr)?.Contains((start, end)) != true || !Arg(b, "IdProdotti").Any() || string.IsNullOrEmpty((string)user["CodiceCliente"]) || string.IsNullOrEmpty((string)user["CodiceContratto"]))
                {
                    return Results.BadRequest();
                }

                if (CdrBookings.Count(x => (int)x["IdCdr"] == idCdr && (DateTime)x["Inizio"] == start) >= (int)data["AgendaCdr"]["PostiPerFascia"])
                {
                    return Results.Conflict();
                }

                CdrBookings.Add(new JObject { ["IdPrenotazione"] = ++nextId, ["Email"] = user["Email"], ["IdCdr"] = idCdr, ["Inizio"] = start, ["Fine"] = end, ["IdProdotti"] = Arg(b, "IdProdotti") });
                return Results.Ok();
            });
            PostUser(app, "GetListaPrenotazioniCdrAsync", (b, user) => CdrBookings.Where(x => (string)x["Email"] == (string)user["Email"]).Select(x =>
            {
                JObject cdr = Find(data, "StazioniEcologiche", (int)x["IdCdr"]);
                DateTime start = (DateTime)x["Inizio"], end = (DateTime)x["Fine"];
                return new JObject
                {
                    ["IdPrenotazione"] = x["IdPrenotazione"],
                    ["NomeCdr"] = cdr?["Nome"],
                    ["IndirizzoCdr"] = cdr?["Indirizzo"],
                    ["InfoPrenotazione"] = "Materiali: " + string.Join(", ", x["IdProdotti"].Select(id => (string)data["ProdottiCdr"].FirstOrDefault(p => (int)p["Id"] == (int)id)?["Nome"])),
                    ["DataPrenotazioneInizio"] = start,
                    ["DataPrenotazioneFine"] = end,
                    ["MessaggioPrenotazione"] = $"Appuntamento {Giorni[(int)start.DayOfWeek]} {start:dd/MM/yyyy} dalle {start:HH:mm} alle {end:HH:mm}",
                };
            }));
            PostUser(app, "RimuoviPrenotazioneCdrAsync", (b, user) =>
                CdrBookings.RemoveAll(x => (int)x["IdPrenotazione"] == (int)Arg(b, "IdPrenotazione") && (string)x["Email"] == (string)user["Email"]) == 1 ? Results.Ok() : Results.NotFound());

            // Garden-waste service
            Post(app, "ActivateUtenzaBiomasse", b =>
            {
                JObject utente = data["UtenzeBiomasse"].Cast<JObject>().FirstOrDefault(u => (string)u["Telefono"] == Str(b, "Telefono") && string.Equals((string)u["CodiceFiscale"], Str(b, "CodiceFiscale"), StringComparison.OrdinalIgnoreCase));
                return utente == null ? null : Biomasse(utente);
            });
            Post(app, "SendBiomasseRequest", b =>
            {
                JObject utente = Find(data, "UtenzeBiomasse", Str(b, "IdUtente"), "IdUtente");
                int[] quantita = { (int?)Arg(b, "NumeroBidoni") ?? 0, (int?)Arg(b, "NumeroFascine") ?? 0, (int?)Arg(b, "NumeroSacchi") ?? 0 };
                if (utente == null)
                {
                    return Results.NotFound();
                }

                if (!(bool)Biomasse(utente)["CanSendNewRequest"] || quantita.Sum() == 0 || quantita.Sum() > 10)
                {
                    return Results.BadRequest();
                }

                int giorno = Array.IndexOf(Giorni, (string)utente["GiornoRitiro"]);
                BiomasseRequests.Add(new JObject
                {
                    ["IdUtente"] = utente["IdUtente"],
                    ["StatoRichiesta"] = 1,
                    ["DataRichiesta"] = DateTime.Now,
                    ["DataRitiroPrevisto"] = giorno < 0 ? (DateTime?)null : DateTime.Today.AddDays(1 + ((giorno - (int)DateTime.Today.AddDays(1).DayOfWeek + 7) % 7)),
                    ["NumeroBidoni"] = quantita[0],
                    ["NumeroFascine"] = quantita[1],
                    ["NumeroSacchi"] = quantita[2],
                });
                return Biomasse(utente);
            });

            // Smart-bin cards
            Post(app, "GetListVirtualCards", b => ActiveCards.Values.Where(c => (string)c["ApplicationId"] == Str(b, "ApplicationId")));
            Post(app, "ActivateNfcVirtualCard", b =>
            {
                string number = Str(b, "CardNumber") ?? string.Empty;
                JObject card = Find(data, "CarteSmarty", number, "NumeroCarta");
                string error = !number.StartsWith("88") || number.Length != 14 ? "Il numero carta inserito non ha il formato corretto. Il codice carta virtuale inizia sempre con 88 ed è composto da 14 caratteri"
                    : card == null ? "Carta non trovata. Verificare il numero inserito"
                    : !string.Equals((string)card["CodiceFiscale"], Str(b, "CodiceFiscale"), StringComparison.OrdinalIgnoreCase) ? "Il codice fiscale non corrisponde a quello della carta"
                    : (int)card["Stato"] == 2 ? "La carta è bloccata. Contattare il servizio clienti"
                    : null;
                if (error == null)
                {
                    ActiveCards.TryAdd(number, new JObject { ["Id"] = ++nextId, ["NumeroCarta"] = number, ["CodiceFiscale"] = card["CodiceFiscale"], ["Stato"] = 1, ["Tipo"] = 1 });
                    ActiveCards[number]["ApplicationId"] = Str(b, "ApplicationId");
                    ActiveCards[number]["Descrizione"] = Str(b, "Description");
                }

                return new JObject { ["Success"] = error == null, ["Message"] = error ?? "Carta attivata" };
            });
            Post(app, "GetNfcCertificate", b =>
            {
                if (!ActiveCards.TryGetValue(Str(b, "CardNumber") ?? string.Empty, out JObject card) || (string)card["ApplicationId"] != Str(b, "ApplicationId") || !Guid.TryParse(Str(b, "ApplicationId"), out Guid appId))
                {
                    return Results.NotFound();
                }

                // 160 bytes, read by the card reader in chunks of 64: expiry (year high byte first, month, day,
                // hour, minute, second), card number, installation id, HMAC-SHA256 of these, zero padding.
                DateTime expiry = DateTime.Now.AddDays((int)data["CertificatoGiorni"]);
                byte[] body = new byte[] { (byte)(expiry.Year >> 8), (byte)expiry.Year, (byte)expiry.Month, (byte)expiry.Day, (byte)expiry.Hour, (byte)expiry.Minute, (byte)expiry.Second }
                    .Concat(Encoding.ASCII.GetBytes((string)card["NumeroCarta"])).Concat(appId.ToByteArray()).ToArray();
                byte[] certificate = new byte[160];
                body.Concat(HMACSHA256.HashData(CertificateKey, body)).ToArray().CopyTo(certificate, 0);
                return certificate;
            });
            Post(app, "GetNfcDeviceIdPadded", b =>
            {
                // The installation id as the card emulation sends it (16 bytes), padded with zeros to 32.
                byte[] id = new byte[32];
                return Guid.TryParse(Str(b, "ApplicationId"), out Guid appId) ? CopyTo(appId.ToByteArray(), id) : Results.BadRequest();
            });
            Post(app, "LogCardEventAsync", b =>
            {
                CardEvents.Add(b);
                return Results.Ok();
            });
            Post(app, "GetListConferimenti", b => Conferimenti(data, b, c => (string)c["NumeroCarta"] == Str(b, "NumeroCarta")));
            Post(app, "GetListConferimentiFromAllServices", b => Conferimenti(data, b, c => true));
            Post(app, "GetListCassonettiSmartyAsync", b =>
            {
                double lat = (double)Arg(b, "Latitude"), lon = (double)Arg(b, "Longitude");
                return data["CassonettiSmarty"].Select(x => (Batteria: x, Metri: ServerApp.Metres(lat, lon, (double)x["Latitudine"], (double)x["Longitudine"])))
                    .Where(x => x.Metri <= (int)Arg(b, "RaggioMetri")).OrderBy(x => x.Metri).Select(x => x.Batteria);
            });

            // Voice-assistant link: the assistant's sign-in is not rebuilt, the link is recorded
            Post(app, "GetIsLinkedAsync", b => LinkedApps.Contains(Str(b, "ApplicationId") ?? string.Empty));
            Post(app, "LinkAccount", b =>
            {
                LinkedApps.Add(Str(b, "ApplicationId") ?? string.Empty);
                return Results.Ok();
            });
            Post(app, "account-linking", b =>
            {
                if (string.IsNullOrEmpty(Str(b, "AmazonAuthorizationCode")) || string.IsNullOrEmpty(Str(b, "AuthorizationCode")))
                {
                    return Results.BadRequest();
                }

                AlexaLinks.Add(Copy(b, "AmazonAuthorizationCode", "AuthorizationCode"));
                AlexaLinks.Last()["UserId"] = ++nextId;
                return new JObject { ["UserId"] = nextId };
            });
            app.MapDelete("/account-linking/{userId:int}", (int userId) =>
            {
                lock (Gate)
                {
                    return AlexaLinks.RemoveAll(x => (int)x["UserId"] == userId) == 1 ? Results.Ok() : Results.NotFound();
                }
            });
        }

        private static void Post(WebApplication app, string method, Func<JObject, object> handler)
        {
            PostLocked(app, method, (body, context) => handler(body));
        }

        /// <summary>
        /// A call of a signed-in user: refused (401) without a known, unexpired bearer token.
        /// </summary>
        private static void PostUser(WebApplication app, string method, Func<JObject, JObject, object> handler)
        {
            PostLocked(app, method, (body, context) =>
            {
                string token = ServerApp.Token(context);
                JObject user = token != null && AccessTokens.TryGetValue(token, out var t) && t.Expiry > DateTime.UtcNow ? Find(accounts, "Email", t.Email) : null;
                return user == null ? Results.StatusCode(401) : handler(body, user);
            });
        }

        /// <summary>
        /// One call at a time on the kept state; the answer is made into JSON before the state is let go.
        /// </summary>
        private static void PostLocked(WebApplication app, string method, Func<JObject, HttpContext, object> handler)
        {
            ServerApp.Post(app, method, (body, context) =>
            {
                lock (Gate)
                {
                    object result = handler(body, context);
                    return result == null || result is IResult ? result : JToken.FromObject(result);
                }
            });
        }

        private static JObject Tokens(string email)
        {
            string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
            AccessTokens[access] = (email, DateTime.UtcNow + TokenLifetime);
            RefreshTokens[refresh] = email;
            return new JObject { ["access_token"] = access, ["expires_in"] = (int)TokenLifetime.TotalSeconds, ["token_type"] = "Bearer", ["scope"] = "all", ["refresh_token"] = refresh };
        }

        private static string ProfileError(JObject body, string tipo)
        {
            if (string.IsNullOrWhiteSpace(Str(body, "Nominativo")) || string.IsNullOrWhiteSpace(Str(body, "CodiceFiscale")) || string.IsNullOrWhiteSpace(Str(body, "Cellulare")))
            {
                return "Specificare nominativo, codice fiscale e numero di cellulare";
            }

            return tipo == "PrenotazioneCDR" && (string.IsNullOrWhiteSpace(Str(body, "CodiceCliente")) || string.IsNullOrWhiteSpace(Str(body, "CodiceContratto")))
                ? "Per prenotare l'accesso al centro di raccolta specificare codice cliente e codice contratto"
                : string.Empty;
        }

        private static JObject Configurazione(JObject data, bool isSfalci)
        {
            JObject config = (JObject)data["ConfigurazioniRitiro"].FirstOrDefault(c => (bool)c["IsSfalci"] == isSfalci)?.DeepClone();
            foreach (JToken prodotto in config?["Prodotti"] ?? new JArray())
            {
                prodotto["ExceedsVolume"] = (double)prodotto["Volume"] > (int)config["LimiteVolume"];
            }

            return config;
        }

        private static string ReserveError(JObject data, JObject user, bool isSfalci)
        {
            if (Configurazione(data, isSfalci) == null)
            {
                return "Il servizio di ritiro non è attivo";
            }

            int aperte = Bookings.Count(x => (string)x["Email"] == (string)user["Email"] && (bool)x["IsSfalci"] == isSfalci && (int)x["Stato"] < 3);
            return aperte >= (int)data["MaxPrenotazioniRitiroAperte"] ? "Hai già una prenotazione in corso: potrai prenotare un nuovo ritiro quando sarà conclusa." : string.Empty;
        }

        /// <summary>
        /// The slots of the coming days: the centre's opening hours (Aperture, Giorno 1 = Monday) cut
        /// into bands, but for its closures. Null when the centre takes no bookings.
        /// </summary>
        private static List<(DateTime Start, DateTime End)> Slots(JObject data, int idCdr)
        {
            JObject cdr = Find(data, "StazioniEcologiche", idCdr);
            if (cdr?["Prenotabile"]?.Value<bool>() != true)
            {
                return null;
            }

            var slots = new List<(DateTime Start, DateTime End)>();
            TimeSpan band = TimeSpan.FromMinutes((int)data["AgendaCdr"]["MinutiFascia"]);
            for (DateTime day = DateTime.Today.AddDays(1); day <= DateTime.Today.AddDays((int)data["AgendaCdr"]["GiorniPrenotabili"]); day = day.AddDays(1))
            {
                if (cdr["Chiusure"].Any(c => (DateTime)c["DataInizio"] <= day && day <= (DateTime)c["DataFine"]))
                {
                    continue;
                }

                foreach (JToken a in cdr["Aperture"].Where(a => (int)a["Giorno"] == ((int)day.DayOfWeek + 6) % 7 + 1 && (DateTime)a["DataInizio"] <= day && ((DateTime?)a["DataFine"] ?? day) >= day))
                {
                    for (DateTime start = day + TimeSpan.Parse((string)a["OrarioInizio"]), end = day + TimeSpan.Parse((string)a["OrarioFine"]); start < end; start += band)
                    {
                        slots.Add((start, start + band < end ? start + band : end));
                    }
                }
            }

            return slots;
        }

        private static JObject Biomasse(JObject utente)
        {
            JObject answer = (JObject)utente.DeepClone();
            answer["Richieste"] = new JArray(BiomasseRequests.Where(r => (string)r["IdUtente"] == (string)utente["IdUtente"]));
            answer["CanSendNewRequest"] = !answer["Richieste"].Any(r => (int)r["StatoRichiesta"] != 0);
            return answer;
        }

        private static IEnumerable<JObject> Conferimenti(JObject data, JObject body, Func<JToken, bool> card)
        {
            DateTime from = ((DateTime)Arg(body, "DataInizio")).Date, to = ((DateTime)Arg(body, "DataFine")).Date.AddDays(1);
            return data["ConferimentiSmarty"]
                .Where(c => card(c) && string.Equals((string)c["CodiceFiscale"], Str(body, "CodiceFiscale"), StringComparison.OrdinalIgnoreCase) && (DateTime)c["Data"] >= from && (DateTime)c["Data"] < to)
                .OrderByDescending(c => (DateTime)c["Data"])
                .Select(c => new JObject { ["TipoDispositivo"] = c["TipoDispositivo"], ["NumeroCarta"] = c["NumeroCarta"], ["DataConferimento"] = ((DateTime)c["Data"]).ToString("dd/MM/yyyy HH:mm"), ["VolumeConferimento"] = c["VolumeConferimento"] });
        }

        private static byte[] CopyTo(byte[] source, byte[] target)
        {
            source.CopyTo(target, 0);
            return target;
        }

        private static JToken Arg(JObject body, string name) => ServerApp.Arg(body, name);

        private static string Str(JObject body, string name) => (string)ServerApp.Arg(body, name);

        private static JObject Copy(JObject body, params string[] names) => new JObject(names.Select(n => new JProperty(n, Arg(body, n))));

        private static JObject Find(IEnumerable<JObject> list, string field, string value) =>
            list.FirstOrDefault(x => string.Equals((string)x[field], value, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The first object with this key in a list of that name anywhere in the data.
        /// </summary>
        private static JObject Find(JObject data, string list, object key, string field = "Id") =>
            (JObject)data.SelectTokens($"$..{list}[*]").FirstOrDefault(x => x[field]?.ToString() == key?.ToString());
    }
}
