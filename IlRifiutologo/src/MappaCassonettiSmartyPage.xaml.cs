/*
 * Shows BatteriaCassonettiSmarty items on a map around a chosen point, lets the user filter them
 * by MacroProdotto and opens a detail panel for a selected pin. The page is its own
 * BindingContext. OnAppearing calls SetCoordsAndFindSmarty, which resolves coordinates from a
 * TypeCoords source, falling back from SelectAddress to Home to Current. It then fetches the items
 * from TorbetroServices and stores them in ElencoCassonetti. LoadFilters builds one filter per
 * distinct MacroProdotto from that list, and LoadElements redraws every pin from it, so both must
 * run after each successful fetch. A map tap toggles a temporary PointToSearchFrom pin, whose
 * search button reruns the fetch from that pin's position.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Akavache;

using IlRifiutologo.Net;

using MvvmHelpers;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

#endregion

namespace IlRifiutologo
{
    public partial class MappaCassonettiSmartyPage : ContentPage
    {
        #region Fields

        private string indirizzoImpostato;
        private bool _isShowingUser = false;
        private ObservableRangeCollection<BatteriaCassonettiSmarty> elencoCassonetti = new ObservableRangeCollection<BatteriaCassonettiSmarty>();
        private System.Windows.Input.ICommand _goToScegliComuneCommand;
        private System.Windows.Input.ICommand _openLegendaPopup;
        private SelectedPinItemCassonettoSmarty selectedPinItem;
        private double latitude;
        private double longitude;
        private double raggioMetri;
        /// <summary>
        /// Null while no temporary search pin exists; the map tap handler and the search button
        /// both depend on whether it is null.
        /// </summary>
        private CustomPin pointToSearchFrom;
        private bool isVisibleButtonSearch;
        #endregion Fields


        #region Properties
        /// <summary>
        /// Built lazily on first read and then cached, so every binding gets the same Command
        /// instance.
        /// </summary>
        public System.Windows.Input.ICommand GoToScegliComuneCommand => this._goToScegliComuneCommand ?? (this._goToScegliComuneCommand = new Command(async () => await this.GoToScegliComune()));
        public System.Windows.Input.ICommand OpenLegendaPopup => this._openLegendaPopup ?? (this._openLegendaPopup = new Command(async () => await this.OpenLegenda()));

        public ObservableRangeCollection<FilterElementMacroprodotti> Filters { get; } = new ObservableRangeCollection<FilterElementMacroprodotti>();

        public ObservableRangeCollection<BatteriaCassonettiSmarty> ElencoCassonetti
        {
            get => this.elencoCassonetti;
            set
            {
                // Reference or Equals comparison: ReplaceRange on the existing collection never
                // passes through this setter, which is why SetCoordsAndFindSmarty raises the
                // change itself.
                if (object.Equals(ElencoCassonetti, value))
                    return;

                this.elencoCassonetti = value;
                OnPropertyChanged();
            }
        }

        public SelectedPinItemCassonettoSmarty SelectedPinItem
        {
            get => this.selectedPinItem;
            set
            {
                if (object.Equals(this.selectedPinItem, value))
                    return;

                this.selectedPinItem = value;
                OnPropertyChanged();
            }
        }

        public double Latitude
        {
            get => this.latitude;
            set
            {
                if (this.latitude == value)
                    return;

                this.latitude = value;
                OnPropertyChanged();
            }
        }

        public double Longitude
        {
            get => this.longitude;
            set
            {
                if (this.longitude == value)
                    return;

                this.longitude = value;
                OnPropertyChanged();
            }
        }

        public double RaggioMetri
        {
            get => this.raggioMetri;
            set
            {
                if (this.raggioMetri == value)
                    return;

                this.raggioMetri = value;
                OnPropertyChanged();
            }
        }

        public string IndirizzoImpostato
        {
            get => this.indirizzoImpostato;
            set
            {
                // Ordinal comparison, so addresses that differ only in case or culture-specific
                // form still count as a change.
                if (string.Equals(this.indirizzoImpostato, value, StringComparison.Ordinal))
                    return;

                this.indirizzoImpostato = value;
                OnPropertyChanged();
            }
        }

        public CustomPin PointToSearchFrom
        {
            get => this.pointToSearchFrom;
            set
            {
                if (object.Equals(this.pointToSearchFrom, value))
                    return;

                this.pointToSearchFrom = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisibleButtonSearch
        {
            get => this.isVisibleButtonSearch;
            set
            {
                if (this.isVisibleButtonSearch == value)
                    return;

                this.isVisibleButtonSearch = value;
                OnPropertyChanged();
            }
        }

        #endregion Properties
        #region Enums

        /// <summary>
        /// Coordinate sources understood by SetCoordsAndFindSmarty; SelectAddress and Home fall
        /// back to other members when their data is missing.
        /// </summary>
        private enum TypeCoords
        {
            Home,
            Current,
            MapCenter,
            TemporaryPin,
            SelectAddress
        }

        #endregion Enums
        #region Constructors

        public MappaCassonettiSmartyPage()
        {
            this.InitializeComponent();
            // Binding to the page itself lets the XAML bind directly to the properties and
            // commands declared here.
            this.BindingContext = this;

            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, String.Empty);

            //reset
            Settings.Current.ComuneSmartySelezionato = null;
            // Clearing the smarty selection makes the first SelectAddress lookup fall back to Home
            // until these values are set again.
            Settings.Current.IndirizzoSmartySelezionato = null;
            Settings.Current.NumeroCivicoSmartySelezionato = null;

            // Tap toggles: with no temporary pin the tap adds one at the tapped point; with one
            // present, any tap removes it rather than moving it.
            this.MainMap.MapClicked += (s, e) =>
            {
                if (PointToSearchFrom == null)
                    this.AddGenericPin(e.Position);
                else
                    this.RemoveGenericPin();
            };

            // Queued on the main thread with a short delay so the notice popup is pushed after
            // construction, on top of the page.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(200);

                var popupPage = new SimplePopupPage($"Lo smarty è accessibile con carta smeraldo (fisica o virtuale) solo per chi ha un contratto attivo nel comune selezionato");
                await Navigation.PushPopupAsync(popupPage);
            });
        }

        /// <summary>
        /// Creates the temporary search pin at the tapped position, centres the map on it at the
        /// current MainMap.ZoomLevel and reveals the search button.
        /// </summary>
        private void AddGenericPin(Position position)
        {
            PointToSearchFrom = new CustomPin
            {
                Position = new Position(position.Latitude, position.Longitude),
                Label = "Cerca intorno a questa posizione",
                MapElement = new GenericMapElement(position, "Pin generico", "pin")
            };

            this.MainMap.Pins.Add(PointToSearchFrom);
            this.MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(PointToSearchFrom.Position.Latitude, PointToSearchFrom.Position.Longitude), MainMap.ZoomLevel));
            IsVisibleButtonSearch = true;
        }

        /// <summary>
        /// The removal runs 200 ms later on the main thread, so callers continue before
        /// PointToSearchFrom becomes null and the button hides.
        /// </summary>
        private void RemoveGenericPin()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(200);

                // The pin may already be gone, because LoadElements clears every pin on the map.
                if (this.MainMap.Pins.Contains(PointToSearchFrom))
                    this.MainMap.Pins.Remove(PointToSearchFrom);

                PointToSearchFrom = null;
                IsVisibleButtonSearch = false;
            });
        }

        #endregion Constructors

        #region Methods

        /// <summary>Invoked when the page becomes visible.</summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //ripulisce eventuali tap su mappa
            this.RemoveGenericPin();

            // Runs on every appearance, so whatever smarty selection Settings holds at that moment
            // decides the search point.
            await this.SetCoordsAndFindSmarty(TypeCoords.SelectAddress);

            if (this._isShowingUser)
                this.MainMap.IsShowingUser = this._isShowingUser;

            this.MainMap?.OnLoad?.Invoke();

            App.Logger?.TrackPage("mappa cassonetti smarty");
        }

        /// <summary>
        /// Returns null after showing an alert when MapUtility.GetPosition yields nothing; callers
        /// treat null as "no position" and fall back or stop.
        /// </summary>
        private async Task<Location> CheckPosition()
        {
            var currentPosition = await MapUtility.GetPosition(10, GeolocationAccuracy.Best, false);
            if (currentPosition == null)
            {
                await App.DisplayAlert("Impossibile determinare con accuratezza la posizione dell'utente, verificare che il servizio GPS sia attivo e riprovare.", "", "OK");
                return null;
            }

            return currentPosition;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.MainMap.IsShowingUser = this._isShowingUser;
        }

        /// <summary>
        /// Resolves Latitude, Longitude and a display title from the requested source, then fetches
        /// and draws. Fallback chain: SelectAddress without a smarty selection recurses with Home.
        /// Home without saved coordinates tries the device position. If that fails it recurses with
        /// Current, which asks for the position a second time and returns without fetching if that
        /// also fails.
        /// </summary>
        private async Task SetCoordsAndFindSmarty(TypeCoords typeCoords)
        {
            // Default municipality for the fetch; only the SelectAddress branch replaces it with
            // the smarty municipality.
            int comuneSelezionatoId = Settings.Current.ComuneSelezionato.Id;
            string titleCenterMap = "";

            if (typeCoords == TypeCoords.Home)
            {
                //prendo coordinate di casa
                if (Settings.Current.CoordinateIndirizzoCasaSelezionato.HasValue)
                {
                    this.Latitude = Settings.Current.CoordinateIndirizzoCasaSelezionato.Value.Latitude;
                    this.Longitude = Settings.Current.CoordinateIndirizzoCasaSelezionato.Value.Longitude;
                    // NumeroCivico is optional: with no number, "Via Roma", null and "Torino" give
                    // "Via Roma , Torino".
                    titleCenterMap = $"{Settings.Current.IndirizzoSelezionato.Indirizzo} {Settings.Current.NumeroCivicoSelezionato?.NumeroCivico}, {Settings.Current.ComuneSelezionato.Name}";
                }
                else
                {
                    //se non l'ho prende posizione corrente
                    var currentPosition = await this.CheckPosition();
                    if (currentPosition != null)
                    {
                        this.Latitude = currentPosition.Latitude;
                        this.Longitude = currentPosition.Longitude;
                        titleCenterMap = $"Posizione corrente";
                    }
                    else
                    {
                        await SetCoordsAndFindSmarty(TypeCoords.Current);
                        return;
                    }
                }
            }
            else if (typeCoords == TypeCoords.Current)
            {
                //prendo posizione corrente
                var currentPosition = await this.CheckPosition();
                if (currentPosition != null)
                {
                    this.Latitude = currentPosition.Latitude;
                    this.Longitude = currentPosition.Longitude;
                    titleCenterMap = $"Posizione corrente";
                }
                else
                {
                    return;
                }
            }
            else if (typeCoords == TypeCoords.MapCenter)
            {
                // Takes the centre of the currently visible map region as the search point.
                var mapPosition = this.MainMap.VisibleRegion.Center;
                this.Latitude = mapPosition.Latitude;
                this.Longitude = mapPosition.Longitude;
                titleCenterMap = $"Posizione selezionata tramite mappa";
            }
            else if (typeCoords == TypeCoords.TemporaryPin)
            {
                // Requires PointToSearchFrom to be set; it is reached from the search button,
                // which is visible only while the temporary pin exists.
                var mapPosition = this.PointToSearchFrom.Position;
                this.Latitude = mapPosition.Latitude;
                this.Longitude = mapPosition.Longitude;
                titleCenterMap = $"Posizione selezionata tramite mappa";
            }
            else if (typeCoords == TypeCoords.SelectAddress)
            {
                //prendo indirizzo
                if (Settings.Current.ComuneSmartySelezionato != null && Settings.Current.IndirizzoSmartySelezionato != null)
                {
                    // Geocoding uses IndirizzoGoogle, while the title shown to the user below uses
                    // Indirizzo.
                    var addressTmp = $"{Settings.Current.IndirizzoSmartySelezionato.IndirizzoGoogle} {Settings.Current.NumeroCivicoSmartySelezionato?.NumeroCivico}, {Settings.Current.ComuneSmartySelezionato.Name}";
                    var homePosition = await MapUtility.GetHomePosition(addressTmp);
                    if (homePosition.HasValue)
                    {
                        comuneSelezionatoId = Settings.Current.ComuneSmartySelezionato.Id;

                        this.Latitude = homePosition.Value.Latitude;
                        this.Longitude = homePosition.Value.Longitude;

                        titleCenterMap = $"{Settings.Current.IndirizzoSmartySelezionato.Indirizzo} {Settings.Current.NumeroCivicoSmartySelezionato?.NumeroCivico}, {Settings.Current.ComuneSmartySelezionato.Name}";
                    }
                    else
                    {
                        // When geocoding gives no position, the fetch still runs with the smarty
                        // municipality but with coordinates 0,0, and the raw address string
                        // becomes the title.
                        comuneSelezionatoId = Settings.Current.ComuneSmartySelezionato.Id;

                        this.Latitude = 0;
                        this.Longitude = 0;

                        titleCenterMap = addressTmp;
                    }
                }
                else
                {
                    await SetCoordsAndFindSmarty(TypeCoords.Home);
                    return;
                }
            }

            this.IndirizzoImpostato = titleCenterMap;

            // A null result means the call failed: an alert is shown and the previous list and
            // pins stay as they were. An empty list is handled separately below.
            var cassonetti = await TorbetroServices.GetListCassonettiSmartyAsync(comuneSelezionatoId, this.Latitude, this.Longitude, titleCenterMap, 1000);
            if (cassonetti == null)
            {
                await App.DisplayAlert("Al momento il servizio non è disponibile. Si prega di riprovare più tardi.", "Attenzione", "OK");
                return;
            }

            // Replaced before the count check, so an empty result also empties the list.
            this.ElencoCassonetti.ReplaceRange(cassonetti);

            // With no items, the map keeps only the home pin and the method returns before filters
            // and elements are rebuilt.
            if (cassonetti.Count == 0)
            {
                this.MainMap.Pins.Clear();
                this.LoadPinHome();

                var popupPage = new SimplePopupPage($"In questa zona non sono presenti cassonetti smarty. Assicurarsi di selezionare un territorio che abbia smarty attivi.");
                await Navigation.PushPopupAsync(popupPage);
                return;
            }

            //load filters
            this.LoadFilters();
            // LoadFilters enables its first filter, so only that MacroProdotto is drawn at first;
            // with no filters the argument is null and every item is drawn.
            this.LoadElements(Filters?.FirstOrDefault(x => x.IsEnabled)?.Macroprodotto);

            // Raised again unconditionally, so bindings refresh even when the setters returned
            // early on an equal value.
            base.OnPropertyChanged(nameof(this.IndirizzoImpostato));
            base.OnPropertyChanged(nameof(this.ElencoCassonetti));
        }

        /// <summary>
        /// Builds filters from distinct MacroProdotto Ids in first-seen order: items with Ids {1,2}
        /// and {2,3} give filters 1, 2 and 3, with 1 enabled. Any exception is reported through
        /// App.Logger and not rethrown, leaving Filters unchanged.
        /// </summary>
        private void LoadFilters()
        {
            try
            {
                // One command instance shared by all filters; the tapped filter arrives as the
                // command parameter.
                var filterClick = new Command((filterObject) =>
            {
                //ripulisce eventuali tap su mappa
                this.RemoveGenericPin();

                var filter = (FilterElementMacroprodotti)filterObject;
                // Tapping the filter that is already active does nothing, so the pins are not
                // redrawn needlessly.
                if (filter.IsEnabled)
                    return;

                // Enables only the filter whose Macroprodotto Id matches, keeping exactly one
                // filter active.
                foreach (var tmpFilter in Filters)
                    tmpFilter.IsEnabled = tmpFilter.Macroprodotto.Id == filter.Macroprodotto.Id;

                this.LoadElements(filter.Macroprodotto);
            });

                var result = new List<FilterElementMacroprodotti>();
                var macroprodottoAggiunti = new List<MacroProdotto>();
                foreach (var batteria in this.ElencoCassonetti)
                {
                    foreach (var macroprodotto in batteria.MacroProdotti)
                    {
                        // Duplicates are detected by Id, not by reference, since each item carries
                        // its own MacroProdotto objects.
                        if (macroprodottoAggiunti.FirstOrDefault(x => x.Id == macroprodotto.Id) == null)
                        {
                            macroprodottoAggiunti.Add(macroprodotto);

                            result.Add(new FilterElementMacroprodotti
                            {
                                IsEnabled = false,
                                Macroprodotto = macroprodotto,
                                TapCommand = filterClick
                            });
                        }
                    }
                }

                FilterElementMacroprodotti firstFilter = null;
                if (result != null)
                    firstFilter = result.FirstOrDefault();

                if (firstFilter != null)
                    firstFilter.IsEnabled = true;

                this.Filters.ReplaceRange(result);
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
            }
        }

        /// <summary>
        /// Redraws the map from ElencoCassonetti: clears all pins, including the temporary and home
        /// pins, adds the home pin back, then adds the items matching the filter. It hides the
        /// detail panel afterwards because the pin it described may no longer be drawn.
        /// </summary>
        private void LoadElements(MacroProdotto filterMacroProdotto = null)
        {
            this.MainMap.Pins.Clear();

            this.LoadPinHome();

            //filtro macroprodotto
            if (filterMacroProdotto == null)
            {
                var elementList = this.ElencoCassonetti.Select(x => new BatteriaCassonettiSmartyMapElement(x));
                this.LoadMapElement(elementList);
            }
            else
            {
                // Keeps only items whose MacroProdottiIds contain the filter's Id.
                var elementList = this.ElencoCassonetti.Select(x => new BatteriaCassonettiSmartyMapElement(x)).Where(y => y.BatteriaCassonetti.MacroProdottiIds.Contains(filterMacroProdotto.Id));
                this.LoadMapElement(elementList);
            }

            Device.BeginInvokeOnMainThread(async () => await this.HidePanel());
        }

        /// <summary>
        /// Adds a home pin only when home coordinates are saved. It gets no selection handlers, so
        /// tapping it never opens the detail panel.
        /// </summary>
        private void LoadPinHome()
        {
            if (!Settings.Current.CoordinateIndirizzoCasaSelezionato.HasValue)
                return;

            var mapElement = new IndirizzoCasaMapElement(Settings.Current.CoordinateIndirizzoCasaSelezionato.Value);
            var customPin = new CustomPin
            {
                Position = new Position(mapElement.Latitude, mapElement.Longitude),
                Label = mapElement.Title,
                MapElement = mapElement
            };

            this.MainMap.Pins.Add(customPin);
        }

        /// <summary>
        /// Every element passed here must be a BatteriaCassonettiSmartyMapElement, because its pins
        /// get selection handlers and BindDetailPanel casts MapElement to that type.
        /// </summary>
        private void LoadMapElement(IEnumerable<IMapElement> elements)
        {
            foreach (var element in elements)
            {
                CustomPin customPin = new CustomPin
                {
                    Position = new Position(element.Latitude, element.Longitude),
                    Label = element.Title,
                    Address = element.Subtitle,
                    MapElement = element
                };
                // Handlers belong to the pin objects, which are dropped when LoadElements next
                // clears the map.
                customPin.OnSelectedPin += OnSelectedPin;
                customPin.OnUnselectedPin += OnUnselectedPin;

                this.MainMap.Pins.Add(customPin);
            }



            this.MainMap?.OnLoad?.Invoke();
        }

        /// <summary>
        /// Selecting a real pin discards any temporary search pin, centres the map on the selection
        /// and shows its details.
        /// </summary>
        async void OnSelectedPin(object sender, EventArgs e)
        {
            //ripulisce eventuali tap su mappa
            this.RemoveGenericPin();

            var customPin = (CustomPin)sender;

            this.MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(customPin.Position.Latitude, customPin.Position.Longitude), MainMap.ZoomLevel));

            await this.ShowPanel(customPin);
        }

        async void OnUnselectedPin(object sender, EventArgs e) => await this.HidePanel();

        /// <summary>
        /// Binds the data before fading in, because the margins and height computed below depend on
        /// SelectedPinItem.
        /// </summary>
        private async Task ShowPanel(CustomPin customPin)
        {
            this.BindDetailPanel(customPin);

            await this.DetailPanel.FadeTo(1, 250, Easing.SpringIn);

            this.DetailPanel.InputTransparent = false;
            this.DragPanel.InputTransparent = false;

            var dragRightMargin = 5;
            var dragBottomMargin = 5;

            // Extra right margin when the item has a detail or a phone number. With more than five
            // pittogrammas the panel is shorter and gets a bottom margin. For example, seven
            // pittogrammas plus a phone give Thickness(5,5,60,60) and height 120; exactly five
            // give height 180 and bottom margin 5.
            if (this.SelectedPinItem.HasDetail || this.SelectedPinItem.HasPhoneNumber)
                dragRightMargin = 60;

            if (this.SelectedPinItem.HasPittogrammas && this.SelectedPinItem.Pittogrammas.Count > 5)
            {
                dragBottomMargin = 60;
                this.DragPanel.HeightRequest = 120;
            }
            else
                this.DragPanel.HeightRequest = 180;

            this.DragPanel.Margin = new Thickness(5, 5, dragRightMargin, dragBottomMargin);
        }

        private async Task HidePanel()
        {
            // Input is disabled before the 350 ms fade-out starts, so taps pass through to the map
            // while the panel fades.
            this.DetailPanel.InputTransparent = true;
            this.DragPanel.InputTransparent = true;
            await this.DetailPanel.FadeTo(0, 350, Easing.SpringIn);
        }

        private void BindDetailPanel(CustomPin customPin)
        {
            // A new object each time, so the SelectedPinItem setter always raises a change.
            this.SelectedPinItem = new SelectedPinItemCassonettoSmarty
            {
                Title = customPin.MapElement.Title,
                Address = customPin.Address,
                Color = customPin.MapElement.Color,
                Icon = customPin.MapElement.FilterIcon,
                PhoneNumber = customPin.MapElement.PhoneNumber,
                Notes = customPin.Note,
            };

            var elementMapPresidio = (BatteriaCassonettiSmartyMapElement)customPin.MapElement;

            // One pittogramma per MacroProdotto of the selected item, in the item's own order.
            this.SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(elementMapPresidio.BatteriaCassonetti.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
            this.SelectedPinItem.CassonettiSmarty = elementMapPresidio.BatteriaCassonetti.CassonettiSmarty.ToList();

            base.OnPropertyChanged(nameof(this.SelectedPinItem));
            base.OnPropertyChanged(nameof(this.SelectedPinItem.Pittogrammas));
            base.OnPropertyChanged(nameof(this.SelectedPinItem.CassonettiSmarty));
        }

        async void ButtonSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            // The fetch runs first and the temporary pin is cleared afterwards; on a successful
            // fetch LoadElements has already removed the pin from the map, so this call resets
            // PointToSearchFrom and hides the button.
            await this.SetCoordsAndFindSmarty(TypeCoords.TemporaryPin);
            //ripulisce eventuali tap su mappa
            this.RemoveGenericPin();
        }

        /// <summary>
        /// Swipe-to-dismiss: only a rightward drag moves the panel. On release it springs back if
        /// it moved less than a third of its width, otherwise it slides off. For a width of 300,
        /// releasing at 80 springs back and releasing at 120 dismisses.
        /// </summary>
        void DetailPanel_PanUpdated(System.Object sender, Xamarin.Forms.PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    if (e.TotalX > 0)
                        this.DetailPanel.TranslationX = e.TotalX;
                    break;

                case GestureStatus.Completed:
                    if (this.DetailPanel.TranslationX < this.DetailPanel.Width / 3)
                        this.DetailPanel.Animate("backToPosition", (arg) => this.DetailPanel.TranslationX = arg, this.DetailPanel.TranslationX, 0, 16, 500, Easing.SpringOut);
                    else
                        this.DetailPanel.Animate("goAway", (arg) => this.DetailPanel.TranslationX = arg, this.DetailPanel.TranslationX, this.DetailPanel.Width, 16, 200, Easing.SinIn, (arg1, arg2) =>
                        {
                            this.DetailPanel.Opacity = 0;
                            this.DetailPanel.TranslationX = 0;
                            this.DetailPanel.InputTransparent = true;
                            this.DragPanel.InputTransparent = true;
                        });
                    break;

                default:
                    break;
            }
        }

        private async Task GoToScegliComune()
        {
            // Opens a modal through MainPage.Instance.Navigation rather than this page's own
            // Navigation; the key string is passed to OpenModalPageSingleClickAsync.
            await MainPage.Instance.Navigation.OpenModalPageSingleClickAsync(new NavigationPage(new SelezioneIndirizzoCassonettoNFCPage()), "GoToScegliComune");
        }

        /// <summary>
        /// Shows LegendaMappaPage as a popup over the map.
        /// </summary>
        private async Task OpenLegenda()
        {
            var popupPage = new LegendaMappaPage();
            await Navigation.PushPopupAsync(popupPage);
        }
        #endregion Methods
    }
}
