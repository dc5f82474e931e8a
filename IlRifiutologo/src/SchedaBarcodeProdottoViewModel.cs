using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// Sheet of a scanned product: its parts, each with the disposal options of its macro-product,
    /// and the way to report a wrong sheet.
    /// </summary>
    public class SchedaBarcodeProdottoViewModel : ViewModelBase
    {
        public ICommand ReportErrorCommand => GetCommand();

        public Articolo Articolo { get; }

        public SchedaBarcodeProdottoViewModel(Articolo articolo, INavigation navigation) : base(navigation)
        {
            Articolo = articolo;
            AddCommand(nameof(ReportErrorCommand), new Command(async () => await Navigation.OpenPageSingleClickAsync(new SchedaProdottoErratoPage(Articolo.Barcode, Articolo.Descrizione), nameof(ReportErrorCommand))));

            // The parts' disposal options get the same commands as a searched product's, set on
            // these very macro-products by SchedaProdottoViewModel.
            new SchedaProdottoViewModel(new Prodotto { Nome = articolo.Nome, MacroProdotti = articolo.Parts.Where(x => x.MacroProdotto != null).Select(x => x.MacroProdotto).ToList() }, navigation);
        }
    }
}
