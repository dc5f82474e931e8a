/*
 * Lets the user pick a comune, then a street and, where the street has them, a house number, and
 * stores the choice in Settings.Current. The page is its own binding context: opening it loads the
 * comuni, picking a comune loads its streets, and picking a street loads its house numbers, each
 * selection clearing the ones that depend on it. Every fetch first calls App.CheckConnection and
 * raises IsBusy, which stops the selector pages from opening mid-load. SaveData checks the
 * required fields, writes the three selections to settings and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using IlRifiutologo.Net;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class SelezioneIndirizzoCassonettoNFCPage : ContentPage
    {
        #region Commands
        /// <summary>
        /// Created on first read and cached in the backing field, so bindings and the selector
        /// handlers always get the same Command instance; Execute starts the async work but does
        /// not wait for it.
        /// </summary>
        private ICommand _selectedComuneCommand;
        public ICommand SelectedComuneCommand => _selectedComuneCommand ?? (_selectedComuneCommand = new Command(async (comune) =>
        {
            await ComuneSelected((Comune)comune);
        }));

        private ICommand _selectedIndirizzoCommand;
        public ICommand SelectedIndirizzoCommand => _selectedIndirizzoCommand ?? (_selectedIndirizzoCommand = new Command(async (indirizzo) =>
        {
            await IndirizzoSelected((Address)indirizzo);
        }));

        private ICommand _saveDataCommand;
        public ICommand SaveDataCommand => _saveDataCommand ?? (_saveDataCommand = new Command(async () =>
        {
            await SaveData();
        }));
        #endregion

        #region PropertyDefinition
        /// <summary>
        /// Created in the constructor and only ever refilled with ReplaceRange, never swapped, so
        /// bindings to these collections stay valid.
        /// </summary>
        public ObservableRangeCollection<Comune> Comuni { get; }
        public ObservableRangeCollection<Address> Indirizzi { get; }
        public ObservableRangeCollection<HouseNumber> Civici { get; }

        private bool _isAddressVisible;
        public bool IsAddressVisible
        {
            get => _isAddressVisible;
            set
            {
                if (_isAddressVisible == value) return;
                _isAddressVisible = value;
                OnPropertyChanged();
            }
        }

        private bool _isCivicoVisible;
        public bool IsCivicoVisible
        {
            get => _isCivicoVisible;
            set
            {
                if (_isCivicoVisible == value) return;
                _isCivicoVisible = value;
                OnPropertyChanged();
            }
        }

        private Comune _selectedComune;
        public Comune SelectedComune
        {
            get => _selectedComune;
            set
            {
                if (Equals(_selectedComune, value)) return;
                _selectedComune = value;
                OnPropertyChanged();
            }
        }

        private Address _selectedIndirizzo;
        public Address SelectedIndirizzo
        {
            get => _selectedIndirizzo;
            set
            {
                if (Equals(_selectedIndirizzo, value)) return;
                _selectedIndirizzo = value;
                OnPropertyChanged();
            }
        }

        private HouseNumber _selectedCivico;
        public HouseNumber SelectedCivico
        {
            get => _selectedCivico;
            set
            {
                if (_selectedCivico == value) return;
                _selectedCivico = value;
                OnPropertyChanged();
            }
        }
        #endregion


        #region ClassConstructor
        public SelezioneIndirizzoCassonettoNFCPage()
        {
            // The collections must exist before InitializeComponent so the XAML bindings resolve
            // to non-null sources.
            Comuni = new ObservableRangeCollection<Comune>();
            Indirizzi = new ObservableRangeCollection<Address>();
            Civici = new ObservableRangeCollection<HouseNumber>();

            InitializeComponent();

            // Binding to the page itself is what lets the XAML reach the commands, collections and
            // visibility flags declared here.
            BindingContext = this;

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "chiudi",
                Text = "Chiudi",
                Command = new Command(async () =>
                {
                    await Close();
                })
            });
        }
        #endregion


        #region LifecycleEventsHandling
        /// <summary>
        /// Runs each time the page appears, so Comuni is fetched again on every appearance; async
        /// void means any exception escaping LoadComuni is not observed by the caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            IsBusy = true;

            await LoadComuni();

            IsBusy = false;
        }
        #endregion


        #region UserInterfaceDelegates
        private async void Handle_ComuneFocused(object sender, EventArgs e)
        {
            // While a fetch is running the selector would show a list that is about to be
            // replaced, so focus is ignored.
            if (IsBusy) return;

            var page = new ComuniSelectorPage(Comuni);
            page.OnSelectedValue += (senderObject, eventArgs) => 
            {
                // The property is set here before the command runs, because ComuneSelected reads
                // only its argument and never assigns SelectedComune itself.
                SelectedComune = eventArgs.SelectedItem;
                SelectedComuneCommand?.Execute(eventArgs.SelectedItem);
            };
            await Navigation.OpenPageSingleClickAsync(page, nameof(Handle_ComuneFocused));
        }

        private async void Handle_IndirizzoFocused(object sender, EventArgs e)
        {
            if (IsBusy) return;

            var page = new IndirizziSelectorPage(Indirizzi);
            page.OnSelectedValue += (senderObject, eventArgs) =>
            {
                SelectedIndirizzo = eventArgs.SelectedItem;
                SelectedIndirizzoCommand?.Execute(eventArgs.SelectedItem);
            };
            await Navigation.OpenPageSingleClickAsync(page, nameof(Handle_IndirizzoFocused));
        }
        #endregion


        #region UserInterfaceDelegates
        public async Task LoadComuni()
        {
            try
            {
                await App.CheckConnection();

                IsBusy = true;

                var result = await TorbetroServices.GetComuni("smarty");
                // A null service result becomes an empty list, so the collection is emptied
                // instead of ReplaceRange receiving null.
                Comuni.ReplaceRange(result ?? new List<Comune>());
            }
            catch (Exception)
            {
                // Any exception from the connection check or the service call ends here; Comuni
                // keeps whatever it held before.
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion


        #region UserInterfaceDelegates
        protected async Task Close()
        {
            try
            {
                // Pops whatever page is on top of the main page's modal stack, and does nothing
                // when that stack is empty; exceptions from the pop are discarded.
                if (Application.Current.MainPage.Navigation.ModalStack.Any())
                    await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception) { }
        }
        #endregion


        #region Utilities
        /// <summary>
        /// Handle comune selected
        /// </summary>
        /// <param name="comune"></param>
        /// <returns></returns>
        protected async Task ComuneSelected(Comune comune)
        {
            try
            {
                // Dependent selections are cleared before the fetch, so even if loading the
                // streets fails, a street or house number from the previous comune cannot be saved
                // with the new one.
                SelectedIndirizzo = null;
                SelectedCivico = null;
                IsCivicoVisible = false;

                await App.CheckConnection();

                IsBusy = true;

                var result = await TorbetroServices.GetIndirizzi(comune.Id);
                Indirizzi.ReplaceRange(result ?? new List<Address>());

                // Once set, IsAddressVisible is never reset here, so the street field stays
                // visible after later comune changes.
                IsAddressVisible = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Handle indirizzo selected
        /// </summary>
        /// <param name="indirizzo"></param>
        protected async Task IndirizzoSelected(Address indirizzo)
        {
            try
            {
                await App.CheckConnection();

                IsBusy = true;

                var result = await TorbetroServices.GetCivici(indirizzo.Id);
                // Example: if GetCivici returns three numbers, Civici holds those three and the
                // picker appears; if it returns null or an empty list, the picker is hidden and
                // CheckData no longer asks for a house number.
                if (result != null && result.Any())
                {
                    Civici.ReplaceRange(result);
                    SelectedCivico = null;
                    IsCivicoVisible = true;
                }
                else
                {
                    // A street without house numbers hides the picker, but Civici keeps the
                    // previous street's list; SelectedCivico is cleared.
                    SelectedCivico = null;
                    IsCivicoVisible = false;
                }
            }
            catch (Exception)
            {
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Check required fields
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckData()
        {
            // Only the first missing field is reported, in the order comune, street, house number.
            // For example, with a comune set but no street, the alert reads the street message and
            // the method returns false.
            var message = string.Empty;

            if (SelectedComune == null)
            {
                message = "Inserire il proprio comune di residenza";
            }
            else if (SelectedIndirizzo == null)
            {
                message = "Inserire il proprio indirizzo di residenza";
            }
            else if (IsCivicoVisible && SelectedCivico == null)
            {
                message = "Selezionare il numero civico";
            }

            if (message.Length > 0)
            {
                await App.DisplayAlert(message, "", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Save selected data into settings
        /// </summary>
        protected void SaveSettings()
        {
            // The civico saved here may be null when the street has no house numbers.
            Settings.Current.ComuneSmartySelezionato = SelectedComune;
            Settings.Current.IndirizzoSmartySelezionato = SelectedIndirizzo;
            Settings.Current.NumeroCivicoSmartySelezionato = SelectedCivico;
        }

        /// <summary>
        /// Save data
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveData()
        {
            // Returns false and leaves the page open when validation or the settings write fails;
            // it closes the page only on success.
            if (!await CheckData())
                return false;

            try
            {
                SaveSettings();
            }
            catch (Exception)
            {
                await App.DisplayAlert("Si è verificato un errore, riprovare o contattare l'assistenza", "Errore", "OK");
                return false;
            }

            await Close();

            return true;
        }
        #endregion
    }
}
