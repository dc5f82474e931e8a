/*
 * Changes the logged-in user's password. It checks the old password against the locally stored
 * copy and the new one against its confirmation. It then calls the server, stores the new password
 * locally, and logs in again with it to refresh the stored login info and
 * DataManager.LoginUserInfo, and finally closes the page. Any failure after the checks is logged
 * and shown as a save error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class CambioPasswordViewModel : ViewModelBase
    {
        string vecchiaPassword;
        string password;
        string passwordConferma;
        public ICommand ChangePasswordCommand => this.GetCommand();

        public string VecchiaPassword
        {
            get => vecchiaPassword;
            set
            {
                if (string.Equals(vecchiaPassword, value, StringComparison.Ordinal))
                    return;
                vecchiaPassword = value;
                this.OnPropertyChanged();
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (string.Equals(password, value, StringComparison.Ordinal))
                    return;
                password = value;
                this.OnPropertyChanged();
            }
        }

        public string PasswordConferma
        {
            get => passwordConferma;
            set
            {
                if (string.Equals(passwordConferma, value, StringComparison.Ordinal))
                    return;
                passwordConferma = value;
                this.OnPropertyChanged();
            }
        }


        public CambioPasswordViewModel(INavigation navigation) : base(navigation)
        {
            this.AddCommand(nameof(ChangePasswordCommand), new Command(async () => await this.ChangePassword()));
        }

        /// <summary>
        /// Both checks run before IsBusy is set, so the IsBusy guard does not block taps while
        /// their alerts are open.
        /// </summary>
        async Task ChangePassword()
        {
            if (IsBusy)
                return;

            var oldPassword = await Storage.GetPassword();
            // Compared with the stored copy by string equality, so two null values also count as a
            // match.
            if (this.VecchiaPassword != oldPassword)
            {
                await App.DisplayAlert("La vecchia password è errata", "", "OK");
                return;
            }

            // Ordinal equality, so an empty new password with an empty confirmation passes.
            if (this.Password != this.PasswordConferma)
            {
                await App.DisplayAlert("Conferma la nuova password", "", "OK");
                return;
            }

            IsBusy = true;
            try
            {
                // The value returned here is passed to ChangePasswordAsync as the IP address.
                var ipAddress = await DataManager.CheckIsAlreadyLogged();

                await TorbetroServices.ChangePasswordAsync(this.VecchiaPassword, this.Password, ipAddress);

                // The local copy is updated as soon as the server accepted the new password, so
                // the old-password check matches the server even if the steps below fail.
                await Storage.StorePassword(this.Password);

                App.Logger?.TrackEvent("cambio_password_ok", new Dictionary<string, string>());

                // A fresh login with the stored email and the new password. The old login info is
                // removed before the new one is stored.
                var loginInfo = await TorbetroServices.LoginAsync(DataManager.LoginUserInfo.Email, this.Password, App.ApplicationId);
                await LoggedUserSettings.RemoveLoginInfoAsync();
                await LoggedUserSettings.SetLoginInfoAsync(loginInfo);

                // User info is fetched again with the new access token.
                DataManager.LoginUserInfo = await TorbetroServices.GetUserInfoAsync(loginInfo.AccessToken);

                await App.DisplayAlert("Password modificata con successo", "", "OK");
                // The page is popped only after every step has succeeded.
                await this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, this.Settings.GetConfigData());
                await App.DisplayAlert("Errore nel salvataggio", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
