/*
 * The app's root flyout page: it stores itself in a static Instance and hides the drawer whenever
 * an item is selected. Each time it appears it loads user data if none is held yet, then acts on
 * pending launch requests that App holds as string fields. These cover push ids, push messages and
 * a URL keyword, and they are handled in a fixed order, each after a one-second wait. It then
 * shows as popups any banners not seen before. Errors in this sequence are sent to App.Logger.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IlRifiutologo.Data;
using IlRifiutologo.Net;

namespace IlRifiutologo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : FlyoutPage
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently built MainPage; the launch
        /// handling below navigates through it.
        /// </summary>
        public static MainPage Instance { get; private set; }

        public MainPage()
        {
            // Save the current instance
            Instance = this;
            
            InitializeComponent();
            // Closing the flyout on selection lets the chosen detail page show without a further
            // tap.
            DrawerPage.OnElementSelected = new Command(() =>
            {
                IsPresented = false;
            });

            //Extra padding because of Android Status bar
            Padding = new Thickness(0, App.StatusBarHeight, 0, 0);
        }
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //Setting the navigation page here to avoid issues with Main activity layout
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // The catch matters because OnAppearing is async void: no caller could observe an
            // exception thrown here.
            try
            {
                if (DataManager.UserData == null)
                {
                    await SyncManager.LoadData();
                }

                await ManageExternalLaunchers();
            }
            catch (Exception exc)
            {
                App.Logger?.Report(exc, Settings.Current.GetConfigData());
            }
        }

        private async Task ManageExternalLaunchers()
        {
            // Each block clears its App field only after its navigation completes, so an exception
            // leaves the request pending for the next appearance.
            if(!string.IsNullOrEmpty(App.IdSegnalazionePush))
            {
                //Little delay to let the FlyoutPage set the detail property after we change the Current.MainPage on App class
                await Task.Delay(1000);
                await ChangePage(new DettaglioSegnalazionePage(App.IdSegnalazionePush));
                App.IdSegnalazionePush = string.Empty;
            }

            if (!string.IsNullOrEmpty(App.IdPrenotazionePush))
            {
                //Little delay to let the FlyoutPage set the detail property after we change the Current.MainPage on App class
                await Task.Delay(1000);
                if (Instance != null)
                {
                    // A non-null result means a logged-in user goes straight to the bookings home;
                    // otherwise the login page gets the key for that section.
                    if (await DataManager.CheckIsAlreadyLogged() != null)
                    {
                        await Instance.ChangePage(new HomePrenotazioniPage());
                    }
                    else
                    {
                        await Instance.ChangePage(new LoginPage(LoginKeys.RitiroIngombranti));
                    }
                }
                App.IdPrenotazionePush = string.Empty;
            }

            if (!string.IsNullOrEmpty(App.IdPrenotazioneCdrPush))
            {
                //Little delay to let the FlyoutPage set the detail property after we change the Current.MainPage on App class
                await Task.Delay(1000);
                if (Instance != null)
                {
                    if (await DataManager.CheckIsAlreadyLogged() != null)
                    {
                        await Instance.ChangePage(new HomePrenotazioneCDRPage());
                    }
                    else
                    {
                        await Instance.ChangePage(new LoginPage(LoginKeys.PrenotazioneCDR));
                    }
                }
                App.IdPrenotazioneCdrPush = string.Empty;
            }

            if (!string.IsNullOrEmpty(App.IdAlertPush))
            {
                // If the alert cannot be fetched, the method returns at once: IdAlertPush stays
                // set, and the later blocks and the banners are skipped this time.
                var alert = await TorbetroServices.GetAlertASync(App.IdAlertPush);
                if (alert == null)
                    return;

                //Little delay to let the FlyoutPage set the detail property after we change the Current.MainPage on App class
                AlertsViewModel.UpdateAlertAsRead(alert);
                await Task.Delay(1000);
                await ChangePage(new DettaglioAlertPage(alert));
                App.IdAlertPush = string.Empty;
            }

            if(!string.IsNullOrEmpty(App.PapPushMessage))
            {
                await Task.Delay(1000);
                await ChangePage(new CalendarioPage());
                // The push text is shown in a dialog over the calendar page, with an empty second
                // argument and a single "OK" button.
                await App.DisplayAlert(App.PapPushMessage, "", "OK");

                App.PapPushMessage = string.Empty;
            }

            if(!string.IsNullOrEmpty(App.UrlPushMessage))
            {
                await Task.Delay(1000);
                await App.GoToUrl(App.UrlPushMessage);

                App.UrlPushMessage = string.Empty;
            }

            if (!string.IsNullOrEmpty(App.IsOpenedFromUrlKeyword))
            {
                await Task.Delay(1000);
                // The keyword is compared case-insensitively. "segnalazioni" switches tab and
                // "prenotaRitiro" follows the same login check as a booking push. Any other value
                // is only cleared after the delay.
                if (string.Equals(App.IsOpenedFromUrlKeyword, "segnalazioni", StringComparison.OrdinalIgnoreCase))
                {
                    MainTabbedPage.Instance.ChangeTab(Section.Segnalazioni);
                }
                else if (string.Equals(App.IsOpenedFromUrlKeyword, "prenotaRitiro", StringComparison.OrdinalIgnoreCase))
                {
                    if (await DataManager.CheckIsAlreadyLogged() != null)
                    {
                        await Instance.ChangePage(new HomePrenotazioniPage());
                    }
                    else
                    {
                        await Instance.ChangePage(new LoginPage(LoginKeys.RitiroIngombranti));
                    }
                }
                App.IsOpenedFromUrlKeyword = string.Empty;
            }

            if (!App.HasActivatedSomethingForCecati)
            {
                // UserData is dereferenced here without a null check; it is assumed to have been
                // filled by LoadData.
                if (DataManager.UserData.BannerList != null && DataManager.UserData.BannerList.Count > 0)
                {
                    foreach (var banner in DataManager.UserData.BannerList)
                    {
                        // A banner is shown once per code: for example, with codes A and B in the
                        // list and A already recorded, only B's popup is pushed.
                        if (!Settings.Current.BannersAlreadyShown.Contains(banner.Codice))
                        {
                            BannerPage popup = new BannerPage(banner.Image, banner.Url);
                            await Navigation.PushPopupAsync(popup);
                            // The list is read, extended and assigned back so that the
                            // BannersAlreadyShown setter receives the updated list.
                            var alreadyShown = Settings.Current.BannersAlreadyShown;
                            alreadyShown.Add(banner.Codice);
                            Settings.Current.BannersAlreadyShown = alreadyShown;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every page change in this class goes through this one helper.
        /// </summary>
        public async Task ChangePage(Page page)
        {
            await Navigation.OpenPageSingleClickAsync(page);
        }
    }
}
