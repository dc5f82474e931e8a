/*
 * Drives the urban-reporting screen. CheckAvailableServices gets the device location and asks the
 * remote service which report types are enabled there. It then either stores the municipality id
 * and the service tree, or switches the screen to its unavailable state. A tap on a top-level
 * service goes to ClickPrimaryBtn, and a tap on a child entry goes to ClickSecondaryBtn; both
 * enforce login, show any alert, and then open an informational page built by reflection or call
 * CreateReport. CreateReport takes a photo, gets a precise position, and opens the send page with
 * both. The _isTakingPhoto and _isChecking flags stop a service check from running while the
 * camera is in use or while another check is running.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class SegnalazioniViewModel : ViewModelBase
    {
		/// <summary>
		/// Shown through ErrorMessage whenever DisableAllServices runs, whatever the cause.
		/// </summary>
		private const string NoServiceMessage = "Il servizio attualmente non è disponibile. Il tuo dispositivo potrebbe non essere connesso alla rete GPS o potresti trovarti in un comune in cui il Gruppo Torbetro non ha ancora attivato il servizio di segnalazioni urbane.";

		/// <summary>
		/// Set only by a successful check and passed to both report pages and info pages; it stays
		/// 0 until a check succeeds.
		/// </summary>
		private int _idComuneSap;
		/// <summary>
		/// Location from the last check, passed to informational pages; it is null when that check
		/// could not get a position.
		/// </summary>
		private Location _position;

		/// <summary>
		/// While true, CheckAvailableServices returns at once, so a check cannot replace the
		/// service list during a report; CreateReport's finally clears it.
		/// </summary>
		private bool _isTakingPhoto;

		private ICommand _btnPrimarioCommand;
		private ICommand _btnSecondarioCommand;

		private string loadingMessage;
		private string errorMessage;
		/// <summary>
		/// Re-entrancy guard for CheckAvailableServices; recursive retries must clear it first or
		/// they would return immediately.
		/// </summary>
		private bool _isChecking;
		private bool isServiceAvailable = true;
		private IList<AvailableServices> serviziSap = new List<AvailableServices>();

		/// <summary>
		/// The command parameter must be an AvailableServices; any other type makes the cast throw
		/// inside the async lambda.
		/// </summary>
		public ICommand BtnPrimarioCommand => _btnPrimarioCommand ??
			(_btnPrimarioCommand = new Command(async servizio => await ClickPrimaryBtn((AvailableServices)servizio)));

		/// <summary>
		/// The parameter here is a child ServiziSapLookups entry, not the AvailableServices
		/// wrapper.
		/// </summary>
		public ICommand BtnSecondarioCommand => _btnSecondarioCommand ??
			(_btnSecondarioCommand = new Command(async servizio => await ClickSecondaryBtn((ServiziSapLookups)servizio)));

        public string LoadingMessage
        {
			get => loadingMessage;
            private set
            {
				if (string.Equals(loadingMessage, value, StringComparison.Ordinal))
                    return;

                loadingMessage = value;
                OnPropertyChanged();
            }
        }

        public bool IsServiceAvailable
        {
            get => isServiceAvailable;
            set
            {
                if (isServiceAvailable == value)
                    return;

                isServiceAvailable = value;
                // Also raises the change for the derived IsServiceNotAvailable, so bindings on
                // either flag update together.
                OnPropertyChanged("IsServiceNotAvailable");
                OnPropertyChanged();
            }
        }

        public bool IsServiceNotAvailable
        {
            get => !isServiceAvailable;
        }

        public string ErrorMessage
        {
			get => errorMessage;
            set
            {
				if (string.Equals(errorMessage, value, StringComparison.Ordinal))
                    return;

                errorMessage = value;
                OnPropertyChanged();
            }
        }

		public string ServiziNonCompresiText => DataManager.UserData.SegnalazioneServiziNonCompresi;

		/// <summary>
		/// Empty when there is no text, so no prefix is read out alone.
		/// </summary>
		public string ServiziNonCompresiAutomationPropertyText
        {
			get
			{
				if (ServiziNonCompresiText == null)
					return string.Empty;

				return $"I servizi svolti NON comprendono: {ServiziNonCompresiText}";
            }
        }

		public IList<AvailableServices> ServiziSap
        {
			get => serviziSap;
            set
            {
				// For a List this is reference equality, so assigning a new list with the same
				// items still notifies.
				if (Equals(ServiziSap, value))
					return;

				serviziSap = value;
				OnPropertyChanged();
            }
        }

		public SegnalazioniViewModel(INavigation navigation) : base(navigation)
		{

		}

		private async Task ClickPrimaryBtn(AvailableServices servizio)
        {
			// A service with children acts as an expandable group: each tap toggles its children
			// and never starts a report.
			if (servizio.ServiziFigli.Count > 0)
            {
				servizio.IsChildrenVisible = !servizio.IsChildrenVisible;
				return;
            }

			if (servizio.Servizio.LoginObbligatorio)
			{
				// A null result means no logged-in user; the login page opens and this tap ends
				// without reporting.
				if (await DataManager.CheckIsAlreadyLogged() == null)
				{
					await MainPage.Instance.ChangePage(new LoginPage(LoginKeys.SegnalazioniDecoro));

					return;
				}
			}

			// Informational services never create a report; they show the alert and then,
			// optionally, a page.
			if (servizio.Servizio.SoloInformativa)
            {
				if (!string.IsNullOrWhiteSpace(servizio.Servizio.MessaggioAlert))
					await App.DisplayAlert(servizio.Servizio.MessaggioAlert, "Attenzione", "OK");

				if (!string.IsNullOrWhiteSpace(servizio.Servizio.PaginaInformativaApp))
				{
					try
					{
						// The page class is named by the server value inside the IlRifiutologo
						// namespace and needs a constructor taking (Location, AvailableServices,
						// int). An unknown name or a missing constructor throws, the exception is
						// swallowed, and nothing opens.
						var type = Type.GetType($"IlRifiutologo.{servizio.Servizio.PaginaInformativaApp}");

						var page = Activator.CreateInstance(type, _position, servizio, _idComuneSap) as Page;
						await MainPage.Instance.ChangePage(page);
					}
					catch (Exception)
                    {
                    }
				}				
            }
			else
			{
				if (!string.IsNullOrWhiteSpace(servizio.Servizio.MessaggioAlert))
					await App.DisplayAlert(servizio.Servizio.MessaggioAlert, "Attenzione", "OK");

				// Reports use the inner ServiziSapLookups, the same type the secondary button
				// passes.
				await CreateReport(servizio.Servizio);
			}
		}

		/// <summary>
		/// Same flow as ClickPrimaryBtn for child entries, without the expand step; informational
		/// pages here receive a ServiziSapLookups as their second argument.
		/// </summary>
		private async Task ClickSecondaryBtn(ServiziSapLookups servizio)
        {
			if (servizio.LoginObbligatorio)
			{
				if (await DataManager.CheckIsAlreadyLogged() == null)
				{
					await MainPage.Instance.ChangePage(new LoginPage(LoginKeys.SegnalazioniDecoro));

					return;
				}
			}

			if (servizio.SoloInformativa)
			{
				if (!string.IsNullOrWhiteSpace(servizio.MessaggioAlert))
					await App.DisplayAlert(servizio.MessaggioAlert, "Attenzione", "OK");

				if (!string.IsNullOrWhiteSpace(servizio.PaginaInformativaApp))
				{
					try
					{
						var type = Type.GetType($"IlRifiutologo.{servizio.PaginaInformativaApp}");

						var page = Activator.CreateInstance(type, _position, servizio, _idComuneSap) as Page;
						await MainPage.Instance.ChangePage(page);
					}
					catch (Exception)
					{
					}
				}
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(servizio.MessaggioAlert))
					await App.DisplayAlert(servizio.MessaggioAlert, "Attenzione", "OK");

				await CreateReport(servizio);
			}
		}

		private async Task CreateReport(ServiziSapLookups reporType)
		{
			// Set before the try so that the finally always clears it, whichever path exits.
			_isTakingPhoto = true;

			try
			{
				var tipoSegnalazione = reporType;

				var filePath = await TakePhoto();
				// Null when there is no usable camera or no photo is returned; nothing else
				// happens.
				if (filePath == null)
					return;

				// Busy is raised only after the photo, so the spinner does not sit behind the
				// camera UI.
				IsBusy = true;

				var position = await CheckPosition();
				// A null position means CheckPosition has already alerted the user or the user
				// cancelled.
				if (position != null)
					await Navigation.OpenPageSingleClickAsync(new InvioSegnalazionePage(filePath, position, tipoSegnalazione, _idComuneSap), "CreateReport");
			}
			catch (PermissionException)
			{
				if (!await App.DisplayQuestion("L'utente ha negato i permessi necessari per usufruire del servizio, riattivarli?", "Errore", "OK", "Annulla"))
					return;

				// On iOS the user is sent to the app settings and CreateReport runs again from the
				// photo step. On other platforms the permission is requested and the method ends
				// without a report.
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					await Launcher.OpenAsync("app-settings:");
					await CreateReport(reporType);
				}
				else
				{
					await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
				}
			}
			catch (Plugin.Media.Abstractions.MediaPermissionException e)
			{
				// Camera denials are logged; location denials above are not.
				App.Logger?.Report(e, Settings.GetConfigData());

				if (!await App.DisplayQuestion("L'utente ha negato i permessi della fotocamera, riattivarli?", "Errore", "OK", "Annulla"))
					return;

				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					await Launcher.OpenAsync("app-settings:");
					await CreateReport(reporType);
				}
				else
				{
					await Permissions.RequestAsync<Permissions.Camera>();
					await Permissions.RequestAsync<Permissions.StorageRead>();
					await Permissions.RequestAsync<Permissions.StorageWrite>();
				}
			}
			catch (Exception e)
			{
				App.Logger?.Report(e, Settings.GetConfigData());

				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
			}
			finally
			{
				IsBusy = false;
				_isTakingPhoto = false;
			}			
		}

		private async Task<Location> CheckPosition()
		{
			// Uses Best accuracy. On Android, a fix whose Accuracy is above 30 metres, for example
			// 45, leads to a Retry/Cancel question. Retry calls this method again for a new fix,
			// with no limit other than the user's choice. Other platforms accept any accuracy.
			var position = await MapUtility.GetPosition(10, GeolocationAccuracy.Best, false);
			if (position == null)
			{
				await App.DisplayAlert("Impossibile determinare con accuratezza la posizione dell'utente, verificare che il servizio GPS sia attivo e riprovare.", "", "OK");
				return null;
			}

			if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android && position.Accuracy > 30)
			{
				if (!await App.DisplayQuestion("Impossibile determinare con accuratezza la posizione dell'utente.", "", "Riprova", "Annulla"))
					return null;

				return await CheckPosition();
			}

			return position;
		}

		private async Task<string> TakePhoto()
        {
			_isTakingPhoto = true;

			// The media plugin must be initialised before its camera flags are read.
			await CrossMedia.Current.Initialize();
			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
			{
				await App.DisplayAlert("Nessuna fotocamera disponibile", "Errore", "OK");
				return null;
			}

			// The Guid makes each file name unique. Medium size and quality 20 keep the upload
			// small, and metadata is kept in the file.
			var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
			{
				Directory = "Rifiutologo",
				Name = $"segnalazione_{Guid.NewGuid()}.jpg",
				PhotoSize = PhotoSize.Medium,
				CompressionQuality = 20,
				SaveMetaData = true
			});

			return file?.Path;
		}

		/// <summary>
		/// With showAlert false, failures still disable the services but show no alerts. A missing
		/// location then disables the services without asking to retry. The permission question is
		/// shown either way.
		/// </summary>
		internal async Task CheckAvailableServices(bool showAlert = true)
		{
			if (_isTakingPhoto)
				return;

			if (_isChecking)
				return;

			_isChecking = true;

			try
			{
				// Any exception from this call other than PermissionException reaches the general
				// handler, which disables the services.
				await App.CheckConnection();

				IsBusy = true;

				// Uses Medium accuracy, which is coarser than the Best used for reports. The
				// result is stored even when null, so informational pages may receive null.
				var location = await MapUtility.GetPosition(10, GeolocationAccuracy.Medium, true);
				_position = location;
				if (location == null)
				{
					await MainThread.InvokeOnMainThreadAsync(async () =>
					{
						bool shouldRetry;
						if (showAlert)
							shouldRetry = await App.DisplayQuestion("Impossibile determinare la posizione dell'utente, verificare che il servizio GPS sia attivo. Riprovare?", "", "OK", "Annulla");
						else
							shouldRetry = false;

						if (shouldRetry)
						{
							// Both guards are reset before the retry; otherwise the recursive call
							// would stop at the _isChecking check.
							_isChecking = false;
							IsBusy = false;
							await CheckAvailableServices(true);
						}
						else
						{
							DisableAllServices();
						}
					});
					// The finally block still runs after this return and resets the guards.
					return;
				}

				var response = await TorbetroServices.GetAvailableServicesV2(location.Latitude, location.Longitude, App.ApplicationId);
				// A null response is treated the same as a service that is not available.
				if (response == null || !response.IsServiceAvailable)
				{
					if (showAlert)
						await App.DisplayAlert("Il servizio non è disponibile nel tuo comune.", "", "OK");

					DisableAllServices();
					return;
				}

				if (response.IsServiceOverused)
				{
					if (showAlert)
						await App.DisplayAlert(response.OverusedMessage, "", "OK");

					DisableAllServices();
					return;
				}

				// Success clears the error and marks the service available before replacing the
				// list and the municipality id.
				ErrorMessage = String.Empty;
				IsServiceAvailable = true;

				_idComuneSap = response.IdComuneSap;
				ServiziSap = response.AvailableServices;
			}
			catch (PermissionException)
			{
				if (!await App.DisplayQuestion("L'utente ha negato i permessi di utilizzare la geolocalizzazione necessari per usufruire del servizio, riattivarli?", "Errore", "OK", "Annulla"))
					return;

				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					await Launcher.OpenAsync("app-settings:");
					// The guards are cleared so the re-check can run after the settings app is
					// opened.
					_isChecking = false;
					IsBusy = false;
					await CheckAvailableServices();
				}
				else
					await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
			}
			catch (Exception e)
			{
				DisableAllServices();

				App.Logger?.Report(e, Settings.GetConfigData());

				if (showAlert)
					await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
			}
			finally
			{
				_isChecking = false;
				IsBusy = false;
			}
		}

		/// <summary>
		/// Only the error text and the flag change; the service list and the municipality id from
		/// an earlier successful check are left as they were.
		/// </summary>
		private void DisableAllServices()
        {
			ErrorMessage = NoServiceMessage;
			IsServiceAvailable = false;
		}
	}
}
