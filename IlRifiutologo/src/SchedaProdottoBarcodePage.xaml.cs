/*
 * Builds a view model from the given product and this page's Navigation, then binds it to the page
 * after the XAML is loaded; each time the page appears, it logs a page view if a logger is set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchedaProdottoBarcodePage : ContentPage
    {
        readonly Articolo _product;
        readonly SchedaBarcodeProdottoViewModel _viewModel;

        public SchedaProdottoBarcodePage(Articolo product)
        {
            InitializeComponent();
            _product = product;
            _viewModel = new SchedaBarcodeProdottoViewModel(product, Navigation);
            _viewModel.Bind(this);
            // Setting an empty back-button title means pages pushed on top of this one show no
            // text beside their back arrow.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.Logger?.TrackPage("scheda_prodotto_barcode");
        }
    }
}
