/*
 * Backs a product detail page. It holds the product shown and its first macro-product, and derives
 * visibility flags from the product's description and information text. It also attaches a command
 * to each macro-product and to each disposal method listed under it. The constructor assigns the
 * product, which raises the flags' change notifications, then builds every command once through
 * LoadCommands. Any exception there is reported to the logger and stored in a flag that
 * OnAppearing checks to show an alert and leave the page. Each command's availability is decided
 * from DataManager's user data as it stands when the commands are built, not when they are tapped.
 */
using IlRifiutologo.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace IlRifiutologo
{
    /// <summary>
    /// Relies on the base class for Navigation, OnPropertyChanged and the OnAppearing hook that
    /// this class overrides.
    /// </summary>
    public class SchedaProdottoViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only in the constructor, when LoadCommands throws. OnAppearing reads it to close the
        /// page, and readonly keeps it fixed after construction.
        /// </summary>
        readonly bool _isError;

        Prodotto _prodotto;
        /// <summary>
        /// The three visibility flags have no backing fields and are computed from the product, so
        /// the setter raises their notifications along with its own. Assigning an equal product
        /// returns early and raises nothing.
        /// </summary>
        public Prodotto Prodotto
        {
            get
            {
                return _prodotto;
            }
            set
            {
                if (Equals(_prodotto, value))
                {
                    return;
                }

                _prodotto = value;

                OnPropertyChanged(nameof(IsDescrizioneVisible));
                OnPropertyChanged(nameof(IsInformazioniTitleVisible));
                OnPropertyChanged(nameof(IsInformazioniVisible));
                OnPropertyChanged(nameof(Prodotto));
            }
        }

        MacroProdottoConferimento _macroprodotto;
        /// <summary>
        /// The constructor sets it to the product's first macro-product, or to null when the
        /// product has none. Assigning an equal value raises no notification.
        /// </summary>
        public MacroProdottoConferimento Macroprodotto
        {
            get
            {
                return _macroprodotto;
            }
            set
            {
                if (Equals(_macroprodotto, value))
                {
                    return;
                }

                _macroprodotto = value;

                OnPropertyChanged(nameof(Macroprodotto));
            }
        }

        /// <summary>
        /// True when Descrizione is neither null nor empty, so text made only of spaces still
        /// counts as visible.
        /// </summary>
        public bool IsDescrizioneVisible => !string.IsNullOrEmpty(Prodotto.Descrizione);

        /// <summary>
        /// The information heading needs both texts. For example, description "Bottiglia" with
        /// empty information gives false, while both non-empty gives true.
        /// </summary>
        public bool IsInformazioniTitleVisible => this.IsDescrizioneVisible && IsInformazioniVisible;

        /// <summary>
        /// Uses the same null-or-empty test as the description flag, applied to Informazioni.
        /// </summary>
        public bool IsInformazioniVisible => !string.IsNullOrEmpty(this.Prodotto.Informazioni);

        public SchedaProdottoViewModel(Prodotto prodotto, INavigation navigation) : base(navigation) 
        {
            // Goes through the property rather than the field so the visibility flags notify the
            // view.
            Prodotto = prodotto;

            // FirstOrDefault yields null for an empty macro-product list, so Macroprodotto may be
            // null from here on.
            Macroprodotto = prodotto.MacroProdotti.FirstOrDefault();

            // Errors raised while wiring commands stay inside the constructor. The page is still
            // created and can close itself once shown.
            try
            {
                LoadCommands();
            }
            catch (Exception ex)
            {
                // The product description is sent with the exception as context for the report.
                App.Logger.Report(ex, new Dictionary<string, string> { ["Prodotto"] = Prodotto.Descrizione});
                _isError = true;
            }
        }

        /// <summary>
        /// Declared async void because it handles an appearing event. The base handler runs first,
        /// then page and event tracking with the product name.
        /// </summary>
        protected async override void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing(sender, e);

            App.Logger?.TrackPage("scheda_prodotto");

            App.Logger?.TrackEvent("visualizzazione_prodotto", new Dictionary<string, string>()
            {
                ["prodotto"] = Prodotto.Nome
            });

            // The alert is awaited before PopAsync, so the page closes only after the user
            // dismisses the message. A page built without errors just stays open.
            if (_isError)
            {
                await App.DisplayAlert("Sì è verificato un errore", "", "OK");
                await this.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Visits every macro-product of Prodotto and every disposal method inside each one. It
        /// sets HasNote, IsArrowVisible and the commands directly on those objects. Calling it
        /// again assigns fresh commands, but an arrow already hidden is not shown again.
        /// </summary>
        public void LoadCommands()
        {
            foreach (var macroProdotto in Prodotto.MacroProdotti)
            {
                // The note comes from the shared lookup table, matched by Id. When several entries
                // share an Id, the first one in the table is used.
                var notaMacroprodotto = DataManager.Lookups.MacroProdotti.FirstOrDefault(x => x.Id == macroProdotto.Id).Note;

                // A note that is null, empty or only whitespace counts as missing. HasNote is then
                // false, and the command below does nothing.
                macroProdotto.HasNote = !string.IsNullOrWhiteSpace(notaMacroprodotto);

                // The lambda captures macroProdotto and notaMacroprodotto. Each foreach iteration
                // has its own macroProdotto variable, and the note is declared inside the loop, so
                // each command opens the note of its own macro-product.
                macroProdotto.OpenDetailCommand = new Command(async () =>
                {
                    // Tapping a macro-product without a note is ignored instead of opening an
                    // empty information page.
                    if (!macroProdotto.HasNote)
                    {
                        return;
                    }
                    await Navigation.OpenPageSingleClickAsync(
                        new SchedaDescrizioneMacroprodottoPage(macroProdotto, notaMacroprodotto)
                        {
                            Title = "Informazioni"
                        }, nameof(LoadCommands));
                });

                OnPropertyChanged(nameof(macroProdotto.HasNote));
                OnPropertyChanged(nameof(macroProdotto.OpenDetailCommand));

                // conferimento is also a per-iteration variable, so each command created below
                // tracks and opens the method it was built for.
                foreach (var conferimento in macroProdotto.Conferimenti)
                {
                    // Door-to-door methods are skipped outright when the user has no door-to-door
                    // service. They get no command, keep their arrow visibility and raise no
                    // notification.
                    if (conferimento.Tipo == TipoConferimento.PortaAPorta && !DataManager.UserData.HasPap)
                    {
                        continue;
                    }

                    // Most cases follow one pattern: check whether the user data holds a place
                    // accepting this macro-product. If none does, the arrow is hidden and no
                    // command is set. Otherwise the command records the choice and opens the
                    // matching map filtered by macroProdotto.Id. Disposal types without a case
                    // here are left untouched.
                    switch (conferimento.Tipo)
                    {
                        case TipoConferimento.Isola:
                            // A place qualifies when its MacroProdotti contain an entry with the
                            // same Id. For example, with macroProdotto.Id 5 and islands listing
                            // {3} and {5, 7}, the second island matches and the command is built.
                            if (!DataManager.UserData.IsoleInterrate.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.IsoleInterrate, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.PuntiDiRaccoltaItineranti:
                            // Same test as the island case, run against the travelling collection
                            // points.
                            if (!DataManager.UserData.PuntiDiRaccolta.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync( 
                                        new ConferimentiMappaPage(ElementMapType.PuntiRaccoltaItineranti, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.PuntiDiRaccoltaFissi:
                            // Same test, run against the fixed collection points.
                            if (!DataManager.UserData.PuntiDiRaccoltaFissi.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.PuntiRaccoltaFissi, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.AbitiUsati:
                            // Same test, run against the fixed points for used clothes.
                            if (!DataManager.UserData.PuntiDiRaccoltaFissiAbitiUsati.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.PuntiRaccoltaFissiAbitiUsati, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.Farmaci:
                            // Same test, run against the fixed points for medicines.
                            if (!DataManager.UserData.PuntiDiRaccoltaFissiFarmaci.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.PuntiRaccoltaFissiFarmaci, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                            case TipoConferimento.OliAlimentari:
                            // Same test, run against the points for food oils. This command opens
                            // the map without a TrackConferimento call.
                            if (!DataManager.UserData.PuntiDiRaccoltaFissiOliAlimentari.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.PuntiRaccoltaFissiOliALimentari, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.Raee:
                            // Same test, run against the fixed points for RAEE.
                            if (!DataManager.UserData.PuntiDiRaccoltaFissiRaee.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.PuntiRaccoltaFissiRaee, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.Onlus:
                            // Same test, run against the Onlus list.
                            if (!DataManager.UserData.Onlus.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.Onlus, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        // Only checks that at least one box exists, without testing whether it
                        // accepts this macro-product. The map opens without a macro-product Id, so
                        // it is not filtered.
                        case TipoConferimento.BoxRiusoCambiaFinale:
                            if (!DataManager.UserData.BoxRiusoCambiaFinale.Any())
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () => 
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.BoxRiusoCambiaFinale, true),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        // Both home-pickup types share this branch. The arrow hides only when the
                        // pickup state is ServizioNonAttivo; any other state builds the command.
                        case TipoConferimento.RitiroADomicilio:
                        case TipoConferimento.RitiroADomicilioNoPrenotazioneApp:
                            if (DataManager.UserData.StatoRitiro == StatiRitiro.ServizioNonAttivo)
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                // The pickup page receives the method's banner and the negation of
                                // RitiroDaApp. For example, RitiroDaApp true passes false.
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new InformazioniRitiroPage(conferimento.BannerCambiaFinale, !conferimento.RitiroDaApp),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        // Only the HasPap flag decides availability, with no per-macro-product
                        // lookup.
                        case TipoConferimento.PortaAPorta:
                            if (!DataManager.UserData.HasPap)
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    // Switches the main page to a new calendar page through
                                    // MainPage.Instance instead of pushing onto this page's
                                    // Navigation stack.
                                    await MainPage.Instance.ChangePage(new CalendarioPage());
                                });
                            }
                            break;
                        // Ecological stations and collection centres share one branch.
                        // Availability depends only on at least one station existing, yet the map
                        // still receives the macro-product Id.
                        case TipoConferimento.StazioneEcologica:
                        case TipoConferimento.CentriDiRaccolta:
                            if (!DataManager.UserData.StazioniEcologiche.Any())
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () =>
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.StazioniEcologiche, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.DistribuzioneMateriali:
                            // Same per-macro-product test, run against the distribution points.
                            if (!DataManager.UserData.PuntiDiDistribuzione.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () => 
                                {
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.PuntiDiDistribuzione, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                        case TipoConferimento.CasettaSmartyNonResidenti:
                            // Same per-macro-product test, run against the non-resident casette.
                            if (!DataManager.UserData.CasetteSmartyNonResidenti.Any(x => x.MacroProdotti.FirstOrDefault(z => z.Id == macroProdotto.Id) != null))
                            {
                                conferimento.IsArrowVisible = false;
                            }
                            else
                            {
                                conferimento.GoToConferimentoCommand = new Command(async () => 
                                { 
                                    TrackConferimento(conferimento);

                                    await Navigation.OpenPageSingleClickAsync(
                                        new ConferimentiMappaPage(ElementMapType.CasettaSmartyNonResidenti, true, macroProdotto.Id),
                                        nameof(LoadCommands));
                                });
                            }
                            break;
                    }

                    // Raised once for each method that reached the switch, whichever branch ran,
                    // including types with no case.
                    OnPropertyChanged(nameof(conferimento.GoToConferimentoCommand));
                }
            }
        }

        /// <summary>
        /// Records which disposal method was chosen, with the product name and the method
        /// description. It returns without logging when the method is null, and the
        /// null-conditional call skips logging when no logger is set.
        /// </summary>
        void TrackConferimento(Conferimento conferimento)
        {
            if (conferimento == null)
            {
                return;
            }

            App.Logger?.TrackEvent("selezione_prodotto_conferimento", new Dictionary<string, string>()
            {
                ["prodotto"] = Prodotto.Nome,
                ["conferimento"] = conferimento.Descrizione
            });
        }
    }
}
