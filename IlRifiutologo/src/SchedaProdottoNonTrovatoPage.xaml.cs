/*
 * A Xamarin.Forms page that builds its view model from the given barcode and its own Navigation,
 * binds the view model to itself, and reports a page view each time it appears.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class SchedaProdottoNonTrovatoPage : ContentPage
    {
        readonly string _barcode;
        readonly SchedaProdottoNonTrovatoViewModel _viewModel;

        public SchedaProdottoNonTrovatoPage(string barcode)
        {
            InitializeComponent();
            _barcode = barcode;
            _viewModel = new SchedaProdottoNonTrovatoViewModel(barcode, Navigation);
            _viewModel.Bind(this);
            // The empty title hides the back-button text on pages pushed after this one.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // If App.Logger is null, the page view is not tracked.
            App.Logger?.TrackPage("scheda_prodotto_non_trovato");
        }
    }
}
