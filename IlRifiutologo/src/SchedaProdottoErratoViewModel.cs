/*
 * Holds the state of the page that reports a wrong barcode sheet. The user picks one of four
 * reasons, optionally writes a description, and asks for feedback or not. SelectReason stores the
 * reason's ErrorTypes value and makes the four reason colors refresh, so only the chosen one shows
 * green. SendReport requires a reason, sends one report through TorbetroServices, and closes the
 * page only when the server answers true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Net;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// Report of a wrong or incomplete barcode product sheet, sent as SchedaProdottoNonTrovatoViewModel
    /// sends an unknown code, with the chosen reason as the ErrorTypes value.
    /// </summary>
    public class SchedaProdottoErratoViewModel : ViewModelBase
    {
        static readonly Color SelectedColor = Color.FromHex("#67A720");
        static readonly Color NotSelectedColor = Color.FromHex("#889DB1");

        /// <summary>
        /// The page's reasons 1-4 (prodotto sbagliato, materiale sbagliato, materiale mancante,
        /// altro) as the ErrorTypes values the server knows.
        /// </summary>
        static readonly string[] Reasons = { ErrorTypes.PRODOTTO_SBAGLIATO, ErrorTypes.MATERIALE_SBAGLIATO, ErrorTypes.MATERIALE_MANCANTE, ErrorTypes.ALTRO };

        /// <summary>
        /// Stays null until a reason is picked; SendReport refuses to send while it is null.
        /// </summary>
        string _reason;
        string _userProductDescription;
        bool _sendPushNotification;

        public ICommand SelectReasonCommand => GetCommand();
        public ICommand SendReportCommand => GetCommand();

        public string Barcode { get; }

        public string Description { get; }

        /// <summary>
        /// Each color compares its own ErrorTypes value with _reason, so at most one is
        /// SelectedColor at a time.
        /// </summary>
        public Color WrongProductColor => ColorOf(ErrorTypes.PRODOTTO_SBAGLIATO);
        public Color WrongMaterialColor => ColorOf(ErrorTypes.MATERIALE_SBAGLIATO);
        public Color NoMaterialColor => ColorOf(ErrorTypes.MATERIALE_MANCANTE);
        public Color WhateverColor => ColorOf(ErrorTypes.ALTRO);

        public string UserProductDescription
        {
            get => _userProductDescription;
            set => SetProperty(ref _userProductDescription, value);
        }

        public bool SendPushNotification
        {
            get => _sendPushNotification;
            set => SetProperty(ref _sendPushNotification, value);
        }

        public SchedaProdottoErratoViewModel(string barcode, string description, INavigation navigation) : base(navigation)
        {
            Barcode = barcode;
            Description = description;
            AddCommand(nameof(SelectReasonCommand), new Command<string>(SelectReason));
            AddCommand(nameof(SendReportCommand), new Command(async () => await SendReport()));
        }

        Color ColorOf(string reason) => reason == _reason ? SelectedColor : NotSelectedColor;

        void SelectReason(string reason)
        {
            // The command parameter must be "1" to "4": "3" gives Reasons[2], MATERIALE_MANCANTE.
            // Any other text makes int.Parse or the array index throw.
            _reason = Reasons[int.Parse(reason) - 1];
            // The colors are computed properties with no backing field, so both the old and the
            // new selection only repaint through these four notifications.
            OnPropertyChanged(nameof(WrongProductColor));
            OnPropertyChanged(nameof(WrongMaterialColor));
            OnPropertyChanged(nameof(NoMaterialColor));
            OnPropertyChanged(nameof(WhateverColor));
        }

        async Task SendReport()
        {
            // A second tap while a send is running is ignored, so the report goes out only once.
            if (IsBusy)
                return;

            if (_reason == null)
            {
                await App.DisplayAlert("Selezionare il tipo di errore riscontrato.", "", "OK");
                return;
            }

            // IsBusy is set only after validation, so a missing reason never blocks a later tap.
            IsBusy = true;
            try
            {
                await App.CheckConnection();

                // App.ApplicationId fills both the application id and the device id.
                // SendPushNotification is sent as the request-feedback flag.
                var result = await TorbetroServices.SendWrongArticleReport(Barcode, _userProductDescription, _reason, SendPushNotification, App.ApplicationId, App.ApplicationId, DeviceInfo.VersionString, DeviceInfo.Platform.ToString());
                // False also covers an empty answer body, which the typed PostAsync turns into
                // false.
                if (result)
                {
                    App.Logger?.TrackEvent("invio_barcode_scheda_errata", new Dictionary<string, string> { { "barcode", Barcode } });
                    await App.DisplayAlert("Segnalazione inviata con successo.", "", "OK");
                    // The page closes only on success; on failure it stays open with the inputs
                    // kept, so the user can retry.
                    await Navigation.PopAsync();
                }
                else
                {
                    await App.DisplayAlert("Impossibile inviare la segnalazione, controllare la connessione alla rete e riprovare.", "Errore", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the connection check or the send, is reported with the saved
                // settings before the user is told.
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                // Runs on every path, so the page never stays busy after a failure.
                IsBusy = false;
            }
        }
    }
}
