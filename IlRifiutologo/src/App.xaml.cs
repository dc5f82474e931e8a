/*
 * Sets up the Xamarin.Forms application, sends the user to the tutorial, setup or main screen, and
 * handles incoming app links that tie the app to an Alexa account. The constructor prepares the
 * data layer, makes sure a persistent application id exists, resolves platform services into
 * static properties, then either shows the start tutorial or calls GoToMainPage.
 * OnAppLinkRequestReceived reacts to three kinds of path (/auth, /xauth, /alexa), and the instance
 * state AlexaToken and LoginAuthCode carries the two codes between separate link calls until both
 * services are linked. Static helpers open notification targets, URLs and dialogs, and each
 * tolerates the absence of a main page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.CustomControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;

namespace IlRifiutologo
{
    //This is main Apps
    public partial class App : Application
    {
        private static bool _isInDesignMode = true;

        private string _alexaToken;

        /// <summary>
        /// Starts as true, so privacy is treated as accepted unless some other code sets it to
        /// false.
        /// </summary>
        public static bool PrivacyAccepted { get; set; } = true;

        public static ILogger Logger { get; private set; }

        public static ILatestVersion LatestVersion { get; private set; }

        public static ICheckNfc CheckNfc { get; private set; }

        public static ISymbolScanner SymbolScanner { get; private set; }

        public static double ScreenHeight { get; set; }

        public static double ScreenWidth { get; set; }

        public static bool HasNotch {get;set;}

        public static bool IsLoaded { get; set; }

        public static bool IsInDesignMode { get { return false; } set { _isInDesignMode = value; } }

		/// <summary>
		/// Reads and writes go straight to Settings.Current, so the push token outlives a restart
		/// of the app.
		/// </summary>
		public static string DeviceToken { get { return Settings.Current.PushToken; } set { Settings.Current.PushToken = value; } }

        /// <summary>
        /// Also stored in Settings.Current; the constructor fills it once, and it is then sent as
        /// the OAuth state and used as the key for TorbetroServices.LinkAccount.
        /// </summary>
        public static string ApplicationId { get { return Settings.Current.ApplicationId; } set { Settings.Current.ApplicationId = value; } }

        public static string IdSegnalazionePush { get; set; }

        public static string IdPrenotazionePush { get; set; }

        public static string IdPrenotazioneCdrPush { get; set; }


        public static string IdAlertPush { get; set; }

        public static string PapPushMessage { get; set; }


        public static string UrlPushMessage { get; set; }


        public static string IsOpenedFromUrlKeyword { get; set; }

        public static int StatusBarHeight { get; set; }

        public static bool HasActivatedSomethingForCecati { get; set; } 

        public static bool CheckSmartyCertificate { get; set; } 

        public static bool IsLogged { get; set; } 


        public static string LoginAuthCode { get; set; }  

        public static string AlexaClientId { get { return "YOUR_ALEXA_CLIENT_ID"; } }

        /// <summary>
        /// Holds the code taken from an /alexa link, so a later /auth or /xauth link can pair it
        /// with the login code; the link handlers reset it to an empty string once linking is done.
        /// </summary>
        public string AlexaToken
        {
            get { return _alexaToken; }
            set
            {
                // An ordinal comparison means setting the same value again raises no
                // PropertyChanged event; null and an empty string count as different values.
                if (string.Equals(_alexaToken, value, StringComparison.Ordinal))
                    return;
                _alexaToken = value;
                OnPropertyChanged("AlexaToken");
            }
        }

        public static string AppTag => "IlRifiutologo";

        /// <summary>
        /// Returns the configuration data from Settings.Current as string pairs, for the logger to
        /// attach.
        /// </summary>
        public static IDictionary<string, string> GetLoggerParameters()
        {
            return Settings.Current.GetConfigData();
        }


        public static Action PrivacyAction { get; set; }

		/// <summary>
		/// The order matters: the data layer is initialised and the platform services are resolved
		/// before any page is built, so pages created by GoToMainPage can use them at once.
		/// </summary>
		public App()
		{
			InitializeComponent();

            DataManager.Initialize(AppTag);

            // A new GUID is made only when none is stored, so every later launch reuses the same
            // id.
            if (String.IsNullOrEmpty(ApplicationId))
            {
                ApplicationId = Guid.NewGuid().ToString();
            }

            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            Logger = DependencyService.Get<ILogger>();

            LatestVersion = DependencyService.Get<ILatestVersion>();

            CheckNfc = DependencyService.Get<ICheckNfc>();

            SymbolScanner = DependencyService.Get<ISymbolScanner>();

            // On a first run the tutorial is shown, and GoToMainPage runs only when it raises
            // OnClose; otherwise routing happens straight away.
            if (Settings.Current.IsFirstRun)
            {

                TutorialPage introPage = new TutorialPage(TutorialType.Start);
                introPage.OnClose += GoToMainPage;
                MainPage = introPage;
            }
            else
            {
                GoToMainPage();
            }
        }

        /// <summary>
        /// Clears the first-run flag so the tutorial is not shown again. It then picks one of three
        /// roots: with no Comune selected it opens the user-type selection, with data not yet
        /// loaded it opens LoadingScreenPage, and otherwise it wraps MainPage in a NavigationPage
        /// with the green bar.
        /// </summary>
        public static void GoToMainPage()
        {
            Settings.Current.IsFirstRun = false;

            if (Settings.Current.ComuneSelezionato == null)
            {
                Application.Current.MainPage = new NavigationPage(new SelezioneTipoUtenzaPage()) { BarBackgroundColor = Color.FromHex("#44870a"), BarTextColor = Color.White };
            }
            else
            {
                if (!IsLoaded)
                {
                    Application.Current.MainPage = new LoadingScreenPage();
                }
                else
                {
                    NavigationPage page = new NavigationPage(new MainPage()) { BarBackgroundColor = Color.FromHex("#44870a"), BarTextColor = Color.White };
                    Application.Current.MainPage = page;
                }

            }
        }

        /// <summary>
        /// When there is no internet access it shows an alert and then calls itself after the user
        /// taps "Riprova". The task therefore finishes only once NetworkAccess reports Internet,
        /// and each failed check shows one more alert.
        /// </summary>
        public static async Task CheckConnection()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return;

            await Current?.MainPage?.DisplayAlert("Errore", "Per utilizzare il Rifiutologo è necessaria una connessione alla rete, verificare che il dispositivo sia connesso.", "Riprova");

            await CheckConnection();
        }

        public static Task DisplayNoNetworkMessage() => DisplayAlert("Per utilizzare il Rifiutologo è necessaria una connessione alla rete, verificare che il dispositivo sia connesso.", "Errore");

        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);

            try
            {



                // A login callback carries the login code in the "code" query value. Both branches
                // below link the Alexa and Torbetro services and then send "checkStatus", which
                // lets subscribers refresh their state.
                if (uri.AbsolutePath.Contains("/auth"))
                {

                    LoginAuthCode = HttpUtility.ParseQueryString(uri.Query).Get("code");

                    if (!string.IsNullOrEmpty(AlexaToken))
                    {
                        await AlexaServices.LinkAccount(AlexaToken, LoginAuthCode);
                        await TorbetroServices.LinkAccount(ApplicationId);

                        MessagingCenter.Send(this, "checkStatus");
                        await DisplayAlert("Link effettuato con successo");
                    }
                    else
                    {
                        // This branch also asks the user to confirm, on AlexaConfirmationPage,
                        // before the app returns to the caller's redirect_uri.
                        await AlexaServices.LinkAccount(AlexaToken, LoginAuthCode);

                        await TorbetroServices.LinkAccount(ApplicationId);

                        MessagingCenter.Send(this, "checkStatus");
                        var page = new AlexaConfirmationPage();

                        var topPage = await GetCurrentPage();

                        page.OnClose += async ok =>
                        {
                            if (ok)
                            {
                                var redirectMessage = HttpUtility.ParseQueryString(uri.Query).Get("redirect_uri");
                                var stateMessage = HttpUtility.ParseQueryString(uri.Query).Get("state");
                                // For example, redirect_uri=X, code=C and state=S give
                                // "X?code=C&state=S&scope=all". ParseQueryString returns decoded
                                // values, and they are joined here without being encoded again.
                                await GoToUrl(redirectMessage + "?code=" + HttpUtility.ParseQueryString(uri.Query).Get("code") + "&state=" + stateMessage + "&scope=all");
                            }
                            await topPage.Navigation.PopAsync();
                        };

                        await topPage.Navigation.OpenPageSingleClickAsync(page, "OnAppLinkRequestReceived");
                    }

                    // Both codes are reset so that the next link starts from a clean state; an
                    // exception thrown above skips this line and goes to the outer catch.
                    AlexaToken = string.Empty;
                    LoginAuthCode = string.Empty;
                }
                else if (uri.AbsolutePath.Contains("/xauth"))
                {
                    // On iOS the authorize page opens in the browser, and its redirect comes back
                    // later as a separate /auth link. The other platforms wait for the result in
                    // place through WebAuthenticator.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await GoToUrl("https://webapp.example/rifiutologo/oauth2/authorize.php?client_id=" + AlexaClientId + "&response_type=code&state=" + ApplicationId + "&redirect_uri=https://www.app.example/auth&scope=all");

                    }
                    else
                    {
                        // The login code goes back only to the assistant's own app.
                        if (!AlexaServices.IsAlexaRedirect(HttpUtility.ParseQueryString(uri.Query).Get("redirect_uri")))
                        {
                            await DisplayAlert("Link fallito", "errore");
                            return;
                        }

                        var authResult = await WebAuthenticator.AuthenticateAsync(new Uri("https://webapp.example/rifiutologo/oauth2/authorize.php?client_id=" + AlexaClientId + "&response_type=code&state=" + ApplicationId + "&redirect_uri=https://www.app.example/auth&scope=all"), new Uri("https://www.app.example/auth"));

                        // The indexer throws when the callback has no "code" value, and the outer
                        // catch then reports the error and shows "Link fallito".
                        LoginAuthCode = authResult.Properties["code"];
                        var page = new AlexaConfirmationPage();

                        var topPage = await GetCurrentPage();

                        // This handler runs after the outer try has finished, so it needs its own
                        // catch. The codes are cleared only when the user confirms; on cancel they
                        // stay set, and the page is popped in either case.
                        page.OnClose += async ok =>
                        {
                            try
                            {
                                if (ok)
                                {
                                    await AlexaServices.LinkAccount(AlexaToken, LoginAuthCode);
                                    await TorbetroServices.LinkAccount(ApplicationId);

                                    MessagingCenter.Send(this, "checkStatus");
                                    var redirectMessage = HttpUtility.ParseQueryString(uri.Query).Get("redirect_uri");
                                    var stateMessage = HttpUtility.ParseQueryString(uri.Query).Get("state");
                                    await GoToUrl(redirectMessage + "?code=" + LoginAuthCode + "&state=" + stateMessage + "&scope=all");
                                    AlexaToken = string.Empty;
                                    LoginAuthCode = string.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Report(ex);

                                MessagingCenter.Send(this, "checkStatus");
                                await DisplayAlert("Link fallito", "errore");
                            }
                            await topPage.Navigation.PopAsync();
                        };


                        await topPage.Navigation.OpenPageSingleClickAsync(page, "OnAppLinkRequestReceived");
                    }
                }

                // This is a separate if rather than an else branch, so it is checked even after
                // the /xauth branch has run. It stores the Alexa code and then starts the login,
                // either through the browser on iOS or through WebAuthenticator elsewhere.
                if (!uri.AbsolutePath.Contains("/auth") && uri.AbsolutePath.Contains("/alexa"))
                {
                    AlexaToken = HttpUtility.ParseQueryString(uri.Query).Get("code");

                    if (!string.IsNullOrEmpty(AlexaToken))
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            await GoToUrl("https://webapp.example/rifiutologo/oauth2/authorize.php?client_id=" + AlexaClientId + "&response_type=code&state=" + ApplicationId + "&redirect_uri=https://www.app.example/auth&scope=all");
                        }
                        else {
                            var authResult = await WebAuthenticator.AuthenticateAsync(new Uri("https://webapp.example/rifiutologo/oauth2/authorize.php?client_id=" + AlexaClientId + "&response_type=code&state=" + ApplicationId + "&redirect_uri=https://www.app.example/auth&scope=all"), new Uri("https://www.app.example/auth"));

                            // Unlike the /xauth path, linking happens here straight away, with no
                            // confirmation page.
                            LoginAuthCode = authResult.Properties["code"];

                            await AlexaServices.LinkAccount(AlexaToken, LoginAuthCode);
                            await TorbetroServices.LinkAccount(ApplicationId);

                            MessagingCenter.Send(this, "checkStatus");

                            AlexaToken = string.Empty;
                            LoginAuthCode = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Report(ex);

                MessagingCenter.Send(this, "checkStatus");
                await DisplayAlert("Link fallito", "errore");

            }

        }

        /// <summary>
        /// Polls once a second until IsLoaded is true, so that link pages are not pushed over the
        /// loading screen; if IsLoaded never becomes true, the task never finishes.
        /// </summary>
        private static async Task<Page> GetCurrentPage()
        {
            while (!IsLoaded)
                await Task.Delay(1000);

            var page = Current.MainPage;

            return page;
        }

        /// <summary>
        /// The getter of IsInDesignMode returns false whatever value is assigned here.
        /// </summary>
        protected override void OnStart()
        {
            IsInDesignMode = false;
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public static void Shutdown()
        {
            DataManager.Shutdown();
        }

        /// <summary>
        /// Like the other notification handlers below, it returns when the user answers "No", and
        /// it navigates only when MainPage.Instance exists.
        /// </summary>
        public static async Task GoToSegnalazione(string idSegnalazione)
        {
            var message = "C'è una nuova notifica, vuoi visualizzarla?";
            var result = await DisplayQuestion(message, string.Empty, "Sì", "No");
            if (!result)
                return;

            if (IlRifiutologo.MainPage.Instance != null)
                await IlRifiutologo.MainPage.Instance.ChangePage(new DettaglioSegnalazionePage(idSegnalazione));
        }

        public static async Task GoToPrenotazione(string idPrenotazione)
        {
            var message = "C'è una nuova notifica sulla prenotazione ritiro da te effettuata, vuoi visualizzarla?";
            var result = await DisplayQuestion(message, string.Empty, "Sì", "No");
            if (!result)
                return;

            if (IlRifiutologo.MainPage.Instance != null)
            {
                // A logged-in user goes to the bookings home page; otherwise the login page opens
                // with the key for bulky-waste pickup.
                var user = await DataManager.CheckIsAlreadyLogged();
                if (user != null)
                    await IlRifiutologo.MainPage.Instance.ChangePage(new HomePrenotazioniPage());
                else
                    await IlRifiutologo.MainPage.Instance.ChangePage(new LoginPage(LoginKeys.RitiroIngombranti));
            }
        }


        public static async Task GoToPrenotazioneCdr(string idPrenotazioneCdr)
        {
            var message = "C'è una nuova notifica sulla prenotazione da te effettuata, vuoi visualizzarla?";
            var result = await DisplayQuestion(message, string.Empty, "Sì", "No");
            if (!result)
                return;

            if (IlRifiutologo.MainPage.Instance != null)
            {
                // Same check as GoToPrenotazione, but the target is the CDR bookings page and the
                // login uses the PrenotazioneCDR key.
                var user = await DataManager.CheckIsAlreadyLogged();
                if (user != null)
                    await IlRifiutologo.MainPage.Instance.ChangePage(new HomePrenotazioneCDRPage());
                else
                    await IlRifiutologo.MainPage.Instance.ChangePage(new LoginPage(LoginKeys.PrenotazioneCDR));
            }
        }

        public static async Task GoToAlert(string idAlert)
        {
            var message = "C'è una nuova notifica, vuoi visualizzarla?";
            var result = await DisplayQuestion(message, string.Empty, "Sì", "No");
            if (!result)
                return;

            // If the alert cannot be fetched, the method stops quietly, and the alert is not
            // marked as read.
            var alert = await TorbetroServices.GetAlertASync(idAlert);

            if (alert == null)
                return;

            AlertsViewModel.UpdateAlertAsRead(alert);

            if (IlRifiutologo.MainPage.Instance != null)
                await IlRifiutologo.MainPage.Instance.ChangePage(new DettaglioAlertPage(alert));
        }

        public static async Task GoToPap(string message)
        {
            var question = "C'è una nuova notifica, vuoi visualizzarla?";

            var result = await DisplayQuestion(question, string.Empty, "Sì", "No");

            if (!result)
                return;

            // The message alert below is shown even when MainPage.Instance is null and no
            // navigation took place.
            if (IlRifiutologo.MainPage.Instance != null)
                await IlRifiutologo.MainPage.Instance.ChangePage(new CalendarioPage());

            await DisplayAlert(message);
        }

        /// <summary>
        /// Addresses that start with "https" open in the in-app browser. Any other scheme,
        /// including plain "http", is handed to the launcher, but only when the launcher reports it
        /// can open it. Errors are logged with a null-conditional call, so this works even before
        /// Logger is assigned.
        /// </summary>
        public static async Task GoToUrl(string url)
        {
            try
            {
                if (url.StartsWith("https"))
                {
                    await Browser.OpenAsync(url);
                }
                else if (await Launcher.CanOpenAsync(url))
                {
                    await Launcher.TryOpenAsync(url);
                }
            }
            catch (Exception ex)
            {
                Logger?.Report(ex);
            }
        }

        public static async Task DisplayAlert(string message, string title = "", string cancelText = "OK")
        {
            // The dialog is shown on the main thread, so callers on background threads, such as
            // the link handler, can use it. If there is no current application or main page, the
            // call completes without showing anything.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var task = Current?.MainPage?.DisplayAlert(title, message, cancelText);
                if (task != null)
                    await task;

            });

        }

        /// <summary>
        /// Returns true only when the user taps okText. It returns false on cancel and also when no
        /// main page is available, so callers treat a missing page as a "No".
        /// </summary>
        public static async Task<bool> DisplayQuestion(string question, string title = "", string okText = "OK", string cancelText = "Annulla")
        {
            var task = Current?.MainPage?.DisplayAlert(title, question, okText, cancelText);
            return task == null ? false : await task;
        }

    }
}
