/*
 * Backs the collection calendar screen. It fetches the GiornataPap days for the selected
 * municipality, address, civic number and business category, and exposes them together with the
 * notes, attachments and display helpers. LoadData replaces Giornate and then, on the main thread,
 * refreshes ShowAsterisk and NotePap. SetSubscription saves the push-notification choice to
 * Settings, then subscribes or unsubscribes on the server. Subscribing sends the same location
 * data plus the NumeroOrePrimaDellaSegnalazione setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class CalendarioViewModel : ViewModelBase
    {
        string notes;
        /// <summary>
        /// A string converted implicitly to an image source: business users get "business", and all
        /// others get "casa".
        /// </summary>
        public ImageSource HomeOrBusinessImage => (ImageSource)(Settings.TipoUtenza == TipoUtenza.Azienda ? "business" : "casa");
        public string Comune => this.Settings.ComuneSelezionato.Name;
        /// <summary>
        /// The street followed by the civic number. With no number selected, the text ends in a
        /// space.
        /// </summary>
        public string Indirizzo => $"{this.Settings.IndirizzoSelezionato.Indirizzo} {this.Settings.NumeroCivicoSelezionato?.NumeroCivico}";

        public string NotePap
        {
            get => notes;
            set
            {
                if (string.Equals(notes, value, StringComparison.Ordinal))
                    return;
                notes = value;
                // HasNotePap depends on this value, so it is notified along with it.
                this.OnPropertyChanged(nameof(HasNotePap));
                this.OnPropertyChanged();
            }
        }

        public bool HasNotePap => !string.IsNullOrWhiteSpace(NotePap);

        /// <summary>
        /// True if any collection on any loaded day is marked Straordinario. It is re-evaluated
        /// only when LoadData raises its change, not on every Giornate change.
        /// </summary>
        public bool ShowAsterisk => this.Giornate.Any(x => x.Conferimenti.Any(c => c.Straordinario));

        public IList<AllegatoPap> AllegatiPap => DataManager.UserData?.AllegatiPap;

        /// <summary>
        /// With no user data or no attachments, the null-conditional comparison yields false.
        /// </summary>
        public bool HasAllegatiPap => AllegatiPap?.Count > 0;

        public ObservableRangeCollection<int> Ore { get; } = new ObservableRangeCollection<int>();
        public ObservableRangeCollection<GiornataPap> Giornate { get; } = new ObservableRangeCollection<GiornataPap>();

        bool notificationActive;
        public bool NotificationActive
        {
            get => notificationActive;
            set
            {
                if (notificationActive == value)
                    return;
                notificationActive = value;
                this.OnPropertyChanged();
            }
        }

        public CalendarioViewModel(INavigation navigation) : base(navigation)
        {
            // Filled once here with the values 0 through 12.
            this.Ore.AddRange(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });
            // Copies the saved setting only at construction; SetSubscription writes the setting
            // but not this property.
            this.NotificationActive = this.Settings.PushNotificationsActive;
        }

        public async Task LoadData()
        {
            try
            {
                await App.CheckConnection();

                // IsBusy is set only after the connection check returns.
                IsBusy = true;
                // Cleared before the request, so the list stays empty if the request fails.
                this.Giornate.Clear();

                var response = await TorbetroServices.GetCalendarioPap(
                    DataManager.UserData.Comune.Id,
                    this.Settings.IndirizzoSelezionato.Id,
                    this.Settings.NumeroCivicoSelezionato?.Id,
                    this.Settings.CategoriaAziendaSelezionata?.Id,
                    this.Settings.TipoUtenza == TipoUtenza.Azienda,
                    null);

                // A null response is treated as an empty calendar.
                this.Giornate.AddRange(response ?? new List<GiornataPap>());

                // These notifications and NotePap drive bound UI, so they are raised on the main
                // thread.
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    this.OnPropertyChanged(nameof(ShowAsterisk));
                    if (DataManager.UserData != null)
                        NotePap = DataManager.UserData.NotePap;
                });
            }
            catch (Exception exception)
            {
                App.Logger?.Report(exception, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        internal async Task SetSubscription(bool subscribe)
        {
            // Saved before the request, so the setting keeps the new choice even when the server
            // call fails and the alert is shown.
            this.Settings.PushNotificationsActive = subscribe;
            try
            {
                await App.CheckConnection();
                IsBusy = true;

                if (subscribe)
                {
                    await TorbetroServices.SubscribePushNotifications(
                        App.ApplicationId,
                        DataManager.UserData.Comune.Id,
                        this.Settings.IndirizzoSelezionato.Id,
                        this.Settings.NumeroCivicoSelezionato?.Id,
                        this.Settings.CategoriaAziendaSelezionata?.Id,
                        this.Settings.TipoUtenza == TipoUtenza.Azienda,
                        this.Settings.NumeroOrePrimaDellaSegnalazione);

                    // Logs the lead time, converted to a string.
                    App.Logger?.TrackEvent("calendario_subscribe", new Dictionary<string, string> { { nameof(Settings.NumeroOrePrimaDellaSegnalazione), this.Settings.NumeroOrePrimaDellaSegnalazione.ToString() } });
                }
                else
                {
                    // Unsubscribing sends only the application id.
                    await TorbetroServices.UnsubscribePushNotifications(App.ApplicationId);
                    App.Logger?.TrackEvent("calendario_unsubscribe", new Dictionary<string, string>());
                }
            }
            catch (Exception exception)
            {
                App.Logger?.Report(exception, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }


}
