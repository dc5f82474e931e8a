/*
 * Creates its view model with the page's navigation and binds it; each time the page appears, it
 * has the view model check available services, passing true and logging a page view only when the
 * main tabbed page's current page is this type.
 */
using System;

using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class SegnalazioniPage : ContentPage
    {
        private readonly SegnalazioniViewModel _viewModel;

        public SegnalazioniPage()
        {
            InitializeComponent();

            _viewModel = new SegnalazioniViewModel(Navigation);

            _viewModel.Bind(this);

            // The empty title means pages pushed from here show no text on their back button.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (MainTabbedPage.Instance.CurrentPage is SegnalazioniPage)
            {
                // track
                App.Logger?.TrackPage("segnalazioni");
                await _viewModel.CheckAvailableServices(true);
            }
            else
            {
                await _viewModel.CheckAvailableServices(false);
            }
        }
    }
}
