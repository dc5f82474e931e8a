/*
 * Books a pickup for a list of products. It keeps editable product rows (BindableProdottoRitiro)
 * and checks them against the limits in DataManager.ConfigurazionePrenotazioneRitiro: a product
 * count, or a colli total when no count limit is set, plus a total volume. On each appearing,
 * LoadData calls AddProduct, which normally leaves one empty row on first load. The add, remove
 * and book commands change the rows and raise the computed properties by hand. IsBusy starts true
 * in the constructor and is cleared when loading ends, so booking is ignored until then.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using MvvmHelpers;
using IlRifiutologo.Data;
using System.Linq;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using IlRifiutologo.Net;
using Xamarin.Essentials;

namespace IlRifiutologo
{
    public class PrenotazioneRitiroViewModel : ViewModelBase
    {
        public ICommand AddProductCommand => GetCommand("AddProductCommand");

        public ICommand RemoveProductCommand => GetCommand("RemoveProductCommand");

        public ICommand PrenotaRitiroCommand => GetCommand("PrenotaRitiroCommand");

        public ICommand SelectTypeCommand => GetCommand("SelectTypeCommand");

        private ObservableRangeCollection<BindableProdottoRitiro> prodotti = new ObservableRangeCollection<BindableProdottoRitiro>();
        /// <summary>
        /// Replacing the whole collection raises the dependent properties here. Adding or removing
        /// items in place does not reach this setter, so AddProduct and RemoveProduct raise them
        /// themselves.
        /// </summary>
        public ObservableRangeCollection <BindableProdottoRitiro> Prodotti
        {
            get => prodotti;
            set
            {
                if (object.Equals(Prodotti, value))
                {
                    return;
                }

                prodotti = value;
                OnPropertyChanged(nameof(CanAddProduct));
                OnPropertyChanged(nameof(CanRemoveProduct));
                OnPropertyChanged(nameof(ProductsCountText));
                OnPropertyChanged(nameof(Prodotti));
            }
        }

        public ConfigurazionePrenotazioneRitiro ConfigurazionePrenotazioneRitiro => IlRifiutologo.Data.DataManager.ConfigurazionePrenotazioneRitiro;

        public bool CanAddProduct
        {
            get
            {
                // A positive LimiteProdotti makes the count rule apply and the colli rule be
                // skipped; otherwise the colli total is checked. For example, with LimiteProdotti
                // 3 and three rows this returns false. Because the colli test is strict, a total
                // equal to LimiteColli still allows adding.
                if (ConfigurazionePrenotazioneRitiro.LimiteProdotti > 0)
                {
                    if (Prodotti.Count >= ConfigurazionePrenotazioneRitiro.LimiteProdotti)
                    {
                        return false;
                    }
                }
                else if (Prodotti.Sum(x => x.SelectedProdotto.NumeroColli) > ConfigurazionePrenotazioneRitiro.LimiteColli)
                {
                    return false;
                }

                // The volume limit applies in every case; a total exactly at LimiteVolume still
                // counts as addable.
                return Prodotti.Sum(x => x.SelectedProdotto.Volume) <= ConfigurazionePrenotazioneRitiro.LimiteVolume;
            }
        }
        
        /// <summary>
        /// At least one row must remain, matching the guard at the start of RemoveProduct.
        /// </summary>
        public bool CanRemoveProduct => Prodotti.Count > 1;

        /// <summary>
        /// Refreshed through each row's OnSelectionChanged callback, because a new selection inside
        /// a row does not change this collection.
        /// </summary>
        public string ProductsCountText => $"Prodotti selezionati: {Prodotti.Count}, volume totale: {Prodotti.Sum(x => x.SelectedProdotto.Volume)} mc";

        public string Nominativo => DataManager.LoginUserInfo.Nominativo;

        public string TestoLimite => DataManager.ConfigurazionePrenotazioneRitiro.TestoLimiti;

        private string note;

        public string Note
        {
            get => note;
            set
            {
                if (string.Equals(note, value, StringComparison.Ordinal))
                {
                    return;
                }

                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public PrenotazioneRitiroViewModel(INavigation navigation) : base(navigation)
        {
            AddCommand(nameof(AddProductCommand), new Command(async () => await AddProduct()));
            // The parameter is unboxed as the row's 1-based Indice; RemoveProduct converts it to a
            // list position.
            AddCommand(nameof(RemoveProductCommand), new Command<object>(indice => RemoveProduct((int)indice)));
            AddCommand(nameof(PrenotaRitiroCommand), new Command(async () => await PrenotaRitiro()));
            // Set before the first load so that PrenotaRitiro returns early until LoadData clears
            // it.
            IsBusy = true;
        }

        /// <summary>
        /// An async void event override; LoadData catches and reports its own exceptions, so none
        /// escape here.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            await LoadData();
        }

        async Task LoadData()
        {
            IsBusy = true;

            try
            {
                // Runs on every appearing. If every existing row already has a selection and the
                // limits allow, another empty row is appended.
                await AddProduct();
            }
            catch (Exception ex)
            {
                App.Logger.Report(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task AddProduct()
        {
            // Adding stops silently while any row lacks a selection, so at most one unselected row
            // exists at a time.
            foreach (var product in Prodotti)
            {
                if (product.IdProdottoSelezionato == null)
                {
                    return;
                }
            }

            if (ConfigurazionePrenotazioneRitiro.LimiteProdotti > 0)
            {
                // An equal count blocks adding; the colli branch is used only when no product
                // limit is configured.
                if (Prodotti.Count == ConfigurazionePrenotazioneRitiro.LimiteProdotti)
                {
                    await App.DisplayAlert($"Ogni prenotazione può comprendere al massimo {ConfigurazionePrenotazioneRitiro.LimiteProdotti} prodotti", "", "OK");
                    return;
                }
            }
            else if (Prodotti.Sum(x => x.SelectedProdotto.NumeroColli) > ConfigurazionePrenotazioneRitiro.LimiteColli)
            {
                await App.DisplayAlert($"Ogni prenotazione può comprendere un numero di colli non superiore a {ConfigurazionePrenotazioneRitiro.LimiteColli}", "", "OK");
                return;
            }

            if (Prodotti.Sum(x => x.SelectedProdotto.Volume) > ConfigurazionePrenotazioneRitiro.LimiteVolume)
            {
                await App.DisplayAlert($"Ogni prenotazione può comprendere prodotti per un volume complessivo non superiore a {ConfigurazionePrenotazioneRitiro.LimiteVolume:d}", "", "OK");
                return;
            }

            // Indice is Count + 1, the row's 1-based position. MaxVolume is the volume still free:
            // with LimiteVolume 10 and rows of 3 and 4, the new row gets 3. The callback lets a
            // row's selection change refresh the summary text and CanAddProduct.
            Prodotti.Add(new BindableProdottoRitiro() { Indice = Prodotti.Count + 1, Prodotti= ConfigurazionePrenotazioneRitiro.Prodotti, MaxVolume = ConfigurazionePrenotazioneRitiro.LimiteVolume - Prodotti.Sum(x => x.SelectedProdotto.Volume), OnSelectionChanged = () => {
                OnPropertyChanged(nameof(ProductsCountText));
                OnPropertyChanged(nameof(CanAddProduct));
            } });
            OnPropertyChanged(nameof(CanAddProduct));
            OnPropertyChanged(nameof(CanRemoveProduct));
        }

        void RemoveProduct(int indice)
        {
            if (Prodotti.Count == 1)
            {
                return;
            }

            // Indice is 1-based, hence the minus one. Renumbering keeps each Indice equal to
            // position + 1: after removing row 2 of 1, 2, 3, the rows left become 1 and 2.
            Prodotti.RemoveAt(indice - 1);
            for(var index = 0; index < Prodotti.Count; index++)
            {
                Prodotti[index].Indice = index + 1;
            }
            OnPropertyChanged(nameof(CanAddProduct));
            OnPropertyChanged(nameof(CanRemoveProduct));
            OnPropertyChanged(nameof(ProductsCountText));
        }

        async Task PrenotaRitiro()
        {
            // Blocks repeated taps while a request is running and before the initial load
            // finishes.
            if (IsBusy)
            {
                return;
            }

            // Only the count and volume limits are rechecked before sending; the colli total is
            // not.
            if (ConfigurazionePrenotazioneRitiro.LimiteProdotti > 0 && Prodotti.Count > ConfigurazionePrenotazioneRitiro.LimiteProdotti)
            {
                await App.DisplayAlert($"Ogni prenotazione può comprendere al massimo {ConfigurazionePrenotazioneRitiro.LimiteProdotti} prodotti", "", "OK");
                return;
            }

            if (Prodotti.Sum(x => x.SelectedProdotto.Volume) > ConfigurazionePrenotazioneRitiro.LimiteVolume)
            {
                await App.DisplayAlert($"Ogni prenotazione può comprendere prodotti per un volume complessivo non superiore a {ConfigurazionePrenotazioneRitiro.LimiteVolume:d}", "", "OK");
                return;
            }

            // Every return from here on passes through the finally block, which clears IsBusy
            // again.
            IsBusy = true;

            try
            {
                foreach (var p in Prodotti)
                {
                    // A row without a selection stops the booking, and the alert names that row's
                    // Indice.
                    if (p.IdProdottoSelezionato == null)
                    {
                        await App.DisplayAlert($"Eseguire una selezione per il prodotto {p.Indice}", "", "OK");
                        return;
                    }
                }

                // The value returned here is passed as the last argument of the request.
                var idAnagrafica = await DataManager.CheckIsAlreadyLogged();

                // The call returns an error message; a null or empty string means success. Address
                // and contact data come from the stored Settings, and the products are sent as the
                // list of selected ids in row order.
                var error = await TorbetroServices.InviaPrenotazioneRitiroAsync(
                    Settings.OauthNomeCognome, 
                    Settings.OauthCodiceFiscale,
                    Settings.OauthTelefonoCellulare,
                    Settings.RitiroComune.Id,
                    Settings.RitiroIndirizzo.Id, 
                    Settings.RitiroCivico?.Id,
                    Settings.RitiroNumeroCivico,
                    0,
                    Prodotti.Select(x => x.IdProdottoSelezionato.Value).ToList(),
                    Note,
                    idAnagrafica);

                if (!string.IsNullOrEmpty(error))
                {
                    await App.DisplayAlert(error, "Errore", "OK");
                    App.Logger?.TrackEvent("richiesta_ritiro_ingombranti_errore", new Dictionary<string, string>()
                    {
                        {"nome", Settings.OauthNomeCognome },
                        {"comune", Settings.RitiroComune.Name },
                        {"indirizzo", Settings.RitiroIndirizzo.Indirizzo }
                    });
                    return;
                }

                App.Logger?.TrackEvent("richiesta_ritiro_ingombranti_ok", new Dictionary<string, string>()
                    {
                        {"nome", Settings.OauthNomeCognome },
                        {"comune", Settings.RitiroComune.Name },
                        {"indirizzo", Settings.RitiroIndirizzo.Indirizzo }
                    });

                // The summary page receives this view model's Prodotti collection. The
                // confirmation alert is shown after the navigation call completes.
                await Navigation.OpenPageSingleClickAsync(new RitiroRiepilogoOrdinePage(Prodotti), "PrenotaRitiro");
                await App.DisplayAlert("Richiesta inviata. La data dell’appuntamento ti sarà notificata a breve.", "", "OK");
            }
            catch (Exception ex)
            {
                // Any exception, whether from sending or from navigating, is reported, shown as a
                // generic error and tracked with the same event as a rejected request.
                App.Logger.Report(ex);
                await App.DisplayAlert($"Impossibile inviare la prenotazione", "Errore", "OK");
                App.Logger?.TrackEvent("richiesta_ritiro_ingombranti_errore", new Dictionary<string, string>()
                {
                    {"nome", Settings.OauthNomeCognome },
                    {"comune", Settings.RitiroComune.Name },
                    {"indirizzo", Settings.RitiroIndirizzo.Indirizzo }
                });
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
