/*
 * Lets the user change their saved municipality, street and house number inside a modal, plus a
 * business category for business users. Loading follows a cascade: municipalities, then the
 * streets of the selected municipality, then the house numbers of the selected street. Each saved
 * choice is restored only if its Id is still in the newly fetched list. _hasCivico, set along the
 * way, records whether the current street has house numbers and decides whether a number is sent
 * when categories are fetched. SaveData validates and stores the settings, may ask for a category,
 * reloads app data and closes the modal.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class ImpostazioniComuneViewModel : SelezioneComuneViewModel
	{
		public ICommand SelectCategoriaAzienda { get => GetCommand("SelectCategoriaAzienda"); }

		public ImpostazioniComuneViewModel(INavigation navigation) : base(navigation)
		{
			AddCommand("SelectCategoriaAzienda", new Command(async () => await ChangeCategoriaAzienda()));
		}

		/// <summary>
		/// Fetches all three lists straight from the saved settings without checking the saved
		/// street against the new list. The saved municipality and street must exist, since their
		/// Id is read directly.
		/// </summary>
		public virtual async Task LoadData()
		{
			try
			{
                await App.CheckConnection();

				IsBusy = true;

				SelectedComune = Settings.Current.ComuneSelezionato;
				SelectedIndirizzo = Settings.Current.IndirizzoSelezionato;

				var comuni = await TorbetroServices.GetComuni();
				var indirizzi = await TorbetroServices.GetIndirizzi(SelectedComune.Id);
				var civici = await TorbetroServices.GetCivici(SelectedIndirizzo.Id);

				// A null reply becomes an empty list, so ReplaceRange always receives a
				// collection.
				Comuni.ReplaceRange(comuni ?? new System.Collections.Generic.List<Comune>());
				Indirizzi.ReplaceRange(indirizzi ?? new System.Collections.Generic.List<Address>());

				IsAddressVisible = true;

				// A street with no house numbers hides the number picker and clears the selection,
				// so later steps treat the address as street-only.
				if (civici != null && civici.Any())
				{
					_hasCivico = true;

					Civici.ReplaceRange(civici);

					SelectedCivico = Settings.Current.NumeroCivicoSelezionato;

					IsCivicoVisible = true;
				}
				else
				{
					_hasCivico = false;
					IsCivicoVisible = false;
					SelectedCivico = null;
				}

				// The |= can only turn HasCategories on here, and does so when the user is a
				// business with a category already selected.
				HasCategories |= _tipoUtenza == TipoUtenza.Azienda && SelectedCategoriaAzienda != null;
            }
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
			}
			finally
			{
				IsBusy = false;
			}
		}

		public override async Task LoadComuni() 
		{
			try
			{
                await App.CheckConnection();

				IsBusy = true;

				var comuni = await TorbetroServices.GetComuni();

				Comuni.ReplaceRange(comuni ?? new System.Collections.Generic.List<Comune>());

				SelectedComune = Settings.Current.ComuneSelezionato;

				// Chains into ComuneSelected, which may call IndirizzoSelected, so one call
				// restores the whole saved cascade. IsLoaded is set only when no exception reaches
				// this catch.
				await ComuneSelected(SelectedComune);
				IsLoaded = true;
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
			}
			finally
			{
				IsBusy = false;
			}
		}


		protected override async void Close()
		{
			try
			{
				// Pops only when a modal is present; with no modal open, Close does nothing.
				if (Application.Current.MainPage.Navigation.ModalStack.Any())
					await Application.Current.MainPage.Navigation.PopModalAsync();
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
			}
		}

		protected override async Task ComuneSelected(Comune comune) 
		{
			try
			{
                await App.CheckConnection();

				IsBusy = true;

				var indirizzi = await TorbetroServices.GetIndirizzi(comune.Id);

				Indirizzi.ReplaceRange(indirizzi ?? new System.Collections.Generic.List<Address>());

				IsAddressVisible = true;

				if (Settings.Current.IndirizzoSelezionato != null)
				{
					// Matched by Id, so the saved street is restored only when its Id is among the
					// streets just fetched; otherwise the code below clears street and number.
					var exist = Indirizzi.Select(x => x.Id).Contains(Settings.Current.IndirizzoSelezionato.Id);

					if (exist)
					{
						SelectedIndirizzo = Settings.Current.IndirizzoSelezionato;

						await IndirizzoSelected(SelectedIndirizzo);

						// Returning skips the reset below, which must run only when no saved
						// street matched.
						return;
					}
				}

				SelectedIndirizzo = null;
				IsCivicoVisible = false;
				_hasCivico = false;
				SelectedCivico = null;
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

		protected override async Task IndirizzoSelected(Address indirizzo)
		{
			// A cleared street resets the number state without calling the service.
			if (indirizzo == null)
			{
				IsCivicoVisible = false;
				_hasCivico = false;
				SelectedCivico = null;
				return;
			}

			try
			{
                await App.CheckConnection();

				IsBusy = true;

				var civici = await TorbetroServices.GetCivici(indirizzo.Id);

				if (civici != null && civici.Any())
				{
					_hasCivico = true;

					Civici.ReplaceRange(civici);

					IsCivicoVisible = true;

					if (Settings.Current.NumeroCivicoSelezionato != null)
					{
						var exist = Civici.Select(x => x.Id).Contains(Settings.Current.NumeroCivicoSelezionato.Id);

						if (exist)
						{
							SelectedCivico = Settings.Current.NumeroCivicoSelezionato;
							return;
						}
					}

					// New numbers were loaded but the saved one is not among them, so no number is
					// preselected.
					SelectedCivico = null;
				}
				else
				{
					_hasCivico = false;
					IsCivicoVisible = false;
					SelectedCivico = null;
				}
			}
			catch(Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
			}
			finally
			{
				IsBusy = false;
			}
		}

		public override async Task<bool> SaveData()
		{
			// Saves are ignored while a load or a previous save is running.
			if (IsBusy)
				return false;

			var check = await CheckData();

			if (!check)
				return false;

			try
			{
				IsBusy = true;

				SaveSettings();

				if (_tipoUtenza == TipoUtenza.Azienda)
				{
					// The category chooser opens only for business users whose address offers
					// categories and who have not picked one yet.
					if (HasCategories)
					{
						if (this.Settings.CategoriaAziendaSelezionata == null)
							await ChooseCategory();
					}
				}

				await ReloadAppData();
			}
			catch (Exception ex)
			{
				await App.DisplayAlert("Si è verificato un errore, riprovare o contattare l'assistenza", "Errore", "Ok");
				App.Logger?.Report(ex, Settings.GetConfigData());
				return false;
			}
			finally
			{
				IsBusy = false;
			}

			// Reached only on success, after finally has cleared IsBusy; errors return false
			// earlier and leave the modal open.
			Close();

			return true;
		}

		async Task ChangeCategoriaAzienda()
		{
			try
			{
                await App.CheckConnection();

				// A house number is sent only when the street has numbers and one is picked;
				// otherwise null is sent and the query uses the street alone.
				int? civico = _hasCivico && SelectedCivico != null ? SelectedCivico.Id : (int?)null;
				var categorieAziende = await TorbetroServices.GetCategorieAziende(SelectedIndirizzo.Id, civico);

				// A null reply is treated as a failure and shows the same network error as an
				// exception.
				if (categorieAziende == null)
				{
					await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
					return;
				}

				var page = new SelezioneCategoriaAziendePage(categorieAziende);

				// When the category page raises OnClose, it is popped from its own navigation
				// stack.
				page.OnClose += async () => await page.Navigation.PopAsync();

				await Navigation.OpenPageSingleClickAsync(page, "ChangeCategoriaAzienda");
			}
			catch (Exception ex)
			{
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
			}
		}
    }
}
