/*
 * Backs the profile edit screen. Editable fields start as a copy of DataManager.LoginUserInfo, and
 * the profile type passed to the constructor decides whether the client and contract codes are
 * shown and required. Each command is registered under a string key in the constructor and looked
 * up by the same key in its property getter. UpdateProfile validates with CheckFields, sends the
 * data with the session token, and on success writes the values to both LoginUserInfo and
 * Settings. DeleteProfile asks for confirmation, deletes the profile remotely, then logs out by
 * clearing stored login info and returning to the root page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace IlRifiutologo
{
	public class ProfiloUtenteViewModel : ViewModelBase
	{
		/// <summary>
		/// Each key must match the string passed to AddCommand in the constructor for the command
		/// to be found.
		/// </summary>
		public ICommand UpdateProfileCommand => GetCommand("UpdateProfileCommand");

		public ICommand ChangePasswordCommand => GetCommand("ChangePasswordCommand");

		public ICommand DeleteProfileCommand => GetCommand("DeleteProfileCommand");

		public ICommand GoToPrivacyCommand => GetCommand("GoToPrivacyCommand");

		/// <summary>
		/// This setter and the ones like it use an ordinal or value comparison and raise
		/// PropertyChanged only when the value actually changes.
		/// </summary>
		public string CodiceCliente
		{
			get => codiceCliente;
			set
			{
				if(string.Equals(codiceCliente, value,StringComparison.Ordinal))
					return;
				codiceCliente = value;
				OnPropertyChanged();
			}
		}

		public bool IsRequiredCodiceCliente
		{
			get => isRequiredCodiceCliente;
			set
			{
				if(isRequiredCodiceCliente == value)
					return;
				isRequiredCodiceCliente = value;
				OnPropertyChanged();
			}
		}

		public bool IsVisibleCodiceCliente
		{
			get => isVisibleCodiceCliente;
			set
			{
				if(isVisibleCodiceCliente == value)
					return;
				isVisibleCodiceCliente = value;
				OnPropertyChanged();
			}
		}

		public string CodiceContratto
		{
			get => codiceContratto;
			set
			{
				if(string.Equals(codiceContratto, value,StringComparison.Ordinal))
					return;
				codiceContratto = value;
				OnPropertyChanged();
			}
		}

		public bool IsRequiredCodiceContratto
		{
			get => isRequiredCodiceContratto;
			set
			{
				if(isRequiredCodiceContratto == value)
					return;
				isRequiredCodiceContratto = value;
				OnPropertyChanged();
			}
		}

		public bool IsVisibleCodiceContratto
		{
			get => isVisibleCodiceContratto;
			set
			{
				if(isVisibleCodiceContratto == value)
					return;
				isVisibleCodiceContratto = value;
				OnPropertyChanged();
			}
		}

		public string NomeCognome
		{
			get => nomeCognome;
			set
			{
				if(string.Equals(nomeCognome, value,StringComparison.Ordinal))
					return;
				nomeCognome = value;
				OnPropertyChanged();
			}
		}

		public string TelefonoCellulare
		{
			get => telefonoCellulare;
			set
			{
				if(string.Equals(telefonoCellulare, value,StringComparison.Ordinal))
					return;
				telefonoCellulare = value;
				OnPropertyChanged();
			}
		}

		public string CodiceFiscale
		{
			get => codiceFiscale;
			set
			{
				if(string.Equals(codiceFiscale, value,StringComparison.Ordinal))
					return;
				codiceFiscale = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Read live from LoginUserInfo with no change notification, so bindings do not refresh it
		/// if the login data changes.
		/// </summary>
		public string Email => DataManager.LoginUserInfo.Email;

		public bool ConsensoPrivacy
		{
			get => consensoPrivacy;
			set
			{
				if(consensoPrivacy == value)
					return;
				consensoPrivacy = value;
				OnPropertyChanged();
			}
		}

		public bool HasReadPrivacyPolicy
		{
			get => hasReadPrivacyPolicy;
			set
			{
				if(hasReadPrivacyPolicy == value)
					return;
				hasReadPrivacyPolicy = value;
				OnPropertyChanged();
			}
		}
		public string Sottotitolo => "user: " + Email;

		public string TipoProfilo
		{
			get => tipoProfilo;
			set
			{
				if(string.Equals(tipoProfilo, value,StringComparison.Ordinal))
					return;
				tipoProfilo = value;
				OnPropertyChanged();
			}
		}

		public string HtmlContent => DataManager.Lookups.InformativaPrivacy;

		/// <summary>
		/// These initializers run before the constructor body, capturing LoginUserInfo as it is
		/// when the page opens. Edits stay local until UpdateProfile succeeds.
		/// </summary>
		private string codiceCliente = DataManager.LoginUserInfo.CodiceCliente;
		private string codiceContratto = DataManager.LoginUserInfo.CodiceContratto;
		private string nomeCognome = DataManager.LoginUserInfo.Nominativo;
		private string telefonoCellulare = DataManager.LoginUserInfo.Cellulare;
		private string codiceFiscale = DataManager.LoginUserInfo.CodiceFiscale;
		/// <summary>
		/// Both privacy flags start true, so CheckFields fails on them only if the view clears
		/// them.
		/// </summary>
		private bool consensoPrivacy = true;
		private bool isRequiredCodiceCliente;
		private bool isVisibleCodiceCliente;
		private bool isRequiredCodiceContratto;
		private bool isVisibleCodiceContratto;
		private bool hasReadPrivacyPolicy = true;
		private string tipoProfilo;
		/// <summary>
		/// Only the two known profile types set the code flags. Any other value leaves all four at
		/// false, so both codes are hidden and not required.
		/// </summary>
		public ProfiloUtenteViewModel(INavigation navigation, string tipoProfilo):base(navigation)
		{
			TipoProfilo = tipoProfilo;
			if (TipoProfilo == LoginKeys.PrenotazioneCDR)
			{
				IsRequiredCodiceCliente = true;
				IsVisibleCodiceCliente = true;
				IsRequiredCodiceContratto = true;
				IsVisibleCodiceContratto = true;
			}
			else if (TipoProfilo == LoginKeys.RitiroIngombranti)
			{
				IsRequiredCodiceCliente = false;
				IsVisibleCodiceCliente = false; 
				IsRequiredCodiceContratto = false;
				IsVisibleCodiceContratto = false;
			}

			AddCommand("UpdateProfileCommand", new Command(async () => await UpdateProfile()));
			AddCommand("ChangePasswordCommand", new Command(async () => await ChangePassword()));
			AddCommand("DeleteProfileCommand", new Command(async () =>  await DeleteProfile()));
			AddCommand("GoToPrivacyCommand", new Command(async () => await GoToPrivacy()));
		}

		protected override void OnAppearing(object sender,EventArgs e)
		{
			base.OnAppearing(sender, e);
			App.Logger?.TrackPage("modifica_profilo");
		}

		private async Task UpdateProfile()
		{
			// The busy flag ignores repeated taps while a save is already in progress.
			if(IsBusy)
				return;

			if(!await CheckFields())
				return;

			IsBusy = true;
			try
			{
				string token = await DataManager.CheckIsAlreadyLogged();
				string error = await TorbetroServices.UpdateProfileAsync(Email, NomeCognome,CodiceFiscale, TelefonoCellulare, CodiceCliente, CodiceContratto, token, TipoProfilo);
				// A non-empty error string is the service's rejection. It is shown, local and
				// persisted data stay unchanged, and the finally block still clears IsBusy.
				if(!string.IsNullOrWhiteSpace(error))
				{
					await App.DisplayAlert(error, "Attenzione" , "OK");
					return;
				}
				App.Logger?.TrackEvent("modifica_profilo_ok", new Dictionary<string, string> { { "username", Email } });
				//aggiorno i dati
				DataManager.LoginUserInfo.Nominativo = Settings.OauthNomeCognome = NomeCognome;
				DataManager.LoginUserInfo.CodiceFiscale = Settings.OauthCodiceFiscale = CodiceFiscale;
				DataManager.LoginUserInfo.Cellulare = Settings.OauthTelefonoCellulare = TelefonoCellulare;
				DataManager.LoginUserInfo.CodiceCliente = Settings.OauthCodiceCliente = CodiceCliente;
				DataManager.LoginUserInfo.CodiceContratto = Settings.OauthCodiceContratto = CodiceContratto;
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Errore nel salvataggio", "Errore" , "OK");
			}
			finally
			{
				IsBusy = false;
			}

		}

		/// <summary>
		/// Logout runs inside the try, so a failure there is reported with the same generic
		/// save-error alert.
		/// </summary>
		private async Task DeleteProfile()
		{
			if(IsBusy)
				return;

			if(!await App.DisplayQuestion("Vuoi veramente cancellare il tuo profilo? L'operazione è irreversibile.", "", "OK", "Annulla"))
				return;

			IsBusy = true;
			try
			{
				string token = await DataManager.CheckIsAlreadyLogged();
				await TorbetroServices.DeleteProfileAsync(token);
				App.Logger?.TrackEvent("elimina_profilo_ok", new Dictionary<string, string> { { "username", Email } });
				await Logout();
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Errore nel salvataggio", "Errore" , "OK");
			}
			finally
			{
				IsBusy = false;
			}
		}

		private async Task ChangePassword()
		{
			await Navigation.OpenPageSingleClickAsync(new CambioPasswordPage(), "ChangePassword");
		}

		private async Task GoToPrivacy()
		{
			// The flag is set before the page is opened, so it is true even if opening fails.
			HasReadPrivacyPolicy = true;
			await GenericUtility.OpenUrl("https://www.app.example/privacy_policy/");
		}

		/// <summary>
		/// Stored login info is removed before navigation returns to the root page.
		/// </summary>
		public async Task Logout()
		{
			await LoggedUserSettings.RemoveLoginInfoAsync();
			await Navigation.PopToRootAsync();
		}

		/// <summary>
		/// Checks run in order, and the first failure shows its alert and returns false. The codes
		/// are checked only when required; for example, a RitiroIngombranti profile skips both.
		/// </summary>
		private async Task<bool> CheckFields()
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

			if (string.IsNullOrWhiteSpace(TelefonoCellulare))
			{
				await App.DisplayAlert("Specificare un numero di cellulare", "", "OK");
				return false;
			}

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

			if (IsRequiredCodiceCliente && string.IsNullOrWhiteSpace(CodiceCliente))
			{
				await App.DisplayAlert("Specificare un codice cliente", "", "OK");
				return false;
			}
			if (IsRequiredCodiceContratto && string.IsNullOrWhiteSpace(CodiceContratto))
			{
				await App.DisplayAlert("Specificare un codice contratto", "", "OK");
				return false;
			}

			return true;
		}
	}
}
