/*
 * Holds one card as a bindable view model that raises change notifications and switches between a
 * read view and an edit view. ModificaCarta enters edit mode and publishes this instance on the
 * NFC dashboard page, and SalvaCarta then saves the edit and leaves edit mode. Virtual cards are
 * sent to a remote activation call after a connection check. Physical cards only get their
 * description updated in the locally stored list. IsDefault and IsNotDefault come from comparing
 * NumeroCarta with the default card number in settings.
 */
namespace IlRifiutologo
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    /// <summary>
    /// model to manage the virtual card
    /// </summary>
    public class VirtualCard : MvvmHelpers.ObservableObject
    {
        /// <summary>
        /// command to edit the card
        /// </summary>
        ICommand _modificaCartaCommand;

        /// <summary>
        /// command to modify the card
        /// </summary>
        public ICommand ModificaCartaCommand =>
          _modificaCartaCommand ?? (_modificaCartaCommand = new Xamarin.Forms.Command(() => ModificaCarta()));

        /// <summary>
        /// Created on first read and reused afterwards. The async lambda lets the command return
        /// before SalvaCarta finishes, so errors have to be handled inside SalvaCarta.
        /// </summary>
        ICommand _salvaCartaCommand;
        public ICommand SalvaCartaCommand => _salvaCartaCommand ?? (_salvaCartaCommand = new Command(async () => await SalvaCarta()));

        int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        string _numeroCarta;
        public string NumeroCarta
        {
            get { return _numeroCarta; }
            set
            {
                // An ordinal comparison means only an exact character change raises notifications,
                // and null compared with null counts as unchanged.
                if (string.Equals(_numeroCarta, value, StringComparison.Ordinal))
                {
                    return;
                }

                _numeroCarta = value;
                // IsDefault and IsNotDefault are computed from NumeroCarta, so they are notified
                // here too; otherwise bound views would keep the old default state.
                OnPropertyChanged(nameof(IsDefault));
                OnPropertyChanged(nameof(IsNotDefault));
                OnPropertyChanged(nameof(NumeroCarta));
            }
        }

        string _codiceFiscale;
        public string CodiceFiscale
        {
            get { return _codiceFiscale; }
            set
            {
                if (string.Equals(_codiceFiscale, value, StringComparison.Ordinal))
                {
                    return;
                }

                _codiceFiscale = value;
                OnPropertyChanged(nameof(CodiceFiscale));
            }
        }

        string _descrizione;
        public string Descrizione
        {
            get { return _descrizione; }
            set
            {
                if (string.Equals(_descrizione, value, StringComparison.Ordinal))
                {
                    return;
                }

                _descrizione = value;
                OnPropertyChanged(nameof(Descrizione));
            }
        }

        int _stato;
        public int Stato
        {
            get { return _stato; }
            set
            {
                if (_stato == value)
                {
                    return;
                }

                _stato = value;
                OnPropertyChanged(nameof(Stato));
            }
        }

        /// <summary>
        /// Starts as true, so a new card has this flag on until it is set otherwise.
        /// </summary>
        bool _mostraListaConferimenti = true;
        public bool MostraListaConferimenti
        {
            get
            {
                return _mostraListaConferimenti;
            }

            set
            {
                if (_mostraListaConferimenti == value)
                {
                    return;
                }

                _mostraListaConferimenti = value;
                OnPropertyChanged(nameof(MostraListaConferimenti));
            }
        }

        public bool IsDefault
        {
            get
            {
                // Uses plain string equality, so a null NumeroCarta matches only a null default
                // number.
                return this.NumeroCarta == Settings.Current.DefaultCardNumber;
            }
        }

        public bool IsNotDefault => !this.IsDefault;

        bool _isEditView = false;
        public bool IsEditView
        {
            get { return _isEditView; }
            set
            {
                if (_isEditView == value)
                {
                    return;
                }

                _isEditView = value;
                // IsNotEditView is computed, so it is notified together with IsEditView.
                OnPropertyChanged(nameof(IsNotEditView));
                OnPropertyChanged(nameof(IsEditView));
            }
        }

        public bool IsNotEditView => !this.IsEditView;

        /// <summary>
        /// New instances default to Virtuale, so SalvaCarta takes the remote activation path unless
        /// Tipo is changed.
        /// </summary>
        TipoCarta _tipo = TipoCarta.Virtuale;
        public TipoCarta Tipo
        {
            get { return _tipo; }
            set
            {
                if (_tipo == value)
                {
                    return;
                }

                _tipo = value;
                OnPropertyChanged(nameof(Tipo));
            }
        }

        /// <summary>
        /// edit the actual virtual card
        /// </summary>
        public void ModificaCarta()
        {
            this.IsEditView = true;
            // Shares this instance through a static field on the dashboard page, where it stays
            // until something overwrites it.
            DashboardCassonettoNfcPage.LastClickedCard = this;
        }

        /// <summary>
        /// Salva the card data
        /// </summary>
        /// <returns>The oparation task</returns>
        public async Task SalvaCarta()
        {
            try
            {
                if (this.Tipo == TipoCarta.Virtuale)
                {
                    // Any exception from the connection check or the service call reaches the
                    // catch below, which logs it and shows a generic network alert.
                    await App.CheckConnection();

                    var response = await Net.TorbetroServices.ActivateNfcVirtualCard(App.ApplicationId, NumeroCarta, CodiceFiscale, Descrizione);

                    // On a failed response the method shows an alert and returns. The finally
                    // block still clears edit mode, so the edit view closes even though the card
                    // was not added.
                    if (!response.Success)
                    {
                        await App.DisplayAlert($"Si è verificato un errore imprevisto, carta virtuale {NumeroCarta} non aggiunta.", "Errore", "OK");
                        return;
                    }
                }
                else if (this.Tipo == TipoCarta.Fisica)
                {
                    // Physical cards never touch the network. The lookup matches on the exact card
                    // number, and a missing card stops the save with an alert.
                    var cards = Settings.Current.ListaCarteSmeraldoFisiche;
                    var storedCard = cards.Where(x => x.NumeroCarta == this.NumeroCarta).FirstOrDefault();

                    if (storedCard == null)
                    {
                        await App.DisplayAlert($"Si è verificato un errore imprevisto, carta virtuale {NumeroCarta} non trovata.", "Errore", "OK");
                        return;
                    }

                    // Every stored entry with this number gets the new description, so duplicate
                    // entries are all updated.
                    foreach (var item in cards)
                    {
                        if (item.NumeroCarta == NumeroCarta)
                        {
                            item.Descrizione = this.Descrizione;
                        }
                    }

                    // Assigns the edited list back to the setting, so its setter receives the
                    // updated items.
                    Settings.Current.ListaCarteSmeraldoFisiche = cards;
                }
            }
            catch (Exception ex)
            {
                // Reporting is skipped when Logger is null, but the alert is still shown.
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
                await App.DisplayAlert($"Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                // Runs after success, after an early return and after an error, so the card always
                // returns to the read view.
                this.IsEditView = false;
            }
        }
    }
}
