/*
 * Looks up a product by barcode, which is either typed into BarcodeNumber or read by a ScannerPage
 * opened after the camera permission check. Both paths end in ManageBarcode. It checks the length,
 * left-pads the code to 14 digits, asks the server for the product along with the user's
 * municipality, address and device data, and opens the product sheet. An unknown product, or one
 * without parts, leads to a question offering a report page. Server barcode errors are handled by
 * their type, and any other exception is logged and shown as a generic alert. OpenGuide shows the
 * barcode tutorial.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class BarcodeScannerViewModel : ViewModelBase
    {
        /// <summary>
        /// Commands are created on first read and cached in these fields rather than in the base
        /// class Commands dictionary.
        /// </summary>
        ICommand _scanBarcodeCommand;
        ICommand _searchBarcodeCommand;
        ICommand _openGuideCommand;
        string barcodeNumber;

        public ICommand OpenGuideCommand => this._openGuideCommand ?? (this._openGuideCommand = new Command(async () => await this.OpenGuide()));
        public ICommand ScanBarcodeCommand => this._scanBarcodeCommand ?? (this._scanBarcodeCommand = new Command(async () => await this.ScanBarcode()));
        public ICommand SearchBarcodeCommand => this._searchBarcodeCommand ?? (this._searchBarcodeCommand = new Command(async () => await this.ManageBarcode(this.BarcodeNumber)));

        public string BarcodeNumber
        {
            get => this.barcodeNumber;
            set
            {
                if (string.Equals(this.barcodeNumber, value, StringComparison.Ordinal))
                    return;
                this.barcodeNumber = value;
                this.OnPropertyChanged();
            }
        }

        public BarcodeScannerViewModel(INavigation navigation) : base(navigation)
        {
        }

        private async Task ScanBarcode()
        {
            try
            {
                // The first callback runs when camera permission is available, and the second when
                // it is not.
                await PermissionUtility.InvokeWithPermissionsCheck<Permissions.Camera>(
                    async () =>
                    {
                        var page = new ScannerPage();
                        // ScannerPage passes the code it read, or null when closed without one.
                        // The scanner is popped before the lookup, so the product page opens over
                        // the previous screen.
                        page.OnClose += async (barcode) =>
                        {
                            await Navigation.PopAsync();

                            if (barcode != null)
                                await ManageBarcode(barcode);
                        };
                        await Navigation.OpenPageSingleClickAsync(page, nameof(ScanBarcode));
                    },
                    async () =>
                    {
                        await App.DisplayAlert("Per utilizzare la funzionalità di lettura barcode è necessario attivare il permesso per utilizzare la fotocamera", "", "OK");
                    });
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }

        private async Task ManageBarcode(string barcode)
        {
            // IsBusy is set without any early return, so overlapping calls are not blocked here.
            this.IsBusy = true;
            try
            {
                await App.CheckConnection();
                // Accepts only lengths 8, 12, 13 and 14, the EAN-8, UPC-A, EAN-13 and GTIN-14
                // sizes. A null or empty value gets the same alert.
                if (string.IsNullOrEmpty(barcode) || (barcode.Length != 8 && barcode.Length != 12 && barcode.Length != 13 && barcode.Length != 14))
                {
                    await App.DisplayAlert("Il codice a barre rilevato non è un codice prodotto", "", "OK");
                    return;
                }

                // Pads with leading zeros to the 14-digit form sent to the server. For example,
                // the 8-digit 12345670 becomes 00000012345670.
                if (barcode.Length < 14)
                    barcode = barcode.PadLeft(14, '0');

                // Requires DataManager.UserData.Comune and Settings.IndirizzoSelezionato to be
                // set, while the civic number is optional. The boolean marks a business user, and
                // App.ApplicationId is passed in both of the last two arguments.
                var product = await TorbetroServices.GetProduct(
                    barcode,
                    DataManager.UserData.Comune.Id,
                    Settings.IndirizzoSelezionato.Id,
                    this.Settings.NumeroCivicoSelezionato?.Id,
                    IlRifiutologo.Settings.Current.TipoUtenza == TipoUtenza.Azienda,
                    DeviceInfo.Platform.ToString(),
                    DeviceInfo.VersionString,
                    App.ApplicationId,
                    App.ApplicationId);

                // A null product and a NotFound BarcodeErrorException lead to the same question
                // and report page.
                if (product == null)
                {
                    var response = await App.DisplayQuestion(
                        "Il prodotto relativo al barcode scansionato non è ancora censito nella nostra banca dati, vuoi segnalarlo ai nostri operatori?",
                        string.Empty,
                        "Segnala",
                        "Annulla");

                    if (response)
                        await ReportMissingProduct(barcode);

                    return;
                }

                // The product exists but has no parts. The report page then also receives its
                // description.
                if (!product.Parts.Any())
                {
                    var response = await App.DisplayQuestion(
                        "Il prodotto relativo al barcode scansionato non contiene ancora un dettaglio dei materiali che lo compongono, vuoi segnalarlo ai nostri operatori?",
                        string.Empty,
                        "Segnala",
                        "Annulla");

                    if (response)
                        await ReportMissingProductParts(barcode, product.Descrizione);

                    return;
                }

                // An inner try, so that failures while building or opening the product page are
                // reported with the product name and barcode added to the config data.
                try
                {
                    var page = new SchedaProdottoBarcodePage(product);
                    await Navigation.OpenPageSingleClickAsync(page, nameof(ManageBarcode));
                }
                catch (Exception ex)
                {
                    var info = this.Settings.GetConfigData();
                    info.Add("productName", product.Nome);
                    info.Add("barcode", barcode);
                    App.Logger?.Report(ex, info);
                    await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
                }
            }
            catch (BarcodeErrorException exception)
            {
                // Any other BarcodeErrorType value passes through the switch with no message.
                switch (exception.BarcodeErrorType)
                {
                    case BarcodeErrorType.NotFound:
                        var response = await App.DisplayQuestion(
                            "Il prodotto relativo al barcode scansionato non è ancora censito nella nostra banca dati, vuoi segnalarlo ai nostri operatori?",
                            string.Empty,
                            "Segnala",
                            "Annulla");

                        if (response)
                            await ReportMissingProduct(barcode);
                        break;
                    case BarcodeErrorType.InvalidProduct:
                        await App.DisplayAlert(
                            "Alcuni materiali (es. libri, giornali, prodotti da banco) non possono essere riconosciuti dal codice a barre, prova a cercarli col nome",
                            "",
                            "OK");
                        break;
                }
            }
            catch (Exception exception)
            {
                App.Logger?.Report(exception, this.Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ReportMissingProduct(string barcode)
        {
            var page = new SchedaProdottoNonTrovatoPage(barcode);
            await Navigation.OpenPageSingleClickAsync(page, nameof(ReportMissingProduct));
        }

        private async Task ReportMissingProductParts(string barcode, string descrizione)
        {
            var page = new SchedaProdottoErratoPage(barcode, descrizione);
            await Navigation.OpenPageSingleClickAsync(page, nameof(ReportMissingProductParts));
        }

        private async Task OpenGuide()
        {
            var page = new TutorialPage(TutorialType.Barcode);
            // The tutorial is closed by popping it off this view model's navigation stack.
            page.OnClose += async () => { await Navigation.PopAsync(); };
            await Navigation.OpenPageSingleClickAsync(page, nameof(OpenGuide));
        }
    }
}
