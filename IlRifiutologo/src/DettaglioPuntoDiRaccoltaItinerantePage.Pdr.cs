/*
 * Gives this Xamarin.Forms page a read-only PuntoDiRaccoltaItinerante property.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioPuntoDiRaccoltaItinerantePage : ContentPage
    {

        /// <summary>
        /// It has no setter, so only a constructor or initializer of this class can assign it.
        /// </summary>
        public PuntoDiRaccoltaItinerante Pdr { get; }
    }
}
