/*
 * Loads the alerts for the current municipality, address and user type, marks which ones are read,
 * and opens the detail page of a selected alert. Read state is kept as a collection of alert ids
 * in Settings.Current.IdAlertLetti. LoadData and UpdateAlertAsRead both read that collection,
 * change it and assign it back. The view model starts out busy, and LoadData clears the busy state
 * in its finally block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using MvvmHelpers;
using System.Collections.Generic;
using System.Collections.Specialized;
using IlRifiutologo.Data;
using IlRifiutologo.Net;

namespace IlRifiutologo
{
    public class AlertsViewModel : ViewModelBase
    {
        // ReSharper disable once InconsistentNaming
        ICommand _reloadCommand;
        // ReSharper disable once InconsistentNaming
        ICommand _itemSelectedCommand;
        bool _hasNotAlerts;

        /// <summary>
        /// Created lazily and reused, so the bound view always gets the same command instance.
        /// </summary>
        public ICommand ReloadCommand =>
            _reloadCommand ?? (_reloadCommand = new Command(async () => await LoadData()));

        public ICommand ItemSelectedCommand =>
            _itemSelectedCommand ?? (_itemSelectedCommand = new Command<object>(async alert => await GoToDetail((Alert)alert)));

        public bool HasNotAlerts
        {
            get => _hasNotAlerts; set
            {
                if (_hasNotAlerts == value) return;

                _hasNotAlerts = value;
                OnPropertyChanged(nameof(HasNotAlerts));
            }
        }

        public ObservableRangeCollection<Alert> Alerts { get; } = new ObservableRangeCollection<Alert>();

        public AlertsViewModel(INavigation navigation) : base(navigation)
        {
            // Starts busy so the view can show loading before the first LoadData run finishes.
            IsBusy = true;
        }

        protected override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            App.Logger?.TrackPage("lista_notifiche");
        }

        async Task LoadData()
        {
            try
            {
                await App.CheckConnection();
                // Cleared before the request, so a failed reload leaves the list empty rather than
                // showing stale alerts.
                Alerts.Clear();
                
                // Company-only filters are passed with ?. and may be null. A null service result
                // becomes an empty list, so the loops below always run on a valid sequence.
                var result = await TorbetroServices.GetAlerts(
                    App.ApplicationId,
                    DataManager.UserData.Comune.Id,
                    Settings.IndirizzoSelezionato.Id,
                    Settings.TipoUtenza == TipoUtenza.Azienda,
                    DataManager.UserData.Comune.Azienda.Id,
                    Settings.CategoriaAziendaSelezionata?.Id,
                    Settings.NumeroCivicoSelezionato?.Id) ?? new List<Alert>();

                var alertsLetti = IlRifiutologo.Settings.Current.IdAlertLetti;

                // Alerts sent more than 30 days ago count as read, whether or not they were
                // opened.
                foreach (var alert in result)
                    if (alert.DateSent < DateTime.Now.AddDays(-30))
                        alertsLetti.Add(alert.Id);

                // Copies the stored read state onto the freshly loaded Alert objects.
                if (alertsLetti.Any())
                    foreach (var alert in result)
                        if (alertsLetti.Contains(alert.Id))
                            alert.IsRead = true;

                // Assigned back so the setting holds the ids added above.
                IlRifiutologo.Settings.Current.IdAlertLetti = alertsLetti;
                Alerts.AddRange(result, NotifyCollectionChangedAction.Add);

                // Drives the empty-list message; it is recomputed only after a successful load.
                HasNotAlerts = !Alerts.Any();
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare",
                                       "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GoToDetail(Alert selectedAlert)
        {
            // The alert is marked read before navigating, so returning to the list shows it as
            // read.
            if (!selectedAlert.IsRead)
                UpdateAlertAsRead(selectedAlert);

            // Report-type alerts open their page by id only; other alerts pass the whole object.
            var page = selectedAlert.Segnalazione
                ? (Page)new DettaglioSegnalazionePage(selectedAlert.Id)
                : new DettaglioAlertPage(selectedAlert);
            
            await Navigation.OpenPageSingleClickAsync(page, "GoToDetail");
        }

        /// <summary>
        /// Static, so other code can mark an alert read without this view model. It returns early
        /// when the alert is already read, and the Contains check keeps ids from being duplicated.
        /// </summary>
        public static void UpdateAlertAsRead(Alert alert)
        {
            if (alert.IsRead) return;

            alert.IsRead = true;
            var alertsLetti = IlRifiutologo.Settings.Current.IdAlertLetti;
            if (!alertsLetti.Contains(alert.Id))
                alertsLetti.Add(alert.Id);
            IlRifiutologo.Settings.Current.IdAlertLetti = alertsLetti;
        }
    }
}
