/*
 * Runs at startup: it asks a remote service whether this platform and build are under maintenance,
 * must update or may update, and then loads the app's data and opens the main page. Maintenance
 * and required-update results replace the root page and end the flow, so no data is loaded. An
 * optional update only prompts and then continues. A failure in the check is reported and loading
 * still runs.
 */
using IlRifiutologo.Net;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingScreenPage : ContentPage
    {
        public LoadingScreenPage()
        {
            InitializeComponent();
            // Lets the page's XAML bind to the page's own properties, such as IsBusy.
            BindingContext = this;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await CheckUpdate();
        }

        private async Task CheckUpdate()
        {
            try
            {
                var updateResult = await TorbetroServices.IsUpdateAvailable(DeviceInfo.Platform.ToString(), AppInfo.BuildString);

                // Maintenance is checked before the required update, so if the service flags both,
                // the maintenance page wins.
                if (updateResult.MaintenanceActive)
                {
                    Application.Current.MainPage = new NavigationPage(new MaintenancePage(updateResult))
                    {
                        BarBackgroundColor = Color.FromHex("#44870a"),
                        BarTextColor = Color.White
                    };
                    return;
                }

                if (updateResult.UpdateRequired)
                {
                    Application.Current.MainPage = new NavigationPage(new UpdateRequiredPage(updateResult))
                    {
                        BarBackgroundColor = Color.FromHex("#44870a"),
                        BarTextColor = Color.White
                    };
                    return;
                }

                // Whether the user answers No or opens the store, the flow goes on to load the
                // data.
                if (updateResult.UpdateAvailable)
                {
                    var update = await App.DisplayQuestion("C'è una nuova versione dell'app disponibile sullo store. Vuoi aggiornare adesso?", string.Empty, "Sì", "No");

                    if (update)
                    {
                        await App.GoToUrl(updateResult.UrlStore);
                    }
                }
            }
            catch (Exception ex)
            {
                // The logger may be null, and then the error is dropped silently. In both cases
                // the flow goes on to load the data.
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
            }

            try
            {
                IsBusy = true;
                await LoadData();
            }
            finally
            {
                // The finally block clears the busy flag even if loading throws.
                IsBusy = false;
            }
        }

        private async Task LoadData()
        {
            //per android il caricamento che termina prima non fa vedere la schermata di caricamento ad animazione
            if (Device.RuntimePlatform == Device.Android)
                await Task.Delay(1000);

            // Home coordinates are looked up only when an address is chosen but its position has
            // not yet been stored. The result is cached in settings.
            if (Settings.Current.CoordinateIndirizzoCasaSelezionato == null &&
                Settings.Current.IndirizzoSelezionato != null)
            {
                Settings.Current.CoordinateIndirizzoCasaSelezionato = await MapUtility.GetHomePosition();
            }

            await SyncManager.LoadData();
            // The loaded flag is set before navigation, so the main page sees the data as ready.
            App.IsLoaded = true;
            App.GoToMainPage();
        }

    }
}
