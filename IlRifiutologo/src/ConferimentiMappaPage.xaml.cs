/*
 * Shows a map page of waste collection points for one category, optionally narrowed to those that
 * accept a given macroproduct. On first appearance it asks for location permission, then
 * `LoadElements` clears the map, adds a home pin and builds one `CustomPin` per matching element
 * through `LoadMapElement`. If requested, `GoToNearest` then centres on the closest pin of the
 * category; otherwise the map's `OnLoad` callback runs. Selecting a pin fills `SelectedPinItem`
 * and fades in a detail panel, which the user can dismiss by swiping it right. `_goToNearest` and
 * `_firstLoad` are flags that each switch off after their first use, so later appearances reuse
 * the pins already on the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace IlRifiutologo
{
    public partial class ConferimentiMappaPage : ContentPage
    {
        #region fields

        /// <summary>
        /// Category chosen at construction; it drives the data loaded, the nearest-pin search and
        /// the analytics "filtro" value, and it never changes for the life of the page.
        /// </summary>
        private readonly ElementMapType _prefilterType;
        /// <summary>
        /// Cleared by `LoadMapElement` after its first use, so the jump to the nearest pin happens
        /// at most once per page.
        /// </summary>
        private bool _goToNearest;
        /// <summary>
        /// When null, every element of the category is shown; otherwise only elements whose
        /// `MacroProdotti` contain this id.
        /// </summary>
        private readonly int? _idMacroprodotto;
        /// <summary>
        /// True until the first `OnAppearing` has finished loading; `OnDisappearing` also reads it
        /// to decide whether to keep the user location on.
        /// </summary>
        private bool _firstLoad = true;

        /// <summary>
        /// Backing field for the detail panel's data, bound through the page's own
        /// `BindingContext`.
        /// </summary>
        private SelectedPinItem _selectedPinItem;
        public SelectedPinItem SelectedPinItem
        {
            get => _selectedPinItem;
            set
            {
                // Skips the change notification when the same or an equal item is assigned again,
                // so bindings are not refreshed needlessly.
                if (Equals(_selectedPinItem, value))
                    return;
                _selectedPinItem = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public ConferimentiMappaPage(ElementMapType filterType, bool goToNearest, int? idMacroprodotto = null)
        {
            InitializeComponent();
            _prefilterType = filterType;
            _goToNearest = goToNearest;
            _idMacroprodotto = idMacroprodotto;
            // The page is its own binding source, so XAML bindings resolve against
            // `SelectedPinItem` and the other page members.
            BindingContext = this;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        #region overrides

        /// <summary>
        /// Runs on every appearance, but pins load only once; the Android delay and the analytics
        /// calls run every time.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstLoad)
            {
                // User location is shown only if `LocationWhenInUse` is granted through the
                // permission helper; loading continues in either case.
                await PermissionUtility.InvokeWithPermissionsCheck<Permissions.LocationWhenInUse>(() => { MainMap.IsShowingUser = true; });
                await LoadElements(_prefilterType);
                // Set only after loading completes, so a disappearance during the awaits above
                // still sees the page as not yet loaded.
                _firstLoad = false;
            }
            if (Device.RuntimePlatform == "Android")
            {
                // On Android, `OnLoad` is invoked again after a one-second pause, including on
                // returns to the page, not just on first load.
                await Task.Delay(1000);
                MainMap?.OnLoad?.Invoke();
            }

            App.Logger?.TrackPage("mappa_conferimenti");
            // `SingleOrDefault` returns null when no id matches, including when `_idMacroprodotto`
            // is null, and then the event records an empty string. It throws if two macroproducts
            // share the id.
            var idMacro =  DataManager.Lookups.MacroProdotti.SingleOrDefault(x => x.Id == _idMacroprodotto);
            App.Logger?.TrackEvent("mappa_conferimenti",
                new Dictionary<string, string>
                {
                    {"filtro", _prefilterType.ToString()},
                    {"macroprodotto", string.IsNullOrWhiteSpace(idMacro?.Descrizione) ? "" : idMacro.Descrizione}
                });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Same as `IsShowingUser = IsShowingUser && !_firstLoad`: if the page goes away before
            // its first load finished, user tracking is switched off; after that it is left as it
            // is.
            MainMap.IsShowingUser &= !_firstLoad;
        }

        #endregion

        #region methods
        /// <summary>
        /// Picks the pins whose element matches the page category by runtime type, asks
        /// `MapUtility.GetNearestPin` for the closest one, and zooms to a 400 m radius around it.
        /// The home pin has an `IndirizzoCasaMapElement`, so none of the type tests select it. The
        /// ifs are independent, but only the one matching `_prefilterType` runs. A category with no
        /// branch leaves `pin` null and the map is not moved.
        /// </summary>
        private async Task GoToNearest()
        {
            CustomPin pin = null;
            if (_prefilterType == ElementMapType.StazioniEcologiche)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is StazioneEcologicaMapElement).ToList());
            if (_prefilterType == ElementMapType.IsoleInterrate)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is IsolaInterrataMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiDiDistribuzione)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is PuntoDiDistribuzioneMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiRaccoltaFissi)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is PuntoDiRaccoltaFissoMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiRaccoltaFissiAbitiUsati)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is AbitiMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiRaccoltaFissiFarmaci)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is FarmaciMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiRaccoltaFissiOliALimentari)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is OlioMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiRaccoltaFissiRaee)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is RaeeMapElement).ToList());
            if (_prefilterType == ElementMapType.PuntiRaccoltaItineranti)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is PuntoDiRaccoltaItinerantiMapElement).ToList());
            if (_prefilterType == ElementMapType.CasettaSmartyNonResidenti)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is CasettaSmartyNonResidentiMapElement).ToList());
            if (_prefilterType == ElementMapType.Onlus)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is OnlusMapElement).ToList());
            if (_prefilterType == ElementMapType.BoxRiusoCambiaFinale)
                pin = await MapUtility.GetNearestPin(MainMap.Pins.Select(x => x as CustomPin).Where(y => y.MapElement is BoxRiusoCambiaFinaleMapElement).ToList());
            // No pin found (empty category or no branch) means the current map region is kept.
            if (pin == null)
                return;
            // The move is posted to the main thread because the code after the awaits above may be
            // running on another thread.
            Device.BeginInvokeOnMainThread(() => { MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(pin.Position.Latitude, pin.Position.Longitude), Distance.FromMeters(400))); });
        }

        /// <summary>
        /// Rebuilds all pins for one category. The home pin is added first, then the category's
        /// elements, each wrapped in its map-element type. With `_idMacroprodotto` set, an element
        /// is kept only if one of its `MacroProdotti` has that id. For example, id 7 keeps a
        /// station listing macroproducts 3 and 7 and drops one listing only 3. A filter type with
        /// no case leaves just the home pin and never calls `LoadMapElement`, so neither
        /// `GoToNearest` nor `OnLoad` runs.
        /// </summary>
        private async Task LoadElements(ElementMapType filterType)
        {
            // Clearing first keeps the map from holding duplicate pins if this is called more than
            // once.
            MainMap.Pins.Clear();
            LoadPinHome();
            switch (filterType)
            {
                case ElementMapType.StazioniEcologiche:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.StazioniEcologiche.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null).Select(x => new StazioneEcologicaMapElement(x))); 
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.StazioniEcologiche.Select(x => new StazioneEcologicaMapElement(x))
                        );
                    }


                    break;
                case ElementMapType.IsoleInterrate:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.IsoleInterrate.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new IsolaInterrataMapElement(x))
                        );
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.IsoleInterrate.Select(x => new IsolaInterrataMapElement(x))
                        );
                    }
                    break;
                case ElementMapType.PuntiDiDistribuzione:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiDistribuzione.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new PuntoDiDistribuzioneMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiDistribuzione.Select(x => new PuntoDiDistribuzioneMapElement(x)));
                    }
                    break;
                case ElementMapType.Onlus:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.Onlus.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new OnlusMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.Onlus.Select(x => new OnlusMapElement(x)));
                    }
                    break;
                case ElementMapType.BoxRiusoCambiaFinale:
                    if (_idMacroprodotto != null)
                    {
                       await LoadMapElement(DataManager.UserData.BoxRiusoCambiaFinale
                            .Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new BoxRiusoCambiaFinaleMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.BoxRiusoCambiaFinale.Select(x => new BoxRiusoCambiaFinaleMapElement(x)));
                    }
                    break;
                // The itinerant category reads from `UserData.PuntiDiRaccolta`, not from a
                // collection named after the category.
                case ElementMapType.PuntiRaccoltaItineranti:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccolta.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new PuntoDiRaccoltaItinerantiMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccolta.Select(x => new PuntoDiRaccoltaItinerantiMapElement(x))
                        );
                    }

                    break;
                case ElementMapType.PuntiRaccoltaFissi:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissi.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new PuntoDiRaccoltaFissoMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissi.Select(x => new PuntoDiRaccoltaFissoMapElement(x)));
                    }
                    break;
                case ElementMapType.PuntiRaccoltaFissiFarmaci:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiFarmaci.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new FarmaciMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiFarmaci.Select(x => new FarmaciMapElement(x)));
                    }
                    break;
                case ElementMapType.PuntiRaccoltaFissiAbitiUsati:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiAbitiUsati.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new AbitiMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiAbitiUsati.Select(x => new AbitiMapElement(x)));
                    }
                    break;
                case ElementMapType.PuntiRaccoltaFissiOliALimentari:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiOliAlimentari.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new OlioMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiOliAlimentari.Select(x => new OlioMapElement(x)));
                    }
                    break;
                case ElementMapType.PuntiRaccoltaFissiRaee:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiRaee.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new RaeeMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.PuntiDiRaccoltaFissiRaee.Select(x => new RaeeMapElement(x)));
                    }
                    break;
                case ElementMapType.CasettaSmartyNonResidenti:
                    if (_idMacroprodotto != null)
                    {
                        await LoadMapElement(DataManager.UserData.CasetteSmartyNonResidenti.Where(x => x.MacroProdotti.FirstOrDefault(z => z.Id == _idMacroprodotto) != null)
                            .Select(x => new CasettaSmartyNonResidentiMapElement(x)));
                    }
                    else
                    {
                        await LoadMapElement(DataManager.UserData.CasetteSmartyNonResidenti.Select(x => new CasettaSmartyNonResidentiMapElement(x)));
                    }
                    break;

            }
        }

        /// <summary>
        /// Adds a pin for the saved home address when one has been chosen, and does nothing
        /// otherwise. No selection handlers are attached, so selecting it never opens the detail
        /// panel.
        /// </summary>
        private void LoadPinHome()
        {
            if (!Settings.Current.CoordinateIndirizzoCasaSelezionato.HasValue )
                return;
            var mapElement = new IndirizzoCasaMapElement(Settings.Current.CoordinateIndirizzoCasaSelezionato.Value);
            var pin = new CustomPin()
            {
                Position = new Position(mapElement.Latitude, mapElement.Longitude),
                Label = mapElement.Title,
                MapElement = mapElement
            };
            MainMap.Pins.Add(pin);
        }

        /// <summary>
        /// Turns each element into a `CustomPin` that carries the element itself, so later handlers
        /// can cast `MapElement` back to its concrete type. The sequence is enumerated here, so the
        /// LINQ filters above run only now. After all pins are added, it either jumps to the
        /// nearest pin once or lets the map run its `OnLoad` callback.
        /// </summary>
        private async Task LoadMapElement(IEnumerable<IMapElement> elements)
        {
            foreach (var item in elements)
            {
                var pin = new CustomPin
                {
                    Position = new Position(item.Latitude, item.Longitude),
                    Label = item.Title,
                    Address = item.Subtitle,
                    MapElement = item
                };
                if (pin.MapElement.Type == ElementMapType.StazioniEcologiche)
                {
                    // Appended with `+=`, so a null `Note` becomes just this text and an existing
                    // note keeps its text in front.
                    pin.Note += "Clicca su dettaglio per vedere sconti e limiti.";
                }
                // Both handlers are subscribed on each new pin; the pins are discarded by
                // `MainMap.Pins.Clear` without unsubscribing.
                pin.OnSelectedPin += OnSelectedPin;
                pin.OnUnselectedPin += OnUnselectedPin;
                MainMap.Pins.Add(pin);
            }
            if (_goToNearest)
            {
                // Turned off before the jump, so the nearest pin is not overridden by a view that
                // fits every pin.
                MainMap.ShowAllPins = false;
                _goToNearest = false;
                await GoToNearest();
            }
            else
                MainMap?.OnLoad?.Invoke();
        }

        private async void OnSelectedPin(object sender, EventArgs e)
        {
            var pin = sender as CustomPin;
            // Recentres on the selected pin and reuses the map's current `ZoomLevel` as the
            // radius, so selecting a pin does not change the zoom.
            MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(pin.Position.Latitude, pin.Position.Longitude), MainMap.ZoomLevel));
            await ShowPanel(pin);
        }

        private async void OnUnselectedPin(object sender, EventArgs e)
        {
            await HidePanel();
        }

        /// <summary>
        /// The panel is bound before it fades in, so it never appears with the previous pin's data.
        /// Input is enabled only after the 250 ms fade has finished.
        /// </summary>
        private async Task ShowPanel(CustomPin customPin)
        {
            BindDetailPanel(customPin);
            await DetailPanel.FadeTo(1, 250, Easing.SpringIn);
            DetailPanel.InputTransparent = false;
            DragPanel.InputTransparent = false;
        }

        private async Task HidePanel()
        {
            // Input is disabled before the 350 ms fade-out, so taps during and after the fade
            // reach the map instead of the fading panel.
            DetailPanel.InputTransparent = true;
            DragPanel.InputTransparent = true;
            await DetailPanel.FadeTo(0, 350, Easing.SpringIn);
        }

        /// <summary>
        /// Builds a new `SelectedPinItem` from the pin, then adds type-specific extras: a tap
        /// command opening a detail page or link, and/or the pictograms of the accepted
        /// macroproducts. The extras are set on the new object after assignment, so they do not
        /// raise the page's own property change. `BoxRiusoCambiaFinale` and any type without a case
        /// get neither a command nor pictograms.
        /// </summary>
        private void BindDetailPanel(CustomPin customPin)
        {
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
                    SelectedPinItem.TapCommand = new Command(async () =>
                    {
                        var se = (StazioneEcologicaMapElement)customPin.MapElement;
                        // The element is cast inside the command, so the cast happens on tap
                        // rather than when the panel is bound.
                        await MainPage.Instance.ChangePage(new DettaglioStazioneEcologicaPage(se.Stazione.Id));
                    });
                    break;
                case ElementMapType.IsoleInterrate:
                    var isola = (IsolaInterrataMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(isola.Isola.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
                    break;
                case ElementMapType.PuntiRaccoltaItineranti:
                    var pdri = (PuntoDiRaccoltaItinerantiMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(pdri.PuntoDiRaccolta.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
                    SelectedPinItem.TapCommand = new Command(async () =>
                    {
                        // Unlike the other detail pages, this one receives the whole
                        // collection-point object, captured when the panel was bound.
                        await MainPage.Instance.ChangePage(new DettaglioPuntoDiRaccoltaItinerantePage(pdri.PuntoDiRaccolta));
                    });
                    break;
                case ElementMapType.PuntiDiDistribuzione:
                    SelectedPinItem.TapCommand = new Command(async () =>
                    {
                        var pdd = (PuntoDiDistribuzioneMapElement)customPin.MapElement;
                        await MainPage.Instance.ChangePage(new DettaglioPuntoDiDistribuzionePage(pdd.PuntoDiDistribuzione.Id));
                    });
                    break;
                case ElementMapType.PuntiRaccoltaFissi:
                case ElementMapType.PuntiRaccoltaFissiFarmaci:
                case ElementMapType.PuntiRaccoltaFissiOliALimentari:
                case ElementMapType.PuntiRaccoltaFissiAbitiUsati:
                case ElementMapType.PuntiRaccoltaFissiRaee:
                case ElementMapType.CasettaSmartyNonResidenti:
                    // All six fixed-point categories, the pharmacy, oil, clothes, RAEE and Smarty
                    // ones included, share this branch, so the cast requires their elements to be
                    // `PuntoDiRaccoltaFissoMapElement` instances. Otherwise it throws
                    // `InvalidCastException`.
                    var pdrf = (PuntoDiRaccoltaFissoMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(pdrf.PuntoDiRaccoltaFisso.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
                    break;
                case ElementMapType.Onlus:

                    var onlus = (OnlusMapElement)customPin.MapElement;
                    SelectedPinItem.Pittogrammas = new List<GenericPittogrammaBinderObject>(onlus.Onlus.MacroProdotti.Select(x => new GenericPittogrammaBinderObject() { Value = x.Pittogramma }));
                    if (!string.IsNullOrEmpty(onlus.Link))
                    {
                        SelectedPinItem.TapCommand = new Command(async () =>
                            { await App.GoToUrl(onlus.Link.Contains("http") ? onlus.Link : "http://" + onlus.Link); });
                    }
                    break;
                case ElementMapType.BoxRiusoCambiaFinale:
                    break;
            }
        }

        #endregion

        #region events
        /// <summary>
        /// Dials the phone number of the pin currently shown in the panel, read from
        /// `SelectedPinItem` at tap time.
        /// </summary>
        private void HandleCall_Tapped(object sender, EventArgs e)
        {
            GenericUtility.CallNumber(SelectedPinItem.PhoneNumber);
        }

        /// <summary>
        /// Handles the swipe that dismisses the panel. While dragging, only rightward offsets move
        /// it. Leftward movement is ignored, so the panel stays at its last positive offset. On
        /// release, an offset under a third of the width springs back to 0 over 500 ms; any larger
        /// offset slides the panel fully off over 200 ms. For example, with a width of 300 the
        /// threshold is 100: a release at 80 snaps back, and a release at 120 dismisses.
        /// </summary>
        private void DetailPanel_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    if (e.TotalX > 0)
                        DetailPanel.TranslationX = e.TotalX;
                    break;
                case GestureStatus.Completed:
                    if (DetailPanel.TranslationX < DetailPanel.Width / 3)
                    {
                        DetailPanel.Animate("backToPosition", (arg) => DetailPanel.TranslationX = arg, DetailPanel.TranslationX, 0, 16, 500, Easing.SpringOut);
                    }
                    else
                    {
                        // Once off-screen, the panel ends in the same state `HidePanel` leaves:
                        // transparent, input-transparent and reset to offset 0, ready for the next
                        // `ShowPanel` fade-in.
                        DetailPanel.Animate("goAway", (arg) => DetailPanel.TranslationX = arg, DetailPanel.TranslationX, DetailPanel.Width, 16, 200, Easing.SinIn, (arg1, arg2) =>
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

        #endregion

    }
}
