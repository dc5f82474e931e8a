/*
 * Shows the bookable collection centres from the stored user data and opens the time-slot page for
 * the one tapped, with a toolbar button that opens the profile page. The page is its own binding
 * context, so its markup binds to the list and title properties below.
 */
using IlRifiutologo.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CustomControls;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaCdrPage : ContentPage
    {
        /// <summary>
        /// An expression-bodied getter, so each read goes back to DataManager.UserData.
        /// </summary>
        public System.Collections.Generic.List<StazioneEcologica> ListaCdrPrenotabili => DataManager.UserData.StazioniEcologichePrenotabili;

        /// <summary>
        /// Only Torbetro gets the "Stazione Ecologica" title.
        /// </summary>
        public string TitoloSezione => DataManager.UserData.Comune.Azienda.Id == Aziende.Torbetro ? "Scegli Stazione Ecologica" : "Scegli Centro di Raccolta";

        public SceltaCdrPage()
        {
            InitializeComponent();
            BindingContext = this;

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () => 
                {
                    await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.PrenotazioneCDR));
                })
            });
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = ((ListView)sender).SelectedItem;

            ((ListView)sender).SelectedItem = null;

            if (item != null)
                await Navigation.OpenPageSingleClickAsync(new SceltaOrariPage((StazioneEcologica)item));
        }
    }
}
