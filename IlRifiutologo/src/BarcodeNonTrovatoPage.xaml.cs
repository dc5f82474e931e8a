/*
 * A compiled-XAML page that keeps the barcode it was opened with and reports each time it appears
 * to the app logger.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarcodeNonTrovatoPage : ContentPage
    {
        private readonly string _barcode;

        public BarcodeNonTrovatoPage(string barcode)
        {
            InitializeComponent();

            _barcode = barcode;

            // Pages pushed on top of this one show a back button with an empty title.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Skipped when App.Logger is null.
            App.Logger?.TrackPage("barcode_non_trovato");
        }
    }
}
