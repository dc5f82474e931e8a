/*
 * Two view models send a booking through TorbetroServices.InviaPrenotazioneRitiroAsync, taking the
 * caller's identity and address from Settings and the product list from
 * DataManager.ConfigurazionePrenotazioneRitiro. In the first, the constructor picks a rule set
 * from the user's municipality id, and SetupRules turns it into enable flags, bounds and picker
 * lists for Bidoni, Fascine and Sacchi. Its InviaRichiesta then checks the chosen total, writes
 * the counts into the note and sends the first product. The second sends the product the user
 * selected with the free-text note, and records success or failure as tracking events. Both block
 * double submission with IsBusy and show a non-empty server reply as an error. On success, both
 * trim the navigation stack back to the HomePrenotazioniPage.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class PrenotazioneSfalciNorsavikViewModel : ViewModelBase
    {
        readonly string _idUtente;
        /// <summary>
        /// Set once in the constructor and read by SetupRules to choose which rules apply.
        /// </summary>
        public readonly TipologiaRichiestaBiomasse TipologiaRichiesta;
        public ICommand InviaRichiestaCommand => GetCommand(nameof(InviaRichiestaCommand));

        /// <summary>
        /// Null means nothing chosen; the totals and the Fascine/Sacchi bounds read it through
        /// GetValueOrDefault, so null counts as 0.
        /// </summary>
        int?  _selectedBidoni;
        int? _selectedSacchi;
        int? _selectedFascine;
        public int? SelectedBidoni { 
            get  {  return _selectedBidoni; }
            set  {
                // Equals on int? compares values, so assigning the current value raises no
                // PropertyChanged.
                if (Equals(SelectedBidoni , value)) return;
                _selectedBidoni = value;
                OnPropertyChanged();
            }
        }
        public int? SelectedFascine
        {
            get { return _selectedFascine; }
            set {
                if (Equals(SelectedFascine, value)) return;
                _selectedFascine = value;
                OnPropertyChanged();
            }
        }
        public int? SelectedSacchi
        {
            get { return _selectedSacchi; }
            set {
                if (Equals(SelectedSacchi, value)) return;
            _selectedSacchi = value;
                OnPropertyChanged( );
            }
        }

        /// <summary>
        /// Both flags start enabled; SetupRules turns them off depending on the rule set and on the
        /// Bidoni count.
        /// </summary>
        bool _isSacchiEnable = true;
        public bool IsSacchiEnable {
            get { return _isSacchiEnable; }
            set { 
                if (_isSacchiEnable == value) return;
                _isSacchiEnable = value; 
                OnPropertyChanged();
            }
        }
        bool _isFascineEnable = true;
        public bool IsFascineEnable {
            get { return _isFascineEnable; }
            set { 
                if (_isFascineEnable == value) return;
                _isFascineEnable = value;
                OnPropertyChanged();
            }
        }                                

        /// <summary>
        /// The Max values are the counts passed to Enumerable.Range in SetupRules, with one extra
        /// entry when the matching Min is 0.
        /// </summary>
        int _maxBidoni = 4;
        public int MaxBidoni {
            get { return _maxBidoni; }
            set { 
                if (_maxBidoni == value) return;
                _maxBidoni = value;
                OnPropertyChanged( );
            }
        }
        int _maxFascine = 10;
        public int MaxFascine {
            get { return _maxFascine;}
            set {
                if (_maxFascine == value) return;
                _maxFascine = value;
            OnPropertyChanged();
            }
        }

        int _maxSacchi = 4;
        public int MaxSacchi {
            get { return _maxSacchi; }
            set {
                if (_maxSacchi == value) return;
                _maxSacchi = value;
            OnPropertyChanged();
            }
        }
        /// <summary>
        /// Lower bounds of the pickers; SetupRules lowers some of them to 0 for TriesteSaccolongo.
        /// </summary>
        int _minBidoni = 1;
        public int MinBidoni {
            get { return _minBidoni; }
            set {
                if (_minBidoni == value) return;
           _minBidoni = value;
            OnPropertyChanged();
            }
        }

        int _minfascine = 1;
        public int MinFascine {
            get { return _minfascine; }
            set { 
                if(_minfascine == value) return;
                _minfascine = value;
                OnPropertyChanged ();
            }
        }
        int _minSacchi = 1;
        public int MinSacchi {
            get { return _minSacchi; }
            set {
                if (_minSacchi == value) return;
                _minSacchi = value;
            OnPropertyChanged();
            
            }
        }
        /// <summary>
        /// The lists are replaced whole. Equals compares list references, so any new list raises
        /// PropertyChanged even if its contents are the same.
        /// </summary>
        List<int> _bidoni = new List<int>();
        public List<int> Bidoni {
            get { return _bidoni; }
            set {
                if (Equals(Bidoni, value)) return;
                _bidoni = value;
                OnPropertyChanged();
            }
        }
        List<int> _fascine = new List<int>();
        public List<int> Fascine {
            get { return _fascine; }
            set { 
                if (Equals(Fascine, value)) return;
                _fascine = value;
                OnPropertyChanged("Fascine");
            }
        }
        List<int> _sacchi = new List<int>();
        public List<int> Sacchi {
            get { return _sacchi; }
            set {
                if(Equals(Sacchi, value)) return;
                _sacchi = value;
                OnPropertyChanged( );
            }
        }

        /// <summary>
        /// Read through DataManager on every get, so it always reflects the current configuration.
        /// </summary>
        public List<ProdottoRitiro> Prodotti => ConfigurazionePrenotazioneRitiro.Prodotti;
        /// <summary>
        /// First() throws on an empty list. InviaRichiesta sends only this product's id.
        /// </summary>
        public ProdottoRitiro SelectedProdotto => Prodotti.First();

        public ConfigurazionePrenotazioneRitiro ConfigurazionePrenotazioneRitiro => DataManager.ConfigurazionePrenotazioneRitiro;
        public string Nominativo => DataManager.LoginUserInfo.Nominativo;
        public string NoteRitiro => DataManager.ConfigurazionePrenotazioneRitiro.NoteRitiro;
        string _note;
        public string Note {
            get { return _note; }
            set {
                // Ordinal comparison; two nulls count as equal and raise nothing.
                if (string.Equals(_note, value, StringComparison.Ordinal)) return;
                _note = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// True only when the configuration lists two or more products.
        /// </summary>
        public bool HaMoreThanOneElement => Prodotti.Count > 1;

        public PrenotazioneSfalciNorsavikViewModel(INavigation navigation) : base(navigation)
        {

            _idUtente = DataManager.LoginUserInfo.Nominativo;

            var comune = DataManager.UserData.Comune.Id;

            // These two municipality ids select the TriesteSaccolongo rules; any other id gets
            // PadovaPonteSNiccoloSaonara.
            if (comune == 424 || comune == 577)
            {
                TipologiaRichiesta = TipologiaRichiestaBiomasse.TriesteSaccolongo;
            }
            else
            {
                TipologiaRichiesta = TipologiaRichiestaBiomasse.PadovaPonteSNiccoloSaonara;
            }

            // The command only awaits InviaRichiesta; the busy check and error handling live
            // inside that method.
            AddCommand(nameof(InviaRichiestaCommand), new Command(async () =>
            {
                await InviaRichiesta();
            }));

            // Must run after TipologiaRichiesta is assigned, since its switch reads it.
            // SelectedBidoni is still null here, so both MaxFascine and MaxSacchi (where set)
            // become 10.
            SetupRules();



        }
      
        protected override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            // Logger may be null here, so the call is conditional.
            App.Logger?.TrackPage("raccolta_del_verde_richiesta");
        }

        /// <summary>
        /// Recomputes the enable flags and bounds from TipologiaRichiesta and SelectedBidoni, then
        /// rebuilds the Fascine and Sacchi pickers. The Bidoni picker is rebuilt only while
        /// IsFirstLoad is true.
        /// </summary>
        public void SetupRules()
        {
            switch (TipologiaRichiesta)
            {
                case TipologiaRichiestaBiomasse.PadovaPonteSNiccoloSaonara:

                    // In this rule set Sacchi stay disabled; MinSacchi and MaxSacchi keep their
                    // defaults.
                    IsSacchiEnable = false;


                    MinBidoni = 1;

                    // Four Bidoni fills the allowance, so Fascine are disabled and cleared;
                    // MaxFascine keeps whatever value it had.
                    if (SelectedBidoni == 4)
                    {
                        IsFascineEnable = false;
                        SelectedFascine = null;
                    }
                    else
                    {
                        IsFascineEnable = true;
                        // Fascine share the 10-item limit with Bidoni: with 3 Bidoni, MaxFascine
                        // is 7.
                        MaxFascine = 10 - SelectedBidoni.GetValueOrDefault();
                    }


                    break;

                case TipologiaRichiestaBiomasse.TriesteSaccolongo:

                    // Here zero Bidoni are allowed, so the Bidoni picker starts at 0.
                    MinBidoni = 0;

                    if (SelectedBidoni == 4)
                    {
                        IsFascineEnable = false;
                        IsSacchiEnable = false;
                        SelectedFascine = null;
                        SelectedSacchi = null;
                    }
                    else
                    {
                        IsFascineEnable = true;
                        IsSacchiEnable = true;
                        MaxFascine = 10 - SelectedBidoni.GetValueOrDefault();
                        MaxSacchi = 10 - SelectedBidoni.GetValueOrDefault();
                        // The chained assignment sets MinFascine to 0 first, then MinSacchi to the
                        // same 0.
                        MinSacchi = MinFascine = 0;

                    }


                        break;   
            }

            // The Bidoni list is built once; later calls leave it as it is.
            if (IsFirstLoad)
            {
                // Range takes a start and a count: with MinBidoni 1 and MaxBidoni 4 this gives
                // 1..4; with MinBidoni 0 the count becomes 5, giving 0..4.
                Bidoni =  Enumerable.Range(MinBidoni 
                    ,  MaxBidoni + (MinBidoni == 0 ? 1 :   0)).ToList();
                IsFirstLoad = false;
            }

            // With MinFascine 1 and MaxFascine 7 this gives 1..7; with MinFascine 0 the count is
            // 8, giving 0..7, so the top value is MaxFascine either way.
            Fascine = Enumerable.Range(MinFascine, MaxFascine +
                (MinFascine == 0 ? 1 :   0)).ToList();
            // In the PadovaPonteSNiccoloSaonara rules this still builds 1..4 from the defaults,
            // even though the picker is disabled.
            Sacchi = Enumerable.Range(MinSacchi,
                MaxSacchi + (MinSacchi == 0 ? 1 :   0)).ToList();
            
        }

        /// <summary>
        /// Validates the selected counts, builds the note, sends a single booking and, on an empty
        /// reply, returns to the home page.
        /// </summary>
        async Task InviaRichiesta()
        {
            // The validation alerts below run before IsBusy is set, so they never leave the view
            // model busy.
            if (IsBusy)
                return;


            // Null selections count as 0, e.g. Bidoni 2, Sacchi null and Fascine 3 give a total of
            // 5.
            var totalSelected = SelectedBidoni.GetValueOrDefault() + SelectedSacchi.GetValueOrDefault() + SelectedFascine.GetValueOrDefault();
                

            if (totalSelected == 0)
            {
                await App.DisplayAlert("Seleziona almeno un elemento", "Attenzione", "OK");
                return;
            }

            // Same 10-item limit that SetupRules uses for its upper bounds.
            if (totalSelected > 10)
            {
                await App.DisplayAlert("Il totale degli elementi conferiti non può essere superiore a 10", "Attenzione", "OK");
                return;
            }

            IsBusy = true;
            try
            {
                // Costruisci la lista di ID prodotto selezionati


                List<int> prodotti = new List<int> { SelectedProdotto.Id };

                List<string> valoriSelezionati = new List<string>();

                // Only positive counts go into the note; null or 0 entries are left out.
                if (SelectedBidoni.HasValue && SelectedBidoni > 0)
                { 
                    valoriSelezionati.Add( SelectedBidoni + " Bidoni");
                }

                if (SelectedSacchi.HasValue && SelectedSacchi > 0)
                {
                    valoriSelezionati.Add(SelectedSacchi + " Sacchi");
                }

                if (SelectedFascine.HasValue && SelectedFascine > 0)
                {
                    valoriSelezionati.Add(SelectedFascine + " Fascine");
                }

                // With Bidoni 2, Fascine 3 and Note "x" this gives "2 Bidoni, 3 Fascine | x". A
                // null Note is concatenated as empty, leaving a trailing " | ".
                string note = string.Join(", ", valoriSelezionati) +" | "+ Note;






                string response = null;
                // The string returned here goes to the service as its last argument; the counts
                // travel in note.
                string noteWithPhoto = await DataManager.CheckIsAlreadyLogged();

                //invio singolo

                response = await TorbetroServices.InviaPrenotazioneRitiroAsync(
                    Settings.OauthNomeCognome,
                    Settings.OauthCodiceFiscale,
                    Settings.OauthTelefonoCellulare,
                    Settings.RitiroComune.Id,
                    Settings.RitiroIndirizzo.Id,
                     Settings.RitiroCivico?.Id,
                    Settings.RitiroNumeroCivico,
                    1,
                    prodotti,
                    note,
                    noteWithPhoto);


                // Gestisci la risposta
                if (!string.IsNullOrEmpty(response))
                {
                    // A non-empty reply is shown as the error text, and the method returns without
                    // navigating.
                    await App.DisplayAlert(response, "Errore", "OK");
                    return;
                }


                // Reached only when the service returned null or an empty string.
                await App.DisplayAlert("Richiesta inviata. La data dell’appuntamento ti sarà notificata a breve.", "", "OK");

                await GoBackHome();
            }
            catch (Exception ex)
            {
                // Any exception from the call or from GoBackHome ends here and is reported before
                // the generic alert.
                App.Logger.Report(ex);
                await App.DisplayAlert("Impossibile inviare la prenotazione", "Errore", "OK");
            }
            finally {

                // Runs on every exit path, including the early return on an error reply.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Needs a HomePrenotazioniPage somewhere in the stack, because the search loop has no
        /// bound of its own.
        /// </summary>
        async Task GoBackHome()
        {
            var index = 0;

            // Finds the first HomePrenotazioniPage, counting from the bottom of the stack.
            while (!(Navigation.NavigationStack[index] is HomePrenotazioniPage))
                index++;

            // Removes the pages between the home page and the top, always taking the one just
            // below the top. With [A, Home, B, C, D], index is 1 and i starts at 2, so C and then
            // B go, leaving [A, Home, D].
            for (int i = Navigation.NavigationStack.Count - index - 2; i > 0; i--)
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

            // Popping the remaining top page lands on the home page, e.g. [A, Home].
            await Navigation.PopAsync();
        }

      
    }

    /// <summary>
    /// Books the single product chosen from the list, with the user's note passed unchanged.
    /// </summary>
    public class PrenotazioneSfalciViewModel : ViewModelBase
    {
        public ICommand PrenotaRitiroCommand => GetCommand(nameof(PrenotaRitiroCommand));
        public List<ProdottoRitiro> Prodotti => ConfigurazionePrenotazioneRitiro.Prodotti;

        /// <summary>
        /// Starts null and is expected to be set by the product picker before the command runs.
        /// </summary>
        ProdottoRitiro _selectedProdotto;
        public ProdottoRitiro SelectedProdotto
        {
            get => _selectedProdotto;
            set
            {
                if (Equals(_selectedProdotto, value))
                    return;

                _selectedProdotto = value;
                OnPropertyChanged();
            }
        }

        public ConfigurazionePrenotazioneRitiro ConfigurazionePrenotazioneRitiro => DataManager.ConfigurazionePrenotazioneRitiro;
        public string Nominativo => DataManager.LoginUserInfo.Nominativo;
        public string NoteRitiro => DataManager.ConfigurazionePrenotazioneRitiro.NoteRitiro;
        string _note;
        public string Note
        {
            get => _note;
            set
            {
                if (string.Equals(_note, value, StringComparison.Ordinal))
                    return;

                _note = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Lets the view show a product choice only when there is more than one product.
        /// </summary>
        public bool HaMoreThanOneElement => Prodotti.Count > 1;

        public PrenotazioneSfalciViewModel(INavigation navigation) : base(navigation)
        {
            // The command only awaits PrenotaRitiro, which does its own busy check and error
            // handling.
            AddCommand(nameof(PrenotaRitiroCommand), new Command(async () =>
            {
                await PrenotaRitiro();
            }));
        }

        /// <summary>
        /// Sends the booking and tracks the outcome. An error reply and an exception each produce a
        /// richiesta_ritiro_sfalci_errore event; success produces richiesta_ritiro_sfalci_ok.
        /// </summary>
        async Task PrenotaRitiro()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Like in InviaRichiesta, the result is passed as the service's last argument.
                string note = await DataManager.CheckIsAlreadyLogged();
                // Unlike InviaRichiesta, Note is sent as typed, with no counts added and no check
                // on totals.
                string response = await TorbetroServices.InviaPrenotazioneRitiroAsync(
                    Settings.OauthNomeCognome,          // nome
                    Settings.OauthCodiceFiscale,        // cf
                    Settings.OauthTelefonoCellulare,    // telefono
                    Settings.RitiroComune.Id,           // comune
                    Settings.RitiroIndirizzo.Id,        // indirizzo
                    Settings.RitiroCivico?.Id,          // civico
                    Settings.RitiroNumeroCivico,        // numero civico
                    1,                                  // qtaProdotti sempre 1 (unico ritiro)
                    new List<int> { SelectedProdotto.Id },
                    Note,                               // note
                    note);

                if (!string.IsNullOrEmpty(response))
                {
                    await App.DisplayAlert(response, "Errore", "OK");
                    // Sent after the alert is dismissed; the same three fields are used on every
                    // outcome.
                    App.Logger?.TrackEvent("richiesta_ritiro_sfalci_errore", new Dictionary<string, string> {

                        {  "nome", Settings.OauthNomeCognome },
                        {  "comune", Settings.RitiroComune.Name },
                        { "indirizzo", Settings.RitiroIndirizzo.Indirizzo }


                    });
                    return;
                }

                // Recorded before the confirmation alert, so it is logged even if navigation
                // afterwards fails.
                App.Logger?.TrackEvent("richiesta_ritiro_sfalci_ok", new Dictionary<string, string> {

                    {  "nome", Settings.OauthNomeCognome },
                        {  "comune", Settings.RitiroComune.Name },
                        { "indirizzo", Settings.RitiroIndirizzo.Indirizzo }
                });

                await App.DisplayAlert("Richiesta inviata. La data dell’appuntamento ti sarà notificata a breve.", "", "OK");

                await GoBackHome();
            }
            catch (Exception ex)
            {
                App.Logger.Report(ex);
                await App.DisplayAlert("Impossibile inviare la prenotazione", "Errore", "OK");
                // Also tracked after a thrown exception, so an error from GoBackHome after a
                // successful send is logged as a failure too.
                App.Logger?.TrackEvent("richiesta_ritiro_sfalci_errore", new Dictionary<string, string> {

                    { "nome", Settings.OauthNomeCognome }, { "comune",Settings.RitiroComune.Name }, { "indirizzo", Settings.RitiroIndirizzo.Indirizzo } });
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same stack trimming as the first view model: it keeps everything up to the first
        /// HomePrenotazioniPage, removes the pages above it, then pops the top page.
        /// </summary>
        async Task GoBackHome()
        {
            var index = 0;

            while (!(Navigation.NavigationStack[index] is HomePrenotazioniPage))
                index++;

            for (int i = Navigation.NavigationStack.Count - index - 2; i > 0; i--)
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

            await Navigation.PopAsync();
        }
    }
}
