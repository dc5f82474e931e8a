/*
 * Loads the user's data at startup. It first syncs with the remote service for the selected
 * comune, address, civico and company category, and saves fresh data and lookups locally. It then
 * reads both back into DataManager and records analytics user properties. A not-found error clears
 * the selection and returns to the main page; any other failure also clears it and rethrows.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public static class SyncManager
    {
        public static async Task LoadData()
        {
            // The request depends on the previous sync time in LastSync. Both error paths reset
            // LastSync to DateTime.MinValue.
            await SyncData(Settings.Current.LastSync);

            // These reads run even when SyncData has handled a not-found error, because that
            // handler does not rethrow.
            DataManager.UserData = await DataManager.LoadUserData();
            DataManager.Lookups = await DataManager.LoadLookups();

            LogLoginInfo();
        }

        private static async Task SyncData(DateTime lastSync)
        {
            try
            {
                await App.CheckConnection();

                var comune = Settings.Current.ComuneSelezionato;
                var indirizzo = Settings.Current.IndirizzoSelezionato;
                var civico = Settings.Current.NumeroCivicoSelezionato;
                var categoriaAzienda = Settings.Current.CategoriaAziendaSelezionata;

                // Civico and company category may be null and then pass a null id. Comune and
                // indirizzo are dereferenced directly, so a null there throws and lands in the
                // general handler.
                var response = await TorbetroServices.GetUserData(comune.Id, indirizzo.Id, civico?.Id, categoriaAzienda?.Id, Settings.Current.TipoUtenza == TipoUtenza.Azienda, lastSync);

                // Data is saved only when the response and both of its parts are present. LastSync
                // still advances once the call returns without throwing.
                if (response != null && response.Data != null && response.Lookups != null)
                {
                    await DataManager.SaveUserData(response.Data);
                    await DataManager.SaveLookups(response.Lookups);
                }
                Settings.Current.LastSync = DateTime.Now;
            }
            catch (NotFoundException)
            {
                Settings.Current.ComuneSelezionato = null;
                Settings.Current.IndirizzoSelezionato = null;
                Settings.Current.NumeroCivicoSelezionato = null;
                Settings.Current.CategoriaAziendaSelezionata = null;
                Settings.Current.LastSync = DateTime.MinValue;
                await App.DisplayAlert("Comune, indirizzo o civico non trovati. Si prega di reinserirli.", "Errore", "OK");
                App.GoToMainPage();
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.Current.GetConfigData());
                Settings.Current.ComuneSelezionato = null;
                Settings.Current.IndirizzoSelezionato = null;
                Settings.Current.NumeroCivicoSelezionato = null;
                Settings.Current.CategoriaAziendaSelezionata = null;
                Settings.Current.LastSync = DateTime.MinValue;
                await App.DisplayAlert("Si è verificato un errore imprevisto, l'applicazione verrà chiusa.", "Errore", "OK");
                // After the selection is cleared and the user is told, the exception is rethrown
                // so that LoadData fails too.
                throw;
            }
        }

        private static void LogLoginInfo()
        {
            // Analytics failures, such as a selection that is null, are reported and swallowed so
            // that loading still completes.
            try
            {
                App.Logger?.SetUserProperty(AnalyticsUserProperties.Comune, Settings.Current.ComuneSelezionato.Name);
                App.Logger?.SetUserProperty(AnalyticsUserProperties.Indirizzo, Settings.Current.IndirizzoSelezionato.Indirizzo);
                App.Logger?.SetUserProperty(AnalyticsUserProperties.Civico, Settings.Current.NumeroCivicoSelezionato != null ? Settings.Current.NumeroCivicoSelezionato.NumeroCivico : string.Empty);
                App.Logger?.SetUserProperty(AnalyticsUserProperties.TipoCliente, Settings.Current.TipoUtenza.ToString());
                App.Logger?.SetUserProperty(AnalyticsUserProperties.Azienda, DataManager.UserData.Comune.Azienda.Descrizione);
                App.Logger?.SetUserProperty(AnalyticsUserProperties.SottocategoriaAzienda, Settings.Current.CategoriaAziendaSelezionata != null ? Settings.Current.CategoriaAziendaSelezionata.Descrizione : string.Empty);
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.Current.GetConfigData());
            }
        }
    }
}
