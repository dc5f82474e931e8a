/*
 * Backs the home page. It has navigation commands that the constructor registers under the names
 * of their properties. Its other bindings are worked out from DataManager.UserData and Settings
 * each time they are read. OnAppearing raises a change for every binding and then runs LoadData.
 * LoadData asks the server for alerts and, where door-to-door collection is active, uses a
 * CalendarioViewModel to find the next collection day. IsBusy stops a second LoadData from
 * starting while one is still running. When LoadData returns early or fails, the banner, day and
 * list keep the values they had.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using MvvmHelpers;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// The home tiles. Each tile opens what the drawer opens for the same entry; the tiles shown
    /// follow DataManager.UserData, the alert banner and the next door-to-door day come from the
    /// server each time the page appears.
    /// </summary>
    public class DashboardViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields that, in this class, only LoadData writes, so they keep their last values
        /// between appearances until the next load finishes.
        /// </summary>
        string alertText;
        bool isAlertTextVisible;
        bool isPapVisible;
        string giornoProssimoRitiro;

        public ICommand GoToScegliComuneCommand => GetCommand();
        public ICommand GoToAlertsCommand => GetCommand();
        public ICommand CercaRifiutoCommand => GetCommand();
        public ICommand SegnalaProblemaCommand => GetCommand();
        public ICommand GoToRifiutiIngombrantiCommand => GetCommand();
        public ICommand GoToPapCommand => GetCommand();
        public ICommand GoToMapCommand => GetCommand();
        public ICommand GoToCassonettoNfcCommand => GetCommand();
        public ICommand GoToSpazzinoQuartiereCommand => GetCommand();
        public ICommand GoToPageAssistenzaCommand => GetCommand();

        /// <summary>
        /// Read through on every access rather than cached, so a new DataManager.UserData shows up
        /// at the next property-change notification without a new view model.
        /// </summary>
        UserData UserData => DataManager.UserData;

        /// <summary>
        /// The drawer's logo of the area's company; none for a company it doesn't know.
        /// </summary>
        public string AziendaLogo => UserData?.Comune?.Azienda?.Id switch
        {
            Aziende.Norsavik => "logo_aaa_menu",
            Aziende.Torbetro => "logo_torbetro_menu",
            Aziende.TeldeVex => "logo_mms_menu",
            _ => null
        };

        /// <summary>
        /// The enum's name as text, e.g. "Azienda" when Settings.TipoUtenza is TipoUtenza.Azienda.
        /// </summary>
        public string HomeOrBusiness => Settings.TipoUtenza.ToString();

        public string AlertText
        {
            get => alertText;
            set => SetProperty(ref alertText, value);
        }

        public bool IsAlertTextVisible
        {
            get => isAlertTextVisible;
            set => SetProperty(ref isAlertTextVisible, value);
        }

        /// <summary>
        /// False both when there is no user data and when the area's state is ServizioNonAttivo;
        /// any other StatiRitiro value shows the pickup tile.
        /// </summary>
        public bool HasRitiroDomicilio => UserData != null && UserData.StatoRitiro != StatiRitiro.ServizioNonAttivo;

        /// <summary>
        /// Only the two AttivoIngombrantiSfalci states add garden cuttings to the title; with
        /// UserData null both comparisons are false and the shorter title is used.
        /// </summary>
        public string TestoRitiro => UserData?.StatoRitiro == StatiRitiro.AttivoIngombrantiSfalci || UserData?.StatoRitiro == StatiRitiro.AttivoIngombrantiSfalciTelefono
            ? "Ritiro ingombranti e sfalci"
            : "Ritiro ingombranti";

        public bool IsPapVisible
        {
            get => isPapVisible;
            set => SetProperty(ref isPapVisible, value);
        }

        public string GiornoProssimoRitiro
        {
            get => giornoProssimoRitiro;
            set => SetProperty(ref giornoProssimoRitiro, value);
        }

        /// <summary>
        /// Filled through ReplaceRange, so the bound list gets one reset instead of one
        /// notification per item; it is emptied when there is no next day.
        /// </summary>
        public ObservableRangeCollection<ConferimentiPap> ConferimentiPap { get; } = new ObservableRangeCollection<ConferimentiPap>();

        /// <summary>
        /// The == true comparison turns a missing UserData (null) into false, and
        /// HasSpazzinoQuartiere below works the same way.
        /// </summary>
        public bool HasCartaSmeraldo => UserData?.HasCartaSmeraldo == true;

        public bool HasSpazzinoQuartiere => UserData?.HasSpazzinoQuartiere == true;

        public string TitoloPageAssistenza => UserData?.InformativaTQRIF?.Titolo;

        /// <summary>
        /// As in the drawer, a notice with Id 0 counts as absent.
        /// </summary>
        public bool HasPageAssistenza => UserData?.InformativaTQRIF != null && UserData.InformativaTQRIF.Id != 0;

        public DashboardViewModel(INavigation navigation) : base(navigation)
        {
            // Settings open as a modal page wrapped in its own NavigationPage, so that page has a
            // navigation bar; the other page commands push onto this page's stack.
            AddCommand(nameof(GoToScegliComuneCommand), new Command(async () => await Navigation.OpenModalPageSingleClickAsync(new NavigationPage(new ImpostazioniPage()), nameof(GoToScegliComuneCommand))));
            AddPageCommand(nameof(GoToAlertsCommand), () => new AlertsPage());
            // Search, reports and map are tabs of MainTabbedPage, so these commands switch tab
            // instead of pushing a page.
            AddCommand(nameof(CercaRifiutoCommand), new Command(() => MainTabbedPage.Instance.ChangeTab(Section.ListaRifiuti)));
            AddCommand(nameof(SegnalaProblemaCommand), new Command(() => MainTabbedPage.Instance.ChangeTab(Section.Segnalazioni)));
            AddPageCommand(nameof(GoToRifiutiIngombrantiCommand), () => new InformazioniRitiroPage(true, false));
            AddPageCommand(nameof(GoToPapCommand), () => new CalendarioPage());
            AddCommand(nameof(GoToMapCommand), new Command(() => MainTabbedPage.Instance.ChangeTab(Section.Mappa)));
            // Goes through GoToCassonettoNfc so the NFC checks run before the page opens.
            AddCommand(nameof(GoToCassonettoNfcCommand), new Command(async () => await GoToCassonettoNfc()));
            AddPageCommand(nameof(GoToSpazzinoQuartiereCommand), () => new SpazzinoQuartierePage());
            AddPageCommand(nameof(GoToPageAssistenzaCommand), () => new InformativaTqrifPage());
        }

        /// <summary>
        /// Takes a factory rather than a page, so each tap builds a new page, and hands the command
        /// name to OpenPageSingleClickAsync together with it.
        /// </summary>
        void AddPageCommand(string commandName, Func<Page> page) =>
            AddCommand(commandName, new Command(async () => await Navigation.OpenPageSingleClickAsync(page(), commandName)));

        /// <summary>
        /// An event handler, hence async void: an exception escaping here would reach no caller,
        /// which is why LoadData catches its own.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            // The area may have changed since the last appearance: every binding is read again.
            OnPropertyChanged(string.Empty);
            // Runs after the notification, so the tiles already follow the current UserData while
            // the alert and the next day are still loading.
            await LoadData();
        }

        /// <summary>
        /// The newest unread alert of the last 30 days (older ones count as read, as in the
        /// alerts list) and the first door-to-door day from today on.
        /// </summary>
        async Task LoadData()
        {
            // With no area chosen there are no ids to query; a load that is already running is
            // left to finish instead of being started twice.
            if (UserData == null || IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Any exception from here on ends in the catch below and leaves the previous
                // banner and day as they were.
                await App.CheckConnection();

                // The ?? turns a null answer into an empty list, so the query below hides the
                // banner; a business category or house number that was not chosen goes as a null
                // id.
                var alerts = await TorbetroServices.GetAlerts(
                    App.ApplicationId,
                    UserData.Comune.Id,
                    Settings.IndirizzoSelezionato.Id,
                    Settings.TipoUtenza == TipoUtenza.Azienda,
                    UserData.Comune.Azienda.Id,
                    Settings.CategoriaAziendaSelezionata?.Id,
                    Settings.NumeroCivicoSelezionato?.Id) ?? new List<Alert>();
                var letti = Settings.IdAlertLetti;
                // Example: alerts sent 40, 10 and 2 days ago, with the 2-day one already read,
                // leave the 10-day one as the newest of the rest; when none is left, AlertText
                // becomes null and the banner hides.
                var nonLetto = alerts.Where(x => x.DateSent >= DateTime.Now.AddDays(-30) && !letti.Contains(x.Id)).OrderByDescending(x => x.DateSent).FirstOrDefault();
                AlertText = nonLetto?.Title;
                IsAlertTextVisible = nonLetto != null;

                GiornataPap prossimo = null;
                if (UserData.HasPap)
                {
                    // A temporary CalendarioViewModel is loaded only so the tile reads the same
                    // Giornate list that view model builds.
                    var calendario = new CalendarioViewModel(Navigation);
                    await calendario.LoadData();
                    // Compares dates only, so a collection today still counts at any hour; e.g. on
                    // the 5th, days on the 3rd, 5th and 9th give the 5th.
                    prossimo = calendario.Giornate.Where(x => x.Data.Date >= DateTime.Today).OrderBy(x => x.Data).FirstOrDefault();
                }
                // When HasPap is false, prossimo stays null, which clears the day, empties the
                // list and hides the tile.
                GiornoProssimoRitiro = prossimo?.Descrizione;
                ConferimentiPap.ReplaceRange(prossimo?.Conferimenti ?? new List<ConferimentiPap>());
                IsPapVisible = prossimo != null;
            }
            catch (Exception ex)
            {
                // Logged with the current settings as context; the user sees no message and the
                // tiles keep their last values.
                App.Logger?.Report(ex, Settings.GetConfigData());
            }
            finally
            {
                // Reset in finally so that one failed load does not block every later appearance.
                IsBusy = false;
            }
        }

        /// <summary>
        /// The drawer's NFC checks: on Android the smart bin needs NFC, and the user may turn it
        /// on before the page opens.
        /// </summary>
        async Task GoToCassonettoNfc()
        {
            // Other platforms skip the checks and open the page directly.
            if (Device.RuntimePlatform == Device.Android)
            {
                // A missing NFC service and a device without NFC both stop here with the same
                // message.
                if (App.CheckNfc == null || !App.CheckNfc.IsAvailable())
                {
                    await App.DisplayAlert("Impossibile usare Cassonetto Smarty. NFC non supportato o non presente.", "", "OK");
                    return;
                }
                // The question is asked only when NFC is off, and either answer falls through to
                // opening the page.
                if (!App.CheckNfc.IsEnabled() && await App.DisplayQuestion("NFC non attivo. Attivare?", string.Empty, "Attiva", "Annulla"))
                    App.CheckNfc.OpenSettings();
            }
            await Navigation.OpenPageSingleClickAsync(new DashboardCassonettoNfcPage(), nameof(GoToCassonettoNfcCommand));
        }
    }
}
