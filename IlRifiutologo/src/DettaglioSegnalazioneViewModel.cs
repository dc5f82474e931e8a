/*
 * Loads one report by id from the remote service and turns it into bindable state for a detail
 * page: status flags, a category label and icon, the sent and return photos, a static map and a
 * readable address. LoadSegnalazione drives the whole load. It starts the map and address lookups
 * before decoding the report, so they run while the flags are set, and it sets LoadingComplete
 * only after both have finished. IsBusy stays true for the whole load, including the early return
 * when nothing is found. Every property raises PropertyChanged only when its value actually
 * changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace IlRifiutologo
{
    public class DettaglioSegnalazioneViewModel : ViewModelBase
    {
        public DettaglioSegnalazioneViewModel(INavigation navigation)
               : base(navigation)
        {
        }
        /// <summary>
        /// A null result is handled separately from exceptions: it logs the id, alerts the user and
        /// pops the page, so the page never shows an empty detail.
        /// </summary>
        public async Task LoadSegnalazione(string id)
        {
            IsBusy = true;

            try
            {
                await App.CheckConnection();

                var result = await TorbetroServices.GetSegnalazioneAsync(id);

                if (result == null)
                {
                    App.Logger?.Report("Impossibile recuperare la segnalazione " + id);
                    await App.DisplayAlert("Impossibile caricare il dettaglio della segnalazione, controllare la connessione dati e riprovare", "Errore", "OK");
                    // The finally block still resets IsBusy after this return.
                    await Navigation.PopAsync();
                    return;
                }

                //Staticmap
                var mapLoadingTask = LoadMapImage(result);

                //pos rilevata
                var positionLoadingTask = LoadComputedAddress(result);

                //decodifica segnalazione
                Segnalazione = result;
                IsPresaInCarico = Segnalazione.NotaSapPresaInCarico != null;
                // The report counts as resolved when either an SAP note or a return photo exists,
                // so a photo alone is enough to mark it resolved.
                IsResolved = Segnalazione.NotaSap != null || Segnalazione.FotoEvasioneStream != null;
                ThereIsReturnImage = Segnalazione.FotoEvasioneStream != null;
                ThereIsImage = Segnalazione.FotoStream != null;
                TipoSegnalazione = GetTipoSegnalazione(Segnalazione.Categoria);
                TipoSegnalazioneImage = GetTipoSegnalazioneImage(Segnalazione.Categoria);
                // The factory decodes the base64 text into a new MemoryStream each time the image
                // source asks for a stream.
                ReturnImage = ThereIsReturnImage ? ImageSource.FromStream(() =>
                {
                    return new MemoryStream(Convert.FromBase64String(Segnalazione.FotoEvasioneStream));
                }) : null;
                SentImage = ThereIsImage ? ImageSource.FromStream(() =>
                {
                    return new MemoryStream(Convert.FromBase64String(Segnalazione.FotoStream));
                }) : null;
                IsNoteUtenteVisibile = !string.IsNullOrEmpty(Segnalazione.NoteUtente);

                // LoadingComplete turns true only after the map and the address tasks have both
                // finished.
                await Task.WhenAll(mapLoadingTask,positionLoadingTask);
                LoadingComplete = true;
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// When the static map request returns no stream, MapImage is left unchanged and no alert
        /// is shown.
        /// </summary>
        private async Task LoadMapImage(Segnalazione segnalazione)
        {
            try
            {
                var mapImageStream = await GoogleServices.GetStaticMap(segnalazione.Latitudine, segnalazione.Longitudine, ApiKeys.GoogleMapsApyKey, null, null);

                if (mapImageStream == null)
                    return;

                // This factory hands back the one stream fetched above each time it is called, not
                // a new copy.
                MapImage = ImageSource.FromStream(() =>
                {
                    return mapImageStream;
                });
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }

        /// <summary>
        /// The address the user typed comes first, and reverse geocoding of the report's
        /// coordinates is used only when that text is blank or whitespace.
        /// </summary>
        private async Task LoadComputedAddress(Segnalazione segnalazione)
        {
            try
            {
                PosizioneRilevata = segnalazione.IndirizzoUtente;

                if (string.IsNullOrWhiteSpace(PosizioneRilevata))
                {
                    var positions = await new Geocoder().GetAddressesForPositionAsync(new Xamarin.Forms.Maps.Position(segnalazione.Latitudine, segnalazione.Longitudine));
                    // With no geocoding results the method returns before the notification below,
                    // so PosizioneRilevata keeps the blank user value.
                    if (!positions.Any())
                        return;

                    var firstPosition = positions.First();
                    PosizioneRilevata = firstPosition;
                }

                // The setter has already raised the change, and this raises it again through the
                // main thread so bound views refresh on the UI thread after the geocoding await.
                Device.BeginInvokeOnMainThread(() =>
                {
                    OnPropertyChanged(nameof(PosizioneRilevata));
                });
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }

        /// <summary>
        /// Builds the category label from the SAP service lookup. A child service gets its parent's
        /// name in front, so a parent named "Rifiuti" with a child named "Ingombranti" gives
        /// "Rifiuti &gt; Ingombranti". A category missing from the lookups leaves servizio null, so
        /// this call throws and LoadSegnalazione's catch handles it.
        /// </summary>
        private static string GetTipoSegnalazione(string category)
        {
            var servizio = DataManager.Lookups.ServiziSap.FirstOrDefault(x => x.CodiceApp == category);

            var result = servizio.Nome;

            // Only an IdPadre above zero counts as having a parent, and zero or a negative id
            // means a top-level service.
            if (servizio.IdPadre > 0)
            {
                var padre = DataManager.Lookups.ServiziSap.FirstOrDefault(x => x.Id == servizio.IdPadre);

                result = padre.Nome + " > " + servizio.Nome;
            }


            return result;
        }

        /// <summary>
        /// Uses the same CodiceApp match as GetTipoSegnalazione and returns that service's Icona.
        /// </summary>
        private static string GetTipoSegnalazioneImage(string category)
        {
            return DataManager.Lookups.ServiziSap.FirstOrDefault(x => x.CodiceApp == category).Icona;
        }

        private Segnalazione _segnalazione;
        /// <summary>
        /// The Equals check keeps setting the same report from raising PropertyChanged, and every
        /// property below uses this pattern.
        /// </summary>
        public Segnalazione Segnalazione
        {
            get { return _segnalazione; }
            set
            {
                if (Equals(_segnalazione, value)) return;
                _segnalazione = value;
                OnPropertyChanged();
            }
        }

        private string _tipoSegnalazione;
        public string TipoSegnalazione
        {
            get => _tipoSegnalazione;
            set
            {
                // Strings are compared ordinally, so a change in letter case still counts as a
                // change and raises a notification.
                if (string.Equals(_tipoSegnalazione, value, StringComparison.Ordinal)) return;
                _tipoSegnalazione = value;
                OnPropertyChanged();
            }
        }

        private ImageSource _tipoSegnalazioneImage;
        public ImageSource TipoSegnalazioneImage
        {
            get => _tipoSegnalazioneImage;
            set
            {
                if (Equals(_tipoSegnalazioneImage, value)) return;
                _tipoSegnalazioneImage = value;
                OnPropertyChanged();
            }
        }

        private ImageSource _returnImage;
        public ImageSource ReturnImage
        {
            get => _returnImage;
            set
            {
                if (Equals(_returnImage, value)) return;
                _returnImage = value;
                OnPropertyChanged();
            }
        }

        private ImageSource _sentImage;
        public ImageSource SentImage
        {
            get => _sentImage;
            set
            {
                if (Equals(_sentImage, value)) return;
                _sentImage = value;
                OnPropertyChanged();
            }
        }

        private ImageSource _mapImage;
        public ImageSource MapImage
        {
            get => _mapImage;
            set
            {
                if (Equals(_mapImage, value)) return;
                _mapImage = value;
                OnPropertyChanged();
            }
        }

        private string _posizioneRilevata;
        public string PosizioneRilevata
        {
            get => _posizioneRilevata;
            set
            {
                if (string.Equals(_posizioneRilevata, value, StringComparison.Ordinal)) return;
                _posizioneRilevata = value;
                OnPropertyChanged();
            }
        }

        private bool _isPresaInCarico;
        public bool IsPresaInCarico
        {
            get => _isPresaInCarico;
            set
            {
                if (_isPresaInCarico == value) return;
                _isPresaInCarico = value;
                OnPropertyChanged();
            }
        }

        private bool _isResolved;
        public bool IsResolved
        {
            get => _isResolved;
            set
            {
                if (_isResolved == value) return;
                _isResolved = value;
                OnPropertyChanged();
            }
        }

        private bool _thereIsReturnImage;
        public bool ThereIsReturnImage
        {
            get => _thereIsReturnImage;
            set
            {
                if (_thereIsReturnImage == value) return;
                _thereIsReturnImage = value;
                OnPropertyChanged();
            }
        }

        private bool _thereIsImage;
        public bool ThereIsImage
        {
            get => _thereIsImage;
            set
            {
                if (_thereIsImage == value) return;
                _thereIsImage = value;
                OnPropertyChanged();
            }
        }

        private bool _isNoteUtenteVisibile;
        public bool IsNoteUtenteVisibile
        {
            get => _isNoteUtenteVisibile;
            set
            {
                if (_isNoteUtenteVisibile == value) return;
                _isNoteUtenteVisibile = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true only after a successful load, and nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _loadingComplete;
        public bool LoadingComplete
        {
            get => _loadingComplete;
            set
            {
                if (_loadingComplete == value) return;
                _loadingComplete = value;
                OnPropertyChanged();
            }
        }
    }
}
