/*
 * Builds a page for one product: a view model is created from that product and the page's
 * Navigation, then bound to this page.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class SchedaProdottoPage : ContentPage
    {
        public SchedaProdottoPage(Prodotto product)
        {
            InitializeComponent();
            var viewModel = new SchedaProdottoViewModel(product, Navigation);
            viewModel.Bind(this);

            // Titolo breve per il bottone di back
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }
    }
}
