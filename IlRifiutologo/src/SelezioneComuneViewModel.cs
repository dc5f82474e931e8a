/*
 * Shared base for the address-selection screens. It holds the user type, the chosen municipality,
 * street and house number, and the lists the views bind to. Subclasses supply loading, reacting to
 * selections, saving and closing. SelectType switches the user type and, for businesses, opens the
 * category picker through ChooseCategory, which needs a selected street. CheckData validates the
 * selection, SaveSettings copies it into Settings, and ReloadAppData uses those values to refresh
 * data and re-register for push. CheckModified compares the current selection with Settings.
 */
using System;
using System.Collections.Generic;
using MvvmHelpers;
using Xamarin.Forms;
using System.Threading.Tasks;
using IlRifiutologo.Net;
using IlRifiutologo.Data;
using System.Linq;
using System.Windows.Input;

namespace IlRifiutologo
{
    public abstract class SelezioneComuneViewModel : ViewModelBase
    {
        /// <summary>
        /// Copied from Settings in the constructor and written back only by SaveSettings.
        /// </summary>
        protected TipoUtenza _tipoUtenza;

        private ICommand _selectedComuneCommand;
        private ICommand _selectedIndirizzoCommand;
        private ICommand _saveDataCommand;
        private ICommand _selectTypeCommand;

        /// <summary>
        /// Set by subclasses. When false, CheckData does not require a house number and
        /// GetCategories never sends one.
        /// </summary>
        protected bool _hasCivico;

        private bool isAddressVisible;
        private bool isCivicoVisible;
        private Comune selectedComune;
        private Address selectedIndirizzo;
        private HouseNumber selectedCivico;
        private bool hasCategories;

        public ICommand SelectTypeCommand => _selectTypeCommand ??
          (_selectTypeCommand = new Command<object>(async (type) => await SelectType((string)type)));

        public ICommand SelectedComuneCommand => _selectedComuneCommand ??
          (_selectedComuneCommand = new Command<object>(async (comune) => await ComuneSelected((Comune)comune)));

        public ICommand SelectedIndirizzoCommand => _selectedIndirizzoCommand ??
          (_selectedIndirizzoCommand = new Command<object>(async (indirizzo) => await IndirizzoSelected((Address)indirizzo)));

        public ICommand SaveDataCommand => _saveDataCommand ??
          (_saveDataCommand = new Command(async () => await SaveData()));

        /// <summary>
        /// Assigning false changes nothing, because only true writes _tipoUtenza; switching is done
        /// by setting the other flag to true. The image and colour properties are notified because
        /// they derive from _tipoUtenza.
        /// </summary>
        public bool IsHome
        {
            get => _tipoUtenza == TipoUtenza.Privato;
            set
            {
                if (IsHome == value)
                    return;

                if(value)
                    _tipoUtenza = TipoUtenza.Privato;


                OnPropertyChanged(nameof(HomeImage));
                OnPropertyChanged(nameof(BusinessImage));
                OnPropertyChanged(nameof(BusinessTextColor));
                OnPropertyChanged(nameof(HomeTextColor));
                OnPropertyChanged();
            }
        }

        public bool IsBusiness
        {
            get => _tipoUtenza == TipoUtenza.Azienda;
            set
            {
                if (IsBusiness == value)
                    return;

                if (value)
                    _tipoUtenza = TipoUtenza.Azienda;

                OnPropertyChanged(nameof(HomeImage));
                OnPropertyChanged(nameof(BusinessImage));
                OnPropertyChanged(nameof(BusinessTextColor));
                OnPropertyChanged(nameof(HomeTextColor));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns the highlighted image name only for the active type.
        /// </summary>
        public string HomeImage => _tipoUtenza == TipoUtenza.Privato ? "casa_verde" : "casa";

        public string BusinessImage => _tipoUtenza == TipoUtenza.Azienda ? "business_verde" : "business";

        /// <summary>
        /// The first colour marks the active type and the second marks the inactive one.
        /// </summary>
        public Color HomeTextColor => Xamarin.Forms.Color.FromHex(_tipoUtenza == TipoUtenza.Privato ? "#67a720" : "#b2c0cc");

        public Color BusinessTextColor => Xamarin.Forms.Color.FromHex(_tipoUtenza == TipoUtenza.Azienda ? "#67a720" : "#b2c0cc");

        public bool IsAddressVisible
        {
            get => isAddressVisible;
            set
            {
                if (isAddressVisible == value)
                    return;

                isAddressVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsCivicoVisible
        {
            get => isCivicoVisible;
            set
            {
                if (isCivicoVisible == value)
                    return; 

                isCivicoVisible = value;
                OnPropertyChanged();
            }
        }

        public Comune SelectedComune
        {
            get => selectedComune;
            set
            {
                // Uses the type's own Equals, so an equal but different instance does not notify.
                if (Equals(selectedComune, value))
                    return;

                selectedComune = value;
                OnPropertyChanged();
            }
        }

        public Address SelectedIndirizzo
        {
            get => selectedIndirizzo;
            set
            {
                if (Equals(selectedIndirizzo, value))
                    return;

                selectedIndirizzo = value;
                OnPropertyChanged();
            }
        }

        public HouseNumber SelectedCivico
        {
            get => selectedCivico;
            set
            {
                if (selectedCivico == value)
                    return;

                selectedCivico = value;
                OnPropertyChanged();
            }
        }

        public bool HasCategories
        {
            get => hasCategories;
            set
            {
                if (hasCategories == value)
                    return;

                hasCategories = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read straight from Settings, with no change notification of its own.
        /// </summary>
        public CategoriaAzienda SelectedCategoriaAzienda => Settings.CategoriaAziendaSelezionata;

        public ObservableRangeCollection<Comune> Comuni { get; } = new ObservableRangeCollection<Comune>();

        public ObservableRangeCollection<Address> Indirizzi { get; } = new ObservableRangeCollection<Address>();

        public ObservableRangeCollection<HouseNumber> Civici { get; } = new ObservableRangeCollection<HouseNumber>();


        protected SelezioneComuneViewModel(INavigation navigation) : base(navigation)
        {
            _tipoUtenza = Settings.TipoUtenza;
        }

        public abstract Task LoadComuni();

        protected virtual async Task SelectType(string type)
        {
            // Choosing the type that is already active does nothing. Example: from Privato,
            // "Azienda" makes IsHome = false notify without writing, and IsBusiness = true sets
            // Azienda before ChooseCategory runs.
            if (IsHome && type == "Privato" || IsBusiness && type == "Azienda")
                return;

            IsHome = type == "Privato";
            IsBusiness = type == "Azienda";

            // Switching to private drops any stored category so it is not saved with a private
            // user.
            if (IsHome)
            {
                HasCategories = false;
                Settings.CategoriaAziendaSelezionata = null;
            }
            else
                await ChooseCategory();
        }

        protected abstract Task ComuneSelected(Comune comune);

        protected abstract Task IndirizzoSelected(Address indirizzo);

        /// <summary>
        /// Only the first missing item among municipality, street and house number is reported. A
        /// business with categories but none chosen overrides it. Example: no municipality, plus a
        /// business with no category, shows only the category message. An empty message means the
        /// data is valid.
        /// </summary>
        protected async Task<bool> CheckData()
        {
            var messaggio = string.Empty;
            if (SelectedComune == null)
                messaggio = "Inserire il proprio comune di residenza";
            else if (SelectedIndirizzo == null)
                messaggio = "Inserire il proprio indirizzo di residenza";
            else if (_hasCivico && SelectedCivico == null)
                messaggio = "Selezionare il numero civico";

            if(_tipoUtenza == TipoUtenza.Azienda && HasCategories && SelectedCategoriaAzienda == null)
                messaggio = "Selezionare la tipologia";


            if (messaggio.Length > 0)
            {
                await App.DisplayAlert(messaggio, "", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// SelectedComune and SelectedIndirizzo are read without null checks, so this must follow a
        /// passing CheckData.
        /// </summary>
        protected async Task ReloadAppData()
        {
            var configuration = Settings.Current;

            configuration.CoordinateIndirizzoCasaSelezionato = await MapUtility.GetHomePosition();

            // Push is switched off and unsubscribed before the data reload, then registered again
            // with the new address. This method never sets the flag back to true.
            Settings.PushNotificationsActive = false;
            await TorbetroServices.UnsubscribePushNotifications(App.ApplicationId);

            await SyncManager.LoadData();

            // The company id is read from DataManager only after SyncManager.LoadData has run.
            await TorbetroServices.RegisterToPush(App.ApplicationId, App.DeviceToken, Xamarin.Essentials.DeviceInfo.Platform.ToString(), Xamarin.Essentials.AppInfo.VersionString,
                                               Xamarin.Essentials.DeviceInfo.Model, Xamarin.Essentials.DeviceInfo.VersionString, SelectedComune.Id, SelectedIndirizzo.Id, SelectedCivico?.Id,
                                               _tipoUtenza == TipoUtenza.Azienda, DataManager.UserData.Comune.Azienda.Id,
                                               SelectedCategoriaAzienda?.Id);

            // Set only at the end, so an exception earlier leaves IsLoaded unchanged.
            App.IsLoaded = true;
        }

        /// <summary>
        /// Never returns null: a null result or any error becomes an empty list, and an error is
        /// also logged and alerted.
        /// </summary>
        public async Task<IList<CategoriaAzienda>> GetCategories()
        {
            try
            {
                await App.CheckConnection();

                // The house-number id is sent only when this screen uses house numbers and one is
                // selected.
                var result = await TorbetroServices.GetCategorieAziende(SelectedIndirizzo.Id, !_hasCivico || SelectedCivico == null ? (int?)null : SelectedCivico.Id); 

                return result ?? new List<CategoriaAzienda>();
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore.", "Errore", "OK");
                return new List<CategoriaAzienda>();
            }
        }

        /// <summary>
        /// Returns true only when the picker was opened. HasCategories becomes true only in the
        /// picker's close handler once a category is stored. When there are no categories it is
        /// cleared, so CheckData will not ask for one and SaveSettings drops the stored value.
        /// </summary>
        public async Task<bool> ChooseCategory()
        {
            if (IsHome || SelectedIndirizzo == null)
            {
                HasCategories = false;
                return false;
            }

            try
            {
                var categorie = await GetCategories();
                if (categorie.Any())
                { 
                    var selezioneCategoriaAziende = new SelezioneCategoriaAziendePage(categorie);
                    selezioneCategoriaAziende.OnClose += async () =>
                    {
                        // The modal is popped only when one is on the stack.
                        if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Any())
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();

                        // The |= means closing the picker can set HasCategories but never clear
                        // it.
                        HasCategories |= Settings.CategoriaAziendaSelezionata != null;
                    };
                        
                    await Navigation.OpenModalPageSingleClickAsync(selezioneCategoriaAziende, "ChooseCategory");
                    return true;
                }

                HasCategories = false;
                return false;
            }
            catch(Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore.", "Errore", "OK");
                return false;
            }
        }

        /// <summary>
        /// Compares by Id and expects the stored and selected municipality and street to be
        /// non-null; the house numbers may be null on either side. Example: a stored house number
        /// with no current selection gives null != id, so the selection counts as modified. The
        /// category is not compared.
        /// </summary>
        public bool CheckModified()
        {
            if (_tipoUtenza != Settings.TipoUtenza)
                return true;

            if (Settings.ComuneSelezionato.Id != SelectedComune.Id)
                return true;

            if (Settings.IndirizzoSelezionato.Id != SelectedIndirizzo.Id)
                return true;

            if (Settings.NumeroCivicoSelezionato?.Id != SelectedCivico?.Id)
                return true;

            return false;
        }

        public abstract Task<bool> SaveData();

        protected void SaveSettings(bool isFirstSelection = false)
        {
            Settings.TipoUtenza = _tipoUtenza;
            Settings.ComuneSelezionato = SelectedComune;
            Settings.IndirizzoSelezionato = SelectedIndirizzo;
            Settings.NumeroCivicoSelezionato = SelectedCivico;

            // A private user, or a business whose address has no categories, never keeps a stored
            // category.
            if (_tipoUtenza == TipoUtenza.Privato || (_tipoUtenza == TipoUtenza.Azienda && !HasCategories))
                Settings.CategoriaAziendaSelezionata = null;

            string eventName = isFirstSelection ? "prima_configurazione" : "configurazione";
            // The event name tells a first setup from a later change; the house-number entry is
            // null when none is selected.
            App.Logger?.TrackEvent(eventName, new Dictionary<string, string>
            {
                {"selezione_tipo_utenza", Settings.TipoUtenza.ToString()},
                {"selezione_comune", Settings.ComuneSelezionato.Name},
                {"selezione_indirizzo", Settings.IndirizzoSelezionato.Indirizzo},
                {"selezione_numero_civico", Settings.NumeroCivicoSelezionato?.NumeroCivico}
            });
        }

        protected abstract void Close();
    }
}
