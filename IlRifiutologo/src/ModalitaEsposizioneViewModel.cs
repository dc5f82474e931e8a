using IlRifiutologo.Data;
using Xamarin.Forms;

namespace IlRifiutologo.ViewModels
{
    /// <summary>
    /// How to set out the items of the pickup being booked; the page's button leads on to
    /// IstruzioniEsposizionePage.
    /// </summary>
    public class ModalitaEsposizioneViewModel : ViewModelBase
    {
        public string Nominativo => DataManager.LoginUserInfo.Nominativo;

        public string ModalitaEsposizione => DataManager.ConfigurazionePrenotazioneRitiro.ModalitaPrenotazione;

        public ModalitaEsposizioneViewModel(INavigation navigation) : base(navigation)
        {
        }
    }
}
