/*
 * Backs a page that lists a virtual card's NFC bin deliveries over a date range. The deliveries
 * load when the page appears, and again through the filter command once the dates pass validation.
 * LoadData picks one of two service queries based on AllServices and can narrow the result to
 * SelectedCardNumber. It then derives the total volume and the empty-list flag. The card picker
 * list is filled only on the first successful load, and any failure is logged and shown as an
 * alert.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class ListaConferimentiNfcViewModel : ViewModelBase
    {
        private string _selectedCardNumber;
        private DateTime _dataInizio;
        private DateTime _dataFine;
        private double _totaleVolumeConferito;
        private bool _allServices;
        private IList<ConferimentoCassonettoNfc> _listaConferimenti = new List<ConferimentoCassonettoNfc>();

        private bool _hasNotConferimenti;

        public ICommand ApplicaFiltroCommand => GetCommand("ApplicaFiltroCommand");
        public string SelectedCardNumber { get => _selectedCardNumber; set { if (string.Equals(_selectedCardNumber, value)) return; _selectedCardNumber = value; OnPropertyChanged(); } }
        public DateTime DataInizio { get => _dataInizio; set { if (DateTime.Equals(_dataInizio, value)) return; _dataInizio = value; OnPropertyChanged(); } }
        public DateTime DataFine { get => _dataFine; set { if (DateTime.Equals(_dataFine, value)) return; _dataFine = value; OnPropertyChanged(); } }
        public double TotaleVolumeConferito { get => _totaleVolumeConferito; set { if (_totaleVolumeConferito == value) return; _totaleVolumeConferito = value; OnPropertyChanged(); } }
        public IList<ConferimentoCassonettoNfc> ListaConferimenti { get => _listaConferimenti; set { if (Equals(ListaConferimenti, value)) return; _listaConferimenti = value; OnPropertyChanged(); } }
        public string LastUpdateFake => DateTime.Now.AddDays(-2).ToString("dd/MM/yyyy");
        public bool AllServices { get => _allServices; set { if (_allServices == value) return; _allServices = value; OnPropertyChanged(); } }
        public bool HasNotConferimenti { get => _hasNotConferimenti; set { if (_hasNotConferimenti == value) return; _hasNotConferimenti = value; OnPropertyChanged(); } }
        public VirtualCard VirtualCard { get; }
        public ObservableRangeCollection<string> ListaCarte { get; } = new ObservableRangeCollection<string>();

        public ListaConferimentiNfcViewModel(VirtualCard virtualCard, INavigation navigation, bool allServices = false) : base(navigation)
        {
            // The default range runs from January 1 of the current year to today, for example from
            // 1 January to 15 March when today is 15 March; the start date is parsed from a built
            // "year-01-01" string.
            DataFine = DateTime.Now.Date;
            DataInizio = DateTime.Parse(DataFine.Year + "-" + "01-01");
            VirtualCard = virtualCard;
            AllServices = allServices;
            // A health card forces the all-services query, whatever value was passed in.
            if (virtualCard.Tipo == TipoCarta.CartaSanitaria)
            {
                AllServices = true;
            }
            AddCommand("ApplicaFiltroCommand", new Command(async () =>
            {
                await ApplicaFiltro();
            }));
        }

        /// <summary>
        /// This is async void because it overrides an event-style handler; LoadData catches its own
        /// exceptions, so none escape here.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            await LoadData();
        }

        public async Task LoadData()
        {
            // The current list is cleared in place and a change is raised so the view empties
            // before the new fetch.
            ListaConferimenti.Clear();
            OnPropertyChanged(nameof(ListaConferimenti));
            try
            {
                // The connection check runs before IsBusy is set; if it throws, the catch block
                // reports the error and finally still clears IsBusy.
                await App.CheckConnection();
                IsBusy = true;
                IList<ConferimentoCassonettoNfc> conferimenti;
                if (AllServices)
                {
                     conferimenti = await TorbetroServices.GetListConferimentiFromAllServices(VirtualCard.NumeroCarta, VirtualCard.CodiceFiscale, DataInizio, DataFine);
                }
                else
                {
                    conferimenti = await TorbetroServices.GetListConferimenti(VirtualCard.NumeroCarta, VirtualCard.CodiceFiscale, DataInizio, DataFine);
                }
                
                // A null result counts as a failure; the early return leaves the list empty and
                // IsFirstLoad unchanged.
                if (conferimenti == null)
                {
                    await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
                    return;
                }

                // An empty or null card number means no filter; otherwise only deliveries whose
                // NumeroCarta matches exactly are kept.
                ListaConferimenti = !string.IsNullOrEmpty(SelectedCardNumber) ? conferimenti.Where(x => x.NumeroCarta == SelectedCardNumber).ToList() : conferimenti;
                // The total is summed over the filtered list, so it matches what is shown, and it
                // is 0 when the list is empty.
                TotaleVolumeConferito = ListaConferimenti.Sum(x => x.VolumeConferimento);
                if (IsFirstLoad)
                {
                    // The leading empty entry lets the user pick "no card", which the
                    // IsNullOrEmpty check above treats as unfiltered.
                    ListaCarte.Add(string.Empty);
                    // The card numbers come only from the first successful load, so later loads
                    // with other dates or filters never add new cards.
                    ListaCarte.AddRange(ListaConferimenti.Select(x => x.NumeroCarta).Distinct(), NotifyCollectionChangedAction.Add);
                }

                HasNotConferimenti = !ListaConferimenti.Any();
                IsFirstLoad = false;
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task ApplicaFiltro()
        {
            // Equal start and end dates are accepted.
            if (DataFine < DataInizio)
            {
                await App.DisplayAlert("Attenzione", "Inserire delle date valide", "OK");
                return;
            }

            // For Bologna, both dates must fall in 2025 or later; a range starting on 31/12/2024
            // is rejected before any fetch.
            if (DataManager.UserData.Comune.Id == (int)IlRifiutologo.Helpers.Comuni.ComuniTorbetro.Bologna)
            {
                if (DataInizio.Year < 2025 || DataFine.Year < 2025)
                {
                    await App.DisplayAlert("E' possibile visualizzare i conferimenti fatti nel comune di Bologna dal 1/1/2025", "Attenzione", "OK");
                    return;
                }
            }

            // The fetch uses the current dates and the current SelectedCardNumber.
            await LoadData();
        }
    }
}
