/*
 * Page for a barcode with wrong product data: hands barcode, description and navigation to its
 * view model, binds it, and logs each appearance.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class SchedaProdottoErratoPage : ContentPage
    {
        private readonly string _barcode;

        private SchedaProdottoErratoViewModel _viewModel;

        public SchedaProdottoErratoPage(string barcode, string description)
        {
            _barcode = barcode;
            InitializeComponent();

            _viewModel = new SchedaProdottoErratoViewModel(barcode, description, Navigation);
            _viewModel.Bind(this);
            // Pages pushed from here show a back button with no title.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skipped when no logger is set.
            App.Logger?.TrackPage("scheda_prodotto_barcode_errato");
        }
    }
}
