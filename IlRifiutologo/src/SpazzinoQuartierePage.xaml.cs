/*
 * Loads the neighbourhood collector's details for the comune, street and house number saved in
 * Settings each time the page appears, and lets the user email that collector. The page is its own
 * binding context. Its properties raise change notifications only when the value actually differs.
 * Sending requires a non-blank email and message, privacy consent and an email matching a pattern,
 * with IsBusy blocking overlapping sends.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    public partial class SpazzinoQuartierePage : ContentPage
    {
        /// <summary>
        /// Created on first read of GoToPrivacyCommand, so later reads return the same instance.
        /// </summary>
        private ICommand _goToPrivacyCommand;

        #region Propriety private

        private SpazzinoQuartiere _spazzino;
        public SpazzinoQuartiere Spazzino
        {
            get => _spazzino;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when a binding writes back
                // what it just read.
                if (object.Equals(_spazzino, value))
                    return;
                _spazzino = value;
                OnPropertyChanged(nameof(Spazzino));
            }
        }

        private string _emailUser;
        public string EmailUser
        {
            get => _emailUser;
            set
            {
                if (string.Equals(_emailUser, value))
                    return;
                _emailUser = value;
                OnPropertyChanged(nameof(EmailUser));
            }
        }

        private string _messaggioUser;
        public string MessaggioUser
        {
            get => _messaggioUser;
            set
            {
                if (string.Equals(_messaggioUser, value))
                    return;
                _messaggioUser = value;
                OnPropertyChanged(nameof(MessaggioUser));
            }
        }

        /// <summary>
        /// Must be true before Button_ClickedAsync will send anything.
        /// </summary>
        private bool _consensoPrivacy;
        public bool ConsensoPrivacy
        {
            get { return _consensoPrivacy; }
            set
            {
                if (_consensoPrivacy == value)
                    return;
                _consensoPrivacy = value;

                OnPropertyChanged(nameof(ConsensoPrivacy));
            }
        }

        private bool _loadedInfo;
        public bool LoadedInfo
        {
            get => _loadedInfo;
            set
            {
                if (_loadedInfo == value)
                    return;

                _loadedInfo = value;
                // NotLoadedInfo is computed and has no setter, so it must be notified here or
                // bindings to it would go stale.
                OnPropertyChanged(nameof(NotLoadedInfo));
                OnPropertyChanged(nameof(LoadedInfo));
            }
        }

        public bool NotLoadedInfo => !LoadedInfo;

        public ICommand GoToPrivacyCommand => _goToPrivacyCommand ?? (_goToPrivacyCommand = new Command(async () => await GoToPrivacyPolicy()));
        

        #endregion Propriety private

        /// <summary>
        /// Read from DataManager.Lookups on every get and never notified, so bindings see only the
        /// value present when they first read it.
        /// </summary>
        public string HtmlContent { get => DataManager.Lookups.InformativaPrivacy; }
        
        public SpazzinoQuartierePage()
        {
            InitializeComponent();
            BindingContext = this;
        }

        /// <summary>
        /// Runs on every appearance, so the collector data is fetched again after returning to this
        /// page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await GetInfo();
        }

        private async Task GetInfo()
        {
            // Reset first so NotLoadedInfo is true during the fetch; if the fetch fails it stays
            // false and Spazzino keeps its previous value.
            LoadedInfo = false;
            try
            {
                // The last argument is true only when the saved user type is Azienda.
                Spazzino = await TorbetroServices.GetDataSpazzinoQuartiere(
                    Settings.Current.ComuneSelezionato.Id,
                    Settings.Current.IndirizzoSelezionato.Id,
                    Settings.Current.NumeroCivicoSelezionato.Id,
                    Settings.Current.TipoUtenza == TipoUtenza.Azienda);

                LoadedInfo = true;
            }
            catch (Exception e)
            {
                // Failures are only logged; the user sees no alert.
                App.Logger?.Report(e, Settings.Current.GetConfigData());
            }
        }

        private async void Button_ClickedAsync(object sender, EventArgs e)
        {
            // Guards against a second tap starting another send while one is in flight.
            if (IsBusy)
                return;

            if (string.IsNullOrWhiteSpace(EmailUser) || string.IsNullOrWhiteSpace(MessaggioUser) || !ConsensoPrivacy)
            {
                await App.DisplayAlert("Campi obbligatori", "Attenzione", "OK");
                return;
            }

            if (!Regex.IsMatch(EmailUser, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
            {
                await App.DisplayAlert("Specificare un'email valida", "", "OK");
                return;
            }

            // Set only after validation, so the early returns above never leave the page busy.
            IsBusy = true;

            try
            {
                await TorbetroServices.InviaMailSpazzino(Spazzino.EmailSpazzino, EmailUser, MessaggioUser);
                App.Logger?.TrackEvent("invio_mail_spazzino_ok", new Dictionary<string, string>());
                await App.DisplayAlert("Messaggio inviato correttamente.", "", "OK");
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, new Dictionary<string, string>
                {
                    {"EmailSpazzino", Spazzino?.EmailSpazzino},
                    {"EmailUser",EmailUser},
                    {"MessaggioUser", MessaggioUser }
                });
                await App.DisplayAlert("Errore nell'invio", "Errore", "OK");
            }
            finally
            {
                // In finally so a failed send does not block later attempts.
                IsBusy = false;
            }
        }

        private async void GoToSegnalazioni_ClickedAsync(object sender, EventArgs e)
        {
            // Pops this page first, then switches the main tabbed page to the reports section.
            await Navigation.PopAsync();
            MainTabbedPage.Instance.ChangeTab(Section.Segnalazioni);
        }
        private async Task GoToPrivacyPolicy()
        {
            await GenericUtility.OpenUrl("https://www.wasteguide.example/privacy_policy/");
        }
    }
}
