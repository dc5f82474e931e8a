/*
 * Shows one report's details by id: the constructor stores the id and binds a view model given the
 * page's navigation, and each appearance reloads the report before logging a page view.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioSegnalazionePage : ContentPage
    {
        private DettaglioSegnalazioneViewModel _viewModel;
        private readonly string _id;

        public DettaglioSegnalazionePage(string id)
        {
            _id = id;

            InitializeComponent();

            _viewModel = new DettaglioSegnalazioneViewModel(Navigation);

            _viewModel.Bind(this);

            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning to this page reloads the report; tracking
            // waits until loading finishes.
            await _viewModel.LoadSegnalazione(_id);

            App.Logger?.TrackPage("dettaglio_segnalazione");
        }
    }
}
