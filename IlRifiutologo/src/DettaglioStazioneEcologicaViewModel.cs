/*
 * Backs the detail page of one waste collection station. On the page's first appearance it fetches
 * the station by the id given at construction, passing the user's town and whether the user is a
 * business. A null result shows an alert and pops the page. Otherwise it sets the section
 * visibility flags and fills the bound collections from the fetched station: opening hours grouped
 * by period, closures sorted by date, and two product lists. The loader methods read Stazione, so
 * they must run after it is set.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class DettaglioStazioneEcologicaViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only in the constructor; OnAppearing loads this id and the tracking event in
        /// LoadData always logs it, even if LoadData is called with another id.
        /// </summary>
        readonly int _id;
        private StazioneEcologica stazione;
        public string Titolo 
        {
            get
            {
                // The heading depends on the company of the user's town; any company id not listed
                // here gets no heading, so a new company needs its own case.
                return Data.DataManager.UserData.Comune.Azienda.Id switch
                {
                    Aziende.Norsavik => "Centro di Raccolta",
                    Aziende.Torbetro => "Stazione Ecologica",
                    Aziende.TeldeVex => "Centro di Raccolta",
                    _ => null,
                };
            }
        }
        public StazioneEcologica Stazione 
        {
            get => stazione;
            private set
            {
                if (Equals(stazione, value))
                    return;
                stazione = value;
                OnPropertyChanged();
            }
        }
        private bool loadingComplete;
        public bool LoadingComplete
        {
            get => loadingComplete;
            private set
            {
                if (loadingComplete == value)
                    return;
                loadingComplete = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The visibility flags are computed once in LoadData from the fetched data; their setters
        /// are public, so the view can also change them.
        /// </summary>
        private bool isDescrizioneVisible;
        public bool IsDescrizioneVisible
        {
            get => isDescrizioneVisible;
            set
            {
                if (isDescrizioneVisible == value)
                    return;

                isDescrizioneVisible = value;
                OnPropertyChanged();
            }
        }
        private bool isOrariVisible;
        public bool IsOrariVisible
        {
            get => isOrariVisible;
            set
            {
                if (isOrariVisible == value)
                    return;

                isOrariVisible = value;
                OnPropertyChanged();
            }
        }
        private bool isChiusureVisible;
        public bool IsChiusureVisible
        {
            get => isChiusureVisible;
            set
            {
                if (isChiusureVisible == value)
                    return;

                isChiusureVisible = value;
                OnPropertyChanged();
            }
        }
        private bool isComuniVisible;
        public bool IsComuniVisible
        {
            get => isComuniVisible;
            set
            {
                if (isComuniVisible == value)
                    return;

                isComuniVisible = value;
                OnPropertyChanged();
            }
        }
        private bool isConferimentoProdottiVisible;
        public bool IsConferimentoProdottiVisible
        {
            get => isConferimentoProdottiVisible;
            set
            {
                if (isConferimentoProdottiVisible == value)
                    return;

                isConferimentoProdottiVisible = value;
                OnPropertyChanged();
            }
        }
        private bool isConferimentoProdotti2Visible;
        public bool IsConferimentoProdotti2Visible
        {
            get => isConferimentoProdotti2Visible;
            set
            {
                if (isConferimentoProdotti2Visible == value)
                    return;

                isConferimentoProdotti2Visible = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// These collections are created once and never replaced, so bindings keep the same
        /// instances; the loaders only append, so running a loader twice duplicates its rows.
        /// </summary>
        public ObservableRangeCollection<GiorniApertura> Aperture { get; } = new ObservableRangeCollection<GiorniApertura>();
        public ObservableRangeCollection<GiorniChiusura> Chiusure { get; } = new ObservableRangeCollection<GiorniChiusura>();
        public ObservableRangeCollection<RifiutiConferibiliStazioneEcologica> Prodotti { get; } = new ObservableRangeCollection<RifiutiConferibiliStazioneEcologica>();
        public ObservableRangeCollection<RifiutiConferibiliStazioneEcologica> ProdottiScontatiLimitati { get; } = new ObservableRangeCollection<RifiutiConferibiliStazioneEcologica>();

        public DettaglioStazioneEcologicaViewModel(INavigation navigation, int id) : base(navigation)
        {
            _id = id;
        }

        /// <summary>
        /// Data is loaded only while IsFirstLoad is set; the flag is cleared after the load
        /// returns, and also after a failed load, because LoadData catches its own exceptions.
        /// </summary>
        protected override async void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);

            if (!IsFirstLoad)
                return;

            await LoadData(_id);

            IsFirstLoad = false;
        }

        /// <summary>
        /// Any exception from the connection check, the service call or the loaders is reported
        /// with the config data and shown as an alert; the finally block clears IsBusy on every
        /// path, including the early return below.
        /// </summary>
        public async Task LoadData(int id)
        {
            try
            {
                //Controllo se c'è la connessione
                await App.CheckConnection();

                IsBusy = true;

                var stazione = await Net.TorbetroServices.GetDettaglioStazioneEcologica(id, Data.DataManager.UserData.Comune.Id, Settings.TipoUtenza == TipoUtenza.Azienda);

                // A null station leaves the page with nothing to show, so the user is alerted and
                // the page is popped instead.
                if (stazione == null)
                {
                    await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
                    await Navigation.PopAsync();
                    return;
                }

                Stazione = stazione;
                // LoadingComplete becomes true before the collections are filled, all within this
                // same call.
                LoadingComplete = true;
                IsDescrizioneVisible = !string.IsNullOrEmpty(stazione.Descrizione);
                IsOrariVisible = stazione.Aperture.Any();
                IsChiusureVisible = stazione.Chiusure.Any();
                IsComuniVisible = stazione.Comuni.Any();

                this.LoadAperture();
                this.LoadChiusure();
                this.LoadProdotti();

                // Prodotti gets a header for every macro product, so it is non-empty whenever
                // MacroProdotti is; the second list stays empty unless some entry has a limit or
                // discount.
                this.IsConferimentoProdottiVisible = stazione.MacroProdotti.Any() && this.Prodotti.Any();
                this.IsConferimentoProdotti2Visible = stazione.MacroProdotti.Any() && this.ProdottiScontatiLimitati.Any();

                App.Logger?.TrackPage("dettaglio_stazione_ecologica");
                App.Logger?.TrackEvent("dettaglio_stazione_ecologica", new Dictionary<string, string>()
                {
                    { "id", _id.ToString() }
                });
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
        /// Builds two flat lists of macro headers followed by their products: Prodotti holds every
        /// product, and ProdottiScontatiLimitati holds only those with a limit or discount. The
        /// same header instance goes into both lists, so a flag set on it applies to both.
        /// </summary>
        public void LoadProdotti()
        {
            foreach (var macroProdotto in Stazione.MacroProdotti)
            {
                // Becomes true if the macro product itself or any of its products has a limit or
                // discount; it decides whether the header stays in the second list.
                var hasSconti = false;
                RifiutiConferibiliStazioneEcologica macroRifiuto = new RifiutiConferibiliStazioneEcologica()
                {
                    IsMacro = true,
                    Nome = macroProdotto.Descrizione,
                    Limite = macroProdotto.Limite,
                    Sconto = macroProdotto.Sconto
                };
                if (!string.IsNullOrWhiteSpace(macroRifiuto.Limite) || !string.IsNullOrWhiteSpace(macroRifiuto.Sconto))
                {
                    hasSconti = true;
                }
                // Marks the header that opens a list; because the instance is shared, either of
                // the two checks can set the flag.
                if (!this.Prodotti.Any())
                {
                    macroRifiuto.IsFirstMacro = true;
                }
                this.Prodotti.Add(macroRifiuto);

                if (!this.ProdottiScontatiLimitati.Any())
                {
                    macroRifiuto.IsFirstMacro = true;
                }
                this.ProdottiScontatiLimitati.Add(macroRifiuto);

                foreach (var prodotto in macroProdotto.Prodotti)
                {
                    var rifiuto = new RifiutiConferibiliStazioneEcologica()
                    {
                        IsMacro = false,
                        Nome = prodotto.Descrizione,
                        Limite = prodotto.Limite,
                        Sconto = prodotto.Sconto,
                        Keywords = prodotto.Keywords
                    };
                    this.Prodotti.Add(rifiuto);

                    if (!string.IsNullOrWhiteSpace(rifiuto.Limite) || !string.IsNullOrWhiteSpace(rifiuto.Sconto))
                    {
                        this.ProdottiScontatiLimitati.Add(rifiuto);
                        hasSconti = true;
                    }
                }
                // A macro product with no limit or discount anywhere would leave a header with
                // nothing under it, so the header added to the second list is removed.
                if (!hasSconti)
                {
                    this.ProdottiScontatiLimitati.Remove(macroRifiuto);
                }
            }
        }

        /// <summary>
        /// Groups openings by start date (date part only), end date and note; each group becomes
        /// one row with a heading and a text per weekday. Giorno values 1 to 7 map to Monday
        /// through Sunday; any other value is skipped.
        /// </summary>
        public void LoadAperture()
        {
            var groupedAperture = Stazione.Aperture.GroupBy(x => new { DataInizio = x.DataInizio.Date, x.DataFine, x.Note })
                .ToList();
            foreach (var item in groupedAperture)
            {
                GiorniApertura giorni = new GiorniApertura()
                {
                    DescrizioneApertura = GetDescrizioneApertura(item.Key.DataInizio, item.Key.DataFine, item.Key.Note)
                };

                // The second OrderBy sets the final order, by start time; since LINQ ordering is
                // stable, entries with equal start times keep their weekday order.
                foreach (var a in item.OrderBy(x => x.Giorno).OrderBy(x => x.OrarioInizio))
                {
                    // Each slot adds start, end and a blank line to the weekday's text; for
                    // example, slots 8:00-12:00 and 14:00-18:00 on day 1 give Lunedi
                    // "8:00\n12:00\n\n14:00\n18:00\n\n", because appending to a null string in C#
                    // starts from empty.
                    var orario = a.OrarioInizio + "\n" + a.OrarioFine + "\n\n";

                    switch (a.Giorno)
                    {
                        case 1:
                            giorni.Lunedi += orario;
                            break;
                        case 2:
                            giorni.Martedi += orario;
                            break;
                        case 3:
                            giorni.Mercoledi += orario;
                            break;
                        case 4:
                            giorni.Giovedi += orario;
                            break;
                        case 5:
                            giorni.Venerdi += orario;
                            break;
                        case 6:
                            giorni.Sabato += orario;
                            break;
                        case 7:
                            giorni.Domenica += orario;
                            break;
                        default:
                            break;
                    }
                }

                Aperture.Add(giorni);
            }
        }

        public void LoadChiusure()
        {
            // One row per closure, sorted by start date, holding its note and a date description.
            foreach (var chiusura in Stazione.Chiusure.OrderBy(x => x.DataInizio))
            {
                Chiusure.Add(new GiorniChiusura()
                {
                    DescrizioneChiusura = chiusura.Note,
                    DescrizioneData = GetDescrizioneChiusura(chiusura.DataInizio, chiusura.DataFine)
                });
            }
        }

        private string GetDescrizioneApertura(DateTime dataInizio, DateTime? dataFine, string descrizione)
        {
            // The "d" format gives the short date of the current culture; without an end date the
            // period is shown as open-ended from its start.
            return dataFine.HasValue ? $"{descrizione} - dal {dataInizio:d} al {dataFine:d}" : $"{descrizione} - dal {dataInizio:d}";
        }

        private string GetDescrizioneChiusura(DateTime dataInizio, DateTime dataFine)
        {
            // Compares calendar dates only, so a closure starting and ending on the same day, at
            // any times, shows one date; otherwise it shows a "dal ... al ..." range.
            return dataInizio.Date == dataFine.Date ? $"{dataInizio:d}" : $"dal {dataInizio:d} al {dataFine:d}";
        }
    }
}
