/*
 * Bindable, selectable product row with an id, a name and a limit text. Setters skip equal values,
 * and toggling Selezionato also notifies BackgroundColor, so the computed color follows the
 * selection.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class ProdottoCdr : BindableObject
    {
        private int _id;

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged();
            }
        }

        private string _nome;

        public string Nome
        {
            get => _nome;
            set
            {
                if (string.Equals(_nome, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _nome = value;
                OnPropertyChanged();
            }
        }

        private string _limite;

        public string Limite
        {
            get => _limite;
            set
            {
                // Limite is plain text compared ordinally, not a parsed number.
                if (string.Equals(_limite, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _limite = value;
                OnPropertyChanged();
            }
        }

        private bool _selezionato;

        public bool Selezionato
        {
            get => _selezionato;
            set
            {
                if (_selezionato == value)
                {
                    return;
                }

                _selezionato = value;
                // BackgroundColor has no setter or field. Without this extra notification, a bound
                // view would keep the old color after the selection changes.
                OnPropertyChanged(nameof(BackgroundColor));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selected gives LightGray and unselected gives Transparent. A new instance starts
        /// Transparent because Selezionato defaults to false.
        /// </summary>
        public Color BackgroundColor => Selezionato ? Color.LightGray : Color.Transparent;
    }
}
