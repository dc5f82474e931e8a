/*
 * Lets the user pick a time slot at a chosen StazioneEcologica. The constructor stores the station
 * and copies its name and address for display. Each time the page appears, LoadData refetches the
 * station's agenda and shows the slots grouped by day. Choosing a slot through SelectItemCommand
 * opens SceltaProdottiPage for that station and slot.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using MvvmHelpers;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class SceltaOrariViewModel : ViewModelBase
    {
        #region Public Properties

        public ICommand SelectItemCommand
        {
            get
            {
                // Cached on first read. The parameter is cast to FasciaOraria, so the binding must
                // pass the chosen slot or null.
                return _selectItemCommand ??
                       (_selectItemCommand = new Xamarin.Forms.Command(async orario => await SceltaOrario((FasciaOraria)orario)));
            }
        }

        ObservableRangeCollection<Grouping<string, FasciaOraria>> _listaOrari = new ObservableRangeCollection<Grouping<string, FasciaOraria>>();

        public ObservableRangeCollection<Grouping<string, FasciaOraria>> ListaOrari
        {
            get => _listaOrari;
            set
            {
                if (Equals(ListaOrari, value))
                    return;

                _listaOrari = value;
                OnPropertyChanged(nameof(ListaOrari));
            }
        }

        string nomeCdr;

        public string NomeCdr
        {
            get => nomeCdr;
            set
            {
                if (string.Equals(nomeCdr, value, StringComparison.Ordinal))
                    return;

                nomeCdr = value;
                OnPropertyChanged(nameof(NomeCdr));
            }
        }

        string indirizzoCdr;

        public string IndirizzoCdr
        {
            get => indirizzoCdr;
            set
            {
                if (string.Equals(indirizzoCdr, value, StringComparison.Ordinal))
                    return;

                indirizzoCdr = value;
                OnPropertyChanged(nameof(IndirizzoCdr));
            }
        }

        #endregion

        #region Private Variables

        StazioneEcologica _cdrPrenotato;
        ICommand _selectItemCommand;

        #endregion

        #region Constructors

        public SceltaOrariViewModel(INavigation navigation, StazioneEcologica cdrPrenotato) :
             base(navigation)
        {
            NomeCdr = cdrPrenotato.Nome;
            IndirizzoCdr = cdrPrenotato.Indirizzo;
            _cdrPrenotato = cdrPrenotato;

            // Set here so the busy state shows from construction until the first LoadData ends.
            IsBusy = true;
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Runs again on every appearance, so returning to the page refreshes the slots; LoadData
        /// catches its own exceptions.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);

            await LoadData();
        }

        #endregion

        #region Public Methods

        public async Task LoadData()
        {
            IsBusy = true;

            try
            {
                await App.CheckConnection();

                // Cleared before the fetch, so a failure after this point leaves an empty or
                // partly filled list.
                ListaOrari.Clear();
                // The awaited login check is passed as the first argument along with the station
                // id. Each element becomes one group keyed by Giorno and holding its FasciaOraria
                // slots.
                foreach (var element in await TorbetroServices.GetAgendaCdrAsync(await DataManager.CheckIsAlreadyLogged(), _cdrPrenotato.Id))
                {
                    ListaOrari.Add(new Grouping<string, FasciaOraria>(element.Giorno, element.FasciaOraria));
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        #region Private Methods

        async Task SceltaOrario(FasciaOraria orario)
        {
            // A null parameter does nothing.
            if (orario != null)
            {
                try
                {
                    // Any exception while opening the page shows a generic network alert and is
                    // not reported to the logger.
                    await Navigation.OpenPageSingleClickAsync(new SceltaProdottiPage(_cdrPrenotato, orario), nameof(SceltaOrario));
                }
                catch (Exception error)
                {
                    await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
                }
            }
        }

        #endregion
    }
}
