/*
 * Creates a Xamarin.Forms page whose content is defined in compiled XAML.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioPuntoDiRaccoltaItinerantePage : ContentPage
    {
        public DettaglioPuntoDiRaccoltaItinerantePage()
        {
            // Must run first so that controls named in the XAML exist before any code uses them.
            InitializeComponent();
        }
    }
}
