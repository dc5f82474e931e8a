/*
 * Builds the dashboard and recycling-centre pages inside an AppHarness without a server. Each test
 * fills the observable collections of the page's own binding context with hand-made items, then
 * reads back the label texts that the bound row templates produced. The rows exist only because
 * adding to those collections updates the layouts bound to them. Texts walks the logical tree
 * depth first and gathers non-empty label texts, so the assertions match visible strings and,
 * where compared, their order.
 */
using System.Collections.Generic;
using System.Linq;
using IlRifiutologo.Data;
using Xamarin.Forms;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// Pages built from several part files: the row templates of one part fill the lists
    /// another part lays out.
    /// </summary>
    public class SplitPagesTests
    {
        [Fact]
        public void DashboardDoorToDoorListShowsOneRowPerItem()
        {
            using var harness = new AppHarness();
            var page = new DashboardPage();
            // The page creates its own binding context; the cast fails the test if that context is
            // of another type.
            var viewModel = (DashboardViewModel)page.BindingContext;

            // The items are added after the page is built, so the rows come from collection change
            // notifications, not from the first bind.
            viewModel.ConferimentiPap.AddRange(new[]
            {
                new ConferimentiPap { MacroProdotto = new MacroProdotto { Descrizione = "Carta" }, Orario = "20:00-24:00" },
                new ConferimentiPap { MacroProdotto = new MacroProdotto { Descrizione = "Vetro" }, Orario = "06:00", Note = "Solo bottiglie" },
            });

            // The layout is found by its x:Name, and each of its children is one templated row.
            var rows = page.FindByName<StackLayout>("ConferimentiPapLayout").Children;
            Assert.Equal(2, rows.Count);
            // The first item has no Note, so only the first and last texts of its row are
            // compared: the description and the prefixed exposure time.
            Assert.Equal(new[] { "Carta", "Esposizione: 20:00-24:00" }, new[] { Texts(rows[0]).First(), Texts(rows[0]).Last() });
            // With a Note, its prefixed text sits between the description and the exposure time,
            // and the whole row is compared in order.
            Assert.Equal(new[] { "Vetro", "Note: Solo bottiglie", "Esposizione: 06:00" }, Texts(rows[1]));
        }

        [Fact]
        public void RecyclingCentreShowsOpeningHoursClosuresAndProducts()
        {
            using var harness = new AppHarness();
            // UserData is set before the page is constructed, so anything the page reads from
            // DataManager sees the Torbetro company.
            DataManager.UserData = new UserData { Comune = new ComuneUtente { Azienda = new Azienda { Id = Aziende.Torbetro } } };
            var page = new DettaglioStazioneEcologicaPage(1);
            var viewModel = (DettaglioStazioneEcologicaViewModel)page.BindingContext;

            viewModel.Aperture.AddRange(new[]
            {
                new GiorniApertura { DescrizioneApertura = "Inverno", Lunedi = "08:00-12:00" },
                new GiorniApertura { DescrizioneApertura = "Estate", Sabato = "07:00-13:00" },
            });
            viewModel.Chiusure.AddRange(new[]
            {
                new GiorniChiusura { DescrizioneData = "25/12/2026", DescrizioneChiusura = "Natale" },
                new GiorniChiusura { DescrizioneData = "01/01/2027", DescrizioneChiusura = "Capodanno" },
            });
            viewModel.Prodotti.AddRange(new[] { new RifiutiConferibiliStazioneEcologica { Nome = "Legno" }, new RifiutiConferibiliStazioneEcologica { Nome = "Ferro" } });
            // Sconto and Limite are expected back with a "Sconto: " or "Limite: " prefix, added by
            // the template.
            viewModel.ProdottiScontatiLimitati.AddRange(new[]
            {
                new RifiutiConferibiliStazioneEcologica { Nome = "Olio", Sconto = "10%" },
                new RifiutiConferibiliStazioneEcologica { Nome = "Pile", Limite = "5 kg" },
            });

            // The texts are collected once, after every collection is filled.
            var texts = Texts(page);
            Assert.Equal("Stazione Ecologica", page.Title);
            // Contains on a list needs an exact element match, so each expected string must be a
            // whole label text.
            foreach (var shown in new[] { "Inverno", "08:00-12:00", "Estate", "07:00-13:00", "25/12/2026", "Natale", "01/01/2027",
                "Capodanno", "Legno", "Ferro", "Olio", "Sconto: 10%", "Pile", "Limite: 5 kg" })
                Assert.Contains(shown, texts);
        }

        /// <summary>The texts of the labels under an element, in tree order.</summary>
        static List<string> Texts(Element element) =>
            (element is Label label ? new[] { label.Text } : new string[0])
                .Concat(element.LogicalChildren.SelectMany(Texts))
                .Where(text => !string.IsNullOrEmpty(text)).ToList();
    }
}
