/*
 * Holds one biomass pickup request for data binding: its status, the request date, the planned
 * pickup date, and the NumeroBidoni, NumeroFascine and NumeroSacchi counts. Setters return early
 * on an unchanged value. Otherwise they raise PropertyChanged for themselves and for each computed
 * display property that reads them, so bound status texts and colours refresh when the status or a
 * date changes.
 */
namespace IlRifiutologo
{
    using System;
    using MvvmHelpers;

    public class BioMasseRichiesta : ObservableObject
    {
        #region Fields

        private StatusRichiestaBioMasse statoRichiesta;

        private DateTime? dataRichiesta;

        private DateTime? dataRitiroPrevisto;

        private int numeroBidoni, numeroFascine, numeroSacchi;

        #endregion

        #region Properties

        public StatusRichiestaBioMasse StatoRichiesta
        {
            get => this.statoRichiesta;
            // Every computed text and colour reads the status, so all four are notified before the
            // status itself.
            set
            {
                if (this.statoRichiesta == value)
                {
                    return;
                }

                this.statoRichiesta = value;
                this.OnPropertyChanged(nameof(this.DescrizioneStatoRichiesta));
                this.OnPropertyChanged(nameof(this.SottotitoloStatoRichiesta));
                this.OnPropertyChanged(nameof(this.ColoreStatoRichiesta));
                this.OnPropertyChanged(nameof(this.ColoreSottotitoloStatoRichiesta));
                this.OnPropertyChanged(nameof(this.StatoRichiesta));
            }
        }

        public DateTime? DataRichiesta
        {
            get => this.dataRichiesta;
            set
            {
                // Nullable comparison: two nulls count as equal and return early, while null
                // against a date counts as a change.
                if (this.DataRichiesta == value)
                {
                    return;
                }

                this.dataRichiesta = value;
                // DescrizioneStatoRichiesta shows this date once the request is no longer InElaborazione.
                this.OnPropertyChanged(nameof(this.DescrizioneStatoRichiesta));
                this.OnPropertyChanged(nameof(this.DataRichiesta));
            }
        }

        public DateTime? DataRitiroPrevisto
        {
            get => this.dataRitiroPrevisto;
            set
            {
                if (this.DataRitiroPrevisto == value)
                {
                    return;
                }

                this.dataRitiroPrevisto = value;
                // SottotitoloStatoRichiesta prints this date for confirmed requests, so it must
                // refresh along with the date.
                this.OnPropertyChanged(nameof(this.SottotitoloStatoRichiesta));
                this.OnPropertyChanged(nameof(this.DataRitiroPrevisto));
            }
        }

        public int NumeroBidoni
        {
            get => this.numeroBidoni;
            set
            {
                // No range check: any int, including zero or a negative value, is stored and
                // notified.
                if (this.numeroBidoni == value)
                {
                    return;
                }

                this.numeroBidoni = value;
                this.OnPropertyChanged(nameof(this.NumeroBidoni));
            }
        }

        public int NumeroFascine
        {
            get => this.numeroFascine;
            set
            {
                if (this.numeroFascine == value)
                {
                    return;
                }

                this.numeroFascine = value;
                this.OnPropertyChanged(nameof(this.NumeroFascine));
            }
        }

        public int NumeroSacchi
        {
            get => this.numeroSacchi;
            set
            {
                if (this.numeroSacchi == value)
                {
                    return;
                }

                this.numeroSacchi = value;
                this.OnPropertyChanged(nameof(this.NumeroSacchi));
            }
        }

        /// <summary>
        /// Any status other than InElaborazione is treated as confirmed. The date uses the current
        /// culture's short pattern, and a null date prints as empty text.
        /// </summary>
        public string DescrizioneStatoRichiesta => this.StatoRichiesta == StatusRichiestaBioMasse.InElaborazione ?
                                                    "Richiesta correttamente inserita" : $"Richiesta confermata in data {this.DataRichiesta:d}";

        /// <summary>
        /// The confirmed text starts with a space and uses the culture's short date. A null planned
        /// date leaves the sentence ending in "giorno " with nothing after it.
        /// </summary>
        public string SottotitoloStatoRichiesta => this.StatoRichiesta == StatusRichiestaBioMasse.InElaborazione ?
                                                    $"In attesa di pianificazione" : $" Ritiro previsto il giorno {this.DataRitiroPrevisto:d}";

        /// <summary>
        /// InElaborazione shows red for both lines; confirmed requests use two different colours.
        /// </summary>
        public string ColoreStatoRichiesta => this.StatoRichiesta == StatusRichiestaBioMasse.InElaborazione ? "#ff0000" : "#67a720";
        /// <summary>
        /// Returned as hex text rather than a colour value. It changes only with StatoRichiesta,
        /// whose setter raises its notification.
        /// </summary>
        public string ColoreSottotitoloStatoRichiesta => this.StatoRichiesta == StatusRichiestaBioMasse.InElaborazione ? "#ff0000" : "#3b4d5e";

        #endregion
    }
}
