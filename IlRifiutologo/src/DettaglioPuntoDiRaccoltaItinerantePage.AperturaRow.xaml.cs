/*
 * Xamarin.Forms content page whose interface comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioPuntoDiRaccoltaItinerantePage : ContentPage
    {
        public DettaglioPuntoDiRaccoltaItinerantePage ()
		{
			// Creates the controls declared in the XAML, so it must run first.
			InitializeComponent ();
		}
	}
}
