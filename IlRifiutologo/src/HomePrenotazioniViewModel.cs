/*
 * Defines the booking record bound to the UI and the view model for the user's home page of pickup
 * bookings. Prenotazione is a BindableObject whose setters skip unchanged values and also raise
 * change events for properties derived from them, such as StatusColor from Stato.
 * HomePrenotazioniViewModel loads all bookings each time the page appears and splits them by Stato
 * into open bookings (below 3) and concluded ones (3 and above). It also exposes empty-state flags
 * and an alert flag that holds only while open bookings exist and nothing is loading.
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
	/// <summary>
	/// Each setter compares with the stored value and returns on equality, so bindings get no event
	/// when an unchanged value is assigned.
	/// </summary>
	public class Prenotazione : BindableObject
	{
		string _nominativo;
		string _codiceFiscale;
		string _telefono;
		string _indirizzo;
		List<ProdottiPrenotazione> _prodotti;
		string _note;
		int _idPrenotazione;
		string _codiceRds;
		DateTime _dataCreazione;
		int _stato;
		string _statusMessage;

		public string Nominativo
		{
			get => _nominativo;
			set
			{
				if (string.Equals(_nominativo, value, StringComparison.Ordinal))
					return;

				_nominativo = value;

				OnPropertyChanged(nameof(Nominativo));
			}
		}

		public string CodiceFiscale
		{
			get  => _codiceFiscale;
			set
			{
				if (string.Equals(_codiceFiscale, value, StringComparison.Ordinal))
					return;

				_codiceFiscale = value;

				OnPropertyChanged(nameof(CodiceFiscale));
			}
		}

		public string Telefono
		{
			get  => _telefono;
			set
			{
				if (string.Equals(_telefono, value, StringComparison.Ordinal))
					return;

				_telefono = value;

				OnPropertyChanged(nameof(Telefono));
			}
		}

		public string Indirizzo
		{
			get  => _indirizzo;
			set
			{
				if (string.Equals(_indirizzo, value, StringComparison.Ordinal))
					return;

				_indirizzo = value;

				OnPropertyChanged(nameof(Indirizzo));
			}
		}

		public List<ProdottiPrenotazione> Prodotti
		{
			get  => _prodotti;
			set
			{
				// Equals on a List compares references, so assigning a new list with the same
				// items still raises a change.
				if (Equals(Prodotti, value))
					return;

				_prodotti = value;

				OnPropertyChanged(nameof(Prodotti));
			}
		}

		public string Note
		{
			get  => _note;
			set
			{
				if (string.Equals(_note, value, StringComparison.Ordinal))
					return;

				_note = value;

				OnPropertyChanged(nameof(Note));
			}
		}

		public int IdPrenotazione
		{
			get  => _idPrenotazione;
			set
			{
				if (_idPrenotazione == value)
					return;

				_idPrenotazione = value;

				OnPropertyChanged(nameof(IdPrenotazione));
			}
		}

		public string CodiceRds
		{
			get  => _codiceRds;
			set
			{
				if (string.Equals(_codiceRds, value, StringComparison.Ordinal))
					return;

				_codiceRds = value;

				// HasCodiceRds is computed from CodiceRds, so it is notified alongside; a null or
				// empty code makes it false.
				OnPropertyChanged(nameof(HasCodiceRds));
				OnPropertyChanged(nameof(CodiceRds));
			}
		}

		public DateTime DataCreazione
		{
			get  => _dataCreazione;
			set
			{
				if (DateTime.Equals(_dataCreazione, value))
					return;

				_dataCreazione = value;

				OnPropertyChanged(nameof(DataCreazione));
			}
		}

		public int Stato
		{
			get  => _stato;
			set
			{
				if (_stato == value)
					return;

				_stato = value;

				// StatusColor, IsInErrorState and IsNotInErrorState all read Stato and have no
				// setters, so each is raised here or its bindings would not update.
				OnPropertyChanged(nameof(StatusColor));
				OnPropertyChanged(nameof(IsInErrorState));
				OnPropertyChanged(nameof(IsNotInErrorState));
				OnPropertyChanged(nameof(Stato));
			}
		}

		public string StatusMessage
		{
			get => _statusMessage;
			set
			{
				if (string.Equals(_statusMessage, value, StringComparison.Ordinal))
					return;

				_statusMessage = value;

				OnPropertyChanged(nameof(StatusMessage));
			}
		}

		/// <summary>
		/// Maps Stato to a background color string. States 2 and 3 share one value and 4 has its
		/// own. Every other value, including 0 and 1, falls to the default.
		/// </summary>
		public string StatusColor
        {
			get
			{
				string colore;

				switch (Stato)
				{
					case 2:
						colore = "#ecf4e4";
						break;

					case 3:
						colore = "#ecf4e4";
						break;

					case 4:
						colore = "#f7a1a8";
						break;

					default:
						colore = "#fcf4e4";
						break;
				}

				return colore;
			}
		}


		public bool HasCodiceRds => !string.IsNullOrEmpty(CodiceRds);

		/// <summary>
		/// Stato 4 is the only value treated as an error, and it is also the only one with the
		/// distinct color above.
		/// </summary>
		public bool IsInErrorState => Stato == 4;

		public bool IsNotInErrorState => !IsInErrorState;
	}

	/// <summary>
	/// Plain data without change notification, so edits made after binding do not update the UI.
	/// </summary>
	public class ProdottiPrenotazione
	{
		public string Categoria { get; set; }
		public int NumeroProdotti { get; set; }
	}

	public class HomePrenotazioniViewModel : ViewModelBase
    {
		/// <summary>
		/// Both collections are created once and refilled in place by LoadData, so bindings keep
		/// pointing at the same instances.
		/// </summary>
		ObservableRangeCollection<Prenotazione> _prenotazioni = new ObservableRangeCollection<Prenotazione>();
		ObservableRangeCollection<Prenotazione> _prenotazioniConcluse = new ObservableRangeCollection<Prenotazione>();
		/// <summary>
		/// Both start true, so the empty-state views stay hidden until a load has found nothing.
		/// </summary>
		bool _hasPrenotazioni = true;
		bool _hasPrenotazioniConcluse = true;

		public ICommand NuovoRitiroCommand { get => GetCommand("NuovoRitiroCommand"); }

		public ObservableRangeCollection<Prenotazione> Prenotazioni
		{
			get => _prenotazioni;
			set
			{
				if (Equals(Prenotazioni, value))
					return;

				_prenotazioni = value;

				OnPropertyChanged(nameof(Prenotazioni));
			}
		}

		public ObservableRangeCollection<Prenotazione> PrenotazioniConcluse
		{
			get => _prenotazioniConcluse;
			set
			{
				if (Equals(PrenotazioniConcluse, value))
					return;

				_prenotazioniConcluse = value;

				OnPropertyChanged(nameof(PrenotazioniConcluse));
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

                OnPropertyChanged(nameof(HasNotPrenotazioni));
                // AlertIsVisible depends on HasPrenotazioni, so it is raised with it; its busy
                // half is refreshed by the explicit raise at the end of LoadData.
                OnPropertyChanged(nameof(AlertIsVisible));
                OnPropertyChanged(nameof(HasPrenotazioni));
			}
        }

		public bool HasNotPrenotazioni => !HasPrenotazioni;

        public bool HasPrenotazioniConcluse
        {
            get => _hasPrenotazioniConcluse;
            set
            {
                if (_hasPrenotazioniConcluse == value)
                    return;

                _hasPrenotazioniConcluse = value;

                OnPropertyChanged(nameof(HasNotPrenotazioniConcluse));
                OnPropertyChanged(nameof(HasPrenotazioniConcluse));
			}
        }
		public bool HasNotPrenotazioniConcluse => !HasPrenotazioniConcluse;

		/// <summary>
		/// Needs both open bookings and a finished load, so the alert is off while loading is in
		/// progress.
		/// </summary>
		public bool AlertIsVisible => HasPrenotazioni && IsNotBusy;

		public string Nominativo => DataManager.LoginUserInfo.Nominativo;
		public string GreenPhoneNumber => DataManager.UserData.Comune.Azienda.RitiroIngombranti.NumeroTelefonoCellulare;

		public HomePrenotazioniViewModel(INavigation navigation) : base(navigation)
		{
			AddCommand("NuovoRitiroCommand", new Command(async () => await NuovoRitiro()));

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

				Prenotazioni.Clear();
				PrenotazioniConcluse.Clear();

				// The same fetched sequence is filtered twice. For example, states 1, 2, 3 and 4
				// give two open and two concluded bookings.
				var prenotazioni = await TorbetroServices.GetListaPrenotazioniAsync(await DataManager.CheckIsAlreadyLogged());

				Prenotazioni.AddRange(prenotazioni.Where(x => x.Stato < 3), NotifyCollectionChangedAction.Add);
				PrenotazioniConcluse.AddRange(prenotazioni.Where(x => x.Stato >= 3), NotifyCollectionChangedAction.Add);

				HasPrenotazioni = Prenotazioni.Any();
				HasPrenotazioniConcluse = PrenotazioniConcluse.Any();
			}
			catch (Exception ex)
			{
				// Failures are only logged; the lists stay cleared and both flags keep their
				// previous values.
				App.Logger?.Report(ex, Settings.GetConfigData());
			}
			finally
			{
				IsBusy = false;

				// AlertIsVisible reads IsNotBusy, so it is raised by hand after the busy flag
				// drops, letting the alert appear once loading ends.
				OnPropertyChanged(nameof(AlertIsVisible));
			}
		}

		async Task NuovoRitiro()
		{
            await App.CheckConnection();
	        await Navigation.OpenPageSingleClickAsync(new PrenotazioneAnagraficaPage(), "NuovoRitiro");
		}
	}
}
