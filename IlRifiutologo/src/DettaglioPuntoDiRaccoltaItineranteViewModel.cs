/*
 * Shows a mobile collection point whose data is passed in whole at construction, so nothing is
 * fetched. Each time the page appears, LoadData sets the visibility flags from Pdr, rebuilds the
 * Aperture and Chiusure collections and logs the view, and any exception is reported and shown as
 * an alert. Openings are grouped by period and note into rows holding one time string per weekday,
 * and each closure becomes one dated row.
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
    public class DettaglioPuntoDiRaccoltaItineranteViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor and read by every load method; nothing here checks it for
        /// null.
        /// </summary>
        public PuntoDiRaccoltaItinerante Pdr { get; }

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

        public bool IsOrariVisible
        {
            get => isOrariVisible;
            set
            {
                if (isOrariVisible == value)
                    return;

                isOrariVisible = value;
                OnPropertyChanged(nameof(IsOrariVisible));
            }
        }

        public ObservableRangeCollection<GiorniApertura> Aperture { get; } = new ObservableRangeCollection<GiorniApertura>();
        public ObservableRangeCollection<GiorniChiusura> Chiusure { get; } = new ObservableRangeCollection<GiorniChiusura>();

        public DettaglioPuntoDiRaccoltaItineranteViewModel(INavigation navigation, PuntoDiRaccoltaItinerante pdr)
            : base(navigation)
        {
            Pdr = pdr;
        }

        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);
            // Runs on every appearance; the Load methods clear their collections so repeated
            // appearances do not duplicate rows.
            await LoadData();
        }
        
        async Task LoadData()
        {
            try
            {
                // Either a description or a note is enough to show the description area.
                IsDescrizioneVisible = !String.IsNullOrEmpty(Pdr.Descrizione) || !String.IsNullOrEmpty(Pdr.Note);
                IsChiusureVisible = Pdr.Chiusure.Any();
                IsOrariVisible = Pdr.Aperture.Any();
                LoadAperture();
                LoadChiusure();

                App.Logger?.TrackPage("dettaglio_punto_raccolta_itinerante");
                App.Logger?.TrackEvent("dettaglio_punto_raccolta_itinerante", new Dictionary<string, string>
                {
                    { "id", Pdr.Id.ToString()},
                    { "indirizzoPdr", $"{Pdr.Comune} - {Pdr.Indirizzo}"}                    
                });
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }

        public void LoadAperture()
        {
            Aperture.Clear();
            // Openings with the same start day, end value and note form one row, and the rows are
            // then ordered by start day.
            var groupedAperture = Pdr.Aperture
                .GroupBy(x => new { DataInizio = x.DataInizio.Date, DataFine = x.DataFine.HasValue ? x.DataFine.Value : (DateTime?)null, x.Note })
                .OrderBy(x => x.Key.DataInizio);
            foreach (var gruppoApertura in groupedAperture)
            {
                var giorniApertura = new GiorniApertura
                {
                    DescrizioneApertura = GetDescrizioneApertura(gruppoApertura.Key.DataInizio, gruppoApertura.Key.DataFine, gruppoApertura.Key.Note)
                };

                // The later OrderBy is the primary key, so slots sort by OrarioInizio, with Giorno
                // only as a stable tie-breaker.
                var aperture = gruppoApertura.OrderBy(x => x.Giorno).OrderBy(x => x.OrarioInizio);
                foreach (var apertura in aperture)
                {
                    var orario = $"{apertura.OrarioInizio}\n{apertura.OrarioFine}\n\n";
                    // Values outside 1 to 7 match no case and are left out of the row.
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
            // Closures are listed by start date, each with its note as text.
            foreach (var chiusura in Pdr.Chiusure.OrderBy(x => x.DataInizio))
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
            // The separator is added only for a note with visible text, so a missing or blank note
            // gets no dangling dash.
            if(!string.IsNullOrWhiteSpace(descrizione))
            {
                descrizione += " - ";
            }

            if (dataFine.HasValue)
            {
                // The template also puts a space before dal, so a note N gives "N -  dal" with two
                // spaces, and no note gives a leading space before dal.
                return $"{descrizione} dal {dataInizio:d} al {dataFine:d}";
            }
            else
            {
                return $"{descrizione} dal {dataInizio:d}";
            }
        }

        string GetDescrizioneChiusura(DateTime dataInizio, DateTime dataFine)
        {
            // The same calendar day gives a single short date; otherwise the text is a range
            // starting with a capital "Dal".
            if (dataInizio.Date == dataFine.Date)
            {
                return $"{dataInizio:d}";
            }
            else
            {
                return $"Dal {dataInizio:d} al {dataFine:d}";
            }
        }

        bool isDescrizioneVisible;
        bool isChiusureVisible;
        bool isOrariVisible;
    }
}
