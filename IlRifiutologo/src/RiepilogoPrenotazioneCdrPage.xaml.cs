/*
 * Shows the summary of a booking at a waste collection station and sends it when the user
 * confirms. The constructor stores the station, time slot and selected products in properties that
 * raise change notifications, then makes the page its own binding context for the XAML. The
 * confirm handler checks the connection, gets the logged-in email and submits the booking. On
 * success it logs an event and returns to the booking home page; any failure is shown in an alert.
 */
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RiepilogoPrenotazioneCdrPage : ContentPage
    {
        StazioneEcologica cdrPrenotato;
        public StazioneEcologica CdrPrenotato
        {
            get => cdrPrenotato;
            set
            {
                // Skipping equal values avoids raising a change notification when nothing changed.
                if (object.Equals(cdrPrenotato, value))
                    return;

                cdrPrenotato = value;
                OnPropertyChanged(nameof(CdrPrenotato));
            }
        }

        FasciaOraria orarioPrenotato;
        public FasciaOraria OrarioPrenotato
        {
            get => orarioPrenotato;
            set
            {
                if (object.Equals(orarioPrenotato, value))
                    return;

                orarioPrenotato = value;
                OnPropertyChanged(nameof(OrarioPrenotato));
            }
        }

        List<ProdottoCdr> prodottiSelezionati;
        public List<ProdottoCdr> ProdottiSelezionati
        {
            get => prodottiSelezionati;
            set
            {
                if (object.Equals(ProdottiSelezionati, value))
                    return;

                prodottiSelezionati = value;
                OnPropertyChanged(nameof(ProdottiSelezionati));
            }
        }
        public RiepilogoPrenotazioneCdrPage(StazioneEcologica cdrPrenotato, FasciaOraria orarioPrenotato, List<ProdottoCdr> prodotti)
        {
            InitializeComponent();
            CdrPrenotato = cdrPrenotato;
            OrarioPrenotato = orarioPrenotato;
            ProdottiSelezionati = prodotti;
            // The page binds to its own properties, which are already set by this point.
            BindingContext = this;
            ToolbarItems.Add(new ToolbarItem()
            {
                IconImageSource = "profilo",
                Command = new Command(async () => await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.PrenotazioneCDR)))
            });
        }

        async void Button_Clicked_1(object sender, EventArgs e)
        {
            // A second tap while the booking is being sent does nothing.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                await App.CheckConnection();
                var email = await DataManager.CheckIsAlreadyLogged();
                List<int> ids = ProdottiSelezionati.Select(x => x.Id).ToList();
                // Start and end times are sent as HH:mm:ss, and the booking date is taken from the
                // start time as yyyy-MM-dd.
                await TorbetroServices.InviaPrenotazioneCdrAsync(CdrPrenotato.Id, OrarioPrenotato.OraInizio.ToString("HH:mm:ss"), OrarioPrenotato.OraFine.ToString("HH:mm:ss"), OrarioPrenotato.OraInizio.ToString("yyyy-MM-dd"), ids, email);
                App.Logger?.TrackEvent("richiesta_prenotazione_cdr_ok", new Dictionary<string, string>
                {
                    { "id_stazione_ecologica", CdrPrenotato.Id.ToString() },
                    { "comune", CdrPrenotato.Comune },
                    { "nome_stazione_ecologica", CdrPrenotato.Nome }
                });
                await App.DisplayAlert("Prenotazione effettuata con successo.", "", "OK");
                await GoBackHome();
            }
            catch (Exception ec)
            {
                await App.DisplayAlert(ec.Message, "Errore", "OK");
            }
            finally
            {
                // Runs on success and on failure, so the button works again after an error.
                IsBusy = false;
            }
        }

        async Task GoBackHome()
        {
            // This scan expects a HomePrenotazioneCDRPage somewhere on the navigation stack.
            int index = 0;
            while (true)
            {
                if (Navigation.NavigationStack[index] is HomePrenotazioneCDRPage)
                    break;
                index++;
            }
            // Example: the stack is [Root, Home, A, B, this], so Count is 5 and index is 1;
            // removeN is 5-1-2 = 2, which removes B and then A.
            var removeN = Navigation.NavigationStack.Count - index - 2;
            for (int i = 0; i < removeN; i++)
            {
                // The second-to-last page is removed each time, so this page stays on top.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }
            // Popping this page leaves the home page on top.
            await Navigation.PopAsync();
        }
    }
}
