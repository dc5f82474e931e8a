/*
 * Builds and refreshes the side drawer of the app: the address and user-type header, a main menu
 * whose entries depend on what the user's data enables, server-defined custom sections, and fixed
 * tutorial and credits entries. The menu collections are rebuilt whenever the page appears and
 * whenever DataManager reports new data. Menu commands open pages through
 * MainPage.Instance.ChangePage, open settings as a modal page, or open external links with store
 * fallbacks. Most values are read from the shared static DataManager.UserData and Settings, so
 * they are only as current as the last update.
 */
using IlRifiutologo.Data;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class DrawerMenuViewModel : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// Backing field for the lazily created command; the null-coalescing assignment builds the
        /// Command on first read and returns the same instance afterwards.
        /// </summary>
        ICommand _openSettingsCommand;
        public ICommand OpenSettingsCommand => _openSettingsCommand ?? (_openSettingsCommand = new Command(async () => await OpenSettings()));
        #endregion

        #region Properties

        /// <summary>
        /// Joins street and civic number with one space, e.g. "Via Roma" and "12" give "Via Roma
        /// 12". With no civic number selected, the result is the street followed by a trailing
        /// space. With no address selected, it is empty.
        /// </summary>
        public string IndirizzoZona => Settings.IndirizzoSelezionato != null
            ? Settings.IndirizzoSelezionato.Indirizzo + " " + Settings.NumeroCivicoSelezionato?.NumeroCivico
            : string.Empty;

        /// <summary>
        /// The string is converted implicitly to a file ImageSource: "business" for an Azienda user
        /// type, "casa" for any other.
        /// </summary>
        public ImageSource HomeOrBusinessImage => Settings.TipoUtenza == TipoUtenza.Azienda ? "business" : "casa";

        /// <summary>
        /// The four collections below are created once and never reassigned. LoadMenuItems swaps
        /// their contents, so bindings made when the view is built stay valid.
        /// </summary>
        public ObservableRangeCollection<MenuItem> MenuItems { get; } = new ObservableRangeCollection<MenuItem>();

        public ObservableRangeCollection<MenuItem> TutorialMenuItems { get; } = new ObservableRangeCollection<MenuItem>();

        public ObservableRangeCollection<MenuItem> CreditsMenuItems { get; } = new ObservableRangeCollection<MenuItem>();

        public ObservableRangeCollection<LeftMenuSection> CustomSections { get; } = new ObservableRangeCollection<LeftMenuSection>();

        /// <summary>
        /// Image name of the company logo, looked up from the company Id of the user's
        /// municipality; the null-conditional chain returns null when any step is missing.
        /// </summary>
        public string AziendaLogo
        {
            get
            {
                // Only Norsavik, Torbetro and TeldeVex have a logo; any other Id gets no logo, so a
                // new company needs a case here before the drawer can show its logo.
                switch (DataManager.UserData?.Comune?.Azienda?.Id)
                {
                    case Aziende.Norsavik:
                        return "logo_aaa_menu";
                    case Aziende.Torbetro:
                        return "logo_torbetro_menu";
                    case Aziende.TeldeVex:
                        return "logo_mms_menu";
                    default:
                        return null;
                }
            }
        }
        #endregion

        #region Constructors

        public DrawerMenuViewModel(INavigation navigation) : base(navigation)
        {
            // Every data update raises change notifications for the three derived header
            // properties, so bindings read them again.
            DataManager.OnDataUpdated += (UserData data) =>
            {
                OnPropertyChanged(nameof(IndirizzoZona));
                OnPropertyChanged(nameof(HomeOrBusinessImage));
                // AziendaLogo is re-read on every data update, so a user in a company with no case
                // here gets no logo each time.
                OnPropertyChanged(nameof(AziendaLogo));
                // The rebuild is queued on the main thread because it replaces collections bound
                // to the drawer's views.
                Device.BeginInvokeOnMainThread(LoadMenuItems);
            };

        }
        #endregion

        #region Events

        protected override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            // Rebuilding here as well keeps the menu in step with the data even if no update event
            // arrived while the drawer was hidden.
            LoadMenuItems();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds each list locally, then replaces the bound collections near the end. The order of
        /// the Add calls is the order shown in the menu. Any exception is reported with the current
        /// configuration and swallowed, so the main, tutorial and credits collections keep their
        /// previous contents.
        /// </summary>
        public void LoadMenuItems()
        {
            try
            {
                var menuItems = new List<MenuItem>();
                // Menù principale

                // RITIRO INGOMBRANTI E/O SFALCI
                if (DataManager.UserData != null && DataManager.UserData.StatoRitiro != StatiRitiro.ServizioNonAttivo)
                {
                    // Only the four listed active states set a label; both the plain and the
                    // "Telefono" variants of a state map to the same text.
                    var menuRitiro = string.Empty;
                    switch (DataManager.UserData.StatoRitiro)
                    {
                        case StatiRitiro.AttivoIngombranti:
                        case StatiRitiro.AttivoIngombrantiTelefono:
                            menuRitiro = "RITIRO INGOMBRANTI";
                            break;
                        case StatiRitiro.AttivoIngombrantiSfalci:
                        case StatiRitiro.AttivoIngombrantiSfalciTelefono:
                            menuRitiro = "RITIRO INGOMBRANTI E SFALCI";
                            break;
                    }
                    menuItems.Add(new MenuItem
                    {
                        Text = menuRitiro,
                        IconImageSource = "truck_menu",
                        Command = new Command(async () => await GoToPage(new InformazioniRitiroPage(true, false)))
                    });
                }

                // CALENDARIO PAP (solo se l'utente ha questa funzionalità abilitata)
                if (DataManager.UserData != null && DataManager.UserData.HasPap)
                {
                    menuItems.Add(
                        new MenuItem
                        {
                            Text = "CALENDARIO PORTA A PORTA",
                            IconImageSource = "calendario_menu",
                            Command = new Command(async () => await GoToPage(new CalendarioPage()))
                        }
                    );
                }

                // RACCOLTA VERDE (solo se l'utente ha questa funzionalità abilitata)
                if (DataManager.UserData != null && DataManager.UserData.HasBiomasse)
                {
                    menuItems.Add(
                        new MenuItem
                        {
                            Text = "RACCOLTA DEL VERDE",
                            IconImageSource = "raccolta_verde",
                            Command = new Command(async () => await GoToPage(new AttivazioneUtenzaPage()))
                        }
                    );
                }

                // STAZIONI ECOLOGICHE (solo se l'utente ha questa funzionalità abilitata)
                if (DataManager.UserData != null && DataManager.UserData.StazioniEcologiche.Count > 0)
                {
                    // Norsavik says "Centri di raccolta", TeldeVex "Centri di raccolta
                    // differenziata", every other company "Stazioni ecologiche". The mixed-case
                    // text is kept as the page title, and only the menu label is upper-cased.
                    var menuStazioniEco = string.Empty;
                    // Comune and Azienda are read without null checks here, so this entry needs
                    // both to be set; a null would throw into the catch below before any
                    // collection is replaced.
                    switch (DataManager.UserData.Comune.Azienda.Id)
                    {
                        case Aziende.Norsavik:
                            menuStazioniEco = "Centri di raccolta";
                            break;
                        case Aziende.TeldeVex:
                            menuStazioniEco = "Centri di raccolta differenziata";
                            break;
                        default:
                            menuStazioniEco = "Stazioni ecologiche";
                            break;
                    }
                    menuItems.Add(
                       new MenuItem
                       {
                           Text = menuStazioniEco.ToUpper(),
                           IconImageSource = "stazioni_ecologiche_menu",
                           Command = new Command(async () => await GoToPage(new ConferimentiMappaPage(ElementMapType.StazioniEcologiche, false) { Title = menuStazioniEco }))
                       }
                   );
                }



                // BOX RIUSO - CAMBIA FINALE
                if (DataManager.UserData != null && DataManager.UserData.BoxRiusoCambiaFinale.Count > 0)
                {
                    // The mixed-case string serves as the page title and its upper-cased form as
                    // the menu label.
                    var menuBoxRiuso = "Box riuso: cambia il finale";
                    menuItems.Add(
                       new MenuItem
                       {
                           Text = menuBoxRiuso.ToUpper(),
                           IconImageSource = "box_riuso_menu",
                           Command = new Command(async () => await GoToPage(new ConferimentiMappaPage(ElementMapType.BoxRiusoCambiaFinale, false) { Title = menuBoxRiuso }))
                       }
                   );
                }

                // NOTIFICHE
                menuItems.Add(
                       new MenuItem
                       {
                           Text = "NOTIFICHE",
                           IconImageSource = "notifiche_menu",
                           Command = new Command(async () => await GoToPage(new AlertsPage()))
                       }
                   );


                // MATERIALI ILLUSTRATIVI
                if (DataManager.UserData != null && DataManager.UserData.MaterialiIllustrativi.Count > 0)
                {
                    menuItems.Add(
                       new MenuItem
                       {
                           Text = "MATERIALI ILLUSTRATIVI",
                           IconImageSource = "materiali_illustrativi_menu",
                           Command = new Command(async () => await GoToPage(new MaterialiIllustrativiPage()))
                       }
                   );
                }

                // ALEXA
                menuItems.Add(
                       new MenuItem
                       {
                           Text = "ALEXA",
                           IconImageSource = "alexa_menu",
                           Command = new Command(async () => await GoToPage(new AlexaPage()))
                       }
                   );

                // CASSONETTO SMARTY (solo se l'utente ha questa funzionalità abilitata)
                if (DataManager.UserData != null && DataManager.UserData.HasCartaSmeraldo)
                {
                    menuItems.Add(
                       new MenuItem
                       {
                           Text = "CASSONETTO SMARTY",
                           IconImageSource = "cassonetto_smarty_menu",
                           Command = new Command(async () =>
                           {
                               if (Device.RuntimePlatform == Device.Android)
                               {
                                   if (App.CheckNfc == null || !App.CheckNfc.IsAvailable())
                                   {
                                       await App.DisplayAlert("Impossibile usare Cassonetto Smarty. NFC non supportato o non presente.", "", "OK");
                                       return;
                                   }
                                   else
                                   {
                                       if (App.CheckNfc == null || !App.CheckNfc.IsEnabled())
                                       {
                                           if (await App.DisplayQuestion("NFC non attivo. Attivare?", string.Empty, "Attiva", "Annulla"))
                                           {
                                               App.CheckNfc.OpenSettings();
                                           }
                                       }
                                   }
                               }
                               await GoToPage(new DashboardCassonettoNfcPage());
                           })
                       }
                   );
                }

                // SPAZZINO DI QUARTIERE (solo se l'utente ha la funzionalità abilitata)
                if (DataManager.UserData != null && DataManager.UserData.HasSpazzinoQuartiere)
                {
                    menuItems.Add(
                       new MenuItem
                       {
                           Text = "SPAZZINO DI QUARTIERE",
                           IconImageSource = "spazzino_quartiere_menu",
                           Command = new Command(async () => await GoToPage(new SpazzinoQuartierePage()))
                       }
                   );
                }

                // PRENOTA CENTRO DI RACCOLTA O STAZIONE ECOLOGICA
                if (DataManager.UserData != null && DataManager.UserData.StazioniEcologichePrenotabili.Count > 0)
                {
                    // Norsavik gets "PRENOTA CENTRO DI RACCOLTA"; every other company gets
                    // "PRENOTA STAZIONE ECOLOGICA".
                    var menuCdr = "PRENOTA";
                    if (DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
                        menuCdr += " CENTRO DI RACCOLTA";
                    else
                        menuCdr += " STAZIONE ECOLOGICA";
                    menuItems.Add(
                       new MenuItem
                       {
                           Text = menuCdr,
                           IconImageSource = "prenota_cdr_menu",
                           Command = new Command(async () =>
                           {
                               // A non-null result from CheckIsAlreadyLogged means a session
                               // exists, so the booking home opens directly. Otherwise the login
                               // page is opened with the PrenotazioneCDR key.
                               if(await DataManager.CheckIsAlreadyLogged() != null)
                               {
                                   await MainPage.Instance.ChangePage(new HomePrenotazioneCDRPage());
                               }
                               else
                               {
                                   await MainPage.Instance.ChangePage(new LoginPage(LoginKeys.PrenotazioneCDR));
                               }
                           })
                       }
                   );
                }

                // TQRIF
                if (DataManager.UserData != null && DataManager.UserData.InformativaTQRIF != null)
                {
                    // An informativa whose Id is 0 adds no entry. A null Titolo gives a null label
                    // rather than an exception.
                    if (DataManager.UserData.InformativaTQRIF?.Id != 0)
                    {
                        menuItems.Add(
                           new MenuItem
                           {
                               Text = DataManager.UserData.InformativaTQRIF?.Titolo?.ToUpper(),
                               IconImageSource = "menu_assistenza",
                               Command = new Command(async () => await GoToPage(new InformativaTqrifPage()))
                           }
                       );
                    }
                }

                //Custom menu
                var menu = DataManager.UserData?.Menu;
                // When the data has no Menu, CustomSections is cleared.
                if (menu != null)
                {
                    // Each Sezione becomes one LeftMenuSection titled by its Descrizione, holding
                    // one item per LinkMenu in source order.
                    var customSections = new List<LeftMenuSection>();
                    foreach (var sezione in menu.Sezioni)
                    {
                        var cSection = new LeftMenuSection
                        {
                            Title = sezione.Descrizione
                        };
                        foreach (var link in sezione.LinkMenu)
                        {
                            // The foreach variable is scoped to each iteration, so each item's
                            // command captures its own link rather than the last one.
                            var cItem = new OurCoolMenuItem
                            {
                                Text = link.Descrizione,
                                Icon = link.Image,
                                Command = new Command(async () => await GoToLink(link))
                            };
                            cSection.Items.Add(cItem);
                        }
                        customSections.Add(cSection);
                    }
                    CustomSections.ReplaceRange(customSections);
                }
                else
                {
                    CustomSections.Clear();
                }

                //Tutorial Menu
                var tutorialMenuItems = new List<MenuItem>
                {
                    new MenuItem
                    {
                        // The Command parameter is ignored; each entry passes its own fixed
                        // TutorialType.
                        Text = "GUIDA RIFIUTOLOGO",
                        Command = new Command(async (type) => await TutorialClickedAsync(TutorialType.Start))
                    },
                    new MenuItem
                    {
                        Text = "GUIDA SCANSIONE CODICE A BARRE",
                        Command = new Command(async (type) => await TutorialClickedAsync(TutorialType.Barcode))
                    }
                };


                //Credits menu
                var creditsMenuItems = new List<MenuItem>
                {
                    new MenuItem
                    {
                        Text = "CREDITI",
                        Command = new Command(async () => await GoToPage(new CreditsPage()))
                    }
                };

                // aggiurno le liste di menu items
                // questo fà in modo di aggiornare la list view
                MenuItems.ReplaceRange(menuItems);
                TutorialMenuItems.ReplaceRange(tutorialMenuItems);
                CreditsMenuItems.ReplaceRange(creditsMenuItems);
            }
            catch (Exception ex)
            {
                // Logger is null-conditional, so when no logger is set the exception is dropped
                // silently.
                App.Logger?.Report(ex, Settings.GetConfigData());
            }
        }

        async Task GoToLink(LinkMenu link)
        {
            if (!String.IsNullOrEmpty(link.Url))
            {
                try
                {
                    if (link.Url.StartsWith("https"))
                    {
                        await Browser.OpenAsync(link.Url);
                    }
                    else
                    {
                        if (await Launcher.CanOpenAsync(link.Url))
                        {
                            await Launcher.OpenAsync(link.Url);
                        }
                        else
                        {
                            //Attempt to open link in store
                            if (Device.RuntimePlatform == Device.Android && !string.IsNullOrEmpty(link.UrlStoreAndroid))
                            {
                                // Only the branch for the current platform runs, so at most one
                                // store Url is opened.
                                await Launcher.OpenAsync(link.UrlStoreAndroid);
                            }
                            if (Device.RuntimePlatform == Device.iOS && !string.IsNullOrEmpty(link.UrlStoreIos))
                            {
                                await Launcher.OpenAsync(link.UrlStoreIos);
                            }

                        }
                    }
                }
                catch
                {
                    //Attempt to open link in store
                    if (Device.RuntimePlatform == Device.Android && !string.IsNullOrEmpty(link.UrlStoreAndroid))
                    {
                        // This fallback is not guarded, so an exception thrown here leaves
                        // GoToLink and reaches the command that called it.
                        await Launcher.OpenAsync(link.UrlStoreAndroid);
                    }
                    if (Device.RuntimePlatform == Device.iOS && !string.IsNullOrEmpty(link.UrlStoreIos))
                    {
                        await Launcher.OpenAsync(link.UrlStoreIos);
                    }
                }
            }
        }

        async Task OpenSettings()
        {
            // apro pagina di setting utente
            var page = new ImpostazioniPage();
            // The settings page is wrapped in a NavigationPage so it gets its own navigation stack
            // while shown modally; the method name is passed as the key for the single-click
            // helper.
            await Navigation.OpenModalPageSingleClickAsync(new NavigationPage(page), nameof(OpenSettings));
        }

        /// <summary>
        /// All menu navigation goes through the shared MainPage instance rather than this view
        /// model's Navigation; the exceptions are the settings modal and the tutorial's close
        /// handler.
        /// </summary>
        async Task GoToPage(Page page)
        {
            await MainPage.Instance.ChangePage(page);
        }

        async Task TutorialClickedAsync(TutorialType typeTutorial)
        {
            var tutorialPage = new TutorialPage(typeTutorial);
            // Closing the tutorial pops this view model's Navigation stack. The handler is
            // attached before the page is shown, so a close during display is always handled.
            tutorialPage.OnClose += async () =>
            {
                await Navigation.PopAsync();
            };
            await GoToPage(tutorialPage);
        }
        #endregion
    }
}
