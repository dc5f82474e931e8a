using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// Login form of LoginPage and LoginAlexaPage; the LoginKeys value says where a successful
    /// login leads.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        readonly string _tipoLogin;
        string username;
        string password;

        public ICommand LoginInAppCommand => GetCommand();
        public ICommand LoginAlexaCommand => GetCommand();
        public ICommand GoToRegistrationCommand => GetCommand();
        public ICommand ResetPasswordCommand => GetCommand();

        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        public LoginViewModel(INavigation navigation, string tipoLogin) : base(navigation)
        {
            _tipoLogin = tipoLogin;
            AddCommand(nameof(LoginInAppCommand), new Command(async () => await Login()));
            // The voice assistant logs in on the web login page; App.OnAppLinkRequestReceived
            // takes the code it returns on the /auth link and links the accounts.
            AddCommand(nameof(LoginAlexaCommand), new Command(async () => await App.GoToUrl("https://webapp.example/rifiutologo/oauth2/authorize.php?client_id=" + App.AlexaClientId + "&response_type=code&state=" + App.ApplicationId + "&redirect_uri=https://www.app.example/auth&scope=all")));
            AddCommand(nameof(GoToRegistrationCommand), new Command(async () => await Navigation.OpenPageSingleClickAsync(new SigninPage(_tipoLogin), nameof(GoToRegistrationCommand))));
            AddCommand(nameof(ResetPasswordCommand), new Command(async () => await Navigation.OpenPageSingleClickAsync(new RecuperoPasswordPage(), nameof(ResetPasswordCommand))));
        }

        /// <summary>
        /// Keeps the login where DataManager.CheckIsAlreadyLogged reads it and the password where
        /// CambioPasswordViewModel checks it, then replaces this page with the one the key asks
        /// for (none for reports and Alexa: the user goes back and taps again).
        /// </summary>
        async Task Login()
        {
            if (IsBusy)
                return;

            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password))
            {
                await App.DisplayAlert("Inserire email e password", "", "OK");
                return;
            }

            IsBusy = true;
            try
            {
                await App.CheckConnection();

                var loginInfo = await TorbetroServices.LoginAsync(Username.Trim(), Password, App.ApplicationId);
                loginInfo.ExpireDate = DateTime.Now + TimeSpan.FromSeconds(loginInfo.ExpiresIn);
                await LoggedUserSettings.SetLoginInfoAsync(loginInfo);
                await Storage.StorePassword(Password);
                DataManager.LoginUserInfo = await TorbetroServices.GetUserInfoAsync(loginInfo.AccessToken);

                App.Logger?.TrackEvent("login_ok", new System.Collections.Generic.Dictionary<string, string> { { "tipo", _tipoLogin } });

                Page page = null;
                if (_tipoLogin == LoginKeys.RitiroIngombranti)
                    page = new HomePrenotazioniPage();
                else if (_tipoLogin == LoginKeys.PrenotazioneCDR)
                    page = new HomePrenotazioneCDRPage();

                if (page != null)
                    Navigation.InsertPageBefore(page, Navigation.NavigationStack.Last());
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Login non riuscito: controllare email e password e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
