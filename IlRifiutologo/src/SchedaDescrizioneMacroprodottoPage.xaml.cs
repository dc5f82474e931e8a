/*
 * Shows a product's title and a note on a Xamarin.Forms page that binds to itself, so its own
 * properties feed the XAML controls. Each setter returns early on an equal value and otherwise
 * raises PropertyChanged so bound views refresh. The constructor fills Titolo and Note, while
 * HtmlSource keeps its initial empty instance unless set later.
 */
using System;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class SchedaDescrizioneMacroprodottoPage : ContentPage
    {
        #region Private

        /// <summary>
        /// Created up front so a binding to HtmlSource never reads null.
        /// </summary>
        HtmlWebViewSource htmlSource = new HtmlWebViewSource();
        private string titolo;
        private string note;

        #endregion Private

        #region Public

        public HtmlWebViewSource HtmlSource
        {
            get
            {
                return htmlSource;
            }
            set
            {
                if (Equals(htmlSource, value))
                {
                    return;
                }

                htmlSource = value;
                OnPropertyChanged(nameof(HtmlSource));
            }
        }

        public string Titolo
        {
            get
            {
                return titolo;
            }
            set
            {
                // Ordinal comparison, so a case-only change such as "carta" to "Carta" still
                // notifies.
                if (String.Equals(titolo, value, StringComparison.Ordinal))
                {
                    return;
                }

                titolo = value;
                OnPropertyChanged(nameof(Titolo));
            }
        }

        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                if (String.Equals(note, value, StringComparison.Ordinal))
                {
                    return;
                }

                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        #endregion Public

        #region Constructor

        public SchedaDescrizioneMacroprodottoPage(MacroProdottoConferimento macroProdotto, string note)
        {
            InitializeComponent();
            // The page binds to itself, so XAML paths like Titolo resolve against these
            // properties.
            BindingContext = this;
            // A null macroProdotto throws NullReferenceException here.
            Titolo = macroProdotto.Descrizione;
            Note = note;

            // Pages pushed from this one show a back button with no text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        #endregion Constructor
    }
}
