/*
 * Drives a first-run municipality selection as a cascade. The municipality list loads first;
 * picking a municipality loads its addresses, and picking an address loads its house numbers. Each
 * lookup checks connectivity, raises IsBusy, replaces the matching inherited collection and clears
 * IsBusy in a finally block. Changing an earlier choice resets the later selections and hides the
 * house-number picker. SaveData saves only after the inherited CheckData passes, then persists
 * settings and reloads app data before navigating to the main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IlRifiutologo.Net;
using MvvmHelpers;
using Xamarin.Forms;

namespace IlRifiutologo
{
	public class PrimaSelezioneComuneViewModel : SelezioneComuneViewModel
	{
		public PrimaSelezioneComuneViewModel(INavigation navigation) : base(navigation)
		{
		}

		/// <summary>
		/// A null service result becomes an empty list, so ReplaceRange always gets a collection.
		/// IsLoaded is set only when the fetch succeeds.
		/// </summary>
		public async override Task LoadComuni()
		{
			try
			{
				// The connection check runs before IsBusy is set, so an exception from it goes
				// straight to the catch with the busy flag still false.
				await App.CheckConnection();

				IsBusy = true;
				var comuni = await TorbetroServices.GetComuni() ?? new List<Comune>();
				Comuni.ReplaceRange(comuni);
				IsLoaded = true;
			}
			catch (Exception ex)
			{
				// log the error.
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
			}
			finally
			{
				IsBusy = false;
			}
		}

		protected override void Close()
		{
			App.GoToMainPage();
		}

		/// <summary>
		/// Failures here are only logged, with no alert, so the address picker simply does not
		/// appear.
		/// </summary>
		protected async override Task ComuneSelected(Comune comune)
		{
			try
			{
				// Dependent choices are cleared first, so a street or number from the previously
				// chosen municipality cannot remain selected.
				SelectedIndirizzo = null;
				SelectedCivico = null;
				IsCivicoVisible = false;

				await App.CheckConnection();

				IsBusy = true;
				var indirizzi = await TorbetroServices.GetIndirizzi(comune.Id) ?? new List<Address>();
				Indirizzi.ReplaceRange(indirizzi);
				IsAddressVisible = true;
			}
			catch (Exception ex)
			{
				// log the error.
				App.Logger?.Report(ex, Settings.GetConfigData());
			}
			finally
			{
				IsBusy = false;
			}
		}

		protected async override Task IndirizzoSelected(Address indirizzo)
		{
			try
			{
				SelectedCivico = null;
				await App.CheckConnection();

				IsBusy = true;
				var civici = await TorbetroServices.GetCivici(indirizzo.Id);
				// An address without house numbers hides the picker and records _hasCivico as
				// false. Civici keeps its old items, and the return still runs the finally block.
				if(civici == null || !civici.Any())
				{
					_hasCivico = false;
					IsCivicoVisible = false;
					return;
				}

				_hasCivico = true;
				Civici.ReplaceRange(civici);
				IsCivicoVisible = true;
			}
			catch (Exception ex)
			{
				// log the error.
				App.Logger?.Report(ex, Settings.GetConfigData());
				await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
			}
			finally
			{
				IsBusy = false;
			}
		}
		/// <summary>
		/// Returns false on failed validation or on an exception, without closing. Close runs only
		/// after settings are saved and app data has reloaded.
		/// </summary>
		public async override Task<bool> SaveData()
		{
			if(!await CheckData())
				return false;

			try
			{
				IsBusy = true;
				SaveSettings(true);
				await ReloadAppData();
			}
			catch (Exception ex)
			{
				await App.DisplayAlert("Si è verificato un errore, riprovare o contattare l'assistenza", "Errore", "OK");
				App.Logger?.Report(ex, Settings.GetConfigData());
				return false;
			}
			finally
			{
				IsBusy = false;
			}

			Close();
			return true;
		}
	}
}
