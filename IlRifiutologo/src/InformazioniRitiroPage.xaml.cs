using System;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class InformazioniRitiroPage : ContentPage
    {
        public InformazioniRitiroPage(bool showBannerCambiaFinale = true, bool forceHidePrenotaDaApp = false)
        {
            InitializeComponent();
            // The two constructor flags are passed straight to the view model, which also receives
            // this page's Navigation.
            var viewModel = new InformazioniRitiroViewModel(Navigation, showBannerCambiaFinale, forceHidePrenotaDaApp);
            viewModel.Bind(this);
            // An empty title means pages pushed on top of this one show a back button with no
            // text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The null-conditional skips tracking when App.Logger is null; tracking runs on every
            // appearance, not just the first.
            App.Logger?.TrackPage("informazioni_ritiro");
        }

        /// <summary>
        /// Event handlers must return void, so this handler is async void and nothing awaits the
        /// URL opening.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await GenericUtility.OpenUrl("http://www.rifiuti-info.example/cambiailfinale");
        }
    }
}
