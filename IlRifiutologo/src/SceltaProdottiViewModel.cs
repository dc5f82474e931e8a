/*
 * Lets the user choose which products to bring to a StazioneEcologica in an already chosen slot.
 * The constructor keeps the station and slot and copies them into display properties. LoadData
 * refills ListaProdotti each time the page appears. SelectItemCommand toggles an item's
 * Selezionato flag by index. PrenotaClickCommand passes the selected items, with the station and
 * slot, to RiepilogoPrenotazioneCdrPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using MvvmHelpers;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class SceltaProdottiViewModel : ViewModelBase
    {
        #region Public Properties

        public string NomeCdr
        {
            get => _nomeCdr;
            set
            {
                if (string.Equals(_nomeCdr, value, StringComparison.Ordinal))
                    return;

                _nomeCdr = value;
                OnPropertyChanged(nameof(NomeCdr));
            }
        }

        public string IndirizzoCdr
        {
            get => _indirizzoCdr;
            set
            {
                if (string.Equals(_indirizzoCdr, value, StringComparison.Ordinal))
                    return;

                _indirizzoCdr = value;
                OnPropertyChanged(nameof(IndirizzoCdr));
            }
        }

        /// <summary>
        /// Holds the same slot as _orarioPrenotato, exposed with change notification for binding.
        /// </summary>
        public FasciaOraria GiornoOra
        {
            get => _giornoOra;
            set
            {
                if (Equals(_giornoOra, value))
                    return;

                _giornoOra = value;
                OnPropertyChanged(nameof(GiornoOra));
            }
        }


        ObservableRangeCollection<ProdottoCdr> _listaProdotti = new ObservableRangeCollection<ProdottoCdr>();
        public ObservableRangeCollection<ProdottoCdr> ListaProdotti
        {
            get => _listaProdotti;
            set
            {
                if (Equals(ListaProdotti, value))
                    return;

                _listaProdotti = value;
                OnPropertyChanged(nameof(ListaProdotti));
            }
        }

        public ICommand SelectItemCommand
        {
            get
            {
                return _selectItemCommand ??
                       (_selectItemCommand = new Xamarin.Forms.Command(async index => await SceltaProdotto((int)index)));
            }
        }

        public ICommand PrenotaClickCommand
        {
            get
            {
                return _prenotaClickCommand ??
                       (_prenotaClickCommand = new Xamarin.Forms.Command(async () => await GoToRiepilogo()));
            }
        }

        #endregion

        #region Private Variables

        StazioneEcologica _cdrPrenotato;
        /// <summary>
        /// Kept apart from GiornoOra, and this field is the one passed to the summary page.
        /// </summary>
        FasciaOraria _orarioPrenotato;
        ICommand _selectItemCommand;
        ICommand _prenotaClickCommand;
        string _nomeCdr;
        string _indirizzoCdr;
        FasciaOraria _giornoOra;

        #endregion

        #region Constructors

        public SceltaProdottiViewModel(INavigation navigation, StazioneEcologica cdrPrenotato,
                                        FasciaOraria orario) : base(navigation)
        {
            _cdrPrenotato = cdrPrenotato;
            _orarioPrenotato = orario;
            NomeCdr = cdrPrenotato.Nome;
            IndirizzoCdr = cdrPrenotato.Indirizzo;
            GiornoOra = orario;

            // Set here so the busy state shows until the first LoadData finishes.
            IsBusy = true;
        }

        #endregion

        #region Override Methods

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

                // Cleared before the fetch, so a failure after this point leaves an empty list.
                ListaProdotti.Clear();
                // Passes the station id, the selected municipality id, and true when
                // Settings.TipoUtenza is Azienda.
                var listaProdotti = await TorbetroServices.GetProdottiCdrAsync(await DataManager.CheckIsAlreadyLogged(), _cdrPrenotato.Id, Settings.ComuneSelezionato.Id, Settings.TipoUtenza == TipoUtenza.Azienda);
                // With the Add action, the new items are announced as additions rather than a
                // reset.
                ListaProdotti.AddRange(listaProdotti, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            }
            catch (Exception ex)
            {
                // Failures are only reported, and the page shows whatever the list held at that
                // point.
                App.Logger?.Report(ex, Settings.GetConfigData());
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Flips the item at the index, so tapping a row twice restores its first state; -1 leaves
        /// the list unchanged. Nothing is awaited.
        /// </summary>
        async Task SceltaProdotto(int index)
        {
            if (index != -1)
            {
                ListaProdotti[index].Selezionato = !ListaProdotti[index].Selezionato;
            }
        }

        async Task GoToRiepilogo()
        {
            // Copies the selected items into a new list, so later toggles on this page do not
            // change which items were passed on.
            var listaProdottiSelezionati = ListaProdotti.Where(x => x.Selezionato).ToList();
            try
            {
                // At least one product is required; with none, an alert asks for a selection and
                // no page opens.
                if (listaProdottiSelezionati.Count > 0)
                {
                    await Navigation.OpenPageSingleClickAsync(new RiepilogoPrenotazioneCdrPage(_cdrPrenotato, _orarioPrenotato,
                        listaProdottiSelezionati), nameof(GoToRiepilogo));
                }
                else
                {
                    await App.DisplayAlert("Selezionare i prodotti da portare.", "Attenzione", "OK");
                }
            }
            catch (Exception error)
            {
                // Any exception while opening the summary page shows a generic network alert and
                // is not reported to the logger.
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }

        #endregion
    }
}
