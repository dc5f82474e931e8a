/*
 * Code-behind for a report-submission page: it builds a view model from the photo path, location,
 * report type and municipality id, and binds it to the page. On each appearance it reloads the
 * position; ticking the checkbox opens the privacy page while the policy is unread.
 */
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class InvioSegnalazionePage : ContentPage
    {
        private readonly InvioSegnalazioneViewModel _viewModel;

        /// <summary>
        /// Stays true while the constructor runs, so checkbox events raised during
        /// InitializeComponent are ignored.
        /// </summary>
        private bool _firstLoad = true;
        
        public InvioSegnalazionePage(string imageFilePath, Location position, ServiziSapLookups tipoSegnalazione, int idComuneSap)
        {
            InitializeComponent();

            _viewModel = new InvioSegnalazioneViewModel(imageFilePath, position, tipoSegnalazione, idComuneSap, Navigation);
            _viewModel.Bind(this);

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            _firstLoad = false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await _viewModel.LoadPosition();

            App.Logger?.TrackPage("invio_segnalazione");
        }

        void SfCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (_firstLoad)
                return;

            if (!_viewModel.HasReadPrivacyPolicy)
            {
                // Only ticking the box navigates; unticking does nothing.
                if (e.IsChecked.Value)
                    _viewModel.GoToPrivacyCommand.Execute(null);
            }
        }
    }
}
