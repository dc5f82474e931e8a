/*
 * Presents an information page about bins, logs each time it is shown and offers one button that
 * opens the map of distribution points. Both constructors load the XAML layout and blank the
 * back-button title.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformativaBidonciniPage : ContentPage
    {
        public InformativaBidonciniPage()
        {
            InitializeComponent();
            // An empty title means the page pushed on top shows only the back arrow, with no text
            // beside it.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        public InformativaBidonciniPage(Location position, ServiziSapLookups tipoSegnalazione, int idComuneSap)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning from the map logs the page again; nothing is
            // logged when no logger is set.
            App.Logger?.TrackPage("informazioni_bidoncini");
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.OpenPageSingleClickAsync(new ConferimentiMappaPage(ElementMapType.PuntiDiDistribuzione, true));
        }
    }
}
