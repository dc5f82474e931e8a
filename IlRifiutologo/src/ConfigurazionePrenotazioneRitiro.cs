/*
 * Holds the settings for booking a pickup in a bindable form: the LimiteProdotti, LimiteVolume and
 * LimiteColli values, the UsaSoloVolume and IsSfalci flags, four display texts, and the list of
 * ProdottoRitiro items. Nothing here checks Prodotti against the limits or derives one value from
 * another. Each setter only stores a different value and raises PropertyChanged for itself.
 */
namespace IlRifiutologo
{
    using System.Collections.Generic;
    using MvvmHelpers;

    public class ConfigurazionePrenotazioneRitiro : ObservableObject
    {
        #region Fields

        /// <summary>
        /// The limits are plain ints with no range check; an unset limit stays 0.
        /// </summary>
        private int limiteProdotti;

        private int limiteVolume;

        private int limiteColli;

        private bool usaSoloVolume;

        private string testoLimiti;

        private string modalitaPrenotazione;

        private string istruzioniEsposizione;

        private string noteRitiro;

        /// <summary>
        /// Starts empty rather than null, so code can enumerate products before any list is
        /// assigned.
        /// </summary>
        private List<ProdottoRitiro> prodotti = new List<ProdottoRitiro>();

        private bool isSfalci;

        #endregion

        #region Properties

        public int LimiteProdotti
        {
            get => this.limiteProdotti;
            set
            {
                if (this.limiteProdotti == value)
                {
                    return;
                }

                this.limiteProdotti = value;
                this.OnPropertyChanged(nameof(this.LimiteProdotti));
            }
        }

        public int LimiteVolume
        {
            get => this.limiteVolume;
            set
            {
                if (this.limiteVolume == value)
                {
                    return;
                }

                this.limiteVolume = value;
                this.OnPropertyChanged(nameof(this.LimiteVolume));
            }
        }

        public int LimiteColli
        {
            get => this.limiteColli;
            set
            {
                if (this.limiteColli == value)
                {
                    return;
                }

                this.limiteColli = value;
                this.OnPropertyChanged(nameof(this.LimiteColli));
            }
        }

        /// <summary>
        /// Only stored; no property in this class reads it.
        /// </summary>
        public bool UsaSoloVolume
        {
            get => this.usaSoloVolume;
            set
            {
                if (this.usaSoloVolume == value)
                {
                    return;
                }

                this.usaSoloVolume = value;
                this.OnPropertyChanged(nameof(this.UsaSoloVolume));
            }
        }

        public string TestoLimiti
        {
            get => this.testoLimiti;
            set
            {
                // The two-argument string.Equals compares ordinally and case-sensitively. Null and
                // empty differ, so changing one to the other raises an event.
                if (string.Equals(this.testoLimiti, value))
                {
                    return;
                }

                this.testoLimiti = value;
                this.OnPropertyChanged(nameof(this.TestoLimiti));
            }
        }

        public string ModalitaPrenotazione
        {
            get => this.modalitaPrenotazione;
            set
            {
                if (string.Equals(this.modalitaPrenotazione, value))
                {
                    return;
                }

                this.modalitaPrenotazione = value;
                this.OnPropertyChanged(nameof(this.ModalitaPrenotazione));
            }
        }

        public string IstruzioniEsposizione
        {
            get => this.istruzioniEsposizione;
            set
            {
                if (string.Equals(this.istruzioniEsposizione, value))
                {
                    return;
                }

                this.istruzioniEsposizione = value;
                this.OnPropertyChanged(nameof(this.IstruzioniEsposizione));
            }
        }

        public string NoteRitiro
        {
            get => this.noteRitiro;
            set
            {
                if (string.Equals(this.noteRitiro, value))
                {
                    return;
                }

                this.noteRitiro = value;
                this.OnPropertyChanged(nameof(this.NoteRitiro));
            }
        }

        public List<ProdottoRitiro> Prodotti
        {
            get => this.prodotti;
            set
            {
                // Reference comparison on a List that is not observable: adding or removing items
                // raises no event, so a new list must be assigned for bound views to refresh.
                if (object.Equals(this.Prodotti, value))
                {
                    return;
                }

                this.prodotti = value;
                this.OnPropertyChanged(nameof(this.Prodotti));
            }
        }

        public bool IsSfalci
        {
            get => this.isSfalci;
            set
            {
                if (this.isSfalci == value)
                {
                    return;
                }

                // Stored and notified like the other flags; nothing here reacts to it.
                this.isSfalci = value;
                this.OnPropertyChanged(nameof(this.IsSfalci));
            }
        }

        #endregion
    }
}
