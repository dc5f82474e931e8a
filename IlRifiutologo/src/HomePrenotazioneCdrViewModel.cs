/*
 * Shows the signed-in user's access bookings and lets them start a new booking or cancel one. Each
 * time the page appears, LoadData checks the connection and fetches the list with the login token
 * from TorbetroServices. It then refills PrenotazioniCdr and updates HasPrenotazioni. Cancelling
 * asks for confirmation, calls the removal service and then reloads in every case. Starting a
 * booking opens one of three pages, chosen by the user's profile codes and by how many bookable
 * stations there are.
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
    public class HomePrenotazioneCdrViewModel : ViewModelBase
    {
		ObservableRangeCollection<PrenotazioneCdr> _prenotazioniCdr = new ObservableRangeCollection<PrenotazioneCdr>();
		/// <summary>
		/// Starts true so the empty-list view stays hidden until a load has actually found zero
		/// bookings.
		/// </summary>
		bool _hasPrenotazioni = true;
		string _titoloSezione;

		public ICommand NuovaPrenotazioneCdrCommand { get => GetCommand("NuovaPrenotazioneCdrCommand"); }
		public ICommand RimuoviPrenotazioneCommand { get => GetCommand("RimuoviPrenotazioneCommand"); }

        public ObservableRangeCollection<PrenotazioneCdr> PrenotazioniCdr
		{
			get => _prenotazioniCdr;
			set
			{
				if (Equals(PrenotazioniCdr, value))
					return;

				_prenotazioniCdr = value;

				OnPropertyChanged(nameof(PrenotazioniCdr));
			}
		}

        public bool HasPrenotazioni
        {
            get => _hasPrenotazioni;
            set
            {
                if (_hasPrenotazioni == value)
                    return;

                _hasPrenotazioni = value;

                // HasNotPrenotazioni is derived from this value, so its change is raised here too;
                // without it, bindings to the negated flag would go stale.
                OnPropertyChanged(nameof(HasNotPrenotazioni));
                OnPropertyChanged(nameof(HasPrenotazioni));
			}
		}

		public bool HasNotPrenotazioni => !HasPrenotazioni;

		public string Nominativo => DataManager.LoginUserInfo.Nominativo;

		public string TitoloSezione
		{
			get  => _titoloSezione;
			set
			{
				if (string.Equals(_titoloSezione, value, StringComparison.Ordinal))
					return;

				_titoloSezione = value;

				OnPropertyChanged(nameof(TitoloSezione));
			}
		}


		public HomePrenotazioneCdrViewModel(INavigation navigation) : base(navigation)
		{
			AddCommand("NuovaPrenotazioneCdrCommand", new Command(async () => await NuovaPrenotazioneCdr()));
			// The command parameter is cast to int, so the view must pass the booking id as a
			// boxed int; any other parameter type throws InvalidCastException.
			AddCommand("RimuoviPrenotazioneCommand", new Command(idPrenotazione => RimuoviPrenotazioneAsync((int)idPrenotazione)));
			var tit = "Prenota l'accesso";

            // The company only affects the section title: "Prenota l'accesso" gets one of two
            // suffixes.
            if (DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
			{
				tit += " al centro di raccolta";
			}
			else
            {
				tit += " alla stazione ecologica";
            }

			TitoloSezione = tit;

			// Busy from construction, so the page shows loading until OnAppearing's LoadData
			// finishes and clears the flag.
			IsBusy = true;
		}

        protected override async void OnAppearing(object sender, EventArgs e)
		{
			base.OnAppearing(sender, e);

			await LoadData();
		}

		public async Task LoadData()
		{
			IsBusy = true;

			try
			{
                await App.CheckConnection();

				// Cleared before the fetch, so if the service call throws the list stays empty
				// instead of showing stale items.
				PrenotazioniCdr.Clear();

				var prenotazioni = await TorbetroServices.GetListaPrenotazioniCdrAsync(await DataManager.CheckIsAlreadyLogged());

				PrenotazioniCdr.AddRange(prenotazioni, NotifyCollectionChangedAction.Add);

				// Set after AddRange so it reflects the new contents; an empty reply turns it
				// false, which turns on HasNotPrenotazioni.
				HasPrenotazioni = PrenotazioniCdr.Any();
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
			}
			finally
			{
				// In finally so that a failed load still releases the busy state.
				IsBusy = false;
			}
		}

		async Task NuovaPrenotazioneCdr()
		{
            await App.CheckConnection();

            // A missing customer or contract code sends the user to the profile page first, with
            // the key for the booking flow.
            if (string.IsNullOrWhiteSpace(DataManager.LoginUserInfo.CodiceCliente) || string.IsNullOrWhiteSpace(DataManager.LoginUserInfo.CodiceContratto))
            {
                await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.PrenotazioneCDR), "NuovaPrenotazioneCdr");
            }
            else if (DataManager.UserData.StazioniEcologichePrenotabili.Count == 1)
            {
                await Navigation.OpenPageSingleClickAsync(new SceltaOrariPage(DataManager.UserData.StazioniEcologichePrenotabili.First()), "NuovaPrenotazioneCdr");
            }
            else
            {
                await Navigation.OpenPageSingleClickAsync(new SceltaCdrPage(), "NuovaPrenotazioneCdr");
            }
            return;
		}

		async Task RimuoviPrenotazioneAsync(int idPrenotazione)
		{
			// Declining the confirmation returns before any network call and without reloading.
			if (!await App.DisplayQuestion("Vuoi rimuovere l'appuntamento selezionato?", "Attenzione"))
				return;

			try
			{
                await App.CheckConnection();
				var token = await DataManager.CheckIsAlreadyLogged();

				await TorbetroServices.RimuoviPrenotazioneCdrAsync(idPrenotazione, token);
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
			}
			finally
			{
				// Reload runs in finally, so the list is refreshed whether the removal succeeded
				// or failed.
				await LoadData();
			}


		}
	}
}
