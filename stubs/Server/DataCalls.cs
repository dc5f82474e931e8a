// Stand-in of the app's back end: area, data, products, places and reports (see ServerApp).
// data.json keys read here: App, Aziende, CategorieAziende, MacroProdotti, ServiziSap,
// SceltaTipoRifiuto, InformativaPrivacy, Comuni (with Dati = the area's UserData, Conferimenti per
// macro-product, Pap per zone, Segnalazioni), Indirizzi (with Civici), StazioniEcologiche, Articoli,
// Alerts, Spazzini. Macro-products are written as ids and expanded here. Also the geocoder that the
// Xamarin.Forms.Maps stand-in calls (/Geocode, /ReverseGeocode), over the streets of data.json.
namespace Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Newtonsoft.Json.Linq;

    public static class DataCalls
    {
        /// <summary>What the last server built received: new-article descriptions, wrong-article reports, messages to the sweeper.</summary>
        public static List<JObject> Received { get; private set; }

        public static void Map(WebApplication app, JObject data)
        {
            var reports = new List<JObject>();
            var registrations = new Dictionary<string, JObject>();
            var subscriptions = new Dictionary<string, JObject>();
            var received = Received = new List<JObject>();

            JObject Find(string table, JToken id) => data[table].Children<JObject>().FirstOrDefault(x => id != null && x["Id"].ToString() == id.ToString());
            JToken Arg(JObject body, string name) => ServerApp.Arg(body, name);
            IResult Bad(string message) => Results.BadRequest(new { ErrorMessage = message });
            bool Business(JObject body) => (bool?)Arg(body, "IsAzienda") ?? (bool?)Arg(body, "IsBusiness") ?? false;

            JObject Macro(int id) => (JObject)data["MacroProdotti"].First(m => (int)m["Id"] == id).DeepClone();

            // Ids in "MacroProdotti"/"MacroProdotto" become macro-products; withConferimenti adds
            // the municipality's disposal options of each (products and barcode parts).
            T Expand<T>(T token, JObject comune, bool withConferimenti) where T : JToken
            {
                if (token is JContainer container)
                {
                    foreach (JProperty p in container.DescendantsAndSelf().OfType<JProperty>().Where(p => p.Name == "MacroProdotti" || p.Name == "MacroProdotto").ToList())
                    {
                        foreach (JToken item in p.Value is JArray a ? a.ToList() : new List<JToken> { p.Value })
                        {
                            if (item is JObject o && o["Descrizione"] == null)
                            {
                                o.Merge(Macro((int)o["Id"]));
                            }
                            else if (item.Type == JTokenType.Integer)
                            {
                                JObject m = Macro((int)item);
                                if (withConferimenti)
                                {
                                    m["Conferimenti"] = comune["Conferimenti"][item.ToString()]?.DeepClone() ?? new JArray();
                                }

                                item.Replace(m);
                            }
                        }
                    }
                }

                return token;
            }

            JObject Station(JToken s, bool business)
            {
                var station = (JObject)s.DeepClone();
                foreach (JToken m in station["MacroProdotti"].Where(m => business && (bool?)m["SoloUtenzeDomestiche"] == true).ToList())
                {
                    m.Remove();
                }

                return Expand(station, null, false);
            }

            JObject ComuneOfStreet(JObject street) => street == null ? null : Find("Comuni", street["IdComune"]);

            // The street (and house number) nearest to a position, within 5 km.
            (JObject Street, JObject Civico) Nearest(double lat, double lon)
            {
                var places = data["Indirizzi"].Children<JObject>()
                    .SelectMany(s => s["Civici"].Children<JObject>().Select(c => (Street: s, Civico: c, Point: c)).Prepend((Street: s, Civico: (JObject)null, Point: s)));
                var best = places.OrderBy(x => ServerApp.Metres(lat, lon, (double)x.Point["Latitudine"], (double)x.Point["Longitudine"])).FirstOrDefault();
                return best.Point != null && ServerApp.Metres(lat, lon, (double)best.Point["Latitudine"], (double)best.Point["Longitudine"]) <= 5000 ? (best.Street, best.Civico) : (null, null);
            }

            JObject AlertOfReport(JObject r) => new JObject
            {
                ["Id"] = r["Id"],
                ["Title"] = data["ServiziSap"].First(s => (string)s["CodiceApp"] == (string)r["Categoria"])["Nome"],
                ["Subtitle"] = r["IndirizzoUtente"],
                ["Text"] = r["NoteUtente"],
                ["DateSent"] = r["DataSegnalazione"],
                ["Status"] = r["Status"],
                ["Segnalazione"] = 1,
            };

            ServerApp.Post(app, "IsUpdateAvailable", (body, context) =>
            {
                JToken a = data["App"];
                bool known = int.TryParse((string)Arg(body, "Build"), out int build);
                return new
                {
                    MaintenanceActive = (bool)a["Maintenance"],
                    UpdateAvailable = known && build < (int)a["LatestBuild"],
                    UpdateRequired = known && build < (int)a["MinBuild"],
                    UrlStore = (string)a["UrlStore"][(string)Arg(body, "Platform") ?? string.Empty],
                };
            });

            ServerApp.Post(app, "GetUserData", (body, context) =>
            {
                JObject comune = Find("Comuni", Arg(body, "IdComune"));
                JObject street = Find("Indirizzi", Arg(body, "IdZona"));
                JToken civico = Arg(body, "IdCivico");
                if (comune == null || street == null || (int)street["IdComune"] != (int)comune["Id"]
                    || (civico != null && civico.Type != JTokenType.Null && !street["Civici"].Any(c => (int)c["Id"] == (int)civico)))
                {
                    return Results.NotFound();
                }

                var userData = (JObject)comune["Dati"].DeepClone();
                userData["Comune"] = new JObject { ["Id"] = comune["Id"], ["Descrizione"] = comune["Name"], ["Azienda"] = Find("Aziende", comune["IdAzienda"]) };
                string zona = (string)street["ZonaPap"];
                userData["HasPap"] = zona != null && comune["Pap"][zona] != null ? 1 : 0;
                userData["HasSpazzinoQuartiere"] = Find("Spazzini", street["IdSpazzino"]) != null ? 1 : 0;
                var stations = data["StazioniEcologiche"].Where(s => s["Comuni"].Values<string>().Contains((string)comune["Name"])).ToList();
                userData["StazioniEcologiche"] = new JArray(stations.Select(s => Station(s, Business(body))));
                userData["StazioniEcologichePrenotabili"] = new JArray(stations.Where(s => (bool?)s["Prenotabile"] == true).Select(s => Station(s, Business(body))));
                Expand(userData["Prodotti"], comune, true);
                Expand(userData, comune, false);
                var lookups = new JObject
                {
                    ["MacroProdotti"] = data["MacroProdotti"],
                    ["ServiziSap"] = data["ServiziSap"],
                    ["SceltaTipoRifiuto"] = data["SceltaTipoRifiuto"],
                    ["InformativaPrivacy"] = data["InformativaPrivacy"],
                };
                return new JObject { ["Data"] = userData, ["Lookups"] = lookups };
            });

            ServerApp.Post(app, "GetComuni", (body, context) =>
            {
                string tipo = (string)Arg(body, "TipoServizio");
                return data["Comuni"].Where(c => tipo == null || c["Servizi"].Values<string>().Contains(tipo))
                    .Select(c => new { Id = (int)c["Id"], Name = (string)c["Name"] });
            });

            ServerApp.Post(app, "GetIndirizzi", (body, context) => new
            {
                Indirizzi = data["Indirizzi"].Where(s => (int)s["IdComune"] == (int)Arg(body, "IdComune"))
                    .Select(s => new { Id = (int)s["Id"], Indirizzo = (string)s["Indirizzo"], IndirizzoGoogle = (string)s["IndirizzoGoogle"] }),
            });

            ServerApp.Post(app, "GetCivici", (body, context) =>
            {
                JObject street = Find("Indirizzi", Arg(body, "IdIndirizzo"));
                return street == null ? (object)Results.NotFound() : street["Civici"].Select(c => new { Id = (int)c["Id"], NumeroCivico = (string)c["NumeroCivico"] });
            });

            ServerApp.Post(app, "GetCategorieAziende", (body, context) =>
            {
                JObject comune = ComuneOfStreet(Find("Indirizzi", Arg(body, "IdIndirizzo")));
                return comune == null ? (object)Results.NotFound() : comune["CategorieAziende"].Select(id => Find("CategorieAziende", id));
            });

            ServerApp.Post(app, "RegisterToPush", (body, context) =>
            {
                string id = (string)Arg(body, "ApplicationId");
                if (string.IsNullOrEmpty(id))
                {
                    return Bad("ApplicationId mancante");
                }

                lock (registrations)
                {
                    registrations[id] = body;
                }

                return Results.Ok();
            });

            ServerApp.Post(app, "UnregisterFromPush", (body, context) =>
            {
                lock (registrations)
                {
                    return registrations.Remove((string)Arg(body, "ApplicationId") ?? string.Empty) ? Results.Ok() : Results.NotFound();
                }
            });

            ServerApp.Post(app, "SubscribePushNotifications", (body, context) =>
            {
                string id = (string)Arg(body, "ApplicationId");
                if (string.IsNullOrEmpty(id) || (int?)Arg(body, "NumeroOrePrimaDaSegnalare") < 0)
                {
                    return Bad("Richiesta non valida");
                }

                if (ComuneOfStreet(Find("Indirizzi", Arg(body, "IdIndirizzo"))) == null)
                {
                    return Results.NotFound();
                }

                lock (subscriptions)
                {
                    subscriptions[id] = body;
                }

                return Results.Ok();
            });

            ServerApp.Post(app, "UnsubscribePushNotifications", (body, context) =>
            {
                lock (subscriptions)
                {
                    subscriptions.Remove((string)Arg(body, "ApplicationId") ?? string.Empty);
                }

                return Results.Ok();
            });

            // The collection days of the street's zone in the two weeks from DataInizio (or today).
            ServerApp.Post(app, "GetCalendarioPap", (body, context) =>
            {
                JObject street = Find("Indirizzi", Arg(body, "IdIndirizzo"));
                JObject comune = ComuneOfStreet(street);
                if (comune == null)
                {
                    return Results.NotFound();
                }

                string zona = (string)street["ZonaPap"];
                JToken week = zona == null ? null : comune["Pap"][zona];
                DateTime start = DateTime.SpecifyKind(((DateTime?)Arg(body, "DataInizio") ?? DateTime.Today).Date, DateTimeKind.Unspecified);
                return Enumerable.Range(0, 14).Select(i => start.AddDays(i))
                    .Select(day => (Day: day, Pap: week?.FirstOrDefault(g => (int)g["IdGiorno"] == ((int)day.DayOfWeek + 6) % 7 + 1)))
                    .Where(x => x.Pap != null)
                    .Select(x => new JObject { ["IdGiorno"] = x.Pap["IdGiorno"], ["Data"] = x.Day, ["Conferimenti"] = Expand(x.Pap["Conferimenti"].DeepClone(), comune, false) });
            });

            ServerApp.Post(app, "GetAlerts", (body, context) =>
            {
                int idComune = (int)Arg(body, "IdComune");
                int idAzienda = (int)Arg(body, "IdAzienda");
                bool business = Business(body);
                var alerts = data["Alerts"].Where(a => ((int?)a["IdComune"] == idComune || (int?)a["IdAzienda"] == idAzienda)
                        && ((bool?)a["IsBusiness"] ?? business) == business)
                    .Select(a => (JObject)a.DeepClone()).ToList();
                lock (reports)
                {
                    alerts.AddRange(reports.Where(r => (string)r["ApplicationId"] == (string)Arg(body, "ApplicationId")).Select(AlertOfReport));
                }

                return alerts.OrderByDescending(a => (DateTime)a["DateSent"]);
            });

            ServerApp.Post(app, "GetAlertASync", (body, context) =>
            {
                string id = (string)Arg(body, "IdAlert");
                JToken alert = data["Alerts"].FirstOrDefault(a => (string)a["Id"] == id);
                lock (reports)
                {
                    JObject report = reports.FirstOrDefault(r => (string)r["Id"] == id);
                    return alert ?? (report != null ? AlertOfReport(report) : (object)Results.NotFound());
                }
            });

            // 404: the barcode is unknown; 422: a product that can't be told from its barcode.
            ServerApp.Post(app, "GetProduct", (body, context) =>
            {
                JObject comune = Find("Comuni", Arg(body, "IdComune"));
                JToken article = data["Articoli"].FirstOrDefault(a => (string)a["Barcode"] == (string)Arg(body, "Barcode"));
                if (comune == null || article == null)
                {
                    return Results.NotFound();
                }

                return (bool?)article["Invalido"] == true ? (object)Results.UnprocessableEntity() : Expand((JObject)article.DeepClone(), comune, true);
            });

            ServerApp.Post(app, "SendDescriptionNewArticle", (body, context) =>
            {
                if (string.IsNullOrWhiteSpace((string)Arg(body, "Rifiuto")))
                {
                    return Bad("Descrizione mancante");
                }

                lock (received)
                {
                    received.Add(body);
                }

                return Results.Ok();
            });

            ServerApp.Post(app, "SendWrongArticleReport", (body, context) =>
            {
                if (string.IsNullOrWhiteSpace((string)Arg(body, "Barcode")))
                {
                    return false;
                }

                lock (received)
                {
                    received.Add(body);
                }

                return true;
            });

            ServerApp.Post(app, "GetAvailableServicesV2", (body, context) =>
            {
                var (street, _) = Nearest((double)Arg(body, "Latitude"), (double)Arg(body, "Longitude"));
                JObject comune = ComuneOfStreet(street);
                JToken service = comune?["Segnalazioni"];
                if (service == null || service.Type == JTokenType.Null)
                {
                    return new { IsServiceAvailable = 0, IdComune = (int?)comune?["Id"] ?? 0, Comune = (string)comune?["Name"], IdsServices = new int[0] };
                }

                int today;
                lock (reports)
                {
                    today = reports.Count(r => (string)r["ApplicationId"] == (string)Arg(body, "ApplicationId")
                        && (int)r["IdComuneSap"] == (int)service["IdComuneSap"] && ((DateTime)r["DataSegnalazione"]).Date == DateTime.Today);
                }

                bool overused = today >= (int)service["MassimoGiornaliero"];
                return new
                {
                    IsServiceAvailable = 1,
                    IdComune = (int)comune["Id"],
                    Comune = (string)comune["Name"],
                    IdComuneSap = (int)service["IdComuneSap"],
                    ComuneSap = (string)service["ComuneSap"],
                    IdsServices = service["IdsServices"],
                    IsServiceOverused = overused,
                    OverusedMessage = overused ? (string)service["MessaggioLimite"] : null,
                };
            });

            // A report is kept with its photo and position; the answer is its id.
            ServerApp.Post(app, "SendSegnalazioneAsync", (body, context) =>
            {
                JToken area = data["Comuni"].Select(c => c["Segnalazioni"]).FirstOrDefault(s => s.Type != JTokenType.Null && (int)s["IdComuneSap"] == ((int?)Arg(body, "IdComuneSap") ?? 0));
                JToken service = data["ServiziSap"].FirstOrDefault(s => (string)s["CodiceApp"] == (string)Arg(body, "Categoria"));
                if (area == null || service == null || (bool)service["SoloInformativa"] || !area["IdsServices"].Values<int>().Contains((int)service["Id"]))
                {
                    return Bad("Servizio non disponibile");
                }

                var required = new Dictionary<string, string>
                {
                    ["CodiceContrattoObbligatorio"] = "CodiceContratto",
                    ["CodiceFiscalePartitaIvaObbligatorio"] = "CfPartitaIva",
                    ["NomeRagioneSocialeObbligatorio"] = "NomeRagioneSociale",
                    ["NumeroTelefonoObbligatorio"] = "NumeroTelefono",
                    ["SceltaTipoRifiutoObbligatorio"] = "SceltaTipoRifiuto",
                    ["CodiceIdentificativoBidoneObbligatorio"] = "CodiceIdentificativoBidone",
                };
                string missing = required.Where(x => (bool)service[x.Key] && string.IsNullOrWhiteSpace((string)Arg(body, x.Value))).Select(x => x.Value).FirstOrDefault();
                if (missing != null)
                {
                    return Bad("Campo obbligatorio mancante: " + missing);
                }

                lock (reports)
                {
                    var report = new JObject
                    {
                        ["Id"] = (1001 + reports.Count).ToString(),
                        ["ApplicationId"] = Arg(body, "ApplicationId"),
                        ["IdComuneSap"] = Arg(body, "IdComuneSap"),
                        ["DataSegnalazione"] = DateTime.Now,
                        ["Status"] = 1,
                        ["Latitudine"] = Arg(body, "Latitudine"),
                        ["Longitudine"] = Arg(body, "Longitudine"),
                        ["FotoStream"] = Arg(body, "Foto"),
                        ["IndirizzoUtente"] = (string)Arg(body, "IndirizzoUtente") ?? Arg(body, "IndirizzoRilevato"),
                        ["Categoria"] = Arg(body, "Categoria"),
                        ["NoteUtente"] = Arg(body, "Descrizione"),
                        ["NoteGps"] = Arg(body, "GpsDetail"),
                    };
                    reports.Add(report);
                    return report["Id"];
                }
            });

            ServerApp.Post(app, "GetSegnalazioneAsync", (body, context) =>
            {
                lock (reports)
                {
                    JObject report = reports.FirstOrDefault(r => (string)r["Id"] == (string)Arg(body, "Id"));
                    return report == null ? (object)Results.NotFound() : report;
                }
            });

            ServerApp.Post(app, "GetDettaglioStazioneEcologica", (body, context) =>
            {
                JObject station = Find("StazioniEcologiche", Arg(body, "Id"));
                return station == null ? (object)Results.NotFound() : Station(station, Business(body));
            });

            ServerApp.Post(app, "GetDettaglioPuntoDiDistribuzione", (body, context) =>
            {
                JToken point = data["Comuni"].SelectMany(c => c["Dati"]["PuntiDiDistribuzione"]).FirstOrDefault(p => p["Id"].ToString() == Arg(body, "Id")?.ToString());
                return point == null ? (object)Results.NotFound() : Expand(point.DeepClone(), null, false);
            });

            ServerApp.Post(app, "GetDataSpazzinoQuartiere", (body, context) =>
            {
                JObject street = Find("Indirizzi", Arg(body, "IdIndirizzo"));
                if (street == null)
                {
                    return Results.NotFound();
                }

                var sweeper = (JObject)Find("Spazzini", street["IdSpazzino"])?.DeepClone() ?? new JObject();
                sweeper.Remove("Id");
                sweeper["HasSpazzinoQuartiere"] = sweeper.HasValues ? 1 : 0;
                return sweeper;
            });

            ServerApp.Post(app, "InviaMailSpazzino", (body, context) =>
            {
                if (!data["Spazzini"].Any(s => (string)s["EmailSpazzino"] == (string)Arg(body, "EmailSpazzino")))
                {
                    return Results.NotFound();
                }

                if (string.IsNullOrWhiteSpace((string)Arg(body, "EmailUtente")) || string.IsNullOrWhiteSpace((string)Arg(body, "Messaggio")))
                {
                    return Bad("Campi obbligatori");
                }

                lock (received)
                {
                    received.Add(body);
                }

                return Results.Ok();
            });

            // "street [number], municipality" -> the positions of the matching streets of data.json.
            ServerApp.Post(app, "Geocode", (body, context) =>
            {
                string address = ((string)Arg(body, "Address") ?? string.Empty).ToLowerInvariant();
                var named = data["Comuni"].Where(c => address.Contains(((string)c["Name"]).ToLowerInvariant())).Select(c => (int)c["Id"]).ToList();
                return data["Indirizzi"].Children<JObject>()
                    .Where(s => address.Contains(((string)s["IndirizzoGoogle"]).ToLowerInvariant()) && (named.Count == 0 || named.Contains((int)s["IdComune"])))
                    .Select(s =>
                    {
                        string rest = address.Substring(address.IndexOf(((string)s["IndirizzoGoogle"]).ToLowerInvariant()) + ((string)s["IndirizzoGoogle"]).Length);
                        string number = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                        JToken point = s["Civici"].FirstOrDefault(c => ((string)c["NumeroCivico"]).Equals(number, StringComparison.OrdinalIgnoreCase)) ?? s;
                        return new { Latitude = (double)point["Latitudine"], Longitude = (double)point["Longitudine"] };
                    });
            });

            ServerApp.Post(app, "ReverseGeocode", (body, context) =>
            {
                var (street, civico) = Nearest((double)Arg(body, "Latitude"), (double)Arg(body, "Longitude"));
                return street == null
                    ? new string[0]
                    : new[] { $"{street["IndirizzoGoogle"]}{(civico != null ? " " + civico["NumeroCivico"] : string.Empty)}, {ComuneOfStreet(street)["Name"]}" };
            });
        }
    }
}
