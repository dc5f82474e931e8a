/*
 * Runs a two-step password recovery. SendCode asks the service to email a code to the given
 * address. ChangePassword submits that code with a new password and then pops the page. Both steps
 * check IsBusy against repeated taps, validate input before any network call, and log and alert on
 * exceptions. IsBusy is cleared in finally blocks, including on early returns inside the catch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Forms;

namespace IlRifiutologo
{
	public class RecuperoPasswordViewModel : ViewModelBase
	{
		public ICommand SendCodeCommand => GetCommand("SendCodeCommand");
		public ICommand ChangePasswordCommand => GetCommand("ChangePasswordCommand");

		public string Email
		{
			get => email;
			set
			{
				if(string.Equals(email, value,StringComparison.Ordinal))
					return;
				email = value;
				OnPropertyChanged();
			}
		}

		private string email;
		private string codice;
		private string password;
		private string passwordConferma;

		public string Codice
		{
			get => codice;
			set
			{
				if(string.Equals(codice, value,StringComparison.Ordinal))
					return;
				codice = value;
				OnPropertyChanged();
			}
		}

		public string Password
		{
			get => password;
			set
			{
				if(string.Equals(password, value,StringComparison.Ordinal))
					return;
				password = value;
				OnPropertyChanged();
			}
		}

		public string PasswordConferma
		{
			get => passwordConferma;
			set
			{
				if(string.Equals(passwordConferma, value,StringComparison.Ordinal))
					return;
				passwordConferma = value;
				OnPropertyChanged();
			}
		}

		public RecuperoPasswordViewModel(INavigation navigation) : base(navigation)
		{
			AddCommand("SendCodeCommand", new Command(async () => await SendCode()));
			AddCommand("ChangePasswordCommand", new Command(async () => await ChangePassword()));
		}

		/// <summary>
		/// Only null or empty input is rejected before sending; a whitespace-only address still
		/// goes to the service.
		/// </summary>
		private async System.Threading.Tasks.Task SendCode()
		{
			if(IsBusy)
				return;

			if(string.IsNullOrEmpty(Email))
			{
				await App.DisplayAlert("Inserire l'email", "", "OK");
				return;
			}

			IsBusy = true;
			try
			{
				await TorbetroServices.InviaCodicePasswordAsync(Email);
				App.Logger?.TrackEvent("invio_codice_ok", new Dictionary<string, string>());
				await App.DisplayAlert("Codice inviato", "", "OK");
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				// The not-found case is recognised by the exception message text, lowercased
				// first. A message containing "404 (Not Found)" matches and gets its own alert;
				// any other failure gets the generic one.
				if(ex.Message.ToLower().Contains("404 (not found)"))
				{
					await App.DisplayAlert("Non ci sono profili associati a questa mail.", "Errore", "OK");
					return;
				}
				await App.DisplayAlert("Errore nell'invio", "Errore" , "OK");
			}
			finally
			{
				IsBusy = false;
			}
		}

		private async System.Threading.Tasks.Task ChangePassword()
		{
			if(IsBusy)
				return;

			// Validation order decides which alert appears: the code first, then the password,
			// then whether the confirmation matches.
			if(string.IsNullOrEmpty(Codice))
			{
				await App.DisplayAlert("Inserire il codice inviato", "", "OK");
				return;
			}
			if(string.IsNullOrEmpty(Password))
			{
				await App.DisplayAlert("Inserire la nuova password", "", "OK");
				return;
			}
			// String inequality compares by value, so a null or different confirmation stops here
			// because Password is already known to be non-empty.
			if(Password != PasswordConferma)
			{
				await App.DisplayAlert("Conferma la nuova password", "", "OK");
				return;
			}

			IsBusy = true;
			try
			{
				await DataManager.CheckIsAlreadyLogged();
				await TorbetroServices.ResetPasswordAsync(Codice, Password);
				App.Logger?.TrackEvent("reset_password_ok", new Dictionary<string, string>());
				await App.DisplayAlert("Password modificata con successo", "", "OK");
				// The page is popped only after the success alert is dismissed. On failure the
				// page stays open so the user can retry.
				await Navigation.PopAsync();
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				App.Logger?.TrackEvent("reset_password_error", new Dictionary<string, string>());
				await App.DisplayAlert("Errore nel cambio password", "Errore" , "OK");
			}
			finally
			{
				IsBusy = false;
			}
		}
	}
}
