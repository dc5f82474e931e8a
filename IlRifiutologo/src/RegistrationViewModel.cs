/*
 * Backs a registration form. The constructor uses the registration type to decide whether the
 * customer and contract code fields are shown and required. Bound properties hold the user's
 * entries and raise change notifications only when a value really changes. RegisterCommand runs
 * Register, which first runs CheckFields; CheckFields stops at the first failing rule and shows
 * its alert. Register then sends the data through TorbetroServices.RegisterAsync, shows the
 * outcome, logs an analytics event and pops the page. GoToPrivacyCommand marks the policy as read
 * and opens it for the user's municipality.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Essentials;

namespace IlRifiutologo
{
    /// <summary>
    /// Inherits Navigation, IsBusy and the OnAppearing hook from ViewModelBase.
    /// </summary>
    public class RegistrationViewModel : ViewModelBase
    {
        #region Private Variables

        ICommand _registerCommand;
        ICommand _goToPrivacyCommand;
        string codiceCliente;
        bool isRequiredCodiceCliente;
        bool isVisibleCodiceCliente;
        string codiceContratto;
        bool isRequiredCodiceContratto;
        bool isVisibleCodiceContratto;
        string nomeCognome;
        string telefonoCellulare;
        string codiceFiscale;
        string email;
        string password;
        string passwordConferma;
        /// <summary>
        /// Compared with LoginKeys.PrenotazioneCDR and LoginKeys.RitiroIngombranti to choose
        /// fields, tracked page names and event names; any other value matches none of these
        /// branches.
        /// </summary>
        string tipoRegistrazione;
        bool consensoPrivacy;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the type through its property so the change is notified. PrenotazioneCDR shows and
        /// requires both codes. RitiroIngombranti sets all four flags to false, which is already
        /// their default. For any other type the flags also stay false, so the code fields are
        /// hidden and not checked.
        /// </summary>
        public RegistrationViewModel(Xamarin.Forms.INavigation navigation, string tipoRegistrazione) :
            base(navigation)
        {
            TipoRegistrazione = tipoRegistrazione;

            if (TipoRegistrazione == LoginKeys.PrenotazioneCDR)
            {
                IsRequiredCodiceCliente = true;
                IsVisibleCodiceCliente = true;
                IsRequiredCodiceContratto = true;
                IsVisibleCodiceContratto = true;
            }
            else
            {
                if (TipoRegistrazione == LoginKeys.RitiroIngombranti)
                {
                    IsRequiredCodiceCliente = false;
                    IsVisibleCodiceCliente = false;
                    IsRequiredCodiceContratto = false;
                    IsVisibleCodiceContratto = false;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Created on first read and cached in _registerCommand, so bindings reuse one instance;
        /// the command parameter is ignored.
        /// </summary>
        public ICommand RegisterCommand => _registerCommand ?? (_registerCommand = new Xamarin.Forms.Command(async alert => await Register()));

        public ICommand GoToPrivacyCommand => _goToPrivacyCommand ?? (_goToPrivacyCommand = new Xamarin.Forms.Command(async alert => await GoToPrivacy()));

        public string CodiceCliente
        {
            get => codiceCliente;
            set
            {
                // Ordinal comparison means a change in letter case counts as a new value and
                // raises PropertyChanged, while assigning an equal string raises nothing; the
                // other string properties follow the same pattern.
                if (string.Equals(codiceCliente, value, StringComparison.Ordinal))
                    return;

                codiceCliente = value;
                OnPropertyChanged(nameof(CodiceCliente));
            }
        }

        public bool IsRequiredCodiceCliente
        {
            get => isRequiredCodiceCliente;
            set
            {
                if (isRequiredCodiceCliente == value)
                    return;

                isRequiredCodiceCliente = value;
                OnPropertyChanged(nameof(IsRequiredCodiceCliente));
            }
        }

        public bool IsVisibleCodiceCliente
        {
            get => isVisibleCodiceCliente;
            set
            {
                if (isVisibleCodiceCliente == value)
                    return;

                isVisibleCodiceCliente = value;
                OnPropertyChanged(nameof(IsVisibleCodiceCliente));
            }
        }

        public string CodiceContratto
        {
            get => codiceContratto;
            set
            {
                if (string.Equals(codiceContratto, value, StringComparison.Ordinal))
                    return;

                codiceContratto = value;
                OnPropertyChanged(nameof(CodiceContratto));
            }
        }

        public bool IsRequiredCodiceContratto
        {
            get => isRequiredCodiceContratto;
            set
            {
                if (isRequiredCodiceContratto == value)
                    return;

                isRequiredCodiceContratto = value;
                OnPropertyChanged(nameof(IsRequiredCodiceContratto));
            }
        }

        public bool IsVisibleCodiceContratto
        {
            get => isVisibleCodiceContratto;
            set
            {
                if (isVisibleCodiceContratto == value)
                    return;

                isVisibleCodiceContratto = value;
                OnPropertyChanged(nameof(IsVisibleCodiceContratto));
            }
        }

        public string NomeCognome
        {
            get => nomeCognome;
            set
            {
                if (string.Equals(nomeCognome, value, StringComparison.Ordinal))
                    return;

                nomeCognome = value;
                OnPropertyChanged(nameof(NomeCognome));
            }
        }

        public string TelefonoCellulare
        {
            get => telefonoCellulare;
            set
            {
                if (string.Equals(telefonoCellulare, value, StringComparison.Ordinal))
                    return;

                telefonoCellulare = value;
                OnPropertyChanged(nameof(TelefonoCellulare));
            }
        }

        public string CodiceFiscale
        {
            get => codiceFiscale;
            set
            {
                if (string.Equals(codiceFiscale, value, StringComparison.Ordinal))
                    return;

                codiceFiscale = value;
                OnPropertyChanged(nameof(CodiceFiscale));
            }
        }

        public string Email
        {
            get => email;
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                    return;

                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (string.Equals(password, value, StringComparison.Ordinal))
                    return;

                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string PasswordConferma
        {
            get => passwordConferma;
            set
            {
                if (string.Equals(passwordConferma, value, StringComparison.Ordinal))
                    return;

                passwordConferma = value;
                OnPropertyChanged(nameof(PasswordConferma));
            }
        }

        public string TipoRegistrazione
        {
            get => tipoRegistrazione;
            set
            {
                if (string.Equals(tipoRegistrazione, value, StringComparison.Ordinal))
                    return;

                tipoRegistrazione = value;
                OnPropertyChanged(nameof(TipoRegistrazione));
            }
        }

        public bool ConsensoPrivacy
        {
            get => consensoPrivacy;
            set
            {
                if (consensoPrivacy == value)
                    return;

                consensoPrivacy = value;
                OnPropertyChanged(nameof(ConsensoPrivacy));
            }
        }

        /// <summary>
        /// Starts true, so the read-policy check in CheckFields passes unless something sets this
        /// to false.
        /// </summary>
        bool hasReadPrivacyPolicy = true;

        public bool HasReadPrivacyPolicy
        {
            get => hasReadPrivacyPolicy;
            set
            {
                if (hasReadPrivacyPolicy == value)
                    return;

                hasReadPrivacyPolicy = value;
                OnPropertyChanged(nameof(HasReadPrivacyPolicy));
            }
        }

        /// <summary>
        /// Read through to DataManager.Lookups on every get, with no change notification of its
        /// own.
        /// </summary>
        public string HtmlContent => DataManager.Lookups.InformativaPrivacy;

        #endregion

        #region Override Methods

        /// <summary>
        /// Page name depends on the registration type; other types log no page view, and nothing is
        /// logged when App.Logger is null.
        /// </summary>
        protected override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);

            if (TipoRegistrazione == LoginKeys.RitiroIngombranti)
            {
                App.Logger?.TrackPage("registrazione_ingombranti");
            }
            else if (TipoRegistrazione == LoginKeys.PrenotazioneCDR)
            {
                App.Logger?.TrackPage("registrazione_prenotazione_cdr");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns at once while a previous run is busy, so repeated taps do not send two requests;
        /// validation runs before IsBusy is set.
        /// </summary>
        async Task Register()
        {
            if (IsBusy)
                return;

            if (!await CheckFields())
                return;

            IsBusy = true;
            try
            {
                // The tax code is upper-cased but, unlike in CheckFields, not trimmed. Hidden code
                // fields are still sent as held, null if never set.
                var ret = await TorbetroServices.RegisterAsync(Email, Password, NomeCognome, CodiceFiscale.ToUpperInvariant(), TelefonoCellulare, CodiceCliente, CodiceContratto, App.ApplicationId, TipoRegistrazione);
                // A non-empty result is taken as the server's message and shown as the alert
                // title; the page stays open and no event is logged. Null or empty means success.
                if (!string.IsNullOrEmpty(ret))
                {
                    await App.DisplayAlert(ret, "", "OK");
                    return;
                }
                await App.DisplayAlert("Richiesta avvenuta con successo. "
             + "Prima di fare log in, cliccare sul link che vi arriverà via mail per completare la registrazione", "", "OK");
                if (TipoRegistrazione == LoginKeys.RitiroIngombranti)
                {
                    // The event carries the email as username; other registration types log no
                    // event.
                    App.Logger?.TrackEvent("registrazione_ingombranti_ok", new System.Collections.Generic.Dictionary<string, string> { { "username", Email } });
                }
                else if (TipoRegistrazione == LoginKeys.PrenotazioneCDR)
                {
                    App.Logger?.TrackEvent("registrazione_prenotazione_cdr_ok", new System.Collections.Generic.Dictionary<string, string> { { "username", Email } });
                }
                // Runs only after the success alert has been awaited.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // Any exception, including one from the alerts or PopAsync, is reported with the
                // current configuration data. The finally block clears IsBusy on every path,
                // including the early return after a server message.
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Errore nella registrazione", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GoToPrivacy()
        {
            // Set before the URL opens, so the policy counts as read even if opening fails. The
            // page is chosen by the id of DataManager.UserData.Comune.
            HasReadPrivacyPolicy = true;
            await GenericUtility.OpenUrl($"https://www.wasteguide.example/pdf/informativa.php?id={DataManager.UserData.Comune.Id}");
        }

        /// <summary>
        /// Rules run in a fixed order and stop at the first failure, showing one alert and
        /// returning false. The order is name, tax code, mobile number, email, password rules,
        /// privacy consent, policy read, then any codes the registration type requires.
        /// </summary>
        async Task<bool> CheckFields()
        {
            if (string.IsNullOrWhiteSpace(NomeCognome))
            {
                await App.DisplayAlert("Specificare un nominativo", "", "OK");
                return false;
            }
            if (string.IsNullOrWhiteSpace(CodiceFiscale))
            {
                await App.DisplayAlert("Specificare il codice fiscale", "", "OK");
                return false;
            }
            // The trimmed, upper-cased value must be 16 characters: six letters, two digits, a
            // letter, two digits, a letter, three digits and a letter. For example
            // "abcdef12g34h567i " passes as ABCDEF12G34H567I.
            if (!(Regex.IsMatch(CodiceFiscale.Trim().ToUpperInvariant(), @"^[A-Z]{6}[0-9]{2}[A-Z][0-9]{2}[A-Z][0-9]{3}[A-Z]$")))
            {
                await App.DisplayAlert("Il formato del codice fiscale non è corretto", "", "OK");
                return false;
            }

            if (string.IsNullOrWhiteSpace(TelefonoCellulare))
            {
                await App.DisplayAlert("Specificare un numero di cellulare", "", "OK");
                return false;
            }
            // Both tests use the raw string: fewer than 7 characters fails, and so does anything
            // long.TryParse rejects, such as inner spaces or 20 digits. For example 3331234 passes
            // and 333123 fails on length.
            if (TelefonoCellulare.Length < 7
             || !(long.TryParse(TelefonoCellulare, out var _)))
            {
                await App.DisplayAlert("Il numero di cellulare deve contenere almeno 7 cifre numeriche", "", "OK");
                return false;
            }

            if (string.IsNullOrWhiteSpace(Email))
            {
                await App.DisplayAlert("Specificare un'email", "", "OK");
                return false;
            }
            if (!Regex.IsMatch(Email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
            {
                await App.DisplayAlert("Specificare un'email valida", "", "OK");
                return false;
            }
            if (string.IsNullOrWhiteSpace(Password))
            {
                await App.DisplayAlert("Specificare una password", "", "OK");
                return false;
            }

            // Ordinal equality, so a password differing from the email only in letter case is
            // accepted.
            if (Email == Password)
            {
                await App.DisplayAlert("La password deve essere diversa dal nome utente", "", "OK");
                return false;
            }
            // Only length is checked, not the kinds of characters.
            if (Password.Length < 8)
            {
                await App.DisplayAlert("La password deve avere almeno 8 caratteri", "", "OK");
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordConferma))
            {
                await App.DisplayAlert("Confermare una password", "", "OK");
                return false;
            }
            if (Password != PasswordConferma)
            {
                await App.DisplayAlert("La password non coincide", "", "OK");
                return false;
            }

            // Consent is required for every registration type, separately from having opened the
            // policy.
            if (!ConsensoPrivacy)
            {
                await App.DisplayAlert("Manca la conferma di presa visione dell’informativa privacy.", "", "OK");
                return false;
            }

            if (!HasReadPrivacyPolicy)
            {
                await App.DisplayAlert("Devi ancora leggere l'informativa privacy.", "Attenzione", "OK");
                return false;
            }

            // Enforced only where the constructor set the code as required, which here means
            // PrenotazioneCDR.
            if (IsRequiredCodiceCliente
             && string.IsNullOrWhiteSpace(CodiceCliente))
            {
                await App.DisplayAlert("Specificare un codice cliente", "", "OK");
                return false;
            }
            if (IsRequiredCodiceContratto
             && string.IsNullOrWhiteSpace(CodiceContratto))
            {
                await App.DisplayAlert("Specificare un codice contratto", "", "OK");
                return false;
            }

            return true;
        }

        #endregion
    }
}
