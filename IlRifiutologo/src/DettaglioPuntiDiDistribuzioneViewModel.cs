/*
 * Shows one distribution point fetched by its id. Each time the page appears, LoadData asks
 * TorbetroServices for the record, stores it, derives the visibility flags and the phone line,
 * then rebuilds the Aperture and Chiusure collections from it and logs the view. LoadAperture and
 * LoadChiusure read the PuntoDiDistribuzione property, so they must run only after it has been
 * set. A null record shows an alert and pops the page, while an exception is reported and alerted
 * but leaves the page open. IsBusy is raised for the whole load and cleared in the finally block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using MvvmHelpers;
using Plugin.NFC;
using IlRifiutologo.Net;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class DettaglioPuntiDiDistribuzioneViewModel : ViewModelBase
    {
        public PuntoDiDistribuzione PuntoDiDistribuzione
        {
            get => puntoDiDistribuzione;
            private set
            {
                if (Equals(puntoDiDistribuzione, value))
                    return;

                puntoDiDistribuzione = value;
                OnPropertyChanged(nameof(PuntoDiDistribuzione));
            }
        }

        public bool LoadingComplete 
        { 
            get => loadingComplete;
            private set
            {
                if (loadingComplete == value)
                    return;

                loadingComplete = value;
                OnPropertyChanged(nameof(LoadingComplete));
            }
        }

        public bool IsDescrizioneVisible
        {
            get => isDescrizioneVisible;
            set
            {
                if (isDescrizioneVisible == value)
                    return;

                isDescrizioneVisible = value;
                OnPropertyChanged(nameof(IsDescrizioneVisible));
            }
        }

        public bool IsApertureVisible
        {
            get => isApertureVisible;
            set
            {
                if (isApertureVisible == value)
                    return;

                isApertureVisible = value;
                OnPropertyChanged(nameof(IsApertureVisible));
            }
        }

        public bool IsChiusureVisible
        {
            get => isChiusureVisible;
            set
            {
                if (isChiusureVisible == value)
                    return;

                isChiusureVisible = value;
                OnPropertyChanged(nameof(IsChiusureVisible));
            }
        }

        public string NumeroDiTelefono
        {
            get => numeroDiTelefono;
            set
            {
                if (string.Equals(numeroDiTelefono, value, StringComparison.Ordinal))
                    return;

                numeroDiTelefono = value;
                // HasNumeroDiTelefono is computed from this value and has no setter of its own, so
                // its change must be raised here for bound views to update.
                OnPropertyChanged(nameof(HasNumeroDiTelefono));
                OnPropertyChanged(nameof(NumeroDiTelefono));
            }
        }

        public bool HasNumeroDiTelefono => !String.IsNullOrEmpty(NumeroDiTelefono);

        public ObservableRangeCollection<GiorniApertura> Aperture { get; } = new ObservableRangeCollection<GiorniApertura>();
        public ObservableRangeCollection<GiorniChiusura> Chiusure { get; } = new ObservableRangeCollection<GiorniChiusura>();

        /// <summary>
        /// The id passed at construction, reused on every appearance and in the logged event.
        /// </summary>
        private readonly int _id;

        public DettaglioPuntiDiDistribuzioneViewModel(INavigation navigation, int id)
            : base(navigation)
        {
            _id = id;
        }

        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            // OnAppearing runs each time the page is shown, so the record is fetched again on
            // every return to the page; the Load methods clear their collections first so rows are
            // not duplicated.
            await LoadData(_id);
        }

        public async Task LoadData(int id)
        {
            try
            {
                IsBusy = true;
                var pdd = await TorbetroServices.GetDettaglioPuntoDiDistribuzione(id);
                // A null result is treated as a failed call: the user is alerted and the page is
                // closed rather than shown empty.
                if (pdd == null)
                {
                    await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");                    
                    await Navigation.PopAsync();
                }
                else
                {
                    PuntoDiDistribuzione = pdd;
                    IsDescrizioneVisible = !string.IsNullOrEmpty(PuntoDiDistribuzione.Descrizione);
                    IsApertureVisible = PuntoDiDistribuzione.Aperture.Any();
                    IsChiusureVisible = PuntoDiDistribuzione.Chiusure.Any();
                    // Set after the flags but before the phone text and the two collections are
                    // filled.
                    LoadingComplete = true;

                    // An empty string rather than null keeps HasNumeroDiTelefono false when no
                    // number is known.
                    NumeroDiTelefono = string.IsNullOrEmpty(PuntoDiDistribuzione.NumeroTelefono) ? string.Empty : $"Per informazioni: {PuntoDiDistribuzione.NumeroTelefono}";
                    LoadAperture();
                    LoadChiusure();

                    App.Logger?.TrackPage("dettaglio_punto_distribuzione");
                    App.Logger?.TrackEvent("dettaglio_punto_distribuzione", new Dictionary<string, string>
                    {
                        { "id", _id.ToString()},
                        { "indirizzo", $"{PuntoDiDistribuzione.Comune} - {PuntoDiDistribuzione.Indirizzo}"}                        
                    });
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                // Unlike the null case, the page is not popped here, so it stays with whatever was
                // set before the failure.
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }

            finally
            {
                IsBusy = false;
            }
        }

        public void LoadAperture()
        {
            Aperture.Clear();
            // Openings with the same start day, end value and note form one group and become one
            // row. The anonymous key compares all three members, and DataFine keeps its time part
            // while DataInizio is cut to the date. Groups keep the order in which their first
            // member appears.
            var groupedAperture = PuntoDiDistribuzione.Aperture
                .GroupBy(x => new { 
                                      DataInizio = x.DataInizio.Date, 
                                      DataFine = x.DataFine.HasValue ? x.DataFine.Value : (DateTime?) null, 
                                      x.Note })
                .ToList();
            foreach (var gruppoApertura in groupedAperture)
            {
                var giorniApertura = new GiorniApertura
                {
                    DescrizioneApertura = GetDescrizioneApertura(gruppoApertura.Key.DataInizio, gruppoApertura.Key.DataFine, gruppoApertura.Key.Note)
                };

                // The second OrderBy becomes the primary sort, so slots are ordered by
                // OrarioInizio, and because LINQ sorting is stable, Giorno only breaks ties.
                // Within one day the slots are thus appended earliest start first.
                var aperture = gruppoApertura.OrderBy(x => x.Giorno).OrderBy(x => x.OrarioInizio);
                foreach (var apertura in aperture)
                {
                    // Each slot adds its start, a newline, its end and a blank line. Two slots on
                    // day 1 therefore give Lunedi the first slot's start and end, a blank line,
                    // then the second slot's start and end.
                    var orario = $"{apertura.OrarioInizio}\n{apertura.OrarioFine}\n\n";
                    // Days 1 to 7 map to Lunedi through Domenica; any other value matches no case
                    // and the slot is dropped.
                    switch (apertura.Giorno)
                    {
                        case 1:
                            giorniApertura.Lunedi += orario;
                            break;
                        case 2:
                            giorniApertura.Martedi += orario;
                            break;
                        case 3:
                            giorniApertura.Mercoledi += orario;
                            break;
                        case 4:
                            giorniApertura.Giovedi += orario;
                            break;
                        case 5:
                            giorniApertura.Venerdi += orario;
                            break;
                        case 6:
                            giorniApertura.Sabato += orario;
                            break;
                        case 7:
                            giorniApertura.Domenica += orario;
                            break;
                    }
                }

                Aperture.Add(giorniApertura);
            }
        }

        public void LoadChiusure()
        {
            Chiusure.Clear();
            // One row per closure, ordered by start date, with the note as its text.
            foreach (var chiusura in PuntoDiDistribuzione.Chiusure.OrderBy(x => x.DataInizio))
            {
                Chiusure.Add(new GiorniChiusura
                {
                    DescrizioneChiusura = chiusura.Note,
                    DescrizioneData = GetDescrizioneChiusura(chiusura.DataInizio, chiusura.DataFine)
                });
            }
        }

        string GetDescrizioneApertura(DateTime dataInizio, DateTime? dataFine, string descrizione)
        {
            if (!dataFine.HasValue)
            {
                // The d format gives the short date of the current culture; a null or empty note
                // leaves the text starting with " - dal".
                return $"{descrizione} - dal {dataInizio:d}";
            }
            else
            {
                return $"{descrizione} - dal {dataInizio:d} al {dataFine:d}";
            }
        }

        string GetDescrizioneChiusura(DateTime dataInizio, DateTime dataFine)
        {
            // Only the calendar day is compared, so a closure that starts and ends on the same day
            // shows a single date whatever the times.
            if (dataInizio.Date == dataFine.Date)
            {
                return $"{dataInizio:d}";
            }
            else
            {
                return $"dal {dataInizio:d} al {dataFine:d}";
            }
        }

        PuntoDiDistribuzione puntoDiDistribuzione;
        bool loadingComplete;
        bool isDescrizioneVisible;
        bool isApertureVisible;
        bool isChiusureVisible;
        string numeroDiTelefono;
    }
}
