/*
 * Shows whether the app is linked to Alexa and lets the user start linking or unlinking.
 * CheckStatus asks the service for the link state, then updates IsLinked, IsNotLinked and
 * StatusDescription. It runs when the page appears and whenever the App sends the "checkStatus"
 * message. Link and Unlink open an external URL through Launcher, falling back to App.GoToUrl when
 * that fails. Unlink then refreshes the status.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class AlexaViewModel : ViewModelBase
    {
        ICommand _linkCommand;
        ICommand _unlinkCommand;
        // ReSharper disable once InconsistentNaming
        ICommand _settingsCommand;
        bool _isLinked;
        string _statusDescription;

        public ICommand LinkCommand => _linkCommand ?? (_linkCommand = new Command(async () => await Link()));
        public ICommand UnlinkCommand => _unlinkCommand ?? (_unlinkCommand = new Command(async () => await Unlink()));
        public ICommand OpenSettingsCommand => _settingsCommand ?? (
            _settingsCommand = new Command(() => OpenSettings())
        );

        /// <summary>
        /// The settings entry is shown only on Android, matching the platform check in
        /// OpenSettings.
        /// </summary>
        public bool IsVisibleLinkSettings => Device.RuntimePlatform == Device.Android;

        public bool IsLinked
        {
            get => _isLinked;
            set
            {
                if (_isLinked == value) return;

                _isLinked = value;
                // IsNotLinked is computed from IsLinked, so both must be notified together.
                OnPropertyChanged(nameof(IsNotLinked));
                OnPropertyChanged(nameof(IsLinked));
            }
        }
        public bool IsNotLinked => !IsLinked;

        public string StatusDescription
        {
            get => _statusDescription;
            set
            {
                if (string.Equals(_statusDescription, value, StringComparison.Ordinal)) return;
                _statusDescription = value;
                OnPropertyChanged(nameof(StatusDescription));
            }
        }

        public string UserDescription => "Per modificare le impostazioni utente vai su ";
        public string UserDescriptionUrl =>
            "https://www.wasteapp.example/user";

        public AlexaViewModel(INavigation navigation) : base(navigation)
        {
            IsBusy = true;
            // Lets the App trigger a status refresh, with busy shown around it, without going
            // through OnAppearing.
            Xamarin.Forms.MessagingCenter.Subscribe<App>(this, "checkStatus", async (sender)
                        =>
                {
                    IsBusy = true;
                    await CheckStatus();
                    IsBusy = false;
                });
        }
        
        /// <summary>
        /// async void, because it overrides an event-style handler. The finally block clears busy
        /// even if CheckStatus throws.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            IsBusy = true;
            try
            {
                await CheckStatus();
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task CheckStatus()
        {
            IsLinked = await CheckLink();

            StatusDescription = IsLinked ? "Il Rifiutologo è collegato ad Alexa.\nVuoi scollegarlo?"
                                          : "Il Rifiutologo non è collegato ad Alexa.\nVuoi collegarlo?";

            // Raised explicitly because the setters skip the notification when a value has not
            // changed.
            OnPropertyChanged(nameof(IsLinked));
            OnPropertyChanged(nameof(IsNotLinked));
            OnPropertyChanged(nameof(StatusDescription));
        }

        async Task<bool> CheckLink()
        {
            // Called outside the try, so a connection failure goes to the caller instead of
            // becoming a false result.
            await App.CheckConnection();
            try
            {
                return await Net.TorbetroServices.GetIsLinkedAsync(App.ApplicationId);
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare",
                                       "Errore", "OK");
            }

            // Reached only after a reported failure, so an error is shown as not linked.
            return false;
        }

        async Task Link()
        {
            await App.CheckConnection();
            IsBusy = true;
            try
            {
                // Tries the Alexa app URL first; if it cannot be opened, the fallback URL is
                // opened through App.GoToUrl.
                var opened = await Launcher.TryOpenAsync(AlexaServices.AlexaAppUrl);
                if (!opened)
                    await App.GoToUrl(AlexaServices.AmazonUrl);
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare",
                                       "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task Unlink()
        {
            await App.CheckConnection();
            IsBusy = true;
            try
            {
                var opened = await Launcher.TryOpenAsync(AlexaServices.UnlinkUrl);
                if (!opened)
                    await App.GoToUrl(AlexaServices.UnlinkFallbackUrl);
                // Refreshes the status after the unlink URL is opened.
                await CheckStatus();
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare",
                                       "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        void OpenSettings()
        {
            // Does nothing on other platforms.
            if (Device.RuntimePlatform == Device.Android)
                DependencyService.Get<IAndroidSettings>().OpenDefaultSettings();
        }
    }
}
