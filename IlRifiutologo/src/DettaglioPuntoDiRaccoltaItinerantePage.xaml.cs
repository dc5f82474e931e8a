/*
 * A Xamarin.Forms page built around one PuntoDiRaccoltaItinerante, which it exposes as Pdr and
 * passes, with its Navigation, to a view model that is then bound to the page.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class DettaglioPuntoDiRaccoltaItinerantePage : ContentPage
    {
        DettaglioPuntoDiRaccoltaItineranteViewModel _viewModel;

        public PuntoDiRaccoltaItinerante Pdr { get; }

        public DettaglioPuntoDiRaccoltaItinerantePage(PuntoDiRaccoltaItinerante pdr)
        {
            InitializeComponent();
            // This must follow InitializeComponent, because that call creates ChiusureRepeater
            // from the XAML.
            ChiusureRepeater.ItemTemplate = CreaTemplateGiorniChiusura();

            Pdr = pdr;
            _viewModel = new DettaglioPuntoDiRaccoltaItineranteViewModel(this.Navigation, pdr);
            _viewModel.Bind(this);
        }
    }
}
