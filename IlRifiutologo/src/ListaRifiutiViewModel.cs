/*
 * Backs the waste-search list. It filters the user's products by a search string, sets each
 * product's display name, and exposes the result as Rifiuti together with empty-state text.
 * Commands are built lazily on first read and lead to FilterList, barcode scanning, opening a
 * product's detail page, or sending the unmatched search text as a new-item report. The
 * constructor hooks the data manager's update event, so every data refresh clears the search and
 * reloads the full list. Failures are passed to the logger and shown as an alert rather than
 * rethrown.
 */
namespace IlRifiutologo
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using IlRifiutologo.Net;

    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ListaRifiutiViewModel : ViewModelBase
    {
        private ObservableCollection<Prodotto> _rifiuti = new ObservableCollection<Prodotto>();

        private string _searchText;

        #region commands
        private ICommand _selectItemCommand;

        private ICommand _scanBarcodeCommand;

        private ICommand _searchMonnezzCommand;
        private ICommand _sendNewMonnezzCommand;
        #endregion

        #region Public Properties
        public ICommand SelectItemCommand
        {
            get
            {
                // Created on first read and cached, so repeated binding reads get the same
                // instance. The parameter is cast to Prodotto, and GoToDetail ignores null.
                return this._selectItemCommand ?? (this._selectItemCommand = new Command(async prodotto =>
                {
                    await this.GoToDetail((Prodotto)prodotto);
                }));
            }
        }

        public ICommand ScanBarcodeCommand
        {
            get
            {
                return this._scanBarcodeCommand ?? (this._scanBarcodeCommand = new Command(async () =>
                {
                    await this.ScanBarcode();
                }));
            }
        }

        public ICommand SearchMonnezzCommand
        {
            get
            {
                // Expects the search text as the command parameter. Null or empty reloads the
                // full, unfiltered list.
                return this._searchMonnezzCommand ?? (this._searchMonnezzCommand = new Command(async filter =>
                   {
                       await this.FilterList((string)filter);
                   }));
            }
        }

        public ICommand SendNewMonnezzCommand
        {
            get
            {
                return _sendNewMonnezzCommand ?? (this._sendNewMonnezzCommand = new Command(async () =>
                {
                    await SendNewMonnezz();
                }));
            }
        }

        public ObservableCollection<Prodotto> Rifiuti
        {
            get
            {
                return this._rifiuti;
            }

            set
            {
                if (object.Equals(this.Rifiuti, value))
                {
                    return;
                }

                this._rifiuti = value;
                // ThereArentElements is derived from Rifiuti, so it is notified whenever the
                // collection instance is replaced.
                this.OnPropertyChanged(nameof(ThereArentElements));
                this.OnPropertyChanged(nameof(Rifiuti));
            }
        }

        public string SearchText
        {
            get => this._searchText;

            set
            {
                if (string.Equals(this._searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._searchText = value;
                // NoElementsText quotes the search text, so it has to be refreshed with it.
                OnPropertyChanged(nameof(NoElementsText));
                this.OnPropertyChanged(nameof(SearchText));
            }
        }

        public bool ThereArentElements => !Rifiuti.Any();

        public string NoElementsText => $"Il rifiuto \"{this.SearchText}\" non è stato trovato. Vuoi segnalarlo ad Torbetro?";

        #endregion

        public ListaRifiutiViewModel(INavigation navigation) : base(navigation)
        {
            // The data argument is ignored and the list is rebuilt from DataManager.UserData;
            // BeginInvokeOnMainThread makes the bound properties change on the UI thread.
            Data.DataManager.OnDataUpdated += (data) => Device.BeginInvokeOnMainThread(async () =>
            {
                SearchText = string.Empty;
                await FilterList();
            });
        }

        #region Public Methods
        public async Task FilterList(string filter = null)
        {
            try
            {
                // Case-insensitive substring match on Keywords or Nome. For example, filter "vas"
                // matches a product with Nome "Vetro" and Keywords "bottiglia,vasetto". A null or
                // empty filter takes all products.
                var prodotti = string.IsNullOrEmpty(filter) ? Data.DataManager.UserData.Prodotti : Data.DataManager.UserData.Prodotti.Where(x => (!string.IsNullOrEmpty(x.Keywords) && x.Keywords.IndexOf(filter, StringComparison.OrdinalIgnoreCase) > -1) ||
                        (!string.IsNullOrEmpty(x.Nome) && x.Nome.IndexOf(filter, StringComparison.OrdinalIgnoreCase) > -1));

                if (!string.IsNullOrEmpty(filter))
                {
                    // The Where query is deferred, so it is evaluated here and again when the
                    // ObservableCollection is built; both passes yield the same Prodotto objects,
                    // so the names set here are kept.
                    foreach (var prodotto in prodotti)
                    {
                        if (prodotto.Nome.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            // When only the keywords matched, the first comma-separated keyword
                            // containing the filter is shown, with the real name in brackets. With
                            // Keywords "bottiglia,vasetto" and filter "vas", "vasetto" passes
                            // through StringUtility.CapitalizeFirstLetter and then gets " [Vetro]"
                            // appended.
                            var subMatchedKeyword = prodotto.Keywords.Split(',').FirstOrDefault(x => x.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) > -1);
                            if (subMatchedKeyword != null)
                            {
                                prodotto.NomeVisualizzato = $"{StringUtility.CapitalizeFirstLetter(subMatchedKeyword)} [{prodotto.Nome}]";
                            }
                            else
                            {
                                // Reached when the whole Keywords string matched across a comma
                                // but no single keyword does. For example, filter "a,v" matches
                                // "bottiglia,vasetto" but neither "bottiglia" nor "vasetto".
                                prodotto.NomeVisualizzato = prodotto.Nome;
                            }
                        }
                        else
                        {
                            prodotto.NomeVisualizzato = prodotto.Nome;
                        }
                    }
                }
                else
                {
                    // The products come straight from UserData, so names set by an earlier
                    // filtered search must be reset here.
                    foreach (var prodotto in prodotti)
                    {
                        prodotto.NomeVisualizzato = prodotto.Nome;
                    }
                }

                this.Rifiuti = new ObservableCollection<Prodotto>(prodotti);
                // The Rifiuti setter does not notify NoElementsText, so it is raised here along
                // with the empty-state flag.
                this.OnPropertyChanged(nameof(ThereArentElements));
                this.OnPropertyChanged(nameof(NoElementsText));
            }

            catch (Exception ex)
            {
                App.Logger?.Report(ex, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }
        #endregion

        #region Private Methods
        private async Task ScanBarcode()
        {
            await Navigation.OpenPageSingleClickAsync(new BarcodeScannerPage(), nameof(ScanBarcode));
        }

        private async Task GoToDetail(Prodotto product)
        {
            if (product != null)
            {
                try
                {
                    await Navigation.OpenPageSingleClickAsync(
                        new SchedaProdottoPage(product),
                        nameof(GoToDetail));
                }
                catch (Exception ex)
                {
                    // Adds the product name to the reported configuration, so the log shows which
                    // product page failed to open.
                    var config = this.Settings.GetConfigData();
                    config.Add("productName", product.Nome);
                    App.Logger?.Report(ex, config);

                    await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
                }
            }
        }
        private async Task SendNewMonnezz()
        {
            try
            {
                // This check runs before IsBusy is set. If it throws, the catch reports the
                // failure and finally still clears IsBusy.
                await App.CheckConnection();

                this.IsBusy = true;
                // Sends the current search text, the same text the empty-state message quotes,
                // together with the device platform name.
                await TorbetroServices.SendDescriptionNewArticle(this.SearchText, DeviceInfo.Platform.ToString());

                await App.DisplayAlert("Segnalazione inviata con successo", "", "OK");

                // After a successful send, the search is cleared and the full list reloaded, which
                // leaves the empty state.
                SearchText = string.Empty;
                await FilterList();
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion
    }
}
