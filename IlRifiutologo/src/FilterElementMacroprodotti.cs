/*
 * Bindable filter chip for one macro-product that shows its description and pictogram and carries
 * the command run on tap. When disabled, both the text color and the pictogram switch to a fixed
 * hex color. Each setter returns early on an equal value and notifies the derived properties that
 * read it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class FilterElementMacroprodotti: BindableObject
    {
        private ICommand _tapCommand;
        /// <summary>
        /// Starts enabled, so a new chip shows white text and the macro-product's own pictogram.
        /// </summary>
        private bool _isEnabled = true;
        private MacroProdotto _macroprodotto;
        public Color TextColor => IsEnabled ? Color.White : Color.FromHex("#d0d7dd");
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                OnPropertyChanged(nameof(TextColor));
                // Pittogramma chooses between the enabled and disabled variants, so its binding
                // must re-read whenever IsEnabled flips.
                OnPropertyChanged(nameof(Pittogramma));
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public ICommand TapCommand
        {
            get => _tapCommand;
            set
            {
                if (object.Equals(_tapCommand, value))
                {
                    return;
                }
                _tapCommand = value;
                OnPropertyChanged(nameof(TapCommand));
            }
        }
        public MacroProdotto Macroprodotto
        {
            get => _macroprodotto;
            set
            {
                if (object.Equals(_macroprodotto, value))
                {
                    return;
                }
                _macroprodotto = value;
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(PittogrammaEnabled));
                OnPropertyChanged(nameof(Pittogramma));
                OnPropertyChanged(nameof(PittogrammaDisabled));
                OnPropertyChanged(nameof(Macroprodotto));
            }
        }

        /// <summary>
        /// Text and the pictogram properties read through Macroprodotto, so it must be set before
        /// any binding reads them.
        /// </summary>
        public string Text => Macroprodotto.Descrizione;
        public Pittogramma Pittogramma => IsEnabled ? PittogrammaEnabled : PittogrammaDisabled;
        private Pittogramma PittogrammaEnabled => Macroprodotto.Pittogramma;
        /// <summary>
        /// Builds a new Pittogramma on every read, keeping the file name and replacing only the
        /// color.
        /// </summary>
        private Pittogramma PittogrammaDisabled => new Pittogramma { NomeFile = Macroprodotto.Pittogramma.NomeFile, Colore="d0d7dd"};
    }
}
