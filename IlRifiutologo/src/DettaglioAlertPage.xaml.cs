/*
 * Shows the details of one Alert and opens its link. The constructor that takes an alert builds a
 * view model from the alert and the page's Navigation, then binds it to the page. When the page
 * appears, and when the button is clicked, analytics events are logged that read the alert's title
 * and send date through that view model.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Xamarin.Forms;
#endregion

namespace IlRifiutologo
{
    public partial class DettaglioAlertPage : ContentPage
    {
        readonly DettaglioAlertViewModel _viewModel;

        public DettaglioAlertPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before the view
        /// model binds to the page.
        /// </summary>
        public DettaglioAlertPage(Alert alert) : this()
        {
            _viewModel = new DettaglioAlertViewModel(alert, this.Navigation);
            _viewModel.Bind(this);

            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        async void Handle_Clicked(object sender, EventArgs e)
        {
            // The null-conditional call skips logging when App.Logger is null, but the link still
            // opens; dates are sent as day/month/year with 24-hour time.
            App.Logger?.TrackEvent("click_btn_dettaglio_notifica", new Dictionary<string, string>()
            {
                {"titolo_notifica", _viewModel.Alert.Title.ToString() },
                {"link_btn", _viewModel.Alert.Link.ToString() },
                {"data_invio_notifica", _viewModel.Alert.DateSent.ToString("dd/MM/yyyy HH:mm")}
            });

            await App.GoToUrl(_viewModel.Alert.Link);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.Logger?.TrackPage("dettaglio_notifica");
            // The page name and the view event are tracked on every appearance, including returns
            // from pages pushed on top.
            App.Logger?.TrackEvent("view_dettaglio_notifica", new Dictionary<string, string>()
            {
                {"titolo_notifica", _viewModel.Alert.Title.ToString() },
                {"data_invio_notifica", _viewModel.Alert.DateSent.ToString("dd/MM/yyyy HH:mm")}
            });
        }
    }
}
