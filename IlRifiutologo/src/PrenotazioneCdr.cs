/*
 * Bindable booking record. Every setter ignores a value equal to the current one and otherwise
 * stores it and raises PropertyChanged. Strings compare ordinally, so a change in letter case
 * counts as a change; ints and DateTimes use ==. The TelefonoCdr and InfoPrenotazione setters also
 * raise notifications for their computed Has flags, which have no backing field of their own.
 */
using System;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class PrenotazioneCdr : BindableObject
    {
        private int _idPrenotazione;
        public int IdPrenotazione
        {
            get => _idPrenotazione;
            set
            {
                // The field starts at 0, so assigning 0 before anything else raises no
                // notification.
                if (_idPrenotazione == value)
                {
                    return;
                }

                _idPrenotazione = value;
                OnPropertyChanged();
            }
        }

        private string _nomeCdr;
        public string NomeCdr
        {
            get => _nomeCdr;
            set
            {
                // Under ordinal comparison null equals null, so assigning null to an unset name
                // stays silent, while "Abc" replacing "abc" notifies.
                if (string.Equals(_nomeCdr, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeCdr = value;
                OnPropertyChanged();
            }
        }

        private string _indirizzoCdr;
        public string IndirizzoCdr
        {
            get => _indirizzoCdr;
            set
            {
                if (string.Equals(_indirizzoCdr, value, StringComparison.Ordinal))
                {
                    return;
                }

                _indirizzoCdr = value;
                OnPropertyChanged();
            }
        }

        private string _telefonoCdr;
        public string TelefonoCdr
        {
            get => _telefonoCdr;
            set
            {
                if (string.Equals(_telefonoCdr, value, StringComparison.Ordinal))
                {
                    return;
                }

                _telefonoCdr = value;
                // The computed flag is notified first, then the property itself, both on the same
                // set. Without the first call, a view bound to HasTelefonoCdr would keep its stale
                // value.
                OnPropertyChanged(nameof(HasTelefonoCdr));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when the text has a non-whitespace character, so a phone made of spaces gives
        /// false, the same as null.
        /// </summary>
        public bool HasTelefonoCdr => !string.IsNullOrWhiteSpace(TelefonoCdr);

        private string _infoPrenotazione;
        public string InfoPrenotazione
        {
            get => _infoPrenotazione;
            set
            {
                if (string.Equals(_infoPrenotazione, value, StringComparison.Ordinal))
                {
                    return;
                }

                _infoPrenotazione = value;
                // Same pattern as TelefonoCdr: HasInfoPrenotazione only refreshes through this
                // extra notification.
                OnPropertyChanged(nameof(HasInfoPrenotazione));
                OnPropertyChanged();
            }
        }

        public bool HasInfoPrenotazione => !string.IsNullOrWhiteSpace(InfoPrenotazione);

        private DateTime _dataPrenotazioneInizio;
        public DateTime DataPrenotazioneInizio
        {
            get => _dataPrenotazioneInizio;
            set
            {
                // DateTime == compares ticks and ignores Kind, so reassigning the same ticks with
                // a different Kind does not notify.
                if (_dataPrenotazioneInizio == value)
                {
                    return;
                }

                _dataPrenotazioneInizio = value;
                OnPropertyChanged();
            }
        }

        private DateTime _dataPrenotazioneFine;
        public DateTime DataPrenotazioneFine
        {
            get => _dataPrenotazioneFine;
            set
            {
                if (_dataPrenotazioneFine == value)
                {
                    return;
                }

                _dataPrenotazioneFine = value;
                OnPropertyChanged();
            }
        }

        private string _messaggioPrenotazione;
        public string MessaggioPrenotazione
        {
            get => _messaggioPrenotazione;
            set
            {
                if (string.Equals(_messaggioPrenotazione, value, StringComparison.Ordinal))
                {
                    return;
                }

                _messaggioPrenotazione = value;
                OnPropertyChanged();
            }
        }
    }
}
