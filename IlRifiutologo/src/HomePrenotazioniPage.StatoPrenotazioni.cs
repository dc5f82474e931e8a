/*
 * Loads the bookings stored on the device, checks each one's status with a remote API, and shows
 * them in a list along with a product total and a label counting saved bookings. A load starts
 * when the page appears or on pull-to-refresh. The database read runs on a background task. The
 * status checks, notification scheduling, database writes and list binding then run on the main
 * thread, one booking at a time. The remaining handlers open external pages, collection-centre
 * popups, explanatory alerts and a modal detail page for the selected booking.
 */
using Akavache;
using IlRifiutologo.Old;
using IlRifiutologo.Old.Api;
using MvvmHelpers.Commands;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePrenotazioniPage : ContentPage
	{
		public HomePrenotazioniPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Runs each time the page appears, so the list is rebuilt on every appearance.
        /// LoadPrenotazioniList returns once the background task is queued, so this catch sees only
        /// errors raised before that point.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                LoadPrenotazioniList();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[HomePrenotazionPage] Errore mentre carico prenotazioni: {ex}");
            }
        }

        /// <summary>
        /// Puts the page into its loading state: the list is disabled and emptied, and the empty
        /// panel is hidden until the result is known.
        /// </summary>
        private void LoadPrenotazioniList()
        {
            pList.IsEnabled = false;
            pList.ItemsSource = null;
            flEmptySize.IsVisible = false;
            ListRefreshing = true;

            // Reset because the total is built with += further down, so each load must start from
            // zero.
            CountProdotti = 0;

            // Run heavy loading (database, download) outside of the main thread, so that only UI updates happend on the main thread
            Task.Run(async () =>
            {
                // Starts as an empty list, so if the database read throws, the loop below does
                // nothing and an empty list is bound.
                List<Prenotazione> prenotazioniList = new List<Prenotazione>();

                try
                {
                    prenotazioniList = await _DbService.GetAllPrenotazioni();
                    System.Diagnostics.Debug.WriteLine($"[HomePrenotazionPage] Trovate {prenotazioniList.Count()} prenotazioni");
                }
                catch (Exception ex)
                {
                    flEmptySize.IsVisible = true;
                    Debug.WriteLine($"[HomePrenotazionPage] Errore mentre cercavo prenotazioni salvate: {ex.Message}");
                }

                // The half-second wait happens in every case, including after a failed read.
                await Task.Delay(500);

                // Everything below runs on the main thread. Each API call is awaited before the
                // next starts, so the list is bound only after every booking has been checked.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Loop delle prenotazioni, parte per notificarci se una prenotazione è da completare

                    foreach (var p in prenotazioniList)
                    {
                        try
                        {
                            // A new API handler is created for each booking.
                            PrenotamiApi prenotamiApiHandler = new PrenotamiApi();
                            var statusModel = await prenotamiApiHandler.CheckStatusAsync(p.CodiceRds);

                            // With no status model, the booking is skipped. Its status and
                            // cancellation date stay unchanged, but it is still listed.
                            if (statusModel == null)
                                continue;

                            System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] API status model per prenotazione {p.CodiceRds}:\n{Newtonsoft.Json.JsonConvert.SerializeObject(statusModel)}");

                            var status = statusModel.Data.stato;

                            if (status == null)
                            {
                                System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] API ha risposto con stato null per prenotazione {p.CodiceRds}");
                                continue;
                            }

                            // Aggiorna status
                            p.StatusColor = statusModel.StatusColor;
                            // These are set only on the in-memory object. They reach the database
                            // only on the paths below that call SavePrenotazione.
                            p.StatusMessage = statusModel.StatusMessage;

                            // The snackbar and log appear only when the app runs with the Debug
                            // status.
                            if (App.AppStatus == AppStatusEnum.Debug)
                            {
                                UserDialogs.Instance.Snackbar($"[DEBUG] Prenotazione {p.CodiceRds} è status {status.codice}", null, "Chiudi");

                                Debug.WriteLine($"[DEBUG] Finita operazione di check status prenotazione {p.CodiceRds}, in esito {status.codice}");
                            }

                            // Both the 0-to-3 branch and the code 4 branch clear this flag first.
                            // It therefore stays true only for codes outside 0 to 4.
                            bool scheduleEliminazioneLocale = true;

                            // Notifica se prenotazione è "da completare"
                            if (status.codice >= 0 && status.codice <= 3)
                            {
                                try
                                {
                                    scheduleEliminazioneLocale = false;

                                    // The notification is scheduled only on the first pass from
                                    // None. StatusNotifica is saved as Completare before
                                    // scheduling, so later loads skip this block even if
                                    // scheduling failed. Example: code 2 with None is saved as
                                    // Completare and scheduled; the next load with code 2 does
                                    // nothing here.
                                    if (p.StatusNotifica == (int)StatusNotificaPrenotazione.None)
                                    {
                                        try
                                        {
                                            System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] Prenotazione è da completare, aggiorno status notifica a Completare");

                                            p.StatusNotifica = (int)StatusNotificaPrenotazione.Completare;
                                            await _DbService.SavePrenotazione(p);

                                            // Scheduling has its own try, so a scheduling error
                                            // does not skip the log line that follows.
                                            try
                                            {
                                                var schedulerService = new IlRifiutologo.Old.Services.NotificationSchedulerService();
                                                await schedulerService.ScheduleByCodiceRdsAsync(p.CodiceRds, true);
                                            }
                                            catch (Exception z)
                                            {
                                                Debug.WriteLine($"[HomePrenotazionePage] Errore prenotazione da completare: {z}");
                                            }


                                            System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] Notificata la prenotazione: {p.CodiceRds}");
                                        }
                                        catch (Exception proccessingError)
                                        {
                                            System.Diagnostics.Debug.WriteLine($"[HomePrenotazionesPage] Errore durante notifica e update db stato prenotazione: {proccessingError}");
                                        }
                                    }
                                }
                                catch (Exception refError)
                                {
                                    System.Diagnostics.Debug.WriteLine($"[HomePrenotazionesPage] Errore durante aggiornamento status prenotazione: {refError}");
                                }
                            }

                            // Chained to the check above, so the else below is reached only by
                            // codes outside 0 to 4.
                            else if (status.codice == 4)
                            {
                                // Code 4 has no StatusNotifica guard, so each load that sees code
                                // 4 calls ScheduleByCodiceRdsAsync again.
                                try
                                {
                                    scheduleEliminazioneLocale = false;

                                    System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] Notificata la prenotazione anche se completata");

                                    try
                                    {
                                        var schedulerService = new IlRifiutologo.Old.Services.NotificationSchedulerService();
                                        await schedulerService.ScheduleByCodiceRdsAsync(p.CodiceRds, true);
                                    }
                                    catch (Exception z)
                                    {
                                        Debug.WriteLine($"[HomePrenotazionePage] Errore prenotazione da notificare: {z}");
                                    }
                                }
                                catch (Exception refError)
                                {
                                    System.Diagnostics.Debug.WriteLine($"[HomePrenotazionesPage] Errore durante aggiornamento status prenotazione: {refError}");
                                }
                            }
                            else
                            {
                                // Reached for any code outside 0 to 4. The booking
                                // object stays in prenotazioniList, so it is still shown and
                                // counted on this load.
                                await _DbService.RemovePrenotazione(p.IdPrenotazione);
                                // Logged only after RemovePrenotazione returns; a throw there goes
                                // to the outer catch for this booking.
                                System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] Rimossa prenotazione {p.CodiceRds}");
                            }

                            // Reached with the flag still true only after the removal branch, so
                            // SavePrenotazione is called after RemovePrenotazione for the same
                            // booking.
                            if (scheduleEliminazioneLocale)
                            {
                                // Example: with GiorniMassimiPerCancellazione set to 30 and a load
                                // at 10:00, LocalCancelAt becomes 10:00 thirty days later.
                                p.LocalCancelAt = DateTime.Now.AddDays(_Settings.GiorniMassimiPerCancellazione);
                                System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] Aggiornata data di cancellazione automatica a {p.DateTimeLocalCancelAt}");

                                await _DbService.SavePrenotazione(p);
                            }

                            // A 50 ms pause follows each booking whose handling did not throw.
                            await Task.Delay(50);
                        }
                        catch (Exception ex2)
                        {
                            // An error on one booking is logged and the loop moves on to the next
                            // one.
                            Debug.WriteLine($"[HomePrenotazionePage] Errore nel notificare la prenotazione od aggiornare la data di cancellazione automatica: {ex2}");
                        }
                    }

                    try
                    {
                        // A new list copy is bound, so the view receives a fresh instance on each
                        // load.
                        pList.ItemsSource = new List<Prenotazione>(prenotazioniList);
                        pList.IsEnabled = true;

                        // The empty panel is shown only when zero bookings were loaded.
                        if (prenotazioniList != null)
                            flEmptySize.IsVisible = prenotazioniList.Count() <= 0;
                    }
                    catch(Exception finalError)
                    {
                        Debug.WriteLine($"[HomePrenotazionePage] Errore durante caricamento lista prenotazioni: {finalError}");
                        flEmptySize.IsVisible = true;
                        pList.ItemsSource = null;
                    }

                    // Cleared after the binding attempt whether that attempt succeeded or failed.
                    ListRefreshing = false;

                    // The sum covers every loaded booking, including those removed above. Example:
                    // bookings with products 2 and 3, and 1, give 6. Each += sets the property
                    // again.
                    foreach(var prenotazione in prenotazioniList)
                    {
                        foreach (var prodotto in prenotazione.Prodotti)
                        {
                            CountProdotti += prodotto.NumeroProdotti;
                        }
                    }

                    // The saved-count label is refreshed last, after the list and total.
                    await UpdateSavedLabel();
                });
            });
        }

        bool _ListRefreshing = false;
        /// <summary>
        /// Set true when a load starts and false once the list is bound.
        /// </summary>
        public bool ListRefreshing
        {
            get => _ListRefreshing;
            set => SetProperty<bool>(ref _ListRefreshing, value);
        }

        int _CountProdotti = 0;
        /// <summary>
        /// Sum of NumeroProdotti over all bookings from the latest load.
        /// </summary>
        public int CountProdotti
        {
            get => _CountProdotti;
            set => SetProperty<int>(ref _CountProdotti, value);
        }

        /// <summary>
        /// Opens the tapped booking in a modal detail page after a 200 ms wait. The selection is
        /// cleared first, so the same booking can be tapped again.
        /// </summary>
        async void PList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            await Task.Delay(200);

            try
            {
                // If sender is not a PrenotazioniCollectionView, the cast throws and the catch
                // below logs it.
                PrenotazioniCollectionView pcv = (PrenotazioniCollectionView)sender;

                // "ClearSelection" seems to call "SelectionChanged" and throwing 
                if (pcv?.SelectedItem == null)
                    return;

                Prenotazione prenotazione = (Prenotazione)pcv.SelectedItem;

                System.Diagnostics.Debug.WriteLine($"[HomePrenotazioniPage] Prenotazione selezionata {prenotazione?.CodiceRds} (idPrenotazione: {prenotazione.IdPrenotazione})");

                // Clearing the selection raises SelectionChanged again with a null SelectedItem,
                // and that second call returns at the check above.
                pcv.SetValue(CollectionView.SelectedItemProperty, null);

                if (prenotazione == null)
                    return;

                INavigation navigation;
                // When the app's main page is a NavigationPage, its navigation stack is used;
                // otherwise the page's own stack is used.
                if(App.Current.MainPage is NavigationPage)
                {
                    navigation = ((NavigationPage)App.Current.MainPage).Navigation;
                }
                else
                {
                    navigation = this.Navigation;
                }

                await navigation.PushModalAsync(new PrenotazionePage(prenotazione));
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[HomePrenotazionePage] Errore durante onSelectChange: {ex}");
            }
        }

        /// <summary>
        /// Opens the booking form in the external browser only if the privacy dialog returns true.
        /// The app's IdentificativoUnivoco is appended to the address.
        /// </summary>
        async void OnNuovaPrenotazioneButtonClicked(object sender, EventArgs e)
        {
            bool autorizza = await new IlRifiutologo.CustomControls.CustomMessageBoxManager().AlertPrivacyProfilazione(_DbService, _Settings);
            if (!autorizza)
                return;

            await Browser.OpenAsync(new Uri("https://www.portale-rifiuti.example/compila_rds_" + App.Settings.IdentificativoUnivoco), BrowserLaunchMode.External);
        }

        /// <summary>
        /// Opens the collection-centre search as a popup, passing popupmode true.
        /// </summary>
        async void oAcceso_Tapped(object sender, EventArgs e)
        {
            var parameters = new Dictionary<string, object>
            {
                { "popupmode", true }
            };

            await _Navigation.PushPopupAsync(new TrovaCentroRaccoltaPage(parameters));
        }

        /// <summary>
        /// Shows the explanation for the status whose indicator was tapped.
        /// </summary>
        void oSvuotamentoRichiesto_Tapped(object sender, EventArgs e)
        {
            DisplayInCaricoPopup();
        }

        void oPrenotazioneEffettuato_Tapped(object sender, EventArgs e)
        {
            DisplayChiusoPopup();
        }

        /// <summary>
        /// The task returned by DisplayAlert is not awaited, so the method returns while the alert
        /// is still open.
        /// </summary>
        void DisplayInCaricoPopup()
        {
            DisplayAlert("📑 Svuotamento richiesto", "Stato quando l’utenza domestica ha esposto il rifiuto per la richiesta di svuotamento, il Gestore ha effettuato lo svuotamento e il contenitore è stato riposizionato accanto alla propria utenza domestica. Il codice RdS entro 24-48 ore sarà assegnato all’utente. Contatta il proprio centro di qualità per le prenotazioni e svuotamenti.", "OK");
        }

        void DisplayChiusoPopup()
        {
            DisplayAlert("✔️ Prenotazione effettuata", "Stato quando l’utenza domestica ha esposto il rifiuto per la richiesta di svuotamento e il Gestore ha effettuato lo svuotamento e il contenitore è stato riposizionato accanto all’utenza domestica. Il codice RdS è stato assegnato e il cliente può consultarlo. Contatta il proprio centro di qualità per le prenotazioni e svuotamenti.", "OK");
        }

        /// <summary>
        /// After a 25 ms wait, runs the same load as OnAppearing. That load sets ListRefreshing
        /// true and clears it once the list is bound.
        /// </summary>
        private async void OnRefreshing(object sender, EventArgs e)
        {
            await Task.Delay(25);

            System.Diagnostics.Debug.WriteLine($"[HomePrenotazioniPage] Pull to refresh invocato, reload prenotazioni");

            LoadPrenotazioniList();
        }

        /// <summary>
        /// Opens the privacy notice PDF in the external browser.
        /// </summary>
        async void OnInformativaDatiPersonaliButtonClicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync(new Uri("https://servizi.portale-rifiuti.example/assets/privacy/Informativa_App_Contrassegno_Rds.pdf"), BrowserLaunchMode.External);
        }

        /// <summary>
        /// Opens the external page for saved bookings, with IdentificativoUnivoco passed as a query
        /// parameter.
        /// </summary>
        async void btnViewSaved_Clicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync(new Uri("https://servizi.portale-rifiuti.example/myrds?code=" + App.Settings.IdentificativoUnivoco), BrowserLaunchMode.External);
        }

        /// <summary>
        /// Does the same as oAcceso_Tapped: opens the collection-centre popup with popupmode true.
        /// </summary>
        async void TrovaCentroRaccoltaButton_Clicked(object sender, EventArgs e)
        {
            var parameters = new Dictionary<string, object>
            {
                { "popupmode", true }
            };

            await _Navigation.PushPopupAsync(new TrovaCentroRaccoltaPage(parameters));
        }

        /// <summary>
        /// A null or zero count hides flSalvaLePrenotazioni and leaves only the heading in the
        /// label. A count of 1 adds a line reading "1 prenotazione salvata"; a count of 3 adds "3
        /// prenotazioni salvate".
        /// </summary>
        async Task UpdateSavedLabel()
        {
            string savedText = "📲 Prenotazioni nell'applicazione";
            int? savedCount = await CacheHelper.Singleton.GetPrenotazioneBackupSavedCount(_DbService);

            bool hasSavedPrenotazioni = (savedCount != null && savedCount > 0);

            flSalvaLePrenotazioni.IsVisible = hasSavedPrenotazioni;

            if (hasSavedPrenotazioni)
            {
                string countText = savedCount + (savedCount == 1 ? " prenotazione salvata" : " prenotazioni salvate");

                savedText += "\n" + countText;
            }

            lblDevicePrenotazioniSalvatePerCartellino.Text = savedText;
        }

        // Riga prodotto di una prenotazione: "Categoria:NumeroProdotti"
        static DataTemplate CreateProdottoPrenotazioneTemplate()
        {
            // Each item gets a label built from three spans: the bound Categoria, a literal colon,
            // and the bound NumeroProdotti in bold. Example: Categoria "Carta" with NumeroProdotti
            // 2 shows "Carta:2", with the 2 in bold.
            return new DataTemplate(() =>
            {
                var categoriaSpan = new Span();
                categoriaSpan.SetBinding(Span.TextProperty, nameof(ProdottiPrenotazione.Categoria));

                var separatoreSpan = new Span { Text = ":" };

                var numeroSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16
                };
                numeroSpan.SetBinding(Span.TextProperty, nameof(ProdottiPrenotazione.NumeroProdotti));

                var formattedText = new FormattedString();
                formattedText.Spans.Add(categoriaSpan);
                formattedText.Spans.Add(separatoreSpan);
                formattedText.Spans.Add(numeroSpan);

                return new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#3B4D5E"),
                    FormattedText = formattedText
                };
            });
        }
    }
}
