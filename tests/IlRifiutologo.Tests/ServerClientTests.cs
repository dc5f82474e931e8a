using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// The client of the back end (TorbetroServices) and the jobs it serves, on the data of
    /// stubs/Server/data.json: Valmarena (Torbetro) and Lagosecco (Norsavik).
    /// </summary>
    public class ServerClientTests
    {
        // Starts the app and chooses an area, as the first start leaves it.
        static AppHarness StartIn(int idComune, string comune, int idIndirizzo, int? idCivico, TipoUtenza tipo = TipoUtenza.Privato)
        {
            var harness = new AppHarness();
            harness.Start();
            Settings.Current.TipoUtenza = tipo;
            Settings.Current.ComuneSelezionato = new Comune { Id = idComune, Name = comune };
            Settings.Current.IndirizzoSelezionato = new Address { Id = idIndirizzo };
            Settings.Current.NumeroCivicoSelezionato = idCivico == null ? null : new HouseNumber { Id = idCivico.Value };
            Settings.Current.CategoriaAziendaSelezionata = null;
            return harness;
        }

        [Fact]
        public void AnUnknownAreaIsClearedAndTheUserToldToChooseAgain()
        {
            using var harness = StartIn(99, "Nessuno", 101, null);
            Task load = SyncManager.LoadData();
            harness.Screen.Settle();

            Assert.Contains("Comune, indirizzo o civico non trovati", harness.Screen.Render());
            harness.Screen.Execute("answer OK");
            AppHarness.Run(load);
            Assert.Null(Settings.Current.ComuneSelezionato);
            Assert.Null(Settings.Current.IndirizzoSelezionato);
        }

        [Fact]
        public void TheAreaDataAndLookupsLoadForTheChosenAddress()
        {
            using var harness = StartIn(1, "Valmarena", 101, 1013);
            Assert.Equal(new[] { "Valmarena", "Lagosecco" }, AppHarness.Run(TorbetroServices.GetComuni()).Select(c => c.Name));
            Assert.Equal(new[] { "1", "3", "5A" }, AppHarness.Run(TorbetroServices.GetCivici(101)).Select(c => c.NumeroCivico));
            Assert.Empty(AppHarness.Run(TorbetroServices.GetCivici(103)));
            Assert.Empty(AppHarness.Run(TorbetroServices.GetCategorieAziende(201, null)));

            AppHarness.Run(SyncManager.LoadData());

            UserData data = DataManager.UserData;
            Assert.Equal(Aziende.Torbetro, data.Comune.Azienda.Id);
            Assert.True(data.HasPap && data.HasSpazzinoQuartiere && data.HasCartaSmeraldo);
            var pizza = data.Prodotti.Single(p => p.Nome == "Cartone della pizza");
            Assert.Equal(new[] { "Carta e cartone", "Secco non riciclabile" }, pizza.MacroProdotti.Select(m => m.Descrizione));
            Assert.Contains(pizza.MacroProdotti[0].Conferimenti, c => c.Tipo == TipoConferimento.StazioneEcologica && c.Icona == "stazione_ecologica");
            Assert.Contains(DataManager.Lookups.ServiziSap, s => s.CodiceApp == "CASS_ROTTO" && s.CodiceIdentificativoBidoneObbligatorio);
        }

        [Fact]
        public void ABarcodeShowsItsPartsOrSaysWhyNot()
        {
            using var harness = StartIn(1, "Valmarena", 101, null);
            Articolo bottle = AppHarness.Run(TorbetroServices.GetProduct("08000000000017", 1, 101, null, false, "Android", "1", "app", "app"));
            Assert.Equal(new[] { "Bottiglia", "Tappo", "Etichetta" }, bottle.Parts.Select(p => p.Nome));
            Assert.Contains(bottle.Parts[0].MacroProdotto.Conferimenti, c => c.Tipo == TipoConferimento.PortaAPorta);

            var unknown = Assert.Throws<BarcodeErrorException>(() => AppHarness.Run(TorbetroServices.GetProduct("08000000000099", 1, 101, null, false, "Android", "1", "app", "app")));
            Assert.Equal(BarcodeErrorType.NotFound, unknown.BarcodeErrorType);
            var book = Assert.Throws<BarcodeErrorException>(() => AppHarness.Run(TorbetroServices.GetProduct("09788800000005", 1, 101, null, false, "Android", "1", "app", "app")));
            Assert.Equal(BarcodeErrorType.InvalidProduct, book.BarcodeErrorType);
            Assert.True(AppHarness.Run(TorbetroServices.SendWrongArticleReport("08000000000099", "spazzolino", "2", false, "app", "app", "1", "Android")));
        }

        [Fact]
        public void TheCalendarShowsTheCollectionDaysOfTheStreetsZone()
        {
            using var harness = StartIn(1, "Valmarena", 101, 1013);
            AppHarness.Run(SyncManager.LoadData());
            var calendar = new CalendarioViewModel(null);
            AppHarness.Run(calendar.LoadData());

            Assert.NotEmpty(calendar.Giornate);
            Assert.All(calendar.Giornate, g => Assert.Contains(g.IdGiorno, new[] { 1, 3, 5 }));
            Assert.Contains(calendar.Giornate, g => g.Conferimenti.Any(c => c.MacroProdotto.Descrizione == "Umido organico"));
        }

        [Fact]
        public void AReportIsSentWithItsMandatoryFieldsAndFollowedByItsId()
        {
            using var harness = StartIn(1, "Valmarena", 101, 1013);
            AppHarness.Run(SyncManager.LoadData());
            var services = AppHarness.Run(TorbetroServices.GetAvailableServicesV2(45.4066, 11.8770, App.ApplicationId));
            Assert.True(services.IsServiceAvailable);
            var report = new SegnalazioneRequest { Categoria = "CASS_ROTTO", IdComuneSap = services.IdComuneSap, Latitudine = 45.4066, Longitudine = 11.8770, Foto = "iVBORw0KGgo=", ApplicationId = App.ApplicationId, Descrizione = "Coperchio rotto" };

            Assert.Throws<HttpRequestException>(() => AppHarness.Run(TorbetroServices.SendSegnalazioneAsync(report)));
            report.CodiceIdentificativoBidone = "B-1234";
            string id = AppHarness.Run(TorbetroServices.SendSegnalazioneAsync(report));

            Segnalazione sent = AppHarness.Run(TorbetroServices.GetSegnalazioneAsync(id));
            Assert.Equal(StatoSegnalazione.Inviata, sent.Status);
            Assert.Equal("iVBORw0KGgo=", sent.FotoStream);
            var alerts = AppHarness.Run(TorbetroServices.GetAlerts(App.ApplicationId, 1, 101, false, Aziende.Torbetro, null, 1013));
            Assert.Contains(alerts, a => a.Id == id && a.Segnalazione);
            Assert.Contains(alerts, a => a.Id == "A-101" && !a.Segnalazione);
            Assert.Null(AppHarness.Run(TorbetroServices.GetSegnalazioneAsync("nessuna")));
        }

        [Fact]
        public void TheRecyclingCentreDetailLoadsAndBusinessesSeeWhatTheyMayBring()
        {
            using var harness = StartIn(1, "Valmarena", 101, null);
            AppHarness.Run(SyncManager.LoadData());
            var detail = new DettaglioStazioneEcologicaViewModel(null, 1);
            AppHarness.Run(detail.LoadData(1));

            Assert.Equal("Stazione ecologica di Valmarena", detail.Stazione.Nome);
            Assert.True(detail.IsOrariVisible && detail.IsChiusureVisible);
            Assert.Contains(detail.Prodotti, p => p.Nome == "Ingombranti");
            var forBusiness = AppHarness.Run(TorbetroServices.GetDettaglioStazioneEcologica(1, 1, true));
            Assert.DoesNotContain(forBusiness.MacroProdotti, m => m.Descrizione == "Ingombranti");
        }

        [Fact]
        public void TheSweeperOfTheStreetCanBeWrittenTo()
        {
            using var harness = StartIn(1, "Valmarena", 101, 1011);
            SpazzinoQuartiere sweeper = AppHarness.Run(TorbetroServices.GetDataSpazzinoQuartiere(1, 101, 1011, false));
            Assert.True(sweeper.HasSpazzinoQuartiere);
            AppHarness.Run(TorbetroServices.InviaMailSpazzino(sweeper.EmailSpazzino, "utente@example.it", "Cestino pieno in Via Roma"));

            Assert.False(AppHarness.Run(TorbetroServices.GetDataSpazzinoQuartiere(1, 102, 1022, false)).HasSpazzinoQuartiere);
            Assert.Throws<HttpRequestException>(() => AppHarness.Run(TorbetroServices.InviaMailSpazzino("nessuno@example.it", "utente@example.it", "x")));
        }

        [Fact]
        public void TheHomeAddressIsFoundOnTheMap()
        {
            using var harness = StartIn(1, "Valmarena", 101, 1015);
            var home = AppHarness.Run(MapUtility.GetHomePosition("Via Roma 5A, Valmarena"));
            Assert.Equal(45.4068, home.Value.Latitude, 4);
            Assert.Equal(11.8773, home.Value.Longitude, 4);
        }
    }
}
