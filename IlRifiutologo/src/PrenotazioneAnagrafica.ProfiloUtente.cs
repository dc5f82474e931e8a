/*
 * Responds to a profile tap by pushing a new ProfiloUtentePage created with
 * LoginKeys.RitiroIngombranti.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class PrenotazioneAnagraficaPage : ContentPage
    {
        async void OnProfiloUtenteTapped()
        {
            await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti), ".ctor");
        }
    }
}
