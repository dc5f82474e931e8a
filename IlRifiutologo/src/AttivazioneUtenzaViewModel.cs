/*
 * Drives a two-state screen where the user enters a mobile number and tax code to link an account
 * for the service behind ActivateUtenzaBiomasse, then sees the pickup zone, the day and the
 * requests. When the page appears, the saved pair is read back from Settings and LoadData runs.
 * LoadData also runs from AttivaUtenzaCommand once both fields pass a blank check. A successful
 * lookup saves the pair to Settings, fills the two description texts and Biomasse, and sets
 * IsActive. Missing input, a failed silent lookup or any exception goes through Reset, which
 * clears the fields and Settings and sets IsNotActive. NuovaRichiestaCommand opens a modal page
 * whose close callback can replace Biomasse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Net;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class AttivazioneUtenzaViewModel : ViewModelBase
    {
        string numeroCellulare;
        string codiceFiscale;
        bool isActive;
        bool isNotActive;
        string descrizioneUtenza;
        string descrizioneRitiro;
        /// <summary>
        /// Holds the last successful server response. It stays null until a lookup succeeds and can
        /// be replaced by the result of the modal page opened in NuovaRichiesta.
        /// </summary>
        BiomasseResponse biomasse;
        /// <summary>
        /// Invoked after every successful lookup, whether it was started by OnAppearing or by the
        /// user.
        /// </summary>
        public Action OnLogged;

        /// <summary>
        /// Both commands are found by property name through GetCommand and return the Command
        /// objects registered in the constructor.
        /// </summary>
        public ICommand AttivaUtenzaCommand => this.GetCommand();
        public ICommand NuovaRichiestaCommand => this.GetCommand();


        public string NumeroCellulare
        {
            get => numeroCellulare;
            set
            {
                // The comparison is ordinal, so a change of letter case alone still raises
                // PropertyChanged. LoadData relies on this when it upper-cases CodiceFiscale.
                if (string.Equals(numeroCellulare, value, StringComparison.Ordinal))
                    return;
                numeroCellulare = value;
                this.OnPropertyChanged();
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
                this.OnPropertyChanged();
            }
        }

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsNotActive
        {
            get => isNotActive;
            set
            {
                if (isNotActive == value)
                    return;
                isNotActive = value;
                this.OnPropertyChanged();
            }
        }

        public string DescrizioneUtenza
        {
            get => descrizioneUtenza;
            set
            {
                if (string.Equals(descrizioneUtenza, value, StringComparison.Ordinal))
                    return;
                descrizioneUtenza = value;
                this.OnPropertyChanged();
            }
        }

        public string DescrizioneRitiro
        {
            get => descrizioneRitiro;
            set
            {
                if (string.Equals(descrizioneRitiro, value, StringComparison.Ordinal))
                    return;
                descrizioneRitiro = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// True when no response is loaded or the response has no Richieste. Richieste must not be
        /// null once Biomasse is set, because Any() is called on it.
        /// </summary>
        public bool HasRichieste => Biomasse == null || !Biomasse.Richieste.Any();

        public BiomasseResponse Biomasse
        {
            get => biomasse;
            set
            {
                // Uses object.Equals, so assigning an instance already held raises nothing. A
                // different instance notifies HasRichieste as well as Biomasse.
                if (Equals(biomasse, value))
                    return;
                biomasse = value;
                this.OnPropertyChanged(nameof(HasRichieste));
                this.OnPropertyChanged();
            }
        }

        public AttivazioneUtenzaViewModel(INavigation navigation) : base(navigation)
        {
            // Registered under the property names so that the GetCommand lookups in the
            // expression-bodied properties find them.
            this.AddCommand(nameof(AttivaUtenzaCommand), new Command(async () => await this.AttivaUtenza()));
            this.AddCommand(nameof(NuovaRichiestaCommand), new Command(async () => await this.NuovaRichiesta()));
        }

        /// <summary>
        /// Runs every time the bound page appears (wired by Bind). Returning to the page therefore
        /// re-checks the stored pair silently, with byUserInput left false.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);

            this.NumeroCellulare = this.Settings.BioMasseNumeroCellulare;
            this.CodiceFiscale = this.Settings.BioMasseCodiceFiscale;
            await this.LoadData();
        }

        /// <summary>
        /// byUserInput decides what happens on a null response: true shows an alert and logs a
        /// failed login while keeping the typed values, and false resets to the inactive state. A
        /// call made while IsBusy is set returns at once.
        /// </summary>
        private async Task LoadData(bool byUserInput = false)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // With either field empty, no request is sent and Reset switches the view to the
                // inactive state. This is the normal path on first appearance when no pair is
                // saved.
                if (string.IsNullOrEmpty(NumeroCellulare) || string.IsNullOrEmpty(CodiceFiscale))
                {
                    this.Reset();
                    return;
                }

                // Normalised before the request and before saving, so the stored and displayed
                // code are both upper case.
                CodiceFiscale = CodiceFiscale.ToUpperInvariant();

                await App.CheckConnection();
                var biomasse = await TorbetroServices.ActivateUtenzaBiomasse(this.NumeroCellulare, this.CodiceFiscale);
                if (biomasse == null)
                {
                    if (byUserInput)
                    {
                        await App.DisplayAlert("Verificare che i dati inseriti siano corretti. In caso di mancato riconoscimento dell’utente, si prega di contattare il servizio clienti al numero verde gratuito 800000000, per verificare la registrazione al servizio", "Errore", "OK");
                        App.Logger?.TrackEvent("raccolta_del_verde_login_fallito", new Dictionary<string, string>
                        {
                            { "numero_cellulare", this.NumeroCellulare },
                            { "codice_fiscale", this.CodiceFiscale }
                        });
                    }
                    else
                        this.Reset();
                    return;
                }

                App.Logger?.TrackEvent("raccolta_del_verde_login_successo", new Dictionary<string, string>
                {
                    { "numero_cellulare", this.NumeroCellulare},
                    { "codice_fiscale", this.CodiceFiscale }
                });

                // Saved only after a non-null response, so the next OnAppearing retries the same
                // pair.
                this.Settings.BioMasseNumeroCellulare = this.NumeroCellulare;
                this.Settings.BioMasseCodiceFiscale = this.CodiceFiscale;

                // Chooses the article placed before the weekday: "Domenica" takes "la", and every
                // other value, including null, takes "il". For example, GiornoRitiro "Lunedì"
                // yields "il Lunedì".
                var articolo = biomasse.GiornoRitiro == "Domenica" ? "la" : "il";
                this.DescrizioneUtenza = $"{this.CodiceFiscale} - {this.NumeroCellulare}";

                // Without a zone, a fixed message is shown instead, and the day fields are left
                // out.
                if (string.IsNullOrEmpty(biomasse.ZonaRitiro))
                    this.DescrizioneRitiro = "Non è stato possibile determinare la tua zona e il giorno di ritiro. Il giorno di ritiro verrà comunque specificato nel messaggio di conferma della tua richiesta.";
                else
                    this.DescrizioneRitiro = $"Il tuo indirizzo rientra nella zona {biomasse.ZonaRitiro} e il ritiro è previsto {articolo} {biomasse.GiornoRitiro}{Environment.NewLine}{biomasse.GiornoRitiroEspScrittoBene}";

                this.Biomasse = biomasse;
                this.IsActive = true;
                this.IsNotActive = false;
                // Raised again in case Biomasse was the same instance and its setter returned
                // early.
                this.OnPropertyChanged(nameof(HasRichieste));
                this.OnLogged?.Invoke();
                App.Logger?.TrackPage("raccolta_del_verde");
            }
            catch (Exception exception)
            {
                App.Logger?.Report(exception, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
                // Any exception, including one from the connection check, also clears the inputs
                // and the saved pair.
                this.Reset();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Clears both the bound fields and their Settings copies, so the next OnAppearing takes
        /// the empty-input path. IsActive and IsNotActive are always set to opposite values.
        /// Biomasse is left as it was.
        /// </summary>
        void Reset()
        {
            this.NumeroCellulare = string.Empty;
            this.CodiceFiscale = string.Empty;
            this.Settings.BioMasseNumeroCellulare = string.Empty;
            this.Settings.BioMasseCodiceFiscale = string.Empty;
            this.IsActive = false;
            this.IsNotActive = true;
        }

        public void GoToLogin()
        {
            this.Reset();
        }

        private async Task AttivaUtenza()
        {
            // Whitespace-only input is rejected here, while LoadData checks only for null or
            // empty.
            if (string.IsNullOrWhiteSpace(this.NumeroCellulare))
            {
                await App.DisplayAlert("Inserire il numero di cellulare", "Attenzione", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(this.CodiceFiscale))
            {
                await App.DisplayAlert("Inserire il Codice Fiscale", "Attenzione", "OK");
                return;
            }

            await this.LoadData(true);
        }

        private async Task NuovaRichiesta()
        {
            // Reads Biomasse without a null check, so this command needs a successful lookup to
            // have set it first.
            var page = new AggiungiRichiestaPage(this.Biomasse.IdUtente, this.Biomasse.TipologiaRichiesta);

            // The page passes back a new response or null, and only a non-null value replaces
            // Biomasse. The modal is popped through the application's main page, not through this
            // view model's Navigation, and only when a modal is open.
            page.OnClose += async (BiomasseResponse biomasse) =>
            {
                if (biomasse != null)
                {
                    this.Biomasse = biomasse;
                    this.OnPropertyChanged(nameof(HasRichieste));
                }

                if (Application.Current.MainPage.Navigation.ModalStack.Any())
                    await Application.Current.MainPage.Navigation.PopModalAsync();
            };

            // Wrapped in a NavigationPage so the modal page gets its own navigation stack.
            await Navigation.OpenModalPageSingleClickAsync(new NavigationPage(page), nameof(NuovaRichiesta));

        }
    }
}
