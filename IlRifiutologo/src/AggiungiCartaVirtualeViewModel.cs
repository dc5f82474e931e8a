/*
 * Backs a page where the user registers a card, either a virtual card activated through a remote
 * service or a physical card saved in a local settings list. The chosen kind is held in
 * _tipoCarta, but the IsCartaVirtuale and IsCartaFisica getters also depend on which kinds are
 * visible for the platform and the user data, so the effective choice can differ from the field.
 * AttivaCarta validates the fields, then calls the activation service or adds or updates the
 * stored list, clears the inputs and invokes OnClose with true. ScanBarcode opens a scanner page
 * after a camera permission check and writes the result into the field named by the command
 * parameter.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IlRifiutologo.Data;

namespace IlRifiutologo
{
    public class AggiungiCartaVirtualeViewModel : ViewModelBase
    {
        private string _numeroCarta;
        private string _codiceFiscale;
        private string _descrizioneCarta;
        /// <summary>
        /// Requested card kind, starting as virtual. It is only a preference: IsCartaFisica can
        /// still be true while this says Virtuale, when virtual cards are hidden.
        /// </summary>
        protected TipoCarta _tipoCarta = TipoCarta.Virtuale; //default

        public AggiungiCartaVirtualeViewModel(INavigation navigation) : base(navigation)
        {
            // SelectTypeCommand expects "Virtuale" or "Fisica"; ScanBarcodeCommand expects
            // "codiceCarta" or "codiceFiscale" as the key of the field to fill.
            AddCommand(nameof(SelectTypeCommand), new Command<string>(type => { SelectType(type); }));
            AddCommand(nameof(AttivaCartaCommand), new Command(async () => { await AttivaCarta(); }));
            AddCommand(nameof(ScanBarcodeCommand), new Command<string>(async chiave => { await ScanBarcode(chiave); }));
        }

        /// <summary>
        /// Switches the selected kind. Setting a flag to false never touches _tipoCarta, so
        /// selecting "Fisica" while virtual is active leaves the field alone on the first
        /// assignment and sets it to Fisica on the second. Any other string changes no getter
        /// result, only raising notifications.
        /// </summary>
        private void SelectType(string type)
        {
            // Re-selecting the kind already shown does nothing, avoiding a round of change
            // notifications.
            if ((this.IsCartaVirtuale && type == "Virtuale") || (this.IsCartaFisica && type == "Fisica"))
                return;

            this.IsCartaVirtuale = (type == "Virtuale");
            this.IsCartaFisica = (type == "Fisica");
            this.OnPropertyChanged(nameof(this.IsCartaVirtuale));
            this.OnPropertyChanged(nameof(this.IsCartaFisica));
        }

        private async Task AttivaCarta()
        {
            // Checks run in order and the first failure shows an alert and stops. For example
            // "8812345678901" (13 characters) with virtual selected passes the prefix check and
            // fails on length. If neither kind is selected, both prefix checks are skipped.
            if (string.IsNullOrWhiteSpace(this.NumeroCarta))
            {
                await App.DisplayAlert("Inserire il numero carta", "Attenzione");
                return;
            }
            if (this.IsCartaVirtuale && !this.NumeroCarta.StartsWith("88"))
            {
                await App.DisplayAlert("Il numero carta inserito non ha il formato corretto. Il codice carta virtuale inizia sempre con 88", "Attenzione");
                return;
            }
            if (this.IsCartaFisica && !this.NumeroCarta.StartsWith("04"))
            {
                await App.DisplayAlert("Il numero carta inserito non ha il formato corretto. Il codice carta fisica inizia sempre con 04", "Attenzione");
                return;
            }
            if (this.NumeroCarta.Length != 14)
            {
                await App.DisplayAlert("Il numero carta inserito non ha il formato corretto. Il codice carta è composto da 14 caratteri", "Attenzione");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.CodiceFiscale))
            {
                await App.DisplayAlert("Inserire il Codice Fiscale collegato con la carta", "Attenzione");
                return;
            }
            // A blank description is filled from the number, e.g. "Carta virtuale 88123456789012".
            // With neither kind selected it stays blank.
            if (string.IsNullOrWhiteSpace(this.DescrizioneCarta))
            {
                if (this.IsCartaVirtuale)
                    this.DescrizioneCarta = $"Carta virtuale {this.NumeroCarta}";
                else if (this.IsCartaFisica)
                    this.DescrizioneCarta = "Carta fisica " + this.NumeroCarta;
            }
            try
            {
                // Any exception from the connection check or the service call lands in the catch
                // block below, which keeps the fields filled.
                if (this.IsCartaVirtuale)
                {
                    //Check connection
                    await App.CheckConnection();

                    // The activation request carries the application id together with the number,
                    // tax code and description.
                    ActivateCardResponse response = await Net.TorbetroServices.ActivateNfcVirtualCard(App.ApplicationId, this.NumeroCarta, this.CodiceFiscale, this.DescrizioneCarta);
                    // On success the only extra step is an informative alert on iOS, shown when
                    // its text from user data is not empty. On failure the server message is shown
                    // and the method returns before the fields are cleared, so the user can
                    // correct them.
                    if (response.Success)
                    {
                        //Show (iOS only) popup informazioni cassonetti Smartcity
                        if (Device.RuntimePlatform == Device.iOS && DataManager.UserData.TestoPopupInformativoCassonettiSmartyCompatibiliIOS != "")
                        {
                            await App.DisplayAlert(DataManager.UserData.TestoPopupInformativoCassonettiSmartyCompatibiliIOS);
                        }
                    }
                    else
                    {
                        await App.DisplayAlert(response.Message, "Errore");
                        return;
                    }
                }
                else if (this.IsCartaFisica)
                {
                    //Aggiungo il numero carta e altri dati nella lista delle carte fisiche
                    IList<VirtualCard> listaCarte = Settings.Current.ListaCarteSmeraldoFisiche;
                    // Duplicates are found by exact, case-sensitive comparison of the card number.
                    var cartaEsistente = listaCarte.Where(x => x.NumeroCarta == this.NumeroCarta).FirstOrDefault();
                    if (cartaEsistente == null)
                    {
                        listaCarte.Add(new VirtualCard()
                        {
                            NumeroCarta = this.NumeroCarta,
                            CodiceFiscale = this.CodiceFiscale,
                            Descrizione = this.DescrizioneCarta,
                            Tipo = TipoCarta.Fisica
                        });
                        // The list is assigned back to Settings.Current after the addition so the
                        // setting receives the updated list.
                        Settings.Current.ListaCarteSmeraldoFisiche = listaCarte;

                        await App.DisplayAlert($"Carta fisica {this.NumeroCarta} inserita.", "Inserimento riuscito");
                    }
                    else
                    {
                        var result = await App.DisplayQuestion($"La carta {this.NumeroCarta} risulta già presente su questo dispositivo. Vuoi aggiornare il codice fiscale e la descrizione con quelli inseriti?", "Attenzione", "Sì", "No");
                        // Answering "No" returns with the fields still filled and the page still
                        // open.
                        if (!result)
                            return;

                        // Every entry with this number is updated, not only the first match found
                        // above.
                        foreach (var carta in listaCarte)
                        {
                            if (carta.NumeroCarta == this.NumeroCarta)
                            {
                                carta.CodiceFiscale = this.CodiceFiscale;
                                carta.Descrizione = this.DescrizioneCarta;
                            }
                        }
                        // Written back to the setting just as after an insertion.
                        Settings.Current.ListaCarteSmeraldoFisiche = listaCarte;

                        await App.DisplayAlert($"Carta fisica {this.NumeroCarta} aggiornata.", "Aggiornamento riuscito");
                    }
                }

                //Chiudo pagina precedente e aggiorno le liste
                this.NumeroCarta = string.Empty;
                this.CodiceFiscale = string.Empty;
                this.DescrizioneCarta = string.Empty;
                OnClose?.Invoke(true);
            }
            catch (Exception ex)
            {
                // The error is reported with the current configuration data; the logger may be
                // null, in which case only the alert appears.
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
            }
        }

        /// <summary>
        /// The key decides which field receives the scanned code.
        /// </summary>
        private async Task ScanBarcode(string chiave)
        {
            try
            {
                await PermissionUtility.InvokeWithPermissionsCheck<Permissions.Camera>(async () => {

                    var page = new ScannerPage();
                    // A null barcode leaves the fields untouched and does not pop the page.
                    // Unknown keys still pop it without filling anything.
                    page.OnClose += async (string barcode) =>
                    {
                        if (barcode != null)
                        {
                            switch (chiave)
                            {
                                case "codiceCarta":
                                    this.NumeroCarta = barcode;
                                    break;
                                case "codiceFiscale":
                                    this.CodiceFiscale = barcode;
                                    break;
                                default:
                                    break;
                            }
                            await this.Navigation.PopAsync();
                        }
                    };
                    await this.Navigation.OpenPageSingleClickAsync(page, "ScanBarcode");

                }, async () =>
                {
                    await App.DisplayAlert("Per utilizzare la funzionalità di lettura barcode è necessario attivare il permesso per utilizzare la fotocamera", "");
                    return;
                });
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore");
            }
        }

        #region Commands
        public ICommand SelectTypeCommand => GetCommand(nameof(SelectTypeCommand));
        public ICommand AttivaCartaCommand => GetCommand(nameof(AttivaCartaCommand));
        public ICommand ScanBarcodeCommand => GetCommand(nameof(ScanBarcodeCommand));
        #endregion


        #region Properties
        /// <summary>
        /// Like the other text setters, an ordinal-equal value is ignored and raises no
        /// notification.
        /// </summary>
        public string NumeroCarta
        {
            get
            {
                return _numeroCarta;
            }
            set
            {
                if (string.Equals(_numeroCarta, value, StringComparison.Ordinal))
                    return;

                _numeroCarta = value;
                OnPropertyChanged(nameof(NumeroCarta));
            }
        }

        /// <summary>
        /// Falls back to the virtual activation text whenever physical is not selected, including
        /// when neither kind is selected.
        /// </summary>
        public string NumeroCartaPlaceholder
        {
            get
            {
                if (this.IsCartaFisica)
                    return "Numero carta (04...)";
                else
                    return "Codice attivazione (88...)";
            }
        }

        public string CodiceFiscale
        {
            get
            {
                return _codiceFiscale;
            }
            set
            {
                if (string.Equals(_codiceFiscale, value, StringComparison.Ordinal))
                    return;

                _codiceFiscale = value;
                OnPropertyChanged(nameof(CodiceFiscale));
            }
        }

        public string CodiceFiscalePlaceholder
        {
            get
            {
                return "Codice Fiscale";
            }
        }
        public string DescrizioneCarta
        {
            get
            {
                return _descrizioneCarta;
            }
            set
            {
                if (string.Equals(_descrizioneCarta, value, StringComparison.Ordinal))
                    return;

                _descrizioneCarta = value;
                OnPropertyChanged(nameof(DescrizioneCarta));
            }
        }

        /// <summary>
        /// Mirrors IsCartaFisica; the IsCartaVirtuale and IsCartaFisica setters raise its
        /// notification.
        /// </summary>
        public bool ShowNotaCartaFisica
        {
            get
            {
                if (this.IsCartaFisica)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Unselected cards use the grey image variant; selection is the computed flag, not
        /// _tipoCarta.
        /// </summary>
        public string CardVirtualeImage
        {
            get
            {
                return this.IsCartaVirtuale ? "tessera_virtuale" : "tessera_virtuale_grigia";
            }
        }

        public string CardFisicaImage
        {
            get
            {
                return this.IsCartaFisica ? "tessera_fisica" : "tessera_fisica_grigia";
            }
        }

        /// <summary>
        /// Green for the selected card, grey-blue otherwise.
        /// </summary>
        public Color CardVirtualeTextColor
        {
            get
            {
                return Color.FromHex(this.IsCartaVirtuale ? "#67a720" : "#b2c0cc");
            }
        }

        public Color CardFisicaTextColor
        {
            get
            {
                return Color.FromHex(this.IsCartaFisica ? "#67a720" : "#b2c0cc");
            }
        }

        /// <summary>
        /// Android always shows virtual cards; iOS only when user data reports compatible bins; any
        /// other platform never does.
        /// </summary>
        public bool VisualizzaCartaVirtuale
        {
            get
            {
                return Device.RuntimePlatform == Device.Android || (Device.RuntimePlatform == Device.iOS && DataManager.UserData.HasCassonettiSmartyCompatibiliIOS);
            }
        }

        /// <summary>
        /// Physical cards are hidden when the user data flag IsTcp is set.
        /// </summary>
        public bool VisualizzaCartaFisica
        {
            get
            {
                return !DataManager.UserData.IsTcp;
            }
        }

        /// <summary>
        /// False only when both kinds are hidden, letting the page show that no card can be added.
        /// </summary>
        public bool CanIAddCard
        {
            get 
            {
                return (this.VisualizzaCartaVirtuale || this.VisualizzaCartaFisica); 
            }
        }
        public bool NotCanIAddCard { get { return !this.CanIAddCard; } }

        /// <summary>
        /// Selected only when virtual cards are visible and the stored kind is Virtuale.
        /// </summary>
        public bool IsCartaVirtuale
        {
            get
            {
                return (this.VisualizzaCartaVirtuale && _tipoCarta == TipoCarta.Virtuale);
            }
            set
            {
                if (this.IsCartaVirtuale == value)
                    return;

                // Setting false leaves _tipoCarta as it is; deselection happens by selecting the
                // other kind.
                if (value)
                {
                    _tipoCarta = TipoCarta.Virtuale;
                }
                // All computed properties depending on the selection are notified here, since none
                // of them stores its own value.
                this.OnPropertyChanged(nameof(this.ShowNotaCartaFisica));
                this.OnPropertyChanged(nameof(this.NumeroCartaPlaceholder));
                this.OnPropertyChanged(nameof(this.CardVirtualeImage));
                this.OnPropertyChanged(nameof(this.CardFisicaImage));
                this.OnPropertyChanged(nameof(this.CardVirtualeTextColor));
                this.OnPropertyChanged(nameof(this.CardFisicaTextColor));
                this.OnPropertyChanged(nameof(this.IsCartaVirtuale));
            }
        }

        public bool IsCartaFisica
        {
            get
            {
                // Physical counts as selected when visible and either virtual is hidden or the
                // stored kind is Fisica. For example on iOS without compatible bins and with IsTcp
                // false, virtual is hidden, so this returns true despite the default Virtuale.
                return (this.VisualizzaCartaFisica && ((!this.VisualizzaCartaVirtuale) || _tipoCarta == TipoCarta.Fisica));
            }
            set
            {
                if (this.IsCartaFisica == value)
                    return;

                // As with the virtual setter, false never changes _tipoCarta.
                if (value)
                {
                    _tipoCarta = TipoCarta.Fisica;
                }
                this.OnPropertyChanged(nameof(this.ShowNotaCartaFisica));
                this.OnPropertyChanged(nameof(this.NumeroCartaPlaceholder));
                this.OnPropertyChanged(nameof(this.CardVirtualeImage));
                this.OnPropertyChanged(nameof(this.CardFisicaImage));
                this.OnPropertyChanged(nameof(this.CardVirtualeTextColor));
                this.OnPropertyChanged(nameof(this.CardFisicaTextColor));
                this.OnPropertyChanged(nameof(this.IsCartaFisica));
            }
        }
        #endregion
    }
}
