/*
 * Builds the form for a green-waste pickup request: which quantities of bins (bidoni), bundles
 * (fascine) and bags (sacchi) can be picked, and whether the request can be sent. SetupRules sets
 * limits and enabled flags from the request type and the current bin choice, then rebuilds the
 * three option lists from those limits. InviaRichiesta checks the selected quantities against the
 * same rules before it sends anything. It sends the non-zero quantities through TorbetroServices
 * and hands the service result to OnClose. IsBusy blocks a second send while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using Xamarin.Forms;
using IlRifiutologo.Data;
using IlRifiutologo.Net;

namespace IlRifiutologo
{
    /// <summary>
    /// The options shown and the checks at send time depend on TipologiaRichiesta, which is fixed
    /// in the constructor.
    /// </summary>
    public class AggiungiRichiestaViewModel : ViewModelBase
    {
        /// <summary>
        /// The command is looked up by name in the base class registry, so the key must match the
        /// one used in AddCommand in the constructor.
        /// </summary>
        public ICommand InviaRichiestaCommand => GetCommand("InviaRichiestaCommand");
        readonly string _idUtente;
        /// <summary>
        /// Only read here. The switch in SetupRules and the checks in InviaRichiesta branch on it.
        /// </summary>
        public readonly TipologiaRichiestaBiomasse TipologiaRichiesta;
        bool _isSacchiEnable = true;
        bool _isFascineEnable = true;
        /// <summary>
        /// The Max/Min fields are the inputs from which SetupRules builds the option lists; the
        /// defaults apply to any request type that the switch does not handle.
        /// </summary>
        int _maxBidoni = 4;
        int _maxFascine = 10;
        int _maxSacchi = 4;
        /// <summary>
        /// A null selection means nothing has been picked. At send time it is treated like zero for
        /// sacchi and fascine.
        /// </summary>
        int? _selectedBidoni;
        int? _selectedFascine;
        int? _selectedSacchi;
        int _minBidoni = 0;
        int _minFascine = 1;
        int _minSacchi = 1;
        List<int> _bidoni = new List<int>();
        List<int> _fascine = new List<int>();
        List<int> _sacchi = new List<int>();

        /// <summary>
        /// Setting this only raises a notification and does not run SetupRules, so the fascine and
        /// sacchi limits are refreshed only when SetupRules is called again.
        /// </summary>
        public int? SelectedBidoni
        {
            get => _selectedBidoni;
            set
            {
                // The early return skips the notification when the value has not changed,
                // including null to null.
                if (Nullable.Equals(SelectedBidoni, value)) return;
                _selectedBidoni = value;
                OnPropertyChanged(nameof(SelectedBidoni));
            }
        }

        public int? SelectedFascine
        {
            get => _selectedFascine;
            set
            {
                if (Nullable.Equals(SelectedFascine, value)) return;
                _selectedFascine = value;
                OnPropertyChanged(nameof(SelectedFascine));
            }
        }

        public int? SelectedSacchi
        {
            get => _selectedSacchi;
            set
            {
                if (Nullable.Equals(SelectedSacchi, value)) return;
                _selectedSacchi = value;
                OnPropertyChanged(nameof(SelectedSacchi));
            }
        }

        public bool IsSacchiEnable
        {
            get => _isSacchiEnable;
            set
            {
                if(value == _isSacchiEnable) return;
                _isSacchiEnable = value;
                OnPropertyChanged(nameof(IsSacchiEnable));
            }
        }

        public bool IsFascineEnable
        {
            get => _isFascineEnable;
            set
            {
                if (value == _isFascineEnable) return;
                _isFascineEnable = value;
                OnPropertyChanged(nameof(IsFascineEnable));
            }
        }

        public int MaxBidoni
        {
            get => _maxBidoni;
            set
            {
                if(value == _maxBidoni) return;
                _maxBidoni = value;
                OnPropertyChanged(nameof(MaxBidoni));
            }
        }

        public int MaxFascine
        {
            get => _maxFascine;
            set
            {
                if(value == _maxFascine) return;
                _maxFascine = value;
                OnPropertyChanged(nameof(MaxFascine));
            }
        }

        public int MaxSacchi
        {
            get => _maxSacchi;
            set
            {
                if (value == _maxSacchi) return;
                _maxSacchi = value;
                OnPropertyChanged(nameof(MaxSacchi));
            }
        }

        public int MinBidoni
        {
            get => _minBidoni;
            set
            {
                if (value == _minBidoni) return;
                _minBidoni = value;
                OnPropertyChanged(nameof(MinBidoni));
            }
        }

        public int MinFascine
        {
            get => _minFascine;
            set
            {
                if (value == _minFascine) return;
                _minFascine = value;
                OnPropertyChanged(nameof(MinFascine));
            }
        }

        public int MinSacchi
        {
            get => _minSacchi;
            set
            {
                if (value == _minSacchi) return;
                _minSacchi = value;
                OnPropertyChanged(nameof(MinSacchi));
            }
        }

        public List<int> Bidoni
        {
            get => _bidoni;
            set
            {
                // Compares references, so assigning a newly built list always raises the
                // notification, even when its contents are the same.
                if (Equals(Bidoni, value)) return;
                _bidoni = value;
                OnPropertyChanged(nameof(Bidoni));
            }
        }

        public List<int> Fascine
        {
            get => _fascine;
            set
            {
                if (Equals(Fascine, value)) return;
                _fascine = value;
                OnPropertyChanged(nameof(Fascine));
            }
        }

        public List<int> Sacchi
        {
            get => _sacchi;
            set
            {
                if (Equals(Sacchi, value)) return;
                _sacchi = value;
                OnPropertyChanged(nameof(Sacchi));
            }
        }

        /// <summary>
        /// idUtente is stored and sent with the request. SetupRules runs last so that
        /// TipologiaRichiesta is already set when the rules are applied.
        /// </summary>
        public AggiungiRichiestaViewModel(INavigation navigation,
            string idUtente, TipologiaRichiestaBiomasse tipologiaRichiesta)
            : base(navigation)
        {
            _idUtente = idUtente;
            TipologiaRichiesta = tipologiaRichiesta;
            // The lambda awaits InviaRichiesta, so its exceptions are handled inside that method
            // rather than thrown from the command.
            AddCommand("InviaRichiestaCommand", new Command(async () => { await InviaRichiesta(); }));
            SetupRules();
        }

        protected override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            App.Logger?.TrackPage("raccolta_del_verde_richiesta");
        }

        /// <summary>
        /// Metodo per la gestione delle regole pregresse sulle biomasse
        /// </summary>
        public void SetupRules()
        {
            // Request types with no case here keep their current limits and flags. Only the lists
            // below are rebuilt.
            switch (TipologiaRichiesta)
            {
                // Bags are disabled and at least one bin is needed. Choosing 4 bins disables
                // bundles and clears them; otherwise bins plus bundles can total up to 10.
                case TipologiaRichiestaBiomasse.PadovaPonteSNiccoloSaonara:
                    IsSacchiEnable = false;
                    MinBidoni = 1;
                    // A null selection is not equal to 4, so it takes the else branch.
                    if (SelectedBidoni == 4)
                    {
                        IsFascineEnable = false;
                        SelectedFascine = null;
                    }
                    else
                    {
                        IsFascineEnable = true;
                        const int maxBidoni = 10;
                        // For example, 3 bins give MaxFascine 7, and no bins give 10.
                        MaxFascine = maxBidoni - (SelectedBidoni ?? 0);
                    }

                    break;
                
                // Bins may be zero. With 4 bins, both bundles and bags are disabled and cleared;
                // otherwise each can range from 0 to 4.
                case TipologiaRichiestaBiomasse.TriesteSaccolongo:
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
                        MaxFascine = 4;
                        MaxSacchi = 4;
                        // Zero minimums make the list builders below add one extra slot, so 0
                        // itself can be chosen.
                        MinFascine = MinSacchi = 0;
                    }

                    break;
            }

            // The bin list is built only once, because the bin limits do not depend on the current
            // selection.
            if (IsFirstLoad)
            {
                // The count is Max plus one when Min is 0, so the list always ends at Max. For
                // example, Range(1, 4) gives 1..4 and Range(0, 5) gives 0..4.
                Bidoni = Enumerable.Range(MinBidoni, MaxBidoni + (MinBidoni == 0 ? 1 : 0)).ToList();
                IsFirstLoad = false;
            }

            // With MinFascine 1 and MaxFascine 7 this gives 1..7. With Min 0 and Max 4 it gives
            // 0..4.
            Fascine = Enumerable.Range(MinFascine, MaxFascine + (MinFascine == 0 ? 1 : 0)).ToList();

            Sacchi = Enumerable.Range(MinSacchi, MaxSacchi + (MinSacchi == 0 ? 1 : 0)).ToList();
        }
        /// <summary>
        /// Metodo di gestione per l'invio al WS dei dati della richiesta
        /// </summary>
        private async Task InviaRichiesta()
        {
            // Stops a second tap from sending a duplicate request while one is still in progress.
            if (IsBusy)
                return;

            // This type needs at least one bin, so both null and 0 are rejected.
            if (TipologiaRichiesta == TipologiaRichiestaBiomasse.PadovaPonteSNiccoloSaonara && (SelectedBidoni == null || SelectedBidoni == 0))
            {
                await App.DisplayAlert("Selezionare un numero di bidoni",
                    "Attenzione", "OK");
                return;
            }

            // With 4 bins, bundles and bags cannot both be positive; null or 0 in either one
            // passes.
            if (TipologiaRichiesta == TipologiaRichiestaBiomasse.TriesteSaccolongo &&
                SelectedBidoni == 4 && SelectedSacchi != null && SelectedFascine != null &&
                SelectedSacchi > 0 && SelectedFascine > 0)
            {
                await App.DisplayAlert("Se selezioni 4 bidoni puoi richiedere o fascine o sacchi, non entrambi",
                    "Attenzione", "OK");
                return;
            }

            // If SelectedBidoni is null the whole sum is null, the comparison is false and the
            // check passes. Example: 3 bins, 4 bags and 4 bundles total 11 and are rejected.
            if (SelectedBidoni + (SelectedSacchi ?? 0) + (SelectedFascine ?? 0) > 10)
            {
                await App.DisplayAlert("Il totale degli elementi conferiti non può essere superiore a 10",
                    "Attenzione", "OK");
                return;
            }

            // Set only after every check has passed, so a failed check never leaves the view model
            // busy.
            IsBusy = true;

            try
            {
                // Runs inside the try, so a connection failure ends in the same error alert as a
                // service failure.
                await App.CheckConnection();

                // Each quantity is sent only when it is greater than 0. Null and 0 both become
                // null, because null > 0 is false.
                var result = await TorbetroServices.SendBiomasseRequest(_idUtente,
                                                                SelectedBidoni > 0 ? SelectedBidoni : null,
                                                                SelectedFascine > 0 ? SelectedFascine : null,
                                                                SelectedSacchi > 0 ? SelectedSacchi : null,
                                                                App.ApplicationId);

                App.Logger?.TrackEvent("raccolta_del_verde_invio_richiesta",
                                       new Dictionary<string, string>
                                       {
                                           { "id_utente", _idUtente.ToString() },
                                           {"bidoni", SelectedBidoni?.ToString()},
                                           {"fascine", SelectedFascine?.ToString()},
                                           {"sacchi", SelectedSacchi?.ToString()}
                                       });

                // Runs only after a successful send; the caller receives the service result.
                OnClose?.Invoke(result);
            }
            catch (Exception e)
            {
                // Failures are reported with the configuration data, then the user is told to
                // check the network and retry.
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare",
                                       "Errore", "OK");
            }
            finally
            {
                // Always cleared, so the command is usable again after success or failure.
                IsBusy = false;
            }
        }  
    }
}
