/*
 * A view model for reporting a scanned barcode that has no product entry. It holds the barcode, a
 * description typed by the user and a push-notification flag, and exposes a command that checks
 * the description and sends the report. Its setters raise a change notification only when the
 * value really differs. SendReport posts through TorbetroServices, then on the main thread shows
 * the outcome, logs an event and, on success, leaves the page.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using IlRifiutologo.Net;

namespace IlRifiutologo
{
    using System.Threading.Tasks;

    class SchedaProdottoNonTrovatoViewModel: ViewModelBase
    {
        ICommand _sendReportCommand;
        /// <summary>
        /// The command is built on first access and then reused; its parameter is ignored.
        /// </summary>
        public ICommand SendReportCommand => _sendReportCommand ??= new Command(async reporType => await SendReport());

        public string Barcode { get; }

        string _userProductDescription;
        public string UserProductDescription
        {
            get => _userProductDescription;
            set
            {
                // Ordinal comparison, so two nulls count as equal and raise no notification.
                if (string.Equals(_userProductDescription, value, StringComparison.Ordinal))
                    return;
                _userProductDescription = value;
                OnPropertyChanged(nameof(UserProductDescription));
            }
        }

        bool _sendPushNotification;
        public bool SendPushNotification
        {
            get => _sendPushNotification;
            set
            {
                if (_sendPushNotification == value)
                    return;
                _sendPushNotification = value;
                OnPropertyChanged(nameof(SendPushNotification));
            }
        }

        public SchedaProdottoNonTrovatoViewModel(string barcode, INavigation navigation) : base(navigation)
        {
            Barcode = barcode;
        }

        async Task SendReport()
        {
            try
            {
                // Any exception from here on, including from the connectivity check, ends in the
                // catch block; finally always clears IsBusy.
                await App.CheckConnection();

                IsBusy = true;

                // A null or empty description stops the report before any network call.
                if (string.IsNullOrEmpty(_userProductDescription))
                {
                    await App.DisplayAlert("Inserire una descrizione per il prodotto.", "", "OK");
                    return;
                }

                var isAnAndroidDevice = Device.RuntimePlatform == Device.Android;
                var result = await TorbetroServices.SendWrongArticleReport(Barcode, _userProductDescription, "2", SendPushNotification ? true : false, App.ApplicationId, App.ApplicationId, DeviceInfo.VersionString, DeviceInfo.Platform.ToString());
                // The lambda is not awaited, so finally can clear IsBusy while the result alert is
                // still open.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result == true)
                    {
                        await App.DisplayAlert("Segnalazione inviata con successo.", "", "OK");
                        App.Logger?.TrackEvent("invio_barcode_rifiuto_non_trovato", new Dictionary<string, string> { { "barcode", Barcode } });
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        App.Logger?.TrackEvent("invio_barcode_rifiuto_non_trovato_errore", new Dictionary<string, string> { { "barcode", Barcode } });
						await App.DisplayAlert("Errore", "Impossibile inviare la segnalazione, controllare la connessione alla rete e riprovare.", "OK");
                    }
                });
            }
            catch (Exception ex)
            {
                // The exception is logged together with the current configuration data before the
                // user sees a generic alert.
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
