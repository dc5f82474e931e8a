/*
 * Collects contact and address details for an Ingombranti or Sfalci pickup booking, checks that
 * the user may book, and moves on to ModalitaEsposizionePage. Fields start from saved settings,
 * and InitData fills name, codice fiscale or mobile number from the login info when nothing was
 * saved. LoadData reloads comuni, addresses and civic numbers from the remote services and decides
 * whether the civic number is picked from a list or typed in. Avanti validates the fields, asks
 * the service about eligibility, writes the choices back to settings, and loads the pickup
 * configuration into DataManager before navigating. Every remote call is wrapped so that failures
 * end in an alert and IsBusy is cleared.
 */
namespace IlRifiutologo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using IlRifiutologo.Data;
    using IlRifiutologo.Net;

    using Xamarin.Forms;

    public class PrenotazioneAnagraficaViewModel : ImpostazioniComuneViewModel
    {
        /// <summary>
        /// Initial values come from settings. InitData later replaces the name, codice fiscale and
        /// phone when their saved values are null or empty; NumeroCivico has no such fallback.
        /// </summary>
        private string _nomeCognome = Settings.Current.OauthNomeCognome;
        
        private string _telefonoCellulare = Settings.Current.OauthTelefonoCellulare;

        private string _codiceFiscale = Settings.Current.OauthCodiceFiscale;

        private string _numeroCivico = Settings.Current.RitiroNumeroCivico;

        /// <summary>
        /// Ingombranti is the default type and IsSfalci starts false, so exactly one of the two is
        /// set at construction.
        /// </summary>
        private bool _isIngombranti = true;

        private bool _isSfalci;

        public ICommand AvantiCommand => GetCommand();

        public ICommand SelectRitiroTypeCommand => GetCommand();

        public string NomeCognome
        {
            get => this._nomeCognome;

            set
            {
                if (string.Equals(this._nomeCognome, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._nomeCognome = value;
                OnPropertyChanged(nameof(NomeCognome));
            }
        }

        public string TelefonoCellulare
        {
            get => this._telefonoCellulare;

            set
            {
                if (string.Equals(this._telefonoCellulare, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._telefonoCellulare = value;
                OnPropertyChanged(nameof(TelefonoCellulare));
            }
        }

        public string CodiceFiscale
        {
            get => this._codiceFiscale;

            set
            {
                if (string.Equals(this._codiceFiscale, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._codiceFiscale = value;
                OnPropertyChanged(nameof(CodiceFiscale));
            }
        }

        public string NumeroCivico
        {
            get => this._numeroCivico;

            set
            {
                if (string.Equals(this._numeroCivico, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._numeroCivico = value;
                OnPropertyChanged(nameof(NumeroCivico));
            }
        }

        public bool IsIngombranti
        {
            get => this._isIngombranti;

            set
            {
                if (this._isIngombranti == value)
                {
                    return;
                }

                this._isIngombranti = value;
                OnPropertyChanged(nameof(IngombrantiImage));
                OnPropertyChanged(nameof(IngombrantiTextColor));
                OnPropertyChanged(nameof(IsIngombranti));
            }
        }

        public bool IsSfalci
        {
            get => this._isSfalci;

            set
            {
                if (this._isSfalci == value)
                {
                    return;
                }

                this._isSfalci = value;
                OnPropertyChanged(nameof(SfalciImage));
                OnPropertyChanged(nameof(SfalciTextColor));
                OnPropertyChanged(nameof(IsSfalci));
            }
        }

        /// <summary>
        /// Garden waste pickup is offered only when the user's StatoRitiro is AttivoIngombrantiSfalci.
        /// </summary>
        public bool HasSfalci => DataManager.UserData.StatoRitiro == StatiRitiro.AttivoIngombrantiSfalci;

        /// <summary>
        /// Nothing raises this derived flag on its own, so LoadData and IndirizzoSelected raise its
        /// notification by hand after civic visibility may have changed.
        /// </summary>
        public bool IsNotCivicoVisible => !IsCivicoVisible;

        public string IngombrantiImage => !IsIngombranti ? "truck_off" : "truck_on";

        public string SfalciImage => !IsSfalci ? "sfalci_off" : "sfalci_on";

        /// <summary>
        /// Green when the type is selected, grey otherwise. The IsIngombranti setter notifies this
        /// and the image together.
        /// </summary>
        public Color IngombrantiTextColor => Color.FromHex(IsIngombranti ? "#67a720" : "#b2c0cc");

        public Color SfalciTextColor => Color.FromHex(IsSfalci ? "#67a720" : "#b2c0cc");

        public string GreenPhoneNumber => Data.DataManager.UserData.Comune.Azienda.RitiroIngombranti.NumeroTelefonoCellulare;

        public string Nominativo => Data.DataManager.LoginUserInfo.Nominativo;

        public PrenotazioneAnagraficaViewModel(INavigation navigation) : base(navigation)
        {
            AddCommand(nameof(AvantiCommand), new Command(async () =>
            {
                await Avanti();
            }));

            // "ingombranti" selects Ingombranti, and any other string or null selects Sfalci. Both
            // flags are set, so exactly one stays true.
            AddCommand(nameof(SelectRitiroTypeCommand), new Command(type =>
            {
                IsIngombranti = (string)type == "ingombranti";
                IsSfalci = !IsIngombranti;
            }));

            // Runs after the field initializers, so it only replaces values that settings left
            // empty.
            InitData();
        }

        #region Public Methods
        public override async Task LoadData()
        {
            try
            {
                await App.CheckConnection();

                this.IsBusy = true;

                // Pickup-specific saved choices win, and the general selected comune and address
                // are the fallback. Both must end up non-null, because their Id is read below.
                this.SelectedComune = Settings.Current.RitiroComune ?? Settings.Current.ComuneSelezionato;
                this.SelectedIndirizzo = Settings.Current.RitiroIndirizzo ?? Settings.Current.IndirizzoSelezionato;

                // The three lookups run in sequence: addresses need the comune's Id, and civic
                // numbers need the address's Id.
                var comuni = await TorbetroServices.GetComuni("ritiro");
                var dizionarioIndirizzi = await TorbetroServices.GetIndirizzi(SelectedComune.Id);
                var dizionarioCivici = await TorbetroServices.GetCivici(SelectedIndirizzo.Id);

                // A null result clears the collection instead of leaving old entries in it.
                Comuni.ReplaceRange(comuni ?? new List<Comune>());
                Indirizzi.ReplaceRange(dizionarioIndirizzi ?? new List<Address>());

                // A non-empty civic list means the civic number is chosen from Civici. Otherwise
                // SelectedCivico is cleared and the typed NumeroCivico is used.
                if (dizionarioCivici != null && dizionarioCivici.Any())
                {
                    this._hasCivico = true;
                    Civici.ReplaceRange(dizionarioCivici);
                    this.SelectedCivico = Settings.Current.RitiroCivico ?? Settings.Current.NumeroCivicoSelezionato;
                    this.IsCivicoVisible = true;
                }
                else
                {
                    this._hasCivico = false;
                    this.IsCivicoVisible = false;
                    this.SelectedCivico = null;
                }

                OnPropertyChanged(nameof(IsNotCivicoVisible));
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion

        #region Private Methods
        private void InitData()
        {
            // Tests the saved setting rather than the property, so a value restored from settings
            // is never overwritten by login data.
            if (string.IsNullOrEmpty(Settings.Current.OauthNomeCognome))
            {
                NomeCognome = Data.DataManager.LoginUserInfo.Nominativo;
            }

            if (string.IsNullOrEmpty(Settings.Current.OauthCodiceFiscale))
            {
                CodiceFiscale = Data.DataManager.LoginUserInfo.CodiceFiscale;
            }

            if (string.IsNullOrEmpty(Settings.Current.OauthTelefonoCellulare))
            {
                TelefonoCellulare = Data.DataManager.LoginUserInfo.Cellulare;
            }
        }

        protected override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            App.Logger?.TrackPage("prenotazione_ingombranti_anagrafica");
        }

        /// <summary>
        /// The base handling runs first and may change IsCivicoVisible; only then is the inverse
        /// flag refreshed.
        /// </summary>
        protected override async Task IndirizzoSelected(Address indirizzo)
        {
            await base.IndirizzoSelected(indirizzo);

            OnPropertyChanged(nameof(IsNotCivicoVisible));
        }

        private async Task Avanti()
        {
            // CheckFields shows its own alert for the first invalid field. A failed check returns
            // before IsBusy is touched.
            if (await CheckFields() == false)
            {
                return;
            }

            this.IsBusy = true;

            // If either of these two awaits throws, IsBusy is reset and an alert is shown.
            try
            {
                var isAlreadyLoggedOauth = await DataManager.CheckIsAlreadyLogged();
                // A non-empty string is the service's reason for refusing the booking and is shown
                // as is; null or empty lets the booking go on. The comune Id and the Sfalci flag
                // decide which pickup is checked.
                var canReserveUserInfo = (await TorbetroServices.CanUserReserveAsync(this.SelectedComune.Id, IsSfalci, isAlreadyLoggedOauth));

                if (!string.IsNullOrEmpty(canReserveUserInfo))
                {
                    this.IsBusy = false;
                    await App.DisplayAlert(canReserveUserInfo, "", "OK");
                    return;
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex);
                this.IsBusy = false;
                await App.DisplayAlert("Sì è verificato un errore", "", "OK");
                return;
            }

            // Settings are written only after the eligibility check passes, so a refused booking
            // leaves the earlier saved values in place.
            Settings.Current.OauthNomeCognome = this.NomeCognome;
            Settings.Current.OauthCodiceFiscale = this.CodiceFiscale;
            Settings.Current.OauthTelefonoCellulare = this.TelefonoCellulare;
            Settings.Current.RitiroComune = this.SelectedComune;
            Settings.Current.RitiroIndirizzo = this.SelectedIndirizzo;

            // Only one form of civic number is kept: a civic picked from the list clears the typed
            // number, and a typed number clears the picked civic.
            if (IsCivicoVisible)
            {
                Settings.Current.RitiroNumeroCivico = null;
                Settings.Current.RitiroCivico = SelectedCivico;
            }
            else
            {
                Settings.Current.RitiroNumeroCivico = NumeroCivico;
                Settings.Current.RitiroCivico = null;
            }

            try
            {
                // Reads the comune and address back from the settings just written. RitiroCivico
                // is null when the number was typed, so a null civic Id is passed.
                DataManager.ConfigurazionePrenotazioneRitiro = await TorbetroServices.GetConfigurazioneRitiroASync(this.Settings.RitiroComune.Id,
                                                                                                               this.Settings.RitiroIndirizzo.Id,
                                                                                                               this.Settings.RitiroCivico?.Id,
                                                                                                               this.IsSfalci);

                // Stores the chosen type on the returned configuration, so the object held by
                // DataManager carries it.
                DataManager.ConfigurazionePrenotazioneRitiro.IsSfalci = this.IsSfalci;

                // This warning about civic numbers is shown only for Norsavik.
                if (DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
                {
                    await App.DisplayAlert("Se non trova il suo numero civico, è necessario chiamare il call center. Eventuali richieste effettuate con civico errato non garantiscono il servizio.", "Attenzione", "OK");
                }

                await Navigation.OpenPageSingleClickAsync(new ModalitaEsposizionePage(), nameof(Avanti));
            }
            catch (Exception ex)
            {
                App.Logger.Report(ex);
                await App.DisplayAlert("Sì è verificato un errore", "", "OK");
            }
            finally
            {
                // Also clears IsBusy after success, because only the early exits above reset it
                // themselves.
                IsBusy = false;
            }
        }

        private async Task<bool> CheckFields()
        {
            if (string.IsNullOrWhiteSpace(NomeCognome))
            {
                await App.DisplayAlert("Inserire un nominativo", "", "OK");
                return false;
            }

            if (string.IsNullOrWhiteSpace(TelefonoCellulare))
            {
                await App.DisplayAlert("Inserire un numero di telefono", "", "OK");
                return false;
            }

            // long.TryParse rejects letters and inner spaces, but it allows a leading sign and
            // surrounding whitespace. For example, "3331234" (7 characters) passes, "333 1234"
            // fails to parse, and "123456" fails the length check; more than 19 digits overflows
            // long and also fails.
            if (TelefonoCellulare.Length < 7 || !long.TryParse(TelefonoCellulare, out long result))
            {
                await App.DisplayAlert("Il numero di cellulare deve contenere almeno 7 cifre numeriche", "", "OK");
                return false;
            }

            if (string.IsNullOrWhiteSpace(CodiceFiscale))
            {
                await App.DisplayAlert("Inserire il Codice Fiscale", "", "OK");
                return false;
            }

            // The value is trimmed and upper-cased before matching, so lower case and surrounding
            // spaces pass, though the stored value is left as typed. The pattern requires exactly
            // 16 characters: six letters, two digits, a letter, two digits, a letter, three digits
            // and a letter, e.g. "ABCDEF12G34H567I".
            if (!Regex.IsMatch(CodiceFiscale.Trim().ToUpperInvariant(), "^[A-Z]{6}[0-9]{2}[A-Z][0-9]{2}[A-Z][0-9]{3}[A-Z]$"))
            {
                await App.DisplayAlert("Il formato del codice fiscale non è corretto", "", "OK");
                return false;
            }

            // Either a typed NumeroCivico or a SelectedCivico satisfies this check, whichever
            // input IsCivicoVisible shows.
            if (string.IsNullOrWhiteSpace(NumeroCivico) && this.SelectedCivico == null)
            {
                await App.DisplayAlert("Inserire un numero civico", "", "OK");
                return false;
            }

            return true;
        }
        #endregion
    }
}
