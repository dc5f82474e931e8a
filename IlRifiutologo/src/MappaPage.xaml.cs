/*
 * Shows the user's waste-collection points on a map, with a row of filter buttons that each pick
 * one category of points from Data.DataManager.UserData. LoadFilters makes one FilterElement for
 * each category whose list has items and enables the first one. Tapping a filter enables only that
 * filter and calls LoadElements, which clears the pins, adds the home pin again and adds pins for
 * that category through LoadMapElement. Selecting a pin centres the map and fills SelectedPinItem
 * through BindDetailPanel, then fades in the detail panel. Deselecting, picking a new filter or
 * swiping the panel away hides it. The _firstLoad flag makes OnAppearing rebuild filters and pins,
 * and it is set again whenever DataManager reports new data.
 */
#region Using Directives

using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MappaPage : ContentPage
    {
        #region Private Fields  

        /// <summary>
        /// Set to true only inside the callback given to PermissionUtility in OnAppearing, and
        /// never reset. OnAppearing and OnDisappearing copy it to MainMap.IsShowingUser.
        /// </summary>
        bool _isShowingUser;
        SelectedPinItem _selectedPinItem;

        #endregion

        #region Public Properties

        /// <summary>
        /// Bound by the XAML through BindingContext = this. The setter raises PropertyChanged only
        /// when the new value is not Equals to the old one. BindDetailPanel later sets TapCommand
        /// and Pittogrammas on the instance without going through this setter, which is why it
        /// raises the notification again itself.
        /// </summary>
        public SelectedPinItem SelectedPinItem
        {
            get => _selectedPinItem;
            set
            {
                if (Equals(_selectedPinItem, value)) return;
                _selectedPinItem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True at construction and after every DataManager.OnDataUpdated. OnAppearing clears it,
        /// so each data update causes one rebuild of filters and pins, the next time the page
        /// appears rather than at once.
        /// </summary>
        bool _firstLoad = true;


        /// <summary>
        /// Bound to the filter buttons. LoadFilters swaps its whole content in a single
        /// ReplaceRange.
        /// </summary>
        public ObservableRangeCollection<FilterElement> Filters { get; } = new ObservableRangeCollection<FilterElement>();

        #endregion

        #region Constructors

        public MappaPage()
        {
            InitializeComponent();
            // Makes the page its own binding source, so the XAML binds straight to Filters,
            // SelectedPinItem and the named panels' data.
            BindingContext = this;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The handler only raises the flag and does not reload, so the rebuild waits for
            // OnAppearing.
            Data.DataManager.OnDataUpdated += (UserData data) =>
            {
                _firstLoad = true;
            };
            // Builds the filters at once. Because _firstLoad starts true, OnAppearing builds them
            // again on the first appearance.
            LoadFilters();
        }

        #endregion

        #region Overriden Methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstLoad)
            {
                // Awaited first so that _isShowingUser is already decided when it is copied to the
                // map below.
                await PermissionUtility.InvokeWithPermissionsCheck<Permissions.LocationWhenInUse>(()=> 
                {
                    _isShowingUser = true;
                });
                // LoadFilters enables the first filter, and the next line loads pins for that same
                // filter, so the enabled button matches the pins shown. For example, if
                // StazioniEcologiche is empty but IsoleInterrate has items, the first filter and
                // the pins shown are both for IsoleInterrate.
                LoadFilters();
                if (Filters.FirstOrDefault() != null)
                    LoadElements(Filters.First().Type);
                _firstLoad = false;
            }
            // Assigned only when true, so this step never turns the user position off on the map.
            if (_isShowingUser)
                MainMap.IsShowingUser = _isShowingUser;
            // The null-conditionals skip the call when the map or its OnLoad handler is null.
            MainMap?.OnLoad?.Invoke();
            App.Logger?.TrackPage("mappa");

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Puts the map's user-position setting back to the page's flag as the page goes away.
            MainMap.IsShowingUser = _isShowingUser;
        }

        #endregion

        #region Methods
        /// <summary>
        /// The order of the if blocks below sets the order of the buttons. If anything throws, for
        /// example when UserData or Comune is null, the error is reported and Filters keeps its
        /// earlier content unless ReplaceRange already ran.
        /// </summary>
        void LoadFilters()
        {
            try
            {
                // One command is shared by every filter, and its parameter must be the tapped
                // FilterElement because of the cast. Tapping the filter that is already enabled
                // returns early, so no reload happens. Otherwise the loop enables only the filters
                // whose Type matches, which works like a group of radio buttons.
                var command = new Command((filterObject) =>
                {
                    FilterElement filter = (FilterElement)filterObject;
                    if (filter.IsEnabled)
                        return;

                    foreach (FilterElement fe in Filters)
                    {
                        fe.IsEnabled = fe.Type == filter.Type;
                    }

                    LoadElements(filter.Type);
                    // Logs the choice under the filter's visible text.
                    App.Logger?.TrackEvent("selezione_filtro_mappa", new Dictionary<string, string>() { { "filtro", filter.Text } });
                });
                List<FilterElement> filters = new List<FilterElement>();
                // The label depends on the Azienda Id. Two specific ids each get their own text,
                // and every other id gets "Stazioni ecologiche".
                if (Data.DataManager.UserData.StazioniEcologiche.Any())
                {
                    string titleFiltro = "";
                    if (Data.DataManager.UserData.Comune.Azienda.Id == Aziende.Norsavik)
                        titleFiltro = "Centri di raccolta";
                    else if (Data.DataManager.UserData.Comune.Azienda.Id == Aziende.TeldeVex)
                        titleFiltro = "Centri di raccolta differenziata";
                    else
                        titleFiltro = "Stazioni ecologiche";
                    filters.Add(new FilterElement()
                    {
                        Text = titleFiltro,
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_staz_eco"),
                        DisabledImage = ImageSource.FromFile("filtro_staz_eco_off"),
                        Type = ElementMapType.StazioniEcologiche,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.IsoleInterrate.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Isole interrate",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_mini_isole"),
                        DisabledImage = ImageSource.FromFile("filtro_mini_isole_off"),
                        Type = ElementMapType.IsoleInterrate,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.CasetteSmartyNonResidenti.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Casette smarty",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_casetta_smarty_non_residenti"),
                        DisabledImage = ImageSource.FromFile("filtro_casetta_smarty_non_residenti_off"),
                        Type = ElementMapType.CasettaSmartyNonResidenti,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiRaccolta.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Punti di raccolta itineranti/Ecomobili",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_itineranti"),
                        DisabledImage = ImageSource.FromFile("filtro_itineranti_off"),
                        Type = ElementMapType.PuntiRaccoltaItineranti,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiRaccoltaFissi.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Raccolte differenziate particolari",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_fissi"),
                        DisabledImage = ImageSource.FromFile("filtro_fissi_off"),
                        Type = ElementMapType.PuntiRaccoltaFissi,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiRaccoltaFissiFarmaci.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Farmaci",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_farmaci"),
                        DisabledImage = ImageSource.FromFile("filtro_farmaci_off"),
                        Type = ElementMapType.PuntiRaccoltaFissiFarmaci,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiRaccoltaFissiOliAlimentari.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Oli alimentari",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_olio"),
                        DisabledImage = ImageSource.FromFile("filtro_olio_off"),
                        Type = ElementMapType.PuntiRaccoltaFissiOliALimentari,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiRaccoltaFissiAbitiUsati.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Abiti usati",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_abiti"),
                        DisabledImage = ImageSource.FromFile("filtro_abiti_off"),
                        Type = ElementMapType.PuntiRaccoltaFissiAbitiUsati,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiRaccoltaFissiRaee.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Raee",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_raee"),
                        DisabledImage = ImageSource.FromFile("filtro_raee_off"),
                        Type = ElementMapType.PuntiRaccoltaFissiRaee,
                        TapCommand = command
                    });
                }
                // This single filter appears if either Onlus or BoxRiusoCambiaFinale has items.
                // LoadElements draws both lists when it is chosen.
                if (Data.DataManager.UserData.Onlus.Any() || Data.DataManager.UserData.BoxRiusoCambiaFinale.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Riuso: cambia il finale",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_onlus"),
                        DisabledImage = ImageSource.FromFile("filtro_onlus_off"),
                        Type = ElementMapType.Onlus,
                        TapCommand = command
                    });
                }
                if (Data.DataManager.UserData.PuntiDiDistribuzione.Any())
                {
                    filters.Add(new FilterElement()
                    {
                        Text = "Distribuzione materiali",
                        IsEnabled = false,
                        EnabledImage = ImageSource.FromFile("filtro_uffici"),
                        DisabledImage = ImageSource.FromFile("filtro_uffici_off"),
                        Type = ElementMapType.PuntiDiDistribuzione,
                        TapCommand = command
                    });
                }
                // The first filter is enabled after ReplaceRange, on the same instance that
                // Filters now holds, so the bound button updates. When every list is empty,
                // Filters ends up empty, nothing is enabled and OnAppearing loads no category
                // pins.
                Filters.ReplaceRange(filters);
                var firstFilter = filters?.FirstOrDefault();
                if (firstFilter != null)
                    firstFilter.IsEnabled = true;
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
            }
        }
        /// <summary>
        /// Clears the pins, adds the home pin and then adds the chosen category's pins, so the home
        /// pin comes back on every reload whenever coordinates are set. A type not listed in the
        /// switch leaves only the home pin. The panel is hidden last because the selected pin no
        /// longer matches what is on the map.
        /// </summary>
        void LoadElements(ElementMapType filterType)
        {
            MainMap.Pins.Clear();
            LoadPinHome();
            switch (filterType)
            {
                case ElementMapType.StazioniEcologiche:
                    LoadMapElement(Data.DataManager.UserData.StazioniEcologiche.Select(x => new StazioneEcologicaMapElement(x)));
                    break;
                case ElementMapType.IsoleInterrate:
                    LoadMapElement(Data.DataManager.UserData.IsoleInterrate.Select(x => new IsolaInterrataMapElement(x)));
                    break;
                case ElementMapType.PuntiDiDistribuzione:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiDistribuzione.Select(x => new PuntoDiDistribuzioneMapElement(x)));
                    break;
                case ElementMapType.Onlus:
                    LoadMapElement(Data.DataManager.UserData.Onlus.Select(x => new OnlusMapElement(x)));
                    LoadMapElement(Data.DataManager.UserData.BoxRiusoCambiaFinale.Select(x => new BoxRiusoCambiaFinaleMapElement(x)));
                    break;
                case ElementMapType.PuntiRaccoltaItineranti:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiRaccolta.Select(x => new PuntoDiRaccoltaItinerantiMapElement(x)));
                    break;
                case ElementMapType.PuntiRaccoltaFissi:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiRaccoltaFissi.Select(x => new PuntoDiRaccoltaFissoMapElement(x)));
                    break;
                case ElementMapType.PuntiRaccoltaFissiFarmaci:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiRaccoltaFissiFarmaci.Select(x => new FarmaciMapElement(x)));
                    break;
                case ElementMapType.PuntiRaccoltaFissiOliALimentari:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiRaccoltaFissiOliAlimentari.Select(x => new OlioMapElement(x)));
                    break;
                case ElementMapType.PuntiRaccoltaFissiAbitiUsati:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiRaccoltaFissiAbitiUsati.Select(x => new AbitiMapElement(x)));
                    break;
                case ElementMapType.PuntiRaccoltaFissiRaee:
                    LoadMapElement(Data.DataManager.UserData.PuntiDiRaccoltaFissiRaee.Select(x => new RaeeMapElement(x)));
                    break;
                case ElementMapType.CasettaSmartyNonResidenti:
                    LoadMapElement(Data.DataManager.UserData.CasetteSmartyNonResidenti.Select(x => new CasettaSmartyNonResidentiMapElement(x)));
                    break;
                default:
                    break;
            }
            // Marshalled to the main thread because HidePanel animates the view.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await HidePanel();
            });
        }
        /// <summary>
        /// The home pin gets no OnSelectedPin or OnUnselectedPin handlers, so tapping it never
        /// opens the detail panel. It also has no Address.
        /// </summary>
        private void LoadPinHome()
        {
            //Crea il pin che indica casa dell'utente
            if (!Settings.Current.CoordinateIndirizzoCasaSelezionato.HasValue)
                return;
            IndirizzoCasaMapElement homeElementMap = new IndirizzoCasaMapElement(Settings.Current.CoordinateIndirizzoCasaSelezionato.Value);

            CustomPin homePin = new CustomPin()
            {
                Position = new Xamarin.Forms.Maps.Position(homeElementMap.Latitude, homeElementMap.Longitude),
                Label = homeElementMap.Title,
                MapElement = homeElementMap
            };
            MainMap.Pins.Add(homePin);
        }
        /// <summary>
        /// Each pin keeps its IMapElement so BindDetailPanel can read the type-specific data later.
        /// OnLoad is invoked at the end of every call, so the Onlus filter, which calls this twice,
        /// triggers it twice.
        /// </summary>
        void LoadMapElement(IEnumerable<IMapElement> elements)
        {
            foreach (var element in elements)
            {
                CustomPin customPin = new CustomPin()
                {
                    Position = new Xamarin.Forms.Maps.Position(element.Latitude, element.Longitude),
                    Label = element.Title,
                    Address = element.Subtitle,
                    MapElement = element
                };
                if(customPin.MapElement.Type == ElementMapType.StazioniEcologiche)
                {
                    // Appended with +=, and a null Note becomes just this text.
                    customPin.Note += "Clicca su dettaglio per vedere sconti e limiti.";
                }
                // Both handlers are attached to each pin. Selecting opens the panel and
                // unselecting hides it.
                customPin.OnSelectedPin += OnSelectedPin;
                customPin.OnUnselectedPin += OnUnselectedPin;
                MainMap.Pins.Add(customPin);
            }
            MainMap?.OnLoad?.Invoke();
        }


        #endregion

        #region Events
        private async void OnSelectedPin(object sender, EventArgs e)
        {
            CustomPin customPin = (CustomPin)sender;
            // Re-centres on the pin and reuses the map's current ZoomLevel as the radius, so only
            // the centre moves.
            MainMap.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(customPin.Position.Latitude, customPin.Position.Longitude), MainMap.ZoomLevel));
            await ShowPanel(customPin);
        }
        private async void OnUnselectedPin(object sender, EventArgs e)
        {
            await HidePanel();
        }

        /// <summary>
        /// Binds first because the margin choices below read the freshly built SelectedPinItem. The
        /// panel takes input only after the 250 ms fade-in ends. For example, a pin with a phone
        /// number and 8 pittograms gets Margin (5,5,60,60) and HeightRequest 120. A pin with
        /// neither a detail nor a phone number and 3 pittograms gets (5,5,5,5) and 180.
        /// </summary>
        async Task ShowPanel(CustomPin customPin)
        {

            BindDetailPanel(customPin);
            await DetailPanel.FadeTo(1, 250, Xamarin.Forms.Easing.SpringIn);
            DetailPanel.InputTransparent = false;
            DragPanel.InputTransparent = false;
            int widthMargin = 5;
            int heightMargin = 5;
            if (SelectedPinItem.HasDetail || SelectedPinItem.HasPhoneNumber)
                widthMargin = 60;
            if (SelectedPinItem.HasPittogrammas && SelectedPinItem.Pittogrammas.Count > 5)
            {
                heightMargin = 60;
                DragPanel.HeightRequest = 120;
            }
            else
            {
                DragPanel.HeightRequest = 180;
            }
            DragPanel.Margin = new Thickness(5, 5, widthMargin, heightMargin);
        }

        /// <summary>
        /// Input is turned off before the 350 ms fade, so taps during the fade do not reach the
        /// panel. TranslationX is left as it is.
        /// </summary>
        async Task HidePanel()
        {
            DetailPanel.InputTransparent = true;
            DragPanel.InputTransparent = true;
            await DetailPanel.FadeTo(0, 350, Xamarin.Forms.Easing.SpringIn);

        }

        /// <summary>
        /// Every selection builds a new SelectedPinItem, so TapCommand and Pittogrammas from the
        /// previous pin never carry over. Types without a case here, such as those with no
        /// TapCommand set, leave those properties unset.
        /// </summary>
        void BindDetailPanel(CustomPin customPin)
        {
            //Resetta il valore e modifica con i nuovi valori.
            SelectedPinItem = new SelectedPinItem()
            {
                Title = customPin.MapElement.Title,
                Address = customPin.Address,
                Color = customPin.MapElement.Color,
                Icon = customPin.MapElement.FilterIcon,
                PhoneNumber = customPin.MapElement.PhoneNumber,
                Notes = customPin.Note
            };

            switch (customPin.MapElement.Type)
            {
                case ElementMapType.StazioniEcologiche:
                    // The cast and the Id lookup happen when the user taps, through the captured
                    // customPin.
                    SelectedPinItem.TapCommand = new Command(async () =>
                    {
                        StazioneEcologicaMapElement el = (StazioneEcologicaMapElement)customPin.MapElement;
                        await MainPage.Instance.ChangePage(new DettaglioStazioneEcologicaPage(el.Stazione.Id));
                    });
                    break;
                case ElementMapType.IsoleInterrate:
                    // Shows one pittogram per MacroProdotto of the island. No TapCommand is set
                    // for this type.
                    IsolaInterrataMapElement iim = (IsolaInterrataMapElement)customPin.MapElement;
                    //Modifica informazioni dinamiche 
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(iim.Isola.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));

                    break;
                case ElementMapType.PuntiRaccoltaItineranti:
                    PuntoDiRaccoltaItinerantiMapElement pdri = (PuntoDiRaccoltaItinerantiMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(pdri.PuntoDiRaccolta.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
                    SelectedPinItem.TapCommand = new Command(async () =>
                    {
                        // Passes the whole PuntoDiRaccolta object, while the other detail pages
                        // receive only an Id.
                        await MainPage.Instance.ChangePage(new DettaglioPuntoDiRaccoltaItinerantePage(pdri.PuntoDiRaccolta));
                    });
                    break;
                case ElementMapType.PuntiDiDistribuzione:
                    SelectedPinItem.TapCommand = new Command(async () =>
                    {
                        PuntoDiDistribuzioneMapElement el = (PuntoDiDistribuzioneMapElement)customPin.MapElement;
                        await MainPage.Instance.ChangePage(new DettaglioPuntoDiDistribuzionePage(el.PuntoDiDistribuzione.Id));
                    });
                    break;
                case ElementMapType.PuntiRaccoltaFissi:
                case ElementMapType.PuntiRaccoltaFissiFarmaci:
                case ElementMapType.PuntiRaccoltaFissiOliALimentari:
                case ElementMapType.PuntiRaccoltaFissiAbitiUsati:
                case ElementMapType.PuntiRaccoltaFissiRaee:
                case ElementMapType.CasettaSmartyNonResidenti:
                    // All six types share this cast, so each of their map elements must be a
                    // PuntoDiRaccoltaFissoMapElement, or the cast throws.
                    PuntoDiRaccoltaFissoMapElement pdrf = (PuntoDiRaccoltaFissoMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(pdrf.PuntoDiRaccoltaFisso.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
                    break;
                case ElementMapType.Onlus:
                    var onlus = (OnlusMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(onlus.Onlus.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));

                    // A tap action is set only when the link is not empty.
                    if (!string.IsNullOrEmpty(onlus.Link))
                    {
                        SelectedPinItem.TapCommand = new Command(async () =>
                        {
                            await App.GoToUrl(onlus.Link.Contains("http") ? onlus.Link : $"http://{onlus.Link}");
                        });
                    }
                    break;
            }
            // Raised explicitly because the changes made after the assignment did not go through
            // the setter. nameof gives "Pittogrammas", and that is raised on the page.
            OnPropertyChanged(nameof(SelectedPinItem));
            OnPropertyChanged(nameof(SelectedPinItem.Pittogrammas));
        }


        #endregion

        private void HandleCall_Tapped(object sender, EventArgs e)
        {
            // Uses the phone number of whichever pin is currently bound.
            GenericUtility.CallNumber(SelectedPinItem.PhoneNumber);
        }

        /// <summary>
        /// Lets the user swipe the panel away to the right. While dragging, only positive TotalX
        /// moves the panel, so a leftward drag leaves it at its last rightward offset. On release,
        /// an offset under a third of the width springs back over 500 ms. Otherwise the panel
        /// slides off over 200 ms and then resets opacity, offset and input, ending in the same
        /// state as HidePanel. For example, with a width of 300 the threshold is 100, so a release
        /// at 80 springs back and a release at 120 dismisses the panel.
        /// </summary>
        private void DetailPanel_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    break;
                case GestureStatus.Running:
                    if (e.TotalX > 0)
                    {
                        DetailPanel.TranslationX = e.TotalX;
                    }
                    break;
                case GestureStatus.Completed:
                    if (DetailPanel.TranslationX < DetailPanel.Width / 3d)
                    {
                        DetailPanel.Animate("backToPosition", x => DetailPanel.TranslationX = x, DetailPanel.TranslationX, 0, 16, 500, Easing.SpringOut);
                    }
                    else
                    {
                        DetailPanel.Animate("goAway", x => DetailPanel.TranslationX = x, DetailPanel.TranslationX, DetailPanel.Width, 16, 200, Easing.SinIn,(a,b)=> 
                        {
                            DetailPanel.Opacity = 0;
                            DetailPanel.TranslationX = 0;
                            DetailPanel.InputTransparent = true;
                            DragPanel.InputTransparent = true;
                        });
                    }
                    break;
            }
        }
    }
}
