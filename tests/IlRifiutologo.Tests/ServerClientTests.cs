/*
 * Loads area data through the back-end client from a stub server. StartIn writes the chosen area
 * into Settings.Current, and each test then runs SyncManager.LoadData and checks DataManager, a
 * recycling-centre view model or a direct client call. For an unknown area the load stops on a
 * dialog, so that test starts the task, answers the dialog, and only then runs the task to its
 * end.
 */
using System.Linq;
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
            // Settings are written only after Start, so LoadData reads this area and not whatever
            // start-up left behind.
            harness.Start();
            Settings.Current.TipoUtenza = tipo;
            Settings.Current.ComuneSelezionato = new Comune { Id = idComune, Name = comune };
            Settings.Current.IndirizzoSelezionato = new Address { Id = idIndirizzo };
            // A null idCivico leaves no house number selected, which the recycling-centre test
            // uses.
            Settings.Current.NumeroCivicoSelezionato = idCivico == null ? null : new HouseNumber { Id = idCivico.Value };
            Settings.Current.CategoriaAziendaSelezionata = null;
            return harness;
        }

        [Fact]
        public void AnUnknownAreaIsClearedAndTheUserToldToChooseAgain()
        {
            // Area id 99 is not in the stub data, so the server finds no match.
            using var harness = StartIn(99, "Nessuno", 101, null);
            // The task is kept and not run yet, because loading waits on the dialog that has to be
            // answered first.
            Task load = SyncManager.LoadData();
            harness.Screen.Settle();

            Assert.Contains("Comune, indirizzo o civico non trovati", harness.Screen.Render());
            harness.Screen.Execute("answer OK");
            // Only after the dialog is answered can the load finish, so Run comes after Execute.
            AppHarness.Run(load);
            Assert.Null(Settings.Current.ComuneSelezionato);
            Assert.Null(Settings.Current.IndirizzoSelezionato);
        }

        [Fact]
        public void TheAreaDataLoadsForTheChosenAddress()
        {
            using var harness = StartIn(1, "Valmarena", 101, 1013);
            AppHarness.Run(SyncManager.LoadData());

            UserData data = DataManager.UserData;
            Assert.Equal(Aziende.Torbetro, data.Comune.Azienda.Id);
            Assert.True(data.HasPap && data.HasSpazzinoQuartiere && data.HasCartaSmeraldo);
            // Single fails the test if the product is missing or appears twice.
            var pizza = data.Prodotti.Single(p => p.Nome == "Cartone della pizza");
            // Assert.Equal on sequences also checks order, so recycling comes before
            // non-recyclable waste.
            Assert.Equal(new[] { "Carta e cartone", "Secco non riciclabile" }, pizza.MacroProdotti.Select(m => m.Descrizione));
            Assert.Contains(pizza.MacroProdotti[0].Conferimenti, c => c.Tipo == TipoConferimento.StazioneEcologica && c.Icona == "stazione_ecologica");
            // Lookups are filled by the same LoadData call as UserData.
            Assert.Contains(DataManager.Lookups.ServiziSap, s => s.CodiceApp == "CASS_ROTTO" && s.CodiceIdentificativoBidoneObbligatorio);
        }

        [Fact]
        public void TheRecyclingCentreDetailLoadsAndBusinessesSeeWhatTheyMayBring()
        {
            using var harness = StartIn(1, "Valmarena", 101, null);
            AppHarness.Run(SyncManager.LoadData());
            // Building the view model does not fill Stazione here; the test calls LoadData
            // explicitly before reading it.
            var detail = new DettaglioStazioneEcologicaViewModel(null, 1);
            AppHarness.Run(detail.LoadData(1));

            Assert.Equal("Stazione ecologica di Valmarena", detail.Stazione.Nome);
            Assert.True(detail.IsOrariVisible && detail.IsChiusureVisible);
            Assert.Contains(detail.Prodotti, p => p.Nome == "Ingombranti");
            // The client is called directly with a final true, the business case, whose list lacks
            // bulky waste even though the view model's list above contains it.
            var forBusiness = AppHarness.Run(TorbetroServices.GetDettaglioStazioneEcologica(1, 1, true));
            Assert.DoesNotContain(forBusiness.MacroProdotti, m => m.Descrizione == "Ingombranti");
        }

    }
}
