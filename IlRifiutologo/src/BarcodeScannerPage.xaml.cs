/*
 * Hosts barcode scanning: the constructor hands the page's navigation to a view model bound to
 * this page, and each appearance logs a page view when a logger is set.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class BarcodeScannerPage : ContentPage
    {
        private BarcodeScannerViewModel _viewModel;

        public BarcodeScannerPage()
        {
            InitializeComponent();
            _viewModel = new BarcodeScannerViewModel(this.Navigation);
            _viewModel.Bind(this);

            // Pages pushed from here show an empty back-button title.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Logger?.TrackPage("barcode_scan");
        }
    }
}
