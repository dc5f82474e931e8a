using IlRifiutologo.Data;
using Xamarin.Forms;

namespace IlRifiutologo.ViewModels
{
    /// <summary>
    /// Setting-out instructions of the pickup being booked, the step after its modalities; the
    /// page's button leads on to choosing the items.
    /// </summary>
    public class IstruzioniEsposizioneViewModel : ModalitaEsposizioneViewModel
    {
        public string IstruzioniEsposizione => DataManager.ConfigurazionePrenotazioneRitiro.IstruzioniEsposizione;

        public IstruzioniEsposizioneViewModel(INavigation navigation) : base(navigation)
        {
        }
    }
}
